/*
 * Signs a desktop user in through an OpenID Connect server and keeps the session's tokens as
 * claims. LoginAsync builds a library client whose browser is the nested window class; that class
 * shows the caller's sign-in window on the context of the thread that started the sign-in.
 * ValidateAccessTokenAsync reads the expiry claim and, once it is near, renews the tokens with the
 * refresh token and rebuilds the claims through WithTokens. LogoutAsync finds the revocation
 * endpoint in the server's discovery document and revokes the refresh token. Every call uses the
 * authority given to the constructor; with it null or empty, login returns a failed result and
 * logout returns without a request.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using BRASATEC.Desktop.Licensing.Abstractions;
using IdentityModel.Client;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Browser;

namespace BRASATEC.Desktop.Licensing.Core
{
    /// <summary>
    /// Signs the user in with the authorization code flow (PKCE) of an OpenID Connect server,
    /// shown in a sign-in window, and keeps the tokens among the user's claims.
    /// </summary>
    public class OidcDesktopClient : IOidcDesktopClient
    {
        /// <summary>The sign-in window's callback; the sign-in-again directive starts with it.</summary>
        public const string RedirectUri = "oob://desktopclient/fabrikamvendor/sign-in";
        /// <summary>
        /// Sent as the client id in sign-in and refresh, through CreateClient, and in revocation.
        /// </summary>
        public const string ClientId = "brasatec-desktop";

        /// <summary>
        /// WithTokens drops all four of these claim types together and re-adds them, and
        /// ValidateAccessTokenAsync and LogoutAsync read them back.
        /// </summary>
        public const string AccessTokenClaim = "access_token";
        public const string RefreshTokenClaim = "refresh_token";
        public const string IdentityTokenClaim = "id_token";
        /// <summary>
        /// Holds the access token's expiry as a round-trip ("o") string in the invariant culture,
        /// which ValidateAccessTokenAsync parses back with the same culture.
        /// </summary>
        public const string ExpiresAtClaim = "expires_at";

        /// <summary>
        /// May be null or empty, in which case LoginAsync returns a failure and LogoutAsync does
        /// nothing.
        /// </summary>
        private readonly string _authority;

        /// <param name="authority">The sign-in server's address.</param>
        public OidcDesktopClient(string authority)
        {
            _authority = authority;
        }

        /// <summary>
        /// Returns a failed LoginResult, without throwing, when no authority is set; otherwise the
        /// library runs the whole code flow and its result, success or error, is returned as it is.
        /// </summary>
        public async Task<LoginResult> LoginAsync(IRequestSignInWindow signInWindow)
        {
            if (string.IsNullOrEmpty(_authority))
                return new LoginResult("No sign-in server is set.");

            // SynchronizationContext.Current is captured here on the calling thread, so the window
            // is later shown on that thread even if the library resumes elsewhere; with no
            // context, the window is shown inline on whatever thread calls the browser.
            var client = CreateClient(new SignInWindowBrowser(signInWindow, SynchronizationContext.Current));
            // No cancellation token is passed, so the flow ends only when the window closes or the
            // server answers.
            return await client.LoginAsync(new LoginRequest(), CancellationToken.None);
        }

        /// <summary>
        /// Revokes the refresh token, so that the session cannot be renewed.
        /// </summary>
        public async Task LogoutAsync(IEnumerable<Claim> claims)
        {
            // Only the first refresh-token claim is used; with none, or with no authority, there
            // is nothing to revoke and the method returns quietly.
            var refreshToken = claims.FirstOrDefault(x => x.Type == RefreshTokenClaim)?.Value;
            if (string.IsNullOrEmpty(_authority) || refreshToken == null)
                return;

            using (var http = new HttpClient())
            {
                // The revocation endpoint is looked up on every logout; a failed lookup and a
                // failed revocation both surface as HttpRequestException with the server's error
                // text.
                var discovery = await http.GetDiscoveryDocumentAsync(_authority);
                if (discovery.IsError)
                    throw new HttpRequestException(discovery.Error);

                // The type hint tells the server it is a refresh token; its text is the same as
                // the claim type.
                var response = await http.RevokeTokenAsync(new TokenRevocationRequest
                {
                    Address = discovery.RevocationEndpoint,
                    ClientId = ClientId,
                    Token = refreshToken,
                    TokenTypeHint = RefreshTokenClaim
                });
                if (response.IsError)
                    throw new HttpRequestException(response.Error);
            }
        }

        /// <summary>
        /// Valid while the access token has not expired; else the refresh token renews it
        /// (Refreshed), or the server no longer knows it (Invalid).
        /// </summary>
        public async ValueTask<AccessTokenValidationInfo> ValidateAccessTokenAsync(IEnumerable<Claim> claims)
        {
            // Materialised once because the claims are searched twice below.
            var claimList = claims.ToList();
            var expiresAt = claimList.FirstOrDefault(x => x.Type == ExpiresAtClaim)?.Value;
            // Counts as valid only with more than one minute left, so an expiry 30 seconds away
            // already goes on to the refresh; a missing expiry claim also goes on to the refresh.
            // Parse throws on an expiry that is not a date.
            if (expiresAt != null && DateTimeOffset.Parse(expiresAt, CultureInfo.InvariantCulture) > DateTimeOffset.UtcNow.AddMinutes(1))
                return new AccessTokenValidationInfo { Result = AccessTokenValidationResult.Valid };

            var refreshToken = claimList.FirstOrDefault(x => x.Type == RefreshTokenClaim)?.Value;
            // With no refresh token the session cannot be renewed, so an expired or undated access
            // token is Invalid.
            if (refreshToken == null)
                return new AccessTokenValidationInfo { Result = AccessTokenValidationResult.Invalid };

            // A refresh needs no window, so the client is built with no browser.
            var refreshed = await CreateClient(null).RefreshTokenAsync(refreshToken);
            if (!refreshed.IsError)
            {
                // WithTokens keeps the stored refresh token when the server returns no new one.
                return new AccessTokenValidationInfo
                {
                    Result = AccessTokenValidationResult.Refreshed,
                    RefreshedClaims = WithTokens(claimList, refreshed.AccessToken, refreshed.RefreshToken,
                        refreshed.IdentityToken, refreshed.AccessTokenExpiration)
                };
            }

            // invalid_grant is the OAuth error for a refresh token the server rejects, so the
            // session is Invalid and a new sign-in is needed; any other failure, such as a network
            // or server error, is reported as Error with the stored message.
            return refreshed.Error == "invalid_grant"
                ? new AccessTokenValidationInfo { Result = AccessTokenValidationResult.Invalid }
                : new AccessTokenValidationInfo
                {
                    Result = AccessTokenValidationResult.Error,
                    ErrorMessage = OpenIdConnectDesktopConstants.CurrentSignInErrorMessage
                };
        }

        /// <summary>
        /// The user's claims with the token claims replaced by the given tokens.
        /// </summary>
        public static IEnumerable<Claim> WithTokens(IEnumerable<Claim> claims, string accessToken,
            string refreshToken, string identityToken, DateTimeOffset expiration)
        {
            // All four token types are removed from the input and then re-added, so the result
            // never holds two claims of one token type.
            var tokenClaims = new[] { AccessTokenClaim, RefreshTokenClaim, IdentityTokenClaim, ExpiresAtClaim };
            var claimList = claims.ToList();
            // A null refresh token falls back to the one already among the claims.
            refreshToken = refreshToken ?? claimList.FirstOrDefault(x => x.Type == RefreshTokenClaim)?.Value;

            var result = claimList.Where(x => !tokenClaims.Contains(x.Type)).ToList();
            result.Add(new Claim(AccessTokenClaim, accessToken));
            // The round-trip format keeps the offset and full precision, so the invariant-culture
            // Parse in ValidateAccessTokenAsync reads back the same instant.
            result.Add(new Claim(ExpiresAtClaim, expiration.ToString("o", CultureInfo.InvariantCulture)));
            // The access token and expiry are always added; a null refresh or identity token is
            // left out instead of being stored as an empty claim.
            if (refreshToken != null)
                result.Add(new Claim(RefreshTokenClaim, refreshToken));
            if (identityToken != null)
                result.Add(new Claim(IdentityTokenClaim, identityToken));
            return result;
        }

        private OidcClient CreateClient(IBrowser browser)
        {
            // Each call builds a fresh library client from the same options, and only the browser
            // differs between sign-in and refresh; offline_access asks for the refresh token that
            // validation and logout depend on.
            return new OidcClient(new OidcClientOptions
            {
                Authority = _authority,
                ClientId = ClientId,
                Scope = "openid profile offline_access",
                RedirectUri = RedirectUri,
                Browser = browser,
                LoadProfile = false,
                // The identity token comes straight from the token endpoint, whose server the
                // connection itself vouches for (OpenID Connect Core 3.1.3.7).
                IdentityTokenValidator = new NoValidationIdentityTokenValidator()
            });
        }

        /// <summary>
        /// Shows the sign-in window for the library, on the thread that asked for the sign-in.
        /// </summary>
        private sealed class SignInWindowBrowser : IBrowser
        {
            private readonly IRequestSignInWindow _window;
            private readonly SynchronizationContext _context;

            public SignInWindowBrowser(IRequestSignInWindow window, SynchronizationContext context)
            {
                _window = window;
                _context = context;
            }

            public async Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken)
            {
                // Completed from whichever thread shows the window, so the await below resumes
                // only once the modal window has closed or failed.
                var shown = new TaskCompletionSource<bool>();
                void Show()
                {
                    try
                    {
                        _window.Initialize(options.EndUrl, options.StartUrl);
                        _window.ShowModal();
                        shown.SetResult(true);
                    }
                    catch (Exception ex)
                    {
                        // An exception from the window is carried back through the task and
                        // rethrown at the await, instead of being lost on the posted thread.
                        shown.SetException(ex);
                    }
                }

                // Post queues Show on the captured context and returns at once; without a context,
                // Show runs here synchronously.
                if (_context == null)
                    Show();
                else
                    _context.Post(_ => Show(), null);
                await shown.Task;

                // A window closed without callback data counts as the user cancelling.
                return _window.CallbackData == null
                    ? new BrowserResult { ResultType = BrowserResultType.UserCancel }
                    : new BrowserResult { ResultType = BrowserResultType.Success, Response = _window.CallbackData };
            }
        }
    }
}
