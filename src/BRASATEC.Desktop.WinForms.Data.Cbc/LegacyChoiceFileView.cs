/*
 * Lays out a picker for a legacy choice file, a checked list of companion files and a rename
 * option. It keeps the list's check marks in step with the IsSelected flags of the info objects it
 * was given. ImportFiles adds one item per info in array order, so a list index and an array index
 * name the same info. The ItemCheck handler uses that match to write each click back into the info
 * and to hold required files checked.
 */
using System.Linq;
using System.Windows.Forms;
using BRASATEC.Desktop.Data.Cbc;
using BRASATEC.Desktop.WinForms.Core;

namespace BRASATEC.Desktop.WinForms.Data.Cbc
{
    /// <summary>
    /// Picks a legacy choice file (.cho or .chs) and which of the companion files found beside it
    /// to import with it.
    /// </summary>
    public class LegacyChoiceFileView : ChoiceFileView
    {
        private readonly FileBrowser _browserDataFile;
        private readonly CheckedListBox _lstImportFiles;
        private readonly CheckBox _chkRenameImportFiles;
        /// <summary>
        /// Starts empty rather than null, so the ItemCheck handler can index it before ImportFiles
        /// is ever set.
        /// </summary>
        private DataFileInfo.LegacyChoiceAdditionalImportFileInfo[] _importFiles = new DataFileInfo.LegacyChoiceAdditionalImportFileInfo[0];

        public LegacyChoiceFileView()
        {
            _browserDataFile = AddFileBrowser("Choice data file (.cho or .chs)", "CBC choice files (*.cho;*.chs)|*.cho;*.chs");
            AddCaption("Files to import with it (found beside the choice file)");
            _lstImportFiles = AddRow(new CheckedListBox { CheckOnClick = true, IntegralHeight = false }, true);
            _chkRenameImportFiles = AddRow(new CheckBox { Text = "Rename the imported files, keeping them as a backup", AutoSize = true });
            _lstImportFiles.ItemCheck += ImportFiles_ItemCheck;
        }

        public string DataFile => _browserDataFile.FileName;

        public bool IsValidDataFile => _browserDataFile.IsValid;

        public bool RenameImportFiles
        {
            get { return _chkRenameImportFiles.Checked; }
            set { _chkRenameImportFiles.Checked = value; }
        }

        /// <summary>
        /// The companion files, each checked while it is selected; a required file stays checked.
        /// </summary>
        public DataFileInfo.LegacyChoiceAdditionalImportFileInfo[] ImportFiles
        {
            get { return _importFiles; }
            set
            {
                // A null array is kept as an empty one, which just clears the list.
                _importFiles = value ?? new DataFileInfo.LegacyChoiceAdditionalImportFileInfo[0];
                _lstImportFiles.Items.Clear();
                foreach (var info in _importFiles)
                {
                    // SetItemChecked raises ItemCheck after _importFiles already holds the new
                    // array, so the handler runs for each item here too. A required info passed in
                    // unselected comes out checked and selected.
                    _lstImportFiles.SetItemChecked(_lstImportFiles.Items.Add(info.FileName), info.IsSelected);
                }
            }
        }

        private void ImportFiles_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // Gives null for an index past the array, and a click on such an item is left as it
            // is.
            var info = _importFiles.ElementAtOrDefault(e.Index);
            if (info == null)
            {
                return;
            }
            if (info.IsRequired)
            {
                // Overriding NewValue turns a click that would uncheck a required file back into a
                // check, so its box never clears.
                e.NewValue = CheckState.Checked;
            }
            // This runs after the override, so the flag follows the state the box really takes.
            info.IsSelected = e.NewValue == CheckState.Checked;
        }
    }
}
