/*
 * Shared sign-in constants: the redirect URI used when the user must sign in again, and the
 * message shown when the current sign-in fails.
 */
namespace BRASATEC.Desktop.Licensing.Abstractions
{
    public static class OpenIdConnectDesktopConstants
    {
        public const string RedirectAgainUri = "oob://desktopclient/fabrikamvendor/sign-in-again";
        public const string CurrentSignInErrorMessage = "Something went wrong with your current sign in.  Please try signing out and signing back in.  If this problem persists, please contact Fabrikam Vendor Support.";
    }
}
