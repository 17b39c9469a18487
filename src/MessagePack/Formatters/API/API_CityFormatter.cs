/*
 * Converts an API_City to a four-element MessagePack array holding ID, title, city type and travel
 * image, in that order, and rebuilds it by array position. The Type slot goes through the
 * resolver's formatter for CityType, and both strings go through the resolver's string formatter.
 */
using System;
using MessagePack;

namespace MessagePack.Formatters.API
{
    public sealed class API_CityFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.API_City>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.API_City value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
            // The header count of 4 must match the four writes that follow; adding a field means
            // raising it and adding a matching read case.
            writer.WriteArrayHeader(4);
            writer.Write(value.ID);
            formatterResolver.GetFormatterWithVerify<System.String>().Serialize(ref writer, value.Title, options);
            formatterResolver.GetFormatterWithVerify<global::API.CityType>().Serialize(ref writer, value.Type, options);
            formatterResolver.GetFormatterWithVerify<System.String>().Serialize(ref writer, value.TravelImage, options);
        }

        public global::API.API_City Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var ____result = new global::API.API_City();

            // Reading by index tolerates arrays of any length: extra elements fall to Skip and
            // missing ones leave fields at their defaults, so a three-element array yields a city
            // with no TravelImage.
            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        // ID is read as a 32-bit integer; a stored number beyond that range makes
                        // ReadInt32 throw.
                        ____result.ID = reader.ReadInt32();
                        continue;
                    case 1:
                        ____result.Title = formatterResolver.GetFormatterWithVerify<System.String>().Deserialize(ref reader, options);
                        continue;
                    case 2:
                        ____result.Type = formatterResolver.GetFormatterWithVerify<global::API.CityType>().Deserialize(ref reader, options);
                        continue;
                    case 3:
                        ____result.TravelImage = formatterResolver.GetFormatterWithVerify<System.String>().Deserialize(ref reader, options);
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
