using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BRASATEC.Data.Cbc.Abstractions;
using BRASATEC.Files.Readers.Legacy.Csv;

namespace BRASATEC.Files.Readers.Cbc.SingleCsv
{
    /// <summary>
    /// A choice file in one CSV: an optional header row, then one row per concept of
    /// respondent ID, task, concept, one level per attribute and the response (1 for the chosen
    /// concept, -1 for the worst pick of a best/worst task, the allocation of a constant-sum task).
    /// A none concept is a row whose levels are all 0. The quick checks read the first respondent
    /// only, and give the defaults for a missing or bad file instead of throwing.
    /// </summary>
    public static class CsvChoiceFile
    {
        public static CbcChoiceTaskResponseType GetResponseType(string file, CultureInfo locale)
        {
            var rows = ReadFirstRespondent(file, locale);
            if (rows.Any(row => row[row.Length - 1] == -1))
            {
                return CbcChoiceTaskResponseType.BestWorst;
            }
            // Anything but one 1 among 0s in a task is an allocation.
            var constantSum = rows.GroupBy(row => row[1]).Any(task =>
                task.Any(row => row[row.Length - 1] != 0 && row[row.Length - 1] != 1)
                || task.Count(row => row[row.Length - 1] == 1) > 1);
            return constantSum ? CbcChoiceTaskResponseType.ConstantSum : CbcChoiceTaskResponseType.Choice;
        }

        public static CbcChoiceTaskNoneOption GetQuickNoneOption(string file, CultureInfo locale)
        {
            var rows = ReadFirstRespondent(file, locale);
            return rows.Any(row => row.Skip(3).Take(row.Length - 4).All(level => level == 0))
                ? CbcChoiceTaskNoneOption.Present
                : CbcChoiceTaskNoneOption.NotPresent;
        }

        /// <summary>
        /// The numeric rows of the first respondent, or none when any row is short or not a number.
        /// </summary>
        private static List<double[]> ReadFirstRespondent(string file, CultureInfo locale)
        {
            var rows = new List<double[]>();
            try
            {
                using (var reader = new NumericCsvFileReader(file, locale))
                {
                    string[] record;
                    while ((record = reader.ReadRecord()) != null)
                    {
                        var row = record.Select(field => double.Parse(field, NumberStyles.Float, locale)).ToArray();
                        if (row.Length < 5)
                        {
                            return new List<double[]>();
                        }
                        if (rows.Count > 0 && rows[0][0] != row[0])
                        {
                            break;
                        }
                        rows.Add(row);
                    }
                }
            }
            catch (Exception)
            {
                rows.Clear();
            }
            return rows;
        }
    }
}
