using System;
using System.Globalization;
using System.IO;
using System.Linq;
using CsvHelper;
using CsvHelper.Configuration;

namespace BRASATEC.Files.Readers.Legacy.Csv
{
    /// <summary>
    /// Reads the records of a CSV file whose delimiter is the culture's list separator. Blank lines
    /// are skipped.
    /// </summary>
    public class CsvFileReader : IDisposable
    {
        private CsvParser _parser;

        /// <summary>
        /// The header row when the file has labels, else null.
        /// </summary>
        public string[] ColumnLabels { get; protected set; }

        /// <summary>
        /// The 1-based row of the last record read.
        /// </summary>
        public int Line => _parser?.Row ?? 0;

        public CsvFileReader(string fileName, bool hasLabels, CultureInfo locale)
        {
            var configuration = new CsvConfiguration(locale)
            {
                Delimiter = locale.TextInfo.ListSeparator,
                BadDataFound = null,
                MissingFieldFound = null,
                IgnoreBlankLines = true,
            };
            _parser = new CsvParser(new StreamReader(fileName), configuration);
            if (hasLabels)
            {
                ColumnLabels = ReadRecord();
            }
        }

        /// <summary>
        /// The next record, or null at the end of the file.
        /// </summary>
        public string[] ReadRecord()
        {
            while (_parser.Read())
            {
                var record = _parser.Record;
                if (record.Any(field => field.Length > 0))
                {
                    return record;
                }
            }
            return null;
        }

        public void Close()
        {
            _parser?.Dispose();
            _parser = null;
        }

        public void Dispose()
        {
            Close();
        }
    }
}
