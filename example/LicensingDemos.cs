/*
 * Shows the account tool strip item of a CBC/HB licence manager, with a label below it reporting
 * whether a user is signed in and whether the product is licensed. Two servers are created first,
 * and the manager finds them through environment variables. The label is refreshed after the first
 * licence update on load and on each sign-in or sign-out event.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BRASATEC.Desktop.Licensing.Abstractions;
using BRASATEC.Desktop.Licensing.Core;
using BRASATEC.Desktop.WinForms.Licensing;
using BRASATEC.StandIns;

namespace BRASATEC.Example
{
    internal static partial class Program
    {
        static partial void AddLicensingDemos(IDictionary<string, Action<string[]>> demos)
        {
            // The account button on a tool strip, over the licence manager and the stand-in
            // sign-in and licence servers (the licence server refuses every licence).
            demos["account"] = args =>
            {
                using (var signInServer = new StandInSignInServer("Ana Souza"))
                using (var licenseServer = new StandInLicenseServer())
                {
                    // Both addresses are set before the LicenseManager is constructed, and the
                    // servers outlive it because its using block sits inside theirs.
                    Environment.SetEnvironmentVariable(LicenseManager.SignInServerSetting, signInServer.Address);
                    Environment.SetEnvironmentVariable(LicenseManager.LicenseServerSetting, licenseServer.Address);
                    using (var manager = new LicenseManager(ProductCode.CbcHb))
                    using (var form = new Form { Text = "Account", ClientSize = new Size(600, 300) })
                    {
                        var status = new Label { Dock = DockStyle.Fill, Padding = new Padding(12) };
                        var account = new ValletecAccountToolStripItem();
                        var strip = new ToolStrip();
                        strip.Items.Add(account);
                        // The fill-docked label is added before the strip, which docks to the top
                        // by default, so the strip keeps its own row above the label.
                        form.Controls.Add(status);
                        form.Controls.Add(strip);

                        void ShowStatus() => status.Text =
                            (manager.IsUserSignedIn ? "Signed in as " + manager.UserName : "Signed out") +
                            Environment.NewLine + "CBC/HB licensed: " + (manager.IsProductLicensed(ProductCode.CbcHb) ? "yes" : "no");
                        // BeginInvoke posts the refresh to the form's thread, as the label may
                        // only be changed there; sign-out does the same.
                        manager.Events.GetEvent<UserSignedInEvent>().Subscribe(() => form.BeginInvoke((Action)ShowStatus));
                        manager.Events.GetEvent<UserSignedOutEvent>().Subscribe(() => form.BeginInvoke((Action)ShowStatus));
                        form.Load += async (s, e) =>
                        {
                            account.Initialize(manager, form);
                            // After the await, the handler resumes on the UI thread, so ShowStatus
                            // reports the licences just fetched.
                            await manager.UpdateLicensesAsync();
                            ShowStatus();
                        };
                        Application.Run(form);
                    }
                }
            };
        }
    }
}
