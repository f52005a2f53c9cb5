/*
 * A startup dialog that offers two ways in: create a project from a data file, picked on one of
 * three tabs (legacy CHO/CHS, single CSV or dual CSV), or open an existing project through the
 * recent-files view. The caller sets filters, folders, companion extensions and Locale before
 * showing it, then reads OpenType, ProjectToOpen, DataType, DataFile, ImportFiles and the CSV
 * options after it closes. Each getter compares the selected tab page by reference to choose which
 * view to read. An Application.Idle handler keeps the Continue button's enabled state in step with
 * the inputs. File-name-change handlers inspect the chosen file at once, so Locale and the
 * extension lists must be set before the user picks a file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using TradeWright.UI.Forms;

using BRASATEC.Data.Cbc.Abstractions;
using BRASATEC.Desktop.Application.Abstractions;
using BRASATEC.Desktop.Data.Cbc;
using BRASATEC.Desktop.WinForms.Core;
using BRASATEC.Desktop.WinForms.Data.Cbc;
using BRASATEC.Extensions.Core;
using BRASATEC.Files.Readers.Cbc.DualCsv;
using BRASATEC.Files.Readers.Cbc.SingleCsv;

namespace BRASATEC.Desktop.WinForms.Application.Cbc
{
  /// <summary>
  /// Form shown at the comnpletion of the splash screen
  /// </summary>
  public class CbcProjectWizard : Form, IWinFormsProjectWizard
  {
    /// <summary>
    /// InitializeComponent never assigns this container, so it stays null and the null-conditional
    /// call in Dispose skips it.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private Button btCancel;
    private Button btContinue;
    private Label lblHeader;
    /// <summary>
    /// Which of the two radio panels is checked decides the branch taken by Continue_Click and
    /// Application_Idle.
    /// </summary>
    private RadioPanel rdpCreateNew;
    private RadioPanel rdpOpenExisting;
    private RecentFileView viewRecentFiles;
    private Label lblStartupOption;
    private ComboBox cbStartupOption;
    private TableLayoutPanel table;
    private LegacyChoiceFileView viewLegacyCho;
    /// <summary>
    /// The identity of this control's SelectedTab is the single switch behind DataType, DataFile,
    /// ImportFiles and the dual-only getters.
    /// </summary>
    private TabControlExtra tabStripFileTypes;
    private TabPage tabStripLegacyCho;
    private TabPage tabStripSingleCSV;
    private TabPage tabStripDualCSV;
    private SingleCSVFileView viewSingleCSVFile;
    private DualCSVFileView viewDualCSVFile;

    /// <summary>
    /// The regular expression for selecting a project file
    /// </summary>
    public string ProjectFilter
    {
      // The filter is kept only by the recent-files view; the wizard holds no copy of its own.
      get { return viewRecentFiles.FileFilter; }
      set { viewRecentFiles.FileFilter = value; }
    }

    /// <summary>
    /// Gets or sets list of required-to-existing additional import file extensions.
    /// </summary>
    public string[] RequiredImportExtensions { get; set; } = new string[0];

    /// <summary>
    /// Gets or sets list of optional additional import file extensions.
    /// </summary>
    public string[] OptionalImportExtensions { get; set; } = new string[0];

    /// <summary>
    /// The text for the form header at the top
    /// </summary>
    public string HeaderText { get { return lblHeader.Text; } set { lblHeader.Text = value; } }

    /// <summary>
    /// How to open the project
    /// </summary>
    public ProjectWizardOpenType OpenType { get; set; }

    /// <summary>
    /// The text for the 'New' option
    /// </summary>
    public string CreateNewText { get { return rdpCreateNew.Text; } set { rdpCreateNew.Text = value; } }

    /// <summary>
    /// The text for the 'existing' option
    /// </summary>
    public string OpenExistingText { get { return rdpOpenExisting.Text; } set { rdpOpenExisting.Text = value; } }

    /// <summary>
    /// Specify whether to show this form on startup
    /// </summary>
    public StartupOption StartupOption  {  get { return (StartupOption)cbStartupOption.SelectedValue; }  set { cbStartupOption.SelectedValue = value; }  }

    /// <summary>
    /// The list of recent project files
    /// </summary>
    public string[] RecentFiles { set { viewRecentFiles.RecentFiles = value; } }

    /// <summary>
    /// The selected project file in project mode
    /// </summary>
    public string ProjectToOpen { get; protected set; }

    /// <summary>
    /// The default data folder for browsing
    /// </summary>
    public string DefaultFolder 
    {
      set
      {
        // One folder is passed to all four browsing views; the property has no getter, so the
        // value can't be read back from the wizard.
        viewLegacyCho.DefaultFolder = value;
        viewSingleCSVFile.DefaultFolder = value;
        viewDualCSVFile.DefaultFolder = value;
        viewRecentFiles.BrowseDefaultFolder = value;
      }
    }

    /// <summary>
    /// The data type to import
    /// </summary>
    public DataFileInfo.DataFileTypes DataType
    {
      get
      {
        // Picking a tab only changes SelectedTab, and this getter reads it on every call, so it
        // reflects the tab shown at that moment.
        if (ReferenceEquals(tabStripLegacyCho, tabStripFileTypes.SelectedTab))
        {
          return DataFileInfo.DataFileTypes.LegacyChoice;
        }
        else if(ReferenceEquals(tabStripSingleCSV, tabStripFileTypes.SelectedTab))
        {
          return DataFileInfo.DataFileTypes.SingleCSV;
        }
        else if(ReferenceEquals(tabStripDualCSV, tabStripFileTypes.SelectedTab))
        {
          return DataFileInfo.DataFileTypes.DualCSV;
        }
        else
        {
          // DataType, DataFile and ImportFiles identify the active tab by reference, so a fourth
          // tab reaches this throw until a branch is added for it in each of them.
          throw new Exception("Internal error: Report this to Northwind Analytics.  " +
            "Somebody really screwed up.");
        }
      }
    }

    /// <summary>
    /// The data file to import
    /// </summary>
    public string DataFile
    {
      get
      {
        if (ReferenceEquals(tabStripLegacyCho, tabStripFileTypes.SelectedTab))
        {
          // Each view keeps its own file name, so switching tabs keeps the other tabs' choices but
          // returns only the active one.
          return viewLegacyCho.DataFile;
        }
        else if (ReferenceEquals(tabStripSingleCSV, tabStripFileTypes.SelectedTab))
        {
          return viewSingleCSVFile.DataFile;
        }
        else if (ReferenceEquals(tabStripDualCSV, tabStripFileTypes.SelectedTab))
        {
          // For dual CSV the design file counts as the data file. The response file comes from
          // ResponseFile.
          return viewDualCSVFile.DesignFile;
        }
        else
        {
          throw new Exception("Internal error: Report this to Northwind Analytics.  " +
            "Somebody really screwed up.");
        }
      }
    }

    /// <summary>
    /// The response file to import (if specified).
    /// </summary>
    public string ResponseFile 
    {
      get
      {
        // ResponseFile, NoneOption and ResponseType are only valid on the dual CSV tab and throw
        // otherwise.
        if (ReferenceEquals(tabStripDualCSV, tabStripFileTypes.SelectedTab))
        {
          // This is the same path that ImportFiles returns on the dual tab.
          return viewDualCSVFile.ResponseFile;
        }
        else
        {
          throw new Exception("Internal error: Report this to Northwind Analytics.  " +
            "Somebody really screwed up.");
        }
      }
    }

    /// <summary>
    /// Whether to backup data files upon import.
    /// </summary>
    public bool BackupLegacyImportFiles 
    { 
      get 
      { 
        // Read from the legacy view whatever tab is selected.
        return viewLegacyCho.RenameImportFiles; 
      }
    }

    /// <summary>
    /// Gets the selected import files.
    /// </summary>
    public string[] ImportFiles 
    { 
      get 
      { 
        if (ReferenceEquals(tabStripLegacyCho, tabStripFileTypes.SelectedTab))
        {
          // Only ticked entries are returned, e.g. a listed "C:\data\study.chs (Required)" that is
          // ticked comes back as "C:\data\study.chs".
          List<string> selectedFiles = new();
          foreach(DataFileInfo.LegacyChoiceAdditionalImportFileInfo info in viewLegacyCho.ImportFiles)
          {
            if (info.IsSelected)
            {
              // strip off " (Required)", which is added to required files, 
              // so that we don't end up with a file name that doesn't actually 
              // exist.
              selectedFiles.Add(info.FileName.Replace(" (Required)", ""));
            }
          }
          return selectedFiles.ToArray();
        }
        else if (ReferenceEquals(tabStripSingleCSV, tabStripFileTypes.SelectedTab))
        {
          // Single CSV has no extra import files, so callers get null rather than an empty array.
          return null;
        }
        else if (ReferenceEquals(tabStripDualCSV, tabStripFileTypes.SelectedTab))
        {
          // A one-element array, so on this tab ImportFiles and ResponseFile give the same path.
          return new[] { viewDualCSVFile.ResponseFile };
        }
        else
        {
          throw new Exception("Internal error: Report this to Northwind Analytics.  " +
            "Somebody really screwed up.");
        }
      } 
    }

    public CbcChoiceTaskNoneOption NoneOption
    {
      get
      {
        if (ReferenceEquals(tabStripDualCSV, tabStripFileTypes.SelectedTab))
        {
          // The value starts as NotPresent from the constructor, and DualCSVFile_FileNameChanged
          // resets it from each existing design file that is picked.
          return viewDualCSVFile.NoneOption;
        }
        else
        {
          throw new Exception("Internal error: Report this to Northwind Analytics.  " +
            "Somebody really screwed up.");
        }
      }
    }

    public CbcChoiceTaskResponseType ResponseType
    {
      get
      {
        if (ReferenceEquals(tabStripDualCSV, tabStripFileTypes.SelectedTab))
        {
          // The single CSV view also gets a response type and none option in
          // SingleCSVFile_FileNameChanged, but this getter never exposes them: only the dual
          // view's values come back.
          return viewDualCSVFile.ResponseType;
        }
        else
        {
          throw new Exception("Internal error: Report this to Northwind Analytics.  " +
            "Somebody really screwed up.");
        }
      }
    }

    /// <summary>
    /// Gets or sets the locale to use in navigating CSV files.
    /// </summary>
    /// <remarks>Defaults to <see cref="CultureInfo.InvariantCulture"/>.</remarks>
    public CultureInfo Locale { get; set; } = CultureInfo.InvariantCulture;

    #region Constructor
    /// <summary>
    /// Constructor
    /// </summary>
    public CbcProjectWizard()
    {
      // This has to run first, because the lines after it use cbStartupOption and viewDualCSVFile,
      // which are created here.
      this.InitializeComponent();

      // populate comboboxes for startup notification
      ComboBoxHelper<StartupOption>.CreateHelpers(ref cbStartupOption, EnumerationExtensions.GetValues<StartupOption>());

      // Application.Idle is a static event, so this handler stays attached for as long as the
      // subscription exists.
      System.Windows.Forms.Application.Idle += new EventHandler(Application_Idle);

      // default values for CSV parsers
      this.viewDualCSVFile.ResponseType = CbcChoiceTaskResponseType.Cbc;
      // These defaults hold until a design file that exists is picked.
      this.viewDualCSVFile.NoneOption = CbcChoiceTaskNoneOption.NotPresent;
    }
    #endregion
    #region ProjectWizard_Load
    /// <summary>
    /// when load
    /// </summary>
    private void ProjectWizard_Load(object sender, EventArgs e)
    {
      // Any other OpenType leaves the designer default, where "create new" is checked.
      switch (OpenType)
      {
        // Load runs before the form is first shown, so OpenType must be set by the caller before
        // ShowDialog for this preselection to apply.
        case ProjectWizardOpenType.New:
          rdpCreateNew.Checked = true;
          break;
        case ProjectWizardOpenType.Open:
          rdpOpenExisting.Checked = true;
          break;
      }
    }
    #endregion
    #region viewRecentFiles_RecentFileSelected
    /// <summary>
    /// when selecting a recent file
    /// </summary>
    private void viewRecentFiles_RecentFileSelected(string strFile)
    {
      // Choosing a recent file closes the dialog at once, bypassing Continue_Click.
      OpenType = ProjectWizardOpenType.Open;
      // ProjectToOpen is set before Close, so it is already in place when ShowDialog returns OK to
      // the caller.
      ProjectToOpen = strFile;
      DialogResult = DialogResult.OK;
      Close();
    }
    #endregion
    #region btContinue_Click
    /// <summary>
    /// btContinue has DialogResult.OK, so the form closes after this handler. The handler only
    /// records which option was chosen.
    /// </summary>
    private void Continue_Click(object sender, EventArgs e)
    {
      // create new or recent
      if (rdpCreateNew.Checked)
      {
        // ProjectToOpen is not cleared here, so on the New path it keeps any earlier value and
        // callers should go by OpenType.
        OpenType = ProjectWizardOpenType.New;
      }
      else if (rdpOpenExisting.Checked)
      {
        OpenType = ProjectWizardOpenType.Open;
        // This is the name as it stands in the view; Application_Idle only kept Continue enabled
        // because the name was non-empty.
        ProjectToOpen = viewRecentFiles.FileName;
      }
    }
    #endregion

    #region groupOpenExisting_MouseClick
    /// <summary>
    /// Clicking anywhere inside a panel selects that panel's option.
    /// </summary>
    private void GroupOpenExisting_MouseClick(object sender, MouseEventArgs e)
    {
      rdpOpenExisting.Checked = true;
    }
    #endregion
    #region groupCreateNew_MouseClick
    /// <summary>
    /// Wired to the create-new panel, its tab control and all three file views, so a click anywhere
    /// in that area checks this option.
    /// </summary>
    protected void GroupCreateNew_MouseClick(object sender, MouseEventArgs e)
    {
      rdpCreateNew.Checked = true;
    }
    #endregion

    #region Application_Idle
    /// <summary>
    /// On idle
    /// </summary>
    private void Application_Idle(object sender, EventArgs e)
    {
      // Runs on every application idle, so Continue tracks the current inputs without per-control
      // change handlers.
      bool bEnabled = false;
      // All the getters used below can throw, so the whole decision is wrapped.
      try
      {
        if (rdpCreateNew.Checked)
        {
          // DataType throws when no known tab is selected. The catch below turns that into a
          // disabled Continue button.
          if (DataType == DataFileInfo.DataFileTypes.LegacyChoice)
          {
            // The legacy and single CSV tabs need one valid file. The dual tab needs two.
            bEnabled = viewLegacyCho.IsValidDataFile;
          }
          else if (ReferenceEquals(tabStripSingleCSV, tabStripFileTypes.SelectedTab))
          {
            bEnabled = viewSingleCSVFile.IsValidDataFile;
          }
          else if (ReferenceEquals(tabStripDualCSV, tabStripFileTypes.SelectedTab))
          {
            // A dual import needs both the design file and the response file to be valid.
            bEnabled = viewDualCSVFile.IsValidDesignFile && viewDualCSVFile.IsValidResponseFile;
          }
        }
        else if (rdpOpenExisting.Checked)
        {
          // Only a non-empty name is required here. The file's existence is not checked in this
          // form.
          bEnabled = !string.IsNullOrEmpty(viewRecentFiles.FileName);
        }
      }
      catch
      {
        // Any failure while checking inputs leaves Continue disabled rather than letting an
        // exception escape the idle loop.
        bEnabled = false;
      }

      // This is the one place the button's state is set, so it changes only on the next idle pass
      // after an input changes.
      btContinue.Enabled = bEnabled;
    }
    #endregion

    #region LegacyCho_FileNameChanged
    private void LegacyCho_FileNameChanged(string strFileName)
    {
      // The cursor is restored at the end. The lookup below checks the disk once per listed
      // extension.
      Cursor = Cursors.WaitCursor;

      if(System.IO.File.Exists(strFileName))
      {
        List<DataFileInfo.LegacyChoiceAdditionalImportFileInfo> infos = new();
        // Required companions are listed first, then optional ones, each group in the order of its
        // extension array.
        foreach(string extension in RequiredImportExtensions)
        {
          // Companion files share the data file's path and name, e.g. "C:\data\study.cho" with
          // extension ".chs" gives "C:\data\study.chs". Only companions found on disk are listed.
          string strOtherFile = Path.ChangeExtension(strFileName, extension);
          if(System.IO.File.Exists(strOtherFile))
          {
            // The display suffix is removed again by ImportFiles. Changing it here without
            // changing it there would pass file names that don't exist.
            infos.Add(new DataFileInfo.LegacyChoiceAdditionalImportFileInfo(strOtherFile + " (Required)", true, true));
          }
        }
        foreach (string extension in OptionalImportExtensions)
        {
          string strOtherFile = Path.ChangeExtension(strFileName, extension);
          if (System.IO.File.Exists(strOtherFile))
          {
            // Optional companions carry no display suffix, so ImportFiles passes their names
            // through unchanged.
            infos.Add(new DataFileInfo.LegacyChoiceAdditionalImportFileInfo(strOtherFile, false, true));
          }
        }
        // If the chosen file doesn't exist, the previous companion list is left in place.
        viewLegacyCho.ImportFiles = infos.ToArray();
      }

      Cursor = Cursors.Default;

    }
    #endregion

    #region SingleCSVFile_FileNameChanged
    private void SingleCSVFile_FileNameChanged(string strFileName)
    {
      Cursor = Cursors.WaitCursor;

      // If the name doesn't exist, the previous response type and none option are kept.
      if (System.IO.File.Exists(strFileName))
      {
        // Both values are read from the file using Locale, so Locale must be set before a file is
        // picked.
        viewSingleCSVFile.ResponseType = CsvChoiceFile.GetResponseType(strFileName, Locale);
        viewSingleCSVFile.NoneOption = CsvChoiceFile.GetQuickNoneOption(strFileName, Locale);
      }

      Cursor = Cursors.Default;

    }
    #endregion

    #region DualCSVFile_FileNameChanged
    private void DualCSVFile_FileNameChanged(string strFileName)
    {
      Cursor = Cursors.WaitCursor;

      if (System.IO.File.Exists(strFileName))
      {
        // The design file decides only the none option. ResponseType keeps its constructor
        // default.
        viewDualCSVFile.NoneOption = DualCsvChoiceFile.DesignHasNoneOption(strFileName, Locale)
          ? CbcChoiceTaskNoneOption.Present
          : CbcChoiceTaskNoneOption.NotPresent;
      }

      Cursor = Cursors.Default;
    }
    #endregion

    #region Dispose
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      // Removing the handler here stops the idle polling; without it, the static event would keep
      // calling Application_Idle on this form's disposed controls.
      if( disposing )
      {
        System.Windows.Forms.Application.Idle -= Application_Idle;
        // The base class disposes the child controls after this.
        components?.Dispose();
      }
      base.Dispose( disposing );
    }
    #endregion
    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      btCancel = new Button();
      btContinue = new Button();
      lblHeader = new Label();
      lblStartupOption = new Label();
      cbStartupOption = new ComboBox();
      rdpOpenExisting = new RadioPanel();
      viewRecentFiles = new RecentFileView();
      rdpCreateNew = new RadioPanel();
      tabStripFileTypes = new TabControlExtra();
      tabStripLegacyCho = new TabPage();
      viewLegacyCho = new LegacyChoiceFileView();
      tabStripSingleCSV = new TabPage();
      viewSingleCSVFile = new SingleCSVFileView();
      tabStripDualCSV = new TabPage();
      viewDualCSVFile = new DualCSVFileView();
      table = new TableLayoutPanel();
      rdpOpenExisting.SuspendLayout();
      rdpCreateNew.SuspendLayout();
      tabStripFileTypes.SuspendLayout();
      tabStripLegacyCho.SuspendLayout();
      tabStripSingleCSV.SuspendLayout();
      tabStripDualCSV.SuspendLayout();
      table.SuspendLayout();
      SuspendLayout();
      // 
      // btCancel
      // 
      btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      btCancel.AutoSize = true;
      btCancel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      btCancel.DialogResult = DialogResult.Cancel;
      btCancel.Location = new System.Drawing.Point(718, 616);
      btCancel.Margin = new Padding(0, 10, 0, 0);
      btCancel.Name = "btCancel";
      btCancel.Size = new System.Drawing.Size(50, 23);
      btCancel.TabIndex = 0;
      btCancel.Text = "Cancel";
      btCancel.UseVisualStyleBackColor = true;
      // 
      // btContinue
      // 
      btContinue.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      btContinue.AutoSize = true;
      btContinue.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      btContinue.DialogResult = DialogResult.OK;
      btContinue.Enabled = false;
      btContinue.Location = new System.Drawing.Point(774, 616);
      btContinue.Margin = new Padding(6, 10, 0, 0);
      btContinue.Name = "btContinue";
      btContinue.Size = new System.Drawing.Size(59, 23);
      btContinue.TabIndex = 1;
      btContinue.Text = "Continue";
      btContinue.UseVisualStyleBackColor = true;
      btContinue.Click += Continue_Click;
      // 
      // lblHeader
      //
      lblHeader.AutoSize = true;
      table.SetColumnSpan(lblHeader, 4);
      lblHeader.Dock = DockStyle.Fill;
      lblHeader.Location = new System.Drawing.Point(10, 10);
      lblHeader.Margin = new Padding(0, 0, 0, 8);
      lblHeader.Name = "lblHeader";
      lblHeader.Size = new System.Drawing.Size(823, 13);
      lblHeader.TabIndex = 2;
      lblHeader.Text = "To begin using the software, please choose from the following:";
      // 
      // lblStartupOption
      // 
      lblStartupOption.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
      lblStartupOption.AutoSize = true;
      lblStartupOption.Location = new System.Drawing.Point(10, 622);
      lblStartupOption.Margin = new Padding(0, 0, 0, 4);
      lblStartupOption.Name = "lblStartupOption";
      lblStartupOption.Size = new System.Drawing.Size(59, 13);
      lblStartupOption.TabIndex = 5;
      lblStartupOption.Text = "On startup,";
      // 
      // cbStartupOption
      // 
      cbStartupOption.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
      cbStartupOption.DropDownStyle = ComboBoxStyle.DropDownList;
      cbStartupOption.FormattingEnabled = true;
      cbStartupOption.Location = new System.Drawing.Point(69, 618);
      cbStartupOption.Margin = new Padding(0, 10, 0, 0);
      cbStartupOption.Name = "cbStartupOption";
      cbStartupOption.Size = new System.Drawing.Size(150, 21);
      cbStartupOption.TabIndex = 6;
      // 
      // rdpOpenExisting
      // 
      rdpOpenExisting.BackColor = System.Drawing.SystemColors.Window;
      table.SetColumnSpan(rdpOpenExisting, 4);
      rdpOpenExisting.Controls.Add(viewRecentFiles);
      rdpOpenExisting.Dock = DockStyle.Fill;
      rdpOpenExisting.Location = new System.Drawing.Point(10, 366);
      rdpOpenExisting.Margin = new Padding(0);
      rdpOpenExisting.Name = "rdpOpenExisting";
      rdpOpenExisting.PaintHeader = true;
      rdpOpenExisting.ShowClose = false;
      rdpOpenExisting.Size = new System.Drawing.Size(823, 240);
      rdpOpenExisting.TabIndex = 4;
      rdpOpenExisting.TabStop = false;
      rdpOpenExisting.Text = "Open an existing project";
      rdpOpenExisting.MouseClick += GroupOpenExisting_MouseClick;
      // 
      // viewRecentFiles
      //
      viewRecentFiles.BrowseDefaultFolder = "";
      viewRecentFiles.BrowseDialogTitle = "Browse...";
      viewRecentFiles.Dock = DockStyle.Fill;
      viewRecentFiles.Enabled = false;
      viewRecentFiles.FileFilter = "";
      viewRecentFiles.FileName = "";
      viewRecentFiles.HeaderText = "Browse to a recent project or select one from below";
      viewRecentFiles.Location = new System.Drawing.Point(0, 20);
      viewRecentFiles.Margin = new Padding(10, 0, 0, 0);
      viewRecentFiles.Name = "viewRecentFiles";
      viewRecentFiles.Padding = new Padding(3);
      viewRecentFiles.Size = new System.Drawing.Size(823, 220);
      viewRecentFiles.TabIndex = 0;
      viewRecentFiles.RecentFileSelected += viewRecentFiles_RecentFileSelected;
      viewRecentFiles.MouseClick += GroupOpenExisting_MouseClick;
      // 
      // rdpCreateNew
      // 
      rdpCreateNew.BackColor = System.Drawing.SystemColors.Window;
      rdpCreateNew.Checked = true;
      table.SetColumnSpan(rdpCreateNew, 4);
      rdpCreateNew.Controls.Add(tabStripFileTypes);
      rdpCreateNew.Dock = DockStyle.Fill;
      rdpCreateNew.Location = new System.Drawing.Point(10, 31);
      rdpCreateNew.Margin = new Padding(0, 0, 0, 5);
      rdpCreateNew.Name = "rdpCreateNew";
      rdpCreateNew.Padding = new Padding(3, 7, 3, 0);
      rdpCreateNew.PaintHeader = true;
      rdpCreateNew.ShowClose = false;
      rdpCreateNew.Size = new System.Drawing.Size(823, 330);
      rdpCreateNew.TabIndex = 3;
      rdpCreateNew.TabStop = false;
      rdpCreateNew.Text = "Create a new project from a data file";
      rdpCreateNew.MouseClick += GroupCreateNew_MouseClick;
      // 
      // tabStripFileTypes
      // 
      tabStripFileTypes.Controls.Add(tabStripLegacyCho);
      tabStripFileTypes.Controls.Add(tabStripSingleCSV);
      tabStripFileTypes.Controls.Add(tabStripDualCSV);
      tabStripFileTypes.DisplayStyle = TradeWright.UI.Forms.TabStyle.VS2005;
      tabStripFileTypes.DisplayStyleProvider.BlendStyle = TradeWright.UI.Forms.BlendStyle.Default;
      tabStripFileTypes.DisplayStyleProvider.BorderColorDisabled = System.Drawing.SystemColors.ControlLight;
      tabStripFileTypes.DisplayStyleProvider.BorderColorFocused = System.Drawing.Color.FromArgb(127, 157, 185);
      tabStripFileTypes.DisplayStyleProvider.BorderColorHighlighted = System.Drawing.SystemColors.ControlDark;
      tabStripFileTypes.DisplayStyleProvider.BorderColorSelected = System.Drawing.SystemColors.ControlDark;
      tabStripFileTypes.DisplayStyleProvider.BorderColorUnselected = System.Drawing.SystemColors.ControlDark;
      tabStripFileTypes.DisplayStyleProvider.CloserButtonFillColorFocused = System.Drawing.Color.Empty;
      tabStripFileTypes.DisplayStyleProvider.CloserButtonFillColorFocusedActive = System.Drawing.Color.Empty;
      tabStripFileTypes.DisplayStyleProvider.CloserButtonFillColorHighlighted = System.Drawing.Color.Empty;
      tabStripFileTypes.DisplayStyleProvider.CloserButtonFillColorHighlightedActive = System.Drawing.Color.Empty;
      tabStripFileTypes.DisplayStyleProvider.CloserButtonFillColorSelected = System.Drawing.Color.Empty;
      tabStripFileTypes.DisplayStyleProvider.CloserButtonFillColorSelectedActive = System.Drawing.Color.Empty;
      tabStripFileTypes.DisplayStyleProvider.CloserButtonFillColorUnselected = System.Drawing.Color.Empty;
      tabStripFileTypes.DisplayStyleProvider.CloserButtonOutlineColorFocused = System.Drawing.Color.Empty;
      tabStripFileTypes.DisplayStyleProvider.CloserButtonOutlineColorFocusedActive = System.Drawing.Color.Empty;
      tabStripFileTypes.DisplayStyleProvider.CloserButtonOutlineColorHighlighted = System.Drawing.Color.Empty;
      tabStripFileTypes.DisplayStyleProvider.CloserButtonOutlineColorHighlightedActive = System.Drawing.Color.Empty;
      tabStripFileTypes.DisplayStyleProvider.CloserButtonOutlineColorSelected = System.Drawing.Color.Empty;
      tabStripFileTypes.DisplayStyleProvider.CloserButtonOutlineColorSelectedActive = System.Drawing.Color.Empty;
      tabStripFileTypes.DisplayStyleProvider.CloserButtonOutlineColorUnselected = System.Drawing.Color.Empty;
      tabStripFileTypes.DisplayStyleProvider.CloserColorFocused = System.Drawing.SystemColors.ControlDark;
      tabStripFileTypes.DisplayStyleProvider.CloserColorFocusedActive = System.Drawing.SystemColors.ControlDark;
      tabStripFileTypes.DisplayStyleProvider.CloserColorHighlighted = System.Drawing.SystemColors.ControlDark;
      tabStripFileTypes.DisplayStyleProvider.CloserColorHighlightedActive = System.Drawing.SystemColors.ControlDark;
      tabStripFileTypes.DisplayStyleProvider.CloserColorSelected = System.Drawing.SystemColors.ControlDark;
      tabStripFileTypes.DisplayStyleProvider.CloserColorSelectedActive = System.Drawing.SystemColors.ControlDark;
      tabStripFileTypes.DisplayStyleProvider.CloserColorUnselected = System.Drawing.Color.Empty;
      tabStripFileTypes.DisplayStyleProvider.FocusTrack = false;
      tabStripFileTypes.DisplayStyleProvider.HotTrack = true;
      tabStripFileTypes.DisplayStyleProvider.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
      tabStripFileTypes.DisplayStyleProvider.Opacity = 1F;
      tabStripFileTypes.DisplayStyleProvider.Overlap = 7;
      tabStripFileTypes.DisplayStyleProvider.Padding = new System.Drawing.Point(16, 1);
      tabStripFileTypes.DisplayStyleProvider.PageBackgroundColorDisabled = System.Drawing.SystemColors.Control;
      tabStripFileTypes.DisplayStyleProvider.PageBackgroundColorFocused = System.Drawing.SystemColors.ControlLight;
      tabStripFileTypes.DisplayStyleProvider.PageBackgroundColorHighlighted = System.Drawing.SystemColors.Control;
      tabStripFileTypes.DisplayStyleProvider.PageBackgroundColorSelected = System.Drawing.SystemColors.ControlLightLight;
      tabStripFileTypes.DisplayStyleProvider.PageBackgroundColorUnselected = System.Drawing.SystemColors.Control;
      tabStripFileTypes.DisplayStyleProvider.SelectedTabIsLarger = false;
      tabStripFileTypes.DisplayStyleProvider.ShowTabCloser = false;
      tabStripFileTypes.DisplayStyleProvider.TabColorDisabled1 = System.Drawing.SystemColors.Control;
      tabStripFileTypes.DisplayStyleProvider.TabColorDisabled2 = System.Drawing.SystemColors.Control;
      tabStripFileTypes.DisplayStyleProvider.TabColorFocused1 = System.Drawing.SystemColors.ControlLight;
      tabStripFileTypes.DisplayStyleProvider.TabColorFocused2 = System.Drawing.SystemColors.ControlLight;
      tabStripFileTypes.DisplayStyleProvider.TabColorHighLighted1 = System.Drawing.SystemColors.Control;
      tabStripFileTypes.DisplayStyleProvider.TabColorHighLighted2 = System.Drawing.SystemColors.Control;
      tabStripFileTypes.DisplayStyleProvider.TabColorSelected1 = System.Drawing.SystemColors.ControlLightLight;
      tabStripFileTypes.DisplayStyleProvider.TabColorSelected2 = System.Drawing.SystemColors.ControlLightLight;
      tabStripFileTypes.DisplayStyleProvider.TabColorUnSelected1 = System.Drawing.SystemColors.Control;
      tabStripFileTypes.DisplayStyleProvider.TabColorUnSelected2 = System.Drawing.SystemColors.Control;
      tabStripFileTypes.DisplayStyleProvider.TabPageMargin = new Padding(1);
      tabStripFileTypes.DisplayStyleProvider.TextColorDisabled = System.Drawing.SystemColors.ControlDark;
      tabStripFileTypes.DisplayStyleProvider.TextColorFocused = System.Drawing.SystemColors.ControlText;
      tabStripFileTypes.DisplayStyleProvider.TextColorHighlighted = System.Drawing.SystemColors.ControlText;
      tabStripFileTypes.DisplayStyleProvider.TextColorSelected = System.Drawing.SystemColors.ControlText;
      tabStripFileTypes.DisplayStyleProvider.TextColorUnselected = System.Drawing.SystemColors.ControlText;
      tabStripFileTypes.Dock = DockStyle.Fill;
      tabStripFileTypes.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
      tabStripFileTypes.HotTrack = true;
      tabStripFileTypes.Location = new System.Drawing.Point(3, 20);
      tabStripFileTypes.Name = "tabStripFileTypes";
      tabStripFileTypes.SelectedIndex = 0;
      tabStripFileTypes.Size = new System.Drawing.Size(817, 310);
      tabStripFileTypes.TabIndex = 2;
      tabStripFileTypes.Text = "File Types";
      tabStripFileTypes.MouseClick += GroupCreateNew_MouseClick;
      // 
      // tabStripLegacyCho
      // 
      tabStripLegacyCho.BackColor = System.Drawing.Color.Transparent;
      tabStripLegacyCho.Controls.Add(viewLegacyCho);
      tabStripLegacyCho.Location = new System.Drawing.Point(4, 24);
      tabStripLegacyCho.Name = "tabStripLegacyCho";
      tabStripLegacyCho.Size = new System.Drawing.Size(809, 282);
      tabStripLegacyCho.TabIndex = 0;
      tabStripLegacyCho.Text = "CHO/CHS     ";
      // 
      // viewLegacyCho
      // 
      viewLegacyCho.BackColor = System.Drawing.SystemColors.Window;
      viewLegacyCho.Dock = DockStyle.Fill;
      viewLegacyCho.Location = new System.Drawing.Point(0, 0);
      viewLegacyCho.Margin = new Padding(5);
      viewLegacyCho.Name = "viewLegacyCho";
      viewLegacyCho.Padding = new Padding(5);
      viewLegacyCho.RenameImportFiles = false;
      viewLegacyCho.Size = new System.Drawing.Size(809, 282);
      viewLegacyCho.TabIndex = 0;
      viewLegacyCho.FileNameChanged += LegacyCho_FileNameChanged;
      viewLegacyCho.MouseClick += GroupCreateNew_MouseClick;
      // 
      // tabStripSingleCSV
      // 
      tabStripSingleCSV.BackColor = System.Drawing.Color.Transparent;
      tabStripSingleCSV.Controls.Add(viewSingleCSVFile);
      tabStripSingleCSV.Location = new System.Drawing.Point(4, 24);
      tabStripSingleCSV.Name = "tabStripSingleCSV";
      tabStripSingleCSV.Size = new System.Drawing.Size(809, 282);
      tabStripSingleCSV.TabIndex = 1;
      tabStripSingleCSV.Text = "Single CSV     ";
    // 
    // viewSingleCSVFile
    // 
    viewSingleCSVFile.BackColor = System.Drawing.SystemColors.Window;
    viewSingleCSVFile.Dock = DockStyle.Fill;
      viewSingleCSVFile.Location = new System.Drawing.Point(0, 0);
    viewSingleCSVFile.Margin = new Padding(5);
    viewSingleCSVFile.Name = "viewSingleCSVFile";
    viewSingleCSVFile.Padding = new Padding(5);
    viewSingleCSVFile.Size = new System.Drawing.Size(809, 282);
      viewSingleCSVFile.TabIndex = 0;
    viewSingleCSVFile.FileNameChanged += SingleCSVFile_FileNameChanged;
    viewSingleCSVFile.MouseClick += GroupCreateNew_MouseClick;
    // 
    // tabStripDualCSV
    // 
    tabStripDualCSV.BackColor = System.Drawing.Color.Transparent;
    tabStripDualCSV.Controls.Add(viewDualCSVFile);
    tabStripDualCSV.Location = new System.Drawing.Point(4, 24);
    tabStripDualCSV.Name = "tabStripDualCSV";
    tabStripDualCSV.Size = new System.Drawing.Size(809, 282);
    tabStripDualCSV.TabIndex = 2;
    tabStripDualCSV.Text = "Dual CSV     ";
    // 
    // viewDualCSVFile
    // 
    viewDualCSVFile.BackColor = System.Drawing.SystemColors.Window;
    viewDualCSVFile.Dock = DockStyle.Fill;
    viewDualCSVFile.Location = new System.Drawing.Point(0, 0);
    viewDualCSVFile.Margin = new Padding(5);
    viewDualCSVFile.Name = "viewDualCSVFile";
    viewDualCSVFile.Padding = new Padding(5);
    viewDualCSVFile.Size = new System.Drawing.Size(809, 282);
    viewDualCSVFile.TabIndex = 0;
    viewDualCSVFile.FileNameChanged += DualCSVFile_FileNameChanged;
    viewDualCSVFile.MouseClick += GroupCreateNew_MouseClick;
    // 
    // table
    // 
    table.ColumnCount = 4;
    table.ColumnStyles.Add(new ColumnStyle());
    table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
    table.ColumnStyles.Add(new ColumnStyle());
    table.ColumnStyles.Add(new ColumnStyle());
    table.Controls.Add(lblHeader, 0, 0);
    table.Controls.Add(btContinue, 3, 3);
    table.Controls.Add(cbStartupOption, 1, 3);
    table.Controls.Add(btCancel, 2, 3);
    table.Controls.Add(lblStartupOption, 0, 3);
    table.Controls.Add(rdpCreateNew, 0, 1);
    table.Controls.Add(rdpOpenExisting, 0, 2);
    table.Dock = DockStyle.Fill;
    table.Location = new System.Drawing.Point(0, 0);
    table.Margin = new Padding(0);
    table.Name = "table";
    table.Padding = new Padding(10);
    table.RowCount = 4;
    table.RowStyles.Add(new RowStyle());
    table.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
    table.RowStyles.Add(new RowStyle());
    table.RowStyles.Add(new RowStyle());
    table.Size = new System.Drawing.Size(843, 649);
    table.TabIndex = 0;
    // 
    // CbcProjectWizard
    // 
    AcceptButton = btContinue;
    AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
    AutoScaleMode = AutoScaleMode.Dpi;
    BackColor = System.Drawing.SystemColors.Window;
    CancelButton = btCancel;
    ClientSize = new System.Drawing.Size(843, 649);
    Controls.Add(table);
    FormBorderStyle = FormBorderStyle.SizableToolWindow;
    MaximizeBox = false;
    MinimizeBox = false;
    MinimumSize = new System.Drawing.Size(797, 589);
    Name = "CbcProjectWizard";
    ShowIcon = false;
    ShowInTaskbar = false;
    StartPosition = FormStartPosition.CenterParent;
    Text = "Project Wizard";
    Load += ProjectWizard_Load;
    rdpOpenExisting.ResumeLayout(false);
    rdpCreateNew.ResumeLayout(false);
    tabStripFileTypes.ResumeLayout(false);
    tabStripLegacyCho.ResumeLayout(false);
    tabStripSingleCSV.ResumeLayout(false);
    tabStripDualCSV.ResumeLayout(false);
    table.ResumeLayout(false);
    table.PerformLayout();
    ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// Explicit implementation so the interface call reaches Form.ShowDialog.
    /// </summary>
    DialogResult IWinFormsProjectWizard.ShowDialog(IWin32Window owner)
    {
      // ShowDialog blocks until the form closes. It returns OK after Continue or a recent-file
      // pick, and Cancel after the Cancel button or Escape, since btCancel is the CancelButton.
      return ShowDialog(owner);
    }
  }
}
