/*
 * Drives the client's bag, reward, equipment, crafting, shop, exchange-code and mining code
 * against the in-process game servers held by the shared fixture, checking both client state and
 * the server's copy. Each test enters home with its own account, seeding server-side items and
 * fighters through the seed callback, then clicks real UI prefabs or calls the managers directly.
 * The helpers Click, Box, Answer and Sent advance the engine loop between steps, so every server
 * round trip and its follow-up frames have run before an assertion reads the result. Message boxes
 * must be answered in the order the code raises them.
 */
using System;
using System.Linq;
using System.Reflection;
using Beltefen;
using UnityEngine;
using Xunit;
using BItem = Beltefen.Item;
using BMining = Beltefen.Mining;

namespace Game.Tests
{
    /// <summary>
    /// Tests in the "game" collection share one GameFixture instance and xUnit runs them one after
    /// another, so state left on Game or Config by one test is seen by the next.
    /// </summary>
    [Collection("game")]
    public class ItemTests
    {
        readonly GameFixture game;

        public ItemTests(GameFixture game)
        {
            this.game = game;
        }

        #region helpers
        static void Click(Component c)
        {
            Click(c.gameObject);
        }

        /// <summary>
        /// One frame is stepped before the click is delivered, so any panel opened by the previous
        /// step has finished its setup.
        /// </summary>
        static void Click(GameObject go)
        {
            EngineLoop.Step();
            UICamera.Notify(go, "OnClick", null);
        }

        static MessageBox Box()
        {
            // Fails the test if no box appears within a limit of 10; the box is then fetched again
            // rather than captured inside the condition.
            Assert.True(EngineLoop.RunUntil(() => GameFixture.ShownBox() != null, 10), "no message box");
            return GameFixture.ShownBox();
        }

        /// <summary>Answers the box on screen.</summary>
        static void Answer(bool yes)
        {
            GameFixture.Answer(Box(), yes);
        }

        /// <summary>Asserts the box on screen says text, and closes it.</summary>
        static void Shows(string text)
        {
            MessageBox box = Box();
            // Caption and message are joined with a separator, so the expected text may come from
            // either part but not span both.
            Assert.Contains(text, box.mTextCaption.text + "|" + box.mTextMessage.text);
            Answer(true);
        }

        static void Until(Func<bool> done)
        {
            Assert.True(EngineLoop.RunUntil(done, 10), "timed out");
        }

        /// <summary>Sends a request and waits until the server has answered it and the frames after have run.</summary>
        void Sent<T>(Action send)
        {
            // Counts requests of type T already received, because the list holds every request
            // made during the whole shared session.
            int n = game.servers.game.received.Count(r => r is T);
            send();
            Until(() => game.servers.game.received.Count(r => r is T) > n);
            // The condition is never true, so this runs frames for 0.3 to let the client process
            // the answer.
            EngineLoop.RunUntil(() => false, 0.3);
        }

        Player Account(string name, Action<Player> seed = null)
        {
            // The "item_" prefix keeps these account names apart from other test classes in the
            // same session; Server uses the same prefix to find the server-side account.
            return game.EnterHome("item_" + name, seed);
        }

        GameServer.Account Server(string name)
        {
            return game.servers.accounts.Find("item_" + name);
        }

        /// <summary>An item in the character's bag.</summary>
        BItem Stack(Player p, uint cfg, uint count, int pos)
        {
            // Builds the item on the seeded player with a guid taken from the server's account
            // store, so client and server agree on it.
            BItem i = new BItem { guid = game.servers.accounts.NewGuid(), cfgindex = cfg, count = count, bagpos = pos };
            p.items.Add(i);
            return i;
        }

        BItem Piece(Player p, uint cfg, int pos, params uint[] props)
        {
            BItem i = Stack(p, cfg, 1, pos);
            // Wear and max wear both start at 60.
            i.wear = i.max_wear = 60;
            // Props come in pairs (type, value); with an odd count the last value has no partner
            // and is skipped by the k + 1 bound.
            for (int k = 0; k + 1 < props.Length; k += 2)
                i.extend.Add(new BItem.EquipProp { type = (GladiatusPropertyType)props[k], value = props[k + 1] });
            return i;
        }

