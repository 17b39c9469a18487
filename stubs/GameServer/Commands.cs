// Stands in for the game's server: the answer to each command the client sends, computed from the
// request and the server's state.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using API;

namespace GameServer
{
    public partial class Server
    {
        (int, byte[]) Command(string cmd, byte[] body, NameValueCollection h, HttpListenerResponse r)
        {
            switch (cmd)
            {
                case "gai": return Ok(new ApiGetAppInfoResponse
                {
                    AvailableVersion = AvailableVersion, MinimumWorkingVersion = MinimumWorkingVersion, Hints = Hints, InfoMessage = InfoMessage,
                    InfoUrl = InfoUrl, MaintenanceMessage = MaintenanceMessage, ProfileAvatars = ProfileAvatars, GeoData = Geo,
                });
                case "rrc": return Ok(Challenge(h["CID"]));
                case "r": return Ok(Register(h["CID"], Read<ApiRegisterPayload>(body)));
                case "rt": return Ok(Renew(h["CID"], Read<ApiRenewPayload>(body)));
            }
            var u = Authorise(h, r);
            switch (cmd)
            {
                case "test": return Read<bool>(body) ? Done : throw Fail(400);
                case "gud": return Ok(UserData(u));
                case "suser": return Ok(SetName(u, Read<ApiSetUsernamePayload>(body).Username));
                case "srefcode": return Ok(SetRefCode(u, Read<ApiSetRefCodePayload>(body).RefCode));
                case "savatar": SetAvatar(u, Read<ApiSetAvatarPayload>(body)); return Done;
                case "re": return Ok(new ApiRefillElixirResponse { Inventory = Refill(u) });
                case "pfw": return Ok(new ApiPlayFortuneWheelResponse { Inventory = Wheel(u) });
                case "olb": return Ok(new ApiOpenLootBoxResponse { Inventory = LootBox(u, Read<ApiOpenLootBoxPayload>(body).LootBoxType) });
                case "gcgd": return Ok(new ApiGetCustomGameDataResponse { Male = MaleAvatars, Female = FemaleAvatars, Countries = Geo });
                case "grc": return Ok(new ApiGetRandomCharactersResponse { Characters = u.Offered = Enumerable.Range(0, 4).Select(i => RandomCharacter(i % 2 == 0 ? Gender.Female : Gender.Male)).ToArray() });
                case "gw": return Ok(Generate(u, Read<ApiGenerateWorldPayload>(body)));
                case "rwd": { var w = Mine(u, Read<ApiReadWorldDataPayload>(body).Id, false); return Ok(new ApiReadWorldDataResponse { World = View(w), Inventory = Inv(u) }); }
                case "aw": { var w = Mine(u, Read<ApiAgeWorldPayload>(body).Id); Age(w); return Ok(new ApiAgeWorldResponse { World = View(w), Inventory = Inv(u) }); }
                case "dsa": return Ok(ServerAction(u, Read<ApiDoServerActionPayload>(body)));
                case "dsea": return Ok(EventAction(u, Read<ApiDoServerEventActionPayload>(body)));
                case "ti": { var p = Read<ApiTradeInventoryPayload>(body); var w = Mine(u, p.WorldId); Trade(w, p.Type); return Ok(new ApiTradeInventoryResponse { World = View(w), Inventory = Inv(u) }); }
                case "tt": return Ok(TakeTest(u, Read<ApiTakeTestPayload>(body)));
                case "byst": { var p = Read<ApiBuyStocksPayload>(body); Stock(Mine(u, p.WorldId), p.StockId, p.Qty, p.EventId, p.Price, true); return Done; }
                case "sest": { var p = Read<ApiSellStocksPayload>(body); Stock(Mine(u, p.WorldId), p.StockId, p.Qty, p.EventId, p.Price, false); return Done; }
                case "trv": { var p = Read<ApiTravelPayload>(body); Travel(Mine(u, p.WorldId), p.DestinationCityId, p.Type, p.Companion); return Done; }
                case "imgr": { var p = Read<ApiImmigratePayload>(body); Immigrate(Mine(u, p.WorldId), p.DestinationCityId); return Done; }
                case "adr": AdReward(u, Read<APIAdsVideoRewardPayload>(body)); return Done;
                case "initp": return Ok(new ApiPurchasesInitResponse { id = InitOrder(u, Read<ApiPurchasesInitPayload>(body)) });
                case "proceedp": { var p = Read<ApiPurchasesProceedPayload>(body); return Ok(new ApiPurchasesProceedResponse { Inventory = Proceed(u, p.Ids, p.Tokens) }); }
                case "epr": { var p = Read<ApiPurchasesClientErrorPayload>(body); (MyOrder(u, p.Id) ?? throw Fail(404)).Errors.Add(p.Error); return Done; }
            }
            throw Fail(404);
        }

