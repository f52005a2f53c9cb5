/*
 * A right-aligned drop-down button that shows the account state: the user name with the normal
 * icon when signed in, or the warning icon with a sign-in tooltip when not. Its menu offers sign
 * in, the license list, a choice of licensing mode, the account website and sign out. The
 * constructor builds and wires the menu. Initialize must then be given the license manager before
 * any item is clicked, because every handler reads it. Refresh recomputes the text, icon and menu
 * state from the manager, and runs on Initialize, on sign-in and sign-out events, on a timer, and
 * after a menu sign-in.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using BRASATEC.Desktop.Licensing.Abstractions;
using BRASATEC.Desktop.Licensing.Core;
using BRASATEC.Desktop.WinForms.Core;
using BRASATEC.Extensions.Core;
using BRASATEC.Desktop.WinForms.Licensing.Properties;

namespace BRASATEC.Desktop.WinForms.Licensing
{
    /// <summary>Tool strip item to display current account status.</summary>
    public class ValletecAccountToolStripItem : ToolStripDropDownButton
    {
        /// <summary>
        /// Set by Initialize and null until then.
        /// </summary>
        private ILicenseManager _licenseManager;
        /// <summary>
        /// Created and started in Initialize, not in the constructor.
        /// </summary>
        private Timer _timer;
        /// <summary>
        /// All menu items exist for the button's lifetime. Only their Visible and Checked states
        /// change, in UpdateIconAndTooltip and UpdateLicensingModeMenu.
        /// </summary>
        private readonly ToolStripMenuItem _menuSignIn = new ToolStripMenuItem();
        private readonly ToolStripMenuItem _menuLicenseInformation = new ToolStripMenuItem();
        private readonly ToolStripMenuItem _menuLicenseMode = new ToolStripMenuItem();
        private readonly ToolStripMenuItem _menuLicenseModeStandard = new ToolStripMenuItem();
        private readonly ToolStripMenuItem _menuLicenseModeAcademicLab = new ToolStripMenuItem();
        private readonly ToolStripMenuItem _menuLicenseModeAcademicResearch = new ToolStripMenuItem();
        private readonly ToolStripMenuItem _menuBrowseValletecAccount = new ToolStripMenuItem();
        private readonly ToolStripMenuItem _menuSignOut = new ToolStripMenuItem();

        private Form _parentForm;

        #region Properties

        /// <summary>Serializes ImageTransparentColor as hidden.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new Color ImageTransparentColor => base.ImageTransparentColor;

        /// <summary>Serializes Image as hidden.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new Image Image => base.Image;

        /// <summary>Serializes Alignment as hidden.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new ToolStripItemAlignment Alignment => ToolStripItemAlignment.Right;
        
        /// <summary>Serializes DisplayStyle as hidden.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new ToolStripItemDisplayStyle DisplayStyle => ToolStripItemDisplayStyle.ImageAndText;

        /// <summary>Serializes Text as hidden.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new string Text => base.Text;

        /// <summary>Serializes NormalIcon as visible.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public Image NormalIcon { get; set; }

        /// <summary>Serializes WarningIcon as visible.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public Image WarningIcon { get; set; }

        #endregion

        /// <summary>Constructor.</summary>
        public ValletecAccountToolStripItem()
        {
            // The public Text, Alignment and DisplayStyle are hidden by read-only properties, so
            // these values are fixed here through base.
            base.Text = string.Empty;
            base.Alignment = ToolStripItemAlignment.Right;
            base.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            // Magenta pixels in the button image are drawn as transparent.
            base.ImageTransparentColor = System.Drawing.Color.Magenta;

            _menuSignIn.Name = "_menuSignIn";
            _menuSignIn.Text = "Sign in to Valletec Account...";
            _menuSignIn.Click += MenuSignIn_Click;

            _menuLicenseInformation.Name = "menuLicenseInformation";
            _menuLicenseInformation.Text = "Show License Information...";
            _menuLicenseInformation.Click += MenuLicenseInformation_Click;

            _menuLicenseModeStandard.Name = "_menuLicenseModeStandard";
            // Mode captions come from the enum descriptions, the same text LicenseListForm puts in
            // its suite column.
            _menuLicenseModeStandard.Text = LicensingMode.Standard.ToDescription();
            _menuLicenseModeStandard.Click += StandardLicenseMode_Click;

            _menuLicenseModeAcademicLab.Name = "_menuLicenseModeAcademicLab";
            _menuLicenseModeAcademicLab.Text = LicensingMode.AcademicLab.ToDescription();
            _menuLicenseModeAcademicLab.Click += LabLicenseMode_Click;

            _menuLicenseModeAcademicResearch.Name = "_menuLicenseModeAcademicResearch";
            _menuLicenseModeAcademicResearch.Text = LicensingMode.AcademicResearch.ToDescription();
            _menuLicenseModeAcademicResearch.Click += ResearchLicenseMode_Click;

            _menuLicenseMode.Name = "_menuLicenseMode";
            _menuLicenseMode.Text = "Licensing Mode";
            // The three mode items live in a submenu. UpdateLicensingModeMenu shows only the modes
            // the account holds.
            _menuLicenseMode.DropDownItems.AddRange(new ToolStripItem[]
            {
                _menuLicenseModeStandard,
                _menuLicenseModeAcademicLab,
                _menuLicenseModeAcademicResearch
            });

            _menuBrowseValletecAccount.Name = "menuBrowseValletecAccount";
            _menuBrowseValletecAccount.Text = "Go to my account (online)...";
            _menuBrowseValletecAccount.Click += MenuBrowseValletecAccount_Click;

            _menuSignOut.Name = "menuSignOut";
            _menuSignOut.Text = "Sign out";
            _menuSignOut.Click += MenuSignOut_Click;

            // This fixes the top-level menu order. Each item is added once, and sign-in state
            // decides which are visible.
            DropDownItems.AddRange(new ToolStripItem[]
            {
                _menuSignIn,
                _menuLicenseInformation,
                _menuLicenseMode,
                _menuBrowseValletecAccount,
                _menuSignOut
            });
        }

        /// <summary>Initialize.</summary>
        public void Initialize(ILicenseManager licenseManager, Form parentForm)
        {
            // These are assigned on every Initialize, so they overwrite any icons set earlier
            // through the NormalIcon and WarningIcon properties.
            WarningIcon = Resources.Warning.ToBitmap();
            NormalIcon = Resources.UserIcon.ToBitmap();

            _licenseManager = licenseManager;
            _parentForm = parentForm;

            // set the UI state based on the current user status and settings

            _licenseManager.Events.GetEvent<UserSignedInEvent>()
                .Subscribe(() => Parent?.InvokeIfRequired(() => Refresh()));

            // Both events refresh through the parent's InvokeIfRequired, and nothing happens while
            // the item has no parent strip.
            _licenseManager.Events.GetEvent<UserSignedOutEvent>()
                .Subscribe(() => Parent?.InvokeIfRequired(() => Refresh()));

            // 21,600,000 ms is 6 × 3,600,000. Each tick only calls Refresh, which re-reads the
            // manager's state and does not fetch licenses.
            _timer = new Timer {Interval = 21600000}; // 6 h
            _timer.Tick += Timer_Tick;
            _timer.Enabled = true;

            // The first Refresh makes the button show the current state right away instead of
            // waiting for an event or tick.
            Refresh();
        }

        /// <summary>Refresh.</summary>
        public new void Refresh()
        {
            // Both steps read the manager afresh, so calling Refresh repeatedly does no harm.
            UpdateIconAndTooltip();
            UpdateLicensingModeMenu();
        }

        #region Event Handlers

        /// <summary>
        /// Licenses are fetched only after the sign-in await returns. The icon and tooltip are
        /// updated by UserSignedInEvent; the licensing modes once the licenses are in.
        /// </summary>
        private async void MenuSignIn_Click(object sender, System.EventArgs e)
        {
            // A new form is created for each sign-in, because RequestSignInForm.ShowModal disposes
            // itself after closing. Licenses are fetched only after sign-in, and the final Refresh
            // lets the mode menu reflect the newly loaded modes.
            var requestSignInWindow = new RequestSignInForm();
            await _licenseManager.SignInAsync(requestSignInWindow);
            await _licenseManager.UpdateLicensesAsync();
            Refresh();
        }

        private void MenuLicenseInformation_Click(object sender, System.EventArgs e)
        {
            try
            {
                // The using declaration disposes the form once ShowDialog returns. Any exception
                // raised here is shown to the user instead of propagating.
                using var licenseListForm = new LicenseListForm();
                licenseListForm.Initialize(_licenseManager);
                licenseListForm.ShowDialog();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private void StandardLicenseMode_Click(object sender, System.EventArgs e)
        {
            // Re-selecting the current mode does nothing. Otherwise the manager's mode changes and
            // the check marks are recomputed, so only the new mode is checked.
            if (_licenseManager.CurrentLicensingMode == LicensingMode.Standard)
                return;

            _licenseManager.CurrentLicensingMode = LicensingMode.Standard;
            UpdateLicensingModeMenu();
        }

        private void LabLicenseMode_Click(object sender, System.EventArgs e)
        {
            // Same guard as the Standard handler, for the lab mode.
            if (_licenseManager.CurrentLicensingMode == LicensingMode.AcademicLab)
                return;

            _licenseManager.CurrentLicensingMode = LicensingMode.AcademicLab;
            UpdateLicensingModeMenu();
        }

        private void ResearchLicenseMode_Click(object sender, System.EventArgs e)
        {
            // Same guard as the Standard handler, for the research mode.
            if (_licenseManager.CurrentLicensingMode == LicensingMode.AcademicResearch)
                return;

            _licenseManager.CurrentLicensingMode = LicensingMode.AcademicResearch;
            UpdateLicensingModeMenu();
        }


        private void MenuBrowseValletecAccount_Click(object sender, System.EventArgs e)
        {
            try
            {
                // If the browser cannot be launched, the exception is caught and the user is asked
                // to visit the site by hand.
                Process.Start("http://account.example/");
            }
            catch (System.Exception)
            {
                MessageBox.Show(
                    "The Valletec Software Account website could not be automatically launched.  Please use your web browser to visit http://account.example.",
                    "Browse to Valletec Software Account",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
            }
        }

        private async void MenuSignOut_Click(object sender, System.EventArgs e)
        {
            // No Refresh here; the display updates through the UserSignedOutEvent subscription
            // made in Initialize.
            await _licenseManager.SignOutAsync();
        }

        private void Timer_Tick(object sender, System.EventArgs e)
        {
            // Periodic refresh in case the manager's state changed without a sign-in or sign-out
            // event.
            Refresh();
        }

        #endregion

        /// <summary>Updates the icon and tooltip, marshaling to the UI thread as necessary.</summary>
        private void UpdateIconAndTooltip()
        {
            // All text, icon and menu changes run in one delegate through the parent. Before the
            // item is placed on a strip, Parent is null and nothing is updated.
            Parent?.InvokeIfRequired(() =>
            {
                if (_licenseManager.IsUserSignedIn)
                {
                    base.Text = _licenseManager.UserName;
                    base.Image = NormalIcon;
                    ToolTipText = string.Empty;
                }
                else
                {
                    base.Text = string.Empty;
                    base.Image = WarningIcon;
                    ToolTipText = "Sign into your Valletec Account";
                }

                // Sign in is visible only when signed out, and the three account items only when
                // signed in. The licensing mode submenu is handled in UpdateLicensingModeMenu.
                _menuSignIn.Visible = !_licenseManager.IsUserSignedIn;
                _menuLicenseInformation.Visible = _licenseManager.IsUserSignedIn;
                _menuBrowseValletecAccount.Visible = _licenseManager.IsUserSignedIn;
                _menuSignOut.Visible = _licenseManager.IsUserSignedIn;
            });
        }

        /// <summary>Updates the licensing mode menu.</summary>
        private void UpdateLicensingModeMenu()
        {
            // When LicensingModes is null, the lifted comparison null > 1 is false, which hides
            // the submenu. For example, modes {Standard} hide it, while {Standard, AcademicLab}
            // show it.
            _menuLicenseMode.Visible = _licenseManager.IsUserSignedIn &&
                                       _licenseManager.LicensingModes?.Count > 1;

            // When signed out or when modes are null, the child items keep their earlier Visible
            // and Checked values. Each Checked value compares against one current mode, so at most
            // one item is checked.
            if (_licenseManager.IsUserSignedIn && _licenseManager.LicensingModes != null)
            {
                _menuLicenseModeStandard.Visible = _licenseManager.LicensingModes.Contains(LicensingMode.Standard);
                _menuLicenseModeStandard.Checked = _licenseManager.CurrentLicensingMode == LicensingMode.Standard;
                _menuLicenseModeAcademicLab.Visible = _licenseManager.LicensingModes.Contains(LicensingMode.AcademicLab);
                _menuLicenseModeAcademicLab.Checked = _licenseManager.CurrentLicensingMode == LicensingMode.AcademicLab;
                _menuLicenseModeAcademicResearch.Visible = _licenseManager.LicensingModes.Contains(LicensingMode.AcademicResearch);
                _menuLicenseModeAcademicResearch.Checked = _licenseManager.CurrentLicensingMode == LicensingMode.AcademicResearch;
            }
        }
    }
}
