/*
 * Shared enumerations for the life-simulation client, each pinned to an explicit byte or short
 * underlying type, so every value has a fixed size and number. Building and ActionType feed the
 * MessagePack action shapes, AnalyticsEvent codes label tracked events, and the rest name
 * relationships, education, places, inventory, trades and houses. Because values travel and are
 * stored as numbers, renumbering a member changes what an existing value means.
 */
using MessagePack;

using Newtonsoft.Json;

namespace API
{
    /// <summary>
    /// General sits at 99, apart from the categories 0 to 7, so new categories can be added below
    /// it without moving it.
    /// </summary>
    public enum ActionInfoType : byte
    {
        Person = 0,
        School = 1,
        House = 2,
        Sport = 3,
        Work = 4,
        Art = 5,
        Scientific = 6,
        Skill =7,
        General = 99,
    }

    public enum NotificationLayout: byte
    {
        SimpleVertical = 0, //اکشن های خاص برنامه. دو تا اکشن سبز و قرمز و یک اکشن و وسطشون
        OneRowGreenRed = 1, //دو تا اکشن سبز و قرمز
        GreenOnly = 2, //یک اکشن سبز
        RedOnly = 3, //یک اکشن قرمز
        OneRow = 4, //اکشن های خاص برنامه. یک ردیف چهار تایی
        TwoRowGreenRed = 5, //اکشن های خاص برنامه. دو ردیف، زمانی که اکشن فقط سبز و قرمز باشه 
        TwoRowThreeColumnsMax = 6, //اکشن های خاص برنامه. دو ردیف. هر ردیف حداکثر سه ستون 
        TwoRowThreeColumnsMaxLastCancel = 7, //اکشن های خاص برنامه. دو ردیف که ردیف دوم فقط یک تا دکمه کنسل باشه
        VerticalWithLastCellCancel = 8, //اکشن های خاص برنامه. عمودی با خونه کنسل تو آخرین سلول خودش
    }

    /// <summary>
    /// Codes are grouped by range: 1 to 4 for app lifecycle, 101 to 115 for dialogs and buttons,
    /// 200s for the tutorial, 750s for ads, 770s for purchases and 900s for errors. The compiler
    /// accepts two members with the same number, so a new code must be checked for uniqueness, or
    /// two events would become indistinguishable.
    /// </summary>
    public enum AnalyticsEvent: short
    {
        New_Install = 1,
        New_User = 2,
        Open_Game = 3,
        Playing_Game = 4,
        Start_Random_Dialog_Open = 101,
        Start_Custom_Dialog_Open = 102,
        Inventory_Dialog_Open = 103,
        Menu_Profile_Dialog_Open = 104,
        Leaderboard_Dialog_Open = 105,
        Characteristics_Dialog_Open = 106,
        InGame_Profile_Dialog_Open = 107,
        Start_New_Game = 108,
        Age_Button_Clicked = 109,
        Action_Button_Clicked = 110,
        Continue_Current_Workd_Clicked = 111,
        Not_Enough_Money_Dialog_Open = 112,
        Not_Enough_Item_Dialog_Open = 113,
        Popup_Opened = 114,
        Building_Opened = 115,
        Tutorial_Skip = 200,
        Tutorial_Step = 201,
        Purchase_Dialog_Open = 770,
        Purchase_Item_Start = 771,
        Purchase_Complete = 777,
        Purchase_Dialog_Close = 778,
        Purchase_Error = 779,
        Ads_Open = 750,
        Ads_Reward = 751,
        Ads_Close = 752,
        Ads_Error = 753,
        Ads_Played_Reward_Error = 759,
        Error_Ping_API = 900,
        Error_Ping_Google = 901,
        Error_DNS = 902,
        Error_Network_Not_Reachable = 903,
        Error_Server_Info = 904,
        Error_Get_User_Data = 905,
    }

    //User

