using Cysharp.Threading.Tasks;
using MessagePack;
using System;
using UnityEngine;

namespace API
{
    /// <summary>
    /// Send AdsVideoReward event to server to add reward, validationId returned in MaxSdkCallbacks.OnRewardedAdReceivedRewardEvent(validationId etc)
    /// </summary>
    public static class Game
    {
        public static async UniTask<API_Response> AdsVideoReward(string validationId, InventoryItemType? item, string? worldId = null, long money = 0) 
        {
            string command = "adr";
            APIAdsVideoRewardPayload request = new APIAdsVideoRewardPayload()
            {
                ValidationId = validationId,
                WorldId = worldId,
                Money = money,
                Item = item
            };

            return await Base.Send_Request(command, request, isAPI: true);
        }

        /// <summary>
        /// Age world to get age, updated world
        /// </summary>
        /// <param name="worldId"></param>
        /// <returns></returns>
        public static async UniTask<API_Response<ApiAgeWorldResponse>> Age_World(string worldId)
        {
		    string command = "aw";

            ApiAgeWorldPayload request = new ApiAgeWorldPayload()
            {
                Id = worldId
            };

			return await Base.Send_Request<ApiAgeWorldPayload, ApiAgeWorldResponse>(command, request, isAPI: true, skip_changed: false);
        }

        /// <summary>
        /// Buy stock, use price from selected stockItem onButtonClick    
        /// Get stockId from world data on Start (call Read_World_Data) and save
        /// call CanBuyStocks and CanSellStocks to show/hide buttons
        /// </summary>
        /// <param name="worldId"></param>
        /// <param name="stockId"></param>
        /// <param name="qty"></param>
        /// <returns></returns>
        public static async UniTask<API_Response> BuyStock(string worldId, int stockId, long qty, int eventId, float price)
        {
            string command = "byst";

            ApiBuyStocksPayload payload = new ApiBuyStocksPayload()
            {
                WorldId = worldId,
                StockId = stockId,
                Qty = qty,
                EventId = eventId,
                Price = price
            };

            return await Base.Send_Request(command, payload, true);
        }

        /// <summary>
        /// Do server action, index is index of command from world's actions list -> result notification
        /// </summary>
        /// <param name="worldId"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static async UniTask<API_Response<ApiDoServerActionResponse>> Do_Server_Action(string worldId, int index, bool viewedAds, string? adsCode = null)
        {
            string command = "dsa";

            ApiDoServerActionPayload request = new ApiDoServerActionPayload()
            {
                Id = worldId,
                ServerActionIndex = index,
                ViewedAds = viewedAds,
                AdsValidation = adsCode,
            };

            return await Base.Send_Request<ApiDoServerActionPayload, ApiDoServerActionResponse>(command, request, isAPI: true, skip_changed: false);
        }

        /// <summary>
        /// Do server event action, index is index of command from server action -> result next notification
        /// </summary>
        /// <param name="worldId"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static async UniTask<API_Response<ApiDoServerEventActionResponse>> Do_Server_Event_Action(string worldId, byte index, byte option)
        {
            string command = "dsea";

            ApiDoServerEventActionPayload request = new ApiDoServerEventActionPayload()
            {
                Id = worldId,
                ServerNotificationIndex = index,
                Option = option
            };

            return await Base.Send_Request<ApiDoServerEventActionPayload, ApiDoServerEventActionResponse>(command, request, isAPI: true, skip_changed: false);
        }

        /// <summary>
        /// Generate world
        /// </summary>
        /// <param name="firstName"></param>
        /// <param name="lastName"></param>
        /// <returns></returns>
        public static async UniTask<API_Response<ApiGenerateWorldResponse>> Generate_World(string firstName, string lastName, Gender gender, int cityId, int avatarId, short raceId, bool customMode)
        {
            string command = "gw";

            ApiGenerateWorldPayload request = new ApiGenerateWorldPayload()
            {
                FirstName = firstName,
                LastName = lastName,
                CityId = cityId,
                Gender = gender,
                AvatarId = avatarId,
                RaceId = raceId,
                CustomMode = customMode,
            };

            return await Base.Send_Request<ApiGenerateWorldPayload, ApiGenerateWorldResponse>(command, request, isAPI: true, skip_changed: false);
        }

