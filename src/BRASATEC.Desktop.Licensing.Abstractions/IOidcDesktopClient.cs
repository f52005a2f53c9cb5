/*
 * Defines the desktop OpenID Connect flow: login through a caller-supplied sign-in window, logout
 * from the user's claims, and token validation that may return refreshed claims.
 */
using IdentityModel.OidcClient;
using System.Collections.Generic;
using System.Security.Claims;
using System.Threading.Tasks;

namespace BRASATEC.Desktop.Licensing.Abstractions
{

    public interface IOidcDesktopClient
    {
        Task<LoginResult> LoginAsync(IRequestSignInWindow signInWindow);
        Task LogoutAsync(IEnumerable<Claim> claims);
        ValueTask<AccessTokenValidationInfo> ValidateAccessTokenAsync(IEnumerable<Claim> claims);
    }
}
