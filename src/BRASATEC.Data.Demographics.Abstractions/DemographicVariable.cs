using BRASATEC.Data.VariableCoding.Abstractions;

namespace BRASATEC.Data.Demographics.Abstractions
{
    /// <summary>
    /// A demographic variable: an integer one lists its categories, a decimal one has none.
    /// </summary>
    public class DemographicVariable
    {
        public string Label { get; set; }

        public VariableDataType VariableType { get; set; }

        public Category[] Categories { get; set; }

        public class Category
        {
            public string Label { get; set; }

            public string Value { get; set; }
        }
    }
}
