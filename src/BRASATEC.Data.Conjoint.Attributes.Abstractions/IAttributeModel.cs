using System.Collections.Generic;

namespace BRASATEC.Data.Conjoint.Attributes.Abstractions
{
    public interface IAttributeTable : IList<Attribute>
    {
    }

    /// <summary>
    /// The attributes of a study with the coding of each and the interactions between them.
    /// </summary>
    public interface IAttributeModel : IAttributeTable
    {
        IList<AttributeCodingMethod> AttributeCodingMethods { get; }

        IList<AttributeInteraction> Interactions { get; }

        bool HasInteraction(int firstAttribute, int secondAttribute);
    }
}
