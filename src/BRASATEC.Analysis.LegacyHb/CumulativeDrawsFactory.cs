/*
 * Stores one fit value and one beta vector for each respondent and draw, so single draws can be
 * written during sampling and read back later. Create sizes the data as respondents × draws ×
 * (utilities × 8 + 8) bytes and picks a memory-mapped store above 32 MiB and a dictionary store
 * below it. Get copies the betas into the array the caller passes, whose length must cover the
 * beta count.
 */
using System;
using System.Collections.Generic;
using System.IO.MemoryMappedFiles;

namespace BRASATEC.Analysis.LegacyHb
{
    public static class CumulativeDrawsFactory
    {
        private const long Threshold = 4096 * 1024 * 8; //32 MiB

        public static ICumulativeDraws Create(int iNumResps, int iNumDraws, int iNumUtilities)
        {
            // For example, 500 respondents × 100 draws × (10 × 8 + 8) = 4,400,000 bytes, which is
            // below the threshold.
            long iSize = (long)iNumResps * iNumDraws * ((iNumUtilities * 8) + 8);
            if (iSize > Threshold)
            {
                return new MMFList(iNumResps, iNumDraws, iNumUtilities);
            }
            else
            {
                return new MemList();
            }
        }

        #region File-backed list
        private class MMFList : ICumulativeDraws
        {
            private readonly int iNumRespondents;
            private readonly int iNumDraws;
            private readonly int iNumBetas;

            //8 bytes per record for RLH
            // iBetaCount * 8 bytes per record.
            private readonly int iRecordLength;

            //Memory mapped file
            private MemoryMappedFile mmf;

            public MMFList(int iNumResps, int iNumDraws, int iNumBetas)
            {
                this.iNumRespondents = iNumResps;
                this.iNumDraws = iNumDraws;
                this.iNumBetas = iNumBetas;
                this.iRecordLength = this.iNumBetas * 8 + 8;

                //Create an empty memory mapped file large enough for all records
                mmf = MemoryMappedFile.CreateNew(Guid.NewGuid().ToString(), (long)iNumRespondents * iNumDraws * iRecordLength, MemoryMappedFileAccess.ReadWrite);
            }

            public void Get(int resp, int draw, ref double dRLH, ref double[] adBeta)
            {
                // Records are laid out draw by draw: with 100 respondents and 88-byte records,
                // respondent 3 of draw 2 starts at (2 × 100 + 3) × 88 = 17,864.
                using (MemoryMappedViewAccessor accessor = mmf.CreateViewAccessor(((long)draw * iNumRespondents + resp) * iRecordLength, iRecordLength, MemoryMappedFileAccess.Read))
                {
                    dRLH = accessor.ReadDouble(0);
                    accessor.ReadArray<double>(8, adBeta, 0, iNumBetas);
                }
            }

            public void Set(int resp, int draw, double dRLH, double[] adBeta)
            {
                using (MemoryMappedViewAccessor accessor = mmf.CreateViewAccessor(((long)draw * iNumRespondents + resp) * iRecordLength, iRecordLength, MemoryMappedFileAccess.Write))
                {
                    accessor.Write(0, dRLH);
                    accessor.WriteArray<double>(8, adBeta, 0, iNumBetas);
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
        /// Takes no sizes; entries exist only for pairs passed to Set, and Get on any other pair
        /// throws KeyNotFoundException.
        /// </summary>
        private class MemList : ICumulativeDraws
        {
            private Dictionary<long, double> dicRLH = new Dictionary<long, double>();
            private readonly Dictionary<long, double[]> dicBeta = new Dictionary<long, double[]>();

            public void Get(int resp, int draw, ref double dRLH, ref double[] adBeta)
            {
                // The key holds resp in the high 32 bits and draw in the low bits: resp 1 and draw
                // 5 give 4,294,967,301.
                long respondentBits = resp;
                respondentBits <<= 32;
                long key = draw;
                key += respondentBits;

                dRLH = this.dicRLH[key];
                this.dicBeta[key].CopyTo(adBeta, 0);
            }

            public void Set(int resp, int draw, double dRLH, double[] adBeta)
            {
                long respondentBits = resp;
                respondentBits <<= 32;
                long key = draw;
                key += respondentBits;

                this.dicRLH[key] = dRLH;
                // Cloned so that later changes to the caller's array leave the stored draw as it
                // was.
                this.dicBeta[key] = (double[])adBeta.Clone();
            }

            public void Dispose() { }
        }
        #endregion
    }
}