    public enum PlaceType: short
    {
        /// <summary>
        /// Numbering starts at 1, so default(PlaceType), which is 0, names no member; the values
        /// run from the widest area to the narrowest.
        /// </summary>
        Country = 1,
        Province = 2,
        County = 3,
        City = 4,
    }

    public enum WorkplaceNameTypes: short
    {
        /// <summary>
        /// Also starts at 1, so a zero value matches no member.
        /// </summary>
        CompanyName = 1,
		CityOrganization = 2,
		CountyOrganization = 3, 
		ProvinceOrganization = 4,
		MinistryOrganization = 5,
		SchoolName = 6,
        SimpleOrganization = 7,
    }

    public enum Language: short
    {
        /// <summary>
        /// English is 0, so an unset Language field reads as English.
        /// </summary>
        English = 0,
        Persian = 1,
        Deutsch = 2
    }

    public enum Gender: short
    {
        /// <summary>
        /// Female is 0 and is therefore the value of an unset Gender.
        /// </summary>
        Female = 0, 
        Male = 1,
        Transgender = 2,
    }

    public enum CityType: short
    {
        /// <summary>
        /// Members are listed largest first but numbered from Small 1 up to Huge 5, so a larger
        /// value means a larger city, for example Big (4) &gt; Medium (2).
        /// </summary>
        Huge = 5,
        Big = 4,
        Large = 3,
        Medium = 2,
        Small = 1,
    }

    public enum TitleCategory: short
    {
        First_Name_Female = 1,
        First_Name_Male = 2,
        Last_Name = 3,
        School_Name_Female = 4,
        School_Name_Male = 5,
        Company_First_Part = 6,
        Company_Second_Part = 7,
        Company_Third_Part = 8,
    }

    public enum EducationLevel: short
    {
        /// <summary>
        /// Each listed level is one above the previous, so comparing values follows this order, for
        /// example Bachelor (5) &lt; Master (6).
        /// </summary>
        Kindergarten = 0,
        PrimarySchool = 1,
        SecondarySchool = 2,
        HighSchool = 3,
        AssociateDegree = 4,
        Bachelor = 5,
        Master = 6,
        Doctorate = 7,
        MedicalDoctorate = 8,
        Residency = 9,
        Fellowship = 10,
        SuperSpeciality = 11,
    }

    public enum DegreeType: short
    {
        Engineering = 0,
        Medicine = 1,
        HumanStudies = 2,
        BasicScience = 3,
        Art = 4,
    }

    public enum RelationshipType: byte
    {
        Mother = 0,
        Father = 1,
        Sister = 2,
        Brother = 3,
        Grand_Father_F = 4,
        Grand_Father_M = 5,
        Grand_Mother_F = 6,
        Grand_Mother_M = 7,
        Son = 8,
        Daughter = 9,
        Aunt_F = 10,
        Aunt_M = 11,
        Uncle_F = 12,
        Uncle_M = 13,
        Grandchildren = 14,
        GrandGrandchildren = 15,
        Aunt_F_Son = 16,
        Aunt_F_Daughter = 17,
        Aunt_M_Son = 18,
        Aunt_M_Daughter = 19,
        Uncle_F_Son = 20,
        Uncle_F_Daughter = 21,
        Uncle_M_Son = 22,
        Uncle_M_Daughter = 23,
        Step_Mother = 24,
        Step_Father = 25,
        Step_Sister = 26,
        Step_Brother = 27,
        Friend = 28,
        BestFriend = 29,
        Classmate = 30,
        Colleague = 31,
        Teacher = 32,
        SchoolMaster = 33,
        SchoolPrincipal = 34,
        UniversityAssistantProfessor = 35,
        /// <summary>
        /// Value 36 is skipped, so casting 36 to RelationshipType gives an unnamed value.
        /// </summary>
        UniversityAssociateProfessor = 37,
        UniversityProfessor = 38,
        Boss = 39,
        Cellmate = 40,
        Girlfriend = 41,
        Boyfriend = 42,
        Fiance = 43,
        Spouse = 44,
        Spouse_Father = 45,
        Spouse_Mother = 46,
        Spouse_Brother = 47,
        Spouse_Sister = 48,
    }

