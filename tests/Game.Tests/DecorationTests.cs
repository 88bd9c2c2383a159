/*
 * Tests that drive the game's decoration panel and blacksmith forge by simulated clicks against
 * the in-process servers of the shared GameFixture, checking results on both the client's and the
 * server's copy of the player. Click steps the engine around each notify. Shows waits for a
 * message box, checks its text and answers it. Sends wraps an action and waits until the server's
 * count of one request type grows. Every test logs in under its own account, because the fixture
 * and its servers stay alive across tests, and each test removes the screens it built before it
 * ends.
 */
using System;
using System.Linq;
using Beltefen;
using UnityEngine;
using Xunit;
using BItem = Beltefen.Item;

namespace Game.Tests
{
    /// <summary>
    /// Every test class in this collection gets the one GameFixture, and xUnit runs the tests of a
    /// collection one after another, so they share a single running game.
    /// </summary>
    [Collection("game")]
    public class DecorationTests
    {
        /// <summary>
        /// The fixture's game server records each request it receives, which Sent counts.
        /// </summary>
        readonly GameFixture game;

        public DecorationTests(GameFixture game)
        {
            this.game = game;
        }

        #region helpers
        static void Click(Component c)
        {
            Click(c.gameObject);
        }

        /// <summary>
        /// One frame before the notify lets a just-shown widget set itself up, as Answer does for
        /// boxes; one frame after lets the click's effects land before the caller asserts.
        /// </summary>
        static void Click(GameObject go)
        {
            EngineLoop.Step();
            UICamera.Notify(go, "OnClick", null);
            EngineLoop.Step();
        }

        static MessageBox Box()
        {
            // Fails the test if no box is shown within the limit of 10 given to RunUntil.
            Assert.True(EngineLoop.RunUntil(() => GameFixture.ShownBox() != null, 10), "no message box");
            return GameFixture.ShownBox();
        }

        /// <summary>Asserts the box on screen says text, and answers it.</summary>
        static void Shows(string text, bool yes = true)
        {
            MessageBox box = Box();
            // Caption and message are joined so the expected text may be in either of them.
            Assert.Contains(text, box.mTextCaption.text + "|" + box.mTextMessage.text);
            GameFixture.Answer(box, yes);
            EngineLoop.Step();
        }

        int Sent<T>()
        {
            // The count spans every test run so far on the shared server, so callers compare it
            // with a count taken earlier rather than with zero.
            return game.servers.game.received.Count(r => r is T);
        }

        /// <summary>Runs the action and waits until the server has the request and its reply is handled.</summary>
        void Sends<T>(Action act)
        {
            int n = Sent<T>();
            act();
            // The count is taken before act, so only a request sent by act or its reply handling
            // satisfies the wait.
            Assert.True(EngineLoop.RunUntil(() => Sent<T>() > n, 10), typeof(T).Name + " not sent");
            // The condition is never true, so this just runs the loop for the whole 0.3 to let the
            // server's reply arrive and be handled.
            EngineLoop.RunUntil(() => false, 0.3);
        }

        BItem Stack(Player p, uint cfg, uint count, int pos)
        {
            // The item goes into the server's player before login and takes a fresh guid from the
            // accounts, so it reaches the client with the rest of the bag.
            BItem i = new BItem { guid = game.servers.accounts.NewGuid(), cfgindex = cfg, count = count, bagpos = pos };
            p.items.Add(i);
            return i;
        }
        #endregion

        #region decoration
        static decoratePanelHandler OpenDecorate(homeUiHandler home)
        {
            decoratePanelHandler prefab = GameFixture.Prefab<decoratePanelHandler>("decoratePanel");
            // Saved inactive: the home screen hands it its character panel before it shows.
            prefab.gameObject.SetActive(false);
            // Buttons are typed by index minus one: button 0 gets (DecorateType)(-1), button 2
            // gets (DecorateType)1.
            for (int i = 0; i < prefab.btnGroups.Length; i++)
                prefab.btnGroups[i].type = (DecorateType)(i - 1);
            // The second container button becomes the depot, which the first test clicks to list
            // owned items.
            prefab.btnContainers[1].type = decorateContainerButton.Type.DEPOT;
            // Builds the list item prefab so each listed decorateItem has its widgets.
            GameFixture.Build<decorateItem>(prefab.prefabItem);
            Click(home.btnDecorate);
            return decoratePanelHandler.instance;
        }

        static decorateItem Listed(decoratePanelHandler h, uint id)
        {
            // Single throws if the id is not listed or is listed twice.
            return h.listRoot.GetComponentsInChildren<decorateItem>().Single(i => i.item.id == id);
        }