        // ---- user ----

        InventoryItem[] Inv(User u) => u.Items.Select(kv => new InventoryItem { Type = kv.Key, Quantity = kv.Value }).ToArray();

        static TimeSpan Until(DateTime t) => t > DateTime.UtcNow ? t - DateTime.UtcNow : TimeSpan.Zero;

        World Current(User u) => u.WorldId != null && Worlds.TryGetValue(u.WorldId, out var w) && w.IsAlive ? w : null;

        ApiUserDataResponse UserData(User u)
        {
            var all = Bots.Select(b => (b.UserId, b.UserName, b.Avatar, b.AvatarColor, b.Score))
                .Concat(Users.Where(x => x.Score > 0).Select(x => (x.Id, x.Username, x.Avatar, x.Color, x.Score)))
                .OrderByDescending(x => x.Score).ToList();
            var w = Current(u);
            var promo = PromotionEnds > DateTime.UtcNow && !u.PromotionBought ? new PromotionData
                { ID = 1, SKU = PromotionItem.SKU, BannerImage = PromotionBanner, ExpireTill = Until(PromotionEnds.Value) } : null;
            return new ApiUserDataResponse
            {
                Username = u.Username, Avatar = u.Avatar, Score = u.Score, Achievements = u.Achievements, Inventory = Inv(u),
                CurrentWorldId = w?.Id, CurrentWorldName = w?.FullName, AvatarBackgroundColor = u.Color,
                NextFortuneWheel = Until(u.NextWheel), NextElixirRefill = Until(u.NextRefill), Settings = Settings,
                Rank = 1 + all.Count(x => x.Score > u.Score),
                Leaderboard = all.Take(10).Select((x, i) => new LeaderboardRow { UserId = x.Item1, Rank = (byte)(i + 1), UserName = x.Item2, Avatar = x.Item3, AvatarColor = x.Item4, Score = x.Item5 }).ToArray(),
                TestSamples = new[] { new TestSample { TestId = 1, TestGroup = u.TestGroup } },
                StoreItems = StoreItems.Where(s => !OfferEnds.ContainsKey(s.SKU) || OfferEnds[s.SKU] > DateTime.UtcNow)
                    .Select(s => new ClientStoreItem { SKU = s.SKU, Title = s.Title, Price = s.Price, PriceWithoutDiscount = s.PriceWithoutDiscount, DisplayOrder = s.DisplayOrder,
                        Inventory = s.Inventory, ExpiresAt = OfferEnds.TryGetValue(s.SKU, out var end) ? Until(end) : (TimeSpan?)null }).ToArray(),
                CanChangeUsername = u.CanChangeUsername, CanSetRefCode = u.ReferredBy == 0, OwnRefCode = u.OwnRefCode,
                PurchasedAvatars = u.PurchasedAvatars.ToArray(), Promotion = promo, AvailableStocks = Stocks, StockEvents = StockEvents,
            };
        }

        ApiSetUsernameResponse SetName(User u, string name)
        {
            if (!u.CanChangeUsername) throw Fail(403);
            name = (name ?? "").Trim();
            bool valid = name.Length >= 5 && name.Length <= 20 && name.All(c => char.IsLetterOrDigit(c) || c == '_' || c == ' ' || c == '\u200C');
            bool duplicate = ReservedNames.Contains(name) || Users.Any(x => x != u && string.Equals(x.Username, name, StringComparison.OrdinalIgnoreCase))
                || Bots.Any(b => string.Equals(b.UserName, name, StringComparison.OrdinalIgnoreCase));
            if (valid && !duplicate) { u.Username = name; u.CanChangeUsername = false; }
            return new ApiSetUsernameResponse { IsDuplicate = duplicate, IsValid = valid };
        }

