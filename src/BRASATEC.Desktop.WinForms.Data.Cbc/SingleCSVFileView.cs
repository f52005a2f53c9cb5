using BRASATEC.Data.Cbc.Abstractions;
using BRASATEC.Desktop.WinForms.Core;
using System.Windows.Forms;

namespace BRASATEC.Desktop.WinForms.Data.Cbc
{
    /// <summary>
    /// Picks a choice file in one CSV and shows the response type and none option found in it.
    /// </summary>
    public class SingleCSVFileView : ChoiceFileView
    {
        private readonly FileBrowser _browserDataFile;
        private readonly Label _lblFound;
        private CbcChoiceTaskResponseType _responseType;
        private CbcChoiceTaskNoneOption _noneOption;

        public SingleCSVFileView()
        {
            _browserDataFile = AddFileBrowser("Choice data file (.csv): one row per concept", CsvFilter);
            _lblFound = AddCaption("");
            ShowFound();
        }

        /// <summary>
        /// The names of the response types, by their codes.
        /// </summary>
        internal static readonly string[] ResponseTypeNames = { "Choice", "Constant sum", "Best/worst" };

        /// <summary>
        /// The names of the none options, by their codes.
        /// </summary>
        internal static readonly string[] NoneOptionNames = { "No none concept", "A none concept (levels all 0)", "Dual-response none" };

        public string DataFile => _browserDataFile.FileName;

        public bool IsValidDataFile => _browserDataFile.IsValid;

        public CbcChoiceTaskResponseType ResponseType
        {
            set
            {
                _responseType = value;
                ShowFound();
            }
        }

        public CbcChoiceTaskNoneOption NoneOption
        {
            set
            {
                _noneOption = value;
                ShowFound();
            }
        }

        private void ShowFound()
        {
            _lblFound.Text = "Found in the file: " + ResponseTypeNames[(int)_responseType] + "; " + NoneOptionNames[(int)_noneOption];
        }
    }
}
