using System.Threading.Tasks;

namespace BRASATEC.Desktop.Licensing.Abstractions
{
    /// <summary>
    /// Interface for talking to our licensing API.
    /// </summary>
    public interface ILicenseApiClient
    {
        Task<GetLicensesModel> GetLicensesAsync(string productName, string deviceId);
        /// <summary>
        /// Blocking counterpart of GetLicensesAsync, taking the same two arguments.
        /// </summary>
        GetLicensesModel GetLicenses(string productName, string deviceId);
    }
}
