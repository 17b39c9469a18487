// Stands in for the game's server: the records it keeps (users, worlds, purchase orders) and the
// shapes of its built-in building actions and events.
using System;
using System.Collections.Generic;
using API;

namespace GameServer
{
    public class User
    {
        public string DeviceId, Id, Username, Avatar;
        public int Color;
        public string PermanentToken, TemporaryToken;
        public DateTime TokenExpires;
        public DeviceInfo Device;
        public AppStore Store;
        public Dictionary<InventoryItemType, long> Items = new Dictionary<InventoryItemType, long>();
        public int Score, Achievements, OwnRefCode, ReferredBy;
        public bool CanChangeUsername = true, PromotionBought;
        public List<int> PurchasedAvatars = new List<int>();
        public string WorldId;
        public short TestGroup;
        public DateTime NextRefill, NextWheel;
        public int WheelSpins;
        public Random_Character[] Offered;

        public long Count(InventoryItemType t) => Items.TryGetValue(t, out var q) ? q : 0;
    }

    public class World
    {
        public string Id, FirstName, LastName, FatherName, MotherName, Avatar;
        public User Owner;
        public Gender Gender;
        public byte Age;
        public bool IsAlive = true;
        public string DeathReason;
        public int Health = 80, Happiness = 70, Look = 50, Smartness = 30, Skill, MotherLove = 80, FatherLove = 70;
        public long Money = 5000000;
        public int BirthCityId, CityId;
        public List<string> Diary = new List<string>();
        public List<ClientNotification> Notifications = new List<ClientNotification>();
        /// <summary>The event (index into Server.Events) that each pending notification answers, by its ActionIndex.</summary>
        public Dictionary<byte, int> EventOf = new Dictionary<byte, int>();
        public byte NextNotice = 1;
        public Dictionary<int, long> Stocks = new Dictionary<int, long>();
        public List<MoneyFlow> Flows = new List<MoneyFlow>();
        public List<ClientAchievement> Achievements = new List<ClientAchievement>();
        public bool Employed, University, EggTaken;
        public string Job;
        public long Salary;
        public ClientTest[] Test;
        public byte[] TestKey;

        public string FullName => FirstName + " " + LastName;

        public void Write(string line)
        {
            if (Diary.Count == 0) Diary.Add("");
            var last = Diary[Diary.Count - 1];
            Diary[Diary.Count - 1] = last.Length > 0 ? last + "\n" + line : line;
        }
    }

    public class Order
    {
        public string Id, Sku, UserId, Token;
        public short StoreId;
        public bool Done;
        public List<string> Errors = new List<string>();
    }

    /// <summary>A building action; Money above zero is a cost, below zero an income.</summary>
    public class ActionDef
    {
        public int Index, Page, IParam, Special, MinAge, Event = -1, Health, Happiness, Look, Smartness;
        public Building Building;
        public string Group, Title, Icon, Diary;
        public ActionType Type = ActionType.ServerAction;
        public long Money;
        public bool Close;
        public Func<World, bool> When;
        public Func<World, int> Progress;
        public Action<World> Do;
    }

    /// <summary>An event pop-up; each array holds one entry per option.</summary>
    public class EventDef
    {
        public string Title, Message, Icon;
        public NotificationLayout Layout;
        public bool Person;
        public string[] Options, Diary;
        public long[] Money;
        public InventoryItemType[] Item;
        public int[] Qty;
        public int[][] Stats; // health, happiness, look, smartness
    }
}
