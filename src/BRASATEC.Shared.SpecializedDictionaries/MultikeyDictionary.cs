using System.Collections.Generic;

namespace BRASATEC.Shared.SpecializedDictionaries
{
    /// <summary>
    /// A dictionary keyed by a pair of keys.
    /// </summary>
    public class MultikeyDictionary<TKey, TValue>
    {
        private readonly Dictionary<(TKey, TKey), TValue> _values = new Dictionary<(TKey, TKey), TValue>();

        public TValue this[TKey key1, TKey key2]
        {
            get { return _values[(key1, key2)]; }
            set { _values[(key1, key2)] = value; }
        }

        public IEnumerable<TValue> Values => _values.Values;
    }
}
