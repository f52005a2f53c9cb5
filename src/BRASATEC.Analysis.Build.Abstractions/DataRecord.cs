namespace BRASATEC.Analysis.Build.Abstractions;

// a datarecord as it is inserted into the database
public class DataRecord
{
    // number of concepts per task `n`
    public int[] ConceptsPerTask { get; set; } = null!;

    // number of tasks `t`
    public int TaskCount
    {
        // Derived from ConceptsPerTask, so it throws NullReferenceException until ConceptsPerTask
        // is assigned; ConceptsPerTask {3, 5} gives 2 tasks, and X and Y are expected to match
        // that length.
        get { return ConceptsPerTask.Length; }
    }

    //: length `t`; each item is a double[] with length `n` with the item at index i 0 if the concept must not be known at task i, 1 if it must be known at task i
    public double[][] X { get; set; } = null!;

    // length `t`; each item is a double where the item at index i is 1 if the task is know and 0 if it is failed
    public double[] Y { get; set; } = null!;

    //: length `n`; features that are the same for all data samples (e.g. could be whether a medication is artificial joints)
    public double[]? Covariates { get; set; }
}
