// Stand-in for the game server's logic: the answers of the items jobs (bag, equipment, crafting,
// mining, shop, exchange code, decoration and the game-master command).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Beltefen;

namespace GameServer
{
    public partial class Handlers
    {
        /// <summary>Seconds a piece takes at the forge.</summary>
        public const uint MAKING_TIME = 1800;
        /// <summary>Exp the player gains for a piece made.</summary>
        public const uint MAKING_EXP = 20;

        /// <summary>The shop's goods; id is the index, as the client's order reply looks it up.</summary>
        public static readonly ShopReply.Goods[] shopGoods =
        {
            new ShopReply.Goods { id = 0, item = (int)Item.ITEM_TYPE.ITEM_TYPE_DIAMOND, item_count = 60, money = 6, money_type = 2, info = "蓝钻" },
            new ShopReply.Goods { id = 1, item = (int)Item.ITEM_TYPE.ITEM_TYPE_COIN, item_count = 1000, money = 10, money_type = 1, info = "金币" },
            new ShopReply.Goods { id = 2, item = (int)Item.ITEM_TYPE.ITEM_TYPE_SLAVE, item_count = 1, money = 500, money_type = 0, info = "矿工" },
            new ShopReply.Goods { id = 3, item = 1000001, item_count = 10, money = 100, money_type = 0, info = "铜矿石" },
            new ShopReply.Goods { id = 4, item = 2000000, item_count = 5, money = 5, money_type = 1, info = "绷带" },
        };
        /// <summary>The promotion: goods 4 (1-based, the copper ore) at a lower price, five to an account.</summary>
        public const int PROMOTION_GOODS = 4, PROMOTION_PRICE = 60, PROMOTION_MAX = 5;

        /// <summary>Exchange codes: a live one with its reward, and one past its time.</summary>
        public const string CODE_GIFT = "GIFT2026", CODE_OLD = "OLD2025";

        readonly Dictionary<Account, Dictionary<ulong, DateTime>> makingEnds = new Dictionary<Account, Dictionary<ulong, DateTime>>();
        readonly Dictionary<Account, Dictionary<uint, DateTime>> miningEnds = new Dictionary<Account, Dictionary<uint, DateTime>>();
        readonly Dictionary<Account, int> promotionBought = new Dictionary<Account, int>();
        readonly HashSet<string> codesUsed = new HashSet<string>();
        readonly Dictionary<ulong, Order> orders = new Dictionary<ulong, Order>();

        class Order
        {
            public Account account;
            public string orderId;
            public int id, count;
            public bool paid, charged;
        }

        void RegisterItems()
        {
            On<UseItemRequest>(OnUseItem);
            On<SellItemRequest>(OnSellItem);
            On<EquipRequest>(OnEquip);
            On<UnequipRequest>(OnUnequip);
            On<MakingRequest>(OnMaking);
            On<MakingFinishRequest>(OnMakingFinish);
            On<MakingCancelRequest>(OnMakingCancel);
            On<MakingResultRequest>(OnMakingResult);
            On<MiningRequest>(OnMining);
            On<MiningFinishRequest>((s, req) => MiningDone(s, req.point, true));
            On<MiningResultRequest>((s, req) => MiningDone(s, req.point, false));
            On<ShopRequest>(OnShop);
            On<ShopItemRequest>(OnShopItem);
            On<PromotionRequest>(OnPromotion);
            On<OrderRequest>(OnOrder);
            On<ChargeRequest>(OnCharge);
            On<OrderCancelRequest>(OnOrderCancel);
            On<ExchangeCodeRequest>(OnExchangeCode);
            On<DecorateRequest>(OnDecorate);
            On<GameMasterCommand>(OnGameMasterCommand);
        }

        ItemRules Rules { get { return ItemRules.Of(accounts.data); } }

        static Item BagItem(Player p, int pos)
        {
            return pos < 0 ? null : p.items.FirstOrDefault(i => i.bagpos == pos);
        }

        // ---- bag ----

        void OnUseItem(Session s, UseItemRequest req)
        {
            Player p = s.account.player;
            Item item = BagItem(p, req.pos);
            Reward reward = item == null ? null : ItemRules.UseReward(item.cfgindex);
            if (reward == null)
            {
                s.Send(new UseItemReply { result = ItemResult.FAILED, pos = req.pos });
                return;
            }
            UseItemReply reply = new UseItemReply { pos = req.pos };
            reply.depletion.Add(new Item { guid = item.guid, bagpos = item.bagpos, cfgindex = item.cfgindex, count = 1 });
            if (--item.count == 0)
                p.items.Remove(item);
            bool full;
            reply.reward = Give(s.account, reward, out full);
            reply.result = full ? ItemResult.BAG_FULL : 0;
            s.Send(reply);
        }