        public static async UniTask<API_Response<ApiGetCustomGameDataResponse>> Get_Custom_Game_Data()
        {
            return await Base.Send_Request<ApiGetCustomGameDataResponse>(command: "gcgd", isAPI: true);
        }


        public static async UniTask<API_Response<ApiGetRandomCharactersResponse>> Get_Random_Characters()
        {
            return await Base.Send_Request<ApiGetRandomCharactersResponse>(command: "grc", isAPI: true);
        }

        /// <summary>
        /// Get user data
        /// </summary>
        /// <returns></returns>
        public static async UniTask<API_Response<ApiUserDataResponse>> Get_User_Data()
        {
            return await Base.Send_Request<ApiUserDataResponse>(command: "gud", isAPI: true);
        }

        /// <summary>
        /// Immigrate to destination city
        /// </summary>
        /// <param name="worldId"></param>
        /// <param name="destinationCityId"></param>
        /// <returns></returns>
        public static async UniTask<API_Response> Immigrate(string worldId, int destinationCityId)
        {
            string command = "imgr";

            ApiImmigratePayload payload = new ApiImmigratePayload()
            {
                WorldId = worldId,
                DestinationCityId = destinationCityId
            };

            return await Base.Send_Request(command, payload, isAPI: true);
        }

        /// <summary>
        /// Open loot box, type of lootbox set in World data
        /// </summary>
        /// <param name="lootbox"></param>
        /// <returns></returns>
        public static async UniTask<API_Response<ApiOpenLootBoxResponse>> Open_Loot_Box(InventoryItemType lootbox)
        {
            string command = "olb";

            ApiOpenLootBoxPayload request = new ApiOpenLootBoxPayload()
            {
                LootBoxType = lootbox
            };

            return await Base.Send_Request<ApiOpenLootBoxPayload, ApiOpenLootBoxResponse>(command, request, isAPI: true, skip_changed: false);
        }

        public static async UniTask<API_Response<ApiPlayFortuneWheelResponse>> Play_Fortune_Wheel()
        {
            return await Base.Send_Request<ApiPlayFortuneWheelResponse>(command: "pfw", isAPI: true);
        }

        /// <summary>
        /// Read world data and inventory changes
        /// </summary>
        /// <param name="worldId"></param>
        /// <returns></returns>
        public static async UniTask<API_Response<ApiReadWorldDataResponse>> Read_World_Data(string worldId)
        {
            string command = "rwd";

            ApiReadWorldDataPayload request = new ApiReadWorldDataPayload()
            {
                Id = worldId
            };

            return await Base.Send_Request<ApiReadWorldDataPayload, ApiReadWorldDataResponse>(command, request, isAPI: true, skip_changed: false);
        }

        public static async UniTask<API_Response<ApiRefillElixirResponse>> Refill_Elixir()
        {
            return await Base.Send_Request<ApiRefillElixirResponse>(command: "re", isAPI: true);
        }

        /// <summary>
        /// Sell stock, use price from selected stockItem onButtonClick
        /// Get stockId from world data on Start (call Read_World_Data) and save
        /// call CanBuyStocks and CanSellStocks to show/hide buttons
        /// </summary>
        /// <param name="worldId"></param>
        /// <param name="stockId"></param>
        /// <param name="qty"></param>
        /// <returns></returns>
        public static async UniTask<API_Response> SellStock(string worldId, int stockId, long qty, int eventId, float price)
        {
            string command = "sest";

            ApiSellStocksPayload payload = new ApiSellStocksPayload()
            {
                WorldId = worldId,
                StockId = stockId,
                Qty = qty,
                EventId = eventId,
                Price = price
            };

            return await Base.Send_Request(command, payload, true);
        }

