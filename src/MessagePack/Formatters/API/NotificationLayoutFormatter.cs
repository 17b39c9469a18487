/*
 * Converts a NotificationLayout to and from a byte-sized MessagePack integer; the cast to Byte
 * keeps only the low eight bits, and reading requires the stored number to lie within 0 to 255.
 */
using System;
using MessagePack;

namespace MessagePack.Formatters.API
{
    public sealed class NotificationLayoutFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.NotificationLayout>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.NotificationLayout value, global::MessagePack.MessagePackSerializerOptions options)
        {
            writer.Write((Byte)value);
        }

        public global::API.NotificationLayout Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            return (global::API.NotificationLayout)reader.ReadByte();
        }
    }
}
