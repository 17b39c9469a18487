/*
 * Maps ClientTest to a three-element array of Question, Answers and Icon, and back again. All
 * three fields are reference types handled by formatters from options.Resolver. Deserialize fills
 * a new object by position, and the parameterless constructor supplies any field whose element is
 * absent.
 */
using MessagePack;

namespace MessagePack.Formatters.API
{
    public sealed class ClientTestFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ClientTest>
    {

        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ClientTest value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                // Null is one nil token, so the array header is never written for it.
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(3);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Question, options);
            // Answers goes through the resolver's string-array formatter, so its length travels
            // with it and a null array is kept distinct from an empty one.
            formatterResolver.GetFormatterWithVerify<string[]>().Serialize(ref writer, value.Answers, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Icon, options);
        }

        public global::API.ClientTest Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            // The payload's own length controls the loop, so a one-element array sets only
            // Question.
            var length = reader.ReadArrayHeader();
            var ____result = new global::API.ClientTest();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        ____result.Question = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        ____result.Answers = formatterResolver.GetFormatterWithVerify<string[]>().Deserialize(ref reader, options);
                        break;
                    case 2:
                        ____result.Icon = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    default:
                        // Elements beyond Icon are skipped, each one whole.
                        reader.Skip();
                        break;
                }
            }

            // Restores the depth raised by DepthStep before the object is handed back.
            reader.Depth--;
            return ____result;
        }
    }

}
