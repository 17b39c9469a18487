/*
 * Converts ClientStoreItem to and from a seven-element array: SKU, Title, Price,
 * PriceWithoutDiscount, DisplayOrder, ExpiresAt and Inventory. Integers are written directly, and
 * the strings, the nullable expiry and the inventory list use formatters from options.Resolver.
 * Deserialize sets properties on a newly created object as each index is read. Missing trailing
 * elements leave the constructor's values, and extra ones are skipped.
 */
using System;
using MessagePack;

namespace MessagePack.Formatters.API
{
    public sealed class ClientStoreItemFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ClientStoreItem>
    {

        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ClientStoreItem value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(7);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.SKU, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Title, options);
            // Price and PriceWithoutDiscount are two separate integers; nothing here relates one
            // to the other.
            writer.Write(value.Price);
            writer.Write(value.PriceWithoutDiscount);
            writer.Write(value.DisplayOrder);
            // ExpiresAt is nullable, so a missing expiry is written as nil and reads back as null
            // rather than as a zero TimeSpan.
            formatterResolver.GetFormatterWithVerify<System.TimeSpan?>().Serialize(ref writer, value.ExpiresAt, options);
            // The tuple element names exist only at compile time. On the wire each entry is
            // whatever the resolver's formatter for a value tuple of these two types writes, so
            // renaming ItemType or Quantity leaves the data unchanged.
            formatterResolver.GetFormatterWithVerify<(global::API.InventoryItemType ItemType, int Quantity)[]>().Serialize(ref writer, value.Inventory, options);
        }

        public global::API.ClientStoreItem Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var ____result = new global::API.ClientStoreItem();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        ____result.SKU = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        ____result.Title = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 2:
                        ____result.Price = reader.ReadInt32();
                        break;
                    case 3:
                        ____result.PriceWithoutDiscount = reader.ReadInt32();
                        break;
                    case 4:
                        // DisplayOrder is read as Int16, so a stored value outside -32768 to 32767
                        // makes the read throw.
                        ____result.DisplayOrder = reader.ReadInt16();
                        break;
                    case 5:
                        ____result.ExpiresAt = formatterResolver.GetFormatterWithVerify<System.TimeSpan?>().Deserialize(ref reader, options);
                        break;
                    case 6:
                        ____result.Inventory = formatterResolver.GetFormatterWithVerify<(global::API.InventoryItemType ItemType, int Quantity)[]>().Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            reader.Depth--;
            return ____result;
        }
    }

}
