namespace BRASATEC.Analysis.Cbc.Constraints
{
    public enum CbcConstraintComparator
    {
        GreaterThan,
        LessThan,
    }

    /// <summary>
    /// A rule the estimated utilities must keep. Attributes and levels are numbered as their
    /// source gives them.
    /// </summary>
    public abstract class CbcConstraint
    {
        public int Attribute { get; set; }
    }

    /// <summary>
    /// The first level of the attribute is preferred to the second.
    /// </summary>
    public class CbcLevelConstraint : CbcConstraint
    {
        public int Level1 { get; set; }

        public int Level2 { get; set; }

        public CbcLevelConstraint(int attribute, int level1, int level2)
        {
            Attribute = attribute;
            Level1 = level1;
            Level2 = level2;
        }
    }

    /// <summary>
    /// The coefficient of a linear attribute is above (GreaterThan) or below (LessThan) zero.
    /// </summary>
    public class CbcLinearZeroConstraint : CbcConstraint
    {
        public CbcConstraintComparator Comparator { get; set; }

        public CbcLinearZeroConstraint(int attribute, CbcConstraintComparator comparator)
        {
            Attribute = attribute;
            Comparator = comparator;
        }
    }

    /// <summary>
    /// The coefficient of one linear attribute is above or below that of another.
    /// </summary>
    public class CbcTwoLinearsConstraint : CbcConstraint
    {
        public CbcConstraintComparator Comparator { get; set; }

        public int Attribute2 { get; set; }

        public CbcTwoLinearsConstraint(int attribute, CbcConstraintComparator comparator, int attribute2)
        {
            Attribute = attribute;
            Comparator = comparator;
            Attribute2 = attribute2;
        }
    }
}
