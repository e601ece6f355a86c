// Stand-in for MsgPack-CLI's MessagePackSerializer: packs and unpacks values through the MessagePack package (a string packs as a MessagePack string).
using System.IO;

namespace MsgPack.Serialization
{
    /// <summary>Hands out the serializer for one type.</summary>
    public static class MessagePackSerializer
    {
        public static MessagePackSerializer<T> Get<T>()
        {
            return new MessagePackSerializer<T>();
        }
    }

    /// <summary>Writes one value of T to a stream in MessagePack form, and reads it back.</summary>
    public class MessagePackSerializer<T>
    {
        internal MessagePackSerializer()
        {
        }

        /// <summary>Packs objectTree, which must be a T (or null), at the stream's position.</summary>
        public void Pack(Stream stream, object objectTree)
        {
            global::MessagePack.MessagePackSerializer.Serialize(stream, (T)objectTree);
        }

        public T Unpack(Stream stream)
        {
            return global::MessagePack.MessagePackSerializer.Deserialize<T>(stream);
        }
    }
}
