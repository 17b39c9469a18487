/*
 * Writes ClientStock as a two-element array, StockId then Qty, and reads it back by position. Both
 * fields are integers handled by the writer and reader themselves, so neither method fetches a
 * resolver.
 */
using MessagePack;

namespace MessagePack.Formatters.API
{
    public sealed class ClientStockFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ClientStock>
    {

        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ClientStock value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            // A non-null stock always takes exactly two elements; null becomes one nil.
            writer.WriteArrayHeader(2);
            writer.Write(value.StockId);
            writer.Write(value.Qty);
        }

        public global::API.ClientStock Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var length = reader.ReadArrayHeader();
            var ____result = new global::API.ClientStock();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        ____result.StockId = reader.ReadInt32();
                        break;
                    case 1:
                        // Qty is read as 64-bit, so a quantity such as 5000000000, above the Int32
                        // maximum, reads back intact.
                        ____result.Qty = reader.ReadInt64();
                        break;
                    default:
                        // Any third or later element is skipped rather than rejected.
                        reader.Skip();
                        break;
                }
            }

            reader.Depth--;
            return ____result;
        }
    }

}
