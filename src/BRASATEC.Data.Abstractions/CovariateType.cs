namespace BRASATEC.Data.Abstractions
{
    /// <summary>
    /// How a demographic variable enters the upper-level model as a covariate: a categorical one
    /// by its categories 1 to n, a continuous one by its value.
    /// </summary>
    public enum CovariateType
    {
        Categorical,
        Continuous,
    }
}
