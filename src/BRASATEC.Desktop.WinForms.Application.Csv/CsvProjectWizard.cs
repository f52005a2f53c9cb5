/*
 * Shows a dialog where the user either creates a project from a data file, with an optional
 * demographic file, or opens an existing project from a recent-file list. Most properties pass
 * straight through to the child controls. While the form is open, the application's idle event
 * keeps the Continue button in step with the selected panel. Clicking Continue or picking a recent
 * file records OpenType and ProjectToOpen for the caller to read once the dialog closes with OK.
 */
using System;
using System.Windows.Forms;

using BRASATEC.Desktop.Application.Abstractions;
using BRASATEC.Desktop.WinForms.Core;
using BRASATEC.Extensions.Core;

namespace BRASATEC.Desktop.WinForms.Application.Csv
{
  public partial class CsvProjectWizard : Form, IWinFormsProjectWizard
  {
    #region IProjectWizard Properties
    public string ProjectFilter
    {
      get { return viewRecentFiles.FileFilter; }
      set { viewRecentFiles.FileFilter = value; }
    }
    public string HeaderText
    {
      get { return lblHeader.Text; }
      set { lblHeader.Text = value; }
    }
    public ProjectWizardOpenType OpenType { get; private set; }
    public string CreateNewText
    {
      get { return rdpCreateNew.Text; }
      set { rdpCreateNew.Text = value; }
    }
    public string OpenExistingText
    {
      get { return rdpOpenExisting.Text; }
      set { rdpOpenExisting.Text = value; }
    }
    public StartupOption StartupOption
    {
      get { return (StartupOption)cbStartupOption.SelectedValue; }
      set { cbStartupOption.SelectedValue = value; }
    }
    public string[] RecentFiles
    {
      // Write-only; the list goes straight to the recent-file view.
      set { viewRecentFiles.RecentFiles = value; }
    }
    public string ProjectToOpen { get; private set; }
    public string DefaultFolder
    {
      set
      {
        // One folder is used by both file pickers and by the browse dialog.
        viewDataFile.DefaultFolder = value;
        viewDemographicFile.DefaultFolder = value;
        viewRecentFiles.BrowseDefaultFolder = value;
      }
    }
    #endregion
    public bool ShowDemographicsFile
    {
      get { return viewDemographicFile.Visible; }
      set { viewDemographicFile.Visible = value; }
    }
    public string DataFile { get { return viewDataFile.DataFile; } }
    public string DemographicsFile { get { return viewDemographicFile.DataFile; } }

    public CsvProjectWizard()
    {
      InitializeComponent();
      // This must run after InitializeComponent creates the combo, and it fills the combo with
      // every StartupOption value so that the StartupOption property can map SelectedValue.
      ComboBoxHelper<StartupOption>.CreateHelpers(ref cbStartupOption, EnumerationExtensions.GetValues<StartupOption>());
      // Dispose removes this handler, so the static Idle event stops referencing the closed form.
      System.Windows.Forms.Application.Idle += Application_Idle;
    }

    private void Application_Idle(object sender, EventArgs e)
    {
      var bEnabled = true;

      if (rdpCreateNew.Checked)
      {
        // Only the data file is checked; the demographic file does not gate Continue.
        bEnabled = viewDataFile.IsValidDataFile;
      }
      else if (rdpOpenExisting.Checked)
      {
        bEnabled = !string.IsNullOrEmpty(viewRecentFiles.FileName);
      }
      btContinue.Enabled = bEnabled;
    }
    private void ProjectWizard_Load(object sender, EventArgs e)
    {
      // OpenType is only set inside this class, so a reshown instance preselects its last recorded
      // choice.
      switch (OpenType)
      {
        case ProjectWizardOpenType.CreateNew:
          rdpCreateNew.Checked = true;
          break;
        case ProjectWizardOpenType.OpenExisting:
          rdpOpenExisting.Checked = true;
          break;
      }
    }
    private void ViewRecentFiles_RecentFileSelected(string strFile)
    {
      // Picking a recent file closes the dialog with OK at once, bypassing Continue.
      OpenType = ProjectWizardOpenType.OpenExisting;
      ProjectToOpen = strFile;
      DialogResult = DialogResult.OK;
      Close();
    }

    private void Continue_Click(object sender, EventArgs e)
    {
      // The button's DialogResult of OK closes the form after this handler records the choice.
      if (rdpCreateNew.Checked)
      {
        OpenType = ProjectWizardOpenType.CreateNew;
      }
      else if (rdpOpenExisting.Checked)
      {
        OpenType = ProjectWizardOpenType.OpenExisting;
        ProjectToOpen = viewRecentFiles.FileName;
      }
    }
    private void GroupOpenExisting_MouseClick(object sender, MouseEventArgs e)
    {
      rdpOpenExisting.Checked = true;
    }
    protected void GroupCreateNew_MouseClick(object sender, MouseEventArgs e)
    {
      rdpCreateNew.Checked = true;
    }
    /// <summary>
    /// Explicit interface member that forwards to Form.ShowDialog.
    /// </summary>
    DialogResult IWinFormsProjectWizard.ShowDialog(IWin32Window owner) { return ShowDialog(owner); }
  }
}
