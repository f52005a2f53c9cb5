using System.ComponentModel;
using System.Xml.Serialization;

namespace BRASATEC.Data.RespondentFilters.Abstractions
{
    /// <summary>
    /// How a respondent's answer is compared with a filter's value. The "OrEqual" spellings are
    /// aliases of the shorter ones.
    /// </summary>
    public enum RespondentFilterComparator
    {
        [Description("=")]
        Equal,
        [Description("<>")]
        NotEqual,
        [Description(">")]
        GreaterThan,
        [Description("<")]
        LessThan,
        [Description(">=")]
        GreaterThanEqual,
        [Description("<=")]
        LessThanEqual,
        [Description(">=")]
        GreaterThanOrEqual = GreaterThanEqual,
        [Description("<=")]
        LessThanOrEqual = LessThanEqual,
    }

    /// <summary>
    /// One condition on a demographic variable (1-based) that a respondent must meet.
    /// </summary>
    public class RespondentFilter
    {
        public RespondentFilter()
        {
        }

        public RespondentFilter(int variable, RespondentFilterComparator comparator, double compareValue)
        {
            Variable = variable;
            Comparator = comparator;
            CompareValue = compareValue;
        }

        public int Variable { get; set; }

        public RespondentFilterComparator Comparator { get; set; }

        /// <summary>
        /// NaN until a value is given.
        /// </summary>
        public double CompareValue { get; set; } = double.NaN;

        [XmlIgnore]
        public bool IsValidVariable => Variable >= 1;

        [XmlIgnore]
        public bool IsValidValue => !double.IsNaN(CompareValue);

        [XmlIgnore]
        public bool IsValid => IsValidVariable && IsValidValue;

        /// <summary>
        /// A blank row: neither a variable nor a value.
        /// </summary>
        [XmlIgnore]
        public bool IsEmpty => !IsValidVariable && !IsValidValue;
    }
}
