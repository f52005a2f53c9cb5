/*
 * Posts a product name and device id as JSON to the licence server, with the current access token
 * as a bearer header, and turns the JSON reply into a GetLicensesModel. The token is requested
 * through the supplied delegate on every call, so a renewed sign-in takes effect without a new
 * client. GetLicenses blocks on the async version, and one HttpClient serves every request until
 * Dispose.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using BRASATEC.Desktop.Licensing.Abstractions;
using Newtonsoft.Json;

namespace BRASATEC.Desktop.Licensing.Core
{
    /// <summary>
    /// Asks the licence server for the signed-in user's licences of a product on this device.
    /// </summary>
    public class LicenseApiClient : ILicenseApiClient, IDisposable
    {
        private readonly HttpClient _http = new HttpClient();
        private readonly string _baseAddress;
        private readonly Func<string> _getAccessToken;

        /// <param name="baseAddress">The licence server's address.</param>
        /// <param name="getAccessToken">Gives the signed-in user's access token.</param>
        public LicenseApiClient(string baseAddress, Func<string> getAccessToken)
        {
            _baseAddress = baseAddress;
            _getAccessToken = getAccessToken;
        }

        /// <summary>
        /// A request the server refuses gives no licences.
        /// </summary>
        public async Task<GetLicensesModel> GetLicensesAsync(string productName, string deviceId)
        {
            if (string.IsNullOrEmpty(_baseAddress))
                throw new InvalidOperationException("No licence server is set.");

            // TrimEnd stops a trailing slash on the base address from doubling, so a base address
            // with or without a final slash gives the same endpoint.
            var address = _baseAddress.TrimEnd('/') + "/" + LicenseApiConstants.LicenseApiBaseEndpoint + "/" +
                          LicenseApiConstants.GetLicensesEndpoint;
            var body = JsonConvert.SerializeObject(new LicenseRequest { ProductName = productName, DeviceId = deviceId });
            using (var request = new HttpRequestMessage(HttpMethod.Post, address))
            {
                // The delegate runs for each request, so the header always carries the token held
                // at send time.
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _getAccessToken());
                request.Content = new StringContent(body, Encoding.UTF8, "application/json");
                using (var response = await _http.SendAsync(request).ConfigureAwait(false))
                {
                    // Any non-success status, such as 401, returns an empty model instead of
                    // throwing. A failure to reach the server still throws HttpRequestException
                    // from SendAsync.
                    if (!response.IsSuccessStatusCode)
                        return new GetLicensesModel();

                    var json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    return JsonConvert.DeserializeObject<GetLicensesModel>(json);
                }
            }
        }

        /// <summary>
        /// The awaits above use ConfigureAwait(false), so blocking here does not deadlock on a UI
        /// synchronization context.
        /// </summary>
        public GetLicensesModel GetLicenses(string productName, string deviceId) =>
            GetLicensesAsync(productName, deviceId).GetAwaiter().GetResult();

        public void Dispose() => _http.Dispose();
    }
}
