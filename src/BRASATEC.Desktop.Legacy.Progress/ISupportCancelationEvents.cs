using System;

namespace BRASATEC.Desktop.Legacy.Progress
{
    /// <summary>
    ///     Allows LegacyProgressMeterToIProgressAdapter to fire when the progress is cancelled.
    /// </summary>
    public interface ISupportCancelationEvents
    {
        /// <summary>
        /// Raised when the user cancels, so cancellation need not wait for polling.
        /// </summary>
        event EventHandler Canceled;
    }
}
