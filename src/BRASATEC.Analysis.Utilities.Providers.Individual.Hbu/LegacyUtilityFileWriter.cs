using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using BRASATEC.Data.Conjoint.Attributes.Abstractions;
using Attribute = BRASATEC.Data.Conjoint.Attributes.Abstractions.Attribute;

namespace BRASATEC.Analysis.Utilities.Providers.Individual.Hbu
{
    /// <summary>
    /// Writes a part-worths file (.hbu, README "File formats"): the attribute structure when
    /// created, then one respondent at a time. Each respondent's values are, per attribute,
    /// max(1, level count) part-worths, per interaction (in the order of <see cref="GetInteractions"/>)
    /// max(1, L1) * max(1, L2) cells with the first attribute's level outer, then the none utility.
    /// </summary>
    public class LegacyUtilityFileWriter : IDisposable
    {
        private readonly StreamWriter _writer;
        private readonly int _valueCount;

        public LegacyUtilityFileWriter(string fileName, IAttributeModel model, bool hasNone)
        {
            _valueCount = GetValueCount(model, hasNone);
            var interactions = GetInteractions(model);
            _writer = new StreamWriter(fileName, false);
            _writer.WriteLine($"{model.Count} {(hasNone ? 1 : 0)} {interactions.Count}");
            for (var a = 0; a < model.Count; a++)
            {
                _writer.WriteLine($"{model[a].Count} {CodingName(model.AttributeCodingMethods[a])} {model[a].Label}");
                foreach (var level in model[a])
                {
                    _writer.WriteLine($"{Format(level.Value)} {level.Label}");
                }
            }
            foreach (var interaction in interactions)
            {
                _writer.WriteLine($"{interaction.FirstAttribute + 1} {interaction.SecondAttribute + 1}");
            }
        }

        public void Write(string id, double fit, double[] values)
        {
            if (values.Length != _valueCount)
            {
                throw new ArgumentException($"Respondent {id} has {values.Length} values; the attributes give {_valueCount}.");
            }
            _writer.WriteLine($"{id} {Format(fit)} {values.Length}");
            _writer.WriteLine(string.Join(" ", values.Select(Format)));
        }

        public void Dispose()
        {
            _writer.Dispose();
        }

        /// <summary>
        /// The interactions of the model, first attribute before second, in the order the task
        /// coder codes them.
        /// </summary>
        public static IList<AttributeInteraction> GetInteractions(IAttributeModel model)
        {
            var interactions = new List<AttributeInteraction>();
            for (var a1 = 0; a1 < model.Count - 1; a1++)
            {
                for (var a2 = a1 + 1; a2 < model.Count; a2++)
                {
                    if (model.HasInteraction(a1, a2))
                    {
                        interactions.Add(new AttributeInteraction(a1, a2));
                    }
                }
            }
            return interactions;
        }

        /// <summary>
        /// Where each attribute's values start among a respondent's values; one more entry, last,
        /// gives where the interaction cells start.
        /// </summary>
        public static int[] GetAttributeOffsets(IAttributeModel model)
        {
            var offsets = new int[model.Count + 1];
            for (var a = 0; a < model.Count; a++)
            {
                offsets[a + 1] = offsets[a] + Math.Max(1, model[a].Count);
            }
            return offsets;
        }

        public static int GetValueCount(IAttributeModel model, bool hasNone)
        {
            return GetValueLabels(model, hasNone).Length;
        }

        /// <summary>
        /// A label for each value of a respondent: "attribute: level", "attribute" for one without
        /// levels, "attribute: level x attribute: level" for an interaction cell, "None".
        /// </summary>
        public static string[] GetValueLabels(IAttributeModel model, bool hasNone)
        {
            var labels = model.Select(Labels).ToList();
            var values = labels.SelectMany(l => l).ToList();
            foreach (var interaction in GetInteractions(model))
            {
                values.AddRange(labels[interaction.FirstAttribute].SelectMany(l1 => labels[interaction.SecondAttribute].Select(l2 => l1 + " x " + l2)));
            }
            if (hasNone)
            {
                values.Add("None");
            }
            return values.ToArray();
        }

        private static string[] Labels(Attribute attribute)
        {
            return attribute.Count == 0 ? new[] { attribute.Label } : attribute.Select(l => attribute.Label + ": " + l.Label).ToArray();
        }

        /// <summary>
        /// The first declared name of the coding method, so that aliases write one name.
        /// </summary>
        private static string CodingName(AttributeCodingMethod method)
        {
            return typeof(AttributeCodingMethod).GetFields(BindingFlags.Public | BindingFlags.Static)
                .First(f => (AttributeCodingMethod)f.GetValue(null) == method).Name;
        }

        private static string Format(double value) => value.ToString("R", CultureInfo.InvariantCulture);
    }
}