        /// <summary>A code is accepted once per user and only when it is another user's own code; both get an elixir.</summary>
        ApiSetRefCodeResponse SetRefCode(User u, uint code)
        {
            var other = Users.FirstOrDefault(x => x != u && x.OwnRefCode == code);
            if (u.ReferredBy != 0 || other == null) return new ApiSetRefCodeResponse { Success = false };
            u.ReferredBy = (int)code;
            Give(u, InventoryItemType.LifeElixir, 1);
            Give(other, InventoryItemType.LifeElixir, 1);
            return new ApiSetRefCodeResponse { Success = true };
        }

        void SetAvatar(User u, ApiSetAvatarPayload p)
        {
            var a = ProfileAvatars.FirstOrDefault(x => x.Id == p.AvatarId) ?? throw Fail(400);
            if (a.AmberCost > 0 && !u.PurchasedAvatars.Contains(a.Id))
            {
                Take(u, InventoryItemType.LookPack, a.AmberCost);
                u.PurchasedAvatars.Add(a.Id);
            }
            u.Avatar = a.Avatar;
            u.Color = p.Color;
        }

        void Give(User u, InventoryItemType t, long q) => u.Items[t] = u.Count(t) + q;

        void Take(User u, InventoryItemType t, long q)
        {
            long had = u.Count(t);
            if (had < q) throw Fail(402);
            u.Items[t] = had - q;
            if (t == InventoryItemType.LifeElixir && had >= Settings.ElixirMaxRefill && had - q < Settings.ElixirMaxRefill)
                u.NextRefill = DateTime.UtcNow.AddMinutes(Settings.ElixirRefillIntervalMinute);
        }

        /// <summary>One elixir when the refill is due and the count is below the maximum.</summary>
        InventoryItem[] Refill(User u)
        {
            if (u.Count(InventoryItemType.LifeElixir) >= Settings.ElixirMaxRefill || u.NextRefill > DateTime.UtcNow.AddSeconds(5)) throw Fail(409);
            Give(u, InventoryItemType.LifeElixir, 1);
            u.NextRefill = DateTime.UtcNow.AddMinutes(Settings.ElixirRefillIntervalMinute);
            return Inv(u);
        }

        InventoryItem[] Wheel(User u)
        {
            if (u.NextWheel > DateTime.UtcNow) throw Fail(409);
            var prizes = new[] { InventoryItemType.LifeElixir, InventoryItemType.HealthPack, InventoryItemType.HappinessPack, InventoryItemType.SmartnessPack, InventoryItemType.LookPack, InventoryItemType.MoneyPack1 };
            Give(u, prizes[u.WheelSpins++ % prizes.Length], 1);
            u.NextWheel = DateTime.UtcNow.AddMinutes(Settings.FortuneWheelIntervalInMinutes);
            return Inv(u);
        }

        InventoryItem[] LootBox(User u, InventoryItemType box)
        {
            var content = box switch
            {
                InventoryItemType.LootBox1 => new[] { (InventoryItemType.HealthPack, 1), (InventoryItemType.HappinessPack, 1) },
                InventoryItemType.LootBox2 => new[] { (InventoryItemType.LifeElixir, 2), (InventoryItemType.LookPack, 1), (InventoryItemType.SmartnessPack, 1) },
                InventoryItemType.LootBox3 => new[] { (InventoryItemType.LifeElixir, 3), (InventoryItemType.MoneyPack2, 1) },
                _ => throw Fail(400),
            };
            Take(u, box, 1);
            foreach (var (t, q) in content) Give(u, t, q);
            return Inv(u);
        }

        void AdReward(User u, APIAdsVideoRewardPayload p)
        {
            if (string.IsNullOrEmpty(p.ValidationId)) throw Fail(403);
            if (p.Item.HasValue) Give(u, p.Item.Value, 1);
            else if (p.Money > 0 && p.Money <= 10000000) Mine(u, p.WorldId).Money += p.Money;
            else throw Fail(400);
        }

        // ---- purchases ----

        Order MyOrder(User u, string id) => Orders.FirstOrDefault(o => o.Id == id && o.UserId == u.Id);

