/*
 * Converts SystemStock to and from a four-element MessagePack array that holds Id, Title, Icon and
 * BasePrice in that order. The two strings go through the resolver's string formatter, and the
 * numbers are written and read directly. Deserialize collects the values by index into locals and
 * builds the object after the loop.
 */
using MessagePack;
using API;
using System.Buffers;

namespace MessagePack.Formatters.API
{
    public sealed class SystemStockFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.SystemStock>
    {
        
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.SystemStock value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null) { writer.WriteNil(); return; }
            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
            writer.WriteArrayHeader(4);
            writer.Write(value.Id);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Title, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Icon, options);
            // BasePrice is a float, so Write emits a 32-bit float, and Deserialize reads it back
            // with ReadSingle at index 3.
            writer.Write(value.BasePrice);
        }
        
        public global::API.SystemStock Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var __Id__ = default(int);
            var __Title__ = default(string);
            var __Icon__ = default(string);
            var __BasePrice__ = default(float);

            // The index decides the field: a three-element array leaves BasePrice at 0, and any
            // element past index 3 is skipped.
            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        __Id__ = reader.ReadInt32();
                        break;
                    case 1:
                        __Title__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 2:
                        __Icon__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 3:
                        __BasePrice__ = reader.ReadSingle();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            var ____result = new global::API.SystemStock();
            ____result.Id = __Id__;
            ____result.Title = __Title__;
            ____result.Icon = __Icon__;
            ____result.BasePrice = __BasePrice__;
            // Paired with the DepthStep above and reached only when reading succeeds.
            reader.Depth--;
            return ____result;
        }
        
    }

}
