// Stands in for the game's server: its small built-in data (places, avatars, shop, stocks,
// leaderboard players, building actions and events). Every field is public so a test can change it.
using System;
using System.Collections.Generic;
using API;

namespace GameServer
{
    public partial class Server
    {
        public SettingsData Settings = new SettingsData
        {
            StartRandomGameElixirReq = 1, StartCustomGameElixirReq = 2,
            HealthPackReqForQuarter = 1, HealthPackReqForFull = 3, HappinessPackReqForQuarter = 1, HappinessPackReqForFull = 3,
            LookPackReqForQuarter = 1, LookPackReqForFull = 3, SmartnessPackReqForQuarter = 1, SmartnessPackReqForFull = 3,
            MoneyPack1ChangeRate = 10000000, MoneyPack2ChangeRate = 100000000, MoneyPack3ChangeRate = 1000000000,
            FortuneWheelIntervalInMinutes = 1440, ElixirRefillIntervalMinute = 60, ElixirMaxRefill = 5,
        };

        public (InventoryItemType, long)[] StartItems =
        {
            (InventoryItemType.LifeElixir, 3), (InventoryItemType.HealthPack, 1), (InventoryItemType.HappinessPack, 1),
            (InventoryItemType.SmartnessPack, 1), (InventoryItemType.LookPack, 2), (InventoryItemType.MoneyPack1, 1),
            (InventoryItemType.MoneyPack2, 0), (InventoryItemType.MoneyPack3, 0), (InventoryItemType.Date, 0), (InventoryItemType.LootBox1, 1),
        };

        public API_Country[] Geo =
        {
            new API_Country { ID = 97, Title = "ایران", Provinces = new[]
            {
                Province(1, "تهران",
                    County(11, "تهران", City(111, "تهران", CityType.Huge, "travel_111"), City(112, "تجریش", CityType.Medium, null)),
                    County(12, "ری", City(121, "ری", CityType.Large, "travel_121"))),
                Province(2, "اصفهان",
                    County(21, "اصفهان", City(211, "اصفهان", CityType.Big, "travel_211")),
                    County(22, "کاشان", City(221, "کاشان", CityType.Large, "travel_221"), City(222, "نیاسر", CityType.Small, null))),
                Province(3, "فارس",
                    County(31, "شیراز", City(311, "شیراز", CityType.Big, "travel_311"), City(312, "زرقان", CityType.Small, null)),
                    County(32, "مرودشت", City(321, "مرودشت", CityType.Medium, null))),
            } },
        };

        static API_Province Province(int id, string title, params API_County[] c) => new API_Province { ID = id, Title = title, Counties = c };
        static API_County County(int id, string title, params API_City[] c) => new API_County { ID = id, Title = title, Cities = c };
        static API_City City(int id, string title, CityType type, string travel) => new API_City { ID = id, Title = title, Type = type, TravelImage = travel };

        public ClientProfileAvatar[] ProfileAvatars =
        {
            new ClientProfileAvatar { Id = 1, Avatar = "pa_1", AmberCost = 0 }, new ClientProfileAvatar { Id = 2, Avatar = "pa_2", AmberCost = 0 },
            new ClientProfileAvatar { Id = 3, Avatar = "pa_3", AmberCost = 2 }, new ClientProfileAvatar { Id = 4, Avatar = "pa_4", AmberCost = 20 },
        };

        public (string, int, short)[] MaleAvatars = { ("av_m1", 201, 1), ("av_m2", 202, 2), ("av_m3", 203, 3), ("av_m4", 204, 4) };
        public (string, int, short)[] FemaleAvatars = { ("av_f1", 101, 1), ("av_f2", 102, 2), ("av_f3", 103, 3), ("av_f4", 104, 4) };
        public string[] MaleNames = { "علی", "رضا", "حسین", "مهدی", "امیر" };
        public string[] FemaleNames = { "زهرا", "مریم", "سارا", "نگار", "لیلا" };
        public string[] LastNames = { "احمدی", "رضایی", "کریمی", "محمدی", "حسینی" };

