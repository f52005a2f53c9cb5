namespace BRASATEC.Desktop.Licensing.Abstractions
{
    /// <summary>
    /// Result of an access token
    /// validation process.
    /// </summary>
    public enum AccessTokenValidationResult
    {
        /// <summary>
        /// Valid is zero, so a new AccessTokenValidationInfo reports Valid until Result is set.
        /// </summary>
        Valid,
        Refreshed,
        Invalid,
        Error
    }
}
