/*
 * Obsolete contract for a legacy progress meter, which the adapters in this namespace translate to
 * and from IProgress<ProgressUpdate>.
 */
using System;

namespace BRASATEC.Desktop.Legacy.Progress
{
    [Obsolete("Refactor to IProgress<ProgressUpdate>")]
    public interface IProgressMeter
    {
        void Begin();

        void End();

        void EnableVisualProgress(bool bEnable);

        bool EnableCancel(bool bEnable);

        /// <summary>
        /// LegacyProgressMeterToIProgressAdapter always calls this with 0 to 100 and step 1 before
        /// its first position.
        /// </summary>
        void SetParameters(int iMin, int iMax, int iIncrement = 1);

        void SetPosition(int iPosition, string strMsg = "");

        void IncrementPosition(string strMsg = "");

        bool CheckForCancel();
    }
}
