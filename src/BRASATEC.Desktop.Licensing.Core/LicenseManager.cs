using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Claims;
using System.Text;
using System.Threading.Tasks;
using BRASATEC.Desktop.Licensing.Abstractions;
using BRASATEC.Extensions.Core;
using Newtonsoft.Json;
using Prism.Events;
using License = BRASATEC.Desktop.Licensing.Abstractions.License;

namespace BRASATEC.Desktop.Licensing.Core
{
    /// <summary>
    /// The account session and its licences: signs in through the sign-in server, keeps the
    /// signed-in user protected on disk, and gets the user's licences from the licence server,
    /// keeping only those whose signatures verify.
    /// </summary>
    public class LicenseManager : ILicenseManager
    {
        /// <summary>The environment variable that holds the sign-in server's address.</summary>
        public const string SignInServerSetting = "BRASATEC_SIGNIN_SERVER";

        /// <summary>The environment variable that holds the licence server's address.</summary>
        public const string LicenseServerSetting = "BRASATEC_LICENSE_SERVER";

        private const string AccountKey = "Account";
        private const string DeviceIdKey = "DeviceId";

        private readonly IOidcDesktopClient _oidcClient;
        private readonly ILicenseApiClient _licenseApiClient;
        private readonly IPersistData _persistData;
        private readonly IProtectData _protectData;
        private readonly ProductCode[] _products;
        private List<Claim> _claims;
        private List<License> _licenses = new List<License>();
        private LicensingMode _currentLicensingMode = LicensingMode.Demo;

