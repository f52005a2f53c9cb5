/*
 * Route segments for the licensing API: the version prefix and the licenses endpoint.
 */
namespace BRASATEC.Desktop.Licensing.Abstractions
{
    public static class LicenseApiConstants
    {
        public const string LicenseApiBaseEndpoint = "v1";
        public const string GetLicensesEndpoint = "Licenses";
    }
}