        ClientStoreItem Sku(string sku) => sku == PromotionItem.SKU ? PromotionItem : StoreItems.FirstOrDefault(s => s.SKU == sku);

        string InitOrder(User u, ApiPurchasesInitPayload p)
        {
            if (Sku(p.SKU) == null || (p.SKU == PromotionItem.SKU && u.PromotionBought)) throw Fail(404);
            var o = new Order { Id = Guid.NewGuid().ToString("N"), Sku = p.SKU, UserId = u.Id, StoreId = p.StoreId };
            Orders.Add(o);
            return o.Id;
        }

        /// <summary>Grants the items of each open order of the user that comes with a purchase token.</summary>
        InventoryItem[] Proceed(User u, string[] ids, string[] tokens)
        {
            if (ids == null || tokens == null || ids.Length != tokens.Length) throw Fail(400);
            int done = 0;
            for (int i = 0; i < ids.Length; i++)
            {
                var o = MyOrder(u, ids[i]);
                if (o == null || o.Done || string.IsNullOrEmpty(tokens[i])) continue;
                o.Done = true; o.Token = tokens[i]; done++;
                foreach (var (t, q) in Sku(o.Sku).Inventory) Give(u, t, q);
                if (o.Sku == PromotionItem.SKU) u.PromotionBought = true;
            }
            if (done == 0) throw Fail(403);
            return Inv(u);
        }

        // ---- worlds ----

        World Mine(User u, string id, bool alive = true)
        {
            if (id == null || !Worlds.TryGetValue(id, out var w) || w.Owner != u) throw Fail(404);
            if (alive && !w.IsAlive) throw Fail(409);
            return w;
        }

        public (API_Province Province, API_County County, API_City City) Place(int cityId)
        {
            foreach (var p in Geo.First(c => c.ID == 97).Provinces)
                foreach (var c in p.Counties)
                    foreach (var city in c.Cities)
                        if (city.ID == cityId) return (p, c, city);
            return (null, null, null);
        }

        Random_Character RandomCharacter(Gender g)
        {
            var cities = Geo[0].Provinces.SelectMany(p => p.Counties).SelectMany(c => c.Cities).ToArray();
            var city = cities[rnd.Next(cities.Length)];
            var av = (g == Gender.Male ? MaleAvatars : FemaleAvatars)[rnd.Next(4)];
            return new Random_Character
            {
                Gender = g, First_Name = (g == Gender.Male ? MaleNames : FemaleNames)[rnd.Next(5)], Last_Name = LastNames[rnd.Next(LastNames.Length)],
                CityName = city.Title, City_ID = city.ID, Avatar = av.Item1, Avatar_ID = av.Item2, Race_ID = av.Item3,
            };
        }

        ApiGenerateWorldResponse Generate(User u, ApiGenerateWorldPayload p)
        {
            bool NameOk(string n) => n != null && n.Trim().Length >= 3 && n.Length <= 20;
            var av = (p.Gender == Gender.Male ? MaleAvatars : p.Gender == Gender.Female ? FemaleAvatars : new (string, int, short)[0]).FirstOrDefault(a => a.Item2 == p.AvatarId);
            if (!NameOk(p.FirstName) || !NameOk(p.LastName) || Place(p.CityId).City == null || av.Item1 == null) throw Fail(400);
            if (!p.CustomMode && (u.Offered == null || !u.Offered.Any(c => c.First_Name == p.FirstName && c.Last_Name == p.LastName
                && c.Gender == p.Gender && c.City_ID == p.CityId && c.Avatar_ID == p.AvatarId && c.Race_ID == p.RaceId))) throw Fail(400);
            Take(u, InventoryItemType.LifeElixir, p.CustomMode ? Settings.StartCustomGameElixirReq : Settings.StartRandomGameElixirReq);
            var w = CreateWorld(u, p.FirstName.Trim(), p.LastName.Trim(), p.Gender, p.CityId, av.Item1);
            u.Offered = null;
            return new ApiGenerateWorldResponse { Id = w.Id, World = View(w), WorldName = w.FullName, Inventory = Inv(u) };
        }

