using BRASATEC.Data.Cbc.Abstractions;
using BRASATEC.Extensions.Core;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace BRASATEC.Files.Writers.Cbc.LegacyCho
{
    /// <summary>
    /// Writes a choice file, which consists of a line for each respondent, each line
    /// containing demographics, a task count for that respondent, and then task data.
    /// </summary>
    public class LegacyChoiceFileWriter : IDisposable
    {
        /// <summary>
        /// We use this to write out numbers with the expected number of digits after the decimal.
        /// </summary>
        private readonly CultureInfo _locale = CultureInfo.CreateSpecificCulture("en-US");
        /// <summary>
        /// Set to null by Close; further writes after closing will fail.
        /// </summary>
        private StreamWriter _writer;
        private bool _constantSum;
        private int _numAttributes;
        private CbcChoiceTaskNoneOption _noneoption;

        /// <summary>
        /// The standard filter for choice files used in .NET Open File Dialogs.
        /// </summary>
        public static readonly String FileFilter = "Choice Data (*.cho;*.chs)|*.cho;*.chs";

        public static readonly String ChoFileFilter = "Choice Data (*.cho)|*.cho";
        public static readonly String ChoFileExtension = ".cho";
        public static readonly String ChsFileExtension = ".chs";

        /// <summary>
        /// Opens the specified file for output.
        /// </summary>
        /// <param name="fileName">The name of the file to create.</param>
        /// <param name="none">Behavior for the "none" option.</param>
        public LegacyChoiceFileWriter(string fileName, CbcChoiceTaskNoneOption none)
        {
            // ASCII encoding is used, so any character outside it is written as a replacement
            // character.
            _writer = new StreamWriter(fileName, false, Encoding.ASCII);
            // The extension alone selects the allocation layout, ignoring case; any other
            // extension gets the plain choice layout.
            _constantSum = fileName.EndsWith(".chs", true, null);
            _noneoption = none;
        }

        /// <summary>
        /// Appends a respondent to the choice file.
        /// </summary>
        /// <param name="resp">The respondent to add to the file.</param>
        public void AddRespondent(CbcRespondent resp)
        {
            if (resp.TaskCount > 0)
            {
                // A count of zero means no respondent with tasks has been seen yet; respondents
                // with no tasks neither set nor check the count.
                if (_numAttributes == 0)
                {
                    // This is the first respondent we've added. Set the attribute count.
                    _numAttributes = resp.Tasks[0].NumAttributes;
                }
                else
                {
                    // If we've already set the attribute count make sure this respondent
                    // matches it.
                    if (resp.Tasks[0].NumAttributes != _numAttributes)
                    {
                        // Every respondent in one file must share the attribute count written in
                        // each header line, because it is fixed by the first respondent that has
                        // tasks.
                        throw new Exception(string.Format("The number of attributes {0} for respondent {1} does not match the previous respondents.", resp.Tasks[0].NumAttributes, resp.ID));
                    }
                }
            }

            int noneflag = 0;
            switch (_noneoption)
            {
                case CbcChoiceTaskNoneOption.Include:
                    noneflag = 1;
                    break;

                case CbcChoiceTaskNoneOption.Dual:
                    noneflag = 2;
                    if (_constantSum)
                    {
                        // Dual-response none is rejected for allocation files, and the check runs
                        // for every respondent, before any of that respondent's lines are written.
                        throw new Exception("A .chs file is not compatible with dual-response none.");
                    }

                    break;
            }

            // Header fields are ID, demographic count, attribute count, task count and none flag
            // (0 none, 1 include, 2 dual).
            _writer.WriteLine("{0} {1} {2} {3} {4}", resp.ID, resp.DemographicCount, _numAttributes, resp.TaskCount, noneflag);
            if (resp.DemographicCount > 0)
            {
                _writer.WriteLine(String.Join(" ", resp.Demographics.Select(x => x.ToString(_locale))));
            }

            if (_constantSum)
            {
                // Write out in legacy .chs format.
                for (int t = 0; t < resp.TaskCount; t++)
                {
                    _writer.WriteLine("{0}", resp.Tasks[t].NumConcepts);
                    for (int c = 0; c < resp.Tasks[t].NumConcepts; c++)
                    {
                        _writer.Write(String.Join(" ", resp.Tasks[t][c].Select(x => x.ToString(_locale))));
                        // Each allocation row ends with that concept's response value, so
                        // Responses must have at least as many entries as there are concepts.
                        _writer.WriteLine(" {0}", resp.Tasks[t].Responses[c].ToString(_locale));
                    }
                }
            }
            else
            {
                // Write out in legacy .cho format.
                for (int t = 0; t < resp.TaskCount; t++)
                {
                    int nAlt = resp.Tasks[t].NumConcepts;
                    if (_noneoption == CbcChoiceTaskNoneOption.Include)
                    {
                        // With the none option included, the none concept is not written as a row,
                        // so the count excludes it; e.g. 4 concepts with none gives "3 1".
                        nAlt--;
                    }

                    _writer.WriteLine("{0} 1", nAlt);
                    for (int c = 0; c < resp.Tasks[t].NumConcepts; c++)
                    {
                        // The none concept is skipped only when the option is Include; with Dual
                        // or other options every concept is written.
                        if (_noneoption != CbcChoiceTaskNoneOption.Include || c != resp.Tasks[t].NoneConceptIndex)
                        {
                            _writer.WriteLine(String.Join(" ", resp.Tasks[t][c].Select(x => x.ToString(_locale))));
                        }
                    }

                    // Responses are searched for the first entry equal to 1, and the 1-based
                    // position is written; a task with no such entry writes 0. In a task with an
                    // included none concept, this position counts all concepts, so it may differ
                    // from the row order printed above.
                    _writer.Write("{0} {1}", resp.Tasks[t].Responses.IndexOf(d => d == 1) + 1, resp.Tasks[t].ResponseTime);

                    if (_noneoption == CbcChoiceTaskNoneOption.Dual)
                    {
                        // A choice outside the three listed values writes no dual fields, so that
                        // line ends up shorter than the others.
                        switch (resp.Tasks[t].DualResponseChoice)
                        {
                            case CbcDualNoneResponse.NotMyFirstChoice:
                                _writer.Write(" 0 {0}", resp.Tasks[t].DualResponseTime);
                                break;

                            case CbcDualNoneResponse.TieWithMyFirstChoice:
                                _writer.Write(" 1 {0}", resp.Tasks[t].DualResponseTime);
                                break;

                            case CbcDualNoneResponse.ProhibitedChoice:
                                _writer.Write(" 2 {0}", resp.Tasks[t].DualResponseTime);
                                break;
                        }
                    }

                    _writer.WriteLine();
                }
            }
        }

        /// <summary>
        /// Closes the underlying file (if open).
        /// </summary>
        public void Close()
        {
            if (_writer != null)
            {
                _writer.Close();
                _writer = null;
            }
        }

        /// <summary>
        /// This implemented for the <see cref="IDisposable"/> interface. Any open file will be closed.
        /// Since closing multiple times is idempotent this is safe.
        /// </summary>
        public void Dispose()
        {
            this.Close();
        }
    }
}
