using BRASATEC.Analysis.Cbc.Constraints;

namespace BRASATEC.Desktop.Data.Cbc.ConstraintInfo
{
    /// <summary>
    /// The constraints a project holds, with 0-based attribute and level numbers.
    /// </summary>
    public interface IConstraintInfo
    {
        CbcConstraint[] Constraints { get; }
    }
}