        homeUiHandler Home(string account, Action<Player> seed = null)
        {
            game.EnterHome(account, seed);
            homeUiHandler home = GameFixture.Screen<homeUiHandler>();
            // One frame after building the screen before handing it to the test.
            EngineLoop.Step();
            return home;
        }

        [Fact]
        public void DecorationsAreBoughtSetAndSoldFromTheDepot()
        {
            // A player who was in once before: each login loads the item data again.
            game.EnterHome("decoration_before");
            homeUiHandler home = Home("decoration_buy");
            Player server = game.servers.accounts.Find("decoration_buy").player;
            decoratePanelHandler h = OpenDecorate(home);
            ulong coin = Game.player.coin, diamonds = Game.player.diamonds;
            Assert.Equal(5, h.listRoot.GetComponentsInChildren<decorateItem>().Length);
            Assert.Equal("500", Listed(h, 4000001).textMoney.text);

            Click(Listed(h, 4000001));
            Click(Listed(h, 4300001));
            Assert.True(Listed(h, 4300001).selected);
            Click(h.btnSave);
            // Shows runs inside Sends, so the request count is taken before the purchase is
            // confirmed.
            Sends<DecorateRequest>(() => Shows("是否购买"));

            // The two picks together cost 500 coins and 20 diamonds.
            Assert.Equal((coin - 500, diamonds - 20), (Game.player.coin, Game.player.diamonds));
            Assert.Equal(new uint[] { 4000001, 0, 0, 4300001, 0 }, Game.player._decorate.ToArray());
            Assert.NotNull(Game.bag.GetDecorateItem(4000001u));
            Assert.Equal("已购买", Listed(h, 4000001).textMoney.text);
            Assert.Equal(new uint[] { 4000001, 0, 0, 4300001, 0 }, server.decorate.ToArray());

            // The depot lists just the two owned pieces; selling one empties its slot on the
            // client and the server, leaving one listed.
            Click(h.btnContainers[1]);
            Assert.Equal(2, h.listRoot.GetComponentsInChildren<decorateItem>().Length);
            Sends<SellItemRequest>(() => Click(Listed(h, 4000001).btnSell));
            Assert.Null(Game.bag.GetDecorateItem(4000001u));
            Assert.Equal(new uint[] { 0, 0, 0, 4300001, 0 }, Game.player._decorate.ToArray());
            Assert.Equal(new uint[] { 0, 0, 0, 4300001, 0 }, server.decorate.ToArray());
            Assert.Single(h.listRoot.GetComponentsInChildren<decorateItem>());

            Click(h.btnBack);
            Assert.False(decoratePanelHandler.IsActiveSelf);
            // Destroys the home screen so the next test's Home builds its own.
            UnityEngine.Object.Destroy(home.gameObject);
        }

        [Fact]
        public void DecorationShortOfMoneyIsRefusedByTheClientOrTheServer()
        {
            // 400 coins is short of the 500 price, so the client refuses before any request is
            // sent.
            homeUiHandler home = Home("decoration_poor", p => { p.coin = 400; p.diamonds = 30; });
            Player server = game.servers.accounts.Find("decoration_poor").player;
            decoratePanelHandler h = OpenDecorate(home);
            int sent = Sent<DecorateRequest>();

            Click(Listed(h, 4000001));
            Click(h.btnSave);
            Shows("金币不足");
            Assert.Equal(sent, Sent<DecorateRequest>());

            // The server has spent the diamonds the client still counts: it answers 59.
            server.diamonds = 10;
            Click(h.btnBack); // drops the unpaid choice
            h = OpenDecorate(home);
            Click(Listed(h, 4300001));
            Click(h.btnSave);
            Sends<DecorateRequest>(() => Shows("是否购买"));
            Shows("蓝钻不足");
            Assert.Equal((400ul, 30ul), (Game.player.coin, Game.player.diamonds));
            // Five zero slots: the refused purchase set nothing.
            Assert.Equal(new uint[5], Game.player._decorate.ToArray());
            Assert.Null(Game.bag.GetDecorateItem(4300001u));

            Click(h.btnBack);
            UnityEngine.Object.Destroy(home.gameObject);
        }
        #endregion

        #region crafting from the blacksmith screen
        Gladiatus Smith(Player p, params uint[] making)
        {
            // An ironworker fighter whose making values come from the caller.
            Gladiatus g = GameFixture.Fighter(p, game.servers.accounts.NewGuid(), "Smith", Gladiatus.Type.IRONWORKER);
            g.making_property.AddRange(making);
            return g;
        }

