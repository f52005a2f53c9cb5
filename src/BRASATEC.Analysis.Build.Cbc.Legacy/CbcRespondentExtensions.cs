using System;
using System.Collections.Generic;
using System.Linq;
using BRASATEC.Analysis.Build.Cbc.Abstractions;
using BRASATEC.Data.Cbc.Abstractions;
using BRASATEC.Data.Conjoint.Attributes.Abstractions;
using BRASATEC.Data.Conjoint.Attributes.Core.Extensions;
using BRASATEC.Data.VariableCoding.Abstractions;
using BRASATEC.Extensions.Core;

namespace BRASATEC.Analysis.Build.Cbc.Legacy
{
    /// <summary>
    /// The task coder: turns a respondent's choice tasks into design rows in the parameter order of
    /// the model (main effects, then interactions, then the none parameter).
    /// </summary>
    public static class CbcRespondentExtensions
    {
        /// <summary>
        /// Codes each included task. A categorical attribute takes one column per level but the
        /// last (effects: the last level is -1 in each; dummy: it is 0 in each); a linear one takes
        /// the level's value less the mean of its level values; a continuous one the value as it
        /// stands. The none column is last when the data have a none option and the none rows are
        /// not dropped; with dual-response none a none row is added, chosen when the respondent
        /// would not choose the concept.
        /// </summary>
        public static CbcBuildRespondent ToBuildResp(this CbcRespondent respondent, IAttributeModel model, ICbcChoiceTaskListItemList taskFilters,
            CbcChoiceTaskResponseType responseType, CbcChoiceTaskNoneOption noneOption, VariableCodingMethod coding, CbcBuildRespondentOptions options)
        {
            var includeNone = noneOption != CbcChoiceTaskNoneOption.NoOption && !options.HasFlag(CbcBuildRespondentOptions.DropNoneRows);
            var columns = model.GetCodedParameterCount(coding, includeNone: includeNone);
            var buildRespondent = new CbcBuildRespondent { ID = respondent.ID };

            for (var t = 0; t < respondent.TaskCount; t++)
            {
                if (taskFilters?[t].IncludeTask == false)
                {
                    continue;
                }

                var task = respondent.Tasks[t];
                if (options.HasFlag(CbcBuildRespondentOptions.DropNoneRows))
                {
                    task = task.CopyWithoutNone();
                }
                if (responseType == CbcChoiceTaskResponseType.BestWorst && options.HasFlag(CbcBuildRespondentOptions.DropWorstRows))
                {
                    task = task.CopyWithoutWorst();
                }
                if (responseType == CbcChoiceTaskResponseType.BestWorst && options.HasFlag(CbcBuildRespondentOptions.DropBestRows))
                {
                    task = task.CopyWithoutBest();
                }

                var rows = new List<double[]>();
                var y = new List<double>();
                for (var c = 0; c < task.NumConcepts; c++)
                {
                    var row = CodeConcept(model, coding, task[c], columns);
                    if (includeNone && c == task.NoneConceptIndex)
                    {
                        row[columns - 1] = 1;
                    }
                    rows.Add(row);
                    y.Add(task.Responses[c]);
                }

                if (includeNone && noneOption == CbcChoiceTaskNoneOption.DualResponseNoOption)
                {
                    var none = new double[columns];
                    none[columns - 1] = 1;
                    rows.Add(none);
                    y.Add(0);
                    if (task.DualResponseChoice == CbcDualNoneResponse.WouldNotChoose)
                    {
                        y = y.Select(v => 0.0).ToList();
                        y[y.Count - 1] = 1;
                    }
                }

                buildRespondent.Tasks.Add(new CbcBuildTask { X = rows.ToArray(), Y = y.ToArray() });
            }

            return buildRespondent;
        }

        private static double[] CodeConcept(IAttributeModel model, VariableCodingMethod coding, double[] concept, int columns)
        {
            var row = new double[columns];
            var codes = new double[model.Count][];
            var column = 0;
            for (var a = 0; a < model.Count; a++)
            {
                codes[a] = CodeAttribute(model, a, coding, concept[a]);
                if (model.GetMainEffectCount(a) > 0)
                {
                    codes[a].CopyTo(row, column);
                    column += codes[a].Length;
                }
            }

            for (var a1 = 0; a1 < model.Count - 1; a1++)
            {
                for (var a2 = a1 + 1; a2 < model.Count; a2++)
                {
                    if (model.HasInteraction(a1, a2))
                    {
                        var first = codes[a1].Length > 0 ? codes[a1] : new double[1];
                        var second = codes[a2].Length > 0 ? codes[a2] : new double[1];
                        foreach (var x1 in first)
                        {
                            foreach (var x2 in second)
                            {
                                row[column++] = x1 * x2;
                            }
                        }
                    }
                }
            }

            return row;
        }

        /// <summary>
        /// The main-effect codes of one attribute for a level (1-based; 0 means the concept has no
        /// level, as the none concept).
        /// </summary>
        private static double[] CodeAttribute(IAttributeModel model, int attribute, VariableCodingMethod coding, double value)
        {
            var levels = model[attribute];
            switch (model.AttributeCodingMethods[attribute])
            {
                case AttributeCodingMethod.Categorical:
                case AttributeCodingMethod.LessThan:
                    var codes = new double[Math.Max(0, levels.Count - 1)];
                    var level = (int)value;
                    if (level < 0 || level > levels.Count || level != value)
                    {
                        throw new ArgumentException($"The level {value} of attribute {attribute + 1} is not one of its {levels.Count} levels.");
                    }
                    if (level >= 1 && level < levels.Count)
                    {
                        codes[level - 1] = 1;
                    }
                    else if (level == levels.Count && coding == VariableCodingMethod.Effects)
                    {
                        codes.Initialize(-1.0);
                    }
                    return codes;
                case AttributeCodingMethod.Excluded:
                    return new double[0];
                default:
                    if (levels.Count == 0 || value == 0)
                    {
                        return new[] { value };
                    }
                    var index = (int)value - 1;
                    if (index < 0 || index >= levels.Count || index + 1 != value)
                    {
                        throw new ArgumentException($"The level {value} of attribute {attribute + 1} is not one of its {levels.Count} levels.");
                    }
                    return new[] { levels[index].Value - levels.Average(l => l.Value) };
            }
        }
    }
}
