/*
 * Parses an .hbu file in two phases. The constructor reads the line-based header (counts,
 * attributes with their levels, interactions) into an AttributeModel and works out the value
 * count. ReadNext then reads respondents as a stream of tokens, so line breaks inside a record do
 * not matter. The header must be fully read before any respondent, and the value count comes from
 * the writer's layout, so both classes agree on it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using BRASATEC.Analysis.Utilities.Abstractions;
using BRASATEC.Data.Conjoint.Attributes.Abstractions;
using BRASATEC.Data.Conjoint.Attributes.Core;
using BRASATEC.Extensions.Core;

namespace BRASATEC.Analysis.Utilities.Providers.Individual.Hbu
{
    /// <summary>
    /// Reads a part-worths file (.hbu, README "File formats"): the attribute structure when opened,
    /// then one respondent at a time.
    /// </summary>
    public class LegacyUtilityFileReader : IDisposable
    {
        /// <summary>
        /// Owned by this reader; it is disposed in Dispose, or in the constructor when the header
        /// fails.
        /// </summary>
        private readonly StreamReader _reader;
        /// <summary>
        /// Holds the tokens of the current line that ReadNext has not used yet.
        /// </summary>
        private readonly Queue<string> _tokens = new Queue<string>();
        /// <summary>
        /// Counts every line read, blank ones included, so error messages can name the last line
        /// read.
        /// </summary>
        private int _line;

        public IAttributeModel Model { get; }

        public bool HasNone { get; }

        /// <summary>
        /// The number of values each respondent has.
        /// </summary>
        public int ValueCount { get; }

        public LegacyUtilityFileReader(string fileName)
        {
            _reader = new StreamReader(fileName);
            try
            {
                // The header has exactly three counts: attributes, none flag and interactions.
                var header = ReadLine(3, 3);
                var attributeCount = ParseCount(header[0]);
                // Any nonzero count marks a trailing none value in each respondent.
                HasNone = ParseCount(header[1]) != 0;
                var interactionCount = ParseCount(header[2]);

                var levelCounts = new int[attributeCount];
                var codings = new AttributeCodingMethod[attributeCount];
                var labels = new string[attributeCount];
                var levelLabels = new string[attributeCount][];
                var levelValues = new double[attributeCount][];
                for (var a = 0; a < attributeCount; a++)
                {
                    // Split into at most three parts, so the label keeps its spaces. For example,
                    // "3 X Brand name" gives "3", "X" and "Brand name".
                    var attribute = ReadLine(2, 3);
                    levelCounts[a] = ParseCount(attribute[0]);
                    // Enum.TryParse also accepts numeric strings, so an integer is rejected here
                    // to require a coding name.
                    if (!Enum.TryParse(attribute[1], true, out codings[a]) || attribute[1].IsInteger())
                    {
                        throw Error($"The coding method {attribute[1]} is not known");
                    }
                    labels[a] = attribute.Length > 2 ? attribute[2] : string.Empty;
                    levelLabels[a] = new string[levelCounts[a]];
                    levelValues[a] = new double[levelCounts[a]];
                    for (var l = 0; l < levelCounts[a]; l++)
                    {
                        // Each level line gives a value, and optionally a label made of the rest
                        // of the line.
                        var level = ReadLine(1, 2);
                        levelValues[a][l] = ParseNumber(level[0]);
                        levelLabels[a][l] = level.Length > 1 ? level[1] : string.Empty;
                    }
                }

                var interactions = new AttributeInteraction[interactionCount];
                for (var i = 0; i < interactionCount; i++)
                {
                    var pair = ReadLine(2, 2).Select(ParseCount).ToArray();
                    // The attribute numbers in the file are 1-based and must name two different
                    // attributes. They become 0-based below.
                    if (pair.Any(p => p < 1 || p > attributeCount) || pair[0] == pair[1])
                    {
                        throw Error("The interaction does not join two attributes of the file");
                    }
                    interactions[i] = new AttributeInteraction(pair[0] - 1, pair[1] - 1);
                }

                Model = new AttributeModel(levelCounts, labels, levelLabels, levelValues, null, codings, interactions);
                // Uses the writer's count so that the reader and writer share one layout.
                ValueCount = LegacyUtilityFileWriter.GetValueCount(Model, HasNone);
            }
            catch
            {
                // The caller never gets an instance to dispose, so the stream is closed here. The
                // bare throw keeps the original exception.
                _reader.Dispose();
                throw;
            }
        }

        /// <summary>
        /// The next respondent (ID, fit and values), or null at the end of the file.
        /// </summary>
        public UtilityRecord ReadNext()
        {
            // A null ID only means a clean end of file. If the file ends partway through a record,
            // the missing token makes a parse fail with "(missing)".
            var id = NextToken();
            if (id == null)
            {
                return null;
            }
            var record = new UtilityRecord { ID = id, Weight = 1, Fit = ParseNumber(NextToken()) };
            // The count stored in the file must equal the count the header's attributes give.
            if (ParseCount(NextToken()) != ValueCount)
            {
                throw Error($"Respondent {id} does not have the {ValueCount} values that the attributes give");
            }
            record.Utilities = new double[ValueCount];
            for (var v = 0; v < ValueCount; v++)
            {
                record.Utilities[v] = ParseNumber(NextToken());
            }
            return record;
        }

        public void Dispose()
        {
            _reader.Dispose();
        }

        /// <summary>
        /// The next non-blank line split into at most <paramref name="max"/> parts, the last part
        /// holding the rest of the line.
        /// </summary>
        private string[] ReadLine(int min, int max)
        {
            // Blank lines are skipped but still counted. A null line means the header was cut
            // short.
            string line;
            do
            {
                line = _reader.ReadLine();
                _line++;
                if (line == null)
                {
                    throw Error("The file ends before its attributes do");
                }
            }
            while (line.Trim().Length == 0);

            // With a limit of max parts, the last part keeps the rest of the line. Each part is
            // trimmed after splitting.
            var parts = line.Trim().Split(new[] { ' ', '\t' }, max, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim()).ToArray();
            if (parts.Length < min)
            {
                throw Error("The line has too few fields");
            }
            return parts;
        }

        private string NextToken()
        {
            // Loops past lines that yield no tokens, so blank lines between records are allowed.
            while (_tokens.Count == 0)
            {
                var line = _reader.ReadLine();
                if (line == null)
                {
                    return null;
                }
                // Counted only after the null check, so reaching the end of the file does not
                // advance the count.
                _line++;
                foreach (var token in line.Tokenize())
                {
                    _tokens.Enqueue(token);
                }
            }
            return _tokens.Dequeue();
        }

        private int ParseCount(string token)
        {
            // A null token from the end of the file is reported as "(missing)".
            if (!token.IsPositiveInteger())
            {
                throw Error($"The count {token ?? "(missing)"} is not valid");
            }
            return Convert.ToInt32(token);
        }

        private double ParseNumber(string token)
        {
            // Values are always parsed in the invariant culture, whatever the machine's culture.
            if (!token.IsNumber(CultureInfo.InvariantCulture, false))
            {
                throw Error($"The value {token ?? "(missing)"} is not a number");
            }
            return Convert.ToDouble(token, CultureInfo.InvariantCulture);
        }

        private Exception Error(string message) => new FormatException($"{message} (line {_line}).");
    }
}
