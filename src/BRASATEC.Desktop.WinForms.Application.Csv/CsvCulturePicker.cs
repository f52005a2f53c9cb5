/*
 * Lets the user pick a specific culture from a drop-down and shows below it a sample of how CSV
 * data would look in that culture. The constructor fills the list. Each change of selection
 * rebuilds the help text from the chosen culture's list separator and number format.
 * CurrentCulture reads and writes the combo box's selection directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;

namespace BRASATEC.Desktop.WinForms.Application.Csv
{
    using System.Globalization;

    /// <summary>
    /// Summary description for CSVCulturePicker.
    /// </summary>
    public partial class CsvCulturePicker : UserControl
    {
        #region Members

        // the UI portion
        private System.Windows.Forms.ComboBox cbCultures;
        private System.Windows.Forms.Label lblHelp;

        #endregion

        #region Properties

        /// <summary>
        /// Get or set the selected culture.
        /// </summary>
        public CultureInfo CurrentCulture
        {
            get
            {
                // Returns null while nothing is selected, since casting a null item succeeds.
                return (CultureInfo)cbCultures.SelectedItem;
            }
            set
            {
                cbCultures.SelectedItem = value;
            }
        }

        #endregion Properties

        #region Initialization and Shutdown

        /// <summary>
        /// Construct CSVCulturePicker listing all specific cultures.
        /// </summary>
        public CsvCulturePicker()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Only specific cultures are listed, so every choice carries a full regional number
            // format and list separator; neutral cultures are left out.
            cbCultures.Items.AddRange(CultureInfo.GetCultures(CultureTypes.SpecificCultures));
        }

        #endregion

        #region Event Handling

        private void Cultures_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A cleared selection gives index -1, and the help label then keeps its previous text.
            if (this.cbCultures.SelectedIndex != -1)
                this.lblHelp.Text = ExpectedCSVFormat((CultureInfo)cbCultures.SelectedItem);
        }

        #endregion Event Handling

        #region Protected Methods

        /// <summary>
        /// Builds the help text from an intro line and a sample line. The sample line is the
        /// integer 1 followed by three sample doubles, each prefixed by the list separator and a
        /// space, all formatted with the culture, and it ends with the separator and an ellipsis.
        /// For a culture with separator ',' and decimal point '.', the second line is '1, 1.123,
        /// 2.234, 3.345, ...'.
        /// </summary>
        private string ExpectedCSVFormat(CultureInfo culture)
        {
            var strCSV = new StringBuilder();
            strCSV.AppendLine("For this locale, data are written in the following form:");
            double[] sampleValues = { 1.123, 2.234, 3.345 };
            strCSV.AppendFormat(culture, "{0}", 1);
            foreach (double d in sampleValues)
                strCSV.AppendFormat(culture, "{0} {1}", culture.TextInfo.ListSeparator, d);
            strCSV.AppendFormat("{0} ...", culture.TextInfo.ListSeparator);
            return strCSV.ToString();
        }

        #endregion Protected Methods

    }
}