        void OnSellItem(Session s, SellItemRequest req)
        {
            Player p = s.account.player;
            // A decoration is sold by its kind (the client sends its config id).
            bool decorate = req.pos >= 4000000 && req.pos < 4500000;
            Item item = decorate ? p.items.FirstOrDefault(i => i.cfgindex == (uint)req.pos && i.bagpos >= 0) : BagItem(p, req.pos);
            if (item == null)
            {
                s.Send(new SellItemReply { result = ItemResult.FAILED, pos = req.pos });
                return;
            }
            uint coin = Rules.SellCoin(item);
            p.items.Remove(item);
            p.coin += coin;
            for (int i = 0; decorate && i < p.decorate.Count; i++)
                if (p.decorate[i] == item.cfgindex)
                    p.decorate[i] = 0;
            s.Send(new SellItemReply { pos = req.pos, coin = coin });
        }

        // ---- equipment ----

        static Gladiatus FindGlad(Player p, ulong guid)
        {
            return p.gladiatus.FirstOrDefault(g => g.guid == guid);
        }

        static void PadEquipments(Gladiatus g)
        {
            while (g.equipments.Count < 5)
                g.equipments.Add(0);
        }

        /// <summary>A fighter of the glory arena's team can't change his equipment while it is closed.</summary>
        static bool InGloryArena(Gladiatus g)
        {
            return g.state == Gladiatus.State.BATTLE && g.battle_type == (uint)ArenaType.ARENA_TYPE_AREA_OF_DAY;
        }

        void OnEquip(Session s, EquipRequest req)
        {
            Player p = s.account.player;
            Gladiatus g = FindGlad(p, req.guid);
            Item item = BagItem(p, req.bagpos);
            int part = item == null ? -1 : Rules.EquipPart(item.cfgindex);
            EquipReply reply = new EquipReply { guid = req.guid, bagpos = req.bagpos };
            if (g == null || part < 0)
                reply.result = ItemResult.FAILED;
            else if (InGloryArena(g))
                reply.result = ItemResult.GLORY_ARENA_CLOSED;
            if (reply.result != 0)
            {
                s.Send(reply);
                return;
            }
            PadEquipments(g);
            Item old = p.items.FirstOrDefault(i => g.equipments[part] != 0 && i.guid == g.equipments[part]);
            if (old != null)
            {
                old.bagpos = req.bagpos;
                ItemRules.ApplyProps(g, old, -1);
            }
            item.bagpos = -(part + 1);
            g.equipments[part] = item.guid;
            ItemRules.ApplyProps(g, item, 1);
            reply.changes.AddRange(ItemRules.Props(g, old, item));
            s.Send(reply);
        }

        void OnUnequip(Session s, UnequipRequest req)
        {
            Player p = s.account.player;
            Gladiatus g = FindGlad(p, req.guid);
            int part = (int)req.equip_pos;
            UnequipReply reply = new UnequipReply { guid = req.guid, equip_pos = req.equip_pos };
            Item item = null;
            if (g != null && part >= 0 && part < g.equipments.Count && g.equipments[part] != 0)
                item = p.items.FirstOrDefault(i => i.guid == g.equipments[part]);
            int pos = ItemRules.FreePos(p);
            if (item == null)
                reply.result = ItemResult.FAILED;
            else if (InGloryArena(g))
                reply.result = ItemResult.GLORY_ARENA_CLOSED;
            else if (pos < 0)
                reply.result = ItemResult.BAG_FULL;
            if (reply.result != 0)
            {
                s.Send(reply);
                return;
            }
            item.bagpos = pos;
            g.equipments[part] = 0;
            ItemRules.ApplyProps(g, item, -1);
            reply.bagpos = pos;
            reply.changes.AddRange(ItemRules.Props(g, item, null));
            s.Send(reply);
        }

        // ---- crafting ----

        /// <summary>The table kept under a key (an account's end times of one kind of timer, a boss's damage by account), made on first use.</summary>
        static Dictionary<K, V> Table<O, K, V>(Dictionary<O, Dictionary<K, V>> tables, O owner)
        {
            Dictionary<K, V> m;
            if (!tables.TryGetValue(owner, out m))
                tables[owner] = m = new Dictionary<K, V>();
            return m;
        }

        Dictionary<ulong, DateTime> Makings(Account a)
        {
            return Table(makingEnds, a);
        }

        /// <summary>Seconds until the fighter's piece is done; what the character was sent with when this server didn't start it.</summary>
        uint MakingLeft(Account a, Gladiatus g)
        {
            DateTime end;
            if (Makings(a).TryGetValue(g.guid, out end))
                return SecondsUntil(end);
            return (uint)(g.train_time_or_target & 0xffffffffUL);
        }

