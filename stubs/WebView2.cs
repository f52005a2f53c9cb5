// Stand-in for the WebView2 browser control (package Microsoft.Web.WebView2), whose browser
// runtime these machines lack: only the members the sign-in window uses. It loads pages over
// HTTP itself, follows redirects, raises the navigation events for each address, and shows a
// page as its text with its links, which a click (or Navigate) follows.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;

namespace Microsoft.Web.WebView2.Core
{
    public class CoreWebView2CreationProperties
    {
        public string UserDataFolder { get; set; }
    }

    public class CoreWebView2
    {
        internal CoreWebView2()
        {
        }

        public CoreWebView2CookieManager CookieManager { get; } = new CoreWebView2CookieManager();

        public CoreWebView2Settings Settings { get; } = new CoreWebView2Settings();
    }

    public class CoreWebView2CookieManager
    {
        internal CookieContainer Cookies { get; private set; } = new CookieContainer();

        public void DeleteAllCookies() => Cookies = new CookieContainer();
    }

    public class CoreWebView2Settings
    {
        public bool AreDefaultContextMenusEnabled { get; set; } = true;
    }

    public class CoreWebView2InitializationCompletedEventArgs : EventArgs
    {
    }

    public class CoreWebView2NavigationStartingEventArgs : EventArgs
    {
        public CoreWebView2NavigationStartingEventArgs(string uri)
        {
            Uri = uri;
        }

        public string Uri { get; }

        public bool Cancel { get; set; }
    }

    public class CoreWebView2NavigationCompletedEventArgs : EventArgs
    {
        public CoreWebView2NavigationCompletedEventArgs(bool isSuccess)
        {
            IsSuccess = isSuccess;
        }

        public bool IsSuccess { get; }
    }
}

namespace Microsoft.Web.WebView2.WinForms
{
    public class WebView2 : Control, ISupportInitialize
    {
        private readonly FlowLayoutPanel _page = new FlowLayoutPanel
        {
            Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(20)
        };
        private Uri _source;

        public WebView2()
        {
            Controls.Add(_page);
        }

        public event EventHandler<CoreWebView2InitializationCompletedEventArgs> CoreWebView2InitializationCompleted;
        public event EventHandler<CoreWebView2NavigationStartingEventArgs> NavigationStarting;
        public event EventHandler<CoreWebView2NavigationCompletedEventArgs> NavigationCompleted;

        public CoreWebView2CreationProperties CreationProperties { get; set; }

        public Color DefaultBackgroundColor
        {
            get => _page.BackColor;
            set => _page.BackColor = value;
        }

        public double ZoomFactor { get; set; } = 1;

        /// <summary>Null until the first navigation initializes the browser.</summary>
        public CoreWebView2 CoreWebView2 { get; private set; }

        /// <summary>The links of the page shown.</summary>
        public IList<string> Links { get; } = new List<string>();

        public Uri Source
        {
            get => _source;
            set
            {
                if (CoreWebView2 == null)
                {
                    CoreWebView2 = new CoreWebView2();
                    CoreWebView2InitializationCompleted?.Invoke(this, new CoreWebView2InitializationCompletedEventArgs());
                }

                Navigate(value.AbsoluteUri);
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>
        /// Goes to the address unless a NavigationStarting handler cancels, following redirects.
        /// </summary>
        public void Navigate(string uri)
        {
            var starting = new CoreWebView2NavigationStartingEventArgs(uri);
            NavigationStarting?.Invoke(this, starting);
            if (starting.Cancel)
                return;

            _source = new Uri(uri);
            string html;
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(_source);
                request.AllowAutoRedirect = false;
                request.CookieContainer = CoreWebView2.CookieManager.Cookies;
                using (var response = GetResponse(request))
                {
                    var location = response.Headers[HttpResponseHeader.Location];
                    if ((int)response.StatusCode / 100 == 3 && location != null)
                    {
                        Navigate(new Uri(_source, location).AbsoluteUri);
                        return;
                    }

                    using (var reader = new StreamReader(response.GetResponseStream()))
                        html = reader.ReadToEnd();
                }
            }
            catch (Exception ex) when (ex is WebException || ex is NotSupportedException || ex is InvalidCastException)
            {
                Show("This page cannot be opened: " + uri, string.Empty);
                NavigationCompleted?.Invoke(this, new CoreWebView2NavigationCompletedEventArgs(false));
                return;
            }

            var text = WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(html, "<a .*?</a>", " "), "<[^>]*>", " "));
            Show(Regex.Replace(text, @"\s+", " ").Trim(), html);
            NavigationCompleted?.Invoke(this, new CoreWebView2NavigationCompletedEventArgs(true));
        }

        private static HttpWebResponse GetResponse(HttpWebRequest request)
        {
            try
            {
                return (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse response)
            {
                return response;
            }
        }

        /// <summary>Shows the text and the links of the page.</summary>
        private void Show(string text, string html)
        {
            _page.Controls.Clear();
            Links.Clear();
            var font = new Font(Font.FontFamily, (float)(Font.Size * ZoomFactor));
            _page.Controls.Add(new Label { Text = text, AutoSize = true, Font = font, Margin = new Padding(0, 0, 0, 12) });
            foreach (Match match in Regex.Matches(html, "<a href=\"([^\"]*)\">(.*?)</a>"))
            {
                var target = new Uri(_source, WebUtility.HtmlDecode(match.Groups[1].Value)).AbsoluteUri;
                var link = new LinkLabel { Text = WebUtility.HtmlDecode(match.Groups[2].Value), AutoSize = true, Font = font };
                link.LinkClicked += (s, e) => Navigate(target);
                _page.Controls.Add(link);
                Links.Add(target);
            }
        }
    }
}