        Gladiatus Fighter(Player p, string name, Gladiatus.Type type = Gladiatus.Type.WARRIOR, Quality quality = Quality.QUALITY_NORMAL)
        {
            return GameFixture.Fighter(p, game.servers.accounts.NewGuid(), name, type, quality: quality);
        }

        static uint Count(uint cfg)
        {
            return Game.bag.GetItemCount(cfg);
        }
        #endregion

        #region rules
        [Fact]
        public void ProcessRewardAddsEachKind()
        {
            // The seeded stack of 3 at position 0 receives 4 more from the reward, which should
            // give 7 in one stack.
            Account("reward", p => Stack(p, 1000001, 3, 0));
            Reward r = new Reward { coin = 10, diamonds = 2, slave = 1 };
            r.items.Add(new BItem { guid = Game.bag.GetItemByPos(0).guid, bagpos = 0, cfgindex = 1000001, count = 4 });
            r.items.Add(new BItem { guid = 77, bagpos = 1, cfgindex = 1001, count = 1 });
            // This entry has guid 0, and the assertion below expects it not to land in the bag at
            // position 2.
            r.items.Add(new BItem { guid = 0, bagpos = 2, cfgindex = 1000002, count = 5 });
            r.glad.Add(new Gladiatus { guid = 78, name = "new", type = Gladiatus.Type.WARRIOR });
            ulong coin = Game.player.coin, diamonds = Game.player.diamonds;
            uint slaves = Game.player.slave_count;

            Game.bag.ProcessReward(BagManager.REWARD_SOURCE_MAIL, r);

            Assert.Equal(coin + 10, Game.player.coin);
            Assert.Equal(diamonds + 2, Game.player.diamonds);
            Assert.Equal(slaves + 1, Game.player.slave_count);
            Assert.Equal(7u, ((global::Game.Item)Game.bag.GetItemByPos(0)).count);
            Assert.IsType<Equipment>(Game.bag.GetItemByPos(1));
            Assert.Null(Game.bag.GetItemByPos(2));
            Assert.NotNull(Game.player.FindGladiator(78));
        }

        [Fact]
        public void AddExpLevelsUpOverSeveralLevelsAndStopsAtTheTop()
        {
            Account("exp");
            // 99 points are not enough for a level up from level 1, so AddExp returns false.
            Assert.False(Game.bag.AddExp(99));
            Assert.Equal(1u, Game.player.level);

            // The 1 completes the first level on top of the earlier 99, the 400 the second, and 50
            // are left over at level 3.
            Game.bag.AddExp(1 + 400 + 50);

            Assert.Equal(3u, Game.player.level);
            Assert.Equal(50u, Game.player.exp);
            // At the top level, a further 100000 points change neither level nor exp.
            Game.player.level = Game.player.max_level;
            uint exp = Game.player.exp;
            Game.bag.AddExp(100000);
            Assert.Equal(Game.player.max_level, Game.player.level);
            Assert.Equal(exp, Game.player.exp);
        }

        [Fact]
        public void ServerRewardFillsStacksAsTheClientCountsThem()
        {
            Player p = Account("stacks", x => Stack(x, 1000001, 95, 0));
            GameServer.Handlers logic = game.servers.game.logic;
            // With a stack of 95, the 10 new units give 99 at position 0 and 6 at position 1, and
            // the piece goes to position 2; 505 exp reach level 3.
            Reward r = new Reward { exp = 100 + 400 + 5 };
            r.items.Add(new BItem { cfgindex = 1000001, count = 10 });
            r.items.Add(new BItem { cfgindex = 1001, count = 1 });

            // The same reward is given on the server and processed on the client, and the
            // assertions below require both to lay the bag out in the same way.
            logic.Give(Server("stacks"), r);
            Game.bag.ProcessReward(BagManager.REWARD_SOURCE_MAIL, r);

            Assert.Equal(99u, ((global::Game.Item)Game.bag.GetItemByPos(0)).count);
            Assert.Equal(6u, ((global::Game.Item)Game.bag.GetItemByPos(1)).count);
            Assert.IsType<Equipment>(Game.bag.GetItemByPos(2));
            Assert.Equal(new[] { 99u, 6u, 1u }, p.items.OrderBy(i => i.bagpos).Select(i => i.count));
            Assert.Equal((p.level, p.exp), (Game.player.level, Game.player.exp));
            Assert.Equal(3u, p.level);
        }
        #endregion