        public List<ClientStoreItem> StoreItems = new List<ClientStoreItem>
        {
            Item("bundle_small", "بسته کوچک", 49000, 59000, 10, (InventoryItemType.LifeElixir, 5), (InventoryItemType.HealthPack, 2), (InventoryItemType.HappinessPack, 2)),
            Item("bundle_big", "بسته بزرگ", 149000, 149000, 9, (InventoryItemType.LifeElixir, 15), (InventoryItemType.HealthPack, 5),
                (InventoryItemType.LookPack, 5), (InventoryItemType.SmartnessPack, 5), (InventoryItemType.HappinessPack, 5)),
            Item("elixir_5", "اکسیر", 19000, 19000, 8, (InventoryItemType.LifeElixir, 5)),
            Item("health_3", "ریواس", 15000, 18000, 7, (InventoryItemType.HealthPack, 3)),
            Item("happiness_3", "زعفران", 15000, 15000, 6, (InventoryItemType.HappinessPack, 3)),
            Item("smartness_3", "کندر", 15000, 15000, 5, (InventoryItemType.SmartnessPack, 3)),
            Item("look_3", "کهربا", 15000, 15000, 4, (InventoryItemType.LookPack, 3)),
            Item("gold_1", "شمش طلا", 99000, 120000, 3, (InventoryItemType.MoneyPack3, 1)),
            Item("offer_week", "پیشنهاد ویژه", 79000, 150000, 2, (InventoryItemType.LifeElixir, 10), (InventoryItemType.MoneyPack3, 1)),
        };
        /// <summary>Store items sold for a limited time, by SKU, with the time their offer ends.</summary>
        public Dictionary<string, DateTime> OfferEnds = new Dictionary<string, DateTime> { ["offer_week"] = DateTime.UtcNow.AddDays(3) };

        public ClientStoreItem PromotionItem = Item("promo_1", "جشنواره", 99000, 250000, 0, (InventoryItemType.LifeElixir, 20), (InventoryItemType.LookPack, 10));
        public string PromotionBanner = "promo_banner_1";
        public DateTime? PromotionEnds = DateTime.UtcNow.AddHours(20);

        static ClientStoreItem Item(string sku, string title, int price, int before, short order, params (InventoryItemType, int)[] inv) =>
            new ClientStoreItem { SKU = sku, Title = title, Price = price, PriceWithoutDiscount = before, DisplayOrder = order, Inventory = inv };

        public SystemStock[] Stocks =
        {
            new SystemStock { Id = 1, Title = "طلا", Icon = "stk_gold", BasePrice = 1850.5f },
            new SystemStock { Id = 2, Title = "نفت", Icon = "stk_oil", BasePrice = 64.2f },
            new SystemStock { Id = 3, Title = "بیت‌راز", Icon = "stk_btc", BasePrice = 1.45f },
            new SystemStock { Id = 4, Title = "دوج‌راز", Icon = "stk_doge", BasePrice = 0.08f },
        };

        public SystemStockEvent[] StockEvents =
        {
            new SystemStockEvent { Id = 1, Text = "کشف معدن بزرگ طلا؛ قیمت طلا پایین آمد.", StockIds = new[] { 1 }, Effect = -20 },
            new SystemStockEvent { Id = 2, Text = "تحریم نفتی؛ قیمت نفت بالا رفت.", StockIds = new[] { 2 }, Effect = 30 },
            new SystemStockEvent { Id = 3, Text = "هیجان در بازار راز ارزها!", StockIds = new[] { 3, 4 }, Effect = 50 },
        };

        public List<LeaderboardRow> Bots = new List<LeaderboardRow>
        {
            new LeaderboardRow { UserId = "b1", UserName = "قهرمان", Avatar = "pa_3", AvatarColor = -16776961, Score = 120 },
            new LeaderboardRow { UserId = "b2", UserName = "ستاره", Avatar = "pa_2", AvatarColor = -1, Score = 64 },
            new LeaderboardRow { UserId = "b3", UserName = "پهلوان", Avatar = "pa_1", AvatarColor = -16711936, Score = 25 },
        };

