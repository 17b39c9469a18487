/*
 * Encodes a TradeType as its byte value and decodes it with ReadByte plus a cast; both directions
 * must stay at byte width for written values to read back.
 */
using System;
using MessagePack;

namespace MessagePack.Formatters.API
{
    public sealed class TradeTypeFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.TradeType>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.TradeType value, global::MessagePack.MessagePackSerializerOptions options)
        {
            writer.Write((Byte)value);
        }

        public global::API.TradeType Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            return (global::API.TradeType)reader.ReadByte();
        }
    }
}
