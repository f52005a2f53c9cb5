namespace BRASATEC.Desktop.Data.Cbc
{
    /// <summary>
    /// The kinds of data file a CBC project is created from.
    /// </summary>
    public class DataFileInfo
    {
        public enum DataFileTypes
        {
            LegacyChoice,
            SingleCSV,
            DualCSV,
        }

        /// <summary>
        /// A companion file found beside a legacy choice file, which the user may import with it.
        /// </summary>
        public class LegacyChoiceAdditionalImportFileInfo
        {
            public LegacyChoiceAdditionalImportFileInfo(string fileName, bool isRequired, bool isSelected)
            {
                FileName = fileName;
                IsRequired = isRequired;
                IsSelected = isSelected;
            }

            public string FileName { get; }

            public bool IsRequired { get; }

            public bool IsSelected { get; set; }
        }
    }
}
