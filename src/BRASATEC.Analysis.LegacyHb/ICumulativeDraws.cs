/*
 * Contract that stores and retrieves a fit value and utility array for each index and draw number.
 */
using System;

namespace BRASATEC.Analysis.LegacyHb
{
    public interface ICumulativeDraws : IDisposable
    {
        void Get(int idx, int draw, ref double dFit, ref double[] adUtilities);

        void Set(int idx, int draw, double dFit, double[] adUtilities);
    }
}