        /// <summary>
        /// Take test, returns only changed (not include labels)
        /// </summary>
        /// <param name="worldId"></param>
        /// <param name="answers"></param>
        /// <returns></returns>
        public static async UniTask<API_Response<ApiTakeTestResponse>> Take_Test(string worldId, byte?[] answers)
        {
            string command = "tt";

            ApiTakeTestPayload request = new ApiTakeTestPayload()
            {
                Id = worldId,
                Answers = answers
            };

            return await Base.Send_Request<ApiTakeTestPayload, ApiTakeTestResponse>(command, request, isAPI: true, skip_changed: false);
        }

        public static async UniTask<API_Response<ApiTradeInventoryResponse>> Trade_Inventory(string worldId, TradeType inventoryType)
        {
            string command = "ti";

            ApiTradeInventoryPayload payload = new ApiTradeInventoryPayload()
            {
                WorldId = worldId,
                Type = inventoryType
            };

            return await Base.Send_Request<ApiTradeInventoryPayload, ApiTradeInventoryResponse>(command, payload, isAPI: true, skip_changed: false);
        }

        /// <summary>
        /// Travel
        /// </summary>
        /// <param name="worldId"></param>
        /// <param name="destinationCityId"></param>
        /// <param name="travelType"></param>
        /// <param name="companion"></param>
        /// <returns></returns>
        public static async UniTask<API_Response> Travel(string worldId, int destinationCityId, byte travelType, byte companion)
        {
            string command = "trv";

            ApiTravelPayload payload = new ApiTravelPayload()
            {
                WorldId = worldId,
                DestinationCityId = destinationCityId,
                Type = travelType,
                Companion = companion,
            };

            return await Base.Send_Request(command, payload, isAPI: true);
        }
    }

	#region Age world
	/// <summary>
	/// Age world payload
	/// </summary>
	[MessagePackObject()]
	public class ApiAgeWorldPayload
	{
		/// <summary>
		/// User's world id
		/// </summary>
		[Key(0)]
		public string Id;
	}

	/// <summary>
	/// Age world response.
	/// </summary>
	[MessagePackObject()]
	public class ApiAgeWorldResponse
	{
		/// <summary>
		/// World
		/// </summary>
		[Key(0)]
		public ClientWorld World;

		/// <summary>
		/// Inventory item changes
		/// </summary>
		[Key(1)]
		public InventoryItem[] Inventory;
	}
	#endregion

	#region Buy Stocks

	[MessagePackObject()]
	public class ApiBuyStocksPayload
	{
		[Key(0)]
		public string WorldId;

		[Key(1)]
		public int StockId;

		[Key(2)]
		public long Qty;

		[Key(3)]
		public int EventId;

		[Key(4)]
		public float Price;
	}
	#endregion

	#region Do server action
	/// <summary>
	/// Do server action payoad
	/// </summary>
	[MessagePackObject()]
	public class ApiDoServerActionPayload
	{
		/// <summary>
		/// User's world id
		/// </summary>
		[Key(0)]
		public string Id;

		/// <summary>
		/// Server action index
		/// </summary>
		[Key(1)]
		public int ServerActionIndex;

		/// <summary>
		/// User viewed ads
		/// </summary>
		[Key(2)]
		public bool ViewedAds;

		/// <summary>
		/// validation id from AdsMax
		/// </summary>
		[Key(3)]
		public string AdsValidation;
	}

	/// <summary>
	/// Do server action response
	/// </summary>
	[MessagePackObject()]
	public class ApiDoServerActionResponse
	{
		/// <summary>
		/// Updated (changed) world
		/// </summary>
		[Key(0)]
		public ClientWorld World;

        /// <summary>
        /// Close ActionsDialog if the player died
        /// </summary>
        [Key(1)]
        public bool CloseActionsDialog;
    }
    #endregion

