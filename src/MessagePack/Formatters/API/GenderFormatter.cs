/*
 * Writes a Gender as a 16-bit integer and reads it with ReadInt16 before casting back, so a stored
 * number outside the Int16 range makes the read throw.
 */
using System;
using MessagePack;

namespace MessagePack.Formatters.API
{
    public sealed class GenderFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.Gender>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.Gender value, global::MessagePack.MessagePackSerializerOptions options)
        {
            writer.Write((Int16)value);
        }

        public global::API.Gender Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            return (global::API.Gender)reader.ReadInt16();
        }
    }
}
