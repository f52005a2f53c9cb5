using System;
using System.ComponentModel;

namespace BRASATEC.Desktop.WinForms.Core
{
    /// <summary>
    /// Extensions class for <see cref="ISynchronizeInvoke"/> which keeps the 
    /// InvokeRequired and thread switching
    /// code out of your forms and presenters.
    /// </summary>
    public static class SynchronizeInvokeExtensions
    {
        /// <summary>
        /// Helper function for switching between threads safely.
        ///
        /// Switches to the thread associated with the <see cref="ISynchronizeInvoke"/> if necessary
        /// and runs the method blocking. If there is no need for switching threads
        /// it goes on and invokes the method on the current thread.
        /// </summary>
        private static void IfRequired(this ISynchronizeInvoke synchronizeinvoke, Delegate method)
        {
            if (synchronizeinvoke.InvokeRequired)
            {
                // Invoke blocks until the owning thread has run the delegate, so the caller never
                // continues before the work is done.
                synchronizeinvoke.Invoke(method, new object[] { });
            }
            else
            {
                // DynamicInvoke wraps any exception thrown by the method in a
                // TargetInvocationException.
                method.DynamicInvoke(Array.Empty<object>());
            }
        }

        public static T InvokeIfRequired<T>(this ISynchronizeInvoke synchronizeinvoke, Func<T> method)
        {
            T value = default(T);
            // The result comes back through the closure. It is set before return because both
            // paths run synchronously.
            synchronizeinvoke.IfRequired(new Action(() => value = method()));
            return value;
        }

        public static void InvokeIfRequired(this ISynchronizeInvoke synchronizeinvoke, Action method)
        {
            synchronizeinvoke.IfRequired(method);
        }
    }
}
