/*
 * Keeps running per-respondent sums of a fit value, the betas and the squared betas, with a draw
 * count, so averages can be read at any point. Create estimates the total size and returns a
 * memory-mapped store above 32 MiB and an in-memory store otherwise; both expose the same Add and
 * GetAverage. Add either starts a record or adds one more draw to it, and GetAverage divides each
 * sum by the count, giving the mean fit, the mean betas and the mean squared betas.
 */
using System;
using System.IO.MemoryMappedFiles;
using System.Linq;

namespace BRASATEC.Analysis.LegacyHb
{
    public class CumulativeBetasFactory
    {
        /// <summary>
        /// Compared in bytes: 4096 × 1024 × 8 = 33,554,432.
        /// </summary>
        private const long Threshold = 4096 * 1024L * 8; //32 MiB

        public static ICumulativeBetas Create(int iNumResps, int iNumBetas)
        {
            // Same record size as MMFList: 4-byte count, 8-byte fit, then sums of betas and
            // squared betas. The product is taken in long so that large studies do not overflow.
            long iSize = (long)iNumResps * (4 + iNumBetas * 2 * 8 + 8);
            // For example, 1,000 respondents with 10 betas need 1,000 × 172 = 172,000 bytes, so
            // they stay in memory.
            if (iSize > Threshold)
            {
                return new MMFList(iNumResps, iNumBetas);
            }
            else
            {
                return new MemList(iNumResps, iNumBetas);
            }
        }

        #region File-backed list
        private class MMFList : ICumulativeBetas
        {
            private readonly int iNumRespondents;
            private readonly int iNumBetas;

            // 4 bytes int for count
            // 8 bytes double for fit
            // 8 bytes double for every iBetaCount beta
            private readonly int iRecordLength;

            //Memory mapped file
            private MemoryMappedFile mmf;

            //Pointers for different arrays
            private const int iCountIdx = 0;
            private const int iFitIdx = 4;
            private const int iBetaArrayIdx = 12;
            private readonly int iBetaSquaredArrayIdx;

            /// <summary>
            /// Read buffer shared by every GetAverage and Add call on this instance.
            /// </summary>
            private double[] adTemp;
            /// <summary>
            /// The mapping is created under a fresh GUID name and sized for all records at once; a
            /// new mapping's pages start zeroed, so a record that was never written reads as count
            /// 0.
            /// </summary>
            public MMFList(int iNumResps, int iNumBetas)
            {
                this.iNumRespondents = iNumResps;
                this.iNumBetas = iNumBetas;
                this.iRecordLength = 4 + iNumBetas * 2 * 8 + 8;
                // Record layout: count at byte 0, fit at byte 4, betas from byte 12; with 10 betas
                // the squared betas start at byte 92 and a record is 172 bytes.
                iBetaSquaredArrayIdx = iBetaArrayIdx + this.iNumBetas * 8;

                this.adTemp = new double[this.iNumBetas];

                //Create an empty memory mapped file large enough for all records
                mmf = MemoryMappedFile.CreateNew(Guid.NewGuid().ToString(), (long)this.iNumRespondents * iRecordLength, MemoryMappedFileAccess.ReadWrite);
            }
            /// <summary>
            /// Replaces adBeta and adBetaSquared with newly built arrays rather than filling the
            /// caller's; a beta sum of 6 over 3 draws gives 2. A record with count 0 gives NaN or
            /// infinity, since double sums are divided by an int.
            /// </summary>
            public void GetAverage(int idx, ref double dFit, ref double[] adBeta, ref double[] adBetaSquared)
            {
                // create view accessor over the record at idx
                // a single Get() result will therefore always fully be encapsulated
                // reading outside this threshold will throw an exception
                using (MemoryMappedViewAccessor accessor = mmf.CreateViewAccessor((long)idx * iRecordLength, iRecordLength, MemoryMappedFileAccess.Read))
                {
                    int iDrawCount = accessor.ReadInt32(iCountIdx);
                    dFit = accessor.ReadDouble(iFitIdx) / iDrawCount;
                    accessor.ReadArray<double>(iBetaArrayIdx, this.adTemp, 0, iNumBetas);
                    adBeta = adTemp.Select(b => b / iDrawCount).ToArray();

                    accessor.ReadArray<double>(iBetaSquaredArrayIdx, this.adTemp, 0, iNumBetas);
                    adBetaSquared = adTemp.Select(b => b / iDrawCount).ToArray();
                }
            }
            public void Add(int idx, double dFit, double[] adBeta, bool bInitialize = false)
            {
                using (MemoryMappedViewAccessor accessor = mmf.CreateViewAccessor((long)idx * iRecordLength, iRecordLength, MemoryMappedFileAccess.ReadWrite))
                {
                    // Initialization overwrites the record with a count of 1 and this draw's
                    // values, discarding any earlier sums.
                    if (bInitialize)
                    {
                        accessor.Write(iCountIdx, 1);
                        accessor.Write(iFitIdx, dFit);
                        accessor.WriteArray<double>(iBetaArrayIdx, adBeta, 0, iNumBetas);
                        accessor.WriteArray<double>(iBetaSquaredArrayIdx, adBeta.Select(b => b * b).ToArray(), 0, iNumBetas);
                    }
                    else
                    {
                        // Otherwise each field is read, added to and written back: count + 1, fit
                        // + dFit, and each beta and squared beta added to its sum.
                        int iDrawCount = accessor.ReadInt32(iCountIdx);
                        accessor.Write(iCountIdx, iDrawCount + 1);
                        double dCurrentFit = accessor.ReadDouble(iFitIdx);
                        accessor.Write(iFitIdx, dCurrentFit + dFit);

                        // adTemp is overwritten by the second read, so the beta sums must be
                        // written back before the squared sums are loaded.
                        accessor.ReadArray<double>(iBetaArrayIdx, this.adTemp, 0, iNumBetas);
                        for (int ibeta = 0; ibeta < iNumBetas; ibeta++)
                        {
                            adTemp[ibeta] += adBeta[ibeta];
                        }
                        accessor.WriteArray<double>(iBetaArrayIdx, adTemp, 0, iNumBetas);

                        accessor.ReadArray<double>(iBetaSquaredArrayIdx, this.adTemp, 0, iNumBetas);
                        for (int ibeta = 0; ibeta < iNumBetas; ibeta++)
                        {
                            adTemp[ibeta] += adBeta[ibeta] * adBeta[ibeta];
                        }
                        accessor.WriteArray<double>(iBetaSquaredArrayIdx, adTemp, 0, iNumBetas);
                    }
                }
            }
            public void Dispose()
            {
                if (mmf != null)
                    mmf.Dispose();
            }
        }
        #endregion

