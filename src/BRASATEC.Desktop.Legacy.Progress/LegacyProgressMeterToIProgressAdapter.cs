/*
 * Drives a legacy IProgressMeter from IProgress<ProgressUpdate> reports and exposes a
 * CancellationToken. The token is cancelled when the meter signals a cancel, either by being
 * polled in Report or through its Canceled event when it supports one. The meter is configured and
 * begun lazily on the first report. Dispose ends the meter, restores its default message when it
 * is an IStatus, and detaches from its cancel event.
 */
using BRASATEC.Shared.Progress.Abstractions;

using System;
using System.Threading;

namespace BRASATEC.Desktop.Legacy.Progress
{
    public class LegacyProgressMeterToIProgressAdapter : IProgress<ProgressUpdate>, IDisposable
    {
        private readonly CancellationTokenSource _cancellationTokenSource;
        private readonly IProgressMeter _legacyProgressMeter;
        private readonly bool _enableCancel;
        private readonly bool _enableVisualProgress;

        /// <summary>
        /// Set once the first Report has configured and begun the meter. It is never reset, so
        /// later reports skip that setup.
        /// </summary>
        private bool _uiInitialized;

        public LegacyProgressMeterToIProgressAdapter(IProgressMeter legacyProgressMeter, bool enableCancel = true, bool enableVisualProgress = true)
        {
            _cancellationTokenSource = new CancellationTokenSource();

            _legacyProgressMeter = legacyProgressMeter;
            _enableCancel = enableCancel;
            _enableVisualProgress = enableVisualProgress;

            if (legacyProgressMeter is ISupportCancelationEvents cancelationEventSupport)
            {
                cancelationEventSupport.Canceled += Meter_Canceled;
            }
        }

        private void Meter_Canceled(object o, EventArgs e) => _cancellationTokenSource.Cancel();

        public CancellationToken CancellationToken => _cancellationTokenSource.Token;

        public void Report(ProgressUpdate progressUpdate)
        {
            if (!_uiInitialized)
            {
                _legacyProgressMeter.SetParameters(0, 100, 1);
                _legacyProgressMeter.EnableCancel(_enableCancel);
                _legacyProgressMeter.Begin();
                _uiInitialized = true;
            }

            // A NaN value marks an indeterminate update: visual progress is switched off and the
            // position is left as it was. Because the status text only travels through
            // SetPosition, that update's text is not shown either.
            _legacyProgressMeter.EnableVisualProgress(_enableVisualProgress && !double.IsNaN(progressUpdate.Value));

            if(!double.IsNaN(progressUpdate.Value))
                _legacyProgressMeter.SetPosition(Convert.ToInt32(progressUpdate.Value * 100), progressUpdate.Status);

            if (_legacyProgressMeter.CheckForCancel())
                _cancellationTokenSource.Cancel();
        }

        /// <summary>
        /// Ends the meter even if Report was never called, so Begin and End may be unpaired. The
        /// meter's later cancel events no longer reach this adapter.
        /// </summary>
        public void Dispose()
        {
            _legacyProgressMeter?.End();
            if (_legacyProgressMeter is IStatus status)
            {
                status.RestoreDefaultMessage();
            }
            if (_legacyProgressMeter is ISupportCancelationEvents cancelationEventSupport)
            {
                cancelationEventSupport.Canceled -= Meter_Canceled;
            }
            _cancellationTokenSource.Dispose();
        }
    }
}
