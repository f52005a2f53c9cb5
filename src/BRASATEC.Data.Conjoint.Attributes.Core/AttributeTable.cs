/*
 * Builds an in-memory attribute model from parallel arrays of level counts, labels, values, rank
 * orders and codings, filling in a default for any array given as null, and answers whether two
 * attributes interact. AttributeTable is a plain list of attributes. AttributeModel adds a coding
 * per attribute and a list of interactions, which the parameter-counting extension methods read
 * through IAttributeModel.
 */
using System.Collections.Generic;
using System.Linq;
using BRASATEC.Data.Conjoint.Attributes.Abstractions;
using Attribute = BRASATEC.Data.Conjoint.Attributes.Abstractions.Attribute;

namespace BRASATEC.Data.Conjoint.Attributes.Core
{
    public class AttributeTable : List<Attribute>, IAttributeTable
    {
    }

    public class AttributeModel : AttributeTable, IAttributeModel
    {
        public IList<AttributeCodingMethod> AttributeCodingMethods { get; }

        public IList<AttributeInteraction> Interactions { get; }

        /// <summary>
        /// Builds the model from level counts (0 for a continuous attribute). Null labels, values
        /// and rank orders take their defaults: "Attribute n", "Level n", values 1 to L; null codings
        /// make every attribute categorical.
        /// </summary>
        public AttributeModel(int[] levelCounts, string[] attributeLabels, string[][] levelLabels, double[][] levelValues,
            AttributeRankOrder[] rankOrders, AttributeCodingMethod[] codings, AttributeInteraction[] interactions)
        {
            // A null levelCounts gives an empty model. Its length sets the attribute count, so
            // every other non-null array must have at least that many entries, or the indexing
            // below throws IndexOutOfRangeException.
            levelCounts = levelCounts ?? new int[0];
            for (var a = 0; a < levelCounts.Length; a++)
            {
                var attribute = new Attribute(attributeLabels?[a] ?? $"Attribute {a + 1}")
                {
                    RankOrder = rankOrders?[a] ?? AttributeRankOrder.None,
                };
                for (var l = 0; l < levelCounts[a]; l++)
                {
                    // The fallback applies only when the whole levelValues array is null. For a
                    // 3-level attribute with no values given, the levels get 1, 2 and 3.
                    attribute.Add(new AttributeLevel(levelLabels?[a][l] ?? $"Level {l + 1}", levelValues?[a][l] ?? l + 1));
                }
                Add(attribute);
            }
            // A null codings array becomes an all-zero array, and 0 is Categorical, so every
            // attribute is coded by level.
            AttributeCodingMethods = (codings ?? new AttributeCodingMethod[levelCounts.Length]).ToList();
            Interactions = (interactions ?? new AttributeInteraction[0]).ToList();
        }

        public bool HasInteraction(int firstAttribute, int secondAttribute)
        {
            // The pair is matched in either order, so asking about (2, 0) finds an interaction
            // stored as (0, 2).
            return Interactions.Any(i =>
                (i.FirstAttribute == firstAttribute && i.SecondAttribute == secondAttribute) ||
                (i.FirstAttribute == secondAttribute && i.SecondAttribute == firstAttribute));
        }
    }
}
