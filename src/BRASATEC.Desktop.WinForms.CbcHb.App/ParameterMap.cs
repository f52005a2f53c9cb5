/*
 * Codes one made-up choice task, with a concept for each attribute level and each interaction
 * cell, to learn which coded row stands for each per-level value. From those rows it derives the
 * labels and value rows that Expand turns into part-worths. Check screens constraints before use,
 * and Constrain runs Apply over them in passes, editing a copy of the coefficients until a pass
 * changes nothing. The two offset arrays, filled in the constructor, are what Apply uses to find
 * an attribute's coefficients and value rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRASATEC.Analysis.Build.Cbc.Abstractions;
using BRASATEC.Analysis.Build.Cbc.Legacy;
using BRASATEC.Analysis.Cbc.Constraints;
using BRASATEC.Analysis.Mathematics.Core.Statistics;
using BRASATEC.Analysis.Utilities.Providers.Individual.Hbu;
using BRASATEC.Data.Cbc.Abstractions;
using BRASATEC.Data.Conjoint.Attributes.Abstractions;
using BRASATEC.Data.Conjoint.Attributes.Core.Extensions;
using BRASATEC.Data.VariableCoding.Abstractions;

namespace BRASATEC.Desktop.WinForms.CbcHb.App
{
    /// <summary>
    /// The coded parameters of a model in the column order of ToBuildResp (main effects,
    /// interactions, none last), and the per-level values of the .hbu order: for each attribute
    /// max(1, level count) part-worths, for each interaction its cells (first attribute's level
    /// outer), then the none utility. Each value is a coded row, as ToBuildResp codes that level,
    /// times the coefficients; LegacyUtilityFileWriter gives their labels.
    /// </summary>
    public class ParameterMap
    {
        private readonly IAttributeModel _model;
        private readonly VariableCodingMethod _coding;
        /// <summary>
        /// Index of attribute a's first coefficient, which is the number of columns labelled before
        /// it.
        /// </summary>
        private readonly int[] _mainOffsets;
        /// <summary>
        /// Index of attribute a's first value row in ValueRows.
        /// </summary>
        private readonly int[] _valueOffsets;

        public int Count { get; }

        public bool IncludeNone { get; }

        public string[] Labels { get; }

        public double[][] ValueRows { get; }

        public ParameterMap(IAttributeModel model, VariableCodingMethod coding, bool includeNone)
        {
            _model = model;
            _coding = coding;
            IncludeNone = includeNone;
            Count = model.GetCodedParameterCount(coding, includeNone: includeNone);
            _mainOffsets = new int[model.Count];
            _valueOffsets = new int[model.Count];
            var labels = new List<string>();
            var concepts = new List<double[]>();
            var kept = new List<(int Start, int Length)>();
            for (var a = 0; a < model.Count; a++)
            {
                _mainOffsets[a] = labels.Count;
                _valueOffsets[a] = concepts.Count;
                // An attribute with no main-effect columns adds no labels but still gets value
                // rows.
                if (model.GetMainEffectCount(a) > 0)
                {
                    labels.AddRange(ColumnLabels(a));
                }
                // Math.Max keeps one row, for level 1, even for an attribute with no levels.
                for (var l = 1; l <= Math.Max(1, model[a].Count); l++)
                {
                    concepts.Add(Concept((a, l)));
                    // A main-effect value keeps only its attribute's own columns, e.g. columns 3
                    // and 4 for an attribute at offset 3 with two codes.
                    kept.Add((_mainOffsets[a], model.GetMainEffectCount(a)));
                }
            }
            foreach (var interaction in LegacyUtilityFileWriter.GetInteractions(model))
            {
                int a1 = interaction.FirstAttribute, a2 = interaction.SecondAttribute;
                var start = labels.Count;
                // Every code of the first attribute paired with every code of the second, e.g. 2
                // codes by 3 codes give 6 labels.
                labels.AddRange(from x in ColumnLabels(a1) from y in ColumnLabels(a2) select $"{x} x {y}");
                for (var l1 = 1; l1 <= Math.Max(1, model[a1].Count); l1++)
                {
                    for (var l2 = 1; l2 <= Math.Max(1, model[a2].Count); l2++)
                    {
                        concepts.Add(Concept((a1, l1), (a2, l2)));
                        // An interaction cell keeps all of the interaction's columns, but none of
                        // the main-effect columns that its concept also codes.
                        kept.Add((start, labels.Count - start));
                    }
                }
            }

            // The rows come from the task coder itself, on one made-up task with a concept per value.
            var respondent = new CbcRespondent();
            // Responses are zeros of the same length, one per concept; row v of X is paired with
            // kept[v] below, so it must be concept v.
            respondent.AddTask(new CbcChoiceTask { Concepts = concepts.ToArray(), Responses = new double[concepts.Count] });
            var rows = respondent.ToBuildResp(model, null, CbcChoiceTaskResponseType.Choice, CbcChoiceTaskNoneOption.NoOption, coding,
                CbcBuildRespondentOptions.None).Tasks[0].X;
            var values = rows.Select((row, v) =>
            {
                var value = new double[Count];
                // Columns outside the kept range stay zero, so a cell's value holds only its
                // interaction terms.
                Array.Copy(row, kept[v].Start, value, kept[v].Start, kept[v].Length);
                return value;
            }).ToList();
            if (includeNone)
            {
                // The none value is a unit row on the last coefficient, so its value is that
                // coefficient itself.
                values.Add(new double[Count]);
                values[values.Count - 1][Count - 1] = 1;
                labels.Add("None");
            }
            ValueRows = values.ToArray();
            Labels = labels.ToArray();
        }

        /// <summary>
        /// The per-level values of the coefficients, in the .hbu order.
        /// </summary>
        public double[] Expand(double[] betas)
        {
            // Gives one value per value row, so the result has as many entries as ValueRows.
            return LinearAlgebra.Multiply(ValueRows, betas);
        }

        /// <summary>
        /// Throws when a constraint names a single-parameter (linear) attribute that is coded by level.
        /// </summary>
        public void Check(IEnumerable<CbcConstraint> constraints)
        {
            foreach (var constraint in constraints)
            {
                // Only the two slope constraints are screened; a level constraint yields no
                // attributes here and always passes.
                var attributes = constraint is CbcTwoLinearsConstraint two ? new[] { constraint.Attribute, two.Attribute2 } :
                    constraint is CbcLinearZeroConstraint ? new[] { constraint.Attribute } : new int[0];
                // The first attribute that is out of range, coded by level, or lacks exactly one
                // main-effect column throws.
                foreach (var a in attributes.Where(a => a >= _model.Count || IsCodedByLevel(a) || _model.GetMainEffectCount(a) != 1))
                {
                    throw new ArgumentException($"The constraint on attribute {a + 1} needs an attribute with one linear parameter.");
                }
            }
        }

        /// <summary>
        /// Ties the coefficients so that each constraint holds: two part-worths or two slopes in the
        /// wrong order are set to their mean, a slope of the wrong sign to zero.
        /// </summary>
        public double[] Constrain(double[] betas, CbcConstraint[] constraints)
        {
            var result = (double[])betas.Clone();
            // Tying one pair can break a constraint already met, so passes repeat; after 25 the
            // copy is returned even if some constraint still fails.
            for (var pass = 0; pass < 25; pass++)
            {
                var changed = false;
                foreach (var constraint in constraints)
                {
                    changed |= Apply(constraint, result);
                }
                if (!changed)
                {
                    break;
                }
            }
            return result;
        }

        private bool Apply(CbcConstraint constraint, double[] betas)
        {
            var a = constraint.Attribute;
            var j = _mainOffsets[a];
            switch (constraint)
            {
                // A level constraint asks that the worth of Level1 (0-based) be at least that of
                // Level2, with worths taken from the value rows.
                case CbcLevelConstraint level when _model.GetMainEffectCount(a) > 0:
                    var levels = _model[a].Count;
                    var worths = Enumerable.Range(0, levels).Select(l => Dot(ValueRows[_valueOffsets[a] + l], betas)).ToArray();
                    if (worths[level.Level1] >= worths[level.Level2])
                    {
                        return false;
                    }
                    // For an attribute not coded by level, the order is met by setting its first
                    // coefficient to zero.
                    if (!IsCodedByLevel(a))
                    {
                        betas[j] = 0;
                        return true;
                    }
                    // Averaging keeps the sum of the worths, so under effects coding the implied
                    // last level is unchanged.
                    worths[level.Level1] = worths[level.Level2] = (worths[level.Level1] + worths[level.Level2]) / 2;
                    // Dummy codes are worths less the last level's worth. For example, worths [1,
                    // 3, 0] with Level1 0 and Level2 1 become [2, 2, 0], giving coefficients [2,
                    // 2].
                    var reference = _coding == VariableCodingMethod.Dummy ? worths[levels - 1] : 0;
                    for (var l = 0; l < levels - 1; l++)
                    {
                        betas[j + l] = worths[l] - reference;
                    }
                    return true;
                case CbcLinearZeroConstraint zero:
                    // GreaterThan allows a slope of zero or more, otherwise zero or less; a slope
                    // on the wrong side becomes zero.
                    if (zero.Comparator == CbcConstraintComparator.GreaterThan ? betas[j] >= 0 : betas[j] <= 0)
                    {
                        return false;
                    }
                    betas[j] = 0;
                    return true;
                case CbcTwoLinearsConstraint two:
                    var k = _mainOffsets[two.Attribute2];
                    // Slopes in the wrong order are both set to their mean, e.g. 0.2 and 0.6 under
                    // GreaterThan both become 0.4.
                    if (two.Comparator == CbcConstraintComparator.GreaterThan ? betas[j] >= betas[k] : betas[j] <= betas[k])
                    {
                        return false;
                    }
                    betas[j] = betas[k] = (betas[j] + betas[k]) / 2;
                    return true;
                default:
                    return false;
            }
        }

        private static double Dot(double[] x, double[] y)
        {
            var sum = 0.0;
            // Runs over x's length, so y must be at least as long.
            for (var i = 0; i < x.Length; i++)
            {
                sum += x[i] * y[i];
            }
            return sum;
        }

        private bool IsCodedByLevel(int attribute)
        {
            var method = _model.AttributeCodingMethods[attribute];
            return method == AttributeCodingMethod.Categorical || method == AttributeCodingMethod.LessThan;
        }

        /// <summary>
        /// The labels of the codes an attribute brings into its main effect and its interactions.
        /// </summary>
        private IEnumerable<string> ColumnLabels(int attribute)
        {
            // A level-coded attribute with n > 1 levels brings n−1 codes, for levels 1 to n−1; the
            // last level has no column of its own.
            return IsCodedByLevel(attribute) && _model[attribute].Count > 1
                ? Enumerable.Range(1, _model[attribute].Count - 1).Select(l => LevelLabel(attribute, l))
                : new[] { _model[attribute].Label };
        }

        private string LevelLabel(int attribute, int level)
        {
            // Levels are 1-based here, but the attribute's level list is 0-based.
            return $"{_model[attribute].Label}: {_model[attribute][level - 1].Label}";
        }

        /// <summary>
        /// A concept at the given 1-based levels and at level 0 (no level) elsewhere.
        /// </summary>
        private double[] Concept(params (int Attribute, int Level)[] levels)
        {
            // Zero marks an attribute as absent from the concept.
            var concept = new double[_model.Count];
            foreach (var (attribute, level) in levels)
            {
                concept[attribute] = level;
            }
            return concept;
        }
    }
}
