/*
 * Appends items to the list's backing file and records each item's byte range in the list. Items
 * are stored in call order, so each offset is the previous offset plus the previous length. Close
 * closes the file and then runs the callback that maps it. Dispose does the same.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

namespace BRASATEC.Shared.SpecializedCollections
{

    public class MemoryMappedListWriter<T> : IDisposable where T : ISupportMemoryMappedFileSerialization, new()
    {
        private readonly MemoryMappedList<T> _parentList;
        private readonly BinaryWriter _writer;
        private readonly Action _finished;



        internal MemoryMappedListWriter(MemoryMappedList<T> parentList, string fileName, Action finishedAction)
        {
            _parentList = parentList;
            _writer = new BinaryWriter(File.Create(fileName));
            _finished = finishedAction;
        }

        public void Add(T item)
        {
            var itemSize = item.GetSerializedSize();

            var offset = 0L;

            // The first item starts at 0. For items of 3 and 5 bytes, the offsets are 0 and 3, and
            // a third item would start at 3 + 5 = 8.
            if (_parentList.Count > 0)
            {
                offset = _parentList.Offsets.Last() + _parentList.Lengths.Last();
            }

            // Serialize must write exactly GetSerializedSize bytes, otherwise every later range
            // points at the wrong bytes.
            item.Serialize(_writer);

            _parentList.Offsets.Add(offset);

            _parentList.Lengths.Add(itemSize);
        }

        public void AddRange(params T[] items)
        {
            foreach (var item in items)
            {
                Add(item);
            }
        }

        public void AddRange(IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                Add(item);
            }
        }

        public void Close()
        {
            // The file is closed before the callback maps it. The callback only maps while no
            // mapping exists, so calling Close again does not remap.
            _writer?.Close();
            _finished?.Invoke();
        }

        public void Dispose()
        {
            Close();
        }
    }
}
