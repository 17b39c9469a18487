/*
 * Defines the MessagePack-serialized world snapshot that several Game responses carry, and the
 * payload that Game.AdsVideoReward sends under the "adr" command. Each field is bound to an
 * integer key, so the key, not the field name, fixes the field's place on the wire.
 */
using MessagePack;

namespace API
{
    [MessagePackObject()]
    public class ClientWorld
    {
        /// <summary>
        /// Keys 0 to 30 run without gaps. A new field takes the next unused key, and renumbering or
        /// reusing a key makes the two sides misread each other's data.
        /// </summary>
        [Key(0)]
        public string Fullname;

        [Key(1)]
        public byte Age;

        [Key(2)]
        public bool IsAlive;

        [Key(3)]
        public string? Avatar;

        [Key(4)]
        public string[] Diary;

        [Key(5)]
        public byte Health;

        [Key(6)]
        public byte Happiness;

        [Key(7)]
        public byte Look;

        [Key(8)]
        public byte Smartness;

        [Key(9)]
        public long Money;

        [Key(10)]
        public string CurrentCityName;

        [Key(11)]
        public string BirthCityName;

        [Key(12)]
        public string? CityBackgroundImage;

        [Key(13)]
        public string? CitySymbolImage;

        [Key(14)]
        public ClientActionIcon[] Actions;

        [Key(15)]
        public ClientNotification[] Notifications;

        [Key(16)]
        public ClientActionPageInfo[] ActionInfos; // display when current action of pointer click on action icon

        [Key(17)]
        public ClientAchievement[] Achievements;

        [Key(18)]
        public string? DeathReason;

        [Key(19)]
        public long Wealth;

        [Key(20)]
        public MoneyFlow[] MoneyFlows;

        [Key(21)]
        public ClientTest[] CurrentTestItems;

        [Key(22)]
        public string FirstName;

        [Key(23)]
        public string ProvinceName;

        [Key(24)]
        public string? FatherName;

        [Key(25)]
        public int TravelBaseCost;

        [Key(26)]
        public int ImmigrateBaseCost;

        [Key(27)]
        public bool CanBuyStocks;

        [Key(28)]  
        public bool CanSellStocks;

        [Key(29)]
        public ClientStock[] Stocks;

        [Key(30)]
        public int CurrentCityId;

        /// <summary>
        /// Has no logic of its own. It calls BuildingInteractions.ProcessActions first and then
        /// ChangeCity.Check with true, so keep that order if either handler depends on the other.
        /// </summary>
        public void Changed()
        {
            BuildingInteractions.ProcessActions();
            ChangeCity.Check(true);
        }
    }

    [MessagePackObject()]
    public class APIAdsVideoRewardPayload
    {
        /// <summary>
        /// Game.AdsVideoReward copies its validationId argument here unchanged.
        /// </summary>
        [Key(0)]
        public string ValidationId;

        /// <summary>
        /// Stays null unless the caller passes a world id, because Game.AdsVideoReward defaults
        /// worldId to null and money to 0.
        /// </summary>
        [Key(1)]
        public string? WorldId;
        [Key(2)]
        public long Money;

        [Key(3)]
        public InventoryItemType? Item;
    }
}
