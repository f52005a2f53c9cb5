using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BRASATEC.Analysis.Abstractions;

namespace BRASATEC.Analysis.Utilities.Abstractions
{
    /// <summary>
    /// A file of random draws: several utility records per respondent, respondents in file order.
    /// </summary>
    public interface IUtilityDrawsProvider : IRespondentIdsProvider
    {
        Task<IList<UtilityRecord>> GetDrawsAsync(string id, CancellationToken cancellationToken);
    }

    /// <summary>
    /// Holds the draws a provider reads whole in its constructor, so it holds no file open.
    /// </summary>
    public abstract class UtilityDrawsProvider : IUtilityDrawsProvider
    {
        private readonly List<string> _ids = new List<string>();
        private readonly Dictionary<string, List<UtilityRecord>> _draws = new Dictionary<string, List<UtilityRecord>>();

        protected void Add(UtilityRecord draw)
        {
            if (!_draws.TryGetValue(draw.ID, out var draws))
            {
                _ids.Add(draw.ID);
                _draws[draw.ID] = draws = new List<UtilityRecord>();
            }
            draws.Add(draw);
        }

        public Task<IEnumerable<string>> GetRespondentIdsAsync(CancellationToken cancellationToken) => Task.FromResult<IEnumerable<string>>(_ids);

        public Task<IList<UtilityRecord>> GetDrawsAsync(string id, CancellationToken cancellationToken) => Task.FromResult<IList<UtilityRecord>>(_draws[id]);
    }
}
