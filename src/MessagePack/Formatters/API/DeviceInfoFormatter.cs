/*
 * Converts DeviceInfo to and from a seven-element array: Name, Model and Os as strings through
 * options.Resolver, then CpuCores, MemorySize, ScreenWidth and ScreenHeight as integers.
 * Deserialize fills a new object by index. A shorter array leaves trailing fields at the
 * constructor's values, and extra elements are skipped.
 */
using MessagePack;

namespace MessagePack.Formatters.API
{
    public sealed class DeviceInfoFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.DeviceInfo>
    {

        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.DeviceInfo value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            // Seven elements are written even when the strings are null, because each null string
            // becomes a nil at its own index.
            writer.WriteArrayHeader(7);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Name, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Model, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Os, options);
            // The four numeric fields are written directly and read back with ReadInt32, so each
            // must fit a 32-bit signed integer.
            writer.Write(value.CpuCores);
            writer.Write(value.MemorySize);
            writer.Write(value.ScreenWidth);
            writer.Write(value.ScreenHeight);
        }

        public global::API.DeviceInfo Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var ____result = new global::API.DeviceInfo();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        ____result.Name = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        ____result.Model = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 2:
                        ____result.Os = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 3:
                        // ReadInt32 throws if a stored count lies outside the Int32 range, for
                        // example 3000000000.
                        ____result.CpuCores = reader.ReadInt32();
                        break;
                    case 4:
                        ____result.MemorySize = reader.ReadInt32();
                        break;
                    case 5:
                        ____result.ScreenWidth = reader.ReadInt32();
                        break;
                    case 6:
                        ____result.ScreenHeight = reader.ReadInt32();
                        break;
                    default:
                        // Unknown trailing elements are skipped one whole value at a time.
                        reader.Skip();
                        break;
                }
            }

            // Balances the DepthStep taken after the nil check.
            reader.Depth--;
            return ____result;
        }
    }

}