        void OnMaking(Session s, MakingRequest req)
        {
            Player p = s.account.player;
            Gladiatus g = FindGlad(p, req.guid);
            XElement c = Rules.Creative((uint)req.cfgidx);
            MakingReply reply = new MakingReply { guid = req.guid, cfgidx = req.cfgidx };
            if (g == null || c == null || g.type != Gladiatus.Type.IRONWORKER || g.state != Gladiatus.State.REST)
            {
                reply.result = ItemResult.FAILED;
                s.Send(reply);
                return;
            }
            XElement costs = c.Element("costs");
            uint money = (uint)costs.Attribute("money"), type = (uint)costs.Attribute("money_type");
            List<Item> taken = new List<Item>();
            bool materials = costs.Elements("depletion").All(d => ItemRules.Count(p, (uint)d.Attribute("item")) >= (uint)d.Attribute("count"));
            reply.result = !materials ? ItemResult.FAILED : ItemRules.Pay(p, type, money);
            if (reply.result != 0)
            {
                s.Send(reply);
                return;
            }
            foreach (XElement d in costs.Elements("depletion"))
                reply.items.AddRange(ItemRules.Take(p, (uint)d.Attribute("item"), (uint)d.Attribute("count")));
            reply.coin = money;
            reply.isdiamonds = type != 0;
            reply.time = MAKING_TIME;
            g.state = Gladiatus.State.MAKING;
            g.train_time_or_target = ((ulong)(uint)req.cfgidx << 32) | MAKING_TIME;
            Makings(s.account)[g.guid] = DateTime.Now.AddSeconds(MAKING_TIME);
            s.Send(reply);
        }

        void OnMakingFinish(Session s, MakingFinishRequest req)
        {
            Player p = s.account.player;
            Gladiatus g = FindGlad(p, req.guid);
            MakingFinishReply reply = new MakingFinishReply { guid = req.guid };
            if (g == null || g.state != Gladiatus.State.MAKING)
            {
                reply.result = ItemResult.FAILED;
                s.Send(reply);
                return;
            }
            uint type = Rules.SpeedupType;
            reply.coin = Rules.SpeedupCost(MakingLeft(s.account, g));
            reply.isdiamonds = type != 0;
            reply.result = ItemRules.Pay(p, type, reply.coin);
            if (reply.result == 0)
            {
                Makings(s.account)[g.guid] = DateTime.Now;
                g.train_time_or_target &= 0xffffffff00000000UL;
            }
            s.Send(reply);
        }

        void OnMakingCancel(Session s, MakingCancelRequest req)
        {
            Gladiatus g = FindGlad(s.account.player, req.guid);
            if (g == null || g.state != Gladiatus.State.MAKING)
            {
                s.Send(new MakingCancelReply { result = ItemResult.FAILED, guid = req.guid });
                return;
            }
            g.state = Gladiatus.State.REST;
            g.train_time_or_target = 0;
            Makings(s.account).Remove(g.guid);
            s.Send(new MakingCancelReply { guid = req.guid });
        }

        void OnMakingResult(Session s, MakingResultRequest req)
        {
            Player p = s.account.player;
            Gladiatus g = FindGlad(p, req.guid);
            if (g == null || g.state != Gladiatus.State.MAKING || MakingLeft(s.account, g) > 0)
            {
                s.Send(new MakingResultReply { result = ItemResult.FAILED, guid = req.guid });
                return;
            }
            uint cfgidx = (uint)(g.train_time_or_target >> 32);
            int prof = Rules.CreativeType(cfgidx);
            while (g.making_property.Count <= prof)
                g.making_property.Add(0);
            g.making_property[prof]++;
            g.state = Gladiatus.State.REST;
            g.train_time_or_target = 0;
            Makings(s.account).Remove(g.guid);
            MakingResultReply reply = new MakingResultReply { guid = req.guid, proficiency = prof + 1, exp = MAKING_EXP };
            Rules.AddExp(p, MAKING_EXP);
            Reward made = new Reward();
            made.items.Add(Rules.NewEquipment(cfgidx));
            bool full;
            Give(s.account, made, out full);
            // A piece that finds no room is shown without entering the bag (guid 0).
            reply.equipment = full ? Rules.NewEquipment(cfgidx) : made.items[0];
            reply.result = full ? ItemResult.BAG_FULL : 0;
            s.Send(reply);
        }

        // ---- mining ----

        Dictionary<uint, DateTime> Minings(Account a)
        {
            return Table(miningEnds, a);
        }

        uint MiningLeft(Account a, Mining m)
        {
            DateTime end;
            if (Minings(a).TryGetValue(m.point, out end))
                return SecondsUntil(end);
            return m.left_time;
        }

