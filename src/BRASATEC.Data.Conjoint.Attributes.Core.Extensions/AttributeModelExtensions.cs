using System;
using System.Collections.Generic;
using System.Linq;
using BRASATEC.Data.Conjoint.Attributes.Abstractions;
using BRASATEC.Data.VariableCoding.Abstractions;
using Attribute = BRASATEC.Data.Conjoint.Attributes.Abstractions.Attribute;

namespace BRASATEC.Data.Conjoint.Attributes.Core.Extensions
{
    public static class AttributeModelExtensions
    {
        /// <summary>
        /// The number of coded parameters of the model: its main effects, then its interactions,
        /// then the none parameter; the order the prior covariance matrix fills.
        /// </summary>
        public static int GetCodedParameterCount(this IAttributeModel model, VariableCodingMethod coding, bool includeNone)
        {
            var count = 0;
            for (var a = 0; a < model.Count; a++)
            {
                count += model.GetMainEffectCount(a);
            }
            for (var a1 = 0; a1 < model.Count - 1; a1++)
            {
                for (var a2 = a1 + 1; a2 < model.Count; a2++)
                {
                    if (model.HasInteraction(a1, a2))
                    {
                        count += (Math.Max(2, model.GetCodedParameterCount(a1, coding)) - 1) *
                                 (Math.Max(2, model.GetCodedParameterCount(a2, coding)) - 1);
                    }
                }
            }
            return includeNone ? count + 1 : count;
        }

        /// <summary>
        /// The categories an attribute brings into an interaction: its level count when coded by
        /// level, 1 when coded by a single parameter, 0 when excluded.
        /// </summary>
        public static int GetCodedParameterCount(this IAttributeModel model, int attribute, VariableCodingMethod coding)
        {
            switch (model.AttributeCodingMethods[attribute])
            {
                case AttributeCodingMethod.Categorical:
                case AttributeCodingMethod.LessThan:
                    return model[attribute].Count;
                case AttributeCodingMethod.Excluded:
                    return 0;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// The main-effect parameters of an attribute: one per level but one when coded by level.
        /// </summary>
        public static int GetMainEffectCount(this IAttributeModel model, int attribute)
        {
            switch (model.AttributeCodingMethods[attribute])
            {
                case AttributeCodingMethod.Categorical:
                case AttributeCodingMethod.LessThan:
                    return Math.Max(0, model[attribute].Count - 1);
                case AttributeCodingMethod.Excluded:
                    return 0;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// The value of each level, in order.
        /// </summary>
        public static IEnumerable<double> GetLevelValues(this Attribute attribute, bool centered)
        {
            var values = attribute.Select(l => l.Value).ToArray();
            var mean = centered && values.Length > 0 ? values.Average() : 0;
            return values.Select(v => v - mean);
        }
    }
}
