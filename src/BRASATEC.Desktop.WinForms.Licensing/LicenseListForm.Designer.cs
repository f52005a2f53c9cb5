using BRASATEC.Desktop.Licensing.Abstractions;

namespace BRASATEC.Desktop.WinForms.Licensing
{
    /// <summary>Designer code for LicenseListForm.</summary>
    partial class LicenseListForm
    {
        /// <summary>Required designer variable.</summary>
        private readonly System.ComponentModel.IContainer components = null;

        /// <summary>Clean up any resources being used.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>Required method for Designer support.</summary>
        private void InitializeComponent()
        {
            lvLicenses = new System.Windows.Forms.ListView();
            chProduct = new System.Windows.Forms.ColumnHeader();
            chSize = new System.Windows.Forms.ColumnHeader();
            chSubscription = new System.Windows.Forms.ColumnHeader();
            chLicenseMode = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // lvLicenses
            // 
            lvLicenses.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { chProduct, chSize, chSubscription, chLicenseMode });
            lvLicenses.Dock = System.Windows.Forms.DockStyle.Fill;
            lvLicenses.FullRowSelect = true;
            lvLicenses.GridLines = true;
            lvLicenses.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            lvLicenses.HideSelection = false;
            lvLicenses.Location = new System.Drawing.Point(0, 0);
            lvLicenses.Margin = new System.Windows.Forms.Padding(0);
            lvLicenses.Name = "lvLicenses";
            lvLicenses.Size = new System.Drawing.Size(584, 461);
            lvLicenses.TabIndex = 3;
            lvLicenses.UseCompatibleStateImageBehavior = false;
            lvLicenses.View = System.Windows.Forms.View.Details;
            // 
            // chProduct
            // 
            chProduct.Text = "Product";
            chProduct.Width = 150;
            // 
            // chSize
            // 
            chSize.Text = "Size";
            chSize.Width = 150;
            // 
            // chSubscription
            // 
            chSubscription.Text = "Expiration";
            chSubscription.Width = 100;
            // 
            // chLicenseMode
            // 
            chLicenseMode.Text = "License Suite";
            chLicenseMode.Width = 120;
            // 
            // LicenseListForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(584, 461);
            this.Controls.Add(lvLicenses);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Margin = new System.Windows.Forms.Padding(6);
            this.Name = "LicenseListForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Licensed Products";
            Load += LicenseListForm_Load;
            this.ResumeLayout(false);
        }

        #endregion

        private const int LicensingModeColumn = 3;

        private ILicenseManager _licenseManager;
        private System.Windows.Forms.ListView lvLicenses;
        private System.Windows.Forms.ColumnHeader chProduct;
        private System.Windows.Forms.ColumnHeader chSize;
        private System.Windows.Forms.ColumnHeader chSubscription;
        private System.Windows.Forms.ColumnHeader chLicenseMode;
    }
}
