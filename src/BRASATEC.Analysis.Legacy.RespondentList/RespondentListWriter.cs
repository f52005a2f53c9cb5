/*
 * Appends serialized records to the list's temporary file and registers each record's offset and
 * length in the owning list. Positions are computed, not read from the stream, so each record must
 * write exactly GetSerializedSize bytes. Close closes the file before running the list's callback,
 * so the mapping sees the final length.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BRASATEC.Analysis.Legacy.RespondentList {
    public class RespondentListWriter<T> : IDisposable where T: IMemoryMappedFileSerialization, new() {
        private readonly RespondentList<T> _respondentList;
        private readonly BinaryWriter _writer;
        private readonly Action _finished;

        private RespondentListWriter() {}

        internal RespondentListWriter(RespondentList<T> respondentList, string fileName, Action finishedAction) {
            this._respondentList = respondentList;
            this._writer = new BinaryWriter(File.Create(fileName));
            this._finished = finishedAction;
        }

        public void Add(T resp) {
            // Calculate Position
            var length = resp.GetSerializedSize();
            // Each record starts where the previous one ends: lengths 40 then 25 give offsets 0,
            // 40, then 65.
            long offset = 0;
            if (this._respondentList.Count > 0) {
                offset = this._respondentList.Offsets.Last() + this._respondentList.Lengths.Last();
            }

            // Write record
            resp.Serialize(this._writer);

            // Positions are added only after Serialize returns, so a record whose serialization
            // throws is not counted.
            this._respondentList.Offsets.Add(offset);
            this._respondentList.Lengths.Add(length);
        }

        public void AddRange(params T[] resps) {
            foreach (var r in resps) {
                this.Add(r);
            }
        }

        public void AddRange(IEnumerable<T> resps) {
            foreach (var r in resps) {
                this.Add(r);
            }
        }

        public void Close() {
            this._writer?.Close();
            this._finished?.Invoke();
        }

        public void Dispose() {
            this.Close();
        }
    }
}
