using System;
using System.IO;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using BRASATEC.Desktop.Licensing.Abstractions;

namespace BRASATEC.Desktop.WinForms.Licensing
{
    /// <summary>Form to request sign in assistance from end-user.</summary>
    public partial class RequestSignInForm : System.Windows.Forms.Form, IRequestSignInWindow
    {
        private string _startUri;
        private string _redirectUri;

        /// <summary>Constructor.</summary>
        public RequestSignInForm() => InitializeComponent();

        /// <summary>The redirect URI received when sign in completes.</summary>
        public string CallbackData { get; private set; }

        /// <summary>Initialize.</summary>
        public void Initialize(string redirectUri, string startUri)
        {
            _redirectUri = redirectUri ?? throw new ArgumentNullException(nameof(redirectUri));
            _startUri = startUri ?? throw new ArgumentNullException(nameof(startUri));

            // Creation properties are read only when WebView2 initializes, so they must be set
            // before Source, which starts initialization.
            _webView.CreationProperties = new CoreWebView2CreationProperties
            {
                UserDataFolder = Path.Combine(Path.GetTempPath(), "BRASATECWebView2UserData")
            };

            _webView.Source = new Uri(_startUri);
        }

        /// <summary>Show modally.</summary>
        public void ShowModal()
        {
            ShowDialog();

            _webView?.Dispose();
            Dispose();
        }

        private void WebView_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            // Cookies are cleared on every initialization, so a session left in the shared
            // user-data folder is not reused.
            _webView.CoreWebView2.CookieManager.DeleteAllCookies();
            _webView.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
        }

        private void WebView_NavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
        {
            var uri = e.Uri;

            // check to see if the starting URI is the redirect URI specified by the client.  
            // If so, keep it as callback data and close

            if (uri.StartsWith(_redirectUri) && uri != OpenIdConnectDesktopConstants.RedirectAgainUri)
            {
                CallbackData = e.Uri;

                // The redirect is never loaded. The full URI is handed to the caller through
                // CallbackData, with DialogResult OK.
                e.Cancel = true;
                DialogResult = System.Windows.Forms.DialogResult.OK;
                Close();
            }
            // check to see if the starting URI is a sign-in again directive - if so cancel it and
            // reset the view source to the original startUri
            else if (uri == OpenIdConnectDesktopConstants.RedirectAgainUri)
            {
                e.Cancel = true;
                _webView.Source = new Uri(_startUri);
            }
        }

        private void WebView_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            // The web view stays hidden behind the progress panel until the first navigation
            // completes. Later completions change nothing.
            if (!_webView.Visible)
            {
                _progressPanel.Visible = false;
                _webView.Visible = true;
            }
        }
    }
}