        void OnMining(Session s, MiningRequest req)
        {
            Player p = s.account.player;
            XElement point = Rules.MineralPoint(req.point);
            MiningReply reply = new MiningReply { point = req.point, type = req.type };
            XElement time = point == null ? null : point.Descendants("time").FirstOrDefault(t => (int)t.Attribute("type") == (int)req.type);
            if (time == null || p.level < (uint)point.Attribute("need_level") || p.minings.Any(m => m.point == req.point)
                || p.slave < (uint)time.Attribute("slave_need"))
            {
                reply.result = ItemResult.FAILED;
                s.Send(reply);
                return;
            }
            uint money = (uint)time.Attribute("money_need"), type = (uint)time.Attribute("money_type");
            reply.result = ItemRules.Pay(p, type, money);
            if (reply.result != 0)
            {
                s.Send(reply);
                return;
            }
            reply.slave = (uint)time.Attribute("slave_need");
            p.slave -= reply.slave;
            reply.coin = money;
            reply.isdiamonds = type != 0;
            reply.time = ItemRules.MiningHours[(int)req.type] * 3600;
            p.minings.Add(new Mining { point = req.point, type = req.type, left_time = reply.time });
            Minings(s.account)[req.point] = DateTime.Now.AddSeconds(reply.time);
            s.Send(reply);
        }

        /// <summary>
        /// Speeding up pays for the time left and collects at once; collecting needs the time to
        /// be over. Both answer with MiningFinishReply, the ore and the miners as the reward.
        /// </summary>
        void MiningDone(Session s, uint pointId, bool speedup)
        {
            Player p = s.account.player;
            Mining m = p.minings.FirstOrDefault(i => i.point == pointId);
            MiningFinishReply reply = new MiningFinishReply { point = pointId };
            uint left = m == null ? 0 : MiningLeft(s.account, m);
            if (m == null || (!speedup && left > 0))
            {
                reply.result = ItemResult.FAILED;
                s.Send(reply);
                return;
            }
            reply.type = m.type;
            if (speedup)
            {
                uint type = Rules.SpeedupType;
                reply.coin = Rules.SpeedupCost(left);
                reply.isdiamonds = type != 0;
                reply.result = ItemRules.Pay(p, type, reply.coin);
                if (reply.result != 0)
                {
                    s.Send(reply);
                    return;
                }
            }
            XElement point = Rules.MineralPoint(pointId);
            XElement time = point.Descendants("time").First(t => (int)t.Attribute("type") == (int)m.type);
            Reward reward = new Reward { slave = (uint)time.Attribute("slave_need") };
            reward.items.AddRange(Rules.Ore(point, ItemRules.MiningHours[(int)m.type]));
            p.minings.Remove(m);
            Minings(s.account).Remove(pointId);
            bool full;
            reply.reward = Give(s.account, reward, out full);
            if (full)
                reply.result = ItemResult.BAG_FULL;
            s.Send(reply);
        }

        // ---- shop ----

        int PromotionBought(Account a)
        {
            int n;
            return promotionBought.TryGetValue(a, out n) ? n : 0;
        }

        void OnShop(Session s, ShopRequest req)
        {
            ShopReply reply = new ShopReply();
            reply.goods.AddRange(shopGoods);
            int bought = PromotionBought(s.account);
            reply.promotion = new ShopReply.Promotion
            {
                item = PROMOTION_GOODS, money = PROMOTION_PRICE, type = ShopReply.Promotion.Type.PROMOTION_LIMIT_COUNT,
                curr_count = (uint)bought, max_count = PROMOTION_MAX, left_time = 120, enabled = bought < PROMOTION_MAX, info = "限购",
            };
            s.Send(reply);
        }

        /// <summary>What count of the goods gives: coins, miners, diamonds or items.</summary>
        static Reward GoodsReward(ShopReply.Goods g, int count)
        {
            uint n = (uint)(g.item_count * count);
            Reward r = new Reward();
            if (g.item == (int)Item.ITEM_TYPE.ITEM_TYPE_COIN)
                r.coin = n;
            else if (g.item == (int)Item.ITEM_TYPE.ITEM_TYPE_SLAVE)
                r.slave = n;
            else if (g.item == (int)Item.ITEM_TYPE.ITEM_TYPE_DIAMOND)
                r.diamonds = n;
            else
                r.items.Add(new Item { cfgindex = (uint)g.item, count = n });
            return r;
        }

        void OnShopItem(Session s, ShopItemRequest req)
        {
            Player p = s.account.player;
            ShopReply.Goods g = req.id >= 0 && req.id < shopGoods.Length ? shopGoods[req.id] : null;
            ShopItemReply reply = new ShopItemReply();
            if (g == null || g.money_type > 1 || req.count < 1)
            {
                reply.result = ItemResult.FAILED;
                s.Send(reply);
                return;
            }
            uint cost = (uint)(g.money * req.count);
            reply.result = (uint)ItemRules.Pay(p, (uint)g.money_type, cost);
            if (reply.result == 0)
            {
                reply.money = cost;
                reply.money_type = (uint)g.money_type;
                bool full;
                reply.reward = Give(s.account, GoodsReward(g, req.count), out full);
                reply.result = full ? (uint)ItemResult.BAG_FULL : 0;
            }
            s.Send(reply);
        }

