/*
 * Converts SettingsData to and from a MessagePack array of sixteen numeric elements. Every field
 * is an int or a long written straight to the writer, so no resolver is fetched, unlike the other
 * formatters here. Serialize emits the fields in a fixed order. Deserialize maps array index to
 * field in that same order, collects the values in locals and assigns them to a new object at the
 * end. Reordering, inserting or removing a field changes the meaning of every later index in data
 * that was already produced.
 */
using MessagePack;
using System.Buffers;

namespace MessagePack.Formatters.API
{
    public sealed class SettingsDataFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.SettingsData>
    {
        
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.SettingsData value, global::MessagePack.MessagePackSerializerOptions options)
        {
            // Null is written as nil, not as an empty array, so a round trip keeps null distinct
            // from an object full of zeros.
            if (value == null) { writer.WriteNil(); return; }
            // 16 is the count of writes below; adding a field means raising it and adding a case
            // with the same index in Deserialize.
            writer.WriteArrayHeader(16);
            writer.Write(value.StartRandomGameElixirReq);
            writer.Write(value.StartCustomGameElixirReq);
            writer.Write(value.HealthPackReqForQuarter);
            writer.Write(value.HealthPackReqForFull);
            writer.Write(value.HappinessPackReqForQuarter);
            writer.Write(value.HappinessPackReqForFull);
            writer.Write(value.LookPackReqForQuarter);
            writer.Write(value.LookPackReqForFull);
            writer.Write(value.SmartnessPackReqForQuarter);
            writer.Write(value.SmartnessPackReqForFull);
            // The three MoneyPack rates are long, so a large rate can take up to nine bytes, while
            // a small value such as 100 still takes one byte.
            writer.Write(value.MoneyPack1ChangeRate);
            writer.Write(value.MoneyPack2ChangeRate);
            writer.Write(value.MoneyPack3ChangeRate);
            writer.Write(value.FortuneWheelIntervalInMinutes);
            writer.Write(value.ElixirRefillIntervalMinute);
            writer.Write(value.ElixirMaxRefill);
        }
        
        public global::API.SettingsData Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            // Raises the reader's depth and throws past the configured limit; reader.Depth-- near
            // the end restores it on the normal return path, so the two must stay paired.
            options.Security.DepthStep(ref reader);
            // The header may announce fewer or more than 16 elements; the loop below handles both
            // cases.
            var length = reader.ReadArrayHeader();
            var __StartRandomGameElixirReq__ = default(int);
            var __StartCustomGameElixirReq__ = default(int);
            var __HealthPackReqForQuarter__ = default(int);
            var __HealthPackReqForFull__ = default(int);
            var __HappinessPackReqForQuarter__ = default(int);
            var __HappinessPackReqForFull__ = default(int);
            var __LookPackReqForQuarter__ = default(int);
            var __LookPackReqForFull__ = default(int);
            var __SmartnessPackReqForQuarter__ = default(int);
            var __SmartnessPackReqForFull__ = default(int);
            var __MoneyPack1ChangeRate__ = default(long);
            var __MoneyPack2ChangeRate__ = default(long);
            var __MoneyPack3ChangeRate__ = default(long);
            var __FortuneWheelIntervalInMinutes__ = default(int);
            var __ElixirRefillIntervalMinute__ = default(int);
            var __ElixirMaxRefill__ = default(int);

            // Example: an array of 13 elements fills indices 0 to 12 and leaves
            // FortuneWheelIntervalInMinutes, ElixirRefillIntervalMinute and ElixirMaxRefill at 0,
            // while an array of 18 skips indices 16 and 17.
            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        __StartRandomGameElixirReq__ = reader.ReadInt32();
                        break;
                    case 1:
                        __StartCustomGameElixirReq__ = reader.ReadInt32();
                        break;
                    case 2:
                        __HealthPackReqForQuarter__ = reader.ReadInt32();
                        break;
                    case 3:
                        __HealthPackReqForFull__ = reader.ReadInt32();
                        break;
                    case 4:
                        __HappinessPackReqForQuarter__ = reader.ReadInt32();
                        break;
                    case 5:
                        __HappinessPackReqForFull__ = reader.ReadInt32();
                        break;
                    case 6:
                        __LookPackReqForQuarter__ = reader.ReadInt32();
                        break;
                    case 7:
                        __LookPackReqForFull__ = reader.ReadInt32();
                        break;
                    case 8:
                        __SmartnessPackReqForQuarter__ = reader.ReadInt32();
                        break;
                    case 9:
                        __SmartnessPackReqForFull__ = reader.ReadInt32();
                        break;
                    case 10:
                        // Read as 64-bit because Serialize writes longs here; ReadInt32 would
                        // throw on any rate beyond the int range.
                        __MoneyPack1ChangeRate__ = reader.ReadInt64();
                        break;
                    case 11:
                        __MoneyPack2ChangeRate__ = reader.ReadInt64();
                        break;
                    case 12:
                        __MoneyPack3ChangeRate__ = reader.ReadInt64();
                        break;
                    case 13:
                        __FortuneWheelIntervalInMinutes__ = reader.ReadInt32();
                        break;
                    case 14:
                        __ElixirRefillIntervalMinute__ = reader.ReadInt32();
                        break;
                    case 15:
                        __ElixirMaxRefill__ = reader.ReadInt32();
                        break;
                    // Skip moves past an unknown element as a whole, including any nested content,
                    // so the reader stays aligned for the next index.
                    default:
                        reader.Skip();
                        break;
                }
            }

            // The object is created only after every element has been read, so an exception
            // part-way through leaves no partly filled instance behind.
            var ____result = new global::API.SettingsData();
            ____result.StartRandomGameElixirReq = __StartRandomGameElixirReq__;
            ____result.StartCustomGameElixirReq = __StartCustomGameElixirReq__;
            ____result.HealthPackReqForQuarter = __HealthPackReqForQuarter__;
            ____result.HealthPackReqForFull = __HealthPackReqForFull__;
            ____result.HappinessPackReqForQuarter = __HappinessPackReqForQuarter__;
            ____result.HappinessPackReqForFull = __HappinessPackReqForFull__;
            ____result.LookPackReqForQuarter = __LookPackReqForQuarter__;
            ____result.LookPackReqForFull = __LookPackReqForFull__;
            ____result.SmartnessPackReqForQuarter = __SmartnessPackReqForQuarter__;
            ____result.SmartnessPackReqForFull = __SmartnessPackReqForFull__;
            ____result.MoneyPack1ChangeRate = __MoneyPack1ChangeRate__;
            ____result.MoneyPack2ChangeRate = __MoneyPack2ChangeRate__;
            ____result.MoneyPack3ChangeRate = __MoneyPack3ChangeRate__;
            ____result.FortuneWheelIntervalInMinutes = __FortuneWheelIntervalInMinutes__;
            ____result.ElixirRefillIntervalMinute = __ElixirRefillIntervalMinute__;
            ____result.ElixirMaxRefill = __ElixirMaxRefill__;
            reader.Depth--;
            return ____result;
        }
        
    }

}
