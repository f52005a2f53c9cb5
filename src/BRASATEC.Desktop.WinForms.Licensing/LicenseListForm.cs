/*
 * Shows a modal list of the signed-in account's licenses, one row per license, grouped by
 * licensing mode in the manager's order and sorted by product within each mode. Initialize must be
 * called with the license manager before the form is shown, because the Load handler reads it at
 * once and signs the user in first if needed.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BRASATEC.Desktop.Licensing.Abstractions;
using BRASATEC.Desktop.Licensing.Core;
using BRASATEC.Extensions.Core;

namespace BRASATEC.Desktop.WinForms.Licensing
{
    /// <summary>
    /// Form to display the licensed products of the current account.
    /// </summary>
    public partial class LicenseListForm : Form
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public LicenseListForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stores the manager the Load handler reads; without this call, Load fails on the null
        /// field.
        /// </summary>
        public void Initialize(ILicenseManager licenseManager)
        {
            _licenseManager = licenseManager;
        }

        /// <summary>
        /// Form load fills the list with the licenses of each licensing mode.
        /// </summary>
        private async void LicenseListForm_Load(object sender, EventArgs e)
        {
            // safety check

            if (!_licenseManager.IsUserSignedIn)
            {
                // Load resumes only after the sign-in await completes, so the list is filled
                // afterwards.
                var requestSignInWindow = new RequestSignInForm();
                await _licenseManager.SignInAsync(requestSignInWindow);
            }

            Cursor = Cursors.WaitCursor;

            // With a single mode, the suite column repeats one value on every row, so a width of 0
            // hides it while its cells are still filled.
            if (_licenseManager.LicensingModes.Count == 1)
            {
                lvLicenses.Columns[LicensingModeColumn].Width = 0;
            }

            // BeginUpdate suppresses redraw during the bulk add until EndUpdate, and Clear drops
            // rows left by an earlier load.
            lvLicenses.BeginUpdate();
            lvLicenses.Items.Clear();

            foreach (var licensingMode in _licenseManager.LicensingModes)
            {
                foreach (var license in _licenseManager.GetLicensesForMode(licensingMode)
                             .OrderBy(x => x.Product))
                {
                    // Cell order must match the column headers (product, size, expiration, suite),
                    // since LicensingModeColumn indexes the fourth.
                    lvLicenses.Items.Add(new ListViewItem(new[]
                    {
                        license.Product,
                        license.Size,
                        license.GetLocalizedExpirationString(_licenseManager.Locale),
                        licensingMode.ToDescription()
                    }));
                }
            }

            lvLicenses.EndUpdate();
            Cursor = Cursors.Default;
        }
    }
}
