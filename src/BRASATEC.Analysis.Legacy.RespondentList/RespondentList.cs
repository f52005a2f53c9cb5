/*
 * Keeps records of type T in a temporary file and reads them back by index through a read-only
 * memory mapping, holding deserialized records in a size-limited cache. GetWriter creates the file
 * and hands out a writer that appends records and fills the shared Offsets and Lengths lists;
 * closing that writer runs a callback that maps the finished file. The indexer reads through that
 * mapping, so records are read after the writer is closed. Dispose releases the mapping, deletes
 * the file and disposes the cache.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.MemoryMappedFiles;

namespace BRASATEC.Analysis.Legacy.RespondentList {
    public class RespondentList<T> : IDisposable where T: IMemoryMappedFileSerialization, new() {
        public const int CacheSize = 128 * 1048576; // 128MB

        private MemoryMappedFile _mmf = null;
        private string _fileName = string.Empty;

        /// <summary>
        /// Entry i of both lists locates record i in the file; the writer fills them and Count
        /// follows Offsets.
        /// </summary>
        internal List<long> Offsets = new List<long>();
        internal List<int> Lengths = new List<int>();

        private Cache<int, T> _cache = new Cache<int, T>(RespondentList<T>.CacheSize);

        public RespondentList() {
        }

        /// <summary>
        /// Lets the temporary file be deleted even without an explicit Dispose.
        /// </summary>
        ~RespondentList() => this.Dispose();

        public int Count => this.Offsets.Count;

        public T this[int idx] {
            get {
                if (idx < 0 || idx > this.Count - 1) {
                    throw new IndexOutOfRangeException();
                }
                // A null result means the record is not cached, so it is read from a view covering
                // only its own bytes and then cached.
                T r = this._cache[idx];
                if (r == null) {
                    using (var va = this._mmf.CreateViewAccessor(this.Offsets[idx], this.Lengths[idx], MemoryMappedFileAccess.Read)) {
                        r = new T();
                        r.Deserialize(va);
                        this._cache.Add(idx, r);
                    }
                }
                return r;
            }
        }

        internal delegate void WritingFinishedHandler();

        public RespondentListWriter<T> GetWriter() {
            // An existing file means earlier contents: the mapping, file and cache are released
            // and positions cleared before a new file starts.
            if (File.Exists(this._fileName)) {
                this.Dispose();
                this.Offsets.Clear();
                this.Lengths.Clear();
                this._cache = new Cache<int, T>(RespondentList<T>.CacheSize);
            }
            this._fileName = Path.GetTempFileName();
            return new RespondentListWriter<T>(this, this._fileName, () => {
                if (this._mmf == null) {
                    if (!File.Exists(this._fileName)) {
                        throw new Exception("The respondent list has not been created.");
                    }
                    // Mapping uses the file length at close time, so the view covers exactly the
                    // bytes written; a zero-length file has nothing to map and the list stays empty.
                    if (new FileInfo(this._fileName).Length > 0) {
                        this._mmf = MemoryMappedFile.CreateFromFile(this._fileName, FileMode.Open, Guid.NewGuid().ToString(), new FileInfo(this._fileName).Length, MemoryMappedFileAccess.Read);
                    }
                }
            });
        }

        public void Dispose() {
            try {
                if (this._mmf != null) {
                    this._mmf.Dispose();
                    this._mmf = null;
                }
                if (File.Exists(this._fileName)) {
                    File.Delete(this._fileName);
                }
                if (this._cache != null) {
                    this._cache.Dispose();
                    this._cache = null;
                }
            } catch {
            }
        }
    }
}
