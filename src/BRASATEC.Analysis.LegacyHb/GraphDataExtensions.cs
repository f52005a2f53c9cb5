/*
 * Maps the two GraphData values to the shorts 0 and 1, and throws ArgumentException for any other
 * value.
 */
using System;

namespace BRASATEC.Analysis.LegacyHb
{
    public static class GraphDataExtensions
    {
        public static short ToInt16(this GraphData enumData)
        {
            return enumData switch
            {
                GraphData.Normal => 0,
                GraphData.ExponentialAverages => 1,
                _ => throw new ArgumentException("Invalid graph data"),
            };
        }
    }
}
