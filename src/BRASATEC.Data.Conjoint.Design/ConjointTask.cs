using System.Collections.Generic;
using BRASATEC.Extensions.Core;

namespace BRASATEC.Data.Conjoint.Design
{
    /// <summary>
    /// A task of a conjoint design: one row of attribute levels per concept.
    /// </summary>
    public class ConjointTask
    {
        public double[][] Concepts { get; set; } = new double[0][];

        public ConjointTask()
        {
        }

        public ConjointTask(int concepts, int attributes)
        {
            Concepts = concepts.AllocateMatrix<double>(attributes);
        }

        public double[] this[int concept] => Concepts[concept];

        public int AttributeCount => Concepts.Length > 0 ? Concepts[0].Length : 0;
    }

    /// <summary>
    /// The tasks of one version (block) of a design.
    /// </summary>
    public class ConjointDesignVersion : List<ConjointTask>
    {
        public int Version { get; set; }
    }
}
