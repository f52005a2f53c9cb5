/*
 * Collects a part-worths .hbu file, a calibration file and a response-scale Min and Max, then runs
 * CbcUtilityCalibrate on a pool thread to write a sibling "_calib.hbu" file. The two file
 * browsers' change handlers enable the Begin link only while both paths are named and valid, and
 * the .hbu handler also prefills the calibration path. Begin locks the browsers, swaps Begin for
 * Cancel and awaits the run. Progress comes back through ReportProgress, and a finally block
 * restores the idle layout whatever the outcome. Initialize sets the browsers' default folder and
 * the callback that receives the result text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using BRASATEC.Analysis.Cbc.UtilityCalibration;
using BRASATEC.Desktop.WinForms.Core;
using BRASATEC.Files.Readers.Conjoint.LegacyCalib;
using BRASATEC.Shared.OperationResult;
using BRASATEC.Shared.Progress.Abstractions;
using Trace = System.Diagnostics.Trace;

namespace BRASATEC.Desktop.WinForms.Analysis.Cbc;

public class UtilityCalibrateForm : Form
{
	/// <summary>
	/// Receives the calibrator's text with the success line appended, and is called only after a
	/// successful run.
	/// </summary>
	private Action<string> _reportCallback;
	/// <summary>
	/// A new source is made for each run, canceled by the Cancel link and disposed when the run
	/// ends.
	/// </summary>
	private CancellationTokenSource _cancelSource;
	private IContainer components;
	private Label lblDesc2;
	private Label lblDesc1;
	private GroupPanel groupUtilities;
	private FileBrowser browserHbu;
	private GroupPanel groupCalibrations;
	private FileBrowser browserCal;
	private NumberSetting numMax;
	private NumberSetting numMin;
	private StatusStrip status;
	private ToolStripProgressBar toolStripProgress;
	private ToolStripStatusLabel toolStripLabelCancel;
	private ToolStripStatusLabel toolStripLabelBegin;
	private ToolStripStatusLabel toolStripStatus;

	public UtilityCalibrateForm()
	{
		InitializeComponent();
		if (DesignMode) return;
		// These filters replace the ones InitializeComponent just set, because they are assigned
		// after it.
		this.browserHbu.FileFilter = "Part Worths File (*.hbu)|*.hbu";
		this.browserCal.FileFilter = LegacyCalibFileReader.FileFilter;
	}

	/// <summary>
	/// The report callback may be null; it is skipped then.
	/// </summary>
	public void Initialize(string defaultFolder, Action<string> reportCallback)
	{
		this.browserHbu.DefaultFolder = defaultFolder;
		this.browserCal.DefaultFolder = defaultFolder;
		this._reportCallback = reportCallback;
	}

	private void BrowserHbu_FileNameChanged(string strFileName)
	{
		// A .cal path is suggested only while none is chosen, so a user's pick is never
		// overwritten.
		if (string.IsNullOrEmpty(this.browserCal.FileName) && !string.IsNullOrEmpty(this.browserHbu.FileName) && this.browserHbu.IsValid)
			this.browserCal.FileName = Path.ChangeExtension(this.browserHbu.FileName, LegacyCalibFileReader.FileExtension);
		// Begin is enabled only when both files are named and valid.
		this.toolStripLabelBegin.Enabled = (!string.IsNullOrEmpty(this.browserHbu.FileName) && this.browserHbu.IsValid && !string.IsNullOrEmpty(this.browserCal.FileName) && this.browserCal.IsValid);
	}

	private void BrowserCal_FileNameChanged(string strFileName)
	{
		this.toolStripLabelBegin.Enabled = (!string.IsNullOrEmpty(this.browserHbu.FileName) && this.browserHbu.IsValid && !string.IsNullOrEmpty(this.browserCal.FileName) && this.browserCal.IsValid);
	}

	private void Cancel_Click(object sender, EventArgs e)
	{
		// Before any run the source is null, so the click does nothing.
		this._cancelSource?.Cancel();
	}

	private async void Begin_ClickAsync(object sender, EventArgs e)
	{
		try
		{
			// The output replaces the extension, whatever its case, and keeps the rest of the path as
			// it is: "C:\Data\Project.HBU" becomes "C:\Data\Project_calib.hbu".
			string strHbu = browserHbu.FileName;
			string strOutput = Path.ChangeExtension(strHbu, null) + "_calib.hbu";
			string strCal = this.browserCal.FileName;
			// The browsers stay locked while the run is in progress, so the paths cannot change
			// under it.
			this.browserHbu.Enabled = false;
			this.browserCal.Enabled = false;
			this.toolStripStatus.Visible = true;
			this.toolStripProgress.Visible = true;
			this.toolStripProgress.Style = ProgressBarStyle.Continuous;
			this.toolStripLabelBegin.Visible = false;
			this.toolStripLabelBegin.Enabled = false;
			this.toolStripLabelCancel.Visible = true;
			Cursor.Current = Cursors.WaitCursor;
			// A canceled source cannot be reset, so each run gets a fresh one.
			_cancelSource = new CancellationTokenSource();
			var calib = new CbcUtilityCalibrate();
			// Arguments go in this order: calibration path, .hbu input, output path, scale Min,
			// scale Max, then progress and token.
			OperationResult<string> result = await Task.Run(() => calib.Calibrate(strCal, strHbu, strOutput, this.numMin.Value, this.numMax.Value, true, new Progress<ProgressUpdate>(this.ReportProgress), _cancelSource.Token));
			// A canceled run is turned into OperationCanceledException so the empty catch ends it
			// quietly, with no message box and no report.
			if (result.Status == OperationResultStatus.Canceled)
				throw new OperationCanceledException();
			// A failure becomes an exception whose message the catch below shows in a message box.
			if (result.Status == OperationResultStatus.Failure)
				throw new Exception(result.Message);
			string strResult = result.Model;
			// The success line is joined straight onto the calibrator's text, with no separator
			// added here.
			strResult += $"The file '{strOutput}' has been written successfully.";
			this._reportCallback?.Invoke(strResult);
		}
		catch (OperationCanceledException)
		{
		}
		catch (Exception ex)
		{
			// Any exception from the calibrator or the report callback ends here, so the form
			// stays open for another try.
			MessageBox.Show(ex.Message, "Calibrate Part Worths", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}
		finally
		{
			// This runs on success, cancellation and failure alike, and leaves Begin enabled
			// again.
			this.browserHbu.Enabled = true;
			this.browserCal.Enabled = true;
			this.toolStripStatus.Visible = false;
			this.toolStripProgress.Visible = false;
			this.toolStripLabelBegin.Visible = true;
			this.toolStripLabelBegin.Enabled = true;
			this.toolStripLabelCancel.Visible = false;
			this._cancelSource?.Dispose();
		}
	}

	private void ReportProgress(ProgressUpdate update)
	{
		// The Progress is created inside Task.Run, so it captures no UI context and its callbacks
		// arrive on pool threads. Control updates must be marshalled here.
		this.InvokeIfRequired(() =>
		{
			this.toolStripStatus.Text = update.Status;
			// The bar keeps its default 0–100 range, so update.Value is read as a fraction: 0.37
			// shows as 37.
			this.toolStripProgress.Value = Convert.ToInt32(update.Value * 100.0);
			// An update with Value 0.37 and Status "Reading" is traced as "37:Reading".
			Trace.WriteLine($"{update.Value * 100.0}:{update.Status}");
			// This pumps pending messages so the status strip repaints while the update is
			// handled.
			System.Windows.Forms.Application.DoEvents();
		});
	}

	protected override void Dispose(bool disposing)
	{
		// InitializeComponent never assigns components, so the null check keeps disposal from
		// failing.
		if (disposing && this.components != null)
			this.components.Dispose();
		base.Dispose(disposing);
	}

	/// <summary>
	/// Begin starts disabled, while Cancel and the progress bar start hidden. The FileNameChanged
	/// and Click handlers are wired up near the end.
	/// </summary>
	private void InitializeComponent()
	{
		this.lblDesc1 = new Label();
		this.groupUtilities = new GroupPanel();
		this.browserHbu = new FileBrowser();
		this.lblDesc2 = new Label();
		this.groupCalibrations = new GroupPanel();
		this.numMax = new NumberSetting();
		this.numMin = new NumberSetting();
		this.browserCal = new FileBrowser();
		this.status = new StatusStrip();
		this.toolStripStatus = new ToolStripStatusLabel();
		this.toolStripProgress = new ToolStripProgressBar();
		this.toolStripLabelCancel = new ToolStripStatusLabel();
		this.toolStripLabelBegin = new ToolStripStatusLabel();
		this.groupUtilities.SuspendLayout();
		this.groupCalibrations.SuspendLayout();
		this.status.SuspendLayout();
		this.SuspendLayout();
		this.lblDesc1.Location = new System.Drawing.Point(12, 9);
		this.lblDesc1.Name = "lblDesc1";
		this.lblDesc1.Size = new System.Drawing.Size(570, 31);
		this.lblDesc1.TabIndex = 1;
		this.lblDesc1.Text = "Calibration concepts (in a .cal file) can be used to scale each respondent's part-worths for use with the Purchase Likelihood option of Northwind Analytics conjoint simulators.";
		this.groupUtilities.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		this.groupUtilities.BackColor = SystemColors.Window;
		this.groupUtilities.Controls.Add(this.browserHbu);
		this.groupUtilities.Location = new System.Drawing.Point(12, 74);
		this.groupUtilities.Name = "groupUtilities";
		this.groupUtilities.ShowClose = false;
		this.groupUtilities.Size = new System.Drawing.Size(570, 50);
		this.groupUtilities.TabIndex = 2;
		this.groupUtilities.TabStop = false;
		this.groupUtilities.Text = "Part Worth File";
		this.browserHbu.BrowseButtonText = "Browse...";
		this.browserHbu.BrowseDialogTitle = "Select the part worth file";
		this.browserHbu.DefaultFolder = "";
		this.browserHbu.ErrorColor = System.Drawing.Color.Red;
		this.browserHbu.FileFilter = "HBU Files (*.hbu)|*.hbu";
		this.browserHbu.FileMustExist = true;
		this.browserHbu.FileName = "";
		this.browserHbu.FileNotFoundText = "The file does not exist.";
		this.browserHbu.InvalidCharactersText = "The filename has invalid characters.";
		this.browserHbu.InvalidExtensionText = "The file does not have a correct extension.";
		this.browserHbu.Location = new System.Drawing.Point(3, 23);
		this.browserHbu.Name = "browserHbu";
		this.browserHbu.Size = new System.Drawing.Size(564, 24);
		this.browserHbu.TabIndex = 0;
		this.browserHbu.TextColor = SystemColors.WindowText;
		this.browserHbu.FileNameChanged += new FileOperationHandler(this.BrowserHbu_FileNameChanged);
		this.lblDesc2.Location = new System.Drawing.Point(12, 40);
		this.lblDesc2.Name = "lblDesc2";
		this.lblDesc2.Size = new System.Drawing.Size(570, 31);
		this.lblDesc2.TabIndex = 1;
		this.lblDesc2.Text = "The output file will be appended with '_calib'.  For example, if the part worths file were named 'project.hbu', the output file would be named 'project_calib.hbu'.";
		this.groupCalibrations.BackColor = SystemColors.Window;
		this.groupCalibrations.Controls.Add(this.numMax);
		this.groupCalibrations.Controls.Add(this.numMin);
		this.groupCalibrations.Controls.Add(this.browserCal);
		this.groupCalibrations.Location = new System.Drawing.Point(12, 130);
		this.groupCalibrations.Name = "groupCalibrations";
		this.groupCalibrations.ShowClose = false;
		this.groupCalibrations.Size = new System.Drawing.Size(570, 81);
		this.groupCalibrations.TabIndex = 3;
		this.groupCalibrations.TabStop = false;
		this.groupCalibrations.Text = "Calibration File";
		this.numMax.AllowDecimal = true;
		this.numMax.AllowNegative = true;
		this.numMax.Default = 100.0;
		this.numMax.ErrorColor = System.Drawing.Color.Red;
		this.numMax.Location = new System.Drawing.Point(181, 49);
		this.numMax.Max = 10000.0;
		this.numMax.Min = -10000.0;
		this.numMax.Name = "numMax";
		this.numMax.NumberFieldAlign = NumberSetting.NumberFieldAlignment.Left;
		this.numMax.NumberFieldWidth = 50;
		this.numMax.OutOfRangeText = "This value must be between {0} and {1}.";
		this.numMax.Size = new System.Drawing.Size(94, 20);
		this.numMax.TabIndex = 2;
		this.numMax.Text = "Max";
		this.numMax.TextAlign = ContentAlignment.MiddleRight;
		this.numMax.TextColor = SystemColors.ControlText;
		this.numMax.Value = 100.0;
		this.numMin.AllowDecimal = true;
		this.numMin.AllowNegative = true;
		this.numMin.Default = 0.0;
		this.numMin.ErrorColor = System.Drawing.Color.Red;
		this.numMin.Location = new System.Drawing.Point(3, 49);
		this.numMin.Max = 10000.0;
		this.numMin.Min = -10000.0;
		this.numMin.Name = "numMin";
		this.numMin.NumberFieldAlign = NumberSetting.NumberFieldAlignment.Left;
		this.numMin.NumberFieldWidth = 50;
		this.numMin.OutOfRangeText = "This value must be between {0} and {1}.";
		this.numMin.Size = new System.Drawing.Size(172, 20);
		this.numMin.TabIndex = 1;
		this.numMin.Text = "Response scale: Min";
		this.numMin.TextAlign = ContentAlignment.MiddleRight;
		this.numMin.TextColor = SystemColors.ControlText;
		this.numMin.Value = 0.0;
		this.browserCal.BrowseButtonText = "Browse...";
		this.browserCal.BrowseDialogTitle = "Select the calibration file";
		this.browserCal.DefaultFolder = "";
		this.browserCal.ErrorColor = System.Drawing.Color.Red;
		this.browserCal.FileFilter = "CAL Files (*.cal)|*.cal";
		this.browserCal.FileMustExist = true;
		this.browserCal.FileName = "";
		this.browserCal.FileNotFoundText = "The file does not exist.";
		this.browserCal.InvalidCharactersText = "The filename has invalid characters.";
		this.browserCal.InvalidExtensionText = "The file does not have a correct extension.";
		this.browserCal.Location = new System.Drawing.Point(3, 23);
		this.browserCal.Name = "browserCal";
		this.browserCal.Size = new System.Drawing.Size(564, 24);
		this.browserCal.TabIndex = 0;
		this.browserCal.TextColor = SystemColors.WindowText;
		this.browserCal.FileNameChanged += new FileOperationHandler(this.BrowserCal_FileNameChanged);
		this.status.Items.AddRange(new ToolStripItem[4]
		{
			this.toolStripStatus,
			this.toolStripProgress,
			this.toolStripLabelCancel,
			this.toolStripLabelBegin
		});
		this.status.Location = new System.Drawing.Point(0, 224);
		this.status.Name = "status";
		this.status.Size = new System.Drawing.Size(594, 22);
		this.status.SizingGrip = false;
		this.status.TabIndex = 12;
		this.status.Text = "statusStrip1";
		this.toolStripStatus.BackColor = System.Drawing.Color.Transparent;
		this.toolStripStatus.Name = "toolStripStatus";
		this.toolStripStatus.Size = new System.Drawing.Size(0, 17);
		this.toolStripProgress.AutoSize = false;
		this.toolStripProgress.Name = "toolStripProgress";
		this.toolStripProgress.Size = new System.Drawing.Size(250, 16);
		this.toolStripProgress.Step = 1;
		this.toolStripProgress.Style = ProgressBarStyle.Continuous;
		this.toolStripProgress.Visible = false;
		this.toolStripLabelCancel.BackColor = System.Drawing.Color.Transparent;
		this.toolStripLabelCancel.IsLink = true;
		this.toolStripLabelCancel.Name = "toolStripLabelCancel";
		this.toolStripLabelCancel.Size = new System.Drawing.Size(148, 17);
		this.toolStripLabelCancel.Spring = true;
		this.toolStripLabelCancel.Text = "Cancel";
		this.toolStripLabelCancel.TextAlign = ContentAlignment.MiddleRight;
		this.toolStripLabelCancel.Visible = false;
		this.toolStripLabelCancel.Click += new EventHandler(this.Cancel_Click);
		this.toolStripLabelBegin.BackColor = System.Drawing.Color.Transparent;
		this.toolStripLabelBegin.Enabled = false;
		this.toolStripLabelBegin.IsLink = true;
		this.toolStripLabelBegin.Name = "toolStripLabelBegin";
		this.toolStripLabelBegin.Size = new System.Drawing.Size(148, 17);
		this.toolStripLabelBegin.Spring = true;
		this.toolStripLabelBegin.Text = "Begin";
		this.toolStripLabelBegin.TextAlign = ContentAlignment.MiddleRight;
		this.toolStripLabelBegin.Click += new EventHandler(this.Begin_ClickAsync);
		this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
		this.AutoScaleMode = AutoScaleMode.Dpi;
		this.BackColor = SystemColors.Window;
		this.ClientSize = new System.Drawing.Size(594, 246);
		this.Controls.Add(this.status);
		this.Controls.Add(this.lblDesc2);
		this.Controls.Add(this.groupCalibrations);
		this.Controls.Add(this.groupUtilities);
		this.Controls.Add(this.lblDesc1);
		this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
		this.Name = "UtilityCalibrateForm";
		this.StartPosition = FormStartPosition.CenterParent;
		this.Text = "Calibrate Part Worths";
		this.groupUtilities.ResumeLayout(false);
		this.groupCalibrations.ResumeLayout(false);
		this.status.ResumeLayout(false);
		this.status.PerformLayout();
		this.ResumeLayout(false);
		this.PerformLayout();
	}
}
