/*
 * Encodes an AppStore value as a MessagePack integer through a 16-bit cast and casts the integer
 * read back, so both directions must keep the same width.
 */
using System;
using MessagePack;

namespace MessagePack.Formatters
{
    public sealed class AppStoreFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::AppStore>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::AppStore value, global::MessagePack.MessagePackSerializerOptions options)
        {
            writer.Write((Int16)value);
        }

        public global::AppStore Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            return (global::AppStore)reader.ReadInt16();
        }
    }
}