        void OnPromotion(Session s, PromotionRequest req)
        {
            Player p = s.account.player;
            ShopReply.Goods g = shopGoods[PROMOTION_GOODS - 1];
            int bought = PromotionBought(s.account);
            PromotionReply reply = new PromotionReply { curr_count = bought, enabled = bought < PROMOTION_MAX };
            if (req.count < 1 || bought + req.count > PROMOTION_MAX)
            {
                reply.result = ItemResult.PROMOTION_OVER;
                s.Send(reply);
                return;
            }
            int cost = PROMOTION_PRICE * req.count;
            reply.result = ItemRules.Pay(p, (uint)g.money_type, (uint)cost);
            if (reply.result == 0)
            {
                promotionBought[s.account] = bought += req.count;
                reply.money = cost;
                reply.money_type = g.money_type;
                reply.curr_count = bought;
                reply.enabled = bought < PROMOTION_MAX;
                bool full;
                reply.reward = Give(s.account, GoodsReward(g, req.count), out full);
                reply.result = full ? ItemResult.BAG_FULL : 0;
            }
            s.Send(reply);
        }

        void OnOrder(Session s, OrderRequest req)
        {
            ShopReply.Goods g = req.id >= 0 && req.id < shopGoods.Length ? shopGoods[req.id] : null;
            OrderReply reply = new OrderReply { id = req.id, count = req.count, orderId = req.orderId ?? string.Empty };
            if (g == null)
                reply.result = ItemResult.ORDER_NO_GOODS;
            else if (g.money_type != 2)
                reply.result = ItemResult.ORDER_NO_PAYMENT;
            else if (orders.Values.Any(o => o.orderId == req.orderId))
                reply.result = ItemResult.ORDER_EXISTS;
            if (reply.result == 0)
            {
                reply.sysOrderId = accounts.NewGuid();
                // The price in cents of the currency; the diamonds the order brings.
                reply.money = (uint)(g.money * req.count * 100);
                reply.diamonds = (uint)(g.item_count * req.count);
                orders[reply.sysOrderId] = new Order { account = s.account, orderId = req.orderId, id = req.id, count = req.count };
            }
            s.Send(reply);
        }

        /// <summary>Marks an order paid, as a billing confirmation would; billing here never does so by itself.</summary>
        public void SetPaid(string orderId)
        {
            lock (this)
                foreach (Order o in orders.Values)
                    if (o.orderId == orderId)
                        o.paid = true;
        }

        void OnCharge(Session s, ChargeRequest req)
        {
            Order o;
            ChargeReply reply = new ChargeReply { sysOrederId = req.sysOrderId, orderId = req.orderId };
            lock (this)
            {
                if (!orders.TryGetValue(req.sysOrderId, out o) || o.account != s.account || o.orderId != req.orderId)
                    reply.result = ItemResult.ORDER_NOT_FOUND;
                else if (o.charged)
                    reply.result = ItemResult.ORDER_CHARGED;
                else if (!o.paid)
                    reply.result = ItemResult.ORDER_UNPAID;
                else
                    o.charged = true;
            }
            if (reply.result != 0)
            {
                s.Send(reply);
                return;
            }
            s.Send(new ShopItemReply { reward = Give(s.account, GoodsReward(shopGoods[o.id], o.count)) });
        }

        void OnOrderCancel(Session s, OrderCancelRequest req)
        {
            Order o;
            OrderCancelReply reply = new OrderCancelReply { sysOrderId = req.sysOrderId, orderId = req.orderId };
            if (!orders.TryGetValue(req.sysOrderId, out o) || o.account != s.account || o.charged)
                reply.result = ItemResult.ORDER_NOT_FOUND;
            else
                orders.Remove(req.sysOrderId);
            s.Send(reply);
        }

        // ---- exchange code ----

        void OnExchangeCode(Session s, ExchangeCodeRequest req)
        {
            string key = s.account.name + "\n" + req.code;
            ExchangeCodeReply reply = new ExchangeCodeReply();
            if (req.code == CODE_OLD)
                reply.result = ItemResult.CODE_EXPIRED;
            else if (req.code != CODE_GIFT || codesUsed.Contains(key))
                reply.result = ItemResult.CODE_INVALID;
            if (reply.result != 0)
            {
                s.Send(reply);
                return;
            }
            codesUsed.Add(key);
            Reward r = new Reward { coin = 1000 };
            r.items.Add(new Item { cfgindex = 3000001, count = 1 });
            bool full;
            reply.reward = Give(s.account, r, out full);
            reply.result = full ? ItemResult.BAG_FULL : 0;
            s.Send(reply);
        }

        // ---- decoration ----

