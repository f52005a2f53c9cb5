/*
 * Contract keyed by an integer index that accumulates a fit value and beta array through Add, and
 * returns averaged fit, beta and squared-beta arrays through ref parameters.
 */
using System;

namespace BRASATEC.Analysis.LegacyHb
{
    public interface ICumulativeBetas : IDisposable
    {
        void GetAverage(int idx, ref double dFit, ref double[] adBeta, ref double[] adBetaSquared);

        void Add(int idx, double dFit, double[] adBeta, bool bInitialize = false);
    }
}