        #region bag
        [Fact]
        public void BagBrowsesUsesAndSells()
        {
            // Three bag entries are seeded, which the count text below reads as 3 of 200.
            Account("bag", p => { Stack(p, 3000000, 2, 0); Stack(p, 1000001, 5, 1); Piece(p, 1001, 2, (uint)GladiatusPropertyType.ATTACK, 8); });
            bagHandler prefab = GameFixture.Prefab<bagHandler>("Bag");
            // Button i gets group type i - 1, so a type's button is found at its enum value plus
            // one, as the clicks below use.
            for (int i = 0; i < prefab.btnTypes.Length; i++)
            {
                prefab.btnTypes[i].gameObject.AddComponent<bagGroupButton>().type = (BagManager.Type)(i - 1);
                prefab.btnTypes[i].gameObject.AddComponent<UITextureDynamic>();
            }
            bagHandler h = bagHandler.instance;
            EngineLoop.Step();
            itemSlotHandler[] row = h.bagSlots.listRows[0].slots;
            Assert.Equal("物品：3/200", h.bagSlots.textCount.text);

            Click(h.btnTypes[(int)BagManager.Type.BOXITEM + 1]);
            Assert.Equal(3000000u, row[0].data.data.id);
            Assert.Null(row[1].data);
            Click(row[0]);
            ulong coin = Game.player.coin;
            // Using one of the two seeded units at position 0 is expected to pay 100 coins and add
            // 2 to the stack of 5, giving 7.
            Sent<UseItemRequest>(() => Click(h.btnUse));
            Assert.Equal(1u, Count(3000000));
            Assert.Equal(coin + 100, Game.player.coin);
            Assert.Equal(7u, Count(1000001));

            Click(h.btnTypes[0]);
            Assert.Equal(1000001u, row[1].data.data.id);
            Click(row[1]);
            Click(h.btnSell);
            // Selling asks for confirmation; answering yes sends the request, and all 7 units
            // bring 35 coins on both client and server.
            Sent<SellItemRequest>(() => Answer(true));
            Assert.Equal(coin + 100 + 35, Game.player.coin);
            Assert.Equal(0u, Count(1000001));
            Assert.Equal(coin + 100 + 35, Server("bag").player.coin);
            h.gameObject.SetActive(false);
        }
        #endregion

        #region equipment
        [Fact]
        public void EquipAndUnequipChangeTheFighter()
        {
            Gladiatus g = null;
            BItem spear = null;
            Account("equip", p => { g = Fighter(p, "Spear"); spear = Piece(p, 1001, 0, (uint)GladiatusPropertyType.ATTACK, 8); });
            GladiatorData gd = Game.player.FindGladiator(g.guid);

            Sent<EquipRequest>(() => Game.bag.Equip(g.guid, spear.guid));
            Assert.Equal(spear.guid, gd.equipmentItem[(int)Gladiatus.EquipmentType.EQUIPMENT_WEAPON]);
            // The fighter's attack of 30 rises by the piece's +8 attack property.
            Assert.Equal(38, gd.attack);
            Assert.Null(Game.bag.GetItemByPos(0));

            Sent<UnequipRequest>(() => Game.bag.Unequip(g.guid, Gladiatus.EquipmentType.EQUIPMENT_WEAPON));
            Assert.Equal(0ul, gd.equipmentItem[(int)Gladiatus.EquipmentType.EQUIPMENT_WEAPON]);
            Assert.Equal(30, gd.attack);
            // Unequipping puts the piece back at bag position 0 and removes the bonus.
            Assert.Equal(spear.guid, Game.bag.GetItemByPos(0).guid);
        }

