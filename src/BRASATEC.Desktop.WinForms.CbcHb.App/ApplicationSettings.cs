using System.Configuration;
using System.Globalization;
using BRASATEC.Desktop.Application.Abstractions;

namespace BRASATEC.Desktop.WinForms.CbcHb.App
{
    /// <summary>
    /// The CBC/HB program's settings: the culture that numbers are typed and data files read in.
    /// </summary>
    public class ApplicationSettings : IApplicationSettings
    {
        public CultureInfo CurrentCulture { get; private set; } = CultureInfo.InvariantCulture;

        /// <summary>
        /// Takes the culture named by the "Culture" key of the program's configuration file, or the
        /// invariant culture when there is none, as the scripts of the model explorer are written.
        /// </summary>
        public void Load()
        {
            var name = ConfigurationManager.AppSettings["Culture"];
            CurrentCulture = string.IsNullOrEmpty(name) ? CultureInfo.InvariantCulture : CultureInfo.GetCultureInfo(name);
        }
    }
}
