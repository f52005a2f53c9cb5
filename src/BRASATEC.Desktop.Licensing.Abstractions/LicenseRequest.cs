namespace BRASATEC.Desktop.Licensing.Abstractions
{
    /// <summary>
    /// Request for a license for a particular product.
    /// </summary>
    public class LicenseRequest
    {
        /// <summary>
        /// The same pair of values that ILicenseApiClient.GetLicenses takes as arguments.
        /// </summary>
        public string ProductName { get; set; }
        public string DeviceId { get; set; }
    }
}
