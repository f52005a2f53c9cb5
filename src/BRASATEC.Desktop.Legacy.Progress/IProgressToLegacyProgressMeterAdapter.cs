/*
 * Implements the legacy IStatus contract over an IProgress<ProgressUpdate> and a
 * CancellationToken, so code written against the old meter can report through the newer model.
 * Lifecycle and default-message calls do nothing. SetParameters records a range. Each later
 * position or message call reports the fraction of that range reached. Cancel checks just read the
 * token.
 */
using BRASATEC.Shared.Progress.Abstractions;

using System;
using System.Threading;

namespace BRASATEC.Desktop.Legacy.Progress
{
    public class IProgressToLegacyProgressMeterAdapter : IStatus
    {
        private readonly IProgress<ProgressUpdate> _progress;
        private readonly CancellationToken _cancellationToken;

        private int _min;
        private int _value;
        private int _max = 100;
        private int _increment = 1;

        public IProgressToLegacyProgressMeterAdapter(IProgress<ProgressUpdate> progress, CancellationToken cancellationToken)
        {
            _progress = progress;
            _cancellationToken = cancellationToken;
        }

        public void Begin() { }

        public void End() { }

        public void EnableVisualProgress(bool enable) { }

        public bool EnableCancel(bool enable) => true;

        public void SetParameters(int min, int max, int increment = 1)
        {
            _min = min;
            _max = max;
            _increment = increment;
            _value = _min;
        }

        public void SetPosition(int position, string message = "")
        {
            _value = position;
            // The reported value is (value - min) / (max - min) computed in double, so the range
            // 10..60 at position 35 reports 0.5.
            _progress.Report(new ProgressUpdate((double)(_value - _min) / (_max - _min), message, null));
        }

        /// <summary>
        /// Steps from the last position by the increment, and SetParameters resets that position to
        /// min.
        /// </summary>
        public void IncrementPosition(string message = "") => SetPosition(_value + _increment, message);

        public bool CheckForCancel() => _cancellationToken.IsCancellationRequested;

        public void SetDefaultMessage(string message) { }

        public void RestoreDefaultMessage() { }

        public string GetMessage() => string.Empty;

        /// <summary>
        /// Re-reports the current position with the new text, because a ProgressUpdate carries both
        /// together.
        /// </summary>
        public void SetMessage(string message) => SetPosition(_value, message);

        public void SetMessage(string message, params object[] parameters) => SetMessage(string.Format(message, parameters));
    }
}
