/*
 * Converts an API_Country to a three-element MessagePack array holding ID, title and provinces,
 * and rebuilds it by array position. The provinces array is written and read through the
 * resolver's formatter for API_Province[], so each province sits one level deeper inside the
 * country's array.
 */
using System;
using MessagePack;

namespace MessagePack.Formatters.API
{
    public sealed class API_CountryFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.API_Country>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.API_Country value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
            writer.WriteArrayHeader(3);
            writer.Write(value.ID);
            formatterResolver.GetFormatterWithVerify<System.String>().Serialize(ref writer, value.Title, options);
            // Provinces are the last slot, so a reader that stops after two elements still gets ID
            // and Title while Provinces stays at its default.
            formatterResolver.GetFormatterWithVerify<global::API.API_Province[]>().Serialize(ref writer, value.Provinces, options);
        }

        public global::API.API_Country Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            // DepthStep counts this country as one nesting level against the limit in
            // options.Security and throws past it; the decrement before return releases the level
            // for the next country in the array.
            options.Security.DepthStep(ref reader);
            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var ____result = new global::API.API_Country();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        // ID is read back as a 16-bit integer, so a stored ID outside -32768 to
                        // 32767 makes ReadInt16 throw.
                        ____result.ID = reader.ReadInt16();
                        continue;
                    case 1:
                        ____result.Title = formatterResolver.GetFormatterWithVerify<System.String>().Deserialize(ref reader, options);
                        continue;
                    case 2:
                        ____result.Provinces = formatterResolver.GetFormatterWithVerify<global::API.API_Province[]>().Deserialize(ref reader, options);
                        continue;
                    default:
                        reader.Skip();
                        continue;
                }
            }

            reader.Depth--;
            return ____result;
        }
    }
}