        public List<ActionDef> Actions = new List<ActionDef>
        {
            // Home: family members open their pages; the grandfather is dead.
            new ActionDef { Index = 1, Building = Building.Home, Group = "خانواده", Title = "مادر", Icon = "person_mother", Type = ActionType.OpenPage, IParam = 1, Progress = w => w.MotherLove },
            new ActionDef { Index = 2, Building = Building.Home, Group = "خانواده", Title = "پدر", Icon = "person_father", Type = ActionType.OpenPage, IParam = 2, Progress = w => w.FatherLove },
            new ActionDef { Index = 3, Building = Building.Home, Group = "خانواده", Title = "پدربزرگ", Icon = "person_grandfather", Type = ActionType.OpenPage, IParam = 3, Special = 1 },
            new ActionDef { Index = 4, Building = Building.Home, Group = "خانه", Title = "استراحت", Icon = "act_rest", Health = 3, Happiness = 2, Diary = "کمی استراحت کردم." },
            new ActionDef { Index = 5, Building = Building.Home, Group = "خانه", Title = "مهمانی", Icon = "act_party", Money = 3000000, MinAge = 15, Happiness = 8, Diary = "یک مهمانی گرفتم." },
            new ActionDef { Index = 6, Building = Building.Home, Page = 1, Group = "تعامل", Title = "گفتگو", Icon = "act_talk", Happiness = 2, Do = w => w.MotherLove = Pct(w.MotherLove + 5), Diary = "با مادرم گفتگو کردم." },
            new ActionDef { Index = 7, Building = Building.Home, Page = 1, Group = "تعامل", Title = "هدیه", Icon = "act_gift", Money = 2000000, Do = w => w.MotherLove = Pct(w.MotherLove + 10), Diary = "به مادرم هدیه دادم." },
            new ActionDef { Index = 8, Building = Building.Home, Page = 2, Group = "تعامل", Title = "گفتگو", Icon = "act_talk", Happiness = 2, Do = w => w.FatherLove = Pct(w.FatherLove + 5), Diary = "با پدرم گفتگو کردم." },
            new ActionDef { Index = 9, Building = Building.Home, Page = 2, Group = "تعامل", Title = "درخواست پول", Icon = "act_money", Money = -1000000, When = w => w.Age < 30, Do = w => w.FatherLove = Pct(w.FatherLove - 5), Diary = "از پدرم پول گرفتم." },
            new ActionDef { Index = 10, Building = Building.Home, Page = 3, Group = "خاطرات", Title = "زیارت قبر", Icon = "act_grave", Happiness = 1, Diary = "به زیارت قبر پدربزرگ رفتم." },
            // School
            new ActionDef { Index = 11, Building = Building.School, Group = "درس", Title = "درس خواندن", Icon = "act_study", MinAge = 6, Smartness = 4, Happiness = -2, Diary = "حسابی درس خواندم." },
            new ActionDef { Index = 12, Building = Building.School, Group = "درس", Title = "امتحان", Icon = "act_exam", MinAge = 6, Do = MakeTest, Diary = "در امتحان شرکت کردم." },
            new ActionDef { Index = 13, Building = Building.School, Group = "دانشگاه", Title = "کنکور", Icon = "act_uni", MinAge = 18, Money = 500000, When = w => !w.University, Do = Konkur },
            // Work: job ads without a job, work with one.
            new ActionDef { Index = 14, Building = Building.Work, Group = "آگهی استخدام", Title = "کارمند بانک", Icon = "job_bank", When = w => w.Age >= 18 && !w.Employed, Do = w => Hire(w, "کارمند بانک", "بانک ملی", 60000000, 40) },
            new ActionDef { Index = 15, Building = Building.Work, Group = "آگهی استخدام", Title = "کارگر", Icon = "job_worker", When = w => w.Age >= 18 && !w.Employed, Do = w => Hire(w, "کارگر", "کارخانه", 20000000, 0) },
            new ActionDef { Index = 16, Building = Building.Work, Group = "کار", Title = "اضافه کاری", Icon = "act_overtime", Money = -5000000, Health = -3, When = w => w.Employed, Diary = "اضافه کاری کردم." },
            new ActionDef { Index = 17, Building = Building.Work, Group = "کار", Title = "استعفا", Icon = "act_quit", When = w => w.Employed, Close = true, Do = w => { w.Employed = false; w.Write("از کارم استعفا دادم."); } },
            // Bank
            new ActionDef { Index = 18, Building = Building.Bank, Group = "خدمات", Title = "وام", Icon = "act_loan", Money = -50000000, Happiness = -3, When = w => w.Age >= 18, Diary = "وام گرفتم." },
            new ActionDef { Index = 19, Building = Building.Bank, Group = "خدمات", Title = "مشاوره مالی", Icon = "act_advice", Money = 1000000, Smartness = 2, When = w => w.Age >= 18, Diary = "مشاوره مالی گرفتم." },
            // Hospital
            new ActionDef { Index = 20, Building = Building.Hospital, Group = "درمان", Title = "چکاپ", Icon = "act_checkup", Money = 1000000, Health = 10, Diary = "چکاپ پزشکی شدم." },
            new ActionDef { Index = 21, Building = Building.Hospital, Group = "زیبایی", Title = "جراحی زیبایی", Icon = "act_surgery", Money = 50000000, MinAge = 18, Look = 15, Diary = "جراحی زیبایی کردم." },
            // Skill center
            new ActionDef { Index = 22, Building = Building.SkillCenter, Group = "کلاس‌ها", Title = "کلاس زبان", Icon = "act_lang", Money = 2000000, MinAge = 7, Smartness = 3, Do = w => w.Skill = Pct(w.Skill + 10), Progress = w => w.Skill, Diary = "کلاس زبان رفتم." },
            new ActionDef { Index = 23, Building = Building.SkillCenter, Group = "کلاس‌ها", Title = "کلاس موسیقی", Icon = "act_music", Money = 3000000, MinAge = 7, Happiness = 4, Do = w => w.Skill = Pct(w.Skill + 10), Progress = w => w.Skill, Diary = "کلاس موسیقی رفتم." },
            // Amusement park, with an easter egg until it is taken
            new ActionDef { Index = 24, Building = Building.AmusementPark, Group = "تفریح", Title = "ترن هوایی", Icon = "act_coaster", Money = 500000, Happiness = 6, Diary = "ترن هوایی سوار شدم." },
            new ActionDef { Index = 25, Building = Building.AmusementPark, Group = "تفریح", Title = "تخم مرغ شانسی", Icon = "act_egg", Type = ActionType.EasterEgg, IParam = (int)InventoryItemType.HealthPack, When = w => !w.EggTaken },
            // Stadium, store, cultural centre, beauty salon
            new ActionDef { Index = 26, Building = Building.Stadium, Group = "ورزش", Title = "فوتبال", Icon = "act_football", MinAge = 5, Health = 4, Happiness = 2, Diary = "فوتبال بازی کردم." },
            new ActionDef { Index = 27, Building = Building.Stadium, Group = "ورزش", Title = "بدنسازی", Icon = "act_gym", Money = 1000000, MinAge = 14, Look = 4, Health = 2, Diary = "به باشگاه رفتم." },
            new ActionDef { Index = 28, Building = Building.Store, Group = "خرید", Title = "لباس نو", Icon = "act_clothes", Money = 1500000, Look = 3, Diary = "لباس نو خریدم." },
            new ActionDef { Index = 29, Building = Building.CulturalScientificCenter, Group = "فرهنگی", Title = "کتابخانه", Icon = "act_library", Smartness = 2, Diary = "به کتابخانه رفتم." },
            new ActionDef { Index = 30, Building = Building.BeautySalon, Group = "آرایش", Title = "آرایشگاه", Icon = "act_salon", Money = 800000, Look = 4, When = w => w.Age >= 12, Diary = "به آرایشگاه رفتم." },
            // Crime centre: a theft brings the police, a duel may kill.
            new ActionDef { Index = 31, Building = Building.CrimeCenter, Group = "خلاف", Title = "دزدی", Icon = "act_theft", Money = -20000000, When = w => w.Age >= 18, Event = 3, Close = true, Diary = "دزدی کردم." },
            new ActionDef { Index = 32, Building = Building.CrimeCenter, Group = "خلاف", Title = "دوئل", Icon = "act_duel", Health = -60, When = w => w.Age >= 18, Diary = "در یک دوئل شرکت کردم." },
        };

