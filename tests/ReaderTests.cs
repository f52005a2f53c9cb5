/*
 * Tests the legacy readers and writers on small files in their formats, written into a TempFolder:
 * .cho and .chs choice files, .att attribute files, .val level values, .cal calibration, .eff
 * effects, .dra draws, .con constraints, CSV design and level-label files, a CSV of individual
 * utilities, and the CSV writer. The constants hold the choice and attribute texts that several
 * tests share. Reading checks compare each parsed value, and writers are checked by reading their
 * output back or comparing bytes. Error tests compare the message text, which carries the line and
 * the 1-based token position of the bad input.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BRASATEC.Analysis.Cbc.Constraints;
using BRASATEC.Analysis.Utilities.Providers.Individual.Csv;
using BRASATEC.Data.Cbc.Abstractions;
using BRASATEC.Data.Conjoint.Attributes.Abstractions;
using BRASATEC.Data.Conjoint.Design;
using BRASATEC.Files.Conjoint.LegacyAttributeFile.Abstractions;
using BRASATEC.Files.Readers.Cbc;
using BRASATEC.Files.Readers.Cbc.Design;
using BRASATEC.Files.Readers.Cbc.LegacyCho;
using BRASATEC.Files.Readers.Conjoint.LegacyAtt;
using BRASATEC.Files.Readers.Conjoint.LegacyCalib;
using BRASATEC.Files.Readers.Conjoint.LegacyDraw;
using BRASATEC.Files.Readers.Conjoint.LegacyEffects;
using BRASATEC.Files.Readers.Conjoint.LevelLabels;
using BRASATEC.Files.Readers.Legacy.Csv;
using BRASATEC.Files.Writers.Cbc.LegacyCho;
using BRASATEC.Files.Writers.Conjoint.LegacyVal;
using BRASATEC.Files.Writers.Legacy.Csv;
using Xunit;

namespace BRASATEC.Tests
{
    /// <summary>
    /// The legacy readers and writers, each on a small file in its format written here.
    /// </summary>
    public class ReaderTests
    {
        /// <summary>
        /// Respondent 1001 has two demographics (5 and 1.5), three attributes, two tasks and no
        /// none. Its first task has three concepts, and '2 15' picks concept 2 with a response time
        /// of 15. Respondent 1002 has one task answered 0.
        /// </summary>
        private const string Cho = "1001 2 3 2 0\n5 1.5\n3 1\n1 2 3\n2 3 1\n3 1 2\n2 15\n2 1\n1 1 1\n2 2 2\n1 7\n1002 0 3 1 0\n2 1\n1 1 2\n2 2 1\n0 3\n";
        /// <summary>
        /// The none flag is 1, and the answer 3 is one past the task's two concepts, which selects
        /// the none.
        /// </summary>
        private const string ImplicitNone = "7 0 2 2 1\n2 1\n1 2\n2 1\n3 10\n2 1\n1 1\n2 2\n1 4\n";
        /// <summary>
        /// The none flag is 2. The answer line holds the pick 2 with time 10, then the second
        /// answer 1 with time 6.
        /// </summary>
        private const string DualNone = "8 0 2 1 2\n2 1\n1 2\n2 1\n2 10 1 6\n";
        /// <summary>
        /// One demographic (42) and one task of three concepts; each concept row ends with that
        /// concept's allocation instead of an answer line.
        /// </summary>
        private const string Chs = "9 1 2 1 0\n42\n3\n1 2 50\n2 1 30.5\n3 3 19.5\n";

        private const string Att = "Brand\nA\n\nBrand B\n\n\n/+$10\n\n$20\n/@\n2\n2 Brand\n1 2\n2 Price\n10.5 20\n" +
                                   "/$\n2\nT1 CHOICE_TASK\nF1 CHOICE_TASK_FIXED\n2 2 2 1\n1 2\n2 1\n/*\n1\n1,$10\n2,$12\n";

        [Fact]
        public void ChoReaderGivesRespondentsTasksAndChoices()
        {
            using (var folder = new TempFolder())
            using (var reader = LegacyChoiceFileReader.Open(folder.Write("a.cho", Cho)))
            {
                var first = reader.ReadNextRespondent();
                Assert.Equal("1001", first.ID);
                Assert.Equal(new[] { 5, 1.5 }, first.Demographics);
                Assert.Equal(2, first.TaskCount);
                Assert.Equal(new[] { new double[] { 1, 2, 3 }, new double[] { 2, 3, 1 }, new double[] { 3, 1, 2 } }, first.Tasks[0].Concepts);
                // The pick 2 of three concepts becomes a response vector with 1 in the second
                // place.
                Assert.Equal(new double[] { 0, 1, 0 }, first.Tasks[0].Responses);
                Assert.Equal(15, first.Tasks[0].ResponseTime);
                // -1 means the task has no none concept.
                Assert.Equal(-1, first.Tasks[0].NoneConceptIndex);
                Assert.Equal(new double[] { 1, 0 }, first.Tasks[1].Responses);

                var second = reader.ReadNextRespondent();
                Assert.Equal("1002", second.ID);
                // A demographics count of 0 gives an empty array, not null.
                Assert.Empty(second.Demographics);
                // An answer of 0 means the task has no response.
                Assert.False(second.Tasks[0].HasResponse);
                // Null marks the end of the file.
                Assert.Null(reader.ReadNextRespondent());
                // NoneOption comes from the header's last field, which is 0 in both respondents.
                Assert.Equal(CbcChoiceTaskNoneOption.NoOption, reader.NoneOption);
            }
        }

        [Fact]
        public void ChoReaderAddsTheImplicitNoneRowAndReadsTheDualAnswer()
        {
            using (var folder = new TempFolder())
            {
                using (var reader = LegacyChoiceFileReader.Open(folder.Write("i.cho", ImplicitNone)))
                {
                    // The implicit none is added as a third concept row of zeros, and the answer 3
                    // selects it.
                    var task = reader.ReadNextRespondent().Tasks[0];
                    Assert.Equal(CbcChoiceTaskNoneOption.ImplicitNoOption, reader.NoneOption);
                    Assert.Equal(3, task.NumConcepts);
                    Assert.Equal(2, task.NoneConceptIndex);
                    Assert.Equal(new double[] { 0, 0 }, task[2]);
                    Assert.Equal(new double[] { 0, 0, 1 }, task.Responses);
                }
                using (var reader = LegacyChoiceFileReader.Open(folder.Write("d.cho", DualNone)))
                {
                    var task = reader.ReadNextRespondent().Tasks[0];
                    Assert.Equal(CbcChoiceTaskNoneOption.DualResponseNoOption, reader.NoneOption);
                    // A dual-response none adds no concept row, so the count stays at 2.
                    Assert.Equal(2, task.NumConcepts);
                    Assert.Equal(new double[] { 0, 1 }, task.Responses);
                    // The second answer 1 is read as would-not-buy, and its time 6 is kept apart
                    // from the pick's time 10.
                    Assert.Equal(CbcDualNoneResponse.NoWouldNotBuy, task.DualResponseChoice);
                    Assert.Equal(6, task.DualResponseTime);
                }
            }
        }

        [Fact]
        public void ChsReaderGivesAllocations()
        {
            using (var folder = new TempFolder())
            using (var reader = LegacyChoiceFileReader.Open(folder.Write("a.chs", Chs)))
            {
                var respondent = reader.ReadNextRespondent();
                Assert.Equal(new double[] { 42 }, respondent.Demographics);
                Assert.Equal(new[] { new double[] { 1, 2 }, new double[] { 2, 1 }, new double[] { 3, 3 } }, respondent.Tasks[0].Concepts);
                // In a .chs file the responses are the allocation amounts, not a vector of 0 and
                // 1.
                Assert.Equal(new[] { 50, 30.5, 19.5 }, respondent.Tasks[0].Responses);
            }
        }

        [Theory]
        [InlineData("a.cho", Cho)]
        [InlineData("i.cho", ImplicitNone)]
        [InlineData("d.cho", DualNone)]
        [InlineData("a.chs", Chs)]
        public void ChoiceFileWrittenBackIsTheSame(string name, string text)
        {
            using (var folder = new TempFolder())
            {
                var input = folder.Write(name, text);
                var output = folder.File("out" + Path.GetExtension(name));
                using (var reader = LegacyChoiceFileReader.Open(input))
                using (var writer = new LegacyChoiceFileWriter(output, LegacyChoiceFileReader.GetQuickNoneOption(input)))
                {
                    for (var respondent = reader.ReadNextRespondent(); respondent != null; respondent = reader.ReadNextRespondent())
                    {
                        writer.AddRespondent(respondent);
                    }
                }
                // Byte equality also checks number formatting such as 1.5 and 30.5, the line
                // endings and the final newline.
                Assert.Equal(File.ReadAllBytes(input), File.ReadAllBytes(output));
            }
        }

        [Theory]
        [InlineData("1001 x 3 1 0\n", "The number of demographics x on line 1, position 2 is not valid.")]
        [InlineData("1 0 1 1 0\n2 1\n1\n2\n3 5\n", "The response 3 on line 5, position 1 is not valid.")]
        [InlineData("1 0 1 1 0\n1 1\n1\n1 5\n2 0 2 1 0\n", "The number of attributes 2 on line 5, position 3 does not match the previous respondents.")]
        public void ChoReaderRejectsABadTokenOrCount(string text, string message)
        {
            using (var folder = new TempFolder())
            using (var reader = LegacyChoiceFileReader.Open(folder.Write("bad.cho", text)))
            {
                var error = Assert.ThrowsAny<Exception>(() =>
                {
                    // Reads to the end, so an error in a later respondent is also reached.
                    while (reader.ReadNextRespondent() != null)
                    {
                    }
                });
                Assert.Equal(message, error.Message);
            }
        }

        [Fact]
        public void ChoiceFileAttributeTableCountsLevelsAndFindsContinuousAttributes()
        {
            using (var folder = new TempFolder())
            {
                var model = LegacyChoiceFileReader.BuildAttributeTable(folder.Write("a.cho", Cho));
                // Each attribute in Cho uses levels 1 to 3.
                Assert.Equal(new[] { 3, 3, 3 }, model.Select(a => a.Count));
                Assert.All(model.AttributeCodingMethods, c => Assert.Equal(AttributeCodingMethod.Dummy, c));

                // Attribute 2 holds 2.5 and 3; with a value that is not a whole level it is
                // continuous and counted as 0 levels.
                var mixed = folder.Write("m.cho", "1 0 2 1 0\n2 1\n1 2.5\n2 3\n1 0\n");
                LegacyChoiceFileReader.BuildAttributeTable(mixed, out var levelCounts, out var codings);
                Assert.Equal(new[] { 2, 0 }, levelCounts);
                Assert.Equal(new[] { AttributeCodingMethod.Dummy, AttributeCodingMethod.Continuous }, codings);
                // This file is not taken as MaxDiff.
                Assert.False(LegacyChoiceFileReader.IsMaxDiffData(mixed));

                // With no attribute above one level, every attribute is continuous.
                LegacyChoiceFileReader.BuildAttributeTable(folder.Write("x.cho", "1 0 2 1 0\n2 1\n1 0\n0 1\n1 0\n"), out levelCounts, out codings);
                // Both attributes hold only 0 and 1 here.
                Assert.Equal(new[] { 0, 0 }, levelCounts);
                Assert.Equal(new[] { AttributeCodingMethod.Continuous, AttributeCodingMethod.Continuous }, codings);
                // One attribute with the values -1 and 0.5 is detected as MaxDiff, while an empty
                // file is not.
                Assert.True(LegacyChoiceFileReader.IsMaxDiffData(folder.Write("y.cho", "1 0 1 1 0\n2 1\n-1\n0.5\n1 0\n")));
                Assert.False(LegacyChoiceFileReader.IsMaxDiffData(folder.Write("none.cho", "")));
            }
        }

        [Fact]
        public void AttributeFileReaderGivesLabelsValuesTasksAndPrices()
        {
            using (var folder = new TempFolder())
            {
                var reader = new LegacyAttributeFileReader(folder.Write("a.att", Att));
                var table = reader.AttributeTable;
                Assert.Equal(new[] { "Brand", "Price" }, table.Select(a => a.Label));
                // The first block's lines give these two level labels.
                Assert.Equal(new[] { "Brand A", "Brand B" }, table[0].Select(l => l.Label));
                // The last level stands right before the section marker, with no blank line between.
                Assert.Equal(new[] { "$10", "$20" }, table[1].Select(l => l.Label));
                // Values come from the /@ section's value lines, 10.5 and 20 for Price.
                Assert.Equal(new[] { 10.5, 20 }, table[1].Select(l => l.Value));
                Assert.Equal(AttributeRankOrder.Ascending, table[1].RankOrder);
                Assert.True(reader.ContainsAttributeInfoSection);

                // Task labels and types come from the /$ section, CHOICE_TASK and
                // CHOICE_TASK_FIXED.
                Assert.Equal(new[] { "T1", "F1" }, reader.TaskListInfo.Select(t => t.TaskLabel));
                Assert.Equal(new[] { LegacyAttributeFileTaskListItemType.ChoiceTask, LegacyAttributeFileTaskListItemType.FixedTask }, reader.TaskListInfo.Select(t => t.TaskType).ToArray());
                // The fixed task's level rows '1 2' and '2 1' are read back 0-based, as 0 1 and 1
                // 0.
                Assert.Equal(new[] { new double[] { 0, 1 }, new double[] { 1, 0 } }, reader.FixedTasks["F1"].Concepts);
                Assert.Equal(new[] { 1, 0 }, reader.FixedTaskAttributeOrder["F1"]);

                // The source attribute written as 1 comes back 0-based, while the prices are keyed
                // by level numbers as written.
                Assert.Equal(new[] { 0 }, reader.ConditionalPriceTable.Sources);
                Assert.Equal("$10", reader.ConditionalPriceTable[1]);
                Assert.Equal("$12", reader.ConditionalPriceTable[2]);

                // Blank lines before the first label start no attribute.
                Assert.Equal(new[] { "A", "B" }, new LegacyAttributeFileReader(folder.Write("b.att", "\n\nA\n\nB\n")).AttributeTable.Single().Select(l => l.Label));
            }
        }

        /// <summary>
        /// The first file declares three levels for its attribute in /@ but has only two labels;
        /// the second has a line after the task list that is not a task.
        /// </summary>
        [Theory]
        [InlineData("A\n\nB\n\n\n/@\n1\n3 Att\n1 2\n", "(3) does not match the number in the level label section (2)")]
        [InlineData("A\n\n/$\n1\nT1 CHOICE_TASK\nstray\n", "has invalid text on line 6")]
        public void AttributeFileReaderRejectsAWrongCountOrStrayText(string text, string message)
        {
            using (var folder = new TempFolder())
            {
                var error = Assert.ThrowsAny<Exception>(() => new LegacyAttributeFileReader(folder.Write("bad.att", text)));
                Assert.Contains(message, error.Message);
            }
        }

        [Fact]
        public void LevelValuesWriterWritesTheAttributeFileValues()
        {
            using (var folder = new TempFolder())
            {
                var table = new LegacyAttributeFileReader(folder.Write("a.att", Att)).AttributeTable;
                var fromTable = folder.File("t.val");
                var fromArrays = folder.File("a.val");
                LegacyLevelValuesFileWriter.Create(fromTable, table);
                // The same table passed as labels and value arrays must give the same bytes as the
                // table overload.
                LegacyLevelValuesFileWriter.Create(fromArrays, table.Select(a => a.Label).ToArray(), table.Select(a => a.Select(l => l.Value).ToArray()).ToArray());

                // Each attribute writes its label on one line and its values, separated by spaces,
                // on the next.
                Assert.Equal(new[] { "Brand", "1 2", "Price", "10.5 20" }, File.ReadAllLines(fromTable));
                Assert.Equal(File.ReadAllBytes(fromTable), File.ReadAllBytes(fromArrays));
            }
        }

        [Fact]
        public void CalibFileReaderGivesEachRespondentsConcepts()
        {
            using (var folder = new TempFolder())
            {
                var reader = new LegacyCalibFileReader(folder.Write("a.cal", "1 2 3\n80 1 2 1\n20.5 2 1 3\n2 1 3\n50 1 1 1\n2 1 3 10 3 3 3\n"));
                Assert.Equal(2, reader.Count);
                // Respondent 1 keeps the first number of each concept line, 80 and 20.5, in file
                // order.
                Assert.Equal(new[] { 80, 20.5 }, reader[1].Responses);
                Assert.Equal(new[] { 2, 1, 3 }, reader[1].CalibrationInfo[1].Levels);
                // A repeated respondent replaces the earlier one.
                Assert.Equal(new double[] { 10 }, reader[2].Responses);
                // An unknown respondent gives null instead of throwing.
                Assert.Null(reader[3]);
            }
        }

        [Fact]
        public void CalibFileReaderRejectsABadLevel()
        {
            using (var folder = new TempFolder())
            {
                var error = Assert.ThrowsAny<Exception>(() => new LegacyCalibFileReader(folder.Write("bad.cal", "1 1 2\n80 1 x\n")));
                // The message carries the line of the bad token.
                Assert.Equal("Error on line 2: Attribute level is not an integer", error.Message);
            }
        }

        [Fact]
        public void EffectsFileReaderGivesCodingsNoneAndInteractions()
        {
            using (var folder = new TempFolder())
            {
                var reader = new LegacyEffectsFileReader(folder.Write("a.eff", "1 -2 #4 0\n\n1 2\n"));
                // Each token on the first line gives one attribute's coding, as listed: 1, -2, #4
                // and 0.
                Assert.Equal(new[] { AttributeCodingMethod.DoNotRecode, AttributeCodingMethod.DummyCode, AttributeCodingMethod.Exclude, AttributeCodingMethod.EffectsCode }, reader.Codings);
                Assert.True(reader.EstimateNone);
                // After the blank line, '1 2' is read as an interaction of attributes 1 and 2,
                // returned 0-based as (0, 1).
                Assert.Equal(new[] { (0, 1) }, reader.Interactions.Select(i => (i.FirstAttribute, i.SecondAttribute)));

                // A second line of three numbers is rejected as an interaction.
                var error = Assert.ThrowsAny<Exception>(() => new LegacyEffectsFileReader(folder.Write("bad.eff", "1 2 3\n1 2 3\n")));
                Assert.Equal("The effects file has an invalid interaction specified.", error.Message);
            }
        }

        [Fact]
        public void DrawFileReaderGivesEachDraw()
        {
            using (var folder = new TempFolder())
            using (var reader = new LegacyUtilityDrawFileReader(folder.Write("a.dra", "1 850 1 4 0 1 0.5 -0.5 1.2 -1.2\n2 700 2 2 1\n9 9 0.25 -0.25\n")))
            {
                Assert.True(reader.ReadNextDraw(out var respID, out var draw, out var fit, out var none, out var utilities));
                // Fit is stored times 1000, so 850 reads as 0.85, and the four utilities follow on
                // the same line.
                Assert.Equal((1, 1, 0.85, false), (respID, draw, fit, none));
                Assert.Equal(new[] { 0.5, -0.5, 1.2, -1.2 }, utilities);

                // Two merged values are skipped: no draw number.
                Assert.True(reader.ReadNextDraw(out respID, out draw, out fit, out none, out utilities));
                Assert.Equal((2, 0, 0.7, true), (respID, draw, fit, none));
                // This draw's utilities continue on the next line.
                Assert.Equal(new[] { 0.25, -0.25 }, utilities);

                // The end of the file gives false, not an exception.
                Assert.False(reader.ReadNextDraw(out respID, out draw, out fit, out none, out utilities));
            }
        }

        [Fact]
        public void DrawFileReaderRejectsABadUtility()
        {
            using (var folder = new TempFolder())
            using (var reader = new LegacyUtilityDrawFileReader(folder.Write("bad.dra", "1 850 1 2 0\n1 0.5 x\n")))
            {
                var error = Assert.ThrowsAny<Exception>(() => reader.ReadNextDraw(out _, out _, out _, out _, out _));
                // Position 3 is the token's place on its line.
                Assert.Equal("The utility x on line 2, position 3 is not valid.", error.Message);
            }
        }

        [Fact]
        public void ConstraintFileReaderGivesLevelAndSignConstraints()
        {
            using (var folder = new TempFolder())
            {
                // Each line is attribute, first value and second value, and the blank line is
                // skipped. '3 1 0' gives a GreaterThan sign constraint for attribute 3 and then a
                // level constraint, '2 -1 0' gives LessThan for attribute 2 and its level
                // constraint, and '1 1 2' only a level constraint: five in all.
                var constraints = new LegacyConstraintFileReader(folder.Write("a.con", "1 1 2\n3 1 0\n\n2 -1 0\n")).Constraints;
                Assert.Equal(5, constraints.Length);
                // Level and Sign give default for a constraint of another type, so a wrong type
                // fails the comparison.
                Assert.Equal((1, 1, 2), Level(constraints[0]));
                Assert.Equal((3, CbcConstraintComparator.GreaterThan), Sign(constraints[1]));
                Assert.Equal((3, 1, 0), Level(constraints[2]));
                Assert.Equal((2, CbcConstraintComparator.LessThan), Sign(constraints[3]));
                Assert.Equal((2, -1, 0), Level(constraints[4]));
            }

            (int, int, int) Level(CbcConstraint c) => c is CbcLevelConstraint l ? (l.Attribute, l.Level1, l.Level2) : default;
            (int, CbcConstraintComparator) Sign(CbcConstraint c) => c is CbcLinearZeroConstraint z ? (z.Attribute, z.Comparator) : default;
        }

        [Theory]
        [InlineData("1 2\n", "A constraints file must have 3 numbers on each line.")]
        [InlineData("1 2 a\n", "A constraints file must have 3 integers on each line.")]
        public void ConstraintFileReaderRejectsAWrongCountOrToken(string text, string message)
        {
            using (var folder = new TempFolder())
            {
                var error = Assert.ThrowsAny<Exception>(() => new LegacyConstraintFileReader(folder.Write("bad.con", text)));
                Assert.Equal(message, error.Message);
            }
        }

        [Fact]
        public void DesignFileGivesVersionsWithTheFixedTasksFirst()
        {
            using (var folder = new TempFolder())
            using (var design = new CbcDesignFile(folder.Write("d.csv", "Version,Task,Concept,Att1,Att2\n0,1,1,1,1\n0,1,2,2,2\n1,1,1,1,2\n1,1,2,2,1\n1,2,1,2,2\n2,1,1,2,1\n"), CultureInfo.InvariantCulture))
            {
                Assert.Equal(new[] { "Att1", "Att2" }, design.AttributeLabels);
                Assert.Equal(2, design.NumAttributes);
                // Version 0 holds the fixed tasks; it has one.
                Assert.Equal(1, design.FixedTaskCount);

                Assert.True(design.ReadNextVersion(out var version));
                Assert.Equal(1, version.Version);
                // The fixed task comes first in every version, ahead of that version's own tasks.
                Assert.Equal(new[] { new double[] { 1, 1 }, new double[] { 2, 2 } }, version[0].Concepts);
                Assert.Equal(new[] { new double[] { 1, 2 }, new double[] { 2, 1 } }, version[1].Concepts);
                Assert.Equal(new[] { new double[] { 2, 2 } }, version[2].Concepts);

                Assert.True(design.ReadNextVersion(out version));
                Assert.Equal(2, version.Version);
                // Version 2 has the fixed task plus its own one.
                Assert.Equal(2, version.Count);
                Assert.False(design.ReadNextVersion(out version));
            }
        }

        [Fact]
        public void DesignFileWithoutHeaderReadsItsFirstRowAsData()
        {
            // The first row is numeric, so it is taken as data and no labels are read.
            using (var folder = new TempFolder())
            using (var design = new CbcDesignFile(folder.Write("d.csv", "1,1,1,3,1\n1,1,2,1,2\n"), CultureInfo.InvariantCulture))
            {
                Assert.Empty(design.AttributeLabels);
                Assert.True(design.ReadNextVersion(out var version));
                // The attribute levels are the columns after version, task and concept.
                Assert.Equal(new[] { new double[] { 3, 1 }, new double[] { 1, 2 } }, version.Single().Concepts);
            }
        }

        [Fact]
        public void DesignFileRejectsAShortRow()
        {
            using (var folder = new TempFolder())
            {
                var file = folder.Write("d.csv", "1,1,1,1\n1,1,2\n");
                var error = Assert.ThrowsAny<Exception>(() => new CbcDesignFile(file, CultureInfo.InvariantCulture).ReadNextVersion(out _));
                // The message gives the file path and line, then the reason after a line break.
                Assert.Equal($"Error in '{file}' on line 2:\nThere are not enough tokens to create a task.", error.Message);
            }
        }

        [Fact]
        public void LevelLabelsFileGivesLabelsAndValuesInTheCulturesFormat()
        {
            using (var folder = new TempFolder())
            {
                // The separator is ';' and the decimal mark ',' under de-DE. The blank row is
                // skipped, the later row for attribute 1 level 1 replaces 'Old', the quoted field
                // keeps its ';' and doubled quotes, and the row with no value gets 1.
                var file = folder.Write("l.csv", "Att;Lev;Label;Value\n1;1;Old;1\n1;2;\"Brand \"\"B\"\"; new\";2,5\n\n1;1;Brand A;3\n2;1;Red\n");
                var reader = new LevelLabelsFileReader(file, new CultureInfo("de-DE"));
                // Query takes 0-based attribute and level indexes.
                Assert.True(reader.Query(0, 0, out var label, out var value));
                Assert.Equal(("Brand A", 3.0), (label, value));
                Assert.True(reader.Query(0, 1, out label, out value));
                Assert.Equal(("Brand \"B\"; new", 2.5), (label, value));
                Assert.True(reader.Query(1, 0, out label, out value));
                Assert.Equal(("Red", 1.0), (label, value));
                // Attribute 2 has no second level, so Query returns false.
                Assert.False(reader.Query(1, 1, out label, out value));
            }
        }

        [Theory]
        [InlineData("A,L,T\n1,1\n", "There are 2 columns on row 2")]
        [InlineData("A,L,T,V\n1,1,Red,x\n", "There was an error reading row 2.")]
        public void LevelLabelsFileRejectsAWrongCountOrValue(string text, string message)
        {
            using (var folder = new TempFolder())
            {
                var error = Assert.ThrowsAny<Exception>(() => new LevelLabelsFileReader(folder.Write("l.csv", text), CultureInfo.InvariantCulture));
                Assert.StartsWith(message, error.Message);
            }
        }

        [Fact]
        public async Task UtilitiesCsvGivesEachRespondentsFitAndUtilities()
        {
            using (var folder = new TempFolder())
            using (var provider = new CsvFileIndividualUtilitiesProvider(folder.Write("u.csv", "ID,Fit,A1,A2\n1001,0.8,0.5,-0.5\n1002,0.7,0.1,\n"), CultureInfo.InvariantCulture))
            {
                var metaData = await provider.GetProviderMetaDataAsync(default);
                // The ID and Fit columns are not counted among the utilities.
                Assert.Equal((2, 2), (metaData.UtilityCount, metaData.RespondentCount));
                Assert.Equal(new[] { "1001", "1002" }, await provider.GetRespondentIdsAsync(default));

                var record = await provider.GetUtilitiesAsync("1002");
                Assert.Equal(0.7, record.Fit);
                // An empty field reads as NaN rather than failing.
                Assert.Equal(new[] { 0.1, double.NaN }, record.Utilities);
                Assert.Equal(new[] { 0.5, -0.5 }, (await provider.GetUtilitiesAsync("1001")).Utilities);
            }
        }

        [Theory]
        [InlineData("1,0.8,0.5\n1,0.7,0.1\n", "On or near line 2: There is a duplicate respondent number")]
        [InlineData("ID,Fit,A1\n1,0.8,x\n", "On or near line 2: One or more fields cannot be converted to numbers.")]
        public void UtilitiesCsvRejectsARepeatedIdOrABadNumber(string text, string message)
        {
            using (var folder = new TempFolder())
            {
                var error = Assert.ThrowsAny<Exception>(() => new CsvFileIndividualUtilitiesProvider(folder.Write("u.csv", text), CultureInfo.InvariantCulture));
                Assert.Contains(message, error.Message);
            }
        }

        [Fact]
        public void UtilitiesCsvLoadStopsAsCanceledWhenCanceled()
        {
            using (var folder = new TempFolder())
            {
                // An already cancelled token stops the load in the constructor.
                Assert.Throws<OperationCanceledException>(() => new CsvFileIndividualUtilitiesProvider(folder.Write("u.csv", "1,0.8,0.5\n"), CultureInfo.InvariantCulture, new CancellationToken(true)));
            }
        }

        [Fact]
        public void CsvFileWriterWritesWhatTheCsvReaderReads()
        {
            var culture = new CultureInfo("de-DE");
            using (var folder = new TempFolder())
            {
                var file = folder.File("w.csv");
                using (var writer = new CsvFileWriter(file, culture))
                {
                    // The label holds ';' and quotes, so it has to be quoted with its quotes
                    // doubled, and 1.5 is written with the culture's comma.
                    writer.WriteRecord("ID", "Label; \"quoted\"", 1.5);
                    writer.WriteRecord(new object[] { 1, -0.25, "x" }.ToList());
                }
                // true makes the first row the column labels.
                using (var reader = new CsvFileReader(file, true, culture))
                {
                    Assert.Equal(new[] { "ID", "Label; \"quoted\"", "1,5" }, reader.ColumnLabels);
                    Assert.Equal(new[] { "1", "-0,25", "x" }, reader.ReadRecord());
                    // Null follows the last record.
                    Assert.Null(reader.ReadRecord());
                }
            }
        }
    }
}
