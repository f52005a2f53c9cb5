/*
 * Runs hierarchical Bayes estimation on studies that CbcHbStudy generates from known part-worths,
 * a known interaction and a known none utility, then checks the files written. The tests drive the
 * console with scripts or the /estimate: switch. They then read the utility CSV, the .hbu file or
 * the draws CSV, or they call Automation.EstimateProject in process and compare its failure
 * messages. Quick fixes the iteration counts and the random seed so each run is short and
 * repeatable.
 */
using System;
using System.IO;
using System.Linq;
using BRASATEC.Analysis.Utilities.Providers.Individual.Hbu;
using BRASATEC.Data.Abstractions;
using BRASATEC.Data.RespondentFilters.Abstractions;
using BRASATEC.Desktop.WinForms.CbcHb.App;
using BRASATEC.Shared.OperationResult;
using Xunit;

namespace BRASATEC.Tests
{
    /// <summary>
    /// estimateproject on a study generated from known part-worths.
    /// </summary>
    public class HbEstimationTests
    {
        /// <summary>
        /// 300 burn-in plus 300 saved draws make 600 iterations, the count the progress line must
        /// reach. The fixed seed makes two runs alike byte for byte.
        /// </summary>
        private static readonly string[] Quick = { "setburniniterations 300", "setsaveddraws 300", "setskiplog 150", "setrandomseed 5" };

        [Fact]
        public void EstimatesRecoverThePartWorthsTheSeedRepeatsThemAndThePriorChangesThem()
        {
            using (var folder = new TempFolder())
            {
                CbcHbStudy.Write(folder, 80);
                // Runs one and two share settings and seed, so their files must match. Run three
                // changes only the prior degrees of freedom after a fresh saveas, so its utilities
                // must differ.
                File.WriteAllLines(folder.File("script.txt"), new[] { "createproject study.cho", "addinteraction 1 2", "setattributecodingmethod 3 Linear" }
                    .Concat(Quick).Concat(new[] { "saveas study.cbchb", "estimateproject study.cbchb one", "estimateproject study.cbchb two",
                        "setpriordegreesoffreedom 50", "saveas study.cbchb", "estimateproject study.cbchb three", "exit" }));

                // There is no /out: switch, so the log is read from what the program prints.
                var output = CbcHbStudy.Start(folder, "/in:script.txt");

                Assert.Contains("Iteration 600/600: RLH 0.", output);
                Assert.DoesNotContain("Error", output);
                foreach (var file in new[] { "study.csv", "study.hbu", "study.png" })
                {
                    Assert.Equal(File.ReadAllBytes(Path.Combine(folder.Path, "one", file)), File.ReadAllBytes(Path.Combine(folder.Path, "two", file)));
                }
                Assert.NotEqual(File.ReadAllText(Path.Combine(folder.Path, "one", "study.csv")), File.ReadAllText(Path.Combine(folder.Path, "three", "study.csv")));
                var csv = CbcHbStudy.ReadCsv(Path.Combine(folder.Path, "one", "study.csv"));
                // Part-worth attributes 1 and 2 get two columns each, linear attribute 3 gets one,
                // and the two-by-two interaction gets four. With ID, Fit and None that makes 12
                // columns, and the 81 rows are the header plus 80 respondents.
                Assert.Equal(new[] { "ID", "Fit", "Attribute 1: Level 1", "Attribute 1: Level 2", "Attribute 2: Level 1", "Attribute 2: Level 2", "Attribute 3",
                    "Attribute 1: Level 1 x Attribute 2: Level 1", "Attribute 1: Level 1 x Attribute 2: Level 2",
                    "Attribute 1: Level 2 x Attribute 2: Level 1", "Attribute 1: Level 2 x Attribute 2: Level 2", "None" }, csv[0]);
                Assert.Equal(81, csv.Length);

                double[] mean;
                using (var hbu = new LegacyUtilityFileReader(Path.Combine(folder.Path, "one", "study.hbu")))
                {
                    var records = Enumerable.Range(0, 80).Select(r => hbu.ReadNext()).ToArray();
                    // There are exactly 80 records, since one more read returns null.
                    Assert.Null(hbu.ReadNext());
                    Assert.All(records, r => Assert.InRange(r.Fit, 0.01, 1));
                    // Averages each value over the respondents, for comparison with the generating
                    // part-worths.
                    mean = Enumerable.Range(0, hbu.ValueCount).Select(v => records.Average(r => r.Utilities[v])).ToArray();
                }
                // Values: three levels of each attribute, the nine interaction cells, the none utility.
                for (var a = 0; a < 3; a++)
                {
                    // Each attribute's generating part-worths fall from level 1 to level 3, such
                    // as 1.2, 0, -1.2 for attribute 1, so the mean estimates must fall too.
                    Assert.True(mean[3 * a] > mean[3 * a + 1] && mean[3 * a + 1] > mean[3 * a + 2], $"attribute {a + 1}: {string.Join(" ", mean)}");
                }
                // Indices 9, 11, 15 and 17 are the four corner cells of the interaction, generated
                // at +0.6, -0.6, -0.6 and +0.6 and checked against ±0.2. Index 18 is the none
                // utility, generated at 0.5.
                Assert.True(mean[9] > 0.2 && mean[11] < -0.2 && mean[15] < -0.2 && mean[17] > 0.2 && mean[18] > 0, string.Join(" ", mean));
            }
        }