        /// <summary>
        /// A manager that keeps its data in the user's local application data.
        /// </summary>
        public LicenseManager(params ProductCode[] products)
            : this(new FilePersistData(Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BRASATEC", "Licensing")), products)
        {
        }

        /// <param name="persistData">Where the signed-in user and the device's id are kept.</param>
        /// <param name="products">The products whose licences the manager gets.</param>
        public LicenseManager(IPersistData persistData, params ProductCode[] products)
        {
            _persistData = persistData;
            _products = products;
            _protectData = new ProtectData();
            _oidcClient = new OidcDesktopClient(Environment.GetEnvironmentVariable(SignInServerSetting));
            _licenseApiClient = new LicenseApiClient(Environment.GetEnvironmentVariable(LicenseServerSetting),
                () => GetClaim(OidcDesktopClient.AccessTokenClaim));

            if (_persistData.Exists(AccountKey))
            {
                var json = Encoding.UTF8.GetString(_protectData.Unprotect(_persistData.Retrieve<byte[]>(AccountKey)));
                _claims = JsonConvert.DeserializeObject<List<KeyValuePair<string, string>>>(json)
                    .Select(x => new Claim(x.Key, x.Value)).ToList();
            }
        }

        public IEventAggregator Events { get; } = new EventAggregator();

        public event CancelEventHandler UserSigningOut;

        public CultureInfo Locale { get; } = CultureInfo.CurrentCulture;

        public bool IsUserSignedIn => _claims != null;

        public string UserName => GetClaim("name");

        public string ContactId => GetClaim("sub");

        /// <summary>
        /// The modes of the user's licences; Demo alone when there are none.
        /// </summary>
        public IList<LicensingMode> LicensingModes
        {
            get
            {
                var modes = _licenses.Select(GetLicensingMode).Distinct().OrderBy(x => x).ToList();
                return modes.Count == 0 ? new List<LicensingMode> { LicensingMode.Demo } : modes;
            }
        }

        public LicensingMode CurrentLicensingMode
        {
            get => LicensingModes.Contains(_currentLicensingMode) ? _currentLicensingMode : LicensingModes[0];
            set => _currentLicensingMode = value;
        }

        /// <summary>
        /// Signs in through the window; a sign-in that is cancelled or fails leaves the user
        /// signed out.
        /// </summary>
        public async Task SignInAsync(IRequestSignInWindow signInWindow)
        {
            var result = await _oidcClient.LoginAsync(signInWindow);
            if (result.IsError)
            {
                Trace.TraceWarning("Sign-in failed: " + result.Error);
                return;
            }

            SetClaims(OidcDesktopClient.WithTokens(result.User.Claims, result.AccessToken, result.RefreshToken,
                result.IdentityToken, result.AccessTokenExpiration));
            Events.GetEvent<UserSignedInEvent>().Publish();
        }

        /// <summary>
        /// Signs out unless a UserSigningOut handler cancels; the session ends here even when
        /// the sign-in server cannot be told.
        /// </summary>
        public async Task SignOutAsync()
        {
            var args = new CancelEventArgs();
            UserSigningOut?.Invoke(this, args);
            if (args.Cancel || !IsUserSignedIn)
                return;

            try
            {
                await _oidcClient.LogoutAsync(_claims);
            }
            catch (HttpRequestException ex)
            {
                Trace.TraceWarning("Sign-out could not reach the sign-in server: " + ex.Message);
            }

            SignOutHere();
        }

        /// <summary>
        /// Gets the licences of the products from the licence server, keeping those whose
        /// signatures verify.
        /// </summary>
        public async Task<IEnumerable<License>> GetLicenseInfoAsync(params string[] productIds)
        {
            var licenses = new List<License>();
            foreach (var productId in productIds)
            {
                var model = await _licenseApiClient.GetLicensesAsync(productId, GetDeviceId());
                licenses.AddRange(model.Licenses.Where(x => x.Verify().IsValid));
            }

            return licenses;
        }

        /// <summary>
        /// Renews the sign-in when its access token has expired, then gets the licences anew;
        /// signed out, or when the servers cannot be reached, there are none.
        /// </summary>
        public async Task UpdateLicensesAsync()
        {
            _licenses = new List<License>();
            if (!IsUserSignedIn)
                return;

            var validation = await _oidcClient.ValidateAccessTokenAsync(_claims);
            switch (validation.Result)
            {
                case AccessTokenValidationResult.Refreshed:
                    SetClaims(validation.RefreshedClaims);
                    break;
                case AccessTokenValidationResult.Invalid:
                    SignOutHere();
                    return;
                case AccessTokenValidationResult.Error:
                    Trace.TraceWarning(validation.ErrorMessage);
                    return;
            }

            try
            {
                _licenses = (await GetLicenseInfoAsync(_products.Select(x => x.ToDescription()).ToArray())).ToList();
            }
            catch (HttpRequestException ex)
            {
                Trace.TraceWarning("The licence server could not be reached: " + ex.Message);
            }
        }

        public IList<License> GetLicensesForMode(LicensingMode licensingMode) =>
            _licenses.Where(x => GetLicensingMode(x) == licensingMode).ToList();

        /// <summary>
        /// Whether a licence of the current mode covers the product and has not expired.
        /// </summary>
        public bool IsProductLicensed(ProductCode productCode) => GetLicense(productCode) != null;

        public string GetLicenseSize(ProductCode productCode) => GetLicense(productCode)?.Size;

        /// <summary>
        /// The number the licence's size gives, no limit when it gives none, and 0 without a
        /// licence.
        /// </summary>
        public int GetLicenseLimit(ProductCode productCode, LicenseComponent component)
        {
            var license = GetLicense(productCode);
            if (license == null)
                return 0;

            return int.TryParse(license.Size, NumberStyles.Integer, CultureInfo.InvariantCulture, out var limit)
                ? limit
                : int.MaxValue;
        }

        public void Dispose()
        {
            (_licenseApiClient as IDisposable)?.Dispose();
            _persistData.Dispose();
        }

        /// <summary>
        /// A licence belongs to the mode its type names; any other type is Standard.
        /// </summary>
        private static LicensingMode GetLicensingMode(License license) =>
            EnumerationExtensions.GetValues<LicensingMode>()
                .Where(x => x.ToDescription() == license.Type || x.ToString() == license.Type)
                .DefaultIfEmpty(LicensingMode.Standard)
                .First();

        private License GetLicense(ProductCode productCode) =>
            GetLicensesForMode(CurrentLicensingMode).FirstOrDefault(x =>
                x.ProductID == productCode.ToDescription() &&
                (x.Expiration == default(DateTime) || x.Expiration > DateTime.UtcNow));

        private string GetClaim(string type) => _claims?.FirstOrDefault(x => x.Type == type)?.Value;

        private void SetClaims(IEnumerable<Claim> claims)
        {
            _claims = claims.ToList();
            var json = JsonConvert.SerializeObject(_claims.Select(x => new KeyValuePair<string, string>(x.Type, x.Value)));
            _persistData.Store(AccountKey, _protectData.Protect(Encoding.UTF8.GetBytes(json)));
        }

        private void SignOutHere()
        {
            _claims = null;
            _licenses = new List<License>();
            _persistData.Delete(AccountKey);
            Events.GetEvent<UserSignedOutEvent>().Publish();
        }

        private string GetDeviceId()
        {
            if (!_persistData.Exists(DeviceIdKey))
                _persistData.Store(DeviceIdKey, Guid.NewGuid().ToString());
            return _persistData.Retrieve<string>(DeviceIdKey);
        }
    }
}
