/*
 * Holds the signed-in player's state in static fields that other components read and overwrite
 * directly. Load copies one server user-data response into them, turns relative waiting times into
 * absolute UTC moments, reorders the store items, and sets Loaded last. The color helpers pack a
 * Color into an int and back, one byte per channel.
 */
using System;
using UnityEngine;
using API;

public static class GameData
{
    public static bool Loaded = false;

    public static string Username;
    public static string Avatar;
    public static int Score;
    public static int Achievements;
    public static InventoryItem[] Inventory;

    public static string Current_World_ID;
    public static string World_Name = "";

    public static DateTime Next_Fortune_Wheel; //UTC !
    public static DateTime Next_Elxir_Refill;

    public static Color Avatar_Background_Color;
    public static short Inbox;
    public static SettingsData ServerSettings;
    public static int Rank;

    public static LeaderboardRow[] Leaderboard;
    public static TestSample[] TestSamples;
    public static ClientStoreItem[] StoreItems;

    public static ClientWorld world = null;
    public static bool CanChangeUsername;
    public static bool CanSetRefCode;
    public static int OwnRefCode;
    public static int[] PurchasedAvatars;

    public static PromotionData Promotion = null;
    public static bool ShowedPromotion = false;
    public static DateTime LastRefreshTime;

    public static SystemStock[] Stocks;
    public static SystemStockEvent[] StockEvents;
    
    public static void Load(ApiUserDataResponse r)
    {
        Username = r.Username;
        Avatar = r.Avatar;
        Avatar_Background_Color = IntToColor(r.AvatarBackgroundColor);
        Score = r.Score;
        Achievements = r.Achievements;
        Inventory = r.Inventory;
        Current_World_ID = r.CurrentWorldId;
        World_Name = r.CurrentWorldName;
        Inbox = r.Inbox;

        // The response carries a remaining duration, and adding it to the current UTC time gives
        // the due moment: 00:30:00 received at 12:00 UTC gives 12:30 UTC.
        Next_Fortune_Wheel = DateTime.UtcNow.Add(r.NextFortuneWheel);
        ServerSettings = r.Settings;

        Next_Elxir_Refill = DateTime.UtcNow.Add(r.NextElixirRefill);
        Rank = r.Rank;

        Leaderboard = r.Leaderboard;
        TestSamples = r.TestSamples;
        StoreItems = r.StoreItems;

        LastRefreshTime = DateTime.UtcNow;

        SortStoreItems();

        CanChangeUsername = r.CanChangeUsername;
        CanSetRefCode = r.CanSetRefCode;
        OwnRefCode = r.OwnRefCode;
        PurchasedAvatars = r.PurchasedAvatars;
        Promotion = r.Promotion;

        Stocks = r.AvailableStocks;
        StockEvents = r.StockEvents;

        Loaded = true;
    }

    private static void SortStoreItems()
    {
        // Exchange sort into descending DisplayOrder, where each slot i takes the largest
        // remaining value. With orders 1,3,2, i=0 swaps in 3 to give 3,1,2, then i=1 swaps in 2 to
        // give 3,2,1. Items with equal order are not swapped.
        for (int i = 0; i < StoreItems.Length - 1; i++)
        for (int j = (i + 1); j < StoreItems.Length; j++)
        {
            if (StoreItems[j].DisplayOrder > StoreItems[i].DisplayOrder)
            {
                var t = StoreItems[i];
                StoreItems[i] = StoreItems[j];
                StoreItems[j] = t;
            }
        }
    }

    public static short GetTestGroup(short testId = 1)
    {
        for (int i = 0; i < TestSamples.Length; i++)
            if (TestSamples[i].TestId == testId)
                return TestSamples[i].TestGroup;
        return 0; //Unassigned, return default.
    }

    public static Color IntToColor(int v)
    {
        // Byte order follows BitConverter and so the machine's endianness. On little-endian
        // hardware 0x80FF0000 gives bytes 00,00,FF,80, which is red 0, green 0, blue 1 and alpha
        // about 0.5.
        var bytes = BitConverter.GetBytes(v);
        return new Color(bytes[0] / 255f, bytes[1] / 255f, bytes[2] / 255f, bytes[3] / 255f);
    }

    public static int ColorToInt(Color c)
    {
        // Reverses IntToColor by scaling each channel to 0–255 and flooring it before packing, so
        // fractional channel values round down.
        return BitConverter.ToInt32(new byte[] {
                (byte)(Math.Floor(c.r * 255)),
                (byte)(Math.Floor(c.g * 255)),
                (byte)(Math.Floor(c.b * 255)),
                (byte)(Math.Floor(c.a * 255))
            });
    }
}

public static class EnmFormGroup
{
    public const short Male = 0;
}
