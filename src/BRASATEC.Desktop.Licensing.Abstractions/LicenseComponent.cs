/*
 * Parts of a license that GetLicenseLimit can report a numeric limit for.
 */
namespace BRASATEC.Desktop.Licensing.Abstractions
{
    public enum LicenseComponent
    {
        General,
        Attributes,
        Levels,
        Respondents
    }
}
