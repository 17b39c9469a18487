/*
 * Maps InventoryItem to a two-element array of Type then Quantity, and back again. Type goes
 * through the resolver's formatter for InventoryItemType, and Quantity is a 64-bit integer handled
 * by the writer and reader directly.
 */
using System;
using MessagePack;

namespace MessagePack.Formatters.API
{
    public sealed class InventoryItemFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.InventoryItem>
    {

        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.InventoryItem value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(2);
            // The enum is not cast to an integer here; its wire form is whatever the resolver's
            // formatter for InventoryItemType produces.
            formatterResolver.GetFormatterWithVerify<global::API.InventoryItemType>().Serialize(ref writer, value.Type, options);
            writer.Write(value.Quantity);
        }

        public global::API.InventoryItem Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var ____result = new global::API.InventoryItem();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        ____result.Type = formatterResolver.GetFormatterWithVerify<global::API.InventoryItemType>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        // Quantity is read as Int64, so it can hold counts beyond the Int32 range.
                        ____result.Quantity = reader.ReadInt64();
                        break;
                    default:
                        // A third or later element is skipped, so longer payloads still read.
                        reader.Skip();
                        break;
                }
            }

            reader.Depth--;
            return ____result;
        }
    }

}