        internal static blacksmithShopHandler OpenForge(bottomBarHandler bar)
        {
            blacksmithShopHandler prefab = GameFixture.Prefab<blacksmithShopHandler>("BlacksmithShop");
            for (int i = 0; i < prefab.btnCreativeGroup.Length; i++)
                prefab.btnCreativeGroup[i].type = (MakingType)i;
            GameFixture.Build<creativeItemHandler>(prefab.panelCreativeList.itemPrefab);
            prefab.panelCreativeDetail.panelGenProperty.itemPrefab.AddComponent<UILabel>();
            prefab.panelMakingDetail.panelGenProperty.itemPrefab.AddComponent<UILabel>();
            // It opens on the blueprint groups: the list and the details are hidden until chosen.
            foreach (Component panel in new Component[] { prefab.panelCreativeList, prefab.panelCreativeDetail, prefab.panelMakingDetail })
                panel.gameObject.SetActive(false);
            // Its buttons take touches through their colliders.
            prefab.panelCreativeDetail.btnMaking.gameObject.AddComponent<BoxCollider>();
            prefab.panelMakingDetail.panelMakingDetail.btnOperation.gameObject.AddComponent<BoxCollider>();
            Click(bar.btnMaking);
            return blacksmithShopHandler.instance;
        }

        /// <summary>Opens a group of blueprints and clicks one of them.</summary>
        static void Pick(blacksmithShopHandler h, MakingType group, uint id)
        {
            Click(h.btnCreativeGroup[(int)group]);
            Click(h.panelCreativeList.listRoot.GetComponentsInChildren<creativeItemHandler>().Single(i => i.item.id == id));
        }

        [Fact]
        public void ForgeMakesFromTheBlacksmithScreenAndRefusesWhatIsShort()
        {
            // Proficiency enough for the axe (2001, 400 coins) and the two blades (3001, short of ore).
            Gladiatus smith = null;
            game.EnterHome("decoration_forge", p =>
            {
                p.coin = 350;
                Stack(p, 1000003, 2, 0);
                Stack(p, 1000002, 1, 1);
                // With 350 coins the 400-coin axe is refused. The spear then leaves 150, so it
                // costs 200, and it uses up both stacks.
                smith = Smith(p, 0, 0, 0, 0, 0, 10, 5, 0);
            });
            bottomBarHandler bar = GameFixture.Screen<bottomBarHandler>();
            blacksmithShopHandler h = OpenForge(bar);
            int sent = Sent<MakingRequest>();

            Pick(h, MakingType.MAKING_TYPE_WEAPON_AXE, 2001);
            Assert.Equal("[e03636]400[-]", h.panelCreativeDetail.textMoney.text);
            Click(h.panelCreativeDetail.btnMaking);
            Shows("当前金币不足");

            // Short of ore: the box leads to the mine, in place of the forge.
            mineralPointHandler minePrefab = GameFixture.Prefab<mineralPointHandler>("MineralPoint");
            for (int i = 0; i < minePrefab.progress.Length; i++)
                minePrefab.progress[i].miningType = (MiningType)i;
            Click(h.btnCreativeItemToGroup);
            Pick(h, MakingType.MAKING_TYPE_WEAPON_TWOHAND, 3001);
            Click(h.panelCreativeDetail.btnMaking);
            Shows("打造所需材料不足");
            Assert.True(mineralPointHandler.instance.gameObject.activeSelf);
            // Unity's equality reports a destroyed object as null, so the forge was destroyed when
            // the mine opened.
            Assert.True(h == null);
            mineralPointHandler.instance.gameObject.SetActive(false);
            Assert.Equal(sent, Sent<MakingRequest>());

            // The old forge is gone, so a new one is opened.
            h = OpenForge(bar);
            Pick(h, MakingType.MAKING_TYPE_WEAPON_SPEAR, 1001);
            Click(h.panelCreativeDetail.btnMaking);
            Sends<MakingRequest>(() => Shows("是否确认打造"));
            Assert.Equal(Gladiatus.State.MAKING, Game.player.FindGladiator(smith.guid).state);
            Assert.Equal(150ul, Game.player.coin);
            Assert.Equal((0u, 0u), (Game.bag.GetItemCount(1000003), Game.bag.GetItemCount(1000002)));
            Assert.True(h.panelMakingDetail.gameObject.activeSelf);

            // Hides the forge and removes the bottom bar so later tests start from a clear screen.
            h.gameObject.SetActive(false);
            UnityEngine.Object.Destroy(bar.gameObject);
        }
        #endregion
    }
}
