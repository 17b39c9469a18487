/*
 * Converts MoneyFlow to and from a two-element array of Reason then Value. Unlike the other
 * readers here, Deserialize builds the object through its two-argument constructor, so both
 * elements are read into locals first.
 */
using MessagePack;

namespace MessagePack.Formatters.API
{
    public sealed class MoneyFlowFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.MoneyFlow>
    {

        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.MoneyFlow value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(2);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Reason, options);
            // Value is written as an integer and read back with ReadInt64.
            writer.Write(value.Value);
        }

        public global::API.MoneyFlow Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            // The defaults matter for short arrays: a one-element array constructs the flow with
            // Value 0, and an empty one with a null reason and 0.
            var __reason__ = default(string);
            var __value__ = default(long);

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        __reason__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        __value__ = reader.ReadInt64();
                        break;
                    default:
                        // Elements past Value are skipped and never reach the constructor.
                        reader.Skip();
                        break;
                }
            }

            // The object is created only after the loop, because the constructor needs both values
            // at once.
            var ____result = new global::API.MoneyFlow(__reason__, __value__);
            reader.Depth--;
            return ____result;
        }
    }

}
