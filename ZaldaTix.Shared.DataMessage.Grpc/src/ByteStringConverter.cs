/*
 * Converts objects to and from Protobuf ByteString values via protobuf-net, buffering each
 * direction through a MemoryStream.
 */
using System.IO;
using Google.Protobuf;
using ProtoBuf;

namespace ZaldaTix.Shared.DataMessage.Grpc
{
    public static class ByteStringConverter
    {
        public static ByteString ObjectToByteString(object obj)
        {
            using (var ms = new MemoryStream())
            {
                Serializer.Serialize(ms, obj);
                // ToArray gives a fresh array that nothing else holds, so wrapping it skips a
                // copy.
                return UnsafeByteOperations.UnsafeWrap(ms.ToArray());
            }
        }

        public static T ToObject<T>(this ByteString byteString)
        {
            using (var ms = new MemoryStream())
            {
                byteString.WriteTo(ms);
                // Rewind first, or deserialization would start at the stream's end.
                ms.Position = 0;
                return Serializer.Deserialize<T>(ms);
            }
        }
    }
}
