/*
 * Reads each respondent's draws from a provider and makes every draw obey the given constraints,
 * tying values until none is broken or a pass limit is reached. It then averages the tied draws
 * into one row per respondent, which goes to both the .hbu and the CSV writer. The constructor
 * fixes the value offsets that every index uses. Slope and SetSlope both use the attribute's
 * centred level values, so setting a slope and reading it back agree. Errors and cancellation come
 * back as a result status instead of being thrown.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BRASATEC.Analysis.Cbc.Constraints;
using BRASATEC.Analysis.Utilities.Abstractions;
using BRASATEC.Analysis.Utilities.Providers.Individual.Hbu;
using BRASATEC.Data.Conjoint.Attributes.Abstractions;
using BRASATEC.Data.Conjoint.Attributes.Core.Extensions;
using BRASATEC.Files.Writers.Legacy.Csv;
using BRASATEC.Shared.OperationResult;
using BRASATEC.Shared.Progress.Abstractions;

namespace BRASATEC.Analysis.Cbc.TieDraws
{
    /// <summary>
    /// Turns each respondent's random draws (per-level values, in the .hbu value order) into one
    /// set of utilities: in each draw the values that break a constraint are tied (set to their
    /// mean, or a linear coefficient of the wrong sign to zero) until every constraint holds, then
    /// the draws are averaged.
    /// </summary>
    public class CbcTieDraws
    {
        /// <summary>
        /// Tying one constraint can break another that already held, so the constraints are re-run
        /// in passes; after this many passes the values are returned as they stand.
        /// </summary>
        private const int MaxPasses = 1000;
        /// <summary>
        /// Differences within this margin count as holding, so values just tied by averaging do not
        /// set off another tie through rounding.
        /// </summary>
        private const double Tolerance = 1e-9;

        private readonly IAttributeModel _model;
        private readonly bool _hasNone;
        private readonly CbcConstraint[] _constraints;
        /// <summary>
        /// The index of each attribute's first value in a draw: level l of attribute a is at
        /// _offsets[a] + l.
        /// </summary>
        private readonly int[] _offsets;

        /// <summary>
        /// The constraints use 0-based attribute and level numbers; null means none.
        /// </summary>
        public CbcTieDraws(IAttributeModel attributeModel, bool hasNoneParameter, CbcConstraint[] constraints)
        {
            _model = attributeModel;
            _hasNone = hasNoneParameter;
            _constraints = constraints ?? new CbcConstraint[0];
            _offsets = LegacyUtilityFileWriter.GetAttributeOffsets(attributeModel);
        }

        /// <summary>
        /// Writes the tied utilities to a new .hbu file and to a CSV file (ID, fit, one column per
        /// value) in the culture given. The result's Model is the .hbu file name.
        /// </summary>
        public async Task<OperationResult<string>> RunAsync(IUtilityDrawsProvider drawsProvider, string strNewHBUFile, string strNewCSVFile,
            CultureInfo cultureInfo, IProgress<ProgressUpdate> progress, CancellationToken cancellationToken)
        {
            try
            {
                // The check runs before the writers are opened, so a constraint that does not fit
                // fails before any output file is created.
                CheckConstraints();
                var labels = LegacyUtilityFileWriter.GetValueLabels(_model, _hasNone);
                var ids = (await drawsProvider.GetRespondentIdsAsync(cancellationToken)).ToList();
                using (var hbu = new LegacyUtilityFileWriter(strNewHBUFile, _model, _hasNone))
                using (var csv = new CsvFileWriter(strNewCSVFile, new UTF8Encoding(false), cultureInfo))
                {
                    // Each draw must have exactly as many values as there are labels; a draw of
                    // another length throws FormatException, which the catch below turns into a
                    // Failure.
                    csv.WriteRecord(new object[] { "ID", "Fit" }.Concat(labels));
                    for (var r = 0; r < ids.Count; r++)
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        var draws = await drawsProvider.GetDrawsAsync(ids[r], cancellationToken);
                        var mean = new double[labels.Length];
                        foreach (var draw in draws)
                        {
                            if (draw.Utilities.Length != labels.Length)
                            {
                                throw new FormatException($"Respondent {ids[r]} has draws of {draw.Utilities.Length} values; the attributes give {labels.Length}.");
                            }
                            var values = Tie(draw.Utilities);
                            for (var v = 0; v < values.Length; v++)
                            {
                                // Dividing each term by the count builds the mean as it goes:
                                // draws of 1 and 3 give 0.5 + 1.5 = 2. With no draws, mean stays
                                // zero and Average below throws, giving a Failure.
                                mean[v] += values[v] / draws.Count;
                            }
                        }
                        var fit = draws.Average(d => d.Fit);
                        hbu.Write(ids[r], fit, mean);
                        csv.WriteRecord(new object[] { ids[r], fit }.Concat(mean.Cast<object>()));
                        // Reports the share of respondents done; respondent 3 of 4 reports 0.75.
                        progress?.Report(new ProgressUpdate((r + 1.0) / ids.Count, $"Respondent {r + 1} of {ids.Count}"));
                    }
                }
                return new OperationResult<string> { Status = OperationResultStatus.Success, Model = strNewHBUFile };
            }
            catch (OperationCanceledException)
            {
                // This catch comes before the general one so that cancellation, whether from the
                // token check or from the provider, is reported as Canceled rather than as
                // Failure.
                return new OperationResult<string> { Status = OperationResultStatus.Canceled };
            }
            catch (Exception e)
            {
                return new OperationResult<string> { Status = OperationResultStatus.Failure, Message = e.Message };
            }
        }

        /// <summary>
        /// A copy of one draw's values with every constraint tied.
        /// </summary>
        private double[] Tie(double[] draw)
        {
            // Ties are made on a copy, so the provider's draw is left unchanged.
            var values = (double[])draw.Clone();
            for (var pass = 0; pass < MaxPasses; pass++)
            {
                var tied = false;
                foreach (var constraint in _constraints)
                {
                    // The |= still runs every constraint after one has tied; a pass in which no
                    // constraint ties ends the loop.
                    tied |= Tie(constraint, values);
                }
                if (!tied)
                {
                    break;
                }
            }
            return values;
        }

        private bool Tie(CbcConstraint constraint, double[] values)
        {
            switch (constraint)
            {
                case CbcLevelConstraint level:
                    var i1 = _offsets[level.Attribute] + level.Level1;
                    var i2 = _offsets[level.Attribute] + level.Level2;
                    // Level1 must be at least Level2. When it is lower, both take their mean: 1
                    // and 3 become 2 and 2.
                    if (values[i1] >= values[i2] - Tolerance)
                    {
                        return false;
                    }
                    values[i1] = values[i2] = (values[i1] + values[i2]) / 2;
                    return true;
                case CbcLinearZeroConstraint zero:
                    // A linear coefficient with the wrong sign is set to zero, which zeroes all of
                    // that attribute's values.
                    if (Holds(Slope(zero.Attribute, values), zero.Comparator, 0))
                    {
                        return false;
                    }
                    SetSlope(zero.Attribute, values, 0);
                    return true;
                case CbcTwoLinearsConstraint two:
                    var b1 = Slope(two.Attribute, values);
                    var b2 = Slope(two.Attribute2, values);
                    if (Holds(b1, two.Comparator, b2))
                    {
                        return false;
                    }
                    // Both coefficients take their mean: with GreaterThan, b1 = 0.2 and b2 = 0.6
                    // fail, and both become 0.4.
                    SetSlope(two.Attribute, values, (b1 + b2) / 2);
                    SetSlope(two.Attribute2, values, (b1 + b2) / 2);
                    return true;
                default:
                    return false;
            }
        }

        private static bool Holds(double b1, CbcConstraintComparator comparator, double b2)
        {
            // Any comparator other than GreaterThan is read as "at most".
            return comparator == CbcConstraintComparator.GreaterThan ? b1 >= b2 - Tolerance : b1 <= b2 + Tolerance;
        }

        /// <summary>
        /// The linear coefficient of an attribute: its one value when it has no levels, else the
        /// fit of its per-level values on the centred level values.
        /// </summary>
        private double Slope(int attribute, double[] values)
        {
            // Least-squares slope through the origin, sum(c·v) / sum(c²). For centred levels -1,
            // 0, 1 and values 0, 1, 4 it gives 4 / 2 = 2. Centred values that are all zero give 0.
            var centred = _model[attribute].GetLevelValues(true).ToArray();
            var squares = centred.Sum(c => c * c);
            if (centred.Length == 0)
            {
                return values[_offsets[attribute]];
            }
            return squares == 0 ? 0 : centred.Select((c, l) => c * values[_offsets[attribute] + l]).Sum() / squares;
        }

        private void SetSlope(int attribute, double[] values, double slope)
        {
            // DefaultIfEmpty(1) treats an attribute without levels as a single value set equal to
            // the slope, matching Slope. For levels, each value becomes centred·slope, so anything
            // off the line is dropped.
            var centred = _model[attribute].GetLevelValues(true).DefaultIfEmpty(1).ToArray();
            for (var l = 0; l < centred.Length; l++)
            {
                values[_offsets[attribute] + l] = centred[l] * slope;
            }
        }

        private void CheckConstraints()
        {
            foreach (var constraint in _constraints)
            {
                var attributes = constraint is CbcTwoLinearsConstraint two ? new[] { two.Attribute, two.Attribute2 } : new[] { constraint.Attribute };
                var levels = constraint is CbcLevelConstraint level ? new[] { level.Level1, level.Level2 } : new int[0];
                // Every attribute number must be in the model. Level numbers are checked against
                // the level count of constraint.Attribute.
                if (attributes.Any(a => a < 0 || a >= _model.Count) || levels.Any(l => l < 0 || l >= _model[constraint.Attribute].Count))
                {
                    throw new ArgumentException($"A constraint on attribute {constraint.Attribute + 1} does not fit the attributes of the draws.");
                }
            }
        }
    }
}