        public EventDef[] Events =
        {
            new EventDef { Title = "تولد", Message = "یک زندگی تازه آغاز شد!", Icon = "evt_birth", Layout = NotificationLayout.GreenOnly,
                Options = new[] { "شروع" }, Stats = new[] { new[] { 0, 5, 0, 0 } }, Diary = new[] { "" } },
            new EventDef { Title = "دعوا", Message = "یکی از همکلاسی‌ها با تو دعوا راه انداخت.", Icon = "evt_fight", Layout = NotificationLayout.SimpleVertical,
                Options = new[] { "دعوا کن", "فرار کن", "به معلم بگو" }, Stats = new[] { new[] { -10, 3, 0, 0 }, new[] { 0, -3, 0, 0 }, new[] { 0, -1, 0, 1 } },
                Diary = new[] { "با همکلاسی‌ام دعوا کردم.", "از دعوا فرار کردم.", "دعوا را به معلم گفتم." } },
            new EventDef { Title = "آشنایی", Message = "با یک نفر آشنا شدی.", Person = true, Layout = NotificationLayout.TwoRowThreeColumnsMaxLastCancel,
                Options = new[] { "دوستی", "هدیه دادن", "بی‌خیال" }, Money = new long[] { 0, 5000000, 0 },
                Stats = new[] { new[] { 0, 5, 0, 0 }, new[] { 0, 10, 0, 0 }, new[] { 0, 0, 0, 0 } }, Diary = new[] { "دوست تازه‌ای پیدا کردم.", "به دوست تازه‌ام هدیه دادم.", "" } },
            new EventDef { Title = "پلیس", Message = "پلیس تو را در حال دزدی دید!", Icon = "evt_police", Layout = NotificationLayout.OneRowGreenRed,
                Options = new[] { "رشوه", "فرار" }, Money = new long[] { 10000000, 0 }, Stats = new[] { new[] { 0, 0, 0, 0 }, new[] { -20, -5, 0, 0 } },
                Diary = new[] { "به پلیس رشوه دادم.", "از دست پلیس فرار کردم و زخمی شدم." } },
            new EventDef { Title = "بیماری", Message = "بیمار شدی.", Icon = "evt_ill", Layout = NotificationLayout.VerticalWithLastCellCancel,
                Options = new[] { "درمان با ریواس", "تحمل" }, Item = new[] { InventoryItemType.HealthPack, InventoryItemType.HealthPack }, Qty = new[] { 1, 0 },
                Stats = new[] { new[] { 10, 0, 0, 0 }, new[] { -15, -5, 0, 0 } }, Diary = new[] { "با ریواس درمان شدم.", "بیماری را تحمل کردم." } },
            new EventDef { Title = "تصادف", Message = "تصادف کردی!", Icon = "evt_crash", Layout = NotificationLayout.RedOnly,
                Options = new[] { "قبول" }, Stats = new[] { new[] { -15, -5, 0, 0 } }, Diary = new[] { "تصادف کردم." } },
        };

