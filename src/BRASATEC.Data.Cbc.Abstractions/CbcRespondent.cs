/*
 * Holds one respondent of a choice file: its ID, its demographic values and its choice tasks, kept
 * in the order they are added.
 */
using System.Collections.Generic;

namespace BRASATEC.Data.Cbc.Abstractions
{
    public class CbcRespondent
    {
        public string ID { get; set; }

        /// <summary>
        /// Starts empty rather than null, so DemographicCount is 0 when no demographics are set.
        /// </summary>
        public double[] Demographics { get; set; } = new double[0];

        public int DemographicCount => Demographics.Length;

        /// <summary>
        /// The list itself cannot be replaced; AddTask appends to the end.
        /// </summary>
        public IList<CbcChoiceTask> Tasks { get; } = new List<CbcChoiceTask>();

        public int TaskCount => Tasks.Count;

        public void AddTask(CbcChoiceTask task)
        {
            Tasks.Add(task);
        }
    }
}