        void OnDecorate(Session s, DecorateRequest req)
        {
            Player p = s.account.player;
            DecorateReply reply = new DecorateReply();
            Reward bought = new Reward();
            uint coin = 0, diamonds = 0;
            foreach (DecorateItem d in req.items)
            {
                XElement e = d.item == 0 ? null : Rules.ItemOf((uint)d.item);
                if ((int)d.type < 0 || (int)d.type >= 5 || (d.item != 0 && (e == null || (string)e.Attribute("type") != "decorate")))
                {
                    reply.result = ItemResult.FAILED;
                    s.Send(reply);
                    return;
                }
                if (e == null || ItemRules.Count(p, (uint)d.item) > 0)
                    continue;
                if ((uint)e.Attribute("money_type") != 0)
                    diamonds += (uint)e.Attribute("money_buy");
                else
                    coin += (uint)e.Attribute("money_buy");
                bought.items.Add(new Item { cfgindex = (uint)d.item, count = 1 });
            }
            reply.result = p.coin < coin ? ItemResult.COIN_NOT_ENOUGH : p.diamonds < diamonds ? ItemResult.DIAMONDS_NOT_ENOUGH : 0;
            if (reply.result != 0)
            {
                s.Send(reply);
                return;
            }
            bool full;
            Give(s.account, bought, out full);
            if (full)
            {
                // Nothing is bought when the pieces can't all be kept.
                foreach (Item i in bought.items)
                    p.items.RemoveAll(x => x.guid == i.guid && x.bagpos == i.bagpos && x.count == i.count);
                reply.result = ItemResult.BAG_FULL;
                s.Send(reply);
                return;
            }
            p.coin -= coin;
            p.diamonds -= diamonds;
            reply.coin = coin;
            reply.diamonds = diamonds;
            reply.gainitems.AddRange(bought.items);
            foreach (DecorateItem d in req.items)
            {
                p.decorate[(int)d.type] = (uint)d.item;
                reply.items.Add(d);
            }
            s.Send(reply);
        }

        // ---- game master ----

        /// <summary>"addequip N" adds the first piece of equipment whose id is N or above.</summary>
        void OnGameMasterCommand(Session s, GameMasterCommand req)
        {
            string[] words = (req.name ?? string.Empty).Split(' ');
            uint id;
            if (words.Length != 2 || words[0] != "addequip" || !uint.TryParse(words[1], out id))
                return;
            uint cfg = Rules.FirstEquipment(id);
            Reward r = new Reward();
            if (cfg != 0)
                r.items.Add(Rules.NewEquipment(cfg));
            Give(s.account, r);
            if (r.items.Count > 0)
                s.Send(new GameMasterCommandAddEquipItemReply { equipment = r.items[0] });
        }
    }

    /// <summary>Results of the items answers, as the client's replies name them.</summary>
    public static class ItemResult
    {
        public const int FAILED = 1, COIN_NOT_ENOUGH = 50, PROMOTION_OVER = 54, BAG_FULL = 57, DIAMONDS_NOT_ENOUGH = 59,
            GLORY_ARENA_CLOSED = 141, CODE_INVALID = 150, CODE_EXPIRED = 151,
            ORDER_NO_GOODS = 201, ORDER_NOT_FOUND = 203, ORDER_UNPAID = 204, ORDER_CHARGED = 206, ORDER_NO_PAYMENT = 208, ORDER_EXISTS = 209;
    }

    /// <summary>The game data the items answers read (item, creatives, mineral_point, levelup, prop_value, system).</summary>
    public class ItemRules
    {
        static readonly Dictionary<GameData, ItemRules> loaded = new Dictionary<GameData, ItemRules>();
        public static readonly uint[] MiningHours = { 2, 4, 6, 8, 12 };
        static readonly string[] parts = { "body", "head", "arm", "leg", "weapon" };

        readonly Dictionary<uint, XElement> items;
        readonly Dictionary<uint, XElement> creatives;
        readonly List<XElement> points;
        readonly List<uint> levelExp;
        readonly Dictionary<GladiatusPropertyType, float> sellValue = new Dictionary<GladiatusPropertyType, float>();
        readonly Dictionary<string, string> system;

        public static ItemRules Of(GameData data)
        {
            lock (loaded)
            {
                ItemRules r;
                if (!loaded.TryGetValue(data, out r))
                    loaded[data] = r = new ItemRules(data);
                return r;
            }
        }

        ItemRules(GameData data)
        {
            Func<string, XDocument> load = name => XDocument.Load(System.IO.Path.Combine(data.configDir, name + ".xml"));
            items = load("item").Root.Elements("item").ToDictionary(e => (uint)e.Attribute("id"));
            creatives = load("creatives").Root.Elements("creative").ToDictionary(e => (uint)e.Attribute("id"));
            points = load("mineral_point").Root.Elements("mineral_point").ToList();
            levelExp = load("levelup").Root.Elements("level").Select(e => (uint)e.Attribute("exp_need")).ToList();
            foreach (XElement e in load("prop_value").Root.Elements("prop"))
                sellValue[PropType((string)e.Attribute("name"))] = (float)e.Attribute("sell");
            system = data.system;
        }