        /// <summary>Makes the user's current world, newborn in the city, with its birth pop-up pending.</summary>
        public World CreateWorld(User u, string firstName, string lastName, Gender gender, int cityId, string avatar)
        {
            var w = new World
            {
                Id = Guid.NewGuid().ToString("N"), Owner = u, FirstName = firstName, LastName = lastName, Gender = gender, Avatar = avatar,
                FatherName = MaleNames[rnd.Next(MaleNames.Length)], MotherName = FemaleNames[rnd.Next(FemaleNames.Length)], BirthCityId = cityId, CityId = cityId,
            };
            w.Write("در شهر " + Place(cityId).City.Title + " به دنیا آمدم.");
            Notify(w, 0);
            Worlds[w.Id] = w;
            u.WorldId = w.Id;
            return w;
        }

        /// <summary>Adds the pop-up of event number e to the world.</summary>
        public ClientNotification Notify(World w, int e)
        {
            var d = Events[e];
            int n = d.Options.Length;
            var note = new ClientNotification
            {
                Title = d.Title, Message = d.Message, Options = d.Options, Icon = d.Icon, ActionIndex = w.NextNotice++, Layout = d.Layout,
                RequiredMoney = d.Money ?? new long[n], RequiredInventoryType = d.Item ?? new InventoryItemType[n], RequiredInventoryQuantity = d.Qty ?? new int[n],
            };
            if (d.Person)
            {
                var name = (w.Gender == Gender.Male ? FemaleNames : MaleNames)[w.Age % 5];
                note.Avatar = "person_friend";
                note.PersonInfoText = name + "\r\n" + w.Age + " ساله";
                note.PersonProgressTitles = new[] { "ظاهر", "زیرکی" };
                note.PersonProgressValues = new[] { (byte)Pct(30 + w.Age * 2), (byte)Pct(90 - w.Age) };
            }
            w.Notifications.Add(note);
            w.EventOf[note.ActionIndex] = e;
            return note;
        }

        void Change(World w, int health, int happiness, int look, int smartness)
        {
            w.Health = Pct(w.Health + health); w.Happiness = Pct(w.Happiness + happiness);
            w.Look = Pct(w.Look + look); w.Smartness = Pct(w.Smartness + smartness);
            if (w.Health == 0) Die(w, "بیماری و جراحت");
        }

        public void Die(World w, string reason)
        {
            if (!w.IsAlive) return;
            w.IsAlive = false;
            w.DeathReason = reason;
            w.Write("درگذشت: " + reason);
        }

        void Pay(World w, string reason, long value)
        {
            w.Money += value;
            w.Flows.Add(new MoneyFlow(reason, value));
        }

        /// <summary>A year passes: pay and costs, stats drift with age, the age's event and achievement, maybe death.</summary>
        void Age(World w)
        {
            w.Age++;
            w.Diary.Add("");
            w.Flows.Clear();
            w.Write(w.Age + " ساله شدم.");
            if (w.Employed) Pay(w, "حقوق " + w.Job.Split('|')[0], w.Salary);
            if (w.Age < 18) Pay(w, "پول توجیبی", 500000);
            else Pay(w, "هزینه زندگی", -Math.Min(w.Money, 5000000));
            Change(w, w.Age > 40 ? -1 - (w.Age - 40) / 10 : 0, Math.Sign(50 - w.Happiness) * 2, w.Age > 30 ? -1 : 0, w.Age >= 6 && w.Age <= 22 ? 2 : 0);
            if (EventAtAge.TryGetValue(w.Age, out var e)) Notify(w, e);
            if (w.Age == 18) { w.Achievements.Add(new ClientAchievement { Icon = "ach_adult", Title = "بزرگسالی" }); w.Owner.Achievements++; }
            if (w.Age >= 100) Die(w, "کهولت سن");
            w.Owner.Score++;
        }

