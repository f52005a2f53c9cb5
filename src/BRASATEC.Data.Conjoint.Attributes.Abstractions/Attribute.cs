using System.Collections.Generic;

namespace BRASATEC.Data.Conjoint.Attributes.Abstractions
{
    /// <summary>
    /// An attribute and its levels. A continuous attribute has no levels.
    /// </summary>
    public class Attribute : List<AttributeLevel>
    {
        public string Label { get; set; }

        public AttributeRankOrder RankOrder { get; set; }

        public Attribute(string label)
        {
            Label = label;
        }
    }

    public class AttributeLevel
    {
        public string Label { get; set; }

        /// <summary>
        /// The value a linear coding uses for this level.
        /// </summary>
        public double Value { get; set; }

        public AttributeLevel(string label, double value)
        {
            Label = label;
            Value = value;
        }
    }

    public enum AttributeRankOrder
    {
        None,
        Ascending,
        Descending,
    }

    /// <summary>
    /// An interaction between two attributes, by their 0-based positions.
    /// </summary>
    public class AttributeInteraction
    {
        public int FirstAttribute { get; set; }

        public int SecondAttribute { get; set; }

        public AttributeInteraction(int firstAttribute, int secondAttribute)
        {
            FirstAttribute = firstAttribute;
            SecondAttribute = secondAttribute;
        }
    }
}