        /// <summary>The property a data name stands for, as CreativeManager.GetPropertyType reads it.</summary>
        public static GladiatusPropertyType PropType(string name)
        {
            switch (name)
            {
                case "speed": return GladiatusPropertyType.SPEED;
                case "attack": return GladiatusPropertyType.ATTACK;
                case "defence": return GladiatusPropertyType.DEFENCE;
                case "dodge": return GladiatusPropertyType.DODGE;
                case "hit": return GladiatusPropertyType.HIT;
                case "block": return GladiatusPropertyType.BLOCK;
                case "block_rate": return GladiatusPropertyType.BLOCK_RATE;
                case "parry": return GladiatusPropertyType.PARRY;
                case "parry_rate": return GladiatusPropertyType.PARRY_RATE;
                case "crit": return GladiatusPropertyType.CRIT;
                case "crit_rate": return GladiatusPropertyType.CRIT_RATE;
                case "part_hp":
                case "body_armor": return GladiatusPropertyType.PART_ARMOR_HP_0;
                case "head_armor": return GladiatusPropertyType.PART_ARMOR_HP_1;
                case "arm_armor": return GladiatusPropertyType.PART_ARMOR_HP_2;
                case "leg_armor": return GladiatusPropertyType.PART_ARMOR_HP_3;
                default: return GladiatusPropertyType.INVALID;
            }
        }

        public XElement ItemOf(uint id)
        {
            XElement e;
            return items.TryGetValue(id, out e) ? e : null;
        }

        public uint Stacks(uint id)
        {
            XElement e = ItemOf(id);
            uint stacks = e == null || e.Attribute("stacks") == null ? 1 : (uint)e.Attribute("stacks");
            return stacks == 0 ? 1 : stacks;
        }

        /// <summary>The equipment part (Gladiatus.EquipmentType) of a piece, or -1.</summary>
        public int EquipPart(uint id)
        {
            XElement e = ItemOf(id);
            XElement equip = e == null ? null : e.Element("equip");
            return equip == null ? -1 : Array.IndexOf(parts, (string)equip.Attribute("part"));
        }

        /// <summary>First bag position without an item, or -1 when the bag is full.</summary>
        public static int FreePos(Player p)
        {
            for (int pos = 0; pos < p.bagcount; pos++)
                if (p.items.All(i => i.bagpos != pos))
                    return pos;
            return -1;
        }

        public static uint Count(Player p, uint cfgindex)
        {
            return (uint)p.items.Where(i => i.cfgindex == cfgindex && i.bagpos >= 0).Sum(i => (long)i.count);
        }

        /// <summary>Takes count of a kind from its stacks; the entries say what left each stack, as ConsumeItems reads them.</summary>
        public static List<Item> Take(Player p, uint cfgindex, uint count)
        {
            List<Item> taken = new List<Item>();
            foreach (Item stack in p.items.Where(i => i.cfgindex == cfgindex && i.bagpos >= 0).OrderBy(i => i.bagpos).ToList())
            {
                if (count == 0)
                    break;
                uint n = Math.Min(count, stack.count);
                taken.Add(new Item { guid = stack.guid, bagpos = stack.bagpos, cfgindex = cfgindex, count = n });
                stack.count -= n;
                count -= n;
                if (stack.count == 0)
                    p.items.Remove(stack);
            }
            return taken;
        }

        /// <summary>Takes the money (type 0 coins, else diamonds); 0, or the result of too little.</summary>
        public static int Pay(Player p, uint type, uint money)
        {
            if (type == 0)
            {
                if (p.coin < money)
                    return ItemResult.COIN_NOT_ENOUGH;
                p.coin -= money;
            }
            else
            {
                if (p.diamonds < money)
                    return ItemResult.DIAMONDS_NOT_ENOUGH;
                p.diamonds -= money;
            }
            return 0;
        }

        /// <summary>Adds exp and levels up as BagManager.AddExp does (the level held at the table's last).</summary>
        public void AddExp(Player p, uint exp)
        {
            uint max = (uint)levelExp.Count;
            if (p.level < 1 || p.level >= max)
                return;
            p.exp += exp;
            while (levelExp[(int)p.level - 1] > 0 && p.exp >= levelExp[(int)p.level - 1])
            {
                p.exp -= levelExp[(int)p.level - 1];
                p.level = Math.Min(p.level + 1, max);
            }
        }

        /// <summary>What a box gives when it is used; null for an item that can't be used.</summary>
        public static Reward UseReward(uint cfgindex)
        {
            if (cfgindex / 1000000 != 3)
                return null;
            Reward r = new Reward();
            if (cfgindex == 3000001)
            {
                r.coin = 1000;
                r.diamonds = 10;
                r.items.Add(new Item { cfgindex = 2000000, count = 5 });
            }
            else
            {
                r.coin = 100;
                r.items.Add(new Item { cfgindex = 1000001, count = 2 });
            }
            return r;
        }