        ApiDoServerActionResponse ServerAction(User u, ApiDoServerActionPayload p)
        {
            var w = Mine(u, p.Id);
            var a = Icons(w).FirstOrDefault(i => i.ActionIndex == p.ServerActionIndex && !i.Disabled && (i.ActionType == ActionType.ServerAction || i.ActionType == ActionType.EasterEgg)) ?? throw Fail(400);
            var d = Actions.First(x => x.Index == a.ActionIndex);
            if (d.Type == ActionType.EasterEgg)
            {
                Give(u, (InventoryItemType)(short)d.IParam, p.ViewedAds && !string.IsNullOrEmpty(p.AdsValidation) ? 2 : 1);
                w.EggTaken = true;
                return new ApiDoServerActionResponse { World = View(w) };
            }
            if (d.Money > 0 && w.Money < d.Money) throw Fail(402);
            if (d.Money != 0) Pay(w, d.Title, -d.Money);
            if (d.Diary != null) w.Write(d.Diary);
            d.Do?.Invoke(w);
            Change(w, d.Health, d.Happiness, d.Look, d.Smartness);
            if (d.Event >= 0 && w.IsAlive) Notify(w, d.Event);
            return new ApiDoServerActionResponse { World = View(w), CloseActionsDialog = d.Close || !w.IsAlive };
        }

        ApiDoServerEventActionResponse EventAction(User u, ApiDoServerEventActionPayload p)
        {
            var w = Mine(u, p.Id);
            var note = w.Notifications.FirstOrDefault(n => n.ActionIndex == p.ServerNotificationIndex) ?? throw Fail(404);
            int o = p.Option;
            if (o >= note.Options.Length) throw Fail(400);
            var d = Events[w.EventOf[note.ActionIndex]];
            if (w.Money < note.RequiredMoney[o]) throw Fail(402);
            Take(u, note.RequiredInventoryType[o], note.RequiredInventoryQuantity[o]);
            if (note.RequiredMoney[o] > 0) Pay(w, d.Title, -note.RequiredMoney[o]);
            w.Notifications.Remove(note);
            w.EventOf.Remove(note.ActionIndex);
            if (!string.IsNullOrEmpty(d.Diary[o])) w.Write(d.Diary[o]);
            var s = d.Stats[o];
            Change(w, s[0], s[1], s[2], s[3]);
            return new ApiDoServerEventActionResponse { world = View(w), CloseActionsDialog = !w.IsAlive };
        }

        void Trade(World w, TradeType t)
        {
            var s = Settings;
            (InventoryItemType, int, Action) x = t switch
            {
                TradeType.HealthQuarter => (InventoryItemType.HealthPack, s.HealthPackReqForQuarter, () => w.Health = Pct(w.Health + 25)),
                TradeType.HealthFull => (InventoryItemType.HealthPack, s.HealthPackReqForFull, () => w.Health = 100),
                TradeType.HappinessPackQuarter => (InventoryItemType.HappinessPack, s.HappinessPackReqForQuarter, () => w.Happiness = Pct(w.Happiness + 25)),
                TradeType.HappinessFull => (InventoryItemType.HappinessPack, s.HappinessPackReqForFull, () => w.Happiness = 100),
                TradeType.SmartnessQuarter => (InventoryItemType.SmartnessPack, s.SmartnessPackReqForQuarter, () => w.Smartness = Pct(w.Smartness + 25)),
                TradeType.SmartnessFull => (InventoryItemType.SmartnessPack, s.SmartnessPackReqForFull, () => w.Smartness = 100),
                TradeType.LookQuarter => (InventoryItemType.LookPack, s.LookPackReqForQuarter, () => w.Look = Pct(w.Look + 25)),
                TradeType.LookFull => (InventoryItemType.LookPack, s.LookPackReqForFull, () => w.Look = 100),
                TradeType.MoneyPack1 => (InventoryItemType.MoneyPack1, 1, () => Pay(w, "شمش برنزی", s.MoneyPack1ChangeRate)),
                TradeType.MoneyPack2 => (InventoryItemType.MoneyPack2, 1, () => Pay(w, "شمش نقره‌ای", s.MoneyPack2ChangeRate)),
                TradeType.MoneyPack3 => (InventoryItemType.MoneyPack3, 1, () => Pay(w, "شمش طلا", s.MoneyPack3ChangeRate)),
                _ => throw Fail(400),
            };
            Take(w.Owner, x.Item1, x.Item2);
            x.Item3();
        }

