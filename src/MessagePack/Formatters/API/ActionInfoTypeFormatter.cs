/*
 * Stores an ActionInfoType as a MessagePack integer by casting it to a byte; reading casts the
 * byte back, and a stored number outside 0 to 255 makes ReadByte throw.
 */
using System;
using MessagePack;

namespace MessagePack.Formatters.API
{
    public sealed class ActionInfoTypeFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ActionInfoType>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ActionInfoType value, global::MessagePack.MessagePackSerializerOptions options)
        {
            writer.Write((Byte)value);
        }

        public global::API.ActionInfoType Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            return (global::API.ActionInfoType)reader.ReadByte();
        }
    }
}
