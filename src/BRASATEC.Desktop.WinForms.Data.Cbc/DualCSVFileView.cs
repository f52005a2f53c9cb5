/*
 * Builds a panel with two CSV file pickers and two code lists. It exposes the chosen paths,
 * whether each path is valid, and the selected response type and none option as enum values. Each
 * enum code is read and written as a list position, so the order of the name arrays taken from
 * SingleCSVFileView has to follow the enum codes.
 */
using BRASATEC.Data.Cbc.Abstractions;
using BRASATEC.Desktop.WinForms.Core;
using System.Windows.Forms;

namespace BRASATEC.Desktop.WinForms.Data.Cbc
{
    /// <summary>
    /// Picks the design CSV and the response CSV of a choice study, with its response type and
    /// none option.
    /// </summary>
    public class DualCSVFileView : ChoiceFileView
    {
        private readonly FileBrowser _browserDesignFile;
        private readonly FileBrowser _browserResponseFile;
        private readonly ComboBox _cbResponseType;
        private readonly ComboBox _cbNoneOption;

        public DualCSVFileView()
        {
            _browserDesignFile = AddFileBrowser("Design file (.csv): version, task, concept, the levels", CsvFilter);
            _browserResponseFile = AddFileBrowser("Response file (.csv)", CsvFilter);
            // Both lists use SingleCSVFileView's name arrays, so this view and the single-file
            // view show the same name for the same code.
            _cbResponseType = AddCodeList("Responses", SingleCSVFileView.ResponseTypeNames);
            _cbNoneOption = AddCodeList("None option", SingleCSVFileView.NoneOptionNames);
        }

        public string DesignFile => _browserDesignFile.FileName;

        public string ResponseFile => _browserResponseFile.FileName;

        public bool IsValidDesignFile => _browserDesignFile.IsValid;

        public bool IsValidResponseFile => _browserResponseFile.IsValid;

        public CbcChoiceTaskResponseType ResponseType
        {
            // The list position is the code: "Constant sum" at index 1 reads as code 1. With
            // nothing selected, the index -1 is cast unchanged.
            get { return (CbcChoiceTaskResponseType)_cbResponseType.SelectedIndex; }
            // Setting a code selects the item at that position, so a code past the end of the
            // names makes the ComboBox throw.
            set { _cbResponseType.SelectedIndex = (int)value; }
        }

        public CbcChoiceTaskNoneOption NoneOption
        {
            get { return (CbcChoiceTaskNoneOption)_cbNoneOption.SelectedIndex; }
            set { _cbNoneOption.SelectedIndex = (int)value; }
        }
    }
}
