/*
 * Converts ClientWorld to and from a 30-element MessagePack array whose index order is the order
 * of the Serialize calls, from Fullname at 0 to Stocks at 29. Scalar fields such as the byte
 * stats, money totals, costs and flags are written and read directly. Strings and the nested
 * arrays of actions, notifications, achievements, money flows, tests and stocks go through
 * formatters from options.Resolver. Deserialize sets each property on a new object as its index
 * comes up. The order in both methods must stay aligned, and new fields keep older payloads
 * readable only if they are added after index 29.
 */
using MessagePack;

namespace MessagePack.Formatters.API
{
    public sealed class ClientWorldFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ClientWorld>
    {

        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ClientWorld value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            // All 30 positions are written for a non-null world, with null references as nil, so
            // Deserialize can depend on the index alone.
            writer.WriteArrayHeader(30);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Fullname, options);
            // Age, and later Health, Happiness, Look and Smartness, are written as small integers
            // and read back with ReadByte.
            writer.Write(value.Age);
            writer.Write(value.IsAlive);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Avatar, options);
            formatterResolver.GetFormatterWithVerify<string[]>().Serialize(ref writer, value.Diary, options);
            writer.Write(value.Health);
            writer.Write(value.Happiness);
            writer.Write(value.Look);
            writer.Write(value.Smartness);
            // Money and Wealth are read as Int64, while TravelBaseCost and ImmigrateBaseCost at 25
            // and 26 are read as Int32.
            writer.Write(value.Money);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.CurrentCityName, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.BirthCityName, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.CityBackgroundImage, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.CitySymbolImage, options);
            // Each nested array is handed whole to the resolver's formatter for that array type,
            // and its elements are written inside this world's array at a single index.
            formatterResolver.GetFormatterWithVerify<global::API.ClientActionIcon[]>().Serialize(ref writer, value.Actions, options);
            formatterResolver.GetFormatterWithVerify<global::API.ClientNotification[]>().Serialize(ref writer, value.Notifications, options);
            formatterResolver.GetFormatterWithVerify<global::API.ClientActionPageInfo[]>().Serialize(ref writer, value.ActionInfos, options);
            formatterResolver.GetFormatterWithVerify<global::API.ClientAchievement[]>().Serialize(ref writer, value.Achievements, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.DeathReason, options);
            writer.Write(value.Wealth);
            formatterResolver.GetFormatterWithVerify<global::API.MoneyFlow[]>().Serialize(ref writer, value.MoneyFlows, options);
            formatterResolver.GetFormatterWithVerify<global::API.ClientTest[]>().Serialize(ref writer, value.CurrentTestItems, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.FirstName, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.ProvinceName, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.FatherName, options);
            writer.Write(value.TravelBaseCost);
            writer.Write(value.ImmigrateBaseCost);
            // The two stock flags are MessagePack booleans at indexes 27 and 28, just before the
            // Stocks list.
            writer.Write(value.CanBuyStocks);
            writer.Write(value.CanSellStocks);
            formatterResolver.GetFormatterWithVerify<global::API.ClientStock[]>().Serialize(ref writer, value.Stocks, options);
        }

        public global::API.ClientWorld Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            // If a payload holds fewer than 30 elements, the loop stops early. With 25 elements,
            // for example, TravelBaseCost through Stocks keep the constructor's values.
            var length = reader.ReadArrayHeader();
            var ____result = new global::API.ClientWorld();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        ____result.Fullname = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        // ReadByte throws if a stored stat exceeds 255 or is negative, instead of
                        // wrapping it.
                        ____result.Age = reader.ReadByte();
                        break;
                    case 2:
                        // ReadBoolean accepts only a MessagePack true or false token and throws on
                        // anything else, including integers.
                        ____result.IsAlive = reader.ReadBoolean();
                        break;
                    case 3:
                        ____result.Avatar = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 4:
                        ____result.Diary = formatterResolver.GetFormatterWithVerify<string[]>().Deserialize(ref reader, options);
                        break;
                    case 5:
                        ____result.Health = reader.ReadByte();
                        break;
                    case 6:
                        ____result.Happiness = reader.ReadByte();
                        break;
                    case 7:
                        ____result.Look = reader.ReadByte();
                        break;
                    case 8:
                        ____result.Smartness = reader.ReadByte();
                        break;
                    case 9:
                        ____result.Money = reader.ReadInt64();
                        break;
                    case 10:
                        ____result.CurrentCityName = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 11:
                        ____result.BirthCityName = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 12:
                        ____result.CityBackgroundImage = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 13:
                        ____result.CitySymbolImage = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 14:
                        ____result.Actions = formatterResolver.GetFormatterWithVerify<global::API.ClientActionIcon[]>().Deserialize(ref reader, options);
                        break;
                    case 15:
                        // Notifications are read through the resolver's formatter for a
                        // ClientNotification array, so each element takes the 13-position layout
                        // that formatter expects.
                        ____result.Notifications = formatterResolver.GetFormatterWithVerify<global::API.ClientNotification[]>().Deserialize(ref reader, options);
                        break;
                    case 16:
                        ____result.ActionInfos = formatterResolver.GetFormatterWithVerify<global::API.ClientActionPageInfo[]>().Deserialize(ref reader, options);
                        break;
                    case 17:
                        ____result.Achievements = formatterResolver.GetFormatterWithVerify<global::API.ClientAchievement[]>().Deserialize(ref reader, options);
                        break;
                    case 18:
                        ____result.DeathReason = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 19:
                        ____result.Wealth = reader.ReadInt64();
                        break;
                    case 20:
                        ____result.MoneyFlows = formatterResolver.GetFormatterWithVerify<global::API.MoneyFlow[]>().Deserialize(ref reader, options);
                        break;
                    case 21:
                        ____result.CurrentTestItems = formatterResolver.GetFormatterWithVerify<global::API.ClientTest[]>().Deserialize(ref reader, options);
                        break;
                    case 22:
                        ____result.FirstName = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 23:
                        ____result.ProvinceName = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 24:
                        ____result.FatherName = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 25:
                        ____result.TravelBaseCost = reader.ReadInt32();
                        break;
                    case 26:
                        ____result.ImmigrateBaseCost = reader.ReadInt32();
                        break;
                    case 27:
                        ____result.CanBuyStocks = reader.ReadBoolean();
                        break;
                    case 28:
                        ____result.CanSellStocks = reader.ReadBoolean();
                        break;
                    case 29:
                        // Index 29 is the last known field; anything after it falls to the skip
                        // below.
                        ____result.Stocks = formatterResolver.GetFormatterWithVerify<global::API.ClientStock[]>().Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // Restores the depth raised by DepthStep above before returning.
            reader.Depth--;
            return ____result;
        }
    }

}
