/*
 * Writes a respondent's ID and coded tasks as one flat binary record, and rebuilds them from a
 * memory-mapped view. GetSerializedSize must give exactly the number of bytes Serialize writes,
 * because Deserialize reads by fixed offsets and returns how far it got. Deserialize appends to
 * Tasks, so it expects a respondent whose Tasks is still empty.
 */
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using BRASATEC.Analysis.Build.Cbc.Abstractions;
using BRASATEC.Analysis.Legacy.RespondentList;

namespace BRASATEC.Analysis.LegacyHb
{
    /// <summary>
    /// A respondent's coded tasks as the sampler keeps them in a RespondentList. The record holds
    /// only fixed-size numbers: the ID's length and UTF-16 units, the task count, then per task
    /// its row and column counts, the rows (X) and the responses (Y).
    /// </summary>
    public class HbRespondent : CbcBuildRespondent, IMemoryMappedFileSerialization
    {
        public int GetSerializedSize()
        {
            // For example, ID "R1" and one task of 3 rows by 4 columns gives 4 + 4 + 4 + (8 + 8 *
            // 3 * 5) = 140 bytes.
            return 4 + 2 * ID.Length + 4 + Tasks.Sum(t => 8 + 8 * t.Y.Length * (Columns(t) + 1));
        }

        public void Serialize(BinaryWriter writer)
        {
            writer.Write(ID.Length);
            foreach (var c in ID)
            {
                writer.Write((short)c);
            }
            writer.Write(Tasks.Count);
            foreach (var task in Tasks)
            {
                writer.Write(task.Y.Length);
                writer.Write(Columns(task));
                // X is written row by row, then Y. X needs Y.Length rows, each as wide as the
                // first, or the size and the reads go out of step.
                foreach (var value in task.X.SelectMany(row => row).Concat(task.Y))
                {
                    writer.Write(value);
                }
            }
        }

        public long Deserialize(MemoryMappedViewAccessor va)
        {
            long position = 0;
            int ReadInt()
            {
                position += 4;
                return va.ReadInt32(position - 4);
            }
            double[] ReadDoubles(int count)
            {
                var values = new double[count];
                va.ReadArray(position, values, 0, count);
                position += 8L * count;
                return values;
            }

            var length = ReadInt();
            // The chars are read at offsets from position, so position is moved past them on the
            // next line.
            ID = new string(Enumerable.Range(0, length).Select(i => (char)va.ReadInt16(position + 2 * i)).ToArray());
            position += 2 * length;
            for (var t = ReadInt(); t > 0; t--)
            {
                var rows = ReadInt();
                var columns = ReadInt();
                Tasks.Add(new CbcBuildTask { X = Enumerable.Range(0, rows).Select(r => ReadDoubles(columns)).ToArray(), Y = ReadDoubles(rows) });
            }
            // This is the byte count consumed, which equals GetSerializedSize for the same record.
            return position;
        }

        private static int Columns(CbcBuildTask task)
        {
            // With no rows in X, the task is written with zero columns.
            return task.X.Length > 0 ? task.X[0].Length : 0;
        }
    }
}
