namespace MessagePack.Formatters.API
{
    public sealed class ApiSetRefCodePayloadFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiSetRefCodePayload>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiSetRefCodePayload value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            writer.WriteArrayHeader(1);
            writer.Write(value.RefCode);
        }

        public global::API.ApiSetRefCodePayload Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiSetRefCodePayload();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        result.RefCode = reader.ReadUInt32();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            reader.Depth--;
            return result;
        }
    }

    public sealed class ApiSetRefCodeResponseFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiSetRefCodeResponse>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiSetRefCodeResponse value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            writer.WriteArrayHeader(1);
            writer.Write(value.Success);
        }

        public global::API.ApiSetRefCodeResponse Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiSetRefCodeResponse();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        result.Success = reader.ReadBoolean();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            reader.Depth--;
            return result;
        }
    }

    public sealed class ApiSetUsernamePayloadFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiSetUsernamePayload>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiSetUsernamePayload value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(1);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Username, options);
        }

        public global::API.ApiSetUsernamePayload Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiSetUsernamePayload();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        result.Username = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            reader.Depth--;
            return result;
        }
    }

    public sealed class ApiSetUsernameResponseFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiSetUsernameResponse>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiSetUsernameResponse value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            writer.WriteArrayHeader(2);
            writer.Write(value.IsDuplicate);
            writer.Write(value.IsValid);
        }

        public global::API.ApiSetUsernameResponse Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiSetUsernameResponse();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        result.IsDuplicate = reader.ReadBoolean();
                        break;
                    case 1:
                        result.IsValid = reader.ReadBoolean();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            reader.Depth--;
            return result;
        }
    }

    public sealed class ApiTakeTestPayloadFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiTakeTestPayload>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiTakeTestPayload value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(2);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Id, options);
            formatterResolver.GetFormatterWithVerify<byte?[]>().Serialize(ref writer, value.Answers, options);
        }

        public global::API.ApiTakeTestPayload Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiTakeTestPayload();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        result.Id = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        result.Answers = formatterResolver.GetFormatterWithVerify<byte?[]>().Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            reader.Depth--;
            return result;
        }
    }

    public sealed class ApiTakeTestResponseFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiTakeTestResponse>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiTakeTestResponse value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(4);
            formatterResolver.GetFormatterWithVerify<global::API.ClientWorld>().Serialize(ref writer, value.World, options);
            writer.WriteNil();
            writer.Write(value.TotalQuestions);
            writer.Write(value.CorrectAnswers);
        }

        public global::API.ApiTakeTestResponse Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiTakeTestResponse();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        result.World = formatterResolver.GetFormatterWithVerify<global::API.ClientWorld>().Deserialize(ref reader, options);
                        break;
                    case 2:
                        result.TotalQuestions = reader.ReadByte();
                        break;
                    case 3:
                        result.CorrectAnswers = reader.ReadByte();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            reader.Depth--;
            return result;
        }
    }

    public sealed class ApiTradeInventoryPayloadFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiTradeInventoryPayload>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiTradeInventoryPayload value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(2);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.WorldId, options);
            formatterResolver.GetFormatterWithVerify<global::API.TradeType>().Serialize(ref writer, value.Type, options);
        }

        public global::API.ApiTradeInventoryPayload Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiTradeInventoryPayload();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        result.WorldId = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        result.Type = formatterResolver.GetFormatterWithVerify<global::API.TradeType>().Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            reader.Depth--;
            return result;
        }
    }

    public sealed class ApiTradeInventoryResponseFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiTradeInventoryResponse>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiTradeInventoryResponse value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(2);
            formatterResolver.GetFormatterWithVerify<global::API.ClientWorld>().Serialize(ref writer, value.World, options);
            formatterResolver.GetFormatterWithVerify<global::API.InventoryItem[]>().Serialize(ref writer, value.Inventory, options);
        }

        public global::API.ApiTradeInventoryResponse Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiTradeInventoryResponse();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        result.World = formatterResolver.GetFormatterWithVerify<global::API.ClientWorld>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        result.Inventory = formatterResolver.GetFormatterWithVerify<global::API.InventoryItem[]>().Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            reader.Depth--;
            return result;
        }
    }

    public sealed class ApiTravelPayloadFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiTravelPayload>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiTravelPayload value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(4);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.WorldId, options);
            writer.Write(value.DestinationCityId);
            writer.Write(value.Type);
            writer.Write(value.Companion);
        }

        public global::API.ApiTravelPayload Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiTravelPayload();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        result.WorldId = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        result.DestinationCityId = reader.ReadInt32();
                        break;
                    case 2:
                        result.Type = reader.ReadByte();
                        break;
                    case 3:
                        result.Companion = reader.ReadByte();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            reader.Depth--;
            return result;
        }
    }

    public sealed class ApiUserDataResponseFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ApiUserDataResponse>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ApiUserDataResponse value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(23);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Username, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Avatar, options);
            writer.Write(value.Score);
            writer.Write(value.Achievements);
            formatterResolver.GetFormatterWithVerify<global::API.InventoryItem[]>().Serialize(ref writer, value.Inventory, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.CurrentWorldId, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.CurrentWorldName, options);
            writer.Write(value.AvatarBackgroundColor);
            writer.Write(value.Inbox);
            formatterResolver.GetFormatterWithVerify<global::System.TimeSpan>().Serialize(ref writer, value.NextFortuneWheel, options);
            formatterResolver.GetFormatterWithVerify<global::System.TimeSpan>().Serialize(ref writer, value.NextElixirRefill, options);
            formatterResolver.GetFormatterWithVerify<global::API.SettingsData>().Serialize(ref writer, value.Settings, options);
            writer.Write(value.Rank);
            formatterResolver.GetFormatterWithVerify<global::API.LeaderboardRow[]>().Serialize(ref writer, value.Leaderboard, options);
            formatterResolver.GetFormatterWithVerify<global::API.TestSample[]>().Serialize(ref writer, value.TestSamples, options);
            formatterResolver.GetFormatterWithVerify<global::API.ClientStoreItem[]>().Serialize(ref writer, value.StoreItems, options);
            writer.Write(value.CanChangeUsername);
            writer.Write(value.CanSetRefCode);
            writer.Write(value.OwnRefCode);
            formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.PurchasedAvatars, options);
            formatterResolver.GetFormatterWithVerify<global::API.PromotionData>().Serialize(ref writer, value.Promotion, options);
            formatterResolver.GetFormatterWithVerify<global::API.SystemStock[]>().Serialize(ref writer, value.AvailableStocks, options);
            formatterResolver.GetFormatterWithVerify<global::API.SystemStockEvent[]>().Serialize(ref writer, value.StockEvents, options);
        }

        public global::API.ApiUserDataResponse Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ApiUserDataResponse();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        result.Username = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        result.Avatar = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 2:
                        result.Score = reader.ReadInt32();
                        break;
                    case 3:
                        result.Achievements = reader.ReadInt32();
                        break;
                    case 4:
                        result.Inventory = formatterResolver.GetFormatterWithVerify<global::API.InventoryItem[]>().Deserialize(ref reader, options);
                        break;
                    case 5:
                        result.CurrentWorldId = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 6:
                        result.CurrentWorldName = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 7:
                        result.AvatarBackgroundColor = reader.ReadInt32();
                        break;
                    case 8:
                        result.Inbox = reader.ReadInt16();
                        break;
                    case 9:
                        result.NextFortuneWheel = formatterResolver.GetFormatterWithVerify<global::System.TimeSpan>().Deserialize(ref reader, options);
                        break;
                    case 10:
                        result.NextElixirRefill = formatterResolver.GetFormatterWithVerify<global::System.TimeSpan>().Deserialize(ref reader, options);
                        break;
                    case 11:
                        result.Settings = formatterResolver.GetFormatterWithVerify<global::API.SettingsData>().Deserialize(ref reader, options);
                        break;
                    case 12:
                        result.Rank = reader.ReadInt32();
                        break;
                    case 13:
                        result.Leaderboard = formatterResolver.GetFormatterWithVerify<global::API.LeaderboardRow[]>().Deserialize(ref reader, options);
                        break;
                    case 14:
                        result.TestSamples = formatterResolver.GetFormatterWithVerify<global::API.TestSample[]>().Deserialize(ref reader, options);
                        break;
                    case 15:
                        result.StoreItems = formatterResolver.GetFormatterWithVerify<global::API.ClientStoreItem[]>().Deserialize(ref reader, options);
                        break;
                    case 16:
                        result.CanChangeUsername = reader.ReadBoolean();
                        break;
                    case 17:
                        result.CanSetRefCode = reader.ReadBoolean();
                        break;
                    case 18:
                        result.OwnRefCode = reader.ReadInt32();
                        break;
                    case 19:
                        result.PurchasedAvatars = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                        break;
                    case 20:
                        result.Promotion = formatterResolver.GetFormatterWithVerify<global::API.PromotionData>().Deserialize(ref reader, options);
                        break;
                    case 21:
                        result.AvailableStocks = formatterResolver.GetFormatterWithVerify<global::API.SystemStock[]>().Deserialize(ref reader, options);
                        break;
                    case 22:
                        result.StockEvents = formatterResolver.GetFormatterWithVerify<global::API.SystemStockEvent[]>().Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            reader.Depth--;
            return result;
        }
    }

    public sealed class ClientAchievementFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ClientAchievement>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ClientAchievement value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(3);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Icon, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Title, options);
            writer.Write(value.Dates);
        }

        public global::API.ClientAchievement Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ClientAchievement();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        result.Icon = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        result.Title = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 2:
                        result.Dates = reader.ReadInt32();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            reader.Depth--;
            return result;
        }
    }

    public sealed class ClientActionIconFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ClientActionIcon>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ClientActionIcon value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(13);
            formatterResolver.GetFormatterWithVerify<global::API.Building>().Serialize(ref writer, value.Building, options);
            writer.Write(value.PageNo);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Group, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Title, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Icon, options);
            writer.Write(value.Special);
            writer.Write(value.Progress);
            writer.Write(value.RequiredMoney);
            formatterResolver.GetFormatterWithVerify<global::API.ActionType>().Serialize(ref writer, value.ActionType, options);
            writer.Write(value.ActionIndex);
            writer.Write(value.IParam);
            writer.Write(value.BParam);
            writer.Write(value.Disabled);
        }

        public global::API.ClientActionIcon Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ClientActionIcon();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        result.Building = formatterResolver.GetFormatterWithVerify<global::API.Building>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        result.PageNo = reader.ReadInt32();
                        break;
                    case 2:
                        result.Group = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 3:
                        result.Title = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 4:
                        result.Icon = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 5:
                        result.Special = reader.ReadInt32();
                        break;
                    case 6:
                        result.Progress = reader.ReadByte();
                        break;
                    case 7:
                        result.RequiredMoney = reader.ReadInt64();
                        break;
                    case 8:
                        result.ActionType = formatterResolver.GetFormatterWithVerify<global::API.ActionType>().Deserialize(ref reader, options);
                        break;
                    case 9:
                        result.ActionIndex = reader.ReadInt32();
                        break;
                    case 10:
                        result.IParam = reader.ReadInt32();
                        break;
                    case 11:
                        result.BParam = global::MessagePack.Internal.CodeGenHelpers.GetArrayFromNullableSequence(reader.ReadBytes());
                        break;
                    case 12:
                        result.Disabled = reader.ReadBoolean();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            reader.Depth--;
            return result;
        }
    }

    public sealed class ClientActionPageInfoFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::API.ClientActionPageInfo>
    {
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::API.ClientActionPageInfo value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(7);
            formatterResolver.GetFormatterWithVerify<global::API.Building>().Serialize(ref writer, value.Building, options);
            writer.Write(value.PageNo);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Icon, options);
            formatterResolver.GetFormatterWithVerify<global::API.ActionInfoType>().Serialize(ref writer, value.Type, options);
            formatterResolver.GetFormatterWithVerify<string[]>().Serialize(ref writer, value.Details, options);
            formatterResolver.GetFormatterWithVerify<string[]>().Serialize(ref writer, value.ProgressTitles, options);
            writer.Write(value.ProgressValues);
        }

        public global::API.ClientActionPageInfo Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var result = new global::API.ClientActionPageInfo();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        result.Building = formatterResolver.GetFormatterWithVerify<global::API.Building>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        result.PageNo = reader.ReadInt32();
                        break;
                    case 2:
                        result.Icon = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 3:
                        result.Type = formatterResolver.GetFormatterWithVerify<global::API.ActionInfoType>().Deserialize(ref reader, options);
                        break;
                    case 4:
                        result.Details = formatterResolver.GetFormatterWithVerify<string[]>().Deserialize(ref reader, options);
                        break;
                    case 5:
                        result.ProgressTitles = formatterResolver.GetFormatterWithVerify<string[]>().Deserialize(ref reader, options);
                        break;
                    case 6:
                        result.ProgressValues = global::MessagePack.Internal.CodeGenHelpers.GetArrayFromNullableSequence(reader.ReadBytes());
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            reader.Depth--;
            return result;
        }
    }
}
