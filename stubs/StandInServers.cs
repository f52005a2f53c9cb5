// Stand-ins for the account's outside servers, which cannot be had here: a sign-in (OpenID
// Connect) server and a licence server, each an HttpListener on a free loopback port. The example
// and the tests start them and point the licence manager's settings at their addresses.
// The licence server always refuses: it grants no licence.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using BRASATEC.Desktop.Licensing.Abstractions;
using Newtonsoft.Json;

namespace BRASATEC.StandIns
{
    /// <summary>
    /// An HTTP server on a free port of 127.0.0.1 that answers each request on its own thread
    /// until disposed.
    /// </summary>
    public abstract class LoopbackServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        protected LoopbackServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            Address = "http://127.0.0.1:" + port;
            _listener.Prefixes.Add(Address + "/");
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        /// <summary>The server's address, without a closing slash.</summary>
        public string Address { get; }

        public void Dispose() => _listener.Close();

        protected abstract void Handle(HttpListenerContext context);

        protected static void Write(HttpListenerContext context, int status, string contentType, string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        protected static void WriteJson(HttpListenerContext context, int status, object value) =>
            Write(context, status, "application/json", JsonConvert.SerializeObject(value));

        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception ex) when (ex is HttpListenerException || ex is ObjectDisposedException || ex is InvalidOperationException)
                {
                    return;
                }

                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }
    }

    /// <summary>
    /// Stand-in licence server: refuses every request (403), so no licence is ever granted.
    /// </summary>
    public sealed class StandInLicenseServer : LoopbackServer
    {
        protected override void Handle(HttpListenerContext context) =>
            WriteJson(context, 403, new { error = "No licence is granted." });
    }

    /// <summary>
    /// Stand-in sign-in server for one account: the authorization code flow with PKCE, refresh
    /// and revocation of refresh tokens. Its sign-in page offers to sign in as that account.
    /// Identity tokens are unsigned.
    /// </summary>
    public sealed class StandInSignInServer : LoopbackServer
    {
        private readonly Dictionary<string, NameValueCollection> _codes = new Dictionary<string, NameValueCollection>();
        private readonly HashSet<string> _refreshTokens = new HashSet<string>();

        public StandInSignInServer(string userName)
        {
            UserName = userName;
        }

        public string UserName { get; }

        public string ContactId { get; } = Guid.NewGuid().ToString();

        protected override void Handle(HttpListenerContext context)
        {
            var query = context.Request.QueryString;
            switch (context.Request.Url.AbsolutePath)
            {
                case "/.well-known/openid-configuration":
                    WriteJson(context, 200, new Dictionary<string, string>
                    {
                        ["issuer"] = Address,
                        ["authorization_endpoint"] = Address + "/authorize",
                        ["token_endpoint"] = Address + "/token",
                        ["revocation_endpoint"] = Address + "/revoke",
                        ["jwks_uri"] = Address + "/jwks"
                    });
                    break;
                case "/jwks":
                    WriteJson(context, 200, new { keys = new object[0] });
                    break;
                case "/authorize":
                    Write(context, 200, "text/html", "<html><body><p>Stand-in sign-in server</p>" +
                        $"<a href=\"{WebUtility.HtmlEncode("/signin" + context.Request.Url.Query)}\">Sign in as {WebUtility.HtmlEncode(UserName)}</a> " +
                        $"<a href=\"{OpenIdConnectDesktopConstants.RedirectAgainUri}\">Start again</a></body></html>");
                    break;
                case "/signin":
                    var code = NewToken();
                    lock (_codes)
                        _codes[code] = query;
                    context.Response.Redirect(query["redirect_uri"] + "?code=" + code + "&state=" + Uri.EscapeDataString(query["state"] ?? ""));
                    context.Response.Close();
                    break;
                case "/token":
                    Token(context, ReadForm(context));
                    break;
                case "/revoke":
                    lock (_refreshTokens)
                        _refreshTokens.Remove(ReadForm(context)["token"] ?? "");
                    Write(context, 200, "text/plain", "");
                    break;
                default:
                    Write(context, 404, "text/plain", "Not found");
                    break;
            }
        }

        private void Token(HttpListenerContext context, NameValueCollection form)
        {
            NameValueCollection authorize = null;
            bool granted;
            if (form["grant_type"] == "authorization_code")
            {
                lock (_codes)
                {
                    if (_codes.TryGetValue(form["code"] ?? "", out authorize))
                        _codes.Remove(form["code"]);
                }

                granted = authorize != null && authorize["redirect_uri"] == form["redirect_uri"] &&
                          authorize["client_id"] == form["client_id"] &&
                          authorize["code_challenge"] == Base64Url(Sha256(form["code_verifier"] ?? ""));
            }
            else
            {
                lock (_refreshTokens)
                    granted = form["grant_type"] == "refresh_token" && _refreshTokens.Remove(form["refresh_token"] ?? "");
            }

            if (!granted)
            {
                WriteJson(context, 400, new { error = "invalid_grant" });
                return;
            }

            var refreshToken = NewToken();
            lock (_refreshTokens)
                _refreshTokens.Add(refreshToken);

            var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var claims = new Dictionary<string, object>
            {
                ["iss"] = Address, ["aud"] = form["client_id"], ["sub"] = ContactId, ["name"] = UserName,
                ["iat"] = now, ["exp"] = now + 3600
            };
            if (authorize?["nonce"] != null)
                claims["nonce"] = authorize["nonce"];

            var identityToken = Base64Url(Encoding.UTF8.GetBytes("{\"alg\":\"none\",\"typ\":\"JWT\"}")) + "." +
                                Base64Url(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(claims))) + ".";
            WriteJson(context, 200, new
            {
                access_token = NewToken(), token_type = "Bearer", expires_in = 3600,
                refresh_token = refreshToken, id_token = identityToken
            });
        }

        private static NameValueCollection ReadForm(HttpListenerContext context)
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();

            var form = new NameValueCollection();
            foreach (var pair in body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Split('=')))
                form[Unescape(pair[0])] = pair.Length > 1 ? Unescape(pair[1]) : "";
            return form;
        }

        private static string Unescape(string value) => Uri.UnescapeDataString(value.Replace('+', ' '));

        private static byte[] Sha256(string text)
        {
            using (var sha = SHA256.Create())
                return sha.ComputeHash(Encoding.ASCII.GetBytes(text));
        }

        private static string NewToken()
        {
            var bytes = new byte[32];
            using (var random = RandomNumberGenerator.Create())
                random.GetBytes(bytes);
            return Base64Url(bytes);
        }

        private static string Base64Url(byte[] bytes) =>
            Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
    }
}
