namespace BRASATEC.Data.Conjoint.Attributes.Abstractions
{
    /// <summary>
    /// How an attribute enters the model. Callers name some methods differently; each name of a
    /// method stands for the same value.
    /// </summary>
    public enum AttributeCodingMethod
    {
        /// <summary>One parameter per level but one (part-worths).</summary>
        Categorical = 0,
        PartWorth = Categorical,
        Dummy = Categorical,
        DummyCode = Categorical,
        EffectsCode = Categorical,
        /// <summary>One parameter on the level values.</summary>
        Linear = 1,
        /// <summary>One parameter on the values as they stand in the data.</summary>
        Continuous = 2,
        UserSpecified = Continuous,
        DoNotRecode = Continuous,
        /// <summary>Left out of the model.</summary>
        Excluded = 3,
        Exclude = Excluded,
        /// <summary>Part-worths ordered from level to level.</summary>
        LessThan = 4,
        Quadratic = 5,
        Quartic = 6,
        Slope = 7,
        PriceSlope = 8,
    }
}
