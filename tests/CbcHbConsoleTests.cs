/*
 * Drives the CBC/HB console program through scripts of typed commands, then checks what it prints
 * and what the saved project holds when loaded back. Most tests go through RunAndLoad, which puts
 * the commands between createproject on a generated choice file and saveas plus exit. It then
 * counts the OK lines and loads the result with Automation.Load. Other tests read the console log
 * directly, call Automation.CreateProjectFromLegacyCho in process, or run a copy of the program
 * that has its own configuration. Commands take one-based attribute, level and covariate numbers,
 * and the loaded project holds zero-based ones.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using BRASATEC.Analysis.Cbc.Constraints;
using BRASATEC.Data.Abstractions;
using BRASATEC.Data.Cbc.Abstractions;
using BRASATEC.Data.Conjoint.Attributes.Abstractions;
using BRASATEC.Data.RespondentFilters.Abstractions;
using BRASATEC.Data.VariableCoding.Abstractions;
using BRASATEC.Desktop.WinForms.CbcHb.App;
using Xunit;

namespace BRASATEC.Tests
{
    /// <summary>
    /// The CBC/HB console (CBCHBCon.exe) on scripts: each group of commands ends in the saved project.
    /// </summary>
    public class CbcHbConsoleTests
    {
        /// <summary>
        /// Writes a six-respondent study into the folder, so every test that uses this helper
        /// starts from the same choice file. It then runs the script and returns the project that
        /// saveas wrote.
        /// </summary>
        private static Automation RunAndLoad(TempFolder folder, params string[] commands)
        {
            CbcHbStudy.Write(folder, 6);
            var script = new[] { "createproject study.cho" }.Concat(commands).Concat(new[] { "saveas study.cbchb", "exit" }).ToArray();
            var log = CbcHbStudy.Run(folder, script);
            // Every script line except exit must answer with a line that is just OK. The six
            // commands of AttributeCommandsAreSaved make a nine-line script, so eight OK lines are
            // expected, and one failing command breaks the count before the project is loaded. The
            // pattern allows a trailing \r so Windows line ends still match.
            Assert.Equal(script.Length - 1, Regex.Matches(log, "^OK\r?$", RegexOptions.Multiline).Count);
            return Automation.Load(folder.File("study.cbchb"));
        }

        [Fact]
        public void AttributeCommandsAreSaved()
        {
            using (var folder = new TempFolder())
            {
                // Numbers are one-based as typed: level 2 of attribute 1 becomes Levels[1] of
                // Attributes[0], and level 3 of attribute 3 becomes Levels[2] of Attributes[2].
                var project = RunAndLoad(folder, "setattributelabel 1 Brand", "setattributelevellabel 1 2 Beta", "setattributelevelvalue 3 3 30.5",
                    "setattributecodingmethod 3 Linear", "setattributecodingmethod 2 Excluded", "addinteraction 3 1");

                Assert.Equal(folder.File("study.cho"), project.ChoiceFile);
                // The generated choice file has an implicit none option, and the project keeps it.
                Assert.Equal(CbcChoiceTaskNoneOption.ImplicitNoOption, project.NoneOption);
                Assert.Equal(new[] { 3, 3, 3 }, project.Attributes.Select(a => a.Levels.Count));
                Assert.Equal("Brand", project.Attributes[0].Label);
                Assert.Equal("Beta", project.Attributes[0].Levels[1].Label);
                Assert.Equal(30.5, project.Attributes[2].Levels[2].Value);
                // No command sets attribute 1, so it reads back as PartWorth, while the two coding
                // commands set the other two attributes.
                Assert.Equal(new[] { AttributeCodingMethod.PartWorth, AttributeCodingMethod.Excluded, AttributeCodingMethod.Linear },
                    project.Attributes.Select(a => a.CodingMethod).ToArray());
                // addinteraction 3 1 keeps the order it was typed in, so First is attribute 3
                // (index 2) and Second is attribute 1 (index 0).
                Assert.Equal(new[] { 2, 0 }, new[] { project.Interactions.Single().First, project.Interactions.Single().Second });
            }
        }

        [Fact]
        public void IterationAndCodingCommandsAreSaved()
        {
            using (var folder = new TempFolder())
            {
                var project = RunAndLoad(folder, "setburniniterations 200", "setsaveddraws 300", "setskipdraws 3", "setskipgraph 4", "setskiplog 50",
                    "setsaverandomdraws true", "settaskweight 2.5", "setestimatenone false", "setvariablecoding Dummy", "setrandomseed 7");

                Assert.Equal(new[] { 200, 300, 3, 4, 50, 7 },
                    new[] { project.BurnInIterations, project.SavedDraws, project.SkipDraws, project.SkipGraph, project.SkipLog, project.RandomSeed });
                Assert.True(project.SaveRandomDraws);
                Assert.Equal(2.5, project.TaskWeight);
                Assert.False(project.EstimateNone);
                Assert.Equal(VariableCodingMethod.Dummy, project.VariableCoding);
            }
        }

        [Fact]
        public void PriorAndAlphaCommandsAreSaved()
        {
            using (var folder = new TempFolder())
            {
                // The saveas in the middle writes first.cbchb while the 2x2 matrix from
                // setpriorcovariancematrix is in force. The later setcustompriorcovariancematrix
                // replaces that matrix in the project saved at the end.
                var project = RunAndLoad(folder, "setpriordegreesoffreedom 9", "setpriorvariance 0.5", "setusepriorcovariancematrix true",
                    "setpriorcovariancematrix [[2,1],[1,2]]", "saveas first.cbchb", "setcustompriorcovariancematrix 3 2 0.5",
                    "setalphamatrixtype Covariates", "setcovariate 1 true Group Categorical 3", "setcustomprioralphameans [1,2]",
                    "setcustomprioralphavariances [[1,0],[0,1]]");

                Assert.Equal(new[] { new[] { 2.0, 1 }, new[] { 1.0, 2 } }, Automation.Load(folder.File("first.cbchb")).PriorCovariances);
                Assert.Equal(9, project.PriorDegreesOfFreedom);
                Assert.Equal(0.5, project.PriorVariance);
                Assert.True(project.UsePriorCovarianceMatrix);
                // setcustompriorcovariancematrix 3 2 0.5 builds a 3x3 matrix with 2 on the
                // diagonal and 0.5 elsewhere, so row 0 is 2, 0.5, 0.5.
                Assert.Equal(Enumerable.Range(0, 3).Select(i => Enumerable.Range(0, 3).Select(j => i == j ? 2 : 0.5)), project.PriorCovariances);
                Assert.Equal(AlphaMatrixInfo.AlphaMatrixType.Covariates, project.AlphaMatrixType);
                var covariate = project.Covariates.Single();
                // setcovariate 1 stores variable 0, and the other four arguments are kept as
                // typed.
                Assert.Equal((0, true, "Group", CovariateType.Categorical, 3), (covariate.Variable, covariate.Include, covariate.Label, covariate.Type, covariate.Levels));
                Assert.Equal(new[] { 1.0, 2 }, project.CustomPriorAlphaMeans);
                Assert.Equal(new[] { new[] { 1.0, 0 }, new[] { 0.0, 1 } }, project.CustomPriorAlphaVariances);
            }
        }

        [Fact]
        public void ConstraintFilterAndDemographicCommandsAreSaved()
        {
            using (var folder = new TempFolder())
            {
                var project = RunAndLoad(folder, "setuseconstraints true", "addlevelconstraint 1 1 3", "addlinearzeroconstraint 3 LessThan",
                    "addtwolinearsconstraint 2 GreaterThan 3", "setdemographicfile demo.csv", "setuserespondentfilter true",
                    "addrespondentfilter 1 GreaterThanOrEqual 2");

                Assert.True(project.UseConstraints);
                // Constraints come back in the order they were added, one per command, each as its
                // own type.
                var constraints = project.Constraints.Constraints;
                var level = Assert.IsType<CbcLevelConstraint>(constraints[0]);
                // addlevelconstraint 1 1 3 becomes attribute 0 with levels 0 and 2.
                Assert.Equal(new[] { 0, 0, 2 }, new[] { level.Attribute, level.Level1, level.Level2 });
                var zero = Assert.IsType<CbcLinearZeroConstraint>(constraints[1]);
                Assert.Equal((2, CbcConstraintComparator.LessThan), (zero.Attribute, zero.Comparator));
                var two = Assert.IsType<CbcTwoLinearsConstraint>(constraints[2]);
                // In addtwolinearsconstraint 2 GreaterThan 3, attributes 2 and 3 become 1 and 2,
                // and the comparator is kept as typed.
                Assert.Equal((1, CbcConstraintComparator.GreaterThan, 2), (two.Attribute, two.Comparator, two.Attribute2));
                // The demographic file name, typed relative to the working folder, is saved as a
                // full path in that folder, as the choice file is.
                Assert.Equal(folder.File("demo.csv"), project.Demographics.DemographicsFile);
                Assert.True(project.RespondentFilters.Enabled);
                var filter = project.RespondentFilters.Filters.Single();
                // Unlike attribute numbers, the respondent filter variable is saved as typed (1),
                // and the compare value 2 is read as a double.
                Assert.Equal((1, RespondentFilterComparator.GreaterThanOrEqual, 2.0), (filter.Variable, filter.Comparator, filter.CompareValue));
            }
        }

        [Fact]
        public void CreateProjectTakesTheCompanionFiles()
        {
            using (var folder = new TempFolder())
            {
                // Three respondents are enough here, because this test only reads the project in
                // process and estimates nothing.
                CbcHbStudy.Write(folder, 3);
                // Both files share the choice file's base name and sit beside it. The coding
                // methods, the interaction, EstimateNone and the two constraints asserted below
                // come from them, since RunAndLoad's project, built from a .cho without them, has
                // attribute 1 as PartWorth.
                folder.Write("study.eff", "#1 3 0\n1 3\n");
                folder.Write("study.con", "1 1 3\n3 1 0\n");
                // error is passed by ref and is only read after the failing call at the end.
                var error = string.Empty;

                var project = Automation.CreateProjectFromLegacyCho(folder.File("study.cho"), ref error);

                Assert.Equal(new[] { AttributeCodingMethod.EffectsCode, AttributeCodingMethod.Excluded, AttributeCodingMethod.DoNotRecode },
                    project.Attributes.Select(a => a.CodingMethod).ToArray());
                Assert.Equal(new[] { 0, 2 }, new[] { project.Interactions[0].First, project.Interactions[0].Second });
                Assert.True(project.EstimateNone);
                Assert.True(project.UseConstraints);
                var constraints = project.Constraints.Constraints;
                Assert.Equal(2, constraints.Length);
                var level = Assert.IsType<CbcLevelConstraint>(constraints[0]);
                Assert.Equal(new[] { 0, 0, 2 }, new[] { level.Attribute, level.Level1, level.Level2 });
                Assert.Equal((2, CbcConstraintComparator.GreaterThan), (((CbcLinearZeroConstraint)constraints[1]).Attribute, ((CbcLinearZeroConstraint)constraints[1]).Comparator));

                // The third line holds x where a number is expected, so the call returns null and
                // puts a message naming the value and its line into error.
                folder.Write("bad.cho", "1 0 2 1 0\n2 1\n1 x\n");
                Assert.Null(Automation.CreateProjectFromLegacyCho(folder.File("bad.cho"), ref error));
                Assert.Contains("The value x on line 3", error);
            }
        }

        [Fact]
        public void NumbersAreTypedInTheCultureTheConfigurationNames()
        {
            using (var folder = new TempFolder())
            {
                // Copies the built program and every file beside it into the folder.
                // CbcHbStudy.Start then runs the folder's own copy, which reads the edited
                // configuration.
                foreach (var file in Directory.GetFiles(Path.GetDirectoryName(typeof(CbcHbStudy).Assembly.Location)))
                {
                    File.Copy(file, folder.File(Path.GetFileName(file)));
                }
                var config = folder.File("CBCHBCon.exe.config");
                // The Culture setting is inserted right after the </startup> tag, so it is only
                // added if the configuration contains that tag.
                File.WriteAllText(config, File.ReadAllText(config).Replace("</startup>", "</startup><appSettings><add key=\"Culture\" value=\"de-DE\" /></appSettings>"));

                // With de-DE the comma is the decimal separator, so 30,5 is read as 30.5.
                // RunAndLoad writes the study into this same folder.
                Assert.Equal(30.5, RunAndLoad(folder, "setattributelevelvalue 3 3 30,5").Attributes[2].Levels[2].Value);
            }
        }

        [Fact]
        public void HelpRunRemAndExitWork()
        {
            using (var folder = new TempFolder())
            {
                // The second script exits before its help line, so that help never runs.
                folder.Write("more.txt", "rem from the second script\nexit\nhelp\n");
                // No project is opened, and help, rem and run need none. Carriage returns are
                // dropped so the expected strings can use \n alone.
                var log = CbcHbStudy.Run(folder, "rem a remark", "help", "run more.txt").Replace("\r", "");

                // Every line, including those read from more.txt, is echoed after the CBCHB>
                // prompt.
                Assert.Contains("CBCHB> run more.txt\nOK\n", log);
                Assert.Contains("CBCHB> rem from the second script\n", log);
                // Only the first script's help prints usage, which shows that the exit in more.txt
                // ended the whole program.
                Assert.Single(Regex.Matches(log, "Usage:"));
                Assert.DoesNotContain("Error", log);
                Assert.EndsWith("CBCHB> exit", log.TrimEnd());
                // /? on the command line prints the switches, including an /estimate: example with
                // a quoted path.
                Assert.Contains("/estimate:\"d:\\studies\\project.cbchb\"", CbcHbStudy.Start(folder, "/?"));
            }
        }

        [Fact]
        public void ErrorsArePrintedAndThePromptGoesOn()
        {
            using (var folder = new TempFolder())
            {
                // The study is written so that the third command can open it and the final saveas
                // has a project to write.
                CbcHbStudy.Write(folder, 3);
                // The script has no exit: the program ends at the end of its input.
                var log = CbcHbStudy.Run(folder, "setburniniterations 10", "createproject nothere.cho", "createproject study.cho",
                    "setvariablecoding Foo", "setskipdraws ten", "setattributelabel 4 Fourth", "addlevelconstraint 1 1 4", "frobnicate", "saveas study.cbchb");

                // Each failing line prints one Error line, in script order. They are: a command
                // before any project exists, a missing choice file, an unknown coding name, a
                // non-integer count, attribute 4 of three, level 4 of three, and an unknown
                // command.
                Assert.Equal(new[]
                {
                    "Error: There is no project open.  Please create one before continuing.",
                    "Error: The choice file (nothere.cho) could not be located.",
                    "Error: The following argument was not recognized: Foo",
                    "Error: The following argument could not be converted to an integer:ten",
                    "Error: The project has no attribute 4.",
                    "Error: Attribute 1 has no level 4.",
                    "Error: Unknown command",
                }, log.Split('\n').Select(l => l.TrimEnd()).Where(l => l.StartsWith("Error")));
                // Only createproject study.cho and the last saveas succeed, and a failing command
                // prints no OK. The program carries on after each error, so the file is still
                // saved.
                Assert.Equal(2, Regex.Matches(log, "^OK\r?$", RegexOptions.Multiline).Count);
                Assert.True(File.Exists(folder.File("study.cbchb")));
            }
        }
    }
}
