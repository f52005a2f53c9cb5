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

        protected ChoiceFileView()
        {
            _table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            Controls.Add(_table);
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
            return AddRow(new FileBrowser { FileFilter = filter, FileMustExist = true, BrowseDialogTitle = caption });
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