        [Fact]
        public void EquipRefusalsKeepTheFighterAsHeWas()
        {
            Gladiatus friend = null, arena = null, full = null;
            BItem spear = null;
            Account("equipno", p =>
            {
                // One bag place only, which the spear fills, so nothing can be unequipped into the
                // bag.
                p.bagcount = 1;
                // A fighter of artifact quality is refused locally: a box is shown and no
                // EquipRequest is sent.
                friend = Fighter(p, "Friend", quality: Quality.QUALITY_ARTIFACT);
                arena = Fighter(p, "Arena");
                // This fighter is set in a battle of the daily arena type; here the request does
                // go out and the server's refusal is what raises the box.
                arena.state = Gladiatus.State.BATTLE;
                arena.battle_type = (uint)Beltefen.ArenaType.ARENA_TYPE_AREA_OF_DAY;
                full = Fighter(p, "Full");
                spear = Piece(p, 1001, 0, (uint)GladiatusPropertyType.ATTACK, 8);
                // The sword is given position -5 and set as Full's weapon, so the one bag place
                // stays held by the spear.
                BItem sword = Piece(p, 2001, -5);
                full.equipments[(int)Gladiatus.EquipmentType.EQUIPMENT_WEAPON] = sword.guid;
            });
            int sent = game.servers.game.received.Count(r => r is EquipRequest);
            Game.bag.Equip(friend.guid, spear.guid);
            Shows("好友角斗士不用更换装备");
            Assert.Equal(sent, game.servers.game.received.Count(r => r is EquipRequest));

            Sent<EquipRequest>(() => Game.bag.Equip(arena.guid, spear.guid));
            Shows("荣耀竞技场关闭中");
            Assert.Equal(spear.guid, Game.bag.GetItemByPos(0).guid);

            // The server refuses the unequip, and the weapon stays on the fighter.
            Sent<UnequipRequest>(() => Game.bag.Unequip(full.guid, Gladiatus.EquipmentType.EQUIPMENT_WEAPON));
            Assert.NotEqual(0ul, Game.player.FindGladiator(full.guid).equipmentItem[(int)Gladiatus.EquipmentType.EQUIPMENT_WEAPON]);
            Assert.Equal(spear.guid, Game.bag.GetItemByPos(0).guid);
        }
        #endregion

