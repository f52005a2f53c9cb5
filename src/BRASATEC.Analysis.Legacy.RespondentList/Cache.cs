/*
 * Wraps a named MemoryCache behind a typed key/value API, converting every key to its string form
 * so that lookups, adds and removals all address the same entries; the size passed in bytes
 * becomes the cache's megabyte limit.
 */
using System;
using System.Collections.Specialized;
using System.Runtime.Caching;

namespace BRASATEC.Analysis.Legacy.RespondentList {
    public class Cache<TKey, TValue> : IDisposable where TKey : IComparable<TKey> {
        /// <summary>
        /// One default policy, shared by every entry added.
        /// </summary>
        private readonly CacheItemPolicy _policy = new CacheItemPolicy();
        private MemoryCache _cache;

        public Cache(int maxsize) {
            // Bytes become whole megabytes with a floor of 1: 134217728 gives 128, and anything
            // under 1048576 gives 1.
            maxsize = Math.Max(maxsize / 1048576, 1);
            NameValueCollection config = new NameValueCollection();
            config.Add("CacheMemoryLimitMegabytes", Convert.ToString(maxsize));
            config.Add("PollingInterval", "00:00:10");
            this._cache = new MemoryCache("TestCache", config);
        }

        public TValue this[TKey k] {
            get {
                // Keys are strings, so a missing key gives null, which the indexer returns as the
                // default value of TValue.
                return this._cache.Get(Convert.ToString(k)) is TValue v ? v : default(TValue);
            }
        }

        public void Add(TKey k, TValue v) {
            this._cache.Add(Convert.ToString(k), v, this._policy);
        }

        public long Count => this._cache.GetCount();

        public void Remove(TKey k) {
            this._cache.Remove(Convert.ToString(k));
        }

        public void Dispose() {
            if (this._cache != null) {
                this._cache.Dispose();
                this._cache = null;
            }
        }
    }
}
