/*
 * Writes an ActionType as its byte value, which the writer packs compactly so that a value of 3
 * takes one byte, and reads it back with the inverse byte cast.
 */
using System;
using MessagePack;

namespace MessagePack.Formatters.API
{
    public sealed class ActionTypeFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ActionType>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ActionType value, global::MessagePack.MessagePackSerializerOptions options)
        {
            writer.Write((Byte)value);
        }

        public global::API.ActionType Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            return (global::API.ActionType)reader.ReadByte();
        }
    }
}
