/*
 * Converts TestSample to and from a two-element MessagePack array of the short values TestId and
 * TestGroup. Both values are written and read directly, without the resolver. Deserialize assigns
 * them by position, skips any extra elements and leaves missing ones at 0.
 */
using MessagePack;
using API;
using System.Buffers;

namespace MessagePack.Formatters.API
{
    public sealed class TestSampleFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.TestSample>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.TestSample value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null) { writer.WriteNil(); return; }
            // The count 2 must match the two writes; a small short such as 7 takes a single byte.
            writer.WriteArrayHeader(2);
            writer.Write(value.TestId);
            writer.Write(value.TestGroup);
        }
        
        public global::API.TestSample Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var length = reader.ReadArrayHeader();
            var __TestId__ = default(short);
            var __TestGroup__ = default(short);

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        // ReadInt16 throws on a stored integer outside the short range.
                        __TestId__ = reader.ReadInt16();
                        break;
                    case 1:
                        __TestGroup__ = reader.ReadInt16();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            var ____result = new global::API.TestSample();
            ____result.TestId = __TestId__;
            ____result.TestGroup = __TestGroup__;
            reader.Depth--;
            return ____result;
        }
    }

}