        #region crafting
        [Fact]
        public void CraftingMakesSpeedsUpCollectsAndCancels()
        {
            Gladiatus smith = null;
            Account("craft", p =>
            {
                smith = Fighter(p, "Smith", Gladiatus.Type.IRONWORKER);
                Stack(p, 1000003, 4, 0);
                Stack(p, 1000002, 2, 1);
            });
            GameFixture.Prefab<makingResultPanel>("MakingResultPanel");
            GladiatorData gd = Game.player.FindGladiator(smith.guid);
            ulong coin = Game.player.coin, diamonds = Game.player.diamonds;

            // Starting the job costs 200 coins and 2 and 1 units of the two materials.
            Sent<MakingRequest>(() => Game.player.Making(smith.guid, 1001));
            Assert.Equal(Gladiatus.State.MAKING, gd.state);
            Assert.Equal(coin - 200, Game.player.coin);
            Assert.Equal((2u, 1u), (Count(1000003), Count(1000002)));

            // Finish asked on the menu left open until the job is due: the price of 0 s.
            homeOpPanel menu = GladiatorTests.Menu(gd);
            float finish = gd.progress_finish_time;
            // Moves the finish time into the past only while the confirmation box is read, then
            // puts it back so the real finish below is paid in full.
            gd.progress_finish_time = Time.realtimeSinceStartup - 10;
            Click(menu.btnMakingFinish);
            Assert.Equal("5", Box().mTextMoneyValue.text);
            Answer(false);
            gd.progress_finish_time = finish;
            GladiatorTests.CloseMenu(menu);

            // Finishing early costs 30 diamonds.
            Sent<MakingFinishRequest>(() => Game.player.MakingFinish(smith.guid));
            Assert.Equal(diamonds - 30, Game.player.diamonds);
            // Collecting the result brings the smith back to rest, adds the piece to the bag,
            // gives 20 exp and shows the result panel, which is closed again.
            Sent<MakingResultRequest>(() => Game.player.MakingResult(smith.guid));
            Assert.Equal(Gladiatus.State.REST, gd.state);
            Assert.Contains(Game.bag.GetTypeItemList(BagManager.Type.EQUIPMENT), i => i.data.id == 1001);
            Assert.Equal(20u, Game.player.exp);
            Assert.True(makingResultPanel.instance.gameObject.activeSelf);
            makingResultPanel.instance.gameObject.SetActive(false);

            // A second job uses up the remaining 2 and 1 materials; cancelling it returns the
            // smith to rest, on the server as well, and the materials are not given back.
            Sent<MakingRequest>(() => Game.player.Making(smith.guid, 1001));
            Sent<MakingCancelRequest>(() => Game.player.MakingCancel(smith.guid));
            Assert.Equal(Gladiatus.State.REST, gd.state);
            Assert.Equal((0u, 0u), (Count(1000003), Count(1000002)));
            Assert.Equal(Gladiatus.State.REST, Server("craft").player.gladiatus[0].state);
        }
        #endregion

        #region equipment show
        [Fact]
        public void GameMasterCommandAddsAnEquipment()
        {
            Account("gm");
            changeEquipment show = GameFixture.Screen<changeEquipment>();
            UIButton button = new GameObject("gm").AddComponent<UIButton>();
            // The button is wired by hand to the screen's handler, so a click goes through the
            // same path as in the game.
            button.onClick.Add(new EventDelegate(show.OnGameMasterCommandButtonClicked));

            Sent<GameMasterCommand>(() => Click(button));

            Assert.Equal(1001u, Game.bag.GetItemByPos(0).data.id);
            // The client's new item must carry the guid the server gave its own copy.
            Assert.Equal(Server("gm").player.items[0].guid, Game.bag.GetItemByPos(0).guid);
            UnityEngine.Object.Destroy(show.gameObject);
            UnityEngine.Object.Destroy(button.gameObject);
        }
        #endregion

        #region shop
        /// <summary>The shop (002_Game/res/objects/Shop.prefab lists it), shown with its two pages' buttons.</summary>
        static shopHandler OpenShop()
        {
            shopHandler prefab = GameFixture.Prefab<shopHandler>("Shop");
            // The components are added to the page button prefab before the pages are built from
            // it; the wait then holds until both page buttons exist.
            prefab.prefabPageButton.AddComponent<UIButton>();
            prefab.prefabPageButton.AddComponent<UITexture>();
            prefab.prefabPageButton.AddComponent<pageButton>();
            shopHandler h = shopHandler.instance;
            Until(() => h.pageButtonContainer.transform.childCount == 2);
            return h;
        }

        [Fact]
        public void ShopPagesBuysAndPromotes()
        {
            Account("shop");
            shopHandler h = OpenShop();
            Assert.Equal("蓝钻 x60", h.goodsItems[0].textName.text);
            Assert.Equal("铜矿石 x10", h.goodsItems[3].textName.text);
            ulong coin = Game.player.coin;

            Click(h.goodsItems[3].btnBuy);
            // 2 lots at 100 each: the cost text shows 200, and each lot adds 10 units, giving 20.
            h.inputBuyCount.value = "2";
            Assert.Equal("[ffffff]200[-]", h.textBuyCost.text);
            Sent<ShopItemRequest>(() => Click(h.btnBuy));
            Assert.Equal(coin - 200, Game.player.coin);
            Assert.Equal(20u, Count(1000001));

            // The promotion costs 60 more coins, adds 10 more units and updates its bought count.
            Click(h.promotion.btnBuy);
            Sent<PromotionRequest>(() => Click(h.btnBuy));
            Assert.Equal(coin - 260, Game.player.coin);
            Assert.Equal(30u, Count(1000001));
            Assert.Equal("限购5件 已购1件", h.promotion.textState.text);
            h.gameObject.SetActive(false);
        }

