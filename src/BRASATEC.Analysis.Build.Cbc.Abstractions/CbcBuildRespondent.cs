using System;
using System.Collections.Generic;

namespace BRASATEC.Analysis.Build.Cbc.Abstractions
{
    [Flags]
    public enum CbcBuildRespondentOptions
    {
        None = 0,
        DropNoneRows = 1,
        DropBestRows = 2,
        DropWorstRows = 4,
    }

    /// <summary>
    /// A respondent's tasks coded for estimation.
    /// </summary>
    public class CbcBuildRespondent
    {
        public string ID { get; set; }

        public IList<CbcBuildTask> Tasks { get; } = new List<CbcBuildTask>();
    }

    /// <summary>
    /// A coded task: one row of coded parameters per alternative (X) and the response to each (Y).
    /// </summary>
    public class CbcBuildTask
    {
        public double[][] X { get; set; }

        public double[] Y { get; set; }
    }
}
