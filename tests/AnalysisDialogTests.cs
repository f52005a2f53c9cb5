/*
 * Tests for the CBC tie-draws and utility-calibration tools and for the file readers they use.
 * Each test writes its input files into a TempFolder and runs a tool or provider on them. It then
 * checks the OperationResult and reads the files written back through LegacyUtilityFileReader. The
 * tie-draws tests trace how draws that break a constraint are changed and how each respondent's
 * draws are averaged into one row. The calibration tests build responses from a known logit line
 * and check that its intercept and slope come back in the part-worths.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using BRASATEC.Analysis.Cbc.Constraints;
using BRASATEC.Analysis.Cbc.TieDraws;
using BRASATEC.Analysis.Cbc.UtilityCalibration;
using BRASATEC.Analysis.Utilities.Abstractions;
using BRASATEC.Analysis.Utilities.Providers.Draws.Csv;
using BRASATEC.Analysis.Utilities.Providers.Draws.Dra;
using BRASATEC.Analysis.Utilities.Providers.Individual.Hbu;
using BRASATEC.Data.Conjoint.Attributes.Abstractions;
using BRASATEC.Data.Conjoint.Attributes.Core;
using BRASATEC.Desktop.WinForms.Analysis.Cbc;
using BRASATEC.Shared.OperationResult;
using Xunit;

namespace BRASATEC.Tests
{
    /// <summary>
    /// Shared fixtures for the analysis-tool tests; Model below is used where a test does not build
    /// its own.
    /// </summary>
    public class AnalysisDialogTests
    {
        // Two categorical attributes (3 and 2 levels) and a linear one on the values 10, 20, 30.
        private static readonly AttributeModel Model = new AttributeModel(new[] { 3, 2, 3 }, new[] { "Brand", "Size", "Price" }, null,
            new[] { new double[] { 1, 2, 3 }, new double[] { 1, 2 }, new double[] { 10, 20, 30 } }, null,
            new[] { AttributeCodingMethod.Categorical, AttributeCodingMethod.Categorical, AttributeCodingMethod.Linear }, null);

        /// <summary>
        /// Utility file shared by the calibration and HBU-provider tests. Per the assertions below,
        /// it holds respondents 7 and 8 with the part-worths 1, -1, 0.5, -0.5, 0, 0.2, 0, 0 and 1,
        /// -1, 0.5, -0.5, 0, 0, 0, 0, and an interaction between its two attributes.
        /// </summary>
        private const string Hbu = "2 0 1\n2 Categorical Brand name\n1 Brand A\n2 Brand B\n2 Linear Price\n1.5 Low price\n2.5 High\n1 2\n" +
                                   "7 0.8 8\n1 -1 0.5 -0.5 0 0.2 0 0\n8 0.7 8\n1 -1 0.5 -0.5 0 0 0 0\n";

        [Fact]
        public void TieDraws_TiesTheDrawsThatBreakAConstraintAndAveragesThem()
        {
            using (var folder = new TempFolder())
            {
                // Written in a culture whose list separator is ';' and decimal mark ','.
                var culture = CultureInfo.GetCultureInfo("de-DE");
                // Each row is ID, draw number, fit, then nine values: Brand's three levels, Size's
                // two, Price's three and a none value. Respondent 1 has two draws and respondent 2
                // has one.
                var draws = folder.Write("run_draws.csv", "ID;Draw;Fit;labels\n" +
                    "1;1;0,5;1;2;-3;0,5;-0,5;-1;0;1;0,2\n" +
                    "1;2;0,7;3;1;-4;0,5;-0,5;1;0;-1;0,4\n" +
                    "2;1;0,9;0;1;-1;1;-1;0;0;0;1\n");
                var provider = new CsvFileDrawsUtilitiesProvider(draws, culture, CancellationToken.None);
                // The level constraint checks Brand's levels 0 and 1, and draw 1 breaks it with 1
                // below 2. The linear-zero constraint on Price rejects draw 1's rising -1, 0, 1
                // and keeps draw 2's falling 1, 0, -1.
                var constraints = new CbcConstraint[] { new CbcLevelConstraint(0, 0, 1), new CbcLinearZeroConstraint(2, CbcConstraintComparator.LessThan) };

                var result = new CbcTieDraws(Model, true, constraints).RunAsync(drawsProvider: provider, strNewHBUFile: folder.File("run_tiedraws.hbu"),
                    strNewCSVFile: folder.File("run_tiedraws.csv"), cultureInfo: culture, progress: null, cancellationToken: CancellationToken.None).Result;

                Assert.Equal(OperationResultStatus.Success, result.Status);
                // On success the result's Model carries the path of the new HBU file.
                Assert.Equal(folder.File("run_tiedraws.hbu"), result.Model);
                using (var reader = new LegacyUtilityFileReader(result.Model))
                {
                    // The output keeps a none value, which matches the None column in the CSV
                    // header below.
                    Assert.True(reader.HasNone);
                    var first = reader.ReadNext();
                    Assert.Equal("1", first.ID);
                    // Fit is the mean over the respondent's draws: (0.5 + 0.7) / 2 = 0.6. Brand
                    // averages the tied draw 1 with draw 2: (1.5 + 3) / 2 = 2.25, (1.5 + 1) / 2 =
                    // 1.25 and (-3 - 4) / 2 = -3.5. Price averages 0, 0, 0 with 1, 0, -1 to give
                    // 0.5, 0, -0.5, and none gives (0.2 + 0.4) / 2 = 0.3.
                    Assert.Equal(0.6, first.Fit, 12);
                    // Draw 1 ties Brand's first two levels at 1.5 and zeroes Price's rising slope.
                    Assert.Equal(new[] { 2.25, 1.25, -3.5, 0.5, -0.5, 0.5, 0, -0.5, 0.3 }, first.Utilities.Select(v => Math.Round(v, 12)));
                    var second = reader.ReadNext();
                    // Respondent 2 has a single draw, so nothing is averaged. Brand's 0 and 1
                    // break the constraint and tie at 0.5, Price's rising -1, 0, 1 is zeroed, and
                    // Size and none are kept.
                    Assert.Equal(new[] { 0.5, 0.5, -1, 1, -1, 0, 0, 0, 1 }, second.Utilities.Select(v => Math.Round(v, 12)));
                    // After the last respondent, ReadNext returns null.
                    Assert.Null(reader.ReadNext());
                }
                var csv = File.ReadAllLines(folder.File("run_tiedraws.csv"));
                // The header uses the culture's ';' separator and has one column per attribute
                // level, each named "attribute: Level n", plus None.
                Assert.Equal("ID;Fit;Brand: Level 1;Brand: Level 2;Brand: Level 3;Size: Level 1;Size: Level 2;Price: Level 1;Price: Level 2;Price: Level 3;None", csv[0]);
                // Numbers are written with the culture's decimal comma.
                Assert.StartsWith("1;0,6;2,25;1,25;-3,5;", csv[1]);
            }
        }

        [Fact]
        public void TieDraws_ChainedLevelConstraintsAllHold()
        {
            // Three levels with no labels, values or coding given; the draw below has exactly
            // three values.
            var model = new AttributeModel(new[] { 3 }, null, null, null, null, null, null);
            using (var folder = new TempFolder())
            {
                var draws = folder.Write("x_draws.csv", "ID,Draw,Fit,a,b,c\n1,1,0.5,-1,0,1\n");
                // Two overlapping level constraints, level 0 against 1 and level 1 against 2, both
                // broken by -1, 0, 1. All three levels end at their mean, 0, which shows both
                // constraints hold together.
                var constraints = new CbcConstraint[] { new CbcLevelConstraint(0, 0, 1), new CbcLevelConstraint(0, 1, 2) };
                var result = new CbcTieDraws(model, false, constraints).RunAsync(new CsvFileDrawsUtilitiesProvider(draws, CultureInfo.InvariantCulture, CancellationToken.None),
                    folder.File("x.hbu"), folder.File("x.csv"), CultureInfo.InvariantCulture, null, CancellationToken.None).Result;

                Assert.Equal(OperationResultStatus.Success, result.Status);
                using (var reader = new LegacyUtilityFileReader(result.Model))
                {
                    var values = reader.ReadNext().Utilities;
                    Assert.All(values, v => Assert.Equal(0, v, 6));
                }
            }
        }

        [Fact]
        public void TieDraws_FailsWithAMessage_WhenTheDrawsDoNotFitTheAttributesOrTheConstraints()
        {
            using (var folder = new TempFolder())
            {
                // This draw has only two values, while Model needs 3 + 2 + 3 of them.
                var draws = folder.Write("x_draws.csv", "ID,Draw,Fit,a,b\n1,1,0.5,1,2\n");
                var provider = new CsvFileDrawsUtilitiesProvider(draws, CultureInfo.InvariantCulture, CancellationToken.None);
                // The same provider serves both runs, so each failure below comes from a different
                // check.
                var tooShort = new CbcTieDraws(Model, false, null).RunAsync(provider, folder.File("x.hbu"), folder.File("x.csv"), CultureInfo.InvariantCulture, null, CancellationToken.None).Result;
                // Attribute index 1 (Size) has only levels 0 and 1, so level 2 does not exist. The
                // message names it by its one-based number, "attribute 2".
                var badConstraint = new CbcTieDraws(Model, false, new CbcConstraint[] { new CbcLevelConstraint(1, 0, 2) })
                    .RunAsync(provider, folder.File("x.hbu"), folder.File("x.csv"), CultureInfo.InvariantCulture, null, CancellationToken.None).Result;

                Assert.Equal(OperationResultStatus.Failure, tooShort.Status);
                Assert.Contains("2 values", tooShort.Message);
                Assert.Equal(OperationResultStatus.Failure, badConstraint.Status);
                Assert.Contains("attribute 2", badConstraint.Message);
            }
        }

        [Fact]
        public void Runs_EndCanceled_WhenCanceled()
        {
            using (var folder = new TempFolder())
            {
                var draws = folder.Write("x_draws.csv", "ID,Draw,Fit,a,b,c\n1,1,0.5,-1,0,1\n");
                var hbu = folder.Write("x.hbu", Hbu);
                var cal = folder.Write("x.cal", "7 2 2\n50 1 1\n20 2 2\n");
                // The token is canceled before any of the work starts.
                var canceled = new CancellationToken(true);
                var model = new AttributeModel(new[] { 3 }, null, null, null, null, null, null);

                var tie = new CbcTieDraws(model, false, null).RunAsync(new CsvFileDrawsUtilitiesProvider(draws, CultureInfo.InvariantCulture, CancellationToken.None),
                    folder.File("t.hbu"), folder.File("t.csv"), CultureInfo.InvariantCulture, null, canceled).Result;
                var calibrate = new CbcUtilityCalibrate().Calibrate(cal, hbu, folder.File("x_calib.hbu"), 0, 100, true, null, canceled);

                Assert.Equal(OperationResultStatus.eCanceled, tie.Status);
                Assert.Equal(OperationResultStatus.Canceled, calibrate.Status);
                // The CSV draws provider checks the token in its constructor and throws, instead
                // of returning a status.
                Assert.Throws<OperationCanceledException>(() => new CsvFileDrawsUtilitiesProvider(draws, CultureInfo.InvariantCulture, canceled));
            }
        }

        [Fact]
        public void Calibrate_FitsTheLogitOfTheResponsesToThePartWorthSums()
        {
            using (var folder = new TempFolder())
            {
                var hbu = folder.Write("Study.hbu", Hbu);
                // Responses from a = 0.2, b = 0.5 for concepts whose part-worth sums are 1.5, -1.5
                // and 0.7 (Brand A at the High price, with 0.2 from its interaction cell).
                string Response(double u) => (100 / (1 + Math.Exp(-(0.2 + 0.5 * u)))).ToString("R", CultureInfo.InvariantCulture);
                // Each row is a response followed by a concept's levels. The concepts (1,1), (2,2)
                // and (1,2) have part-worth sums of 1 + 0.5 = 1.5, -1 - 0.5 = -1.5 and 1 - 0.5 +
                // 0.2 = 0.7 for respondent 7.
                var cal = folder.Write("Study.cal", $"7 3 2\n{Response(1.5)} 1 1\n{Response(-1.5)} 2 2\n{Response(0.7)} 1 2\n");
                var output = folder.File("Study_calib.hbu");

                // The 0 and 100 bound the response scale, and logit(response / 100) is fitted
                // against the part-worth sums, which gives back a = 0.2 and b = 0.5.
                var result = new CbcUtilityCalibrate().Calibrate(cal, hbu, output, 0, 100, true, null, CancellationToken.None);

                Assert.Equal(OperationResultStatus.Success, result.Status);
                // Model here is text rather than a path, and it ends with a line break on any
                // platform once "\r" is stripped.
                Assert.EndsWith("\n", result.Model.Replace("\r", ""));
                using (var reader = new LegacyUtilityFileReader(output))
                {
                    // Respondent 7's main effects become b·u + a/2, since the intercept 0.2 is
                    // split over the two attributes: 0.5·1 + 0.1 = 0.6 and 0.5·0.5 + 0.1 = 0.35.
                    // The interaction cell 0.2 is only scaled, to 0.1.
                    Assert.Equal(new[] { 0.6, -0.4, 0.35, -0.15, 0, 0.1, 0, 0 }, reader.ReadNext().Utilities.Select(v => Math.Round(v, 9)));
                    // Respondent 8 has no rows in the calibration file, and its part-worths are
                    // written unchanged.
                    Assert.Equal(new[] { 1, -1, 0.5, -0.5, 0, 0, 0, 0 }, reader.ReadNext().Utilities);
                }
                // The output file from the first run now exists, and with this flag false the call
                // fails.
                var refused = new CbcUtilityCalibrate().Calibrate(cal, hbu, output, 0, 100, false, null, CancellationToken.None);
                Assert.Equal(OperationResultStatus.Failure, refused.Status);
                // A scale running from 100 to 100 has no width, so the call fails.
                var badScale = new CbcUtilityCalibrate().Calibrate(cal, hbu, output, 100, 100, true, null, CancellationToken.None);
                Assert.Equal(OperationResultStatus.Failure, badScale.Status);
            }
        }

        [Fact]
        public void HbuProvider_GivesTheAttributeModelAndNoneOfTheFile()
        {
            using (var folder = new TempFolder())
            {
                // Changing the header's second number to 1 makes the provider report a none
                // parameter.
                var metaData = new LegacyUtilityFileDataProvider(folder.Write("x.hbu", Hbu.Replace("2 0 1", "2 1 1")))
                    .GetConjointMetaDataAsync(CancellationToken.None).Result;

                Assert.True(metaData.ContainsNoneParameter);
                Assert.Equal(new[] { "Brand name", "Price" }, metaData.Model.Select(a => a.Label));
                Assert.Equal(new[] { "Low price", "High" }, metaData.Model[1].Select(l => l.Label));
                // A linear attribute's levels take their values from the number before each label.
                Assert.Equal(new[] { 1.5, 2.5 }, metaData.Model[1].Select(l => l.Value));
                Assert.Equal(new[] { AttributeCodingMethod.Categorical, AttributeCodingMethod.Linear }, metaData.Model.AttributeCodingMethods);
                Assert.True(metaData.Model.HasInteraction(0, 1));
                // An unknown coding name makes the constructor throw a FormatException.
                Assert.Throws<FormatException>(() => new LegacyUtilityFileDataProvider(folder.Write("bad.hbu", "2 0 0\n2 Sideways Brand\n")));
            }
        }

        [Fact]
        public void Dialogs_Construct()
        {
            // The tie-draws dialog reads its description from its resources.
            using (var tieDraws = new TieDrawsForm())
            using (new UtilityCalibrateForm())
            {
                // The description control is looked up by name among all nested controls, and
                // there must be exactly one.
                Assert.Contains("_tiedraws", tieDraws.Controls.Find("lblDescription", true).Single().Text);
            }
        }

        [Fact]
        public void DraProvider_GivesEachRespondentsDrawsInFileOrder()
        {
            using (var folder = new TempFolder())
            {
                // Each line is one draw: respondent ID, a fit in thousandths (500 gives 0.5), then
                // fields up to the three utilities at the end. Respondent 6's two draws come
                // before respondent 5.
                var dra = folder.Write("run.dra", "6 500 1 3 0 1 0.1 0.2 0.3\n6 700 1 3 0 2 0.3 0.2 0.1\n5 900 1 3 0 1 1 2 3\n");
                var provider = new DraFileDrawsUtilitiesProvider(dra, CancellationToken.None);

                // IDs appear once each, in the order of their first line.
                Assert.Equal(new[] { "6", "5" }, provider.GetRespondentIdsAsync(CancellationToken.None).Result);
                var draws = provider.GetDrawsAsync("6", CancellationToken.None).Result;
                Assert.Equal(new[] { 0.5, 0.7 }, draws.Select(d => d.Fit));
                Assert.Equal(new[] { 0.3, 0.2, 0.1 }, draws[1].Utilities);
            }
        }
    }
}
