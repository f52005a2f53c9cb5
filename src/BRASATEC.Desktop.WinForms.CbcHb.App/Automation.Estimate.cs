/*
 * Runs a saved CBC/HB project from loading through to its result files, with no user interface.
 * EstimateProject loads the project, chooses the output folder and turns any exception into a
 * failed OperationResult. Estimate then checks the demographic and filter setup and the sizes of
 * the prior matrices against the coded parameter map. It reads and codes the qualifying
 * respondents along with their centred covariate rows, runs the hierarchical Bayes sampler with
 * the project's settings and writes the results. The respondent list and the sampler are disposed
 * when the estimation ends, whether it succeeds or throws.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using BRASATEC.Analysis.Build.Cbc.Abstractions;
using BRASATEC.Analysis.Build.Cbc.Legacy;
using BRASATEC.Analysis.Cbc.Constraints;
using BRASATEC.Analysis.Legacy.RespondentList;
using BRASATEC.Analysis.LegacyHb;
using BRASATEC.Analysis.Utilities.Providers.Individual.Hbu;
using BRASATEC.Data.Abstractions;
using BRASATEC.Data.Cbc.Abstractions;
using BRASATEC.Data.Conjoint.Attributes.Abstractions;
using BRASATEC.Data.VariableCoding.Abstractions;
using BRASATEC.Desktop.Application.Abstractions;
using BRASATEC.Files.Readers.Cbc.LegacyCho;
using BRASATEC.Files.Writers.Legacy.Csv;
using BRASATEC.Shared.OperationResult;

namespace BRASATEC.Desktop.WinForms.CbcHb.App
{
    public partial class Automation
    {
        /// <summary>
        /// Estimates the project saved in the file and writes, into the output folder or beside
        /// the project, &lt;name&gt;.csv (fit and mean coded utilities), &lt;name&gt;.hbu
        /// (part-worths per level), &lt;name&gt;_draws.csv when random draws are saved and
        /// &lt;name&gt;.png when an image format is given.
        /// </summary>
        public static OperationResult EstimateProject(string projectFile, string outputPath, ImageFormat imageFormat, Action<string> progress)
        {
            try
            {
                var project = Load(projectFile);
                // With no output path, the files go beside the project file; otherwise the folder
                // is created, and CreateDirectory leaves an existing folder as it is.
                var folder = string.IsNullOrEmpty(outputPath) ? Path.GetDirectoryName(Path.GetFullPath(projectFile)) : Directory.CreateDirectory(outputPath).FullName;
                // The output base is the folder plus the project's name without its extension, so
                // folder out and project study.cbchb give out\study, to which each writer adds its
                // suffix.
                project.Estimate(Path.Combine(folder, Path.GetFileNameWithoutExtension(projectFile)), imageFormat, progress);
                return new OperationResult { Status = OperationResultStatus.Success };
            }
            catch (Exception e)
            {
                // Only the message is kept; the exception's type and stack trace are dropped.
                return new OperationResult { Status = OperationResultStatus.Failure, Message = e.Message };
            }
        }

        private void Estimate(string outputBase, ImageFormat imageFormat, Action<string> progress)
        {
            // The path is the one saved in the project, so a choice file that has since been moved
            // fails here.
            if (!File.Exists(ChoiceFile))
            {
                throw new FileNotFoundException($"The choice file ({ChoiceFile}) could not be located.");
            }
            // The demographics object gets the culture from the configuration file before any
            // error query or read.
            var settings = new ApplicationSettings();
            settings.Load();
            Demographics.ApplicationSettings = settings;
            // A critical error in the demographics or filter setup stops the estimation; all other
            // errors are only reported through progress.
            foreach (var error in ((ISupportErrorQueries)Demographics).QueryErrors().Concat(RespondentFilters.QueryErrors()))
            {
                if (error.Type == ErrorQueryType.Critical)
                {
                    throw new Exception(error.Message);
                }
                progress?.Invoke(error.Message);
            }

            var model = GetAttributeModel();
            // The none alternative is estimated only when it is asked for and the choice file has
            // a none option.
            var includeNone = EstimateNone && NoneOption != CbcChoiceTaskNoneOption.NoOption;
            var map = new ParameterMap(model, VariableCoding, includeNone);
            // A user-supplied prior covariance matrix takes precedence; otherwise one is built
            // from PriorVariance for the coding in use, dummy or effects.
            var prior = UsePriorCovarianceMatrix ? PriorCovariances
                : VariableCoding == VariableCodingMethod.Dummy ? PriorCovarianceMatrix.Dummy(PriorVariance, model, includeNone)
                : PriorCovarianceMatrix.Effects(PriorVariance, model, includeNone);
            // Every prior must match the number of coded parameters, so a matrix set before the
            // attributes or coding changed fails here.
            CheckSize(prior, map.Count, "prior covariance matrix");
            var customPrior = AlphaMatrixType == AlphaMatrixInfo.AlphaMatrixType.CustomPrior;
            if (customPrior)
            {
                // The means are wrapped as a one-row matrix so that CheckSize can test their
                // length: 1 row of map.Count columns.
                CheckSize(new[] { CustomPriorAlphaMeans }, 1, "custom prior alpha means", map.Count);
                CheckSize(CustomPriorAlphaVariances, map.Count, "custom prior alpha variances");
            }
            // With constraints off, an empty set is checked and passed to the sampler.
            var constraints = UseConstraints ? Constraints.Constraints : new CbcConstraint[0];
            map.Check(constraints);

            using (var respondents = new RespondentList<HbRespondent>())
            {
                // Fills the list and returns one covariate row per respondent, in the same order.
                var covariates = ReadRespondents(model, includeNone, respondents);
                // A seed of 0 is replaced by the clock's tick count, so such runs differ each
                // time; the custom alpha priors are passed only in CustomPrior mode and are null
                // otherwise.
                using (var sampler = new HbSampler
                {
                    BurnInIterations = BurnInIterations,
                    SavedIterations = SavedDraws,
                    SkipDraws = SkipDraws,
                    SkipGraph = SkipGraph,
                    SkipLog = SkipLog,
                    TaskWeight = TaskWeight,
                    RandomSeed = RandomSeed != 0 ? RandomSeed : Environment.TickCount,
                    PriorDegreesOfFreedom = PriorDegreesOfFreedom,
                    PriorCovariances = prior,
                    PriorAlphaMeans = customPrior ? CustomPriorAlphaMeans : null,
                    PriorAlphaCovariances = customPrior ? CustomPriorAlphaVariances : null,
                    SaveDraws = SaveRandomDraws,
                    Constrain = betas => map.Constrain(betas, constraints),
                })
                {
                    // The total iterations are burn-in plus saved: with the defaults, 10000 +
                    // 10000 = 20000.
                    progress?.Invoke($"Estimating {respondents.Count} respondents, {map.Count} parameters, {BurnInIterations + SavedDraws} iterations");
                    sampler.Run(respondents, covariates, progress);
                    WriteResults(outputBase, model, map, respondents, sampler);
                    // The graph image is written only when a format is given.
                    if (imageFormat != null)
                    {
                        using (var graph = sampler.Graph.CreateGraph())
                        {
                            graph.Save(outputBase + ".png", imageFormat);
                        }
                    }
                    progress?.Invoke($"Results written to {outputBase}.*");
                }
            }
        }

        /// <summary>
        /// Checks a jagged matrix of rows by columns, which is square when columns is left at -1. A
        /// null matrix, or any null or wrongly sized row, fails: with map.Count 5, a 5x4 matrix
        /// throws the "must be 5x5" message.
        /// </summary>
        private static void CheckSize(double[][] matrix, int rows, string name, int columns = -1)
        {
            columns = columns < 0 ? rows : columns;
            if (matrix == null || matrix.Length != rows || matrix.Any(row => row == null || row.Length != columns))
            {
                throw new ArgumentException(columns == rows
                    ? $"The {name} must be {rows}x{rows}, one row and column per coded parameter."
                    : $"The {name} must hold {columns} values, one per coded parameter.");
            }
        }

        /// <summary>
        /// Codes the respondents that the filter qualifies, by ToBuildResp, into the list, and
        /// returns their covariate rows: 1, then the centred covariates (a categorical one with n
        /// categories as n-1 indicators). Demographics come from the demographics file when one is
        /// set, else from the choice file.
        /// </summary>
        private double[][] ReadRespondents(IAttributeModel model, bool includeNone, RespondentList<HbRespondent> respondents)
        {
            // The demographics file is loaded before any respondent is looked up in it by ID.
            if (Demographics.IsDemographicDataAvailable)
            {
                Demographics.ReadDemographicFile(CancellationToken.None);
            }
            // Covariates are used only in Covariates mode, and only those marked as included; they
            // are ordered by variable so that the row layout does not depend on the order in which
            // they were set.
            var covariates = AlphaMatrixType == AlphaMatrixInfo.AlphaMatrixType.Covariates ? Covariates.Where(c => c.Include).OrderBy(c => c.Variable).ToArray() : new CovariateInfo[0];
            var rows = new List<double[]>();
            var read = 0;
            var writer = respondents.GetWriter();
            using (var reader = LegacyChoiceFileReader.Open(ChoiceFile))
            {
                for (var respondent = reader.ReadNextRespondent(); respondent != null; respondent = reader.ReadNextRespondent())
                {
                    read++;
                    var variables = respondent.Demographics;
                    // When a demographics file is set, a respondent missing from it gets no
                    // variables at all. With the filter on, such a respondent is dropped; with
                    // covariates, it stops the estimation.
                    if (!string.IsNullOrEmpty(Demographics.DemographicsFile) && !Demographics.GetRespondent(respondent.ID, out variables))
                    {
                        variables = new double[0];
                    }
                    // Filter variables are 1-based, so variable v needs at least v values; a
                    // respondent with too few is skipped without being tested, as with variable 4
                    // and three values.
                    if (RespondentFilters.Enabled && (RespondentFilters.FilterVariables.Any(v => v > variables.Length) || !RespondentFilters.IsQualified(variables)))
                    {
                        continue;
                    }
                    // When the none alternative is not estimated, its rows are dropped from the
                    // coded tasks.
                    var coded = respondent.ToBuildResp(model, null, LegacyChoiceFileReader.GetResponseType(ChoiceFile), NoneOption, VariableCoding,
                        includeNone ? CbcBuildRespondentOptions.None : CbcBuildRespondentOptions.DropNoneRows);
                    // A respondent whose tasks all sum to zero choices carries no information and
                    // is skipped.
                    if (!coded.Tasks.Any(t => t.Y.Sum() != 0))
                    {
                        continue;
                    }
                    var hb = new HbRespondent { ID = coded.ID };
                    foreach (var task in coded.Tasks)
                    {
                        hb.Tasks.Add(task);
                    }
                    writer.Add(hb);
                    // Covariate rows are added in step with the written respondents, so row i
                    // belongs to respondent i.
                    rows.Add(CovariateRow(covariates, respondent.ID, variables));
                }
            }
            // read counts every respondent in the file, including those filtered out or skipped.
            if (rows.Count == 0)
            {
                throw new Exception($"No respondent is left after filtering ({read} read).");
            }
            writer.Close();
            // Column 0 is the intercept and stays 1; every other column is centred on its sample
            // mean, so values 1, 2 and 6 become -2, -1 and 3. With no covariates the rows have
            // length 1 and this loop does nothing.
            for (var c = 1; c < rows[0].Length; c++)
            {
                var mean = rows.Average(row => row[c]);
                rows.ForEach(row => row[c] -= mean);
            }
            return rows.ToArray();
        }

        /// <summary>
        /// A categorical covariate gets indicators for categories 1 to Levels-1, so any other
        /// value, such as 0 or Levels itself, codes as all zeros; with Levels 3, a value of 2 gives
        /// 0, 1.
        /// </summary>
        private static double[] CovariateRow(CovariateInfo[] covariates, string id, double[] variables)
        {
            var row = new List<double> { 1 };
            foreach (var covariate in covariates)
            {
                // Variable is 0-based, while the message names it 1-based.
                if (covariate.Variable >= variables.Length)
                {
                    throw new Exception($"Covariates need demographic data, and respondent {id} has no demographic variable {covariate.Variable + 1}.");
                }
                var value = variables[covariate.Variable];
                row.AddRange(covariate.Type == CovariateType.Continuous ? new[] { value } : Enumerable.Range(1, covariate.Levels - 1).Select(l => value == l ? 1.0 : 0));
            }
            return row.ToArray();
        }

        /// <summary>
        /// Writes one .csv and one .hbu record per respondent, in list order, from the sampler's
        /// average over the saved draws. The .csv holds the coded betas under the map's labels; the
        /// .hbu holds them expanded by the map. fit, betas and squares are buffers reused from one
        /// respondent to the next.
        /// </summary>
        private static void WriteResults(string outputBase, IAttributeModel model, ParameterMap map, RespondentList<HbRespondent> respondents, HbSampler sampler)
        {
            double fit = 0;
            double[] betas = null, squares = null;
            // UTF-8 without a byte-order mark.
            using (var csv = new CsvFileWriter(outputBase + ".csv", new UTF8Encoding(false)))
            using (var hbu = new LegacyUtilityFileWriter(outputBase + ".hbu", model, map.IncludeNone))
            {
                csv.WriteRecord(new object[] { "ID", "Fit" }.Concat(map.Labels));
                for (var i = 0; i < respondents.Count; i++)
                {
                    sampler.Betas.GetAverage(i, ref fit, ref betas, ref squares);
                    csv.WriteRecord(new object[] { respondents[i].ID, fit }.Concat(betas.Cast<object>()));
                    hbu.Write(respondents[i].ID, fit, map.Expand(betas));
                }
            }
            // Draws exist only when the sampler kept them; each respondent gets DrawCount rows
            // numbered from 1, each with the expanded values.
            if (sampler.Draws != null)
            {
                using (var csv = new CsvFileWriter(outputBase + "_draws.csv", new UTF8Encoding(false)))
                {
                    csv.WriteRecord(new object[] { "ID", "Draw", "Fit" }.Concat(LegacyUtilityFileWriter.GetValueLabels(model, map.IncludeNone)));
                    // A buffer of the coded length is given to Get for every draw.
                    betas = new double[map.Count];
                    for (var i = 0; i < respondents.Count; i++)
                    {
                        for (var d = 0; d < sampler.DrawCount; d++)
                        {
                            sampler.Draws.Get(i, d, ref fit, ref betas);
                            csv.WriteRecord(new object[] { respondents[i].ID, d + 1, fit }.Concat(map.Expand(betas).Cast<object>()));
                        }
                    }
                }
            }
        }
    }
}
