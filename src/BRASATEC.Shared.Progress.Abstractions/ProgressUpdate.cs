using System;
using System.Threading.Tasks;

namespace BRASATEC.Shared.Progress.Abstractions
{
    /// <summary>
    /// Progress information.
    /// </summary>
    public class ProgressUpdate
    {
        /// <summary>
        /// Gets the normalized progress value (0 to 1).
        /// </summary>
        public double Value { get; } = double.NaN;

        /// <summary>
        /// Human-readable status message.
        /// </summary>
        public string Status { get; }

        /// <summary>
        /// Name of the task; empty for generic progress tasks.
        /// </summary>
        public string Task { get; }

        /// <summary>
        /// Constructs a progress event.
        /// </summary>
        /// <param name="value">The normalized progress value (0 to 1); can be NaN to avoid showing numerical progress.</param>
        /// <param name="status">A human-readable status message.</param>
        /// <param name="task">The name of the task; leave <see langword="null" /> or empty for generic progress tasks.</param>
        public ProgressUpdate(double value = double.NaN, string status = null, string task = null)
        {
            // Stored as given, without range checks; NaN means no numerical progress is shown.
            Value = value;
            // Null becomes empty so Status and Task are never null, and ToString prints empty
            // brackets instead.
            Status = status ?? string.Empty;
            Task = task ?? string.Empty;
        }

        /// <summary>
        /// Constructs a progress event.
        /// </summary>
        /// <param name="value">The value to normalize.</param>
        /// <param name="minimum">The lowest value in the range.</param>
        /// <param name="maximum">The highest value in the range.</param>
        /// <param name="status">A human-readable status message.</param>
        /// <param name="task">The name of the task; leave <see langword="null" /> or empty for generic progress tasks.</param>
        public ProgressUpdate(double value, double minimum, double maximum, string status = null, string task = null)
        {
            // Maps the value linearly onto the range, so 25 within 0 to 200 gives 0.125. The
            // result is not clamped: values outside the range give results below 0 or above 1.
            // When maximum equals minimum, floating-point division does not throw. It yields NaN
            // if value equals minimum, otherwise positive or negative infinity.
            Value = ((value - minimum) / (maximum - minimum));
            Status = status ?? string.Empty;
            Task = task ?? string.Empty;
        }

        /// <summary>
        /// Describes the progress event.
        /// </summary>
        public override string ToString() => $"ProgressUpdate Task=[{Task}], Value=[{Value}], Status=[{Status}]";
    }
}
