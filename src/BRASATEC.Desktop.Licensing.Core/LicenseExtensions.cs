using System;
using System.Globalization;
using BRASATEC.Desktop.Licensing.Abstractions;

namespace BRASATEC.Desktop.Licensing.Core
{
    public static class LicenseExtensions
    {
        /// <summary>
        /// The licence's expiration (kept in UTC) as a short local date in the given locale, or
        /// "None" for a licence that does not expire.
        /// </summary>
        public static string GetLocalizedExpirationString(this License license, CultureInfo locale)
        {
            return license.Expiration == default(DateTime)
                ? "None"
                : license.Expiration.ToLocalTime().ToString("d", locale);
        }
    }
}
