/*
 * Writes a Building as a byte-cast MessagePack integer and reads it back with the inverse cast;
 * the cast accepts any byte, including numbers that name no Building member.
 */
using System;
using MessagePack;

namespace MessagePack.Formatters.API
{
    public sealed class BuildingFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.Building>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.Building value, global::MessagePack.MessagePackSerializerOptions options)
        {
            writer.Write((Byte)value);
        }

        public global::API.Building Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            return (global::API.Building)reader.ReadByte();
        }
    }
}
