/*
 * Builds DemographicVariable descriptions from the legacy labels and category counts of an
 * IDemographicData. Each column with a positive count becomes an integer variable with numbered
 * categories, and every other column becomes a decimal variable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRASATEC.Data.Demographics.Abstractions;
using BRASATEC.Data.VariableCoding.Abstractions;
using BRASATEC.Extensions.Core;
using BRASATEC.Shared.Progress.Abstractions;

namespace BRASATEC.Desktop.Legacy.Demographics
{
    public class DemographicVariableInfoAdapter : IDemographicVariableInfo
    {
        private readonly IDemographicData _demographicData;

        public DemographicVariableInfoAdapter(IDemographicData demographicData)
        {
            _demographicData = demographicData;
        }
        public void RenameVariable(string oldLabel, string newLabel)
        {
            throw new NotImplementedException();
        }

        public void AddVariable(DemographicVariable variable)
        {
            throw new NotImplementedException();
        }

        public void RemoveVariable(string label)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<DemographicVariable> DemographicVariables
        {
            get
            {
                // Labels and categories come from separate reads of the file and are matched by
                // index; with no available file both are empty, so no variables are returned.
                var demoLabels = _demographicData.DemographicLabels.AsArray();
                var demoCategories = _demographicData.DemographicCategories?.AsArray();
                var variables = new List<DemographicVariable>();
                for (var i = 0; i < demoLabels.Count(); i++)
                {
                    // A count of 3 gives categories "1", "2" and "3", each with the same Label and
                    // Value. A count of -1 (continuous) or 0 (a column with no respondents) falls
                    // to the decimal branch, as does every column when the category list is null.
                    if (demoCategories?[i] > 0)
                    {
                        var variable = new DemographicVariable
                        {
                            Label = demoLabels[i],
                            VariableType = VariableDataType.Integer,
                            Categories = new DemographicVariable.Category[demoCategories[i]]
                        };
                        for (var j = 0; j < demoCategories[i]; j++)
                        {
                            var value = string.Format("{0}", j + 1);
                            variable.Categories[j] = new DemographicVariable.Category { Label = value, Value = value };
                        }
                        variables.Add(variable);
                    }
                    else
                    {
                        var variable = new DemographicVariable { Label = demoLabels[i], VariableType = VariableDataType.Decimal };
                        variables.Add(variable);
                    }
                }


                return variables;
            }
            set => throw new NotImplementedException();
        }

        public DemographicVariable this[string label]
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }
    }
}
