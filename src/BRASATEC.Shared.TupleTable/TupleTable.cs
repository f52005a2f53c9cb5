using System.Collections.Generic;
using System.Linq;

namespace BRASATEC.Shared.TupleTable
{
    /// <summary>
    /// A table of values keyed by a tuple of keys, one key per source.
    /// </summary>
    public class TupleTable<TSource, TKey, TValue>
    {
        private readonly Dictionary<string, TValue> _values = new Dictionary<string, TValue>();

        public TSource[] Sources { get; set; }

        public TValue this[params TKey[] keys]
        {
            get { return _values.TryGetValue(ToKey(keys), out var value) ? value : default; }
            set { _values[ToKey(keys)] = value; }
        }

        private static string ToKey(TKey[] keys)
        {
            return string.Join("\u001f", keys.Select(k => k.ToString()));
        }
    }
}
