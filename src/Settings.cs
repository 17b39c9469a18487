/*
 * Keeps local device settings in a MessagePack file under the persistent data path. Load creates
 * the file with defaults when it is missing, then reads it back into Data. Save writes Data over
 * the file. Callers change Data in memory and must call Save to keep those changes.
 */
using UnityEngine;
using System.IO;
using MessagePack;
using System;
using System.Security.Cryptography;
using API;

/// <summary>
/// Key numbers identify fields in the stored file, so renumbering one breaks reading files written
/// earlier.
/// </summary>
[MessagePackObject]
public class SettingData
{
    [Key(00)] public string Device_UID { get; set; }
    [Key(01)] public string Permenant_Token { get; set; }
    [Key(02)] public string Temporary_Token { get; set; }
    [Key(03)] public DateTime Token_Expire_Time { get; set; }
    [Key(04)] public bool Challenged { get; set; }
    [Key(05)] public string Challenge_Question { get; set; }
    [Key(06)] public byte Challenge_Type { get; set; }

    [Key(07)] public string[] Hints { get; set; }
    [Key(08)] public bool MuteSound { get; set; }
    [Key(09)] public bool HideTutorial { get; set; }
    [Key(10)] public bool ShowMarket { get; set; }

    [Key(11)] public DateTime AppFirstOpen { get; set; }
    [Key(13)] public int TutorialStep { get; set; }

    [Key(14)] public int TutorialCharacter { get; set; }
    [Key(16)] public ClientProfileAvatar[] ProfileAvatars;

    [Key(17)] public bool ShowedRateUsDialog { get; set; }
    [Key(18)] public API_Country[] GeoData { get; set; }
}


public static class Settings
{
    public static SettingData Data;

    static readonly string settingPath = Application.persistentDataPath + "/settings.data";
    static readonly MessagePackSerializerOptions msgOptions = MessagePackSerializerOptions.Standard.WithResolver(Base.resolver);

    public static void Load()
    {
        if (!File.Exists(settingPath))
            Generate_Settings();

        var bytes = File.ReadAllBytes(settingPath);
        Data = MessagePackSerializer.Deserialize<SettingData>(bytes, msgOptions);
    }

    public static void Save()
    {
        var bytes = MessagePackSerializer.Serialize(Data, msgOptions);
        File.WriteAllBytes(settingPath, bytes);
    }

    /// <summary>
    /// Builds the first-run defaults: a fresh 32-hex-digit device id, empty tokens that expire at
    /// creation time, tutorial step 1, a tutorial character of 0 or 1 (the integer upper bound is
    /// exclusive), and one default hint. It only writes the file; Data is filled when Load reads
    /// the file back.
    /// </summary>
    private static void Generate_Settings()
    {
        var sampleData = new SettingData();

        sampleData.Device_UID = System.Guid.NewGuid().ToString("N");
        sampleData.Token_Expire_Time = DateTime.Now;
        sampleData.Permenant_Token = "";
        sampleData.Temporary_Token = "";

        sampleData.AppFirstOpen = DateTime.Now;
        sampleData.TutorialStep = 1;
        sampleData.TutorialCharacter = UnityEngine.Random.Range(0, 2);

        sampleData.Hints = new string[]
        {
            CONFIGS.DEFAULT_HINT_TEXT
        };

        sampleData.ShowedRateUsDialog = false;
        sampleData.GeoData = null;

        var bytes = MessagePackSerializer.Serialize(sampleData, msgOptions);
        File.WriteAllBytes(settingPath, bytes);
    }
}
