/*
 * Declares the contract for a switchable list of respondent filters: reading and editing filters
 * by index, summarising them against demographic labels, and testing a respondent's variable
 * values. The bool returns from the editing methods report the object's dirty state.
 */
using System.Collections.Generic;

using BRASATEC.Data.Demographics.Abstractions;
using BRASATEC.Data.RespondentFilters.Abstractions;

namespace BRASATEC.Desktop.Data.RespondentFilterInfo
{
    public interface IRespondentFilterInfo
    {
        bool Enabled { get; set;  }
        IEnumerable<int> FilterVariables { get; }
        int FilterCount { get; }

        string GetFilterSummary(bool bIncludeHeader, IDemographicVariableInfo demographics);

        /// <summary>
        /// Copies the parts of the filter at iIdx out through the ref parameters.
        /// </summary>
        void GetRespondentFilter(int iIdx, ref int iVariable, ref RespondentFilterComparator comparator, ref double dCompareValue);

        bool SetRespondentFilter(int iIdx, int iVariable, RespondentFilterComparator comparator, double dCompareValue);

        bool AddRespondentFilter(RespondentFilter filter);
        bool AddRespondentFilter(int iVariable, RespondentFilterComparator comparator, double dCompareValue);

        bool RemoveRespondentFilter(int iIdx);

        bool IsFilterValid(int idx);

        bool IsQualified(double[] adVariables);
    }
}
