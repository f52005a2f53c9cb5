/*
 * Combines a wrapping description label with a file browser limited to .csv files, and exposes the
 * browser's file name, default folder, validity and file-name change event as its own. Clicks on
 * the view or on either child reach the same MouseClick handler. The browser is kept 3 pixels
 * below the label, and the view's height follows the browser's bottom, both at construction and
 * whenever the label resizes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using BRASATEC.Desktop.WinForms.Core;

namespace BRASATEC.Desktop.WinForms.Application.Csv
{
    /// <summary>
    /// Summary description for CSVFileView.
    /// </summary>
    public partial class CsvFileView : UserControl
    {
        #region Events

        /// <summary>
        /// Forwards subscriptions to the browser, so handlers are raised by the browser itself.
        /// </summary>
        public event FileOperationHandler FileNameChanged
        {
            add
            {
                browserDataFile.FileNameChanged += value;
            }
            remove
            {
                browserDataFile.FileNameChanged -= value;
            }
        }

        /// <summary>
        /// Hides the base event. Each handler is attached to the view and to both children, so a
        /// click anywhere in the view reaches it, and removal detaches it from all three.
        /// </summary>
        public new event MouseEventHandler MouseClick
        {
            add
            {
                base.MouseClick += value;
                lblDescription.MouseClick += value;
                browserDataFile.MouseClick += value;
            }
            remove
            {
                base.MouseClick -= value;
                lblDescription.MouseClick -= value;
                browserDataFile.MouseClick -= value;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Text is redirected to the description label; the attributes make it appear in the
        /// designer and be saved by it.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get
            {
                return lblDescription.Text;
            }
            set
            {
                lblDescription.Text = value;
            }
        }

        public string DataFile
        {
            get
            {
                return browserDataFile.FileName;
            }
            set
            {
                browserDataFile.FileName = value;
            }
        }

        public string DefaultFolder
        {
            get
            {
                return browserDataFile.DefaultFolder;
            }
            set
            {
                browserDataFile.DefaultFolder = value;
            }
        }

        /// <summary>
        /// Validity is decided by the browser, which the designer sets to require an existing file.
        /// </summary>
        public bool IsValidDataFile
        {
            get
            {
                return browserDataFile.IsValid;
            }
        }

        #endregion

        #region Initialization and Shutdown

        public CsvFileView()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Sets the filter in code, replacing the empty filter set by InitializeComponent.
            browserDataFile.FileFilter = "Comma-separated values (*.csv)|*.csv";
            // Places the browser 3 pixels below the label and sizes the view to end 1 pixel below
            // the browser.
            browserDataFile.Top = lblDescription.Bottom + 3;
            Height = browserDataFile.Bottom + 1;
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// The label wraps, so its height can change with its text or width; the placement and
        /// height are recomputed to keep the browser below it.
        /// </summary>
        private void Description_SizeChanged(object sender, EventArgs e)
        {
            browserDataFile.Top = lblDescription.Bottom + 3;
            Height = browserDataFile.Bottom + 1;
        }

        #endregion

    }
}