        [Fact]
        public void ShopOrderStaysUnpaidUntilBillingConfirmsIt()
        {
            Account("order");
            shopHandler h = OpenShop();
            ulong diamonds = Game.player.diamonds;
            Click(h.goodsItems[0].btnBuy);
            // While Config.payment is off, buying a paid item only shows the login server's
            // payment notice.
            Shows(game.servers.login.paymentNotify);
            Config.payment = true;
            try
            {
                Click(h.goodsItems[0].btnBuy);
                Assert.Equal("￥6", h.textBuyCost.text);
                Click(h.btnBuy);
                // Confirming the order is expected to end in a payment-failed box.
                Answer(true);
                Shows("支付失败");
                // Charging an order the server has not marked paid leaves the diamonds unchanged.
                Sent<ChargeRequest>(() => h.SendChargeRequest());
                Shows("后台确认支付中");
                Assert.Equal(diamonds, Game.player.diamonds);

                OrderRequest order = game.servers.game.received.OfType<OrderRequest>().Last();
                // Marks the last order as paid on the server; the next charge adds 60 diamonds and
                // a further one is refused as already charged.
                game.servers.game.logic.SetPaid(order.orderId);
                Sent<ChargeRequest>(() => h.SendChargeRequest());
                Shows("充值成功");
                Assert.Equal(diamonds + 60, Game.player.diamonds);
                Sent<ChargeRequest>(() => h.SendChargeRequest());
                Shows("该订单已充值");

                Click(h.goodsItems[0].btnBuy);
                Click(h.btnBuy);
                // Declining the purchase cancels the order on the server and leaves no box open.
                Sent<OrderCancelRequest>(() => Answer(false));
                Assert.Null(GameFixture.ShownBox());
            }
            finally
            {
                // Config.payment is static and shared by the whole collection, so it is reset even
                // when an assertion fails.
                Config.payment = false;
                h.gameObject.SetActive(false);
            }
        }
        #endregion

        #region exchange code
        exchangeCodeHandler OpenExchange()
        {
            GameFixture.Prefab<exchangeCodeHandler>("exchangeCodePanel");
            exchangeCodeHandler h = exchangeCodeHandler.instance;
            // One frame lets the panel finish its setup before its input is used.
            EngineLoop.Step();
            return h;
        }

        [Fact]
        public void ExchangeCodeGivesItsReward()
        {
            Account("code");
            exchangeCodeHandler h = OpenExchange();
            ulong coin = Game.player.coin;
            h.inputCode.value = GameServer.Handlers.CODE_GIFT;

            Sent<ExchangeCodeRequest>(() => Click(h.btnOk));

            // The gift code gives 1000 coins and one unit of 3000001, and the input is cleared
            // afterwards.
            Assert.Equal(coin + 1000, Game.player.coin);
            Assert.Equal(1u, Count(3000001));
            Assert.Equal(string.Empty, h.inputCode.value);
            Click(h.btnClose);
        }

