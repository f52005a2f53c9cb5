/*
 * Items report their byte size, write themselves out, and read themselves back from a mapped view.
 */
using System.IO;
using System.IO.MemoryMappedFiles;

namespace BRASATEC.Shared.SpecializedCollections
{
    public interface ISupportMemoryMappedFileSerialization
    {
        long GetSerializedSize();

        void Serialize(BinaryWriter writer);

        long Deserialize(MemoryMappedViewAccessor va);
    }
}