    #region Do server event action
    /// <summary>
    /// Do server action payoad
    /// </summary>
    [MessagePackObject()]
	public class ApiDoServerEventActionPayload
	{
		/// <summary>
		/// User's world id
		/// </summary>
		[Key(0)]
		public string Id;

		/// <summary>
		/// Server notification index
		/// </summary>
		[Key(1)]
		public byte ServerNotificationIndex;

		/// <summary>
		/// Option
		/// </summary>
		[Key(2)]
		public byte Option;
	}

	[MessagePackObject()]
	public class ApiDoServerEventActionResponse
	{
		[Key(0)]
		public ClientWorld world;

        /// <summary>
        /// Close ActionsDialog if the player died
        /// </summary>
        [Key(1)]
        public bool CloseActionsDialog;

    }
	#endregion

	#region Generate world

	/// <summary>
	/// Generate world payload
	/// </summary>
	[MessagePackObject()]
	public class ApiGenerateWorldPayload
	{
		/// <summary>
		/// User's world firstName
		/// </summary>
		[Key(0)]
		public string FirstName;

		/// <summary>
		/// User's world lastName
		/// </summary>
		[Key(1)]
		public string LastName;

		/// <summary>
		/// Gender
		/// </summary>
		[Key(2)]
		public Gender Gender;

		/// <summary>
		/// CityId
		/// </summary>
		[Key(3)]
		public int CityId;

        /// <summary>
        /// AvatarId. 0 for custom mode
        /// </summary>
        [Key(4)]
		public int AvatarId;

        /// <summary>
        /// RaceId, 0 for custom mode
        /// </summary>
        [Key(5)]
		public short RaceId;

        /// <summary>
        /// True in custom mode
        /// </summary>
        [Key(6)]
        public bool CustomMode;
    }

	/// <summary>
	/// Create world response
	/// </summary>
	[MessagePackObject()]
	public class ApiGenerateWorldResponse
	{
        /// <summary>
		/// World id
		/// </summary>
		[Key(0)]
		public string Id;
        
		/// <summary>
		/// World
		/// </summary>
		[Key(1)]
		public ClientWorld World;

		/// <summary>
		/// World name
		/// </summary>
		[Key(2)]
		public string WorldName;

		/// <summary>
		/// Changed inventory resources
		/// </summary>
		[Key(4)]
		public InventoryItem[] Inventory;
	}
    #endregion

    [MessagePackObject()]
    public class API_Country
    {
        [Key(0)]
        public short ID;

        [Key(1)]
        public string Title;

        [Key(2)]
        public API_Province[] Provinces;
    }

    [MessagePackObject()]
    public class API_Province
    {
        [Key(0)]
        public int ID;

        [Key(1)]
        public string Title;

        [Key(2)]
        public API_County[] Counties;
    }

    [MessagePackObject()]
    public class API_County
    {
        [Key(0)]
        public int ID;

        [Key(1)]
        public string Title;

        [Key(2)]
        public API_City[] Cities;
    }

    [MessagePackObject()]
    public class API_City
    {
        [Key(0)]
        public int ID;

        [Key(1)]
        public string Title;

        [Key(2)]
        public CityType Type;

        [Key(3)]
        public string TravelImage;
    }

    #region Custom Game Data
    [MessagePackObject()]
    public class ApiGetCustomGameDataResponse
    {
        [Key(0)]
        public (string Avatar, int Id, short Job)[] Male;

        [Key(1)]
        public (string Avatar, int Id, short Job)[] Female;

        [Key(2)]
        public API_Country[] Countries;
    }
    #endregion

    #region Random Characters
    [MessagePackObject()]
    public class Random_Character
    {
        [Key(0)]
        public Gender Gender;

        [Key(1)]
        public string First_Name;

        [Key(2)]
        public string Last_Name;

        [Key(3)]
        public string CityName;

        [Key(4)]
        public string Avatar;

