/*
 * Converts ClientNotification objects to and from a 13-element MessagePack array whose positions
 * follow the properties from Title at index 0 to RequiredInventoryQuantity at index 12. Serialize
 * writes the elements in that fixed order, and Deserialize reads them back by position alone, so
 * the two methods must list fields in the same order. Strings, string arrays, the layout and the
 * required-item arrays go through formatters taken from options.Resolver. ActionIndex and
 * PersonProgressValues are written and read by the writer and reader directly.
 */
using MessagePack;

namespace MessagePack.Formatters.API
{
    public sealed class ClientNotificationFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ClientNotification>
    {

        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ClientNotification value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                // A null notification becomes a single nil token instead of an array, and
                // Deserialize turns that back into null.
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            // The header is 13 even when some properties are null, because each null reference is
            // written as its own nil and so keeps every later field at its index.
            writer.WriteArrayHeader(13);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Title, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Message, options);
            formatterResolver.GetFormatterWithVerify<string[]>().Serialize(ref writer, value.Options, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Icon, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Avatar, options);
            // ActionIndex is a byte, written as a MessagePack integer in the smallest encoding
            // that holds it.
            writer.Write(value.ActionIndex);
            formatterResolver.GetFormatterWithVerify<global::API.NotificationLayout>().Serialize(ref writer, value.Layout, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.PersonInfoText, options);
            formatterResolver.GetFormatterWithVerify<string[]>().Serialize(ref writer, value.PersonProgressTitles, options);
            // The byte array goes out as MessagePack binary data, not as an array of integers, so
            // index 9 has to be read with ReadBytes rather than an array formatter.
            writer.Write(value.PersonProgressValues);
            formatterResolver.GetFormatterWithVerify<long[]>().Serialize(ref writer, value.RequiredMoney, options);
            formatterResolver.GetFormatterWithVerify<global::API.InventoryItemType[]>().Serialize(ref writer, value.RequiredInventoryType, options);
            formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.RequiredInventoryQuantity, options);
        }

        public global::API.ClientNotification Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            // DepthStep raises the reader's nesting depth and throws once it passes the limit in
            // options.Security; the matching Depth decrement comes just before the return.
            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            // The loop runs on the length found in the payload, not on 13. A shorter array leaves
            // the missing trailing fields at their defaults, and a longer one has its extra
            // elements skipped.
            var length = reader.ReadArrayHeader();
            // Values are collected in locals and copied onto a new object only after the whole
            // array has been read.
            var __Title__ = default(string);
            var __Message__ = default(string);
            var __Options__ = default(string[]);
            var __Icon__ = default(string);
            var __Avatar__ = default(string);
            var __ActionIndex__ = default(byte);
            var __Layout__ = default(global::API.NotificationLayout);
            var __PersonInfoText__ = default(string);
            var __PersonProgressTitles__ = default(string[]);
            var __PersonProgressValues__ = default(byte[]);
            var __RequiredMoney__ = default(long[]);
            var __RequiredInventoryType__ = default(global::API.InventoryItemType[]);
            var __RequiredInventoryQuantity__ = default(int[]);

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        __Title__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        __Message__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 2:
                        __Options__ = formatterResolver.GetFormatterWithVerify<string[]>().Deserialize(ref reader, options);
                        break;
                    case 3:
                        __Icon__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 4:
                        __Avatar__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 5:
                        // ReadByte accepts any MessagePack integer encoding but throws if the
                        // value does not fit a byte, such as 300.
                        __ActionIndex__ = reader.ReadByte();
                        break;
                    case 6:
                        __Layout__ = formatterResolver.GetFormatterWithVerify<global::API.NotificationLayout>().Deserialize(ref reader, options);
                        break;
                    case 7:
                        __PersonInfoText__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 8:
                        __PersonProgressTitles__ = formatterResolver.GetFormatterWithVerify<string[]>().Deserialize(ref reader, options);
                        break;
                    case 9:
                        // A nil at this position gives a null sequence, which
                        // GetArrayFromNullableSequence turns into a null array; any other binary
                        // value is copied into a new byte array.
                        __PersonProgressValues__ = global::MessagePack.Internal.CodeGenHelpers.GetArrayFromNullableSequence(reader.ReadBytes());
                        break;
                    case 10:
                        __RequiredMoney__ = formatterResolver.GetFormatterWithVerify<long[]>().Deserialize(ref reader, options);
                        break;
                    case 11:
                        __RequiredInventoryType__ = formatterResolver.GetFormatterWithVerify<global::API.InventoryItemType[]>().Deserialize(ref reader, options);
                        break;
                    case 12:
                        __RequiredInventoryQuantity__ = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                        break;
                    default:
                        // Positions past 12 are skipped whole, nested content included, so a
                        // payload with extra trailing fields still reads.
                        reader.Skip();
                        break;
                }
            }

            var ____result = new global::API.ClientNotification();
            ____result.Title = __Title__;
            ____result.Message = __Message__;
            ____result.Options = __Options__;
            ____result.Icon = __Icon__;
            ____result.Avatar = __Avatar__;
            ____result.ActionIndex = __ActionIndex__;
            ____result.Layout = __Layout__;
            ____result.PersonInfoText = __PersonInfoText__;
            ____result.PersonProgressTitles = __PersonProgressTitles__;
            ____result.PersonProgressValues = __PersonProgressValues__;
            ____result.RequiredMoney = __RequiredMoney__;
            ____result.RequiredInventoryType = __RequiredInventoryType__;
            ____result.RequiredInventoryQuantity = __RequiredInventoryQuantity__;
            // Undoes the DepthStep above, so objects read after this one start from the same
            // depth.
            reader.Depth--;
            return ____result;
        }
    }

}