        [Fact]
        public void ExchangeCodeRefusalsShowTheirBoxes()
        {
            Account("codes", x => { x.bagcount = 1; Stack(x, 1000001, 1, 0); });
            exchangeCodeHandler h = OpenExchange();
            int sent = game.servers.game.received.Count(r => r is ExchangeCodeRequest);
            h.inputCode.value = string.Empty;
            // An empty code is refused locally: a box is shown and no request is sent.
            Click(h.btnOk);
            Shows("请输入激活码");
            Assert.Equal(sent, game.servers.game.received.Count(r => r is ExchangeCodeRequest));

            h.inputCode.value = "NOSUCHCODE";
            Click(h.btnOk);
            Shows("无效的激活码");
            h.inputCode.value = GameServer.Handlers.CODE_OLD;
            Click(h.btnOk);
            Shows("已过期");
            // After a refused code the input keeps its text.
            Assert.Equal("OLD2025", h.inputCode.value);

            // No bag place is left for the gift box: 57, the coins are given all the same.
            ulong coin = Game.player.coin;
            h.inputCode.value = GameServer.Handlers.CODE_GIFT;
            Sent<ExchangeCodeRequest>(() => Click(h.btnOk));
            Assert.Equal(coin + 1000, Game.player.coin);
            // The bag's one place is taken, so no gift box is added.
            Assert.Equal(0u, Count(3000001));
            Click(h.btnClose);
        }
        #endregion

        #region mining
        mineralPointHandler OpenMine()
        {
            mineralPointHandler prefab = GameFixture.Prefab<mineralPointHandler>("MineralPoint");
            // Each progress row of the prefab gets the mining type equal to its index, so row 0
            // uses the first type.
            for (int i = 0; i < prefab.progress.Length; i++)
                prefab.progress[i].miningType = (MiningType)i;
            mineralPointHandler h = mineralPointHandler.instance;
            return h;
        }

        [Fact]
        public void MiningStartsSpeedsUpAndCollects()
        {
            // Point 2 is seeded as already finished (no time left), while point 1 is free.
            Account("mine", p => { p.slave = 3; p.diamonds = 500; p.minings.Add(new BMining { point = 2, type = MiningType.MINING_2H, left_time = 0 }); p.level = 3; });
            mineralPointHandler h = OpenMine();
            EngineLoop.Step();
            ulong coin = Game.player.coin, diamonds = Game.player.diamonds;

            Click(h.progress[0].btnOperation);
            Answer(true);
            Until(() => Game.player.GetMining(1) != null);
            // Starting at point 1 costs 100 coins and one slave, and sets the client alarm keyed
            // "MM_1".
            Assert.Equal(coin - 100, Game.player.coin);
            Assert.Equal(2u, Game.player.slave_count);
            Assert.StartsWith("铜矿洞", me.dorvavik.NetworkStateCheck.alarms["MM_1"].content);

            // A second click on the running mine speeds it up: 120 diamonds, the slave comes back
            // and 10 units go to the bag.
            Click(h.progress[0].btnOperation);
            Answer(true);
            Until(() => Game.player.GetMining(1) == null);
            Shows("矿石开采");
            Assert.Equal(diamonds - 120, Game.player.diamonds);
            Assert.Equal(3u, Game.player.slave_count);
            Assert.Equal(10u, Count(1000001));

            // The second mine is done already: its button collects.
            Click(h.btnPageRight);
            Assert.Equal("提取", h.progress[0].textOperaiton.text);
            Click(h.progress[0].btnOperation);
            Until(() => Game.player.GetMining(2) == null);
            Shows("矿石开采");
            Assert.Equal(11u, Count(1000005));
            h.gameObject.SetActive(false);
        }

        [Fact]
        public void MiningShowsTheTimeLeftAndRefusesWithoutMoney()
        {
            // Only 50 coins, too few to start a mine, so the click is refused locally without a
            // MiningRequest.
            Account("minetime", p => { p.level = 3; p.slave = 10; p.coin = 50; p.minings.Add(new BMining { point = 2, type = MiningType.MINING_2H, left_time = 7190 }); });
            mineralPointHandler h = OpenMine();
            int sent = game.servers.game.received.Count(r => r is MiningRequest);

            Click(h.progress[0].btnOperation);
            Shows("当前金币不足");
            Click(h.btnPageRight);
            // 7190 seconds left is 1 hour, 59 minutes and 50 seconds, so the text starts with
            // "01:59:".
            Assert.StartsWith("01:59:", h.progress[0].textProgress.text);
            Assert.Equal(sent, game.servers.game.received.Count(r => r is MiningRequest));
            h.gameObject.SetActive(false);
        }
        #endregion
    }
}
