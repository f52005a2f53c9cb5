using BRASATEC.Desktop.WinForms.Core;

namespace BRASATEC.Desktop.WinForms.Application.Csv
{
  partial class CsvProjectWizard
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        System.Windows.Forms.Application.Idle -= Application_Idle;
      }
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.btCancel = new System.Windows.Forms.Button();
      this.btContinue = new System.Windows.Forms.Button();
      this.lblHeader = new System.Windows.Forms.Label();
      this.lblStartupOption = new System.Windows.Forms.Label();
      this.cbStartupOption = new System.Windows.Forms.ComboBox();
      this.rdpOpenExisting = new BRASATEC.Desktop.WinForms.Core.RadioPanel();
      this.viewRecentFiles = new BRASATEC.Desktop.WinForms.Core.RecentFileView();
      this.rdpCreateNew = new BRASATEC.Desktop.WinForms.Core.RadioPanel();
      this.table = new System.Windows.Forms.TableLayoutPanel();
      this.viewDataFile = new BRASATEC.Desktop.WinForms.Application.Csv.CsvFileView();
      this.viewDemographicFile = new BRASATEC.Desktop.WinForms.Application.Csv.CsvFileView();
      this.rdpOpenExisting.SuspendLayout();
      this.rdpCreateNew.SuspendLayout();
      this.table.SuspendLayout();
      this.SuspendLayout();
      // 
      // btCancel
      // 
      this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btCancel.Location = new System.Drawing.Point(618, 528);
      this.btCancel.Margin = new System.Windows.Forms.Padding(0, 10, 0, 0);
      this.btCancel.Name = "btCancel";
      this.btCancel.Size = new System.Drawing.Size(75, 23);
      this.btCancel.TabIndex = 0;
      this.btCancel.Text = "Cancel";
      this.btCancel.UseVisualStyleBackColor = true;
      // 
      // btContinue
      // 
      this.btContinue.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btContinue.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btContinue.Location = new System.Drawing.Point(699, 528);
      this.btContinue.Margin = new System.Windows.Forms.Padding(6, 10, 0, 0);
      this.btContinue.Name = "btContinue";
      this.btContinue.Size = new System.Drawing.Size(75, 23);
      this.btContinue.TabIndex = 1;
      this.btContinue.Text = "Continue";
      this.btContinue.UseVisualStyleBackColor = true;
      this.btContinue.Click += new System.EventHandler(this.Continue_Click);
      // 
      // lblHeader
      // 
      this.lblHeader.AutoSize = true;
      this.table.SetColumnSpan(this.lblHeader, 4);
      this.lblHeader.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lblHeader.Location = new System.Drawing.Point(10, 10);
      this.lblHeader.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
      this.lblHeader.Name = "lblHeader";
      this.lblHeader.Size = new System.Drawing.Size(764, 13);
      this.lblHeader.TabIndex = 2;
      this.lblHeader.Text = "To begin using the software, please choose from the following:";
      // 
      // lblStartupOption
      // 
      this.lblStartupOption.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.lblStartupOption.AutoSize = true;
      this.lblStartupOption.Location = new System.Drawing.Point(10, 534);
      this.lblStartupOption.Margin = new System.Windows.Forms.Padding(0, 0, 0, 4);
      this.lblStartupOption.Name = "lblStartupOption";
      this.lblStartupOption.Size = new System.Drawing.Size(59, 13);
      this.lblStartupOption.TabIndex = 5;
      this.lblStartupOption.Text = "On startup,";
      // 
      // cbStartupOption
      // 
      this.cbStartupOption.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.cbStartupOption.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbStartupOption.FormattingEnabled = true;
      this.cbStartupOption.Location = new System.Drawing.Point(69, 530);
      this.cbStartupOption.Margin = new System.Windows.Forms.Padding(0, 10, 0, 0);
      this.cbStartupOption.Name = "cbStartupOption";
      this.cbStartupOption.Size = new System.Drawing.Size(150, 21);
      this.cbStartupOption.TabIndex = 6;
      // 
      // rdpOpenExisting
      // 
      this.rdpOpenExisting.BackColor = System.Drawing.SystemColors.Window;
      this.table.SetColumnSpan(this.rdpOpenExisting, 4);
      this.rdpOpenExisting.Controls.Add(this.viewRecentFiles);
      this.rdpOpenExisting.Dock = System.Windows.Forms.DockStyle.Fill;
      this.rdpOpenExisting.Location = new System.Drawing.Point(10, 173);
      this.rdpOpenExisting.Margin = new System.Windows.Forms.Padding(0);
      this.rdpOpenExisting.Name = "rdpOpenExisting";
      this.rdpOpenExisting.PaintHeader = true;
      this.rdpOpenExisting.ShowClose = false;
      this.rdpOpenExisting.Size = new System.Drawing.Size(764, 345);
      this.rdpOpenExisting.TabIndex = 4;
      this.rdpOpenExisting.TabStop = false;
      this.rdpOpenExisting.Text = "Open an existing project";
      this.rdpOpenExisting.MouseClick += new System.Windows.Forms.MouseEventHandler(this.GroupOpenExisting_MouseClick);
      // 
      // viewRecentFiles
      // 
      this.viewRecentFiles.BrowseDefaultFolder = "";
      this.viewRecentFiles.BrowseDialogTitle = "Browse...";
      this.viewRecentFiles.Dock = System.Windows.Forms.DockStyle.Fill;
      this.viewRecentFiles.Enabled = false;
      this.viewRecentFiles.FileFilter = "";
      this.viewRecentFiles.FileName = "";
      this.viewRecentFiles.HeaderText = "Browse to a recent project or select one from below";
      this.viewRecentFiles.Location = new System.Drawing.Point(0, 20);
      this.viewRecentFiles.Margin = new System.Windows.Forms.Padding(0);
      this.viewRecentFiles.Name = "viewRecentFiles";
      this.viewRecentFiles.Padding = new System.Windows.Forms.Padding(3);
      this.viewRecentFiles.Size = new System.Drawing.Size(764, 325);
      this.viewRecentFiles.TabIndex = 0;
      this.viewRecentFiles.RecentFileSelected += new BRASATEC.Desktop.WinForms.Core.FileOperationHandler(this.ViewRecentFiles_RecentFileSelected);
      this.viewRecentFiles.MouseClick += new System.Windows.Forms.MouseEventHandler(this.GroupOpenExisting_MouseClick);
      // 
      // rdpCreateNew
      // 
      this.rdpCreateNew.BackColor = System.Drawing.SystemColors.Window;
      this.rdpCreateNew.Checked = true;
      this.table.SetColumnSpan(this.rdpCreateNew, 4);
      this.rdpCreateNew.Controls.Add(this.viewDemographicFile);
      this.rdpCreateNew.Controls.Add(this.viewDataFile);
      this.rdpCreateNew.Dock = System.Windows.Forms.DockStyle.Fill;
      this.rdpCreateNew.Location = new System.Drawing.Point(10, 31);
      this.rdpCreateNew.Margin = new System.Windows.Forms.Padding(0, 0, 0, 5);
      this.rdpCreateNew.Name = "rdpCreateNew";
      this.rdpCreateNew.PaintHeader = true;
      this.rdpCreateNew.ShowClose = false;
      this.rdpCreateNew.Size = new System.Drawing.Size(764, 137);
      this.rdpCreateNew.TabIndex = 3;
      this.rdpCreateNew.TabStop = false;
      this.rdpCreateNew.Text = "Create a new project from a data file";
      this.rdpCreateNew.MouseClick += new System.Windows.Forms.MouseEventHandler(this.GroupCreateNew_MouseClick);
      // 
      // table
      // 
      this.table.ColumnCount = 4;
      this.table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.table.Controls.Add(this.lblHeader, 0, 0);
      this.table.Controls.Add(this.btContinue, 3, 3);
      this.table.Controls.Add(this.cbStartupOption, 1, 3);
      this.table.Controls.Add(this.btCancel, 2, 3);
      this.table.Controls.Add(this.lblStartupOption, 0, 3);
      this.table.Controls.Add(this.rdpCreateNew, 0, 1);
      this.table.Controls.Add(this.rdpOpenExisting, 0, 2);
      this.table.Dock = System.Windows.Forms.DockStyle.Fill;
      this.table.Location = new System.Drawing.Point(0, 0);
      this.table.Margin = new System.Windows.Forms.Padding(0);
      this.table.Name = "table";
      this.table.Padding = new System.Windows.Forms.Padding(10);
      this.table.RowCount = 4;
      this.table.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.table.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.table.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.table.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.table.Size = new System.Drawing.Size(784, 561);
      this.table.TabIndex = 0;
      // 
      // viewDataFile
      // 
      this.viewDataFile.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.viewDataFile.DataFile = "";
      this.viewDataFile.DefaultFolder = "";
      this.viewDataFile.Location = new System.Drawing.Point(3, 20);
      this.viewDataFile.Margin = new System.Windows.Forms.Padding(0);
      this.viewDataFile.Name = "viewDataFile";
      this.viewDataFile.Size = new System.Drawing.Size(761, 55);
      this.viewDataFile.TabIndex = 1;
      this.viewDataFile.Text = "Data file";
      // 
      // viewDemographicFile
      // 
      this.viewDemographicFile.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.viewDemographicFile.DataFile = "";
      this.viewDemographicFile.DefaultFolder = "";
      this.viewDemographicFile.Location = new System.Drawing.Point(3, 75);
      this.viewDemographicFile.Margin = new System.Windows.Forms.Padding(0);
      this.viewDemographicFile.Name = "viewDemographicFile";
      this.viewDemographicFile.Size = new System.Drawing.Size(761, 55);
      this.viewDemographicFile.TabIndex = 2;
      this.viewDemographicFile.Text = "Demographic file";
      // 
      // CsvProjectWizard
      // 
      this.AcceptButton = this.btContinue;
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.BackColor = System.Drawing.SystemColors.Window;
      this.CancelButton = this.btCancel;
      this.ClientSize = new System.Drawing.Size(784, 561);
      this.Controls.Add(this.table);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(640, 480);
      this.Name = "CsvProjectWizard";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Project Wizard";
      this.Load += new System.EventHandler(this.ProjectWizard_Load);
      this.rdpOpenExisting.ResumeLayout(false);
      this.rdpCreateNew.ResumeLayout(false);
      this.table.ResumeLayout(false);
      this.table.PerformLayout();
      this.ResumeLayout(false);
    }

    #endregion

    protected System.Windows.Forms.Button btCancel;
    protected System.Windows.Forms.Button btContinue;
    protected System.Windows.Forms.Label lblHeader;
    protected RadioPanel rdpCreateNew;
    private CsvFileView viewDataFile;
    private CsvFileView viewDemographicFile;
    protected RadioPanel rdpOpenExisting;
    protected RecentFileView viewRecentFiles;
    protected System.Windows.Forms.Label lblStartupOption;
    protected System.Windows.Forms.ComboBox cbStartupOption;
    protected System.Windows.Forms.TableLayoutPanel table;
  }
}
