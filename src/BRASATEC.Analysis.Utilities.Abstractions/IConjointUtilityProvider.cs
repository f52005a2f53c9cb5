/*
 * Declares an asynchronous source for a utility file's attribute model and for whether its values
 * include a none parameter.
 */
using System.Threading;
using System.Threading.Tasks;
using BRASATEC.Data.Conjoint.Attributes.Abstractions;

namespace BRASATEC.Analysis.Utilities.Abstractions
{
    /// <summary>
    /// A utility file that carries its attribute structure.
    /// </summary>
    public interface IConjointUtilityProvider
    {
        Task<ConjointUtilityProviderMetaData> GetConjointMetaDataAsync(CancellationToken cancellationToken);
    }

    public class ConjointUtilityProviderMetaData
    {
        public IAttributeModel Model { get; set; }

        /// <summary>
        /// The .hbu provider sets this from the none count in the file header.
        /// </summary>
        public bool ContainsNoneParameter { get; set; }
    }
}
