using System;
using System.Linq;

namespace BRASATEC.Analysis.Mathematics
{
    public static class VectorExtensions
    {
        /// <summary>
        /// A new vector of e raised to each value.
        /// </summary>
        public static double[] Exp(this double[] values)
        {
            return values.Select(Math.Exp).ToArray();
        }

        /// <summary>
        /// A new vector of the values divided by their sum, so that it sums to one.
        /// </summary>
        public static double[] Normalize(this double[] values)
        {
            var sum = values.Sum();
            return values.Select(v => v / sum).ToArray();
        }
    }
}