        /// <summary>The event that ageing into each age brings.</summary>
        public Dictionary<int, int> EventAtAge = new Dictionary<int, int> { [8] = 1, [12] = 1, [16] = 2, [25] = 2, [30] = 5, [40] = 4, [55] = 4, [70] = 4 };

        static int Pct(int v) => Math.Clamp(v, 0, 100);

        static void Hire(World w, string job, string place, long salary, int smartness)
        {
            if (w.Smartness < smartness) { w.Write("برای شغل " + job + " پذیرفته نشدم."); return; }
            w.Employed = true; w.Job = job + "|" + place; w.Salary = salary;
            w.Write("به عنوان " + job + " استخدام شدم.");
            w.Achievements.Add(new ClientAchievement { Icon = "ach_job", Title = "اولین شغل" });
        }

        static void Konkur(World w)
        {
            w.University = w.Smartness >= 50;
            w.Write(w.University ? "در کنکور قبول شدم." : "در کنکور قبول نشدم.");
            if (w.University) w.Achievements.Add(new ClientAchievement { Icon = "ach_uni", Title = "ورود به دانشگاه" });
        }

        /// <summary>An exam of three sums; the key keeps the index of each right answer.</summary>
        static void MakeTest(World w)
        {
            w.Test = new ClientTest[3];
            w.TestKey = new byte[3];
            for (int i = 0; i < 3; i++)
            {
                int a = w.Age + 3 * i + 2, b = (w.Age * 7 + i * 5) % 9 + 1, s = a + b;
                var answers = new[] { s, s + 1, s - 1, s + 2 };
                int shift = (w.Age + i) % 4;
                w.Test[i] = new ClientTest { Question = a + " + " + b + " = ?", Icon = "q_math", Answers = new string[4] };
                for (int j = 0; j < 4; j++) w.Test[i].Answers[(j + shift) % 4] = answers[j].ToString();
                w.TestKey[i] = (byte)shift;
            }
        }
    }
}
