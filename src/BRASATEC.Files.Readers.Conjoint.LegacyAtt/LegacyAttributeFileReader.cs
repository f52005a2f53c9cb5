using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using BRASATEC.Data.Conjoint.Attributes.Abstractions;
using BRASATEC.Data.Conjoint.Attributes.Core;
using BRASATEC.Data.Conjoint.Design;
using BRASATEC.Data.VariableCoding.Abstractions;
using BRASATEC.Extensions.Core;
using BRASATEC.Files.Conjoint.LegacyAttributeFile.Abstractions;
using BRASATEC.Shared.SpecializedDictionaries;
using BRASATEC.Shared.TupleTable;
using Attribute = BRASATEC.Data.Conjoint.Attributes.Abstractions.Attribute;

namespace BRASATEC.Files.Readers.Conjoint.LegacyAtt
{
    /// <summary>
    /// Malformed or truncated input makes the constructor throw an Exception whose message names
    /// the offending line where one is known, so no reader is returned for such a file.
    /// </summary>
    public class LegacyAttributeFileReader
    {
        /// <summary>
        /// Starts with one attribute named Attribute1. The description section appends levels and
        /// further attributes, and the /@ section then fills in level values and labels.
        /// </summary>
        private readonly AttributeTable _attributeTable;
        private readonly List<LegacyAttributeFileTaskListItem> _taskList;
        /// <summary>
        /// Keyed by task label; a repeated label overwrites the earlier fixed task here, while
        /// _taskList keeps an entry for each occurrence.
        /// </summary>
        private readonly Dictionary<string, ConjointTask> _fixedTasks;
        /// <summary>
        /// Zero-based attribute indexes for each fixed task, converted from the 1-based numbers in
        /// the file.
        /// </summary>
        private readonly Dictionary<string, int[]> _fixedTaskAttOrder;
        
        /// <summary>
        /// Returns the field itself rather than a copy, as do the other collection properties.
        /// </summary>
        public IAttributeTable AttributeTable
        {
            get { return _attributeTable; }
        }

        /// <summary>
        /// Holds entries for plain and fixed choice tasks in the order they appear in the task
        /// section.
        /// </summary>
        public IList<LegacyAttributeFileTaskListItem> TaskListInfo
        {
            get { return _taskList; }
        }

        public IDictionary<string, ConjointTask> FixedTasks
        {
            get { return _fixedTasks; }
        }

        public IDictionary<string, int[]> FixedTaskAttributeOrder
        {
            get { return _fixedTaskAttOrder; }
        }

        // summary:
        //        Returns the TPrice table created from reading in the file. This can be used to create a new TPriceSection,
        //        which can then be added to the Survey
        public TupleTable<int, int, string> ConditionalPriceTable { get; }

        /// <summary>
        /// True once a "/@" level-values section has been read.
        /// </summary>
        public bool ContainsAttributeInfoSection { get; }

