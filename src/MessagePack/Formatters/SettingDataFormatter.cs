/*
 * Converts a SettingData record to and from a MessagePack array in which each field is identified
 * by its position, not its name. Serialize writes all nineteen slots in a fixed order, and
 * Deserialize walks the array by index, assigning each known slot to its field and skipping the
 * rest, so both methods must keep the same index-to-field mapping. Nested strings, dates, string
 * arrays, avatar arrays and country arrays are handed to formatters taken from the options'
 * resolver.
 */
using System;
using MessagePack;

namespace MessagePack.Formatters
{
    public sealed class SettingDataFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::SettingData>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::SettingData value, global::MessagePack.MessagePackSerializerOptions options)
        {
            // A null record becomes a single nil, which Deserialize turns back into null before
            // reading any header.
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
            // The count must equal the nineteen values written below, including the two nil
            // placeholders; a mismatch would shift every later field for the reader.
            writer.WriteArrayHeader(19);
            formatterResolver.GetFormatterWithVerify<System.String>().Serialize(ref writer, value.Device_UID, options);
            formatterResolver.GetFormatterWithVerify<System.String>().Serialize(ref writer, value.Permenant_Token, options);
            formatterResolver.GetFormatterWithVerify<System.String>().Serialize(ref writer, value.Temporary_Token, options);
            formatterResolver.GetFormatterWithVerify<System.DateTime>().Serialize(ref writer, value.Token_Expire_Time, options);
            writer.Write(value.Challenged);
            formatterResolver.GetFormatterWithVerify<System.String>().Serialize(ref writer, value.Challenge_Question, options);
            writer.Write(value.Challenge_Type);
            formatterResolver.GetFormatterWithVerify<System.String[]>().Serialize(ref writer, value.Hints, options);
            writer.Write(value.MuteSound);
            writer.Write(value.HideTutorial);
            writer.Write(value.ShowMarket);
            formatterResolver.GetFormatterWithVerify<System.DateTime>().Serialize(ref writer, value.AppFirstOpen, options);
            // Slot 12 is always written as nil so that slots 13 onward keep their positions;
            // Deserialize has no case 12 and skips it.
            writer.WriteNil();
            writer.Write(value.TutorialStep);
            writer.Write(value.TutorialCharacter);
            // Slot 15 is a nil placeholder like slot 12 and is skipped on read by the default
            // case.
            writer.WriteNil();
            formatterResolver.GetFormatterWithVerify<global::API.ClientProfileAvatar[]>().Serialize(ref writer, value.ProfileAvatars, options);
            writer.Write(value.ShowedRateUsDialog);
            formatterResolver.GetFormatterWithVerify<global::API.API_Country[]>().Serialize(ref writer, value.GeoData, options);
        }

        public global::SettingData Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            // DepthStep raises the reader's nesting depth and throws once it passes the limit in
            // options.Security; the decrement before return undoes it, so every successful path
            // must reach that line.
            options.Security.DepthStep(ref reader);
            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var ____result = new global::SettingData();

            // The loop runs to the stored length, so a shorter array leaves later fields at their
            // constructor values: with length 17, ShowedRateUsDialog and GeoData stay unassigned.
            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        ____result.Device_UID = formatterResolver.GetFormatterWithVerify<System.String>().Deserialize(ref reader, options);
                        continue;
                    case 1:
                        ____result.Permenant_Token = formatterResolver.GetFormatterWithVerify<System.String>().Deserialize(ref reader, options);
                        continue;
                    case 2:
                        ____result.Temporary_Token = formatterResolver.GetFormatterWithVerify<System.String>().Deserialize(ref reader, options);
                        continue;
                    case 3:
                        ____result.Token_Expire_Time = formatterResolver.GetFormatterWithVerify<System.DateTime>().Deserialize(ref reader, options);
                        continue;
                    case 4:
                        ____result.Challenged = reader.ReadBoolean();
                        continue;
                    case 5:
                        ____result.Challenge_Question = formatterResolver.GetFormatterWithVerify<System.String>().Deserialize(ref reader, options);
                        continue;
                    case 6:
                        // Challenge_Type is read as a byte, so the stored integer must lie within
                        // 0 to 255 or the reader throws.
                        ____result.Challenge_Type = reader.ReadByte();
                        continue;
                    case 7:
                        ____result.Hints = formatterResolver.GetFormatterWithVerify<System.String[]>().Deserialize(ref reader, options);
                        continue;
                    case 8:
                        ____result.MuteSound = reader.ReadBoolean();
                        continue;
                    case 9:
                        ____result.HideTutorial = reader.ReadBoolean();
                        continue;
                    case 10:
                        ____result.ShowMarket = reader.ReadBoolean();
                        continue;
                    case 11:
                        ____result.AppFirstOpen = formatterResolver.GetFormatterWithVerify<System.DateTime>().Deserialize(ref reader, options);
                        continue;
                    case 13:
                        ____result.TutorialStep = reader.ReadInt32();
                        continue;
                    case 14:
                        ____result.TutorialCharacter = reader.ReadInt32();
                        continue;
                    case 16:
                        ____result.ProfileAvatars = formatterResolver.GetFormatterWithVerify<global::API.ClientProfileAvatar[]>().Deserialize(ref reader, options);
                        continue;
                    case 17:
                        ____result.ShowedRateUsDialog = reader.ReadBoolean();
                        continue;
                    case 18:
                        ____result.GeoData = formatterResolver.GetFormatterWithVerify<global::API.API_Country[]>().Deserialize(ref reader, options);
                        continue;
                    // Covers the placeholder slots 12 and 15 and any index past 18, skipping one
                    // whole value each, nested arrays included, so the cursor stays aligned with
                    // the next element.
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
