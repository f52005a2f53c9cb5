/*
 * Reads a CSV of demographics in which the first column is a respondent ID and every other column
 * is a numeric variable, with an optional first row of labels. Open parses the whole file into a
 * dictionary keyed by ID. GetVariableLabels re-reads only the first row, and
 * BuildDemographicCategories opens the file again to classify each column. Analyze turns a full
 * read into a text summary. Parse failures are reported with the line where they happened, wrapped
 * in a general message.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using BRASATEC.Extensions.Core;
using BRASATEC.Files.Readers.Legacy.Csv;

namespace BRASATEC.Desktop.Legacy.Demographics
{
    public class DemographicFile
    {
        #region Utilities

        /// <summary>
        /// Holds the header fields after the ID column; it stays empty when there is no header, and
        /// VariableLabels then generates names.
        /// </summary>
        private List<string> _lstLabels = new List<string>();

        /// <summary>
        /// Keyed by the first-column text with the default, case-sensitive string comparer, so "R1"
        /// and "r1" are different respondents.
        /// </summary>
        private Dictionary<string, RespondentDemographicInfo> _dicRespondents = new Dictionary<string, RespondentDemographicInfo>();

        public string FileName { get; } = string.Empty;
        public string RespondentColumnLabel { get; } = "Respondent";


        #endregion Utilities

        /// <summary>
        /// Description and pattern pairs separated by '|'; QueryErrors in DemographicData reads
        /// every odd entry as a ';'-separated extension list.
        /// </summary>
        public static string FileFilter => "Comma-separated values (*.csv)|*.csv";

        public bool HasLabels => _lstLabels.Count > 0;

        /// <summary>
        /// Taken from whichever respondent is enumerated first; the constructor makes every row the
        /// same width, so any respondent gives the same count, and an empty file gives 0.
        /// </summary>
        public int NumVariables
        {
            get
            {
                foreach (var respInfo in _dicRespondents.Values)
                    return respInfo.NumVariables;
                return 0;
            }
        }

        public int NumRespondents => _dicRespondents.Count;

        /// <summary>
        /// With no header and three variables, this gives Variable1, Variable2 and Variable3.
        /// </summary>
        public string[] VariableLabels
        {
            get
            {
                if (_lstLabels.Count > 0)
                    return _lstLabels.ToArray();

                var defaultLabels = new string[NumVariables];
                for (var i = 0; i < NumVariables; i++)
                    defaultLabels[i] = string.Format("Variable{0}", i + 1);
                return defaultLabels;
            }
        }

        public IEnumerable<string> RespondentIDs => _dicRespondents.Keys;

        /// <summary>
        /// Gets a RespondentDemographicInfo instance for the specified respondent ID.  If not found, null is returned.
        /// </summary>
        public RespondentDemographicInfo this[string strRespID]
        {
            get
            {
                // A missing ID yields null instead of an exception, but a null ID makes
                // TryGetValue throw ArgumentNullException.
                if (!_dicRespondents.TryGetValue(strRespID, out var rdi))
                    return null;
                else return rdi;
            }
        }

        /// <summary>
        /// The first row fixes the expected column count. When that row is a header, its labels
        /// come from a second, separate opening of the file through GetVariableLabels.
        /// </summary>
        private DemographicFile(string strFile, CultureInfo locale, CancellationToken cancellationToken)
        {
            try
            {
                FileName = strFile;

                using (var crdr = new CsvFileReader(strFile, hasLabels: false, locale: locale))
                {
                    // Counts records from 1, and the header counts as one, so error messages match
                    // the row position in the file.
                    int nLine = 1;
                    string[] astrRow = crdr.ReadRecord();
                    // An empty file has no rows and no respondents.
                    int nCol = astrRow?.Length ?? 0;
                    // A header row is skipped.
                    if (astrRow != null && IsHeaderRow(astrRow, locale))
                    {
                        //Read labels directly
                        _lstLabels = GetVariableLabels(strFile, locale).ToList();
                        nLine++;
                        astrRow = crdr.ReadRecord();
                    }

                    // Cancellation is checked only between rows and ends the loop without an
                    // exception, so the object keeps the respondents read so far.
                    while (astrRow != null && !cancellationToken.IsCancellationRequested)
                    {
                        try
                        {
                            // If the first row has 4 fields and the third has 5, the message reads
                            // "On row 3, 4 columns were expected but 5 were found".
                            if (astrRow.Length != nCol)
                                throw new Exception(string.Format("On row {0}, {1} columns were expected but {2} were found.  Demographic files should be rectangular.", nLine, nCol, astrRow.Length));
                            // Column 0 is the ID, so a row holding only an ID gives an empty
                            // array.
                            double[] adVals = new double[astrRow.Length - 1];

                            // Read and parse doubles. Also accepts culture's number group separator.
                            for (int i = 1; i < astrRow.Length; i++)
                            {

                                // double.Parse with a format provider uses Float and
                                // AllowThousands, the same styles that IsHeaderRow tests, so a
                                // first row it accepts as data also parses here.
                                if (string.IsNullOrWhiteSpace(astrRow[i])) //empty fields are NaN
                                    adVals[i - 1] = double.NaN;
                                else
                                    adVals[i - 1] = double.Parse(astrRow[i], locale);
                            }

                            // Dictionary.Add throws ArgumentException for an ID that is already
                            // present; the first catch below reports that as a duplicate.
                            _dicRespondents.Add(astrRow[0], new RespondentDemographicInfo(strRespID: astrRow[0], adVals));
                            nLine++;
                            astrRow = crdr.ReadRecord();
                        }
                        catch (ArgumentException)
                        {
                            // Exceptions thrown from these catch blocks leave the inner try and
                            // reach the outer general catch, which wraps them a second time.
                            throw new ArgumentException(string.Format("On or near line {0}: There is a duplicate respondent number in the demographic data.", nLine));
                        }
                        catch (FormatException)
                        {
                            throw new Exception(string.Format("On or near line {0}: One or more fields cannot be converted to numbers.", nLine));
                        }
                        catch (Exception ex)
                        {
                            throw new Exception(string.Format("On or near line {0}: {1}", nLine, ex.Message));
                        }
                    }
                }
            }
            catch (IOException ex)
            {
                // An IOException from opening or reading is rethrown with the file name and keeps
                // the original as its inner exception; the sibling catch below does not see it.
                throw new IOException(string.Format("The file '{0}' could not be opened.  It may be open in another application.", FileName), ex);
            }
            catch (Exception ex)
            {
                // Every other failure, including the line-numbered ones above, is rewrapped
                // keeping only its message text and no inner exception.
                throw new Exception(string.Format("An error occurred reading the demographics file.  The file may be corrupted or have non-numeric values (excluding the header row).\n\nMore information: {0}", ex.Message));
            }


        }

        /// <summary>
        /// Open is the only way to create an instance, and it always reads the whole file.
        /// </summary>
        public static DemographicFile Open(string strFile, CultureInfo locale, CancellationToken cancellationToken)
        {
            return new DemographicFile(strFile, locale, cancellationToken);
        }

        /// <summary>
        /// Returns either the summary or the exception message, never throwing. "**Canceled"
        /// appears only when the token is cancelled before opening; a cancel during the read
        /// summarizes the partial data.
        /// </summary>
        public static string Analyze(string strFile, CultureInfo locale, CancellationToken cancellationToken)
        {
            var sb = new StringBuilder();
            try
            {
                if (!cancellationToken.IsCancellationRequested)
                {
                    var df = DemographicFile.Open(strFile, locale, cancellationToken);
                    sb.AppendFormat("Summary of {0}\n", strFile);
                    sb.AppendFormat("   Number of cases: {0}\n", df.NumRespondents);
                    sb.AppendFormat("   Number of variables per case: {0}\n", df.NumVariables);
                    // HasLabels is true only when the first row was detected as a header.
                    if (df.HasLabels)
                    {
                        sb.AppendFormat("   The file contains these variable labels:\n");
                        foreach (string s in df.VariableLabels)
                            sb.AppendFormat("      {0}\n", s);
                    }
                    else
                        sb.AppendFormat("   The file does not contain labels.  Default labels will be used.\n");
                }
                else
                    sb.Append("**Canceled");

            }
            catch (Exception ex)
            {
                return ex.Message;
            }

            return sb.ToString();
        }

        /// <summary>
        /// The first row is a header when any non-blank value field in it is not a number in the
        /// file's locale, parsed as the data rows are. IDs may be text.
        /// </summary>
        private static bool IsHeaderRow(string[] row, CultureInfo locale) =>
            row.Skip(1).Any(t => !string.IsNullOrWhiteSpace(t) && !double.TryParse(t, NumberStyles.Float | NumberStyles.AllowThousands, locale, out _));

        /// <summary>
        /// Opens the file on its own and reads only the first row; an empty file gives an empty
        /// array. "ID,Age,Income" gives Age and Income, while "17,34,1,2" gives Variable1 to
        /// Variable3.
        /// </summary>
        public static string[] GetVariableLabels(string strFile, CultureInfo locale)
        {
            string[] astrFirstRow;
            using (var crdr = new CsvFileReader(strFile, hasLabels: false, locale: locale))
            {
                astrFirstRow = crdr.ReadRecord();
                bool bFoundLabels = astrFirstRow != null && IsHeaderRow(astrFirstRow, locale);
                if (astrFirstRow == null)
                    return new string[0];
                // A first row with only an ID column gives a zero-length array.
                var astrLabels = new string[astrFirstRow.Length - 1];
                if (bFoundLabels)
                {
                    for (int i = 1; i < astrFirstRow.Length; i++)
                        astrLabels[i - 1] = astrFirstRow[i];
                }
                else
                {
                    for (int i = 1; i < astrFirstRow.Length; i++)
                        astrLabels[i - 1] = string.Format("Variable{0}", i);
                }

                return astrLabels;
            }
        }

        #region BuildDemographicCategories
        /// <summary>
        /// Returns an array describing demographic variables: nominal is represented by their number of categories, -1 is a continuous variable.
        /// </summary>
        public static int[] BuildDemographicCategories(string strFile, CultureInfo locale)
        {
            // Reads the whole file again. Each column starts at 0 and rises to the largest
            // positive whole value seen; a fractional, zero, negative or NaN value sets it to -1.
            // Values 2, 5 and 3 give 5, while 1 and 2.5 give -1. NaN fails the test because NaN is
            // never equal to itself. With no respondents, every column stays 0.
            try
            {
                DemographicFile df = Open(strFile, locale, CancellationToken.None);
                int[] panCategories = new int[df.NumVariables];
                MatrixExtensions.InitializeZero(panCategories);
                foreach (DemographicFile.RespondentDemographicInfo respInfo in df._dicRespondents.Values)
                {
                    for (int i = 0; i < respInfo.NumVariables; i++)
                    {
                        // Once a column is -1, later rows leave it unchanged, so one non-integer
                        // value makes it continuous for good.
                        if (panCategories[i] >= 0)
                        {
                            // A whole value above Int32.MaxValue makes Convert.ToInt32 throw
                            // OverflowException.
                            if (Math.Floor(respInfo.Variables[i]) == Math.Ceiling(respInfo.Variables[i]) && respInfo.Variables[i] > 0)//is integer
                                panCategories[i] = Math.Max(panCategories[i], Convert.ToInt32(respInfo.Variables[i]));
                            else
                                panCategories[i] = -1;
                        }
                    }
                }
                return panCategories;
            }
            catch
            {
                throw;
            }
        }
        #endregion BuildDemographicCategories

        /// <summary>
        /// Holds one respondent's ID and parsed values. The array is stored and returned as given,
        /// so a caller that changes the demographics from GetRespondent changes the loaded data.
        /// </summary>
        public class RespondentDemographicInfo
        {
            public string RespondentID { get; private set; }
            public double[] Variables { get; private set; }
            /// <summary>
            /// Gives 0 when no array is set.
            /// </summary>
            public int NumVariables => Variables != null ? Variables.Length : 0;

            internal RespondentDemographicInfo(string strRespID, double[] adVars)
            {
                RespondentID = strRespID;
                Variables = adVars;
            }
        }
    }
}
