/*
 * Maps PromotionData to a four-element array of ID, SKU, BannerImage and ExpireTill, and back
 * again. ID is a direct integer, and the strings and the TimeSpan use formatters from
 * options.Resolver. Deserialize fills a new object by position, and skips elements beyond the
 * fourth.
 */
using System;
using MessagePack;

namespace MessagePack.Formatters.API
{
    public sealed class PromotionDataFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.PromotionData>
    {

        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.PromotionData value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(4);
            // ID is written directly and read back with ReadInt32.
            writer.Write(value.ID);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.SKU, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.BannerImage, options);
            // ExpireTill is a non-nullable TimeSpan, so a value is written for it every time,
            // unlike the nullable ExpiresAt on store items.
            formatterResolver.GetFormatterWithVerify<System.TimeSpan>().Serialize(ref writer, value.ExpireTill, options);
        }

        public global::API.PromotionData Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var ____result = new global::API.PromotionData();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        // ReadInt32 throws if the stored ID lies outside the Int32 range.
                        ____result.ID = reader.ReadInt32();
                        break;
                    case 1:
                        ____result.SKU = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 2:
                        ____result.BannerImage = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 3:
                        // The TimeSpan is read through the same resolver formatter type that wrote
                        // it, so the two sides agree on its encoding.
                        ____result.ExpireTill = formatterResolver.GetFormatterWithVerify<System.TimeSpan>().Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // Balances the earlier DepthStep so the caller's depth is unchanged.
            reader.Depth--;
            return ____result;
        }
    }

}
