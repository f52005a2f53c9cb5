/*
 * Supplies the IDs of respondents through an asynchronous call that can be cancelled.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace BRASATEC.Analysis.Abstractions
{
    public interface IRespondentIdsProvider
    {
        Task<IEnumerable<string>> GetRespondentIdsAsync(CancellationToken cancellationToken);
    }
}