        [Fact]
        public void ConstraintsHoldInEverySavedDraw()
        {
            using (var folder = new TempFolder())
            {
                CbcHbStudy.Write(folder, 30);
                // The level constraint keeps level 3 of attribute 1 at or above level 1, and the
                // linear constraint keeps attribute 3's level 3 at or above its level 1, as
                // checked below. Quick comes after setskipdraws and leaves it unchanged.
                CbcHbStudy.Run(folder, new[] { "createproject study.cho", "setattributecodingmethod 3 Linear", "setsaverandomdraws true", "setskipdraws 20",
                    "setuseconstraints true", "addlevelconstraint 1 3 1", "addlinearzeroconstraint 3 GreaterThan" }.Concat(Quick)
                    .Concat(new[] { "saveas study.cbchb", "estimateproject study.cbchb", "exit" }).ToArray());

                var draws = CbcHbStudy.ReadCsv(folder.File("study_draws.csv"));

                Assert.Equal(new[] { "ID", "Draw", "Fit", "Attribute 1: Level 1" }, draws[0].Take(4));
                // Keeping every 20th of 300 saved draws gives 15 draws per respondent, so there
                // are 1 + 30 * 15 = 451 rows.
                Assert.Equal(1 + 30 * 15, draws.Length);
                // Values start after ID, Draw and Fit, and each attribute has three columns here.
                // So v[0] and v[2] are levels 1 and 3 of attribute 1, and v[6] and v[8] are those
                // of attribute 3.
                var values = draws.Skip(1).Select(row => row.Skip(3).Select(v => double.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray()).ToArray();
                Assert.All(values, v => Assert.True(v[2] >= v[0] - 1e-9 && v[8] >= v[6] - 1e-9, string.Join(" ", v)));
                // The data favour level 1 over level 3 (1.2 against -1.2), so some draw must sit
                // on the constraint with both levels equal, which shows the constraint binds.
                Assert.Contains(values, v => Math.Abs(v[2] - v[0]) < 1e-9);
            }
        }

        [Fact]
        public void TheRespondentFilterLeavesRespondentsOut()
        {
            using (var folder = new TempFolder())
            {
                CbcHbStudy.Write(folder, 12);
                // demo.csv gives respondent r the group r mod 2 + 1, so Group equals 2 for odd r:
                // 1 % 2 + 1 = 2, while 2 % 2 + 1 = 1.
                CbcHbStudy.Run(folder, "createproject study.cho", "setburniniterations 5", "setsaveddraws 5", "setdemographicfile demo.csv",
                    "setuserespondentfilter true", "addrespondentfilter 1 Equal 2", "saveas study.cbchb", "exit");

                Assert.Contains("OK", CbcHbStudy.Start(folder, "/estimate:study.cbchb"));

                // Only the odd respondents 1 to 11 remain in the utility file.
                Assert.Equal(new[] { "1", "3", "5", "7", "9", "11" }, CbcHbStudy.ReadCsv(folder.File("study.csv")).Skip(1).Select(row => row[0]));
                Assert.False(File.Exists(folder.File("study.png")));
            }
        }

        [Fact]
        public void EstimationErrorsComeBackAsFailedResults()
        {
            using (var folder = new TempFolder())
            {
                CbcHbStudy.Write(folder, 4);
                File.Copy(folder.File("study.cho"), folder.File("gone.cho"));
                var error = string.Empty;
                // Creates a project with two burn-in and two saved draws, applies the setup and
                // saves it under the given name. It then estimates from the saved file and returns
                // the failure message; a successful estimate fails the assertion instead.
                string Estimate(string name, Action<Automation> setup)
                {
                    var project = Automation.CreateProjectFromLegacyCho(folder.File(name == "gone" ? "gone.cho" : "study.cho"), ref error);
                    project.SetBurnInIterations(2);
                    project.SetSavedDraws(2);
                    setup(project);
                    project.SaveAs(folder.File(name + ".cbchb"));
                    // gone.cho is deleted after the save, so the saved project names a choice file
                    // that no longer exists.
                    if (name == "gone")
                    {
                        File.Delete(folder.File("gone.cho"));
                    }
                    var result = Automation.EstimateProject(folder.File(name + ".cbchb"), null, null, null);
                    Assert.Equal(OperationResultStatus.Failure, result.Status);
                    return result.Message;
                }

                Assert.Equal($"The choice file ({folder.File("gone.cho")}) could not be located.", Estimate("gone", p => { }));
                // Default part-worth coding gives two parameters for each of the three attributes
                // plus one for none, which is 7, so a 3x3 matrix is refused.
                Assert.Equal("The prior covariance matrix must be 7x7, one row and column per coded parameter.", Estimate("prior", p =>
                {
                    p.SetUsePriorCovarianceMatrix(true);
                    p.SetPriorCovarianceMatrix(new double[3, 3]);
                }));
                // Each respondent in study.cho carries a single demographic value, so a covariate
                // on variable index 1, the second variable, has no value to read.
                Assert.Equal("Covariates need demographic data, and respondent 1 has no demographic variable 2.", Estimate("covariates", p =>
                {
                    p.SetAlphaMatrixType(AlphaMatrixInfo.AlphaMatrixType.Covariates);
                    p.SetCovariate(1, true, "Income", CovariateType.Continuous, 2);
                }));
                // Every demographic value the study writes is between 1 and 3, so no respondent
                // passes > 9, although all 4 were read first.
                Assert.Equal("No respondent is left after filtering (4 read).", Estimate("filtered", p =>
                {
                    p.SetUseRespondentFilter(true);
                    p.AddRespondentFilter(1, RespondentFilterComparator.GreaterThan, 9);
                }));
            }
        }
    }
}
