/*
 * Provides a dialog that rewrites a draws file (legacy or Csv) into new ".hbu" and ".csv" utility
 * files beside it, using attribute information from the project or from a chosen utility file.
 * Initialize stores the attribute model, none flag, constraints, report callback and culture, and
 * the Begin handler reads those fields later. Begin builds a draws provider on a worker thread,
 * runs CbcTieDraws on another, and receives progress through ReportProgress, which moves updates
 * onto the UI thread. A cancellation source made for each run connects the Cancel link to the
 * provider, the metadata read and the calculation. The finally block of Begin restores the
 * controls and disposes the provider and the source, and a successful run passes the written file
 * name to the report callback.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Drawing = System.Drawing;
using System.IO;
using System.Diagnostics;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Globalization;

using BRASATEC.Analysis.Cbc.TieDraws;
using BRASATEC.Analysis.Cbc.Constraints;
using BRASATEC.Analysis.Utilities.Abstractions;
using BRASATEC.Analysis.Utilities.Providers.Draws.Csv;
using BRASATEC.Analysis.Utilities.Providers.Individual.Hbu;
using BRASATEC.Analysis.Utilities.Providers.Draws.Dra;

using BRASATEC.Data.Conjoint.Attributes.Abstractions;
using BRASATEC.Desktop.Data.Cbc.ConstraintInfo;

using BRASATEC.Desktop.WinForms.Core;

using BRASATEC.Shared.Progress.Abstractions;
using BRASATEC.Shared.OperationResult;
using BRASATEC.Files.Readers.Conjoint.LegacyDraw;


// Legacy Users
using BRASATEC.Files.Readers.Conjoint.LegacyCalib;

namespace BRASATEC.Desktop.WinForms.Analysis.Cbc
{
    /// <summary>
    /// Dialog that rewrites a draws file into "_tiedraws" utility files, using either the project's
    /// attributes or those of a chosen utility file.
    /// </summary>
    public class TieDrawsForm : Form
    {
        #region Fields

        private CultureInfo _cultureInfo = CultureInfo.InvariantCulture;

        /// <summary>
        /// These four fields keep the values given to Initialize. The Begin handler reads them, and
        /// the utility file branch uses only the constraints and callback, because the file's
        /// metadata supplies the model and none flag.
        /// </summary>
        private IAttributeModel _attributeModel = null;
        private bool _hasNoneOption = false;
        /// <summary>
        /// Its Constraints are read only when the constraints box is checked; otherwise null
        /// constraints go to CbcTieDraws.
        /// </summary>
        private IConstraintInfo _constraintInfo = null;
        private Action<string> _reportCallback = null;

        /// <summary>
        /// Begin assigns a new source at the start of each run and disposes it in its finally
        /// block. Its token goes to the provider, the metadata read and the calculation, and
        /// Cancel_Click signals it.
        /// </summary>
        private CancellationTokenSource _cancelSource = null;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblDescription;
        private GroupPanel groupOptions;
        private FileBrowser browserHbu;
        private GroupPanel groupDraws;
        private FileBrowser browserDra;
        private System.Windows.Forms.CheckBox ckUseConstraints;
        private System.Windows.Forms.StatusStrip status;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgress;
        private System.Windows.Forms.ToolStripStatusLabel toolStripLabelCancel;
        private System.Windows.Forms.TableLayoutPanel table;
        private System.Windows.Forms.RadioButton rdHbu;
        private System.Windows.Forms.RadioButton rdProjectAtts;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatus;
        private System.Windows.Forms.ToolStripStatusLabel toolStripLabelBegin;

        #endregion

        #region Public Methods

        public TieDrawsForm()
        {
            InitializeComponent();
            
            if( this.DesignMode )
            {
                return;
            }

            // Setup the Dra file browser
            browserDra.FileFilter =
                 @"Comma-separated values (*.csv)|*.csv|" +
                 BRASATEC.Files.Readers.Conjoint.LegacyDraw.LegacyUtilityDrawFileReader.FileFilter;

            // Setup the Hbu file browser
            browserHbu.FileFilter = @"Part Worths File (*.hbu)|*.hbu";

            // Check the project attributes radio button to start
            rdProjectAtts.Checked = true;
            // The utility file browser is used only with the utility file option and is enabled by
            // its radio button.
            browserHbu.Enabled = false;
        }

        /// <summary>
        /// This must be called before Begin. The culture is used both to read Csv draws and to
        /// write the new files. Without this call it stays invariant.
        /// </summary>
        public void Initialize( IAttributeModel attributeModel, bool hasNoneOption, IConstraintInfo constraintInfo, Action<string> reportCallback, CultureInfo cultureInfo )
        {
            _attributeModel = attributeModel;
            _hasNoneOption = hasNoneOption;
            _constraintInfo = constraintInfo;
            _reportCallback = reportCallback;
            _cultureInfo = cultureInfo;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Begin is enabled only for a valid draws file, plus a valid utility file when attributes
        /// come from one.
        /// </summary>
        private void Browser_FileNameChanged(string filename)
        {
            // The filename argument is not used. Both browsers are read again each time, which
            // lets the radio handlers call this with null to refresh the Begin link.
            bool isEnabled =
                !string.IsNullOrEmpty( browserDra.FileName ) && browserDra.IsValid;

            if( rdHbu.Checked )
            {
                isEnabled &=
                    !string.IsNullOrEmpty( browserHbu.FileName ) && browserHbu.IsValid;
            }

            toolStripLabelBegin.Enabled = isEnabled;
        }

        /// <summary>
        /// Switching options raises both radio handlers, one for the button being unchecked and one
        /// for the button being checked. Each re-runs the Begin check, because a utility file is
        /// required only with the utility file option.
        /// </summary>
        private void ProjectAtts_CheckedChanged(object sender, EventArgs e)
        {
            browserHbu.Enabled = false;
            Browser_FileNameChanged(null);
        }

        private void Hbu_CheckedChanged(object sender, EventArgs e)
        {
            browserHbu.Enabled = true;
            Browser_FileNameChanged(null);
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            // This is null before the first run, so Cancel does nothing then.
            _cancelSource?.Cancel();
        }

        /// <summary>
        /// This is an async void event handler, so every exception has to be caught here. The
        /// catches below turn cancellation into a silent reset and any other failure into a message
        /// box. The finally block puts the controls back in every case.
        /// </summary>
        private async void Begin_ClickAsync( object sender, EventArgs e )
        {
            IUtilityDrawsProvider drawsProvider = null;

            try
            {
                #region Verify and setup new file names

                string strDra = browserDra.FileName;

                // A failure here happens before the inputs are locked. The message box still
                // shows, and the finally block runs its reset anyway.
                if( !this.browserDra.IsValid )
                {
                    throw new Exception( "The draw file is not valid or does not exist.  Please specify a valid draw file." );
                }

                // The extension match ignores case. Any file without the legacy extension goes to
                // the Csv provider.
                bool isLegacyDrawFile = strDra.EndsWith( LegacyUtilityDrawFileReader.FileExtension, true, CultureInfo.InvariantCulture );

                // Output names come from the draws path without its extension. A trailing "_draws"
                // (any case) is swapped for "_tiedraws", and any other name gets "_tiedraws"
                // appended. So "C:\study\run_draws.csv" gives "C:\study\run_tiedraws.hbu" and
                // ".csv", and "C:\study\run.dra" gives "run_tiedraws.hbu" and ".csv".
                string newFilePath = Path.ChangeExtension( strDra, null );

                if( newFilePath.EndsWith( "_draws", true, CultureInfo.InvariantCulture ) )
                {
                    newFilePath = newFilePath.Substring( 0, newFilePath.Length - "_draws".Length ) + "_tiedraws";
                }
                else
                {
                    newFilePath = newFilePath + "_tiedraws";
                }

                string strNewHbu = Path.ChangeExtension( newFilePath, ".hbu" );
                string strNewCsv = Path.ChangeExtension( newFilePath, ".csv" );

                #endregion

                #region Setup the UI.

                // Disable the inputs
                groupDraws.Enabled = false;
                // Locking both groups keeps the radio choice and the constraints checkbox fixed
                // while the later awaits read them.
                groupOptions.Enabled = false;

                // Make the status line visible
                toolStripStatus.Visible = true;
                toolStripProgress.Visible = true;

                // The Begin link is hidden and disabled before the first await, so a second click
                // cannot start another run while this one is going.
                toolStripLabelBegin.Visible = false;
                toolStripLabelBegin.Enabled = false;

                toolStripLabelCancel.Visible = true;

                // UI shows busy cursor
                Cursor.Current = Cursors.WaitCursor;

                #endregion

                // A fresh source is made for each run so an earlier cancel does not carry over.
                _cancelSource = new CancellationTokenSource();

                // Progress reported
                string newFileName = string.Empty;

                #region Draws File

                #region Setup the LegacyUtilityDrawFileProvider

                // If a legacy draw file, then use the Dra provider, else use the Csv provider

                try
                {
                    toolStripStatus.Text = "Reading draws file, please wait...";
                    // Marquee is used because building the provider reports no percentage.
                    toolStripProgress.Style = ProgressBarStyle.Marquee;

                    // The provider is built off the UI thread because construction reads the file.
                    // It is assigned to the outer variable so the finally block can dispose it.
                    await Task.Run( () =>
                    {
                        // isLegacyDrawFile was set from the extension before the UI was locked.
                        // The lambda writes drawsProvider, which stays null if a constructor
                        // throws.
                        if( isLegacyDrawFile )
                        {
                            drawsProvider = new BRASATEC.Analysis.Utilities.Providers.Draws.Dra.DraFileDrawsUtilitiesProvider( strDra, _cancelSource.Token );
                        }
                        else
                        {
                            drawsProvider = new BRASATEC.Analysis.Utilities.Providers.Draws.Csv.CsvFileDrawsUtilitiesProvider( strDra, _cultureInfo, _cancelSource.Token );
                        }
                    } );
                }
                catch( OperationCanceledException )
                {
                    // Cancellation is rethrown unchanged so the outer handler resets silently
                    // instead of showing it as a read error.
                    throw;
                }
                catch( Exception exc )
                {
                    // Other failures are wrapped with the draws path so the message names the
                    // file. Only the inner message text is carried over.
                    throw new Exception( "Error reading '" + strDra + "': " + exc.Message );
                }
                finally
                {
                    // Return to Continuous so the percentages sent to ReportProgress show on the
                    // bar.
                    toolStripProgress.Style = ProgressBarStyle.Continuous;
                }

                #endregion

                #endregion

                #region Compute new utilties with project attributes or the Hbu file attributes

                // The option is read after the provider await. This is stable only because
                // groupOptions was disabled above.
                if( rdProjectAtts.Checked )
                {
                    #region Using project attributes

                    // Run the Tie Draws Calculations...
                    // Set Use the Constraint restrictions if user selects it
                    CbcTieDraws cbcTieDraws = new CbcTieDraws( _attributeModel, _hasNoneOption, ckUseConstraints.Checked ? _constraintInfo.Constraints : null );

                    OperationResult<string> utilitiesResult =
                        await Task.Run( async () =>
                        {
                            // The Progress object is built inside the worker lambda, where no UI
                            // synchronization context is current, so its callbacks run on pool
                            // threads. ReportProgress therefore moves them to the UI thread
                            // itself.
                            return await cbcTieDraws.RunAsync
                            (
                                drawsProvider: drawsProvider,
                                strNewHBUFile: strNewHbu,
                                strNewCSVFile: strNewCsv,
                                cultureInfo: _cultureInfo,
                                progress: new Progress<ProgressUpdate>( ReportProgress ),
                                cancellationToken: _cancelSource.Token
                            );
                        } );

                    // A cancelled result becomes an exception so the outer handler resets the
                    // dialog without a message.
                    if( utilitiesResult.Status == OperationResultStatus.eCanceled )
                    {
                        throw new OperationCanceledException();
                    }

                    // This test is an exact match against the combined value of both flags, not a
                    // check for either flag alone.
                    if( utilitiesResult.Status == (OperationResultStatus.eError | OperationResultStatus.eErrorMessage) )
                    {
                        throw new Exception( utilitiesResult.Message );
                    }

                    // The result's Model holds the written file name, which is handed to the
                    // report callback.
                    newFileName = utilitiesResult.Model;

                    #endregion
                }
                else
                {
                    #region Using the Hbu file attributes

                    // This is checked only after the draws were read. The finally block still
                    // restores the UI.
                    if( !this.browserHbu.IsValid )
                    {
                        throw new Exception( "The utility file is not valid or does not exist.  Please specify a valid utility file." );
                    }

                    // Read Hbu File as the model...
                    IConjointUtilityProvider utilityProvider = null;

                    try
                    {
                        // Unlike the draws provider, this reader is built on the UI thread, and
                        // its failures are wrapped with the utility file path.
                        utilityProvider = new LegacyUtilityFileDataProvider( browserHbu.FileName );
                    }
                    catch( Exception exc )
                    {
                        throw new Exception( "Error reading '" + browserHbu.FileName + "': " + exc.Message );
                    }

                    // The utility file's metadata supplies the attribute model and none flag in
                    // place of the values given to Initialize.
                    ConjointUtilityProviderMetaData metaData = await utilityProvider.GetConjointMetaDataAsync( _cancelSource.Token );

                    // Run the Tie Draws Calculations...
                    // Set Use the Constraint restrictions if user selects it
                    CbcTieDraws cbcTieDraws =
                        new CbcTieDraws( metaData.Model, metaData.ContainsNoneParameter, ckUseConstraints.Checked ? _constraintInfo.Constraints : null );

                    // This matches the project branch except for the model and none flag. The
                    // positional arguments follow the same order as the named ones there.
                    OperationResult<string> utilitiesResult =
                        await Task.Run( async () =>
                        {
                            return await cbcTieDraws.RunAsync( drawsProvider, strNewHbu, strNewCsv, _cultureInfo, new Progress<ProgressUpdate>( ReportProgress ), _cancelSource.Token );
                        } );

                    // Cancelled and error results are handled as in the project branch, so both
                    // branches leave through the same outer catches.
                    if( utilitiesResult.Status == OperationResultStatus.eCanceled )
                    {
                        throw new OperationCanceledException();
                    }

                    if( utilitiesResult.Status == (OperationResultStatus.eError | OperationResultStatus.eErrorMessage) )
                    {
                        throw new Exception( utilitiesResult.Message );
                    }

                    newFileName = utilitiesResult.Model;

                    #endregion
                }

                #endregion

                #region Wrap up
                // Report to the Main GUI of the results...
                if( _reportCallback != null ) _reportCallback( newFileName );
                #endregion
            }
            catch( OperationCanceledException )
            {
                // Cancelling closes nothing and shows nothing. The finally block still re-enables
                // the inputs.
                return;
            }
            catch( Exception exc )
            {
                // Errors leave the dialog open so the user can pick other files and begin again.
                MessageBox.Show( exc.Message, "Tie Draws", MessageBoxButtons.OK, MessageBoxIcon.Information );
            }
            finally
            {
                #region Reset the UI

                // The inputs unlock on success, error and cancel alike, so the dialog can be used
                // again without reopening it.
                groupDraws.Enabled = true;
                groupOptions.Enabled = true;

                // Make the status line invisible
                toolStripStatus.Visible = false;
                toolStripProgress.Visible = false;

                toolStripLabelBegin.Visible = true;
                // Begin is re-enabled here without re-running the checks in
                // Browser_FileNameChanged.
                toolStripLabelBegin.Enabled = true;

                toolStripLabelCancel.Visible = false;

                // This runs on every outcome, including failure before the provider existed, in
                // which case drawsProvider is null and the test is false.
                if( drawsProvider is IDisposable )
                {
                    ( drawsProvider as IDisposable ).Dispose();
                }

                #endregion

                // The Cancel link was hidden above before the source is disposed. The field keeps
                // the disposed instance until the next run replaces it.
                _cancelSource?.Dispose();
            }
        }

        /// <summary>
        /// This receives each ProgressUpdate from the calculation and shows its status text and
        /// fraction on the status strip.
        /// </summary>
        private void ReportProgress( ProgressUpdate update )
        {
            // Progress can arrive from worker threads, so the controls are touched only on the UI
            // thread.
            this.InvokeIfRequired(
                () => {
                    toolStripStatus.Text = update.Status;
                    // Value is taken as a fraction from 0 to 1, so 0.5 shows as 50. The bar keeps
                    // its default range of 0 to 100, which a value outside that range would
                    // exceed.
                    toolStripProgress.Value = Convert.ToInt32( update.Value * 100 );
                    // This writes the percentage and status to the trace output so progress can be
                    // followed outside the dialog.
                    Trace.WriteLine( string.Format( "{0}:{1}", update.Value * 100, update.Status ) );
                    // DoEvents handles pending window messages so the label and bar repaint before
                    // the update returns.
                    System.Windows.Forms.Application.DoEvents();
                } );
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// The designer container is disposed here. The cancellation source and draws provider are
        /// handled by the Begin run.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Builds the dialog: a table docked to fill holds the description from resources, the
        /// draws group and the options group, and the status strip below carries the status text,
        /// progress bar, Cancel and Begin. Both file browsers raise FileNameChanged into
        /// Browser_FileNameChanged. Begin starts disabled, while Cancel and the progress bar start
        /// hidden, and the Begin handler toggles all of these during a run.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( TieDrawsForm ) );
            this.lblDescription = new System.Windows.Forms.Label();
            this.groupOptions = new GroupPanel();
            this.rdHbu = new System.Windows.Forms.RadioButton();
            this.rdProjectAtts = new System.Windows.Forms.RadioButton();
            this.browserHbu = new FileBrowser();
            this.ckUseConstraints = new System.Windows.Forms.CheckBox();
            this.groupDraws = new GroupPanel();
            this.browserDra = new FileBrowser();
            this.status = new System.Windows.Forms.StatusStrip();
            this.toolStripStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripProgress = new System.Windows.Forms.ToolStripProgressBar();
            this.toolStripLabelCancel = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripLabelBegin = new System.Windows.Forms.ToolStripStatusLabel();
            this.table = new System.Windows.Forms.TableLayoutPanel();
            this.groupOptions.SuspendLayout();
            this.groupDraws.SuspendLayout();
            this.status.SuspendLayout();
            this.table.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblDescription
            // 
            this.lblDescription.AutoSize = true;
            this.lblDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblDescription.Location = new System.Drawing.Point( 13, 10 );
            this.lblDescription.Margin = new System.Windows.Forms.Padding( 3, 0, 3, 10 );
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size( 558, 104 );
            this.lblDescription.TabIndex = 0;
            this.lblDescription.Text = resources.GetString( "lblDescription.Text" );
            // 
            // groupOptions
            // 
            this.groupOptions.BackColor = System.Drawing.SystemColors.Window;
            this.groupOptions.Controls.Add( this.rdHbu );
            this.groupOptions.Controls.Add( this.rdProjectAtts );
            this.groupOptions.Controls.Add( this.browserHbu );
            this.groupOptions.Controls.Add( this.ckUseConstraints );
            this.groupOptions.Location = new System.Drawing.Point( 13, 183 );
            this.groupOptions.Name = "groupOptions";
            this.groupOptions.ShowClose = false;
            this.groupOptions.Size = new System.Drawing.Size( 558, 125 );
            this.groupOptions.TabIndex = 2;
            this.groupOptions.TabStop = false;
            this.groupOptions.Text = "Options";
            // 
            // rdHbu
            // 
            this.rdHbu.AutoSize = true;
            this.rdHbu.Location = new System.Drawing.Point( 3, 46 );
            this.rdHbu.Name = "rdHbu";
            this.rdHbu.Size = new System.Drawing.Size( 220, 17 );
            this.rdHbu.TabIndex = 1;
            this.rdHbu.Text = "Read attribute information from a utility file";
            this.rdHbu.UseVisualStyleBackColor = true;
            this.rdHbu.CheckedChanged += new System.EventHandler( this.Hbu_CheckedChanged );
            // 
            // rdProjectAtts
            // 
            this.rdProjectAtts.AutoSize = true;
            this.rdProjectAtts.Checked = true;
            this.rdProjectAtts.Location = new System.Drawing.Point( 3, 23 );
            this.rdProjectAtts.Name = "rdProjectAtts";
            this.rdProjectAtts.Size = new System.Drawing.Size( 233, 17 );
            this.rdProjectAtts.TabIndex = 0;
            this.rdProjectAtts.TabStop = true;
            this.rdProjectAtts.Text = "Use the attribute information from the project";
            this.rdProjectAtts.UseVisualStyleBackColor = true;
            this.rdProjectAtts.CheckedChanged += new System.EventHandler( this.ProjectAtts_CheckedChanged );
            // 
            // browserHbu
            // 
            this.browserHbu.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.browserHbu.BrowseButtonText = "Browse...";
            this.browserHbu.BrowseDialogTitle = "";
            this.browserHbu.DefaultFolder = "";
            this.browserHbu.ErrorColor = System.Drawing.Color.Red;
            this.browserHbu.FileFilter = "";
            this.browserHbu.FileMustExist = true;
            this.browserHbu.FileName = "";
            this.browserHbu.FileNotFoundText = "The file does not exist.";
            this.browserHbu.InvalidCharactersText = "The filename has invalid characters.";
            this.browserHbu.InvalidExtensionText = "The file does not have a correct extension.";
            this.browserHbu.Location = new System.Drawing.Point( 23, 69 );
            this.browserHbu.Name = "browserHbu";
            this.browserHbu.Size = new System.Drawing.Size( 532, 24 );
            this.browserHbu.TabIndex = 2;
            this.browserHbu.TextColor = System.Drawing.SystemColors.WindowText;
            this.browserHbu.FileNameChanged += new FileOperationHandler( this.Browser_FileNameChanged );
            // 
            // ckUseConstraints
            // 
            this.ckUseConstraints.AutoSize = true;
            this.ckUseConstraints.Checked = true;
            this.ckUseConstraints.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckUseConstraints.Location = new System.Drawing.Point( 3, 103 );
            this.ckUseConstraints.Name = "ckUseConstraints";
            this.ckUseConstraints.Size = new System.Drawing.Size( 211, 17 );
            this.ckUseConstraints.TabIndex = 3;
            this.ckUseConstraints.Text = "Use the constraints found in the project";
            // 
            // groupDraws
            // 
            this.groupDraws.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.groupDraws.BackColor = System.Drawing.SystemColors.Window;
            this.groupDraws.Controls.Add( this.browserDra );
            this.groupDraws.Location = new System.Drawing.Point( 13, 127 );
            this.groupDraws.Name = "groupDraws";
            this.groupDraws.ShowClose = false;
            this.groupDraws.Size = new System.Drawing.Size( 558, 50 );
            this.groupDraws.TabIndex = 1;
            this.groupDraws.TabStop = false;
            this.groupDraws.Text = "Random Draws File (*.csv, *.dra)";
            // 
            // browserDra
            // 
            this.browserDra.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.browserDra.BrowseButtonText = "Browse...";
            this.browserDra.BrowseDialogTitle = "";
            this.browserDra.DefaultFolder = "";
            this.browserDra.ErrorColor = System.Drawing.Color.Red;
            this.browserDra.FileFilter = "";
            this.browserDra.FileMustExist = true;
            this.browserDra.FileName = "";
            this.browserDra.FileNotFoundText = "The file does not exist.";
            this.browserDra.InvalidCharactersText = "The filename has invalid characters.";
            this.browserDra.InvalidExtensionText = "The file does not have a correct extension.";
            this.browserDra.Location = new System.Drawing.Point( 3, 23 );
            this.browserDra.Name = "browserDra";
            this.browserDra.Size = new System.Drawing.Size( 552, 24 );
            this.browserDra.TabIndex = 0;
            this.browserDra.TextColor = System.Drawing.SystemColors.WindowText;
            this.browserDra.FileNameChanged += new FileOperationHandler( this.Browser_FileNameChanged );
            // 
            // status
            // 
            this.status.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatus,
            this.toolStripProgress,
            this.toolStripLabelCancel,
            this.toolStripLabelBegin} );
            this.status.Location = new System.Drawing.Point( 0, 353 );
            this.status.Name = "status";
            this.status.Size = new System.Drawing.Size( 584, 22 );
            this.status.SizingGrip = false;
            this.status.TabIndex = 1;
            this.status.Text = "statusStrip1";
            // 
            // toolStripStatus
            // 
            this.toolStripStatus.Name = "toolStripStatus";
            this.toolStripStatus.Size = new System.Drawing.Size( 0, 17 );
            // 
            // toolStripProgress
            // 
            this.toolStripProgress.AutoSize = false;
            this.toolStripProgress.Name = "toolStripProgress";
            this.toolStripProgress.Size = new System.Drawing.Size( 250, 16 );
            this.toolStripProgress.Step = 1;
            this.toolStripProgress.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.toolStripProgress.Visible = false;
            // 
            // toolStripLabelCancel
            // 
            this.toolStripLabelCancel.BackColor = System.Drawing.Color.Transparent;
            this.toolStripLabelCancel.IsLink = true;
            this.toolStripLabelCancel.Name = "toolStripLabelCancel";
            this.toolStripLabelCancel.Size = new System.Drawing.Size( 284, 17 );
            this.toolStripLabelCancel.Spring = true;
            this.toolStripLabelCancel.Text = "Cancel";
            this.toolStripLabelCancel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolStripLabelCancel.Visible = false;
            this.toolStripLabelCancel.Click += new System.EventHandler( this.Cancel_Click );
            // 
            // toolStripLabelBegin
            // 
            this.toolStripLabelBegin.BackColor = System.Drawing.Color.Transparent;
            this.toolStripLabelBegin.Enabled = false;
            this.toolStripLabelBegin.IsLink = true;
            this.toolStripLabelBegin.Name = "toolStripLabelBegin";
            this.toolStripLabelBegin.Size = new System.Drawing.Size( 569, 17 );
            this.toolStripLabelBegin.Spring = true;
            this.toolStripLabelBegin.Text = "Begin";
            this.toolStripLabelBegin.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolStripLabelBegin.Click += new System.EventHandler( this.Begin_ClickAsync );
            // 
            // table
            // 
            this.table.AutoSize = true;
            this.table.ColumnCount = 1;
            this.table.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
            this.table.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Absolute, 20F ) );
            this.table.Controls.Add( this.lblDescription, 0, 0 );
            this.table.Controls.Add( this.groupOptions, 0, 2 );
            this.table.Controls.Add( this.groupDraws, 0, 1 );
            this.table.Dock = System.Windows.Forms.DockStyle.Fill;
            this.table.Location = new System.Drawing.Point( 0, 0 );
            this.table.Margin = new System.Windows.Forms.Padding( 0 );
            this.table.Name = "table";
            this.table.Padding = new System.Windows.Forms.Padding( 10 );
            this.table.RowCount = 3;
            this.table.RowStyles.Add( new System.Windows.Forms.RowStyle() );
            this.table.RowStyles.Add( new System.Windows.Forms.RowStyle() );
            this.table.RowStyles.Add( new System.Windows.Forms.RowStyle() );
            this.table.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 20F ) );
            this.table.Size = new System.Drawing.Size( 584, 353 );
            this.table.TabIndex = 0;
            // 
            // TieDrawsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 96F, 96F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size( 584, 375 );
            this.Controls.Add( this.table );
            this.Controls.Add( this.status );
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "TieDrawsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Tie Draws";
            this.groupOptions.ResumeLayout( false );
            this.groupOptions.PerformLayout();
            this.groupDraws.ResumeLayout( false );
            this.status.ResumeLayout( false );
            this.status.PerformLayout();
            this.table.ResumeLayout( false );
            this.table.PerformLayout();
            this.ResumeLayout( false );
            this.PerformLayout();
        }

        #endregion
    }
}
