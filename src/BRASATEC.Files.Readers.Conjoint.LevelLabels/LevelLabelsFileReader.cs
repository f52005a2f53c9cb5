/*
 * Reads a CSV of level labels once, in the constructor, and then answers lookups by attribute and
 * level. Each row holds a one-based attribute number, a one-based level number, a label and an
 * optional numeric value. Both numbers are stored zero-based, and a missing value defaults to the
 * one-based level number. Query reads the two parallel dictionaries that the constructor fills.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using BRASATEC.Files.Readers.Legacy.Csv;

namespace BRASATEC.Files.Readers.Conjoint.LevelLabels
{
    public class LevelLabelsFileReader
    {
        /// <summary>
        /// Keyed by zero-based attribute, then zero-based level; _values always gets an inner
        /// dictionary together with _labels, so Query only has to check _labels before indexing
        /// both.
        /// </summary>
        private readonly Dictionary<int, Dictionary<int, string>> _labels =
            new Dictionary<int, Dictionary<int, string>>();

        private readonly Dictionary<int, Dictionary<int, double>> _values =
            new Dictionary<int, Dictionary<int, double>>();

        public LevelLabelsFileReader(string fileName, CultureInfo cultureInfo)
        {
            try
            {
                using (var reader = new CsvFileReader(fileName, true, cultureInfo))
                {
                    string[] values;
                    // Reading stops at end of file or at the first empty record.
                    while ((values = reader.ReadRecord()) != null && values.Length > 0)
                    {
                        if (values.Length != 3 && values.Length != 4)
                        {
                            // This check sits outside the inner try, so it reaches the caller with
                            // its own message instead of the generic row error.
                            throw new Exception(String.Format(
                                "There are {0} columns on row {1}, however there should be 3 (for level labels) or 4 (for level labels and values).  Something may be wrong with the file.",
                                values.Length, reader.Line));
                        }

                        try
                        {
                            // A row "2,3,Red" is stored under attribute 1, level 2, with value 3
                            // from the default branch below.
                            int att = Convert.ToInt32(values[0]) - 1;
                            int lev = Convert.ToInt32(values[1]) - 1;

                            //Init the dictionaries
                            if (!_labels.ContainsKey(att))
                            {
                                _labels[att] = new Dictionary<int, string>();
                                _values[att] = new Dictionary<int, double>();
                            }

                            string label = values[2];
                            // Strips one pair of enclosing quotes and then turns doubled quotes
                            // into single ones, so "a ""b""" becomes a "b".
                            if (label.StartsWith("\"") && label.EndsWith("\""))
                            {
                                label = label.Remove(0, 1);
                                label = label.Remove(label.Length - 1, 1);
                            }
                            label = label.Replace("\"\"", "\"");

                            // A repeated attribute and level pair overwrites the earlier row.
                            _labels[att][lev] = label;

                            if (values.Length == 4)
                            {
                                _values[att][lev] = Convert.ToDouble(values[3], cultureInfo);
                            }
                            else
                            {
                                _values[att][lev] = lev + 1;
                            }
                        }
                        catch
                        {
                            // Any failure while parsing the row, such as a non-numeric attribute,
                            // level or value, ends up here with only the row number.
                            throw new Exception(String.Format(
                                "There was an error reading row {0}.  Please make sure the file is formatted correctly.",
                                reader.Line));
                        }
                    }
                }
            }
            catch (IOException ex)
            {
                // Only I/O failures are rewrapped here; format errors pass through unchanged.
                throw new IOException(
                    "The file '" + fileName + "' could not be opened.  It may be open in another application.", ex);
            }
        }

        /// <summary>
        /// att and lev are zero-based, one less than the file's numbers; a miss returns false with
        /// a null label and a value of 0.
        /// </summary>
        public bool Query(int att, int lev, out string levelLabel, out double levelValue)
        {
            levelLabel = null;
            levelValue = 0;
            if (!_labels.ContainsKey(att))
            {
                return false;
            }
            if (!_labels[att].ContainsKey(lev))
            {
                return false;
            }
            levelLabel = _labels[att][lev];
            levelValue = _values[att][lev];
            return true;
        }
    }
}
