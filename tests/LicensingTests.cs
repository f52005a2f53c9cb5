/*
 * Tests the licence manager's sign-in and sign-out, its handling of a refused licence request, the
 * signed-in state it saves and reloads, the licence signature check, and the expiration text. Each
 * test that uses a manager passes its body to RunOnUiThread, which posts it to one shared STA
 * thread whose message loop UiThread starts on first use. ControlContext is installed on that
 * thread, so awaits in the test bodies resume there. Each such test builds an Account, which
 * starts the two server objects, puts their addresses in the environment settings the manager
 * reads, and owns a temporary folder. NewManager can be called again on the same Account to check
 * what a fresh manager reloads from that folder. SignInAsync drives RequestSignInForm's web view
 * through its links.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using BRASATEC.Desktop.Licensing.Abstractions;
using BRASATEC.Desktop.Licensing.Core;
using BRASATEC.Desktop.WinForms.Licensing;
using BRASATEC.StandIns;
using Microsoft.Web.WebView2.WinForms;
using Xunit;

namespace BRASATEC.Tests
{
    /// <summary>
    /// Runs alone, after the tests that run in parallel, since it turns off Mono's WinForms
    /// context (see ControlContext).
    /// </summary>
    [CollectionDefinition(nameof(LicensingTests), DisableParallelization = true)]
    [Collection(nameof(LicensingTests))]
    public class LicensingTests
    {
        [Fact]
        public void SignInAndSignOutRaiseTheEventsAndUpdateTheAccountButton()
        {
            // The body is async, so it is posted to the shared UI thread instead of running here;
            // this method blocks until the body ends or a minute passes.
            RunOnUiThread(async () =>
            {
                using (var account = new Account())
                using (var manager = account.NewManager())
                {
                    int signedIn = 0, signedOut = 0;
                    manager.Events.GetEvent<UserSignedInEvent>().Subscribe(() => signedIn++);
                    manager.Events.GetEvent<UserSignedOutEvent>().Subscribe(() => signedOut++);
                    // The item is put on a ToolStrip before Initialize, and its Text is then
                    // checked against the signed-in user's name.
                    var button = new ValletecAccountToolStripItem();
                    var strip = new ToolStrip();
                    strip.Items.Add(button);
                    strip.PerformLayout();
                    button.Initialize(manager, null);

                    await SignInAsync(manager);
                    // The pair form shows both event counts in one failure message.
                    Assert.Equal((1, 0), (signedIn, signedOut));
                    Assert.True(manager.IsUserSignedIn);
                    Assert.Equal("Ana Souza", manager.UserName);
                    Assert.Equal("Ana Souza", button.Text);

                    // Setting Cancel in UserSigningOut vetoes the sign-out, so the manager stays
                    // signed in and no sign-out event is counted, as the later (1, 1) check
                    // confirms.
                    System.ComponentModel.CancelEventHandler keepSignedIn = (s, e) => e.Cancel = true;
                    manager.UserSigningOut += keepSignedIn;
                    await manager.SignOutAsync();
                    Assert.True(manager.IsUserSignedIn);

                    manager.UserSigningOut -= keepSignedIn;
                    // With the handler removed the same call goes through: it raises the sign-out
                    // event once and clears both the user name and the button text.
                    await manager.SignOutAsync();
                    Assert.Equal((1, 1), (signedIn, signedOut));
                    Assert.False(manager.IsUserSignedIn);
                    Assert.Null(manager.UserName);
                    Assert.Equal("", button.Text);
                }
            });
        }

        [Fact]
        public void ARefusedLicenceRequestLeavesNoLicenceAndNoLicensedProduct()
        {
            RunOnUiThread(async () =>
            {
                using (var account = new Account())
                using (var manager = account.NewManager())
                {
                    await SignInAsync(manager);
                    // After this call only Demo mode is left, and every mode's licence list, the
                    // product info, the size and the respondent limit are empty, null or zero.
                    await manager.UpdateLicensesAsync();

                    Assert.True(manager.IsUserSignedIn);
                    Assert.Equal(new[] { LicensingMode.Demo }, manager.LicensingModes);
                    Assert.All(Enum.GetValues(typeof(LicensingMode)).Cast<LicensingMode>(),
                        mode => Assert.Empty(manager.GetLicensesForMode(mode)));
                    Assert.Empty(await manager.GetLicenseInfoAsync("CBCHBS"));
                    Assert.False(manager.IsProductLicensed(ProductCode.CbcHb));
                    Assert.Null(manager.GetLicenseSize(ProductCode.CbcHb));
                    // An unlicensed product reports a limit of 0 rather than throwing.
                    Assert.Equal(0, manager.GetLicenseLimit(ProductCode.CbcHb, LicenseComponent.Respondents));
                }
            });
        }

        [Fact]
        public void SignedInStateComesBackProtectedInANewManager()
        {
            RunOnUiThread(async () =>
            {
                using (var account = new Account())
                {
                    string contactId;
                    using (var manager = account.NewManager())
                    {
                        await SignInAsync(manager);
                        // Kept so the next manager, built on the same folder, can be checked
                        // against it.
                        contactId = manager.ContactId;
                    }

                    // Account.json in the shared folder must not contain the user name as plain
                    // text, even though the next manager reads that name back.
                    Assert.DoesNotContain("Ana Souza", File.ReadAllText(Path.Combine(account.Folder.Path, "Account.json")));
                    using (var manager = account.NewManager())
                    {
                        Assert.True(manager.IsUserSignedIn);
                        Assert.Equal("Ana Souza", manager.UserName);
                        Assert.Equal(contactId, manager.ContactId);
                        // Signing out must also clear the saved state, as the third manager shows.
                        await manager.SignOutAsync();
                    }

                    using (var manager = account.NewManager())
                        Assert.False(manager.IsUserSignedIn);
                }
            });
        }

        [Fact]
        public void VerifyRefusesALicenceWithABadSignature()
        {
            // A newly generated 1024-bit RSA key signs both fields; both signatures use SHA-1, the
            // first over the licence's UTF-8 JSON and the second over the decoded first signature.
            using (var productKey = new RSACryptoServiceProvider(1024))
            {
                var license = new License { User = "Ana Souza", ProductID = "CBCHBS", Product = "CBC/HB", Size = "100" };
                license.PublicKey = Convert.ToBase64String(Encoding.UTF8.GetBytes(productKey.ToXmlString(false)));
                // The product signature is made after PublicKey is set, so the signed JSON
                // includes the key.
                license.ProductSignature = Convert.ToBase64String(productKey.SignData(Encoding.UTF8.GetBytes(license.ToJson()), "SHA1"));
                // Signed with the product's own key, not the vendor's.
                license.ValletecSignature = Convert.ToBase64String(productKey.SignData(Convert.FromBase64String(license.ProductSignature), "SHA1"));

                // A second signature from the wrong key is an invalid result, not an error.
                var verification = license.Verify();
                Assert.False(verification.IsValid);
                Assert.False(verification.IsError);

                // A missing second signature is reported as an error instead.
                license.ValletecSignature = null;
                verification = license.Verify();
                Assert.False(verification.IsValid);
                Assert.True(verification.IsError);
            }
        }

        [Fact]
        public void ExpirationShowsAsALocalDateOrNone()
        {
            var culture = CultureInfo.GetCultureInfo("en-US");
            // With no Expiration set, the text is the word None.
            Assert.Equal("None", new License().GetLocalizedExpirationString(culture));
            var expiration = new DateTime(2030, 6, 15, 12, 0, 0, DateTimeKind.Utc);
            // The expected text is the UTC time converted to local time and then formatted as a
            // short date in the culture, so the check holds in any time zone.
            Assert.Equal(expiration.ToLocalTime().ToString("d", culture),
                new License { Expiration = expiration }.GetLocalizedExpirationString(culture));
        }

        /// <summary>
        /// Signs in through the sign-in window: first its "Start again" link, which must restart
        /// the sign-in and not end it, then the link that signs in.
        /// </summary>
        private static async Task SignInAsync(LicenseManager manager)
        {
            var form = new RequestSignInForm();
            var callbackAfterStartAgain = "";
            // The navigation is queued with BeginInvoke from Shown, so it runs after the form is
            // visible and while manager.SignInAsync is waiting on the form.
            form.Shown += (s, e) => form.BeginInvoke((Action)(() =>
            {
                var webView = form.Controls.OfType<WebView2>().Single();
                // Links[1] is the start-again link; CallbackData read right after it must still be
                // null, which shows the sign-in was restarted and not completed.
                webView.Navigate(webView.Links[1]);
                callbackAfterStartAgain = form.CallbackData;
                // Links[0] completes the sign-in, which lets manager.SignInAsync return.
                webView.Navigate(webView.Links[0]);
            }));
            await manager.SignInAsync(form);
            Assert.Null(callbackAfterStartAgain);
        }

        /// <summary>
        /// Runs the test on a thread with a WinForms message loop, as the program runs the account
        /// controls. The tests share that thread.
        /// </summary>
        private static void RunOnUiThread(Func<Task> test)
        {
            // Carries the body's result or exception back to the blocked test thread.
            var done = new TaskCompletionSource<bool>();
            // The first access to Value starts the UI thread; later tests post to the same thread.
            UiThread.Value.Post(async _ =>
            {
                try
                {
                    await test();
                    done.SetResult(true);
                }
                catch (Exception ex)
                {
                    // The posted callback is async void, so an exception left to escape would not
                    // reach the test; it is put on done instead.
                    done.SetException(ex);
                }
            }, null);
            // Wait rethrows a failure wrapped in an AggregateException; a timeout fails with the
            // message instead of hanging the run.
            Assert.True(done.Task.Wait(TimeSpan.FromMinutes(1)), "The test did not end.");
        }

        private static readonly Lazy<SynchronizationContext> UiThread = new Lazy<SynchronizationContext>(() =>
        {
            // The context is created on the new thread and handed back through this completion
            // source.
            var context = new TaskCompletionSource<SynchronizationContext>();
            var thread = new Thread(() =>
            {
                context.SetResult(new ControlContext());
                // Application.Run with no form keeps pumping messages for the rest of the process;
                // IsBackground lets the process exit anyway.
                Application.Run();
            }) { IsBackground = true };
            // WinForms controls, and the WebView2 control used in sign-in, run on an STA thread.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // Blocks the first caller until the new thread has built its context.
            return context.Task.Result;
        });

        /// <summary>
        /// Runs callbacks on the thread of a control made on the tests' UI thread. Mono's WinForms
        /// context posts through one control made on the first WinForms thread, here another
        /// test's, so it is kept from installing itself.
        /// </summary>
        private sealed class ControlContext : SynchronizationContext
        {
            /// <summary>
            /// The constructor runs on the UI thread, so this control belongs to it and BeginInvoke
            /// on it runs callbacks there.
            /// </summary>
            private readonly Control _control = new Control();

            public ControlContext()
            {
                // Turned off before any control is created, so creating _control does not install
                // WinForms' own context in place of this one.
                WindowsFormsSynchronizationContext.AutoInstall = false;
                // BeginInvoke needs the control's handle, so it is created here.
                _control.CreateControl();
                SetSynchronizationContext(this);
            }

            public override void Post(SendOrPostCallback callback, object state) =>
                _control.BeginInvoke(callback, state);

            /// <summary>
            /// Copies return the same instance, since the one control is its only state.
            /// </summary>
            public override SynchronizationContext CreateCopy() => this;
        }

        /// <summary>
        /// The stand-in sign-in and licence servers, with the manager's settings pointing at them,
        /// and a folder for the manager's data.
        /// </summary>
        private sealed class Account : IDisposable
        {
            private readonly StandInSignInServer _signInServer = new StandInSignInServer("Ana Souza");
            private readonly StandInLicenseServer _licenseServer = new StandInLicenseServer();

            public Account()
            {
                // These variables are process-wide, so a newer Account replaces the addresses of
                // any earlier one; they are set before NewManager builds a manager that reads
                // them.
                Environment.SetEnvironmentVariable(LicenseManager.SignInServerSetting, _signInServer.Address);
                Environment.SetEnvironmentVariable(LicenseManager.LicenseServerSetting, _licenseServer.Address);
            }

            public TempFolder Folder { get; } = new TempFolder();

            /// <summary>
            /// Every manager from one Account uses the same folder, so a later manager sees what an
            /// earlier one saved.
            /// </summary>
            public LicenseManager NewManager() => new LicenseManager(new FilePersistData(Folder.Path), ProductCode.CbcHb);

            public void Dispose()
            {
                _signInServer.Dispose();
                _licenseServer.Dispose();
                Folder.Dispose();
            }
        }
    }
}
