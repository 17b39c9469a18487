using System;
using MessagePack;

namespace API
{
	[MessagePackObject()]
	public class MoneyFlow
	{
		[Key(0)]
		public string Reason;
		[Key(1)]
		public long Value;

		public MoneyFlow(string reason, long value)
		{
			Reason = reason;
			Value = value;
		}
	}

	[MessagePackObject()]
	public class SettingsData
	{
		[Key(0)]
		public int StartRandomGameElixirReq; // required elixir to start a game (random mode)

		[Key(1)]
		public int StartCustomGameElixirReq; // required elixir to start a game (custom mode)

		[Key(2)]
		public int HealthPackReqForQuarter; // required elixir to add 25% health

		[Key(3)]
		public int HealthPackReqForFull; // required elixir to add 100% health

		[Key(4)]
		public int HappinessPackReqForQuarter; // required elixir to add 25% happiness

		[Key(5)]
		public int HappinessPackReqForFull; // required elixir to add 100% happiness

		[Key(6)]
		public int LookPackReqForQuarter; // required elixir to add 25% look

		[Key(7)]
		public int LookPackReqForFull; // required elixir to add 100% look

		[Key(8)]
		public int SmartnessPackReqForQuarter; // required elixir to add 25% smartness

		[Key(9)]
		public int SmartnessPackReqForFull; // required elixir to add 100% smartness

		[Key(10)]
		public long MoneyPack1ChangeRate; // change money

		[Key(11)]
		public long MoneyPack2ChangeRate; // change money

		[Key(12)]
		public long MoneyPack3ChangeRate; // change money

		[Key(13)]
		public int FortuneWheelIntervalInMinutes; // fortune wheel interval

		[Key(14)]
		public int ElixirRefillIntervalMinute; // Elixier refill interval

		[Key(15)]
		public int ElixirMaxRefill; // Elixier max refill
	}

	[MessagePackObject()]
	public class LeaderboardRow
	{
		[Key(0)]
		public string UserId;

		[Key(1)]
		public byte Rank;

		[Key(2)]
		public string UserName;

		[Key(3)]
		public string Avatar;

		[Key(4)]
		public int AvatarColor;

		[Key(5)]
		public int Score;
	}

	[MessagePackObject()]
	public class TestSample
	{
		[Key(0)]
		public short TestId;

		[Key(1)]
		public short TestGroup;
	}

	[MessagePackObject()]
	public class ClientStoreItem
	{
		[Key(0)]
		public string SKU;

		[Key(1)]
		public string Title;

		[Key(2)]
		public int Price;

        [Key(3)]
        public int PriceWithoutDiscount;

        [Key(4)]
		public short DisplayOrder;

		[Key(5)]
		public TimeSpan? ExpiresAt;

		[Key(6)]
		public (InventoryItemType, int)[] Inventory;
	}
    [MessagePackObject()]
    public class ClientProfileAvatar
    {
        [Key(0)]
        public int Id;

        [Key(1)]
        public string Avatar;

        [Key(2)]
        public int AmberCost;
    }

	#region Promotion data
	[MessagePackObject()]
	public class PromotionData
	{
		[Key(0)]
		public int ID;

		[Key(1)]
		public string SKU;

		[Key(2)]
		public string BannerImage;

		[Key(3)]
		public TimeSpan ExpireTill;
	}

    #region 
    [MessagePackObject()]
    public class SystemStock
    {
        [Key(0)]
        public int Id;

        [Key(1)]
        public string Title;

        [Key(2)]
        public string Icon;

        [Key(3)]
        public float BasePrice;
    }

    [MessagePackObject()]
    public class SystemStockEvent
    {
        [Key(0)]
        public int Id;

        [Key(1)]
        public string Text;

        [Key(2)]
        public int[] StockIds;

        [Key(3)]
        public short Effect;
    }
    #endregion

    [MessagePackObject()]
    public class ClientStock
    {
        [Key(0)]
        public int StockId;

        [Key(1)]
        public long Qty;
    }
    #endregion
}
