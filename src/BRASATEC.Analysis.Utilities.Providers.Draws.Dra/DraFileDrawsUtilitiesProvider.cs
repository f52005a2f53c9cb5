/*
 * Reads every draw of a .dra file in its constructor and hands each to the base class, which
 * groups draws by respondent ID in file order.
 */
using System.Globalization;
using System.Threading;
using BRASATEC.Analysis.Utilities.Abstractions;
using BRASATEC.Files.Readers.Conjoint.LegacyDraw;

namespace BRASATEC.Analysis.Utilities.Providers.Draws.Dra
{
    /// <summary>
    /// The draws of a legacy draws file (.dra), read whole when made.
    /// </summary>
    public class DraFileDrawsUtilitiesProvider : UtilityDrawsProvider
    {
        public DraFileDrawsUtilitiesProvider(string fileName, CancellationToken cancellationToken)
        {
            using (var reader = new LegacyUtilityDrawFileReader(fileName))
            {
                // The draw number and the other output the reader gives are ignored.
                while (reader.ReadNextDraw(out var respID, out _, out var fit, out _, out var utilities))
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    // The numeric ID becomes an invariant-culture string, so the same respondent
                    // always maps to the same key whatever the current culture.
                    Add(new UtilityRecord { ID = respID.ToString(CultureInfo.InvariantCulture), Weight = 1, Fit = fit, Utilities = utilities });
                }
            }
        }
    }
}
