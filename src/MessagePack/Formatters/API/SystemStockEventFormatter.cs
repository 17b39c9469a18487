/*
 * Converts SystemStockEvent to and from a four-element MessagePack array made of an int Id, a Text
 * string, an int array of StockIds and a short Effect. Text and StockIds use formatters taken from
 * the options' resolver, and the numbers are written and read directly. Deserialize assigns each
 * element by its array index, in the same order Serialize writes them.
 */
using MessagePack;
using API;
using System.Buffers;

namespace MessagePack.Formatters.API
{
    public sealed class SystemStockEventFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.SystemStockEvent>
    {
        
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.SystemStockEvent value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null) { writer.WriteNil(); return; }
            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
            writer.WriteArrayHeader(4);
            writer.Write(value.Id);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Text, options);
            // The resolver in the options must supply an int[] formatter; GetFormatterWithVerify
            // throws if it returns none.
            formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.StockIds, options);
            // Effect is short; on reading, ReadInt16 throws for stored values outside the short
            // range.
            writer.Write(value.Effect);
        }
        
        public global::API.SystemStockEvent Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var __Id__ = default(int);
            var __Text__ = default(string);
            var __StockIds__ = default(int[]);
            var __Effect__ = default(short);

            // A shorter array leaves the missing fields at their defaults; for example, two
            // elements give a null StockIds and an Effect of 0. Extra elements are skipped.
            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        __Id__ = reader.ReadInt32();
                        break;
                    case 1:
                        __Text__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 2:
                        __StockIds__ = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                        break;
                    case 3:
                        __Effect__ = reader.ReadInt16();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            var ____result = new global::API.SystemStockEvent();
            ____result.Id = __Id__;
            ____result.Text = __Text__;
            ____result.StockIds = __StockIds__;
            ____result.Effect = __Effect__;
            // Balances the DepthStep call made after the nil check; it runs only if reading
            // finished without an exception.
            reader.Depth--;
            return ____result;
        }
        
    }

}
