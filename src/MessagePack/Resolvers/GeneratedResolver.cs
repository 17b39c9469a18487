/*
 * Supplies MessagePack formatters for the API types and for the arrays, tuples and nullables built
 * from them. A requested type is first looked up in a dictionary that maps it to an integer key,
 * and a switch then turns that key into a new formatter instance; a type missing from the
 * dictionary yields null. GeneratedResolver wraps this lookup in a static cache per type, so at
 * most one formatter is created for each type during the process's lifetime and it is returned on
 * every later call. Primitives such as string and int are not in the table, so the formatters that
 * request them need another resolver in the options to supply them.
 */
using MessagePack;
using System;
using MessagePack.Formatters;

namespace MessagePack.Resolvers
{
    using System;
    using MessagePack;

    /// <summary>
    /// It holds no state of its own: all caching lives in the static FormatterCache&lt;T&gt;, and
    /// the private constructor leaves Instance as the only object.
    /// </summary>
    public class GeneratedResolver : global::MessagePack.IFormatterResolver
    {
        public static readonly global::MessagePack.IFormatterResolver Instance = new GeneratedResolver();

        GeneratedResolver()
        {
        }

        /// <summary>
        /// Returns the cached formatter for T, or null when T is not in the lookup table; the first
        /// call for a given T runs the cache's static constructor, and later calls only read the
        /// field.
        /// </summary>
        public global::MessagePack.Formatters.IMessagePackFormatter<T> GetFormatter<T>()
        {
            return FormatterCache<T>.Formatter;
        }

        /// <summary>
        /// Each T gets its own closed generic class, so the runtime runs each static constructor
        /// once and thread-safely, which gives a cache per type without locks.
        /// </summary>
        static class FormatterCache<T>
        {
            public static readonly global::MessagePack.Formatters.IMessagePackFormatter<T> Formatter;

            static FormatterCache()
            {
                // The helper builds a new instance on every call, so this single call is what
                // limits creation to one formatter per T.
                var f = GeneratedResolverGetFormatterHelper.GetFormatter(typeof(T));
                // On a miss, Formatter keeps its default of null, and that null is what
                // GetFormatter<T> returns to the caller.
                if (f != null)
                {
                    // The cast requires the switch case for T to return exactly an
                    // IMessagePackFormatter<T>. A mismatched case would throw here, inside the
                    // type initializer, and every later use of that T would fail as well.
                    Formatter = (global::MessagePack.Formatters.IMessagePackFormatter<T>)f;
                }
            }
        }
    }

    /// <summary>
    /// Maps a runtime Type to a formatter object in two steps, from Type to an int key and from the
    /// key to a constructor call. It returns object so that one non-generic method can serve every
    /// T.
    /// </summary>
    internal static class GeneratedResolverGetFormatterHelper
    {
        /// <summary>
        /// Filled once by the static constructor and only read afterwards.
        /// </summary>
        static readonly global::System.Collections.Generic.Dictionary<global::System.Type, int> lookup;

