using BRASATEC.Desktop.Application.Abstractions;
using System.Collections.Generic;
using System.Threading;

namespace BRASATEC.Desktop.Legacy.Demographics
{
    /// <summary>
    /// Legacy access to the demographic file: its path, labels and category counts, plus respondent
    /// lookups after ReadDemographicFile.
    /// </summary>
    public interface IDemographicData
    {
        event System.EventHandler DemographicFileChanged;

        string GetDemographicFile();
        /// <summary>
        /// Returns the dirty flag after the call, not whether the path changed.
        /// </summary>
        bool SetDemographicFile(string demographicsFile);
        bool IsDemographicDataAvailable { get; }
        IList<string> DemographicLabels { get; }
        /// <summary>
        /// idx is zero-based over the non-ID columns.
        /// </summary>
        string GetDemographicLabel(int idx);
        /// <summary>
        /// For each variable, n means integer categories 1..n and -1 means continuous.
        /// </summary>
        IList<int> DemographicCategories { get; }

        /// <summary>
        /// Returns all respondent IDs for the current demographic file.
        /// </summary>
        IEnumerable<string> RespondentIDs { get; }

        /// <summary>
        /// Reads the demographic file into memory.
        ///
        /// The <see cref="DemographicFile"/>> class keeps all the demographic file in a dictionary
        /// as the responses are required for analyses such as cross-validation.
        /// </summary>
        void ReadDemographicFile(CancellationToken cancellationToken);

        /// <summary>
        /// Returns true if the specified respondent could be found in current demographics.  OUT variable is provided with demographics if found.  (A call to <see cref="ReadDemographicFile"/> is required prior to this function, or it will return false.)
        /// </summary>
        /// <param name="respID">Respondent ID</param>
        /// <param name="demographics">List of demographics</param>
        /// <returns>True if the specified respondent could be found in current demographics</returns>
        bool GetRespondent(string respID, out double[] demographics);
    }
}