        public uint SellCoin(Item item)
        {
            if (item.cfgindex >= 1000000)
            {
                XElement e = ItemOf(item.cfgindex);
                return (e == null || e.Attribute("coin") == null ? 0 : (uint)e.Attribute("coin")) * item.count;
            }
            // Equipment sells for its properties, as the client's Equipment.sellcoin reckons it.
            float coin = 0;
            foreach (Item.EquipProp ep in item.extend)
            {
                float v;
                coin += (sellValue.TryGetValue(ep.type, out v) ? v : 0) * ep.value;
            }
            return (uint)coin;
        }

        /// <summary>A new piece with full wear and its properties at the top of their ranges.</summary>
        public Item NewEquipment(uint cfgidx)
        {
            XElement e = ItemOf(cfgidx);
            uint wear = uint.Parse(((string)e.Element("equip").Attribute("wear")).Split(',')[1], CultureInfo.InvariantCulture);
            Item item = new Item { cfgindex = cfgidx, count = 1, wear = wear, max_wear = wear };
            foreach (XElement prop in e.Descendants("prop"))
                item.extend.Add(new Item.EquipProp
                {
                    type = PropType((string)prop.Attribute("name")),
                    value = uint.Parse(((string)prop.Attribute("value")).Split(',')[1], CultureInfo.InvariantCulture),
                });
            return item;
        }

        public uint FirstEquipment(uint from)
        {
            return items.Keys.Where(id => id >= from && EquipPart(id) >= 0).DefaultIfEmpty(0u).Min();
        }

        public XElement Creative(uint id)
        {
            XElement e;
            return creatives.TryGetValue(id, out e) ? e : null;
        }

        /// <summary>The proficiency a blueprint trains, as CreativeItem.type reckons it.</summary>
        public int CreativeType(uint id)
        {
            int type = EquipPart(id);
            return type == 4 ? (int)(type + id / 1000 - 1) : type;
        }

        /// <summary>The mine of a 1-based point.</summary>
        public XElement MineralPoint(uint point)
        {
            return points.FirstOrDefault(e => (uint)e.Attribute("id") == point);
        }

        /// <summary>The ore of hours of mining: the point's count an hour, shared by the produces' rates.</summary>
        public List<Item> Ore(XElement point, uint hours)
        {
            uint total = (uint)point.Attribute("produce_count_per_hour") * hours;
            List<XElement> produces = point.Descendants("produce").ToList();
            float rates = produces.Sum(e => (float)e.Attribute("rate"));
            List<Item> ore = new List<Item>();
            foreach (XElement e in produces)
            {
                uint n = (uint)Math.Round(total * (float)e.Attribute("rate") / rates);
                if (n > 0)
                    ore.Add(new Item { cfgindex = (uint)e.Attribute("item"), count = n });
            }
            return ore;
        }

        uint Setting(string name)
        {
            return uint.Parse(system[name], CultureInfo.InvariantCulture);
        }

        public uint SpeedupType { get { return Setting("speedup_cost_type"); } }

        /// <summary>The price of finishing now, as PlayerManager.GetSpeedupCost reckons it.</summary>
        public uint SpeedupCost(uint seconds)
        {
            uint baseTime = Setting("speedup_cost_base_time"), deltaTime = Setting("speedup_cost_plus_time");
            if (seconds <= baseTime)
                return Setting("speedup_cost_base");
            return Setting("speedup_cost_base") + (seconds - baseTime + deltaTime - 1) / deltaTime * Setting("speedup_cost_plus");
        }

        /// <summary>Adds (sign 1) or takes off (sign -1) a piece's properties on the fighter.</summary>
        public static void ApplyProps(Gladiatus g, Item item, int sign)
        {
            foreach (Item.EquipProp ep in item.extend)
            {
                int slot = (int)ep.type - (int)GladiatusPropertyType.PART_ARMOR_HP_0;
                if (slot >= 0 && slot < g.parts.Count)
                    g.parts[slot].armor_hp = (uint)Math.Max(0, g.parts[slot].armor_hp + sign * (long)ep.value);
                else
                    Glad.SetProp(g, ep.type, (uint)Math.Max(0, Glad.GetProp(g, ep.type) + sign * (long)ep.value));
            }
        }

        /// <summary>The fighter's new values of the properties the two pieces touch.</summary>
        public static List<PropertyChange> Props(Gladiatus g, Item a, Item b)
        {
            List<PropertyChange> changes = new List<PropertyChange>();
            foreach (Item item in new[] { a, b })
                if (item != null)
                    foreach (Item.EquipProp ep in item.extend)
                    {
                        if (changes.Any(c => c.type == ep.type))
                            continue;
                        int slot = (int)ep.type - (int)GladiatusPropertyType.PART_ARMOR_HP_0;
                        if (slot >= 0 && slot < 5)
                        {
                            if (slot < g.parts.Count)
                                changes.Add(new PropertyChange { type = ep.type, value = g.parts[slot].armor_hp });
                        }
                        else
                            changes.Add(new PropertyChange { type = ep.type, value = Glad.GetProp(g, ep.type) });
                    }
            return changes;
        }
    }
}
