using System;
using System.Diagnostics;

namespace BRASATEC.Diagnostics.Core
{
    /// <summary>
    /// Writes the time an operation took to the trace listeners when it finishes.
    /// </summary>
    public sealed class TraceTimer : IDisposable
    {
        private readonly string _name;
        private readonly Stopwatch _stopwatch = Stopwatch.StartNew();
        private bool _finished;

        /// <param name="name">The operation's name.</param>
        /// <param name="traceStart">Whether the start is traced too.</param>
        public TraceTimer(string name, bool traceStart)
        {
            _name = name;
            if (traceStart)
            {
                Trace.WriteLine($"{_name}: started");
            }
        }

        public void Finish()
        {
            if (!_finished)
            {
                _finished = true;
                Trace.WriteLine($"{_name}: {_stopwatch.ElapsedMilliseconds} ms");
            }
        }

        public void Dispose()
        {
            Finish();
        }
    }
}