    public enum InventoryItemType: short
    {
        /// <summary>
        /// Values fall into separate ranges: -1 for none, 0 to 9 for packs and tickets, 101 to 103
        /// for loot boxes, and 201 for Date.
        /// </summary>
        none = -1,
        LifeElixir = 0,
        HealthPack = 1,
        HappinessPack = 2,
        SmartnessPack = 3,
        LookPack = 4,
        MoneyPack1 = 5,
        MoneyPack2 = 6,
        MoneyPack3 = 7,
        OfflineMiniGameTicket = 8,
        OnlineMiniGameTicket = 9,
        LootBox1 = 101,
        LootBox2 = 102,
        LootBox3 = 103,
        Date = 201,
    }

    public enum TradeType: byte
    {
        HealthQuarter = 1,
        HealthFull = 2,
        HappinessPackQuarter = 3,
        HappinessFull = 4,
        SmartnessQuarter = 5,
        SmartnessFull = 6,
        LookQuarter = 7,
        LookFull = 8,
        MoneyPack1 = 9,
        MoneyPack2 = 10,
        MoneyPack3 = 11,
    }

    public enum Building: byte
    {
        /// <summary>
        /// Only Home has an explicit value; the rest count up from it, Work 1 through TradeCenter
        /// 14. Inserting or reordering a member shifts every later number, which changes the byte
        /// that ClientActionIcon and ClientActionPageInfo carry for Building.
        /// </summary>
        Home = 0,
        Work, 
        School, 
        Bank, 
        Stadium,
        Hospital, 
        SkillCenter,
        AmusementPark, 
        Store, 
        CulturalScientificCenter ,
        BeautySalon, 
        Terminal, 
        Prison, 
        CrimeCenter ,
        TradeCenter,
    }

    public enum ActionType: byte
    {
        /// <summary>
        /// Sent as the ActionType byte of ClientActionIcon, so existing numbers must stay as they
        /// are.
        /// </summary>
        OpenPage = 0,
        OpenUrlInternal = 1,
        OpenUrlExternal = 2,
        ServerAction = 3,
        EasterEgg = 4,
    }

    public enum StockTrend: byte
    {
        TotalRandom = 0,
        SmallPositive = 1,
        HugePositive = 2,
        SmallNegative = 3,
        HugeNegative = 4,
    }

    public enum Odd: short
    {
        /// <summary>
        /// Values rise from Never at 0 to Always at 1000, so a larger value ranks as more frequent.
        /// </summary>
        Never = 0,
        Rare = 1,
        Normal = 100,
        Frequent = 500,
        Always = 1000,
    }

    public enum HouseType: byte
    {
        /// <summary>
        /// The tens digit groups house kinds: 10s are villas, 20s apartments, 30s penthouses, 40s
        /// mansions, and 101 to 104 towers; Homeless is 0 and Suite is 1.
        /// </summary>
        Homeless = 0,
        Suite = 1,
        Villa_1Room= 10,
        Villa_2Rooms = 11,
        Villa_3Rooms = 12,
        Villa_4Rooms = 13,
        Apartment_1Room = 21,
        Apartment_2Rooms = 22,
        Apartment_3Rooms = 23,
        Apartment_4Rooms = 24,
        Penthouse_2Rooms = 31,
        Penthouse_3Rooms = 32,
        Penthouse_4Rooms = 33,
        Mansion_12Rooms = 41,
        Mansion_24Rooms = 42,
        Mansion_48Rooms = 43,
        Tower_5Stories = 101,
        Tower_10Stories = 102,
        Tower_20Stories= 103,
        Tower_50Stories = 104,
    }
}
