using System.Linq;
using BRASATEC.Data.Conjoint.Design;

namespace BRASATEC.Data.Cbc.Abstractions
{
    /// <summary>
    /// A choice task: one row of attribute levels per concept and one response per concept. A
    /// choice task has 1 for the chosen concept; a best/worst task -1 for the worst; a constant-sum
    /// task the allocations.
    /// </summary>
    public class CbcChoiceTask : ConjointTask
    {
        public double[] Responses { get; set; } = new double[0];

        public int ResponseTime { get; set; }

        public CbcDualNoneResponse DualResponseChoice { get; set; }

        public int DualResponseTime { get; set; }

        /// <summary>
        /// The row of the none concept, or -1 when the task has none.
        /// </summary>
        public int NoneConceptIndex { get; set; } = -1;

        public int NumConcepts => Concepts.Length;

        public int NumAttributes => AttributeCount;

        public bool HasResponse => Responses.Any(r => r != 0);

        /// <summary>
        /// A copy without the none concept and its response.
        /// </summary>
        public CbcChoiceTask CopyWithoutNone()
        {
            var copy = Copy();
            if (NoneConceptIndex >= 0)
            {
                copy.Concepts = Concepts.Where((c, i) => i != NoneConceptIndex).Select(c => (double[])c.Clone()).ToArray();
                copy.Responses = Responses.Where((r, i) => i != NoneConceptIndex).ToArray();
                copy.NoneConceptIndex = -1;
            }
            return copy;
        }

        /// <summary>
        /// A copy in which the worst pick no longer counts.
        /// </summary>
        public CbcChoiceTask CopyWithoutWorst()
        {
            var copy = Copy();
            copy.Responses = Responses.Select(r => r == -1 ? 0 : r).ToArray();
            return copy;
        }

        /// <summary>
        /// A copy in which the worst pick becomes the chosen one and the best pick no longer counts.
        /// </summary>
        public CbcChoiceTask CopyWithoutBest()
        {
            var copy = Copy();
            copy.Responses = Responses.Select(r => r == -1 ? 1 : 0.0).ToArray();
            return copy;
        }

        private CbcChoiceTask Copy()
        {
            return new CbcChoiceTask
            {
                Concepts = Concepts.Select(c => (double[])c.Clone()).ToArray(),
                Responses = (double[])Responses.Clone(),
                ResponseTime = ResponseTime,
                DualResponseChoice = DualResponseChoice,
                DualResponseTime = DualResponseTime,
                NoneConceptIndex = NoneConceptIndex,
            };
        }
    }
}