        ApiTakeTestResponse TakeTest(User u, ApiTakeTestPayload p)
        {
            var w = Mine(u, p.Id);
            if (w.Test == null) throw Fail(409);
            byte right = 0;
            for (int i = 0; i < w.TestKey.Length; i++)
                if (p.Answers != null && i < p.Answers.Length && p.Answers[i] == w.TestKey[i]) right++;
            var total = (byte)w.TestKey.Length;
            w.Test = null; w.TestKey = null;
            w.Write("در امتحان " + right + " از " + total + " پاسخ درست دادم.");
            Change(w, 0, right - 1, 0, 2 * right);
            return new ApiTakeTestResponse { World = View(w), TotalQuestions = total, CorrectAnswers = right };
        }

        /// <summary>Buys or sells at the client's price, which must lie within the bounds the stock's events allow.</summary>
        void Stock(World w, int stockId, long qty, int eventId, float price, bool buy)
        {
            var s = Stocks.FirstOrDefault(x => x.Id == stockId) ?? throw Fail(404);
            if (eventId != 0 && !StockEvents.Any(e => e.Id == eventId)) throw Fail(400);
            var effects = StockEvents.Where(e => e.StockIds != null && e.StockIds.Contains(stockId)).Select(e => (int)e.Effect).Append(0).ToArray();
            if (qty <= 0 || price < s.BasePrice * (100 + effects.Min()) / 100f * 0.97f || price > s.BasePrice * (100 + effects.Max()) / 100f * 1.03f) throw Fail(400);
            long held = w.Stocks.TryGetValue(stockId, out var q) ? q : 0;
            if (buy)
            {
                long cost = (long)Math.Ceiling(qty * (double)price);
                if (!CanBuy(w)) throw Fail(403);
                if (cost > w.Money) throw Fail(402);
                Pay(w, "خرید " + s.Title, -cost);
                w.Stocks[stockId] = held + qty;
            }
            else
            {
                if (qty > held) throw Fail(402);
                Pay(w, "فروش " + s.Title, (long)Math.Floor(qty * (double)price));
                w.Stocks[stockId] = held - qty;
            }
        }

        static bool CanBuy(World w) => w.IsAlive && w.Age >= 18;
        static int TravelCost(World w) => w.Age >= 12 ? 1000000 : 0;
        static int ImmigrateCost(World w) => w.Age >= 18 ? 20000000 : 0;
        static double CityFactor(CityType t) => t switch { CityType.Huge => 5, CityType.Big => 3, CityType.Large => 2, CityType.Medium => 1.5, _ => 1 };

        /// <summary>A trip costs by type, companions and city size, and brings happiness and a memory; the home city stays.</summary>
        void Travel(World w, int cityId, byte type, byte companion)
        {
            var city = Place(cityId).City;
            if (TravelCost(w) <= 0) throw Fail(403);
            if (city == null || city.TravelImage == null || city.ID == w.CityId) throw Fail(400);
            long cost = (long)(TravelCost(w) * (type == 1 ? 2 : type == 2 ? 5 : 1) * (companion == 1 ? 2 : companion == 2 ? 1.5 : 1) * CityFactor(city.Type));
            if (cost > w.Money) throw Fail(402);
            Pay(w, "سفر به " + city.Title, -cost);
            w.Write("به " + city.Title + " سفر کردم.");
            Change(w, 0, 5 + 5 * type, 0, 0);
        }

        void Immigrate(World w, int cityId)
        {
            var city = Place(cityId).City;
            if (ImmigrateCost(w) <= 0) throw Fail(403);
            if (city == null || city.ID == w.CityId) throw Fail(400);
            long cost = (long)(ImmigrateCost(w) * CityFactor(city.Type));
            if (cost > w.Money) throw Fail(402);
            Pay(w, "مهاجرت به " + city.Title, -cost);
            w.CityId = city.ID;
            w.Write("به " + city.Title + " مهاجرت کردم.");
        }

        // ---- what the client sees of a world ----

        public ClientActionIcon[] Icons(World w) => Actions.Where(a => a.When == null || a.When(w)).Select(a => new ClientActionIcon
        {
            Building = a.Building, PageNo = a.Page, Group = a.Group, Title = a.Title, Icon = a.Icon, Special = a.Special,
            Progress = (byte)Pct(a.Progress?.Invoke(w) ?? 0), RequiredMoney = a.Money, ActionType = a.Type, ActionIndex = a.Index,
            IParam = a.IParam, BParam = Array.Empty<byte>(), Disabled = w.Age < a.MinAge,
        }).ToArray();

