/*
 * Contract keyed by an integer index that stores and reads a log-likelihood with beta arrays, with
 * or without a Z array; every Get fills the caller's arguments through ref.
 */
using System;

namespace BRASATEC.Analysis.LegacyHb
{
    public interface ICurrentBetas : IDisposable
    {
        void Get(int idx, ref double dLogLikelihood, ref double[] adZ, ref double[] adBeta);

        void Get(int idx, ref double[] adZ, ref double[] adBeta);

        void Set(int idx, double dLogLikelihood, double[] adZ, double[] adBeta);

        void Set(int idx, double dLogLikelihood, double[] adBeta);
    }
}
