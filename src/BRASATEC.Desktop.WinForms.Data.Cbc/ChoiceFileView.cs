using System.Collections.Generic;
using System.Windows.Forms;
using BRASATEC.Desktop.WinForms.Core;

namespace BRASATEC.Desktop.WinForms.Data.Cbc
{
    /// <summary>
    /// The base of the data file views of the CBC project wizard: captions, file boxes and the
    /// like stacked in one column.
    /// </summary>
    public abstract class ChoiceFileView : UserControl
    {
        protected const string CsvFilter = "Comma-separated values (*.csv)|*.csv";

        private readonly TableLayoutPanel _table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1 };
        private readonly List<FileBrowser> _browsers = new List<FileBrowser>();

        protected ChoiceFileView()
        {
            _table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            Controls.Add(_table);
        }

        /// <summary>
        /// Raised when the name in the view's first file box changes.
        /// </summary>
        public event FileOperationHandler FileNameChanged
        {
            add { _browsers[0].FileNameChanged += value; }
            remove { _browsers[0].FileNameChanged -= value; }
        }

        /// <summary>
        /// The folder every file box of the view browses from.
        /// </summary>
        public string DefaultFolder
        {
            set { _browsers.ForEach(browser => browser.DefaultFolder = value); }
        }

        /// <summary>
        /// Adds a row; a filling row takes the height the others leave.
        /// </summary>
        protected T AddRow<T>(T control, bool fill = false) where T : Control
        {
            control.Dock = DockStyle.Fill;
            _table.RowStyles.Add(fill ? new RowStyle(SizeType.Percent, 100F) : new RowStyle(SizeType.AutoSize));
            _table.Controls.Add(control, 0, _table.RowStyles.Count - 1);
            return control;
        }

        protected Label AddCaption(string text)
        {
            return AddRow(new Label { Text = text, AutoSize = true, Margin = new Padding(3, 8, 3, 0) });
        }

        /// <summary>
        /// A caption and a box for an existing file that the filter allows.
        /// </summary>
        protected FileBrowser AddFileBrowser(string caption, string filter)
        {
            AddCaption(caption);
            var browser = AddRow(new FileBrowser { FileFilter = filter, FileMustExist = true, BrowseDialogTitle = caption });
            _browsers.Add(browser);
            return browser;
        }

        /// <summary>
        /// A drop-down list whose item index is the file code of the chosen value.
        /// </summary>
        protected ComboBox AddCodeList(string caption, params string[] items)
        {
            AddCaption(caption);
            var combo = AddRow(new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
            combo.Items.AddRange(items);
            combo.SelectedIndex = 0;
            return combo;
        }
    }
}
