/*
 * Opens an .hbu file only long enough for the reader's constructor to parse the header. It keeps
 * the attribute model and none flag, and hands the same object back on every call. No respondent
 * records are read.
 */
using System.Threading;
using System.Threading.Tasks;
using BRASATEC.Analysis.Utilities.Abstractions;

namespace BRASATEC.Analysis.Utilities.Providers.Individual.Hbu
{
    /// <summary>
    /// The attribute structure and none parameter of a part-worths file (.hbu), read when made.
    /// </summary>
    public class LegacyUtilityFileDataProvider : IConjointUtilityProvider
    {
        /// <summary>
        /// Built once in the constructor; every call returns this same instance.
        /// </summary>
        private readonly ConjointUtilityProviderMetaData _metaData;

        public LegacyUtilityFileDataProvider(string fileName)
        {
            using (var reader = new LegacyUtilityFileReader(fileName))
            {
                // The reader is disposed as soon as the header is read, so no file stays open.
                _metaData = new ConjointUtilityProviderMetaData { Model = reader.Model, ContainsNoneParameter = reader.HasNone };
            }
        }

        public Task<ConjointUtilityProviderMetaData> GetConjointMetaDataAsync(CancellationToken cancellationToken) => Task.FromResult(_metaData);
    }
}
