/*
 * Stores an InventoryItemType as a 16-bit MessagePack integer and restores it by the reverse cast;
 * negative values keep their sign, so -1 round-trips as a single negative-fixint byte.
 */
using System;
using MessagePack;

namespace MessagePack.Formatters.API
{
    public sealed class InventoryItemTypeFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.InventoryItemType>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.InventoryItemType value, global::MessagePack.MessagePackSerializerOptions options)
        {
            writer.Write((Int16)value);
        }

        public global::API.InventoryItemType Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            return (global::API.InventoryItemType)reader.ReadInt16();
        }
    }
}