        [Key(5)]
        public int City_ID;

        [Key(6)]
        public int Avatar_ID;

        [Key(7)]
        public short Race_ID;
    }

    [MessagePackObject()]
    public class ApiGetRandomCharactersResponse
    {
        [Key(0)]
        public Random_Character[] Characters;
    }
    #endregion

    #region User data
    /// <summary>
    /// User data response.
    /// </summary>
    [MessagePackObject()]
	public class ApiUserDataResponse
	{
        /// <summary>
        /// Unique user name
        /// </summary>
        [Key(0)]
        public string Username;

        /// <summary>
        /// Avatar path
        /// </summary>
        [Key(1)]
        public string Avatar;

		/// <summary>
		/// Total score
		/// </summary>
		[Key(2)]
		public int Score;

		/// <summary>
		/// Achievements count (max for pre - 21)
		/// </summary>
		[Key(3)]
		public int Achievements;

		/// <summary>
		/// Inventory resources
		/// </summary>
		[Key(4)]
		public InventoryItem[] Inventory;

		/// <summary>
		/// User current world id
		/// </summary>
		[Key(5)]
		public string? CurrentWorldId;

		/// <summary>
		/// User current world name
		/// </summary>
		[Key(6)]
		public string? CurrentWorldName;

		/// <summary>
		/// Avatar background color (rgb 0hex 0-16777215)
		/// </summary>
		[Key(7)]
		public int AvatarBackgroundColor = 0;

		/// <summary>
		/// Number of messages in the inbox
		/// </summary>
		[Key(8)]
		public short Inbox;

		/// <summary>
		/// Time until next fortune wheel
		/// </summary>
		[Key(9)]
		public TimeSpan NextFortuneWheel;

		/// <summary>
		/// Time until next elixir refill
		/// </summary>
		[Key(10)]
		public TimeSpan NextElixirRefill;

		/// <summary>
		/// Variable settings
		/// </summary>
		[Key(11)]
		public SettingsData Settings;

		/// <summary>
		/// Leaderboard rank
		/// </summary>
		[Key(12)]
		public int Rank;

		/// <summary>
		/// Leaderboard rows
		/// </summary>
		[Key(13)]
		public LeaderboardRow[] Leaderboard;

		/// <summary>
		/// Samples of tests to A/B testing
		/// </summary>
		[Key(14)]
		public TestSample[] TestSamples;

		/// <summary>
		/// Avalibale store items
		/// </summary>
		[Key(15)]
		public ClientStoreItem[] StoreItems;

        /// <summary>
        /// Purchased new name for user?
        /// </summary>
        [Key(16)]
        public bool CanChangeUsername;

        /// <summary>
        /// Already exists reference code in the database?
        /// </summary>
        [Key(17)]
        public bool CanSetRefCode;

        /// <summary>
        /// Own ref code
        /// </summary>
        [Key(18)]
        public int OwnRefCode;

        /// <summary>
        /// Available avatars to select
        /// </summary>
        [Key(19)]
        public int[] PurchasedAvatars;

        /// <summary>
        /// Current active promotion if available
        /// </summary>
        [Key(20)]
        public PromotionData Promotion;

        /// <summary>
        /// Available stocks
        /// </summary>
        [Key(21)]
        public SystemStock[] AvailableStocks;
        
        /// <summary>
        /// Stock events
        /// </summary>
        [Key(22)]
        public SystemStockEvent[] StockEvents;
    }
	#endregion

	#region Immigrate
	/// <summary>
	/// Immigrate payload
	/// </summary>
	[MessagePackObject()]
	public class ApiImmigratePayload
	{
		/// <summary>
		/// User's world id
		/// </summary>
		[Key(0)]
		public string? WorldId;

		/// <summary>
		/// Unique city Id
		/// </summary>
		[Key(1)]
		public int DestinationCityId;
	}
	#endregion

