using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using BRASATEC.Analysis.Utilities.Abstractions;
using BRASATEC.Analysis.Utilities.Providers.Individual.Hbu;
using BRASATEC.Data.Conjoint.Attributes.Abstractions;
using BRASATEC.Files.Readers.Conjoint.LegacyCalib;
using BRASATEC.Shared.OperationResult;
using BRASATEC.Shared.Progress.Abstractions;

namespace BRASATEC.Analysis.Cbc.UtilityCalibration
{
    /// <summary>
    /// Scales each respondent's part-worths for purchase likelihood. The responses to the
    /// calibration concepts, taken as likelihoods between the scale's min and max, are fitted as
    /// ln(p / (1 - p)) = a + b * U, U being the sum of the concept's part-worths. Every value is
    /// then multiplied by b and a is shared out over the attributes with levels, so that a concept
    /// with a level of each sums to a + b * U.
    /// </summary>
    public class CbcUtilityCalibrate
    {
        /// <summary>
        /// Likelihoods are kept this far from 0 and 1, where the logit is infinite.
        /// </summary>
        private const double Limit = 0.01;

        /// <summary>
        /// Writes the calibrated part-worths to a new .hbu file, which must not exist unless
        /// <paramref name="overwrite"/> is set. Respondents without two calibration concepts of
        /// different utility are written unchanged. The result's Model is a summary ending with a
        /// line break.
        /// </summary>
        public OperationResult<string> Calibrate(string calFile, string hbuFile, string outputFile, double min, double max, bool overwrite,
            IProgress<ProgressUpdate> progress, CancellationToken cancellationToken)
        {
            try
            {
                if (!(max > min))
                {
                    throw new ArgumentException("The response scale's max must be above its min.");
                }
                if (!overwrite && File.Exists(outputFile))
                {
                    throw new IOException($"The file '{outputFile}' exists already.");
                }

                var calibrations = new LegacyCalibFileReader(calFile);
                IAttributeModel model;
                bool hasNone;
                var records = new List<UtilityRecord>();
                using (var reader = new LegacyUtilityFileReader(hbuFile))
                {
                    model = reader.Model;
                    hasNone = reader.HasNone;
                    for (var record = reader.ReadNext(); record != null; record = reader.ReadNext())
                    {
                        records.Add(record);
                    }
                }

                var offsets = LegacyUtilityFileWriter.GetAttributeOffsets(model);
                var slopes = new List<double>();
                var intercepts = new List<double>();
                using (var writer = new LegacyUtilityFileWriter(outputFile, model, hasNone))
                {
                    for (var r = 0; r < records.Count; r++)
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        var record = records[r];
                        var info = int.TryParse(record.ID, NumberStyles.Integer, CultureInfo.InvariantCulture, out var id) ? calibrations[id] : null;
                        if (info != null && Fit(model, offsets, record.Utilities, info, min, max, out var a, out var b))
                        {
                            record.Utilities = Scale(model, offsets, record.Utilities, a, b);
                            slopes.Add(b);
                            intercepts.Add(a);
                        }
                        writer.Write(record.ID, record.Fit, record.Utilities);
                        progress?.Report(new ProgressUpdate((r + 1.0) / records.Count, $"Respondent {r + 1} of {records.Count}"));
                    }
                }

                var summary = new StringBuilder();
                summary.AppendLine($"Calibrated {slopes.Count} of {records.Count} respondents.");
                if (slopes.Count > 0)
                {
                    summary.AppendLine(string.Format(CultureInfo.InvariantCulture, "Mean scale factor {0:0.####}, mean intercept {1:0.####}.", slopes.Average(), intercepts.Average()));
                }
                if (slopes.Count < records.Count)
                {
                    summary.AppendLine($"{records.Count - slopes.Count} respondents without two calibration concepts of different utility were written unchanged.");
                }
                return new OperationResult<string> { Status = OperationResultStatus.Success, Model = summary.ToString() };
            }
            catch (OperationCanceledException)
            {
                return new OperationResult<string> { Status = OperationResultStatus.Canceled };
            }
            catch (Exception e)
            {
                return new OperationResult<string> { Status = OperationResultStatus.Failure, Message = e.Message };
            }
        }

        /// <summary>
        /// The least-squares line through (U, logit p) of a respondent's concepts; false when the
        /// concepts' utilities do not differ.
        /// </summary>
        private static bool Fit(IAttributeModel model, int[] offsets, double[] values, LegacyCalibFileRespondentInfo info, double min, double max, out double a, out double b)
        {
            a = b = 0;
            var u = info.CalibrationInfo.Select(c => ConceptUtility(model, offsets, values, c.Levels, info.RespNum)).ToArray();
            var y = info.CalibrationInfo.Select(c =>
            {
                var p = Math.Min(1 - Limit, Math.Max(Limit, (c.Response - min) / (max - min)));
                return Math.Log(p / (1 - p));
            }).ToArray();
            if (u.Length < 2)
            {
                return false;
            }
            var meanU = u.Average();
            var meanY = y.Average();
            var sxx = u.Sum(x => (x - meanU) * (x - meanU));
            if (sxx < 1e-12)
            {
                return false;
            }
            b = u.Select((x, c) => (x - meanU) * (y[c] - meanY)).Sum() / sxx;
            a = meanY - b * meanU;
            return true;
        }

        /// <summary>
        /// The sum of a concept's part-worths and interaction cells. Levels are 1-based, 0 leaves
        /// the attribute out; for an attribute without levels the number is its value.
        /// </summary>
        private static double ConceptUtility(IAttributeModel model, int[] offsets, double[] values, int[] levels, int respondent)
        {
            if (levels.Length != model.Count)
            {
                throw new FormatException($"The calibration concepts of respondent {respondent} have {levels.Length} attributes; the part-worths have {model.Count}.");
            }
            double Factor(int a) => model[a].Count == 0 ? levels[a] : levels[a] > 0 ? 1 : 0;
            int Index(int a)
            {
                if (model[a].Count > 0 && (levels[a] < 0 || levels[a] > model[a].Count))
                {
                    throw new FormatException($"Level {levels[a]} of attribute {a + 1} (respondent {respondent}) is not in the part-worths file.");
                }
                return model[a].Count == 0 ? 0 : Math.Max(0, levels[a] - 1);
            }

            var sum = 0.0;
            for (var a = 0; a < model.Count; a++)
            {
                sum += values[offsets[a] + Index(a)] * Factor(a);
            }
            var cell = offsets[model.Count];
            foreach (var interaction in LegacyUtilityFileWriter.GetInteractions(model))
            {
                int a1 = interaction.FirstAttribute, a2 = interaction.SecondAttribute;
                sum += values[cell + Index(a1) * Math.Max(1, model[a2].Count) + Index(a2)] * Factor(a1) * Factor(a2);
                cell += Math.Max(1, model[a1].Count) * Math.Max(1, model[a2].Count);
            }
            return sum;
        }

        private static double[] Scale(IAttributeModel model, int[] offsets, double[] values, double a, double b)
        {
            var scaled = values.Select(v => v * b).ToArray();
            var withLevels = Enumerable.Range(0, model.Count).Where(i => model[i].Count > 0).ToList();
            foreach (var i in withLevels)
            {
                for (var l = 0; l < model[i].Count; l++)
                {
                    scaled[offsets[i] + l] += a / withLevels.Count;
                }
            }
            return scaled;
        }
    }
}
