/*
 * Encodes a CityType through a 16-bit cast, which the writer emits in its smallest integer form,
 * and decodes it with ReadInt16; a value of 2 takes one byte.
 */
using System;
using MessagePack;

namespace MessagePack.Formatters.API
{
    public sealed class CityTypeFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.CityType>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.CityType value, global::MessagePack.MessagePackSerializerOptions options)
        {
            writer.Write((Int16)value);
        }

        public global::API.CityType Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            return (global::API.CityType)reader.ReadInt16();
        }
    }
}
