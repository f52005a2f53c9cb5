/*
 * Shows a CSV file in a grid for editing and writes it back when the form closes. LoadFile reads
 * the file twice: the first pass inspects the first record to decide whether it holds column
 * labels and to size the columns, and the second pass fills the rows, turning parsable fields into
 * doubles. SaveFile later uses the path, locale and label flag that LoadFile keeps, so a load must
 * complete before a save. Every grid change sets a dirty flag, which a timer shows in the title
 * and the closing handler uses to ask about saving.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BRASATEC.Diagnostics.Core;
using BRASATEC.Files.Readers.Legacy.Csv;

namespace BRASATEC.Desktop.WinForms.Application.Csv
{
    /// <summary>
    /// Summary description for CSVEditor.
    /// </summary>
    public partial class CsvEditor : Form
    {
        #region Members

        /// <summary>
        /// Path of the last completed load; SaveFile overwrites this file, and the title shows it.
        /// </summary>
        private string _strDataFile = string.Empty;
        /// <summary>
        /// Culture of the last completed load; SaveFile uses its list separator and number format,
        /// so the file reads back the same way.
        /// </summary>
        private CultureInfo _locale = null;
        private readonly Encoding _encoding = Encoding.UTF8;
        /// <summary>
        /// Set by LoadFile when the first record looks like labels; it decides whether SaveFile
        /// writes a header line.
        /// </summary>
        private bool _bContainsLabels = false;
        /// <summary>
        /// Dirty flag, set by every grid change event and cleared at the end of a completed load.
        /// </summary>
        private bool _bNeedsSave = false;

        #endregion

        #region Properties

        /// <summary>
        /// If true then will attempt to parse all values as numeric data.  Column
        /// headers should always be text.
        /// </summary>
        [DefaultValue(true)]
        public bool ParseNumericData { get; set; }

        /// <summary>
        /// If true will allow users to click column headers to sort.
        /// </summary>
        [DefaultValue(false)]
        public bool AllowColumnSort { get; set; }

        #endregion

        #region Initialization and Shutdown

        public CsvEditor()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Set here to match the DefaultValue attributes, which only guide the designer and do
            // not assign the value.
            ParseNumericData = true;
            AllowColumnSort = false;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Loads the specified file but cancels if the task requests.
        /// </summary>
        public bool LoadFile(string strFile, CultureInfo locale, CancellationToken cancellationToken)
        {
            // The timer's Finish is reached only when the whole file was read; a cancelled load
            // returns before it.
            using (var trace = new TraceTimer("Load CSV File", false))
            {
                _bContainsLabels = false;
                // First pass: only the first record is read, with false as the reader's second
                // argument, to inspect it and size the grid.
                using (var reader = new CsvFileReader(strFile, false, locale))
                {
                    string[] strRecord = reader.ReadRecord();
                    if (strRecord != null)
                    {
                        foreach (string str in strRecord)
                        {
                            // very simple and inaccurate rule:  if there 
                            // are labels, then all fields are text. 
                            if (((str.Trim().Length > 0))
                                && !double.TryParse(str, NumberStyles.Number, locale, out _))
                            {
                                _bContainsLabels = true;
                                break;
                            }
                        }
                    }

                    // An empty file gives zero columns. Setting the count raises ColumnAdded,
                    // which marks the editor dirty until the flag is reset at the end.
                    viewData.ColumnCount = (strRecord != null) ? strRecord.Length : 0;

                    if (_bContainsLabels)
                    {
                        // strRecord is not null here, because the flag can only be set after a
                        // record was read. For example, a first record of 'Time' and '2' counts as
                        // labels, because 'Time' does not parse as a number, and gives columns
                        // named 'Time' and '2'.
                        for (int index = 0; index < strRecord.Length; ++index)
                        {
                            viewData.Columns[index].Name = strRecord[index];
                            viewData.Columns[index].SortMode =
                            (AllowColumnSort) ? DataGridViewColumnSortMode.Automatic
                                : DataGridViewColumnSortMode.NotSortable;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < viewData.ColumnCount; i++)
                        {
                            // Without labels, the columns get generated names Variable0, Variable1
                            // and so on; SaveFile writes no header in this case, so these names
                            // never reach the file.
                            viewData.Columns[i].Name = string.Format("Variable{0}", i);
                            viewData.Columns[i].SortMode =
                            (AllowColumnSort ? DataGridViewColumnSortMode.Automatic
                                : DataGridViewColumnSortMode.NotSortable);
                        }
                    }
                }

                // Second pass: the file is reopened with the detected label flag as the reader's
                // second argument, and each record the reader returns becomes a grid row.
                using (var reader = new CsvFileReader(strFile, _bContainsLabels, locale))
                {
                    string[] strRecord = reader.ReadRecord();
                    while (strRecord != null)
                    {
                        var rowValues = new List<object>();
                        for (int i = 0; i < strRecord.Length; i++)
                        {
                            double d;
                            // A field is stored as a double only when numeric parsing is on, the
                            // field is not blank and it parses under the file's locale; anything
                            // else stays as its text.
                            if ((ParseNumericData)
                                && (!string.IsNullOrWhiteSpace(strRecord[i]))
                                && double.TryParse(strRecord[i], NumberStyles.Number, locale, out d))
                            {
                                rowValues.Add(d);
                            }
                            else
                            {
                                rowValues.Add(strRecord[i]);
                            }
                        }
                        // Adding a row raises RowsAdded, which sets the dirty flag again.
                        viewData.Rows.Add(rowValues.ToArray());

                        // Cancellation is checked once per row. On cancel, the rows added so far
                        // stay in the grid, and the path and locale of this load are not recorded.
                        if (cancellationToken.IsCancellationRequested)
                        {
                            return false;
                        }

                        strRecord = reader.ReadRecord();
                    }
                }
                trace.Finish();

                // Recorded only after a full read, so a later save targets this file with this
                // locale.
                _strDataFile = strFile;
                _locale = locale;
                // Cleared last, because building the grid raised the column and row events that
                // set it.
                _bNeedsSave = false;
                return true;
            }
        }

        /// <summary>
        /// Writes the grid back to the loaded file in UTF-8, replacing its contents; it does
        /// nothing while there are no changes.
        /// </summary>
        private void SaveFile()
        {
            if (!_bNeedsSave)
                return;

            using (var fileWriter = new StreamWriter(_strDataFile, false, _encoding))
            {
                // A field holding the separator, a quote or a line break is quoted, with its quotes
                // doubled, so it reads back as one field.
                string Field(object value)
                {
                    // Formatting with the locale writes doubles with the same decimal separator
                    // the load parsed; a null cell gives an empty string.
                    string text = Convert.ToString(value, _locale);
                    // For example, the text a"b is written as "a""b", enclosed in quotes.
                    return (text.Contains(_locale.TextInfo.ListSeparator) || text.IndexOfAny(new[] { '"', '\r', '\n' }) >= 0)
                        ? "\"" + text.Replace("\"", "\"\"") + "\"" : text;
                }

                // A header line is written only when the load found labels.
                if ((_bContainsLabels) && (viewData.ColumnCount >= 1))
                {
                    fileWriter.Write(Field(viewData.Columns[0].Name));
                    for (int i = 1; i < viewData.ColumnCount; i++)
                        fileWriter.Write("{0}{1}", _locale.TextInfo.ListSeparator, Field(viewData.Columns[i].Name));
                    fileWriter.WriteLine();
                }

                if ((viewData.RowCount >= 1) && (viewData.ColumnCount >= 1))
                {
                    int nRows = viewData.RowCount;
                    // Scans from the last row upward and stops at the first row holding any value
                    // that is neither null nor DBNull, dropping each empty row passed on the way.
                    // For example, 5 rows whose last 2 are empty give nRows = 3, and all-empty
                    // rows give 0, so nothing after the header is written.
                    for (int i = viewData.RowCount - 1; i >= 0; i--)
                    {
                        bool bHasData = false;
                        for (int j = 0; j < viewData.ColumnCount; j++)
                            bHasData |= ((viewData[j, i].Value != System.DBNull.Value)
                                         && (viewData[j, i].Value != null));
                        if (bHasData)
                            break;

                        --nRows;
                    }

                    for (int r = 0; r < nRows; r++)
                    {
                        // Fields are joined with the locale's list separator, with no trailing
                        // separator; empty rows above the last filled row are still written.
                        fileWriter.Write(Field(viewData[0, r].Value));
                        for (int c = 1; c < viewData.ColumnCount; c++)
                            fileWriter.Write("{0}{1}", _locale.TextInfo.ListSeparator, Field(viewData[c, r].Value));
                        fileWriter.WriteLine();
                    }
                }

            }
        }

        #endregion

        #region Form Events

        private void CSVEditor_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Commits any cell edit in progress first, so its CellValueChanged sets the dirty flag
            // before the check below.
            viewData.CommitEdit(DataGridViewDataErrorContexts.Commit);
            if (_bNeedsSave)
            {
                // Yes saves and then closes, No closes without saving, and Cancel keeps the form
                // open.
                DialogResult dlgResult = MessageBox.Show($"The file '{_strDataFile}' has changed.  Would you like to save your changes?",
                    "Save Data File", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (dlgResult == DialogResult.Yes)
                    try
                    {
                        SaveFile();
                    }
                    catch (Exception ex)
                    {
                        // A failed save is reported and the close is cancelled, so the edits stay
                        // in the grid.
                        MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        e.Cancel = true;
                    }
                else if (dlgResult == DialogResult.Cancel)
                    e.Cancel = true;
            }
        }

        /// <summary>
        /// Runs on every tick of the timer that the designer enables, so the title follows the
        /// dirty flag without each change handler updating it; a trailing ' *' marks unsaved
        /// changes.
        /// </summary>
        private void timerUpdate_Tick(object sender, EventArgs e)
        {
            string strTitle = _strDataFile;
            if (_bNeedsSave)
                strTitle += " *";
            Text = strTitle;
        }

        private void viewData_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Each value or structural change in the grid marks the data as needing a save; only a
            // completed LoadFile clears the flag.
            _bNeedsSave = true;
        }
        private void viewData_ColumnAdded(object sender, DataGridViewColumnEventArgs e)
        {
            _bNeedsSave = true;
        }
        private void viewData_ColumnRemoved(object sender, DataGridViewColumnEventArgs e)
        {
            _bNeedsSave = true;
        }
        private void viewData_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            _bNeedsSave = true;
        }
        private void viewData_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            _bNeedsSave = true;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer's container holds the timer, so disposing it also disposes the timer.
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
