using System.Globalization;
using System.Linq;
using BRASATEC.Extensions.Core;

namespace BRASATEC.Files.Readers.Legacy.Csv
{
    /// <summary>
    /// A CSV file of numbers with an optional header row: the first row is the header when any of
    /// its fields is not a number in the culture.
    /// </summary>
    public class NumericCsvFileReader : CsvFileReader
    {
        private string[] _firstRecord;

        public NumericCsvFileReader(string fileName, CultureInfo locale) : base(fileName, false, locale)
        {
            var first = base.ReadRecord();
            if (first != null && first.Any(field => field.Trim().Length > 0 && !field.IsNumber(locale)))
            {
                ColumnLabels = first;
            }
            else
            {
                _firstRecord = first;
            }
        }

        public new string[] ReadRecord()
        {
            if (_firstRecord != null)
            {
                var first = _firstRecord;
                _firstRecord = null;
                return first;
            }
            return base.ReadRecord();
        }
    }
}
