/*
 * Records that report their byte size, write to a stream and read back from a mapped view.
 */
using System.IO;
using System.IO.MemoryMappedFiles;

namespace BRASATEC.Analysis.Legacy.RespondentList {
    public interface IMemoryMappedFileSerialization {
        int GetSerializedSize();
        void Serialize(BinaryWriter writer);
        long Deserialize(MemoryMappedViewAccessor va);
    }
}