        static ClientActionPageInfo Info(Building b, int page, ActionInfoType t, string icon, string[] details, params (string, int)[] progress) => new ClientActionPageInfo
        {
            Building = b, PageNo = page, Type = t, Icon = icon, Details = details,
            ProgressTitles = progress.Select(x => x.Item1).ToArray(), ProgressValues = progress.Select(x => (byte)Pct(x.Item2)).ToArray(),
        };

        IEnumerable<ClientActionPageInfo> Infos(World w)
        {
            string city = Place(w.CityId).City?.Title;
            yield return Info(Building.Home, 0, ActionInfoType.General, "home", new[] { "خانه", "شهر " + city });
            yield return Info(Building.Home, 1, ActionInfoType.Person, "person_mother", new[] { w.MotherName, "مادر", (w.Age + 25).ToString() }, ("رابطه", w.MotherLove), ("سلامتی", 90 - w.Age / 2));
            yield return Info(Building.Home, 2, ActionInfoType.Person, "person_father", new[] { w.FatherName, "پدر", (w.Age + 30).ToString() }, ("رابطه", w.FatherLove));
            yield return Info(Building.Home, 3, ActionInfoType.Person, "person_grandfather", new[] { "پدربزرگ", "پدربزرگ", "78", "D" });
            string level = w.Age < 6 ? "پیش‌دبستانی" : w.Age < 12 ? "دبستان" : w.Age < 18 ? "دبیرستان" : w.University ? "دانشگاه" : "دیپلم";
            yield return Info(Building.School, 0, ActionInfoType.School, "school", new[] { "مدرسه " + city, level, "عمومی" }, ("نمره", w.Smartness));
            if (w.Employed)
            {
                var job = w.Job.Split('|');
                yield return Info(Building.Work, 0, ActionInfoType.Work, "work", new[] { job[0], job[1], w.Salary.ToString("N0") }, ("رضایت", w.Happiness));
            }
            yield return Info(Building.SkillCenter, 0, ActionInfoType.Skill, "skill", new[] { "مهارت‌ها", "سطح " + w.Skill / 10 }, ("پیشرفت", w.Skill));
            yield return Info(Building.Bank, 0, ActionInfoType.General, "bank", new[] { "بانک", "موجودی: " + w.Money.ToString("N0") });
            yield return Info(Building.AmusementPark, 0, ActionInfoType.General, null, new[] { "شهربازی", null });
        }

        public ClientWorld View(World w)
        {
            var (province, _, city) = Place(w.CityId);
            return new ClientWorld
            {
                Fullname = w.FullName, Age = w.Age, IsAlive = w.IsAlive, Avatar = w.Avatar, Diary = w.Diary.ToArray(),
                Health = (byte)w.Health, Happiness = (byte)w.Happiness, Look = (byte)w.Look, Smartness = (byte)w.Smartness, Money = w.Money,
                CurrentCityName = city?.Title, BirthCityName = Place(w.BirthCityId).City?.Title,
                CityBackgroundImage = "city_bg_" + w.CityId, CitySymbolImage = city?.TravelImage != null ? "city_sym_" + w.CityId : null,
                Actions = Icons(w), Notifications = w.Notifications.ToArray(), ActionInfos = Infos(w).ToArray(), Achievements = w.Achievements.ToArray(),
                DeathReason = w.DeathReason, Wealth = w.Money + (long)w.Stocks.Sum(s => s.Value * (double)Stocks.First(x => x.Id == s.Key).BasePrice),
                MoneyFlows = w.Flows.ToArray(), CurrentTestItems = w.Test ?? Array.Empty<ClientTest>(), FirstName = w.FirstName, ProvinceName = province?.Title,
                FatherName = w.FatherName, TravelBaseCost = w.IsAlive ? TravelCost(w) : 0, ImmigrateBaseCost = w.IsAlive ? ImmigrateCost(w) : 0,
                CanBuyStocks = CanBuy(w), CanSellStocks = w.IsAlive && w.Stocks.Values.Any(q => q > 0),
                Stocks = w.Stocks.Where(s => s.Value > 0).Select(s => new ClientStock { StockId = s.Key, Qty = s.Value }).ToArray(), CurrentCityId = w.CityId,
            };
        }
    }
}