	#region Open Lootbox
	/// <summary>
	/// Lootbox payload
	/// </summary>
	[MessagePackObject()]
	public class ApiOpenLootBoxPayload
	{
		/// <summary>
		/// Loox type
		/// </summary>
		[Key(0)]
		public InventoryItemType LootBoxType;
	}

	/// <summary>
	/// Lootbox response
	/// </summary>
	[MessagePackObject()]
	public class ApiOpenLootBoxResponse
	{
		/// <summary>
		/// Inventory changes
		/// </summary>
		[Key(0)]
		public InventoryItem[] Inventory;
	}
	#endregion

	#region Play Fortune Wheel item
	/// <summary>
	/// Play fortune Wheel response
	/// </summary>
	[MessagePackObject()]
	public class ApiPlayFortuneWheelResponse
	{
		/// <summary>
		/// Inventory changes
		/// </summary>
		[Key(0)]
		public InventoryItem[] Inventory;
	}
	#endregion

	#region Read world data
	/// <summary>
	/// Read world data payload
	/// </summary>
	[MessagePackObject()]
	public class ApiReadWorldDataPayload
	{
		/// <summary>
		/// User's world id
		/// </summary>
		[Key(0)]
		public string Id;
	}

	/// <summary>
	/// Read world data response 
	/// </summary>
	[MessagePackObject()]
	public class ApiReadWorldDataResponse
	{
		/// <summary>
		/// Current World
		/// </summary>
		[Key(0)]
		public ClientWorld World;

		/// <summary>
		/// Inventory item changes
		/// </summary>
		[Key(1)]
		public InventoryItem[] Inventory;
	}
	#endregion

	#region Refill Elixir
	/// <summary>
	/// Refill Elixir response
	/// </summary>
	[MessagePackObject()]
	public class ApiRefillElixirResponse
	{
		/// <summary>
		/// Inventory changes
		/// </summary>
		[Key(0)]
		public InventoryItem[] Inventory;
	}
	#endregion

	#region Sell stocks
	[MessagePackObject()]
	public class ApiSellStocksPayload
	{
		[Key(0)]
		public string WorldId;

		[Key(1)]
		public int StockId;

		[Key(2)]
		public long Qty;

		[Key(3)]
		public int EventId;

		[Key(4)]
		public float Price;
	}
	#endregion

	#region Take Test
	/// <summary>
	/// Take Test payload 
	/// </summary>
	[MessagePackObject()]
	public class ApiTakeTestPayload
	{
		/// <summary>
		/// User's world id
		/// </summary>
		[Key(0)]
		public string Id;

		/// <summary>
		/// Answers
		/// </summary>
		[Key(1)]
		public byte? [] Answers;
	}

	/// <summary>
	/// Take Test response 
	/// </summary>
	[MessagePackObject()]
	public class ApiTakeTestResponse
	{
		/// <summary>
		/// Client world data
		/// </summary>
		[Key(0)]
		public ClientWorld World;

		/// <summary>
		/// Total questions count
		/// </summary>
		[Key(2)]
		public byte TotalQuestions;

		/// <summary>
		/// Number of correct answers
		/// </summary>
		[Key(3)]
		public byte CorrectAnswers;
	}
	#endregion

	#region Trade Inventory
	[MessagePackObject()]
	public class ApiTradeInventoryPayload
	{
		[Key(0)]
		public string WorldId;

		[Key(1)]
		public TradeType Type;
	}

	[MessagePackObject()]
	public class ApiTradeInventoryResponse
	{
		[Key(0)]
		public ClientWorld World;

		[Key(1)]
		public InventoryItem[] Inventory;
	}
	#endregion

	#region Travel
	[MessagePackObject()]
	public class ApiTravelPayload
	{
		[Key(0)]
		public string WorldId;

		[Key(1)]
		public int DestinationCityId;

        [Key(2)]
        public byte Type; //1- highway 2- aircraft 3- spaceship

        [Key(3)]
        public byte Companion;
    }
    #endregion
}
