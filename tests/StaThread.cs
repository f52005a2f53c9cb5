using System;
using System.Threading;
using Xunit;

// Mono's WinForms and GDI+ (libgdiplus) are not safe to use from several threads at once: forms
// made on two test threads together can crash the runtime. The tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BRASATEC.Tests
{
    internal static class StaThread
    {
        /// <summary>
        /// Runs WinForms code on its own STA thread, as a program's UI thread is.
        /// </summary>
        public static void Run(Action action)
        {
            Exception error = null;
            var thread = new Thread(() =>
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    error = e;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null)
                throw new Exception("On the STA thread: " + error, error);
        }
    }
}