        #region In-memory list
        /// <summary>
        /// Holds the same sums as arrays indexed by respondent.
        /// </summary>
        private class MemList : ICumulativeBetas
        {
            private readonly int iNumBetas;

            //Top-level array is respondents
            private readonly int[] aiDrawCount;
            private readonly double[] adFit;
            private readonly double[][] aadBeta;
            private readonly double[][] aadBetaSquared;

            public MemList(int iNumResps, int iNumBetas)
            {
                this.iNumBetas = iNumBetas;
                this.aiDrawCount = new int[iNumResps];
                this.adFit = new double[iNumResps];
                this.aadBeta = new double[iNumResps][];
                this.aadBetaSquared = new double[iNumResps][];

                for (int iresp = 0; iresp < this.aiDrawCount.Length; iresp++)
                {
                    this.aadBeta[iresp] = new double[iNumBetas];
                    this.aadBetaSquared[iresp] = new double[iNumBetas];
                }
            }

            public void GetAverage(int idx, ref double dFit, ref double[] adBeta, ref double[] adBetaSquared)
            {
                // Averages the same way as the file-backed store; each call allocates new result
                // arrays.
                dFit = this.adFit[idx] / this.aiDrawCount[idx];
                adBeta = this.aadBeta[idx].Select(b => b / this.aiDrawCount[idx]).ToArray();
                adBetaSquared = this.aadBetaSquared[idx].Select(b => b / this.aiDrawCount[idx]).ToArray();
            }

            /// <summary>
            /// bInitialize is not read here; every call adds to sums that start at zero from the
            /// constructor, so the first Add gives a count of 1.
            /// </summary>
            public void Add(int idx, double dFit, double[] adBeta, bool bInitialize = false)
            {
                this.aiDrawCount[idx]++;
                this.adFit[idx] += dFit;
                for (int ibeta = 0; ibeta < iNumBetas; ibeta++)
                {
                    this.aadBeta[idx][ibeta] += adBeta[ibeta];
                    this.aadBetaSquared[idx][ibeta] += (adBeta[ibeta] * adBeta[ibeta]);
                }
            }

            public void Dispose() { }
        }
        #endregion
    }
}