        static GeneratedResolverGetFormatterHelper()
        {
            // The capacity of 101 equals the number of entries (keys 0 to 100), so the dictionary
            // does not resize while it is filled. Each key must match the case with the same
            // number in GetFormatter, so adding a type means adding both an entry here and a case
            // there with one shared key. A duplicate Type in this initializer would throw when the
            // class is first used.
            lookup = new global::System.Collections.Generic.Dictionary<global::System.Type, int>(101)
            {
                {typeof(global::System.ValueTuple<global::API.InventoryItemType, int>), 0 },
                {typeof(global::System.ValueTuple<global::API.InventoryItemType, int>[]), 1 },
                {typeof(global::System.ValueTuple<string, int, short>), 2 },
                {typeof(global::System.ValueTuple<string, int, short>[]), 3 },
                {typeof(global::System.Nullable<byte>[]), 4 },
                {typeof(global::API.API_City[]), 5 },
                {typeof(global::API.API_Country[]), 6 },
                {typeof(global::API.API_County[]), 7 },
                {typeof(global::API.API_Province[]), 8 },
                {typeof(global::API.ClientAchievement[]), 9 },
                {typeof(global::API.ClientActionIcon[]), 10 },
                {typeof(global::API.ClientActionPageInfo[]), 11 },
                {typeof(global::API.ClientNotification[]), 12 },
                {typeof(global::API.ClientProfileAvatar[]), 13 },
                {typeof(global::API.ClientStock[]), 14 },
                {typeof(global::API.ClientStoreItem[]), 15 },
                {typeof(global::API.ClientTest[]), 16 },
                {typeof(global::API.InventoryItem[]), 17 },
                {typeof(global::API.InventoryItemType?), 18 },
                {typeof(global::API.InventoryItemType[]), 19 },
                {typeof(global::API.LeaderboardRow[]), 20 },
                {typeof(global::API.MoneyFlow[]), 21 },
                {typeof(global::API.Random_Character[]), 22 },
                {typeof(global::API.SystemStock[]), 23 },
                {typeof(global::API.SystemStockEvent[]), 24 },
                {typeof(global::API.TestSample[]), 25 },
                {typeof(global::API.ActionInfoType), 26 },
                {typeof(global::API.ActionType), 27 },
                {typeof(global::API.Building), 28 },
                {typeof(global::API.CityType), 29 },
                {typeof(global::API.Gender), 30 },
                {typeof(global::API.InventoryItemType), 31 },
                {typeof(global::API.NotificationLayout), 32 },
                {typeof(global::API.TradeType), 33 },
                {typeof(global::AppStore), 34 },
                {typeof(global::API.API_City), 35 },
                {typeof(global::API.API_Country), 36 },
                {typeof(global::API.API_County), 37 },
                {typeof(global::API.API_Province), 38 },
                {typeof(global::API.APIAdsVideoRewardPayload), 39 },
                {typeof(global::API.ApiAgeWorldPayload), 40 },
                {typeof(global::API.ApiAgeWorldResponse), 41 },
                {typeof(global::API.ApiBuyStocksPayload), 42 },
                {typeof(global::API.ApiDoServerActionPayload), 43 },
                {typeof(global::API.ApiDoServerActionResponse), 44 },
                {typeof(global::API.ApiDoServerEventActionPayload), 45 },
                {typeof(global::API.ApiDoServerEventActionResponse), 46 },
                {typeof(global::API.ApiGenerateWorldPayload), 47 },
                {typeof(global::API.ApiGenerateWorldResponse), 48 },
                {typeof(global::API.ApiGetAppInfoResponse), 49 },
                {typeof(global::API.ApiGetCustomGameDataResponse), 50 },
                {typeof(global::API.ApiGetRandomCharactersResponse), 51 },
                {typeof(global::API.ApiImmigratePayload), 52 },
                {typeof(global::API.ApiOpenLootBoxPayload), 53 },
                {typeof(global::API.ApiOpenLootBoxResponse), 54 },
                {typeof(global::API.ApiPlayFortuneWheelResponse), 55 },
                {typeof(global::API.ApiPurchasesClientErrorPayload), 56 },
                {typeof(global::API.ApiPurchasesInitPayload), 57 },
                {typeof(global::API.ApiPurchasesInitResponse), 58 },
                {typeof(global::API.ApiPurchasesProceedPayload), 59 },
                {typeof(global::API.ApiPurchasesProceedResponse), 60 },
                {typeof(global::API.ApiReadWorldDataPayload), 61 },
                {typeof(global::API.ApiReadWorldDataResponse), 62 },
                {typeof(global::API.ApiRefillElixirResponse), 63 },
                {typeof(global::API.ApiRegisterPayload), 64 },
                {typeof(global::API.ApiRegisterResponse), 65 },
                {typeof(global::API.ApiRenewPayload), 66 },
                {typeof(global::API.ApiRenewResponse), 67 },
                {typeof(global::API.ApiRequestRegisterChallengeResponse), 68 },
                {typeof(global::API.ApiSellStocksPayload), 69 },
                {typeof(global::API.ApiSetAvatarPayload), 70 },
                {typeof(global::API.ApiSetRefCodePayload), 71 },
                {typeof(global::API.ApiSetRefCodeResponse), 72 },
                {typeof(global::API.ApiSetUsernamePayload), 73 },
                {typeof(global::API.ApiSetUsernameResponse), 74 },
                {typeof(global::API.ApiTakeTestPayload), 75 },
                {typeof(global::API.ApiTakeTestResponse), 76 },
                {typeof(global::API.ApiTradeInventoryPayload), 77 },
                {typeof(global::API.ApiTradeInventoryResponse), 78 },
                {typeof(global::API.ApiTravelPayload), 79 },
                {typeof(global::API.ApiUserDataResponse), 80 },
                {typeof(global::API.ClientAchievement), 81 },
                {typeof(global::API.ClientActionIcon), 82 },
                {typeof(global::API.ClientActionPageInfo), 83 },
                {typeof(global::API.ClientNotification), 84 },
                {typeof(global::API.ClientProfileAvatar), 85 },
                {typeof(global::API.ClientStock), 86 },
                {typeof(global::API.ClientStoreItem), 87 },
                {typeof(global::API.ClientTest), 88 },
                {typeof(global::API.ClientWorld), 89 },
                {typeof(global::API.DeviceInfo), 90 },
                {typeof(global::API.InventoryItem), 91 },
                {typeof(global::API.LeaderboardRow), 92 },
                {typeof(global::API.MoneyFlow), 93 },
                {typeof(global::API.PromotionData), 94 },
                {typeof(global::API.Random_Character), 95 },
                {typeof(global::API.SettingsData), 96 },
                {typeof(global::API.SystemStock), 97 },
                {typeof(global::API.SystemStockEvent), 98 },
                {typeof(global::API.TestSample), 99 },
                {typeof(global::SettingData), 100 },
            };
        }

