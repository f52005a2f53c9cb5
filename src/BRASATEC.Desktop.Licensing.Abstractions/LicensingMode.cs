/*
 * Licensing modes with display descriptions. AcademicLab is shown as "Advanced Teaching", not
 * under its member name.
 */
using System.ComponentModel;

namespace BRASATEC.Desktop.Licensing.Abstractions
{
    public enum LicensingMode
    {
        [Description("Standard")]
        Standard,
        [Description("Demo")]
        Demo,
        [Description("Advanced Teaching")]
        AcademicLab,
        [Description("Academic Research")]
        AcademicResearch
    }
}
