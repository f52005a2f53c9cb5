/*
 * Holds a read-only list of items in a temporary file that is read through a memory mapping. A
 * writer from GetWriter appends serialized items to the file and fills Offsets and Lengths.
 * Closing the writer maps the file. The indexer then turns an index into a byte range,
 * deserializes a new item from it and keeps that item in a cache. Dispose releases the mapping and
 * the cache and deletes the file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.MemoryMappedFiles;
using BRASATEC.Analysis.Legacy.RespondentList;

namespace BRASATEC.Shared.SpecializedCollections
{
    public class MemoryMappedList<T> : IReadOnlyList<T>, IDisposable where T : ISupportMemoryMappedFileSerialization, new()
    {
        public const int CacheSize = 128 * 1024 * 1024;

        private MemoryMappedFile _mmf;
        private string _fileName = string.Empty;
        /// <summary>
        /// Offsets[i] and Lengths[i] give the byte range of item i in the file. Their count is the
        /// list's Count, and only the writer appends to them.
        /// </summary>
        internal readonly List<long> Offsets = new List<long>();
        internal readonly List<long> Lengths = new List<long>();
        private Cache<int, T> _cache = new Cache<int, T>(CacheSize);

        public MemoryMappedList()
        {

        }

        ~MemoryMappedList()
        {
            Dispose();
        }


        public MemoryMappedListWriter<T> GetWriter()
        {
            // A second call to GetWriter discards the earlier file, mapping, ranges and cache, so
            // the list is rebuilt from nothing. On the first call _fileName is empty and this
            // reset is skipped.
            if (File.Exists(_fileName))
            {

                Dispose();
                Offsets.Clear();
                Lengths.Clear();
                _cache = new Cache<int, T>(CacheSize);
            }

            _fileName = Path.GetTempFileName();

            return new MemoryMappedListWriter<T>(this, _fileName,
                () =>
                {
                    // The mapping is created once, when the writer closes, read-only and sized to
                    // the finished file; an empty file has nothing to map and the list stays empty.
                    if (_mmf == null)
                    {
                        if (!File.Exists(_fileName))
                        {
                            throw new Exception("The file has not been created.");
                        }

                        if (new FileInfo(_fileName).Length > 0)
                        {
                            _mmf = MemoryMappedFile.CreateFromFile(_fileName, FileMode.Open,
                                Guid.NewGuid().ToString(), new FileInfo(_fileName).Length,
                                MemoryMappedFileAccess.Read);
                        }
                    }
                });
        }

        public int Count => Offsets.Count;

        public T this[int idx]
        {
            get
            {
                // Valid indexes run from 0 to Count - 1.
                if (idx < 0 || idx > Count - 1)
                {
                    throw new IndexOutOfRangeException();
                }

                var item = _cache[idx];

                // A null from the cache counts as a miss. The mapping must already exist, so the
                // writer has to be closed first.
                if (item == null)
                {
                    // The view covers exactly this item's range, so Deserialize sees position 0 as
                    // the item's first byte.
                    using (var va = _mmf.CreateViewAccessor(Offsets[idx], Lengths[idx], MemoryMappedFileAccess.Read))
                    {
                        item = new T();

                        item.Deserialize(va);

                        _cache.Add(idx, item);
                    }
                }
                return item;
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            for (var i = 0; i < Count; i++)
            {
                // Going through the indexer lets enumeration reuse and fill the cache.
                yield return this[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// The finalizer also calls this method, and any exception raised during cleanup is
        /// swallowed.
        /// </summary>
        public void Dispose()
        {
            try
            {
                _mmf?.Dispose();
                _mmf = null;
                _cache?.Dispose();
                if (File.Exists(_fileName))
                {
                    File.Delete(_fileName);
                }
            }
            catch { }

        }
    }
}