        // summary:
        //        Creates  object from reading in a legacy attribute file specified by fileName. When
        //        this completes, the various public properties can be accessed in order to create a new attribute file
        //
        //
        // parameters:
        //   fileName:
        //        The full path to the legacy attribute file to open
        public LegacyAttributeFileReader(string fileName)
        {
            if (!File.Exists(fileName)) throw new FileNotFoundException("The file '" + fileName + "' could not be located.");

            // A file with no second attribute group still ends up with Attribute1; further
            // attributes are created on demand by FlushPendingLevel.
            _attributeTable = new AttributeTable { new Attribute("Attribute1") };
            _taskList = new List<LegacyAttributeFileTaskListItem>();
            _fixedTasks = new Dictionary<string, ConjointTask>();
            _fixedTaskAttOrder = new Dictionary<string, int[]>();
            ConditionalPriceTable = new TupleTable<int, int, string>();
            var fileLines = File.ReadAllLines(fileName);
            
            // descriptionSection stays true until the first marker, emptyLines counts consecutive
            // blank lines, attributeLevelCounter is the attribute receiving labels, and multiLine
            // gathers a label that may span several lines.
            var descriptionSection = true;            
            var emptyLines = 0;
            var attributeLevelCounter = 0;
            var multiLine = new StringBuilder();
            for (var currentLine = 0; currentLine < fileLines.Length; currentLine++)
            {
                var lineText = fileLines[currentLine].Trim();
                // The flush must run before a handler clears descriptionSection, because
                // FlushPendingLevel only acts while it is true, so a label not followed by a blank
                // line would otherwise be lost.
                if (lineText.StartsWith("/@") || lineText.StartsWith("/$") || lineText.StartsWith("/*")) FlushPendingLevel();
                if (lineText.StartsWith("/@") == true)
                {
                    ContainsAttributeInfoSection = true;
                    descriptionSection = false;
                    try
                    {
                        // Reading past the last line raises IndexOutOfRangeException, which the
                        // catch below turns into an end-of-file message.
                        currentLine++;
                        lineText = fileLines[currentLine].Trim();
                        if (lineText.IsPositiveInteger() == false) throw new Exception(string.Format("The number of attributes ({0}) on line {1} is not valid.", lineText, currentLine + 1));
                        var attributes = Convert.ToInt32(lineText);
                        // The count must equal the number of attributes built from the description
                        // section.
                        if (attributes != _attributeTable.Count) throw new Exception(string.Format("The number of attributes in the level values section ({0}) does not match the number in the level label section ({1}).", attributes, _attributeTable.Count));
                        for (var i = 0; i < attributes; i++)
                        {
                            currentLine++;
                            lineText = fileLines[currentLine].Trim();
                            // The count line is "levels label"; a line with the count alone has no
                            // label.
                            var index = lineText.IndexOfAny(new[] { ' ', '\t' });
                            var levels = index < 0 ? lineText : lineText.Substring(0, index);
                            if (levels.IsPositiveInteger() == false) throw new Exception(string.Format("The number of levels ({0}) on line {1} is not valid.", levels, currentLine + 1));
                            var numLevels = Convert.ToInt32(levels);
                            if (numLevels != _attributeTable[i].Count) throw new Exception(string.Format("The number of levels on line {0} in the level values section ({1}) does not match the number in the level label section ({2}).", currentLine + 1, numLevels, _attributeTable[i].Count));
                            // An index above zero means text follows the count, e.g. "3 Price"
                            // gives three levels and the label "Price".
                            if (index > 0) _attributeTable[i].Label = lineText.Substring(index).Trim();
                            currentLine++;
                            var tokens = fileLines[currentLine].Tokenize();
                            if (Array.TrueForAll(tokens, s => s.IsNumber(CultureInfo.InvariantCulture, false)) == false) throw new Exception(string.Format("The level values on line {0} cannot be converted to numbers.", currentLine + 1));
                            // Values are parsed with the invariant culture, so "1.5 2.5 3.5" sets
                            // the attribute's first three levels to 1.5, 2.5 and 3.5 in order.
                            var values = tokens.Select(s => Convert.ToDouble(s, CultureInfo.InvariantCulture)).ToArray();
                            for (var valueCounter = 0; valueCounter < values.Length; valueCounter++)
                                _attributeTable[i][valueCounter].Value = values[valueCounter];
                        }
                    }
                    catch (IndexOutOfRangeException)
                    {
                        throw new Exception("An unexpected end of file was found attempting to read the level values");
                    }
                }
                else if (lineText.StartsWith("/$") == true)
                {
                    descriptionSection = false;
                    try
                    {
                        currentLine++;
                        lineText = fileLines[currentLine].Trim();
                        if (lineText.IsPositiveInteger() == false) throw new Exception(string.Format("The number of tasks ({0}) on line {1} is not valid.", lineText, currentLine + 1));
                        var tasks = Convert.ToInt32(lineText);
                        // Each task line is "label TYPE"; a plain choice task takes one line,
                        // while a fixed one adds a header line and one line per concept.
                        for (var i = 0; i < tasks; i++)
                        {
                            currentLine++;
                            var tokens = fileLines[currentLine].Tokenize();
                            var taskName = tokens[0];
                            if (tokens[1] == "CHOICE_TASK")
                            {
                                _taskList.Add(new LegacyAttributeFileTaskListItem { TaskLabel = taskName, TaskType = LegacyAttributeFileTaskListItemType.ChoiceTask});
                            }
                            else if (tokens[1] == "CHOICE_TASK_FIXED")
                            {
                                currentLine++;
                                tokens = fileLines[currentLine].Tokenize();
                                if (Array.TrueForAll(tokens, s => s.IsNumber(CultureInfo.InvariantCulture, false)) == false) throw new Exception(string.Format("The values on line {0} cannot be converted to numbers.", currentLine + 1));
                                // The header reads "concepts attributes order...", e.g. "2 3 1 3
                                // 2" gives two concepts, three attributes and the attribute order
                                // 0, 2, 1 after the shift to zero-based.
                                if (tokens[0].IsPositiveInteger() == false) throw new Exception(string.Format("The number of concepts ({0}) on line {1} is not valid.", tokens[0], currentLine + 1));
                                var concepts = Convert.ToInt32(tokens[0]);
                                if (tokens[1].IsPositiveInteger() == false) throw new Exception(string.Format("The number of attributes ({0}) on line {1} is not valid.", tokens[1], currentLine + 1));
                                var att = Convert.ToInt32(tokens[1]);
                                if (att != _attributeTable.Count) throw new Exception(string.Format("The number of attributes in the fixed task ({0}) does not match the number in the level label section ({1}).", att, _attributeTable.Count));
                                if (tokens.Length != att + 2) throw new Exception(string.Format("The number of attribute values in the fixed task ({0}) does not match the number in the level label section ({1}).", tokens.Length - 2, _attributeTable.Count));
                                var attributeOrder = new int[att];
                                for (var j = 0; j < att; j++)
                                    attributeOrder[j] = Convert.ToInt32(tokens[j + 2]) - 1;
                                var fixedTask = new ConjointTask(concepts, att);
                                for (var concept = 0; concept < concepts; concept++)
                                {
                                    currentLine++;                                    
                                    tokens = fileLines[currentLine].Tokenize();
                                    if(tokens.Length != att) throw new Exception(string.Format("The number of attribute values in the fixed task ({0}) does not match the number in the level label section ({1}).", tokens.Length, _attributeTable.Count));
                                    if (Array.TrueForAll(tokens, s => s.IsNumber(CultureInfo.InvariantCulture, false)) == false) throw new Exception(string.Format("The values on line {0} cannot be converted to numbers.", currentLine + 1));
                                    for (var level = 0; level < att; level++)
                                        fixedTask[concept][level] = Convert.ToDouble(tokens[level], CultureInfo.InvariantCulture) - 1;
                                }
                                // The task list and both dictionaries are updated only after every
                                // concept line of the task has been read and checked.
                                _taskList.Add(new LegacyAttributeFileTaskListItem {TaskLabel = taskName, TaskType = LegacyAttributeFileTaskListItemType.FixedTask});
                                _fixedTasks[taskName] = fixedTask;
                                _fixedTaskAttOrder[taskName] = attributeOrder;
                            }
                            else
                            {
                                throw new Exception(string.Format("Unexpected value on line {0}.", currentLine + 1));
                            }
                        }
                    }
                    catch (IndexOutOfRangeException)
                    {
                        throw new Exception("An unexpected end of file was found attempting to read the question list");
                    }
                }
                else if (lineText.StartsWith("/*") == true)
                {
                    descriptionSection = false;
                    try
                    {
                        currentLine++;
                        // The first line lists the source attributes as comma-separated 1-based
                        // numbers, which become zero-based indexes into the attribute table.
                        var tokens = fileLines[currentLine].Tokenize(',').ToArray();
                        if (Array.TrueForAll(tokens, s => s.IsPositiveInteger()) == false) throw new Exception(string.Format("The values on line {0} cannot be converted to numbers.", currentLine + 1));
                        var sources = tokens.Select(s => Convert.ToInt32(s) - 1).ToArray();
                        ConditionalPriceTable.Sources = sources;
                        // One row is read for each combination of source levels, e.g. sources
                        // "1,3" whose attributes have 3 and 4 levels give 12 rows.
                        var levelCount = 1;
                        foreach (var source in sources)
                            levelCount *= _attributeTable[source].Count;
                        for (var i = 0; i < levelCount; i++)
                        {
                            currentLine++;
                            var list = fileLines[currentLine].Tokenize(',').ToList();
                            var indexes = new List<int>();
                            for (var j = 0; j < sources.Length; j++)
                            {
                                // Each row starts with one level number per source; these keep
                                // their 1-based values as the table key, unlike the source
                                // indexes.
                                if (list[j].IsPositiveInteger() == false) throw new Exception(string.Format("A value on line {0} cannot be converted to a number.", currentLine + 1));
                                indexes.Add(Convert.ToInt32(list[j]));
                            }
                            list.RemoveRange(0, sources.Length);
                            // Everything after the key is joined back with commas as the price
                            // text, e.g. "2,4,1.50,2.00" stores "1.50,2.00" under the key [2, 4].
                            var priceText = string.Join(",", list.ToArray());
                            ConditionalPriceTable[indexes.ToArray()] = priceText;
                        }
                    }
                    catch (IndexOutOfRangeException)
                    {
                        throw new Exception("An unexpected end of file was found attempting to read the conditional price table");
                    }
                }
                else if (descriptionSection == true)
                {
                    if (string.IsNullOrEmpty(lineText))
                    {
                        // A blank line ends the pending level.
                        FlushPendingLevel();
                        emptyLines++;
                    }
                    else
                    {
                        // A non-blank line resets the run, so only consecutive blank lines count
                        // towards ending an attribute.
                        emptyLines = 0;
                        multiLine.AppendLine(lineText);
                    }

                    // One blank line ends a level; two in a row end an attribute that holds levels,
                    // so blank lines before the first label advance nothing. Further blank lines
                    // keep counting up without advancing again, because emptyLines only equals 2
                    // once per run.
                    if (emptyLines == 2 && attributeLevelCounter < _attributeTable.Count && _attributeTable[attributeLevelCounter].Count > 0) attributeLevelCounter++;
                }
                else if (string.IsNullOrEmpty(lineText) == false)
                {
                    // Once the description section has ended, only blank lines may appear between
                    // sections.
                    throw new Exception(string.Format("The file {0} has invalid text on line {1}", fileName, currentLine + 1));
                }
            }
            // Take care of any levels at the end of the file
            FlushPendingLevel();

            // A level label still pending at a blank line, when the description section ends at a
            // section marker, or at the end of the file.
            void FlushPendingLevel()
            {
                // A whitespace-only buffer adds no level, and after a marker has cleared
                // descriptionSection, the calls at later markers and at the end of the file do
                // nothing.
                if (descriptionSection == true && string.IsNullOrWhiteSpace(multiLine.ToString()) == false)
                {
                    // After labels A and B separated by two blank lines, attributeLevelCounter is
                    // 1 while the table holds one attribute, so Attribute2 is created to receive
                    // B.
                    if (attributeLevelCounter >= _attributeTable.Count) _attributeTable.Add(new Attribute(string.Format("Attribute{0}", attributeLevelCounter + 1)));
                    // Label lines are joined with single spaces, e.g. "Low" and "price" become
                    // "Low price".
                    var levelLabel = multiLine.ToString().Replace("\r", "").Replace("\n", " ").Trim();
                    // Each "/+" or "/-" prefix sets the rank order of the whole attribute, so the
                    // last prefixed level of an attribute decides it.
                    if (levelLabel.StartsWith("/+") == true)
                    {
                        levelLabel = levelLabel.Remove(0, 2);
                        _attributeTable[attributeLevelCounter].RankOrder = AttributeRankOrder.Ascending;
                    }
                    else if (levelLabel.StartsWith("/-") == true)
                    {
                        levelLabel = levelLabel.Remove(0, 2);
                        _attributeTable[attributeLevelCounter].RankOrder = AttributeRankOrder.Descending;
                    }
                    else if (levelLabel.StartsWith(":") == true && levelLabel.Length > 1)
                    {
                        levelLabel = levelLabel.Remove(0, 1);
                    }
                    // Each level's value starts as its 1-based position, e.g. the third level gets
                    // 3, until a "/@" section overwrites it.
                    _attributeTable[attributeLevelCounter].Add(new AttributeLevel(levelLabel, _attributeTable[attributeLevelCounter].Count + 1));
                    // Clearing the buffer makes the next label start empty, so the flushes at
                    // markers and at the end of the file cannot add this label a second time.
                    multiLine.Clear();
                }
            }
        }
    }
}
