/*
 * Reads a whole draws CSV file in its constructor and passes one UtilityRecord per row to the base
 * class, which groups the records by respondent ID in file order. Every row must have the same
 * number of values as the first row.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using BRASATEC.Analysis.Utilities.Abstractions;
using BRASATEC.Files.Readers.Legacy.Csv;

namespace BRASATEC.Analysis.Utilities.Providers.Draws.Csv
{
    /// <summary>
    /// The draws of a draws CSV file (<c>ID,Draw,Fit,values…</c>, one row per respondent per draw,
    /// README "File formats"), read whole when made, in the given culture.
    /// </summary>
    public class CsvFileDrawsUtilitiesProvider : UtilityDrawsProvider
    {
        public CsvFileDrawsUtilitiesProvider(string fileName, CultureInfo cultureInfo, CancellationToken cancellationToken)
        {
            using (var reader = new NumericCsvFileReader(fileName, cultureInfo))
            {
                // Fixed by the first valid row; every later row is compared with it.
                int? valueCount = null;
                for (var fields = reader.ReadRecord(); fields != null; fields = reader.ReadRecord())
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    // The length check runs first, so a short row never sets the count. Example:
                    // "7,1,0.8,0.2,-0.2" has 5 fields and sets the count to 2.
                    if (fields.Length < 4 || fields.Length - 3 != (valueCount ??= fields.Length - 3))
                    {
                        throw new FormatException($"Line {reader.Line} does not have an ID, a draw number, a fit and as many values as the lines before.");
                    }
                    try
                    {
                        // The draw number in fields[1] is skipped. In the example above, numbers
                        // is [0.8, 0.2, -0.2].
                        var numbers = fields.Skip(2).Select(f => double.Parse(f, NumberStyles.Float, cultureInfo)).ToArray();
                        // The ID is trimmed so that IDs with spaces around them still fall into
                        // the same group. Fit is 0.8 and Utilities is [0.2, -0.2].
                        Add(new UtilityRecord { ID = fields[0].Trim(), Weight = 1, Fit = numbers[0], Utilities = numbers.Skip(1).ToArray() });
                    }
                    catch (FormatException)
                    {
                        // This replaces double.Parse's message with one that gives the line
                        // number.
                        throw new FormatException($"Line {reader.Line} has a fit or value that is not a number.");
                    }
                }
            }
        }
    }
}
