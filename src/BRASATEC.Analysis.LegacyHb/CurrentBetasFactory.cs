/*
 * Holds the current state of each respondent: a log-likelihood, a covariate vector and a beta
 * vector, overwritten in place as sampling goes on. Create picks a memory-mapped store when
 * respondents × (covariates × 8 + betas × 8 + 8) bytes exceed 32 MiB and an in-memory store
 * otherwise. Both stores copy values between their own storage and arrays the caller supplies, so
 * callers keep and reuse their own buffers, which must be at least as long as the counts. The
 * shorter Get and Set overloads skip the log-likelihood or the covariates, and a shorter Set
 * leaves the skipped fields as they were.
 */
using System;
using System.IO.MemoryMappedFiles;

namespace BRASATEC.Analysis.LegacyHb
{
    public static class CurrentBetasFactory
    {
        /// <summary>
        /// Equals 33,554,432 bytes.
        /// </summary>
        private const long Threshold = 4096 * 1024 * 8; //32 MiB

        public static ICurrentBetas Create(int iNumResps, int iNumCovariates, int iNumBetas)
        {
            // The product is taken in long so that very large studies do not overflow it.
            long iSize = (long)iNumResps * ((iNumCovariates * 8) + (iNumBetas * 8) + 8);
            // For example, 100,000 respondents with 2 covariates and 30 betas need 100,000 × 264 =
            // 26,400,000 bytes, so they stay in memory.
            if (iSize > Threshold)
            {
                return new MMFList(iNumResps, iNumCovariates, iNumBetas);
            }
            else
            {
                return new MemList(iNumResps, iNumCovariates, iNumBetas);
            }
        }

        #region File-backed list
        private class MMFList : ICurrentBetas
        {
            private readonly int iNumRespondents;
            private readonly int iNumCovariates;
            private readonly int iNumBetas;
            private readonly int iRecordLength;

            //Memory mapped file
            private MemoryMappedFile mmf;

            //Pointers for different arrays
            private const int LogLikelihoodIdx = 0;
            /// <summary>
            /// Record layout: log-likelihood at byte 0, covariates from byte 8, betas after them;
            /// with 2 covariates and 10 betas the betas start at byte 24 and a record is 104 bytes.
            /// </summary>
            private const int ZArrayIdx = 8;
            private readonly int iBetaArrayIdx;

            /// <summary>
            /// The mapping is sized for all records up front under a fresh GUID name; offsets are
            /// computed in long so that idx × record length does not overflow int.
            /// </summary>
            public MMFList(int iNumResps, int iNumCovariates, int iNumBetas)
            {
                this.iNumRespondents = iNumResps;
                this.iNumCovariates = iNumCovariates;
                this.iNumBetas = iNumBetas;
                this.iRecordLength = (this.iNumCovariates * 8) + (this.iNumBetas * 8) + 8;
                iBetaArrayIdx = ZArrayIdx + this.iNumCovariates * 8;

                //Create an empty memory mapped file large enough for all records
                mmf = MemoryMappedFile.CreateNew(Guid.NewGuid().ToString(), (long)this.iNumRespondents * this.iRecordLength, MemoryMappedFileAccess.ReadWrite);
            }

