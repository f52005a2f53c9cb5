using Prism.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Threading.Tasks;

namespace BRASATEC.Desktop.Licensing.Abstractions
{

    public interface ILicensing : IDisposable
    {
        /// <summary>
        /// Used for raising and handling events.
        /// </summary>
        IEventAggregator Events { get; }

        /// <summary>
        /// A CancelEventHandler, so a handler can ask to stop the sign-out by setting Cancel to
        /// true.
        /// </summary>
        event CancelEventHandler UserSigningOut;

        /// <summary>
        /// Culture info containing the locale we want
        ///  to use throughout the application such as
        ///  date formatting, currency formatting, etc.
        /// </summary>
        CultureInfo Locale { get; }

        bool IsUserSignedIn { get; }
        string UserName { get; }
        string ContactId { get; }

        /// <summary>
        /// The caller supplies the window that shows the sign-in page and hands back callback data.
        /// </summary>
        Task SignInAsync(IRequestSignInWindow signInWindow);
        Task SignOutAsync();
        Task<IEnumerable<License>> GetLicenseInfoAsync(params string[] productIds);
    }
}
