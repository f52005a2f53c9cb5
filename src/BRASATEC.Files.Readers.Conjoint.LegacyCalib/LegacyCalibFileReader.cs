/*
 * Builds a lookup of respondents from a token stream. The constructor reads every record up front,
 * pulling tokens one at a time from TokenFileReader, checking each one and filling
 * LegacyCalibFileRespondentInfo objects that are stored by respondent number. After that the data
 * is reached through Count and the indexer. A malformed token raises an exception naming the
 * reader's current line, and I/O failures are rewrapped with the file name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using BRASATEC.Extensions.Core;
using BRASATEC.Files.Readers.TokenFileReader;

namespace BRASATEC.Files.Readers.Conjoint.LegacyCalib
{
    public class LegacyCalibFileReader
    {
        public static readonly string FileFilter = "Calibration Concept File (*.cal)|*.cal";
        public static readonly string FileExtension = ".cal";
       
        /// <summary>
        /// Keyed by respondent number, so a repeated number in the file replaces the earlier record
        /// and Count is the number of distinct respondents.
        /// </summary>
        private readonly Dictionary<int, LegacyCalibFileRespondentInfo> _respondents = new Dictionary<int, LegacyCalibFileRespondentInfo>();
        
        #region accessors/properties

        public int Count
        {
            get { return _respondents.Count; }
        }

        /// <summary>
        /// Returns null rather than throwing when the respondent number was not in the file.
        /// </summary>
        public LegacyCalibFileRespondentInfo this[int resp]
        {
            get
            {
                if (_respondents.ContainsKey(resp))
                {
                    return _respondents[resp];
                }

                return null;
            }
        }

        #endregion

        #region constructors/destructors

        /// <summary>
        /// Each record is three integers (respondent, calibration count, attribute count), then for
        /// each calibration one response followed by one integer level per attribute. For example,
        /// the tokens 7 2 3 0.5 1 2 1 1.5 2 1 3 give respondent 7 with responses 0.5 and 1.5 and
        /// levels [1,2,1] and [2,1,3].
        /// </summary>
        public LegacyCalibFileReader(string fileName)
        {
            try
            {
                using (var s = TokenFileReader.TokenFileReader.Open(fileName))
                {
                    var token = s.GetNextToken();
                    // A null or empty token ends the input, and it is tested only here, between
                    // records.
                    while (!string.IsNullOrEmpty(token))
                    {
                        if (!token.IsInteger())
                        {
                            throw new Exception(string.Format("Error on line {0}: Respondent number is not an integer", s.Line));
                        }
                        var info = new LegacyCalibFileRespondentInfo() { RespNum = Convert.ToInt32(token) };
                        
                        token = s.GetNextToken();
                        if (!token.IsInteger())
                        {
                            throw new Exception(string.Format("Error on line {0}: Number of calibrations is not an integer", s.Line));
                        }
                        var numCalibs = Convert.ToInt32(token);
                        info.CalibrationInfo = new LegacyCalibFileCalibrationInfo[numCalibs];
                        
                        token = s.GetNextToken();
                        if (!token.IsInteger())
                        {
                            throw new Exception(string.Format("Error on line {0}: Number of attributes is not an integer", s.Line));
                        }
                        var numAtts = Convert.ToInt32(token);

                        // The header's attribute count sizes every Levels array, so all
                        // calibrations of one respondent have the same length.
                        for (var c = 0; c < numCalibs; c++)
                        {
                            info.CalibrationInfo[c] = new LegacyCalibFileCalibrationInfo() { Levels = new int[numAtts] };

                            token = s.GetNextToken();
                            // The response is parsed with the invariant culture, so a decimal
                            // point is expected whatever the machine's locale.
                            if (!token.IsNumber(CultureInfo.InvariantCulture, false))
                            {
                                throw new Exception(string.Format("Error on line {0}: Response is not a number", s.Line));
                            }
                            info.CalibrationInfo[c].Response = Convert.ToDouble(token, CultureInfo.InvariantCulture);

                            for (var a = 0; a < numAtts; a++)
                            {
                                token = s.GetNextToken();
                                if (!token.IsInteger())
                                {
                                    throw new Exception(string.Format("Error on line {0}: Attribute level is not an integer", s.Line));
                                }
                                info.CalibrationInfo[c].Levels[a] = Convert.ToInt32(token);
                            }
                        }

                        _respondents[info.RespNum] = info;

                        // Reads ahead to the next record's first token, which the loop condition
                        // tests.
                        token = s.GetNextToken();
                    }
                }
            }
            catch (IOException e)
            {
                // Only an IOException is rewrapped; the format exceptions thrown above pass out
                // unchanged.
                throw new IOException("The file '" + fileName + "' could not be opened.  It may be open in another application.", e);
            }
        }

        #endregion
    }
}
