using System.Globalization;

namespace BRASATEC.Desktop.Application.Abstractions
{
    /// <summary>
    /// The settings of the program that hosts a library object.
    /// </summary>
    public interface IApplicationSettings
    {
        /// <summary>
        /// The culture that data files are read and written in.
        /// </summary>
        CultureInfo CurrentCulture { get; }
    }

    /// <summary>
    /// An object that the host hands its settings to before use.
    /// </summary>
    public interface IRequireApplicationSettings
    {
        IApplicationSettings ApplicationSettings { get; set; }
    }
}