        /// <summary>
        /// Returns null for any type missing from the lookup table and a new formatter otherwise;
        /// the caller in FormatterCache casts the result and keeps it.
        /// </summary>
        internal static object GetFormatter(Type t)
        {
            int key;
            // Only exact type matches count, so a class derived from a listed type, or an unlisted
            // array type such as int[], gets null here.
            if (!lookup.TryGetValue(t, out key)) return null;

            switch (key)
            {
                // Keys 0 to 4 cover value tuples, arrays of tuples and an array of nullable bytes,
                // handled by the library's general formatters. These fetch element formatters
                // through the options' resolver, so the InventoryItemType inside the tuple is
                // answered by key 31 when this resolver is part of that resolver.
                case 0: return new MessagePack.Formatters.ValueTupleFormatter<global::API.InventoryItemType, int>();
                case 1: return new MessagePack.Formatters.ArrayFormatter<global::System.ValueTuple<global::API.InventoryItemType, int>>();
                case 2: return new MessagePack.Formatters.ValueTupleFormatter<string, int, short>();
                case 3: return new MessagePack.Formatters.ArrayFormatter<global::System.ValueTuple<string, int, short>>();
                case 4: return new MessagePack.Formatters.ArrayFormatter<global::System.Nullable<byte>>();
                // Keys 5 to 25 are arrays of API types. ArrayFormatter writes a length header and
                // then each item with the element's formatter; for example, an API_Country[] at
                // key 6 uses the API_CountryFormatter from key 36 for each item.
                case 5: return new MessagePack.Formatters.ArrayFormatter<global::API.API_City>();
                case 6: return new MessagePack.Formatters.ArrayFormatter<global::API.API_Country>();
                case 7: return new MessagePack.Formatters.ArrayFormatter<global::API.API_County>();
                case 8: return new MessagePack.Formatters.ArrayFormatter<global::API.API_Province>();
                case 9: return new MessagePack.Formatters.ArrayFormatter<global::API.ClientAchievement>();
                case 10: return new MessagePack.Formatters.ArrayFormatter<global::API.ClientActionIcon>();
                case 11: return new MessagePack.Formatters.ArrayFormatter<global::API.ClientActionPageInfo>();
                case 12: return new MessagePack.Formatters.ArrayFormatter<global::API.ClientNotification>();
                case 13: return new MessagePack.Formatters.ArrayFormatter<global::API.ClientProfileAvatar>();
                case 14: return new MessagePack.Formatters.ArrayFormatter<global::API.ClientStock>();
                case 15: return new MessagePack.Formatters.ArrayFormatter<global::API.ClientStoreItem>();
                case 16: return new MessagePack.Formatters.ArrayFormatter<global::API.ClientTest>();
                case 17: return new MessagePack.Formatters.ArrayFormatter<global::API.InventoryItem>();
                // NullableFormatter writes nil when there is no value and otherwise defers to the
                // InventoryItemType formatter at key 31.
                case 18: return new MessagePack.Formatters.NullableFormatter<global::API.InventoryItemType>();
                case 19: return new MessagePack.Formatters.ArrayFormatter<global::API.InventoryItemType>();
                case 20: return new MessagePack.Formatters.ArrayFormatter<global::API.LeaderboardRow>();
                case 21: return new MessagePack.Formatters.ArrayFormatter<global::API.MoneyFlow>();
                case 22: return new MessagePack.Formatters.ArrayFormatter<global::API.Random_Character>();
                case 23: return new MessagePack.Formatters.ArrayFormatter<global::API.SystemStock>();
                case 24: return new MessagePack.Formatters.ArrayFormatter<global::API.SystemStockEvent>();
                case 25: return new MessagePack.Formatters.ArrayFormatter<global::API.TestSample>();
                // Keys 26 to 34 each map to a formatter specific to the type. AppStore, like
                // SettingData at key 100, is a top-level type, and its formatter sits directly in
                // MessagePack.Formatters rather than in its API namespace.
                case 26: return new MessagePack.Formatters.API.ActionInfoTypeFormatter();
                case 27: return new MessagePack.Formatters.API.ActionTypeFormatter();
                case 28: return new MessagePack.Formatters.API.BuildingFormatter();
                case 29: return new MessagePack.Formatters.API.CityTypeFormatter();
                case 30: return new MessagePack.Formatters.API.GenderFormatter();
                case 31: return new MessagePack.Formatters.API.InventoryItemTypeFormatter();
                case 32: return new MessagePack.Formatters.API.NotificationLayoutFormatter();
                case 33: return new MessagePack.Formatters.API.TradeTypeFormatter();
                case 34: return new MessagePack.Formatters.AppStoreFormatter();
                // Keys 35 to 99 are the object types in the API namespace, such as
                // Random_Character at 95 and SettingsData at 96, each served by its own formatter
                // class like those defined in this namespace.
                case 35: return new MessagePack.Formatters.API.API_CityFormatter();
                case 36: return new MessagePack.Formatters.API.API_CountryFormatter();
                case 37: return new MessagePack.Formatters.API.API_CountyFormatter();
                case 38: return new MessagePack.Formatters.API.API_ProvinceFormatter();
                case 39: return new MessagePack.Formatters.API.APIAdsVideoRewardPayloadFormatter();
                case 40: return new MessagePack.Formatters.API.ApiAgeWorldPayloadFormatter();
                case 41: return new MessagePack.Formatters.API.ApiAgeWorldResponseFormatter();
                case 42: return new MessagePack.Formatters.API.ApiBuyStocksPayloadFormatter();
                case 43: return new MessagePack.Formatters.API.ApiDoServerActionPayloadFormatter();
                case 44: return new MessagePack.Formatters.API.ApiDoServerActionResponseFormatter();
                case 45: return new MessagePack.Formatters.API.ApiDoServerEventActionPayloadFormatter();
                case 46: return new MessagePack.Formatters.API.ApiDoServerEventActionResponseFormatter();
                case 47: return new MessagePack.Formatters.API.ApiGenerateWorldPayloadFormatter();
                case 48: return new MessagePack.Formatters.API.ApiGenerateWorldResponseFormatter();
                case 49: return new MessagePack.Formatters.API.ApiGetAppInfoResponseFormatter();
                case 50: return new MessagePack.Formatters.API.ApiGetCustomGameDataResponseFormatter();
                case 51: return new MessagePack.Formatters.API.ApiGetRandomCharactersResponseFormatter();
                case 52: return new MessagePack.Formatters.API.ApiImmigratePayloadFormatter();
                case 53: return new MessagePack.Formatters.API.ApiOpenLootBoxPayloadFormatter();
                case 54: return new MessagePack.Formatters.API.ApiOpenLootBoxResponseFormatter();
                case 55: return new MessagePack.Formatters.API.ApiPlayFortuneWheelResponseFormatter();
                case 56: return new MessagePack.Formatters.API.ApiPurchasesClientErrorPayloadFormatter();
                case 57: return new MessagePack.Formatters.API.ApiPurchasesInitPayloadFormatter();
                case 58: return new MessagePack.Formatters.API.ApiPurchasesInitResponseFormatter();
                case 59: return new MessagePack.Formatters.API.ApiPurchasesProceedPayloadFormatter();
                case 60: return new MessagePack.Formatters.API.ApiPurchasesProceedResponseFormatter();
                case 61: return new MessagePack.Formatters.API.ApiReadWorldDataPayloadFormatter();
                case 62: return new MessagePack.Formatters.API.ApiReadWorldDataResponseFormatter();
                case 63: return new MessagePack.Formatters.API.ApiRefillElixirResponseFormatter();
                case 64: return new MessagePack.Formatters.API.ApiRegisterPayloadFormatter();
                case 65: return new MessagePack.Formatters.API.ApiRegisterResponseFormatter();
                case 66: return new MessagePack.Formatters.API.ApiRenewPayloadFormatter();
                case 67: return new MessagePack.Formatters.API.ApiRenewResponseFormatter();
                case 68: return new MessagePack.Formatters.API.ApiRequestRegisterChallengeResponseFormatter();
                case 69: return new MessagePack.Formatters.API.ApiSellStocksPayloadFormatter();
                case 70: return new MessagePack.Formatters.API.ApiSetAvatarPayloadFormatter();
                case 71: return new MessagePack.Formatters.API.ApiSetRefCodePayloadFormatter();
                case 72: return new MessagePack.Formatters.API.ApiSetRefCodeResponseFormatter();
                case 73: return new MessagePack.Formatters.API.ApiSetUsernamePayloadFormatter();
                case 74: return new MessagePack.Formatters.API.ApiSetUsernameResponseFormatter();
                case 75: return new MessagePack.Formatters.API.ApiTakeTestPayloadFormatter();
                case 76: return new MessagePack.Formatters.API.ApiTakeTestResponseFormatter();
                case 77: return new MessagePack.Formatters.API.ApiTradeInventoryPayloadFormatter();
                case 78: return new MessagePack.Formatters.API.ApiTradeInventoryResponseFormatter();
                case 79: return new MessagePack.Formatters.API.ApiTravelPayloadFormatter();
                case 80: return new MessagePack.Formatters.API.ApiUserDataResponseFormatter();
                case 81: return new MessagePack.Formatters.API.ClientAchievementFormatter();
                case 82: return new MessagePack.Formatters.API.ClientActionIconFormatter();
                case 83: return new MessagePack.Formatters.API.ClientActionPageInfoFormatter();
                case 84: return new MessagePack.Formatters.API.ClientNotificationFormatter();
                case 85: return new MessagePack.Formatters.API.ClientProfileAvatarFormatter();
                case 86: return new MessagePack.Formatters.API.ClientStockFormatter();
                case 87: return new MessagePack.Formatters.API.ClientStoreItemFormatter();
                case 88: return new MessagePack.Formatters.API.ClientTestFormatter();
                case 89: return new MessagePack.Formatters.API.ClientWorldFormatter();
                case 90: return new MessagePack.Formatters.API.DeviceInfoFormatter();
                case 91: return new MessagePack.Formatters.API.InventoryItemFormatter();
                case 92: return new MessagePack.Formatters.API.LeaderboardRowFormatter();
                case 93: return new MessagePack.Formatters.API.MoneyFlowFormatter();
                case 94: return new MessagePack.Formatters.API.PromotionDataFormatter();
                case 95: return new MessagePack.Formatters.API.Random_CharacterFormatter();
                case 96: return new MessagePack.Formatters.API.SettingsDataFormatter();
                case 97: return new MessagePack.Formatters.API.SystemStockFormatter();
                case 98: return new MessagePack.Formatters.API.SystemStockEventFormatter();
                case 99: return new MessagePack.Formatters.API.TestSampleFormatter();
                // The top-level SettingData type at 100 is distinct from API.SettingsData at 96,
                // and each needs its own key and formatter.
                case 100: return new MessagePack.Formatters.SettingDataFormatter();
                // Unreachable as long as every key in the lookup table has a case; if a key were
                // added without a case, it would return null just like a lookup miss.
                default: return null;
            }
        }
    }
}