            public void Get(int idx, ref double dLogLikelihood, ref double[] adZ, ref double[] adBeta)
            {
                using (MemoryMappedViewAccessor accessor = mmf.CreateViewAccessor((long)idx * this.iRecordLength, this.iRecordLength, MemoryMappedFileAccess.Read))
                {
                    dLogLikelihood = accessor.ReadDouble(LogLikelihoodIdx);
                    accessor.ReadArray(ZArrayIdx, adZ, 0, this.iNumCovariates);
                    accessor.ReadArray(iBetaArrayIdx, adBeta, 0, this.iNumBetas);
                }
            }
            /// <summary>
            /// Reads only the covariates and betas; CovarianceMatrix calls this overload once per
            /// respondent on every draw.
            /// </summary>
            public void Get(int idx, ref double[] adZ, ref double[] adBeta)
            {
                using (MemoryMappedViewAccessor accessor = mmf.CreateViewAccessor((long)idx * this.iRecordLength, this.iRecordLength, MemoryMappedFileAccess.Read))
                {
                    accessor.ReadArray(ZArrayIdx, adZ, 0, this.iNumCovariates);
                    accessor.ReadArray(iBetaArrayIdx, adBeta, 0, this.iNumBetas);
                }
            }
            public void Set(int idx, double dLogLikelihood, double[] adZ, double[] adBeta)
            {
                using (MemoryMappedViewAccessor accessor = mmf.CreateViewAccessor((long)idx * this.iRecordLength, this.iRecordLength, MemoryMappedFileAccess.Write))
                {
                    accessor.Write(LogLikelihoodIdx, dLogLikelihood);
                    accessor.WriteArray<double>(ZArrayIdx, adZ, 0, this.iNumCovariates);
                    accessor.WriteArray<double>(iBetaArrayIdx, adBeta, 0, this.iNumBetas);
                }
            }
            /// <summary>
            /// Writes only the log-likelihood and betas; the covariate bytes keep what the
            /// four-argument Set last stored, or zeros in a new mapping.
            /// </summary>
            public void Set(int idx, double dLogLikelihood, double[] adBeta)
            {
                using (MemoryMappedViewAccessor accessor = mmf.CreateViewAccessor((long)idx * this.iRecordLength, this.iRecordLength, MemoryMappedFileAccess.Write))
                {
                    accessor.Write(LogLikelihoodIdx, dLogLikelihood);
                    accessor.WriteArray<double>(iBetaArrayIdx, adBeta, 0, this.iNumBetas);
                }
            }
            public void Dispose()
            {
                if (mmf != null)
                {
                    mmf.Dispose();
                }
            }
        }
        #endregion

        #region In-memory list
        /// <summary>
        /// In-memory store with one covariate array and one beta array per respondent, sized at
        /// construction.
        /// </summary>
        private class MemList : ICurrentBetas
        {
            private readonly double[] adLogLikelihood;
            private readonly double[][] aadZ;
            private readonly double[][] aadBeta;

            public MemList(int iNumResps, int iNumCovariates, int iNumBetas)
            {
                this.adLogLikelihood = new double[iNumResps];
                this.aadZ = new double[iNumResps][];
                this.aadBeta = new double[iNumResps][];
                for (int iresp = 0; iresp < iNumResps; iresp++)
                {
                    this.aadZ[iresp] = new double[iNumCovariates];
                    this.aadBeta[iresp] = new double[iNumBetas];
                }
            }

            /// <summary>
            /// Copies into the caller's arrays, so the caller's references do not change; a
            /// destination shorter than the stored array makes CopyTo throw ArgumentException.
            /// </summary>
            public void Get(int idx, ref double dLogLikelihood, ref double[] adZ, ref double[] adBeta)
            {
                dLogLikelihood = this.adLogLikelihood[idx];
                this.aadZ[idx].CopyTo(adZ, 0);
                this.aadBeta[idx].CopyTo(adBeta, 0);
            }
            public void Get(int idx, ref double[] adZ, ref double[] adBeta)
            {
                this.aadZ[idx].CopyTo(adZ, 0);
                this.aadBeta[idx].CopyTo(adBeta, 0);
            }
            /// <summary>
            /// Copies into the existing per-respondent arrays, so later changes to the caller's
            /// arrays do not reach the store; a source longer than the stored array throws
            /// ArgumentException.
            /// </summary>
            public void Set(int idx, double dLogLikelihood, double[] adZ, double[] adBeta)
            {
                this.adLogLikelihood[idx] = dLogLikelihood;
                adZ.CopyTo(this.aadZ[idx], 0);
                adBeta.CopyTo(this.aadBeta[idx], 0);
            }
            public void Set(int idx, double dLogLikelihood, double[] adBeta)
            {
                this.adLogLikelihood[idx] = dLogLikelihood;
                adBeta.CopyTo(this.aadBeta[idx], 0);
            }
            public void Dispose() { }
        }
        #endregion
    }
}
