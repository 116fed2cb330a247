/*
 * The archive that objects are written to and read from, and the serializer of one kind of value
 * stored in it. Their reading and writing members belong to the archive's implementation.
 */
namespace QUAREVIA.Framework.Domain.DataContract
{
    public interface IBitWriter
    {
    }

    public interface IBitReader
    {
    }

    public interface IArchiveSerializer<T>
    {
    }
}
