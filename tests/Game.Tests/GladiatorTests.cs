/*
 * Drives the gladiator screens end to end against the in-process game and its servers: each test
 * makes an account through GameFixture.EnterHome with a seed that shapes the server's player,
 * builds the screens it needs from fixture prefabs, clicks through them and pumps frames until the
 * client reacts. Most tests check the client's copy of the player (Game.player) and the server's
 * record (the returned Player) alike, and several count the requests the server received to show a
 * refusal happened locally. The screen helpers build a handler, then take the live instance the
 * game keeps, and each test closes what it opened so later tests find a clean scene.
 */
using System;
using System.Linq;
using System.Reflection;
using Beltefen;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// All test classes in the "game" collection share one GameFixture, so one booted game and one
    /// set of servers serve every test; that is why each test registers its own account name and
    /// why request counts are read relative to what was received before.
    /// </summary>
    [Collection("game")]
    public class GladiatorTests
    {
        /// <summary>
        /// The shared fixture, injected by xUnit through the collection's ICollectionFixture.
        /// </summary>
        readonly GameFixture game;

        public GladiatorTests(GameFixture game)
        {
            this.game = game;
        }

        #region helpers
        /// <summary>
        /// One frame runs first so a widget shown by the previous step has run its Start before the
        /// click reaches it; the click goes through UICamera.Notify as an NGUI OnClick message.
        /// </summary>
        static void Click(Component c)
        {
            EngineLoop.Step();
            UICamera.Notify(c.gameObject, "OnClick", null);
        }

        /// <summary>
        /// Same as the Component overload, for a bare GameObject such as a button's object.
        /// </summary>
        static void Click(GameObject go)
        {
            EngineLoop.Step();
            UICamera.Notify(go, "OnClick", null);
        }

        /// <summary>Waits for a message box and returns it.</summary>
        static MessageBox Box()
        {
            // Gives the box up to 10 time units of pumped frames to appear, then fails with a
            // readable message instead of a null reference later.
            Assert.True(EngineLoop.RunUntil(() => GameFixture.ShownBox() != null, 10), "no message box");
            return GameFixture.ShownBox();
        }

        /// <summary>The shown box's message as the player reads it (without the box's line breaks).</summary>
        static string Message()
        {
            // Box() waits first, so this also fails if no box shows up.
            return Box().mTextMessage.text.Replace("\n", string.Empty);
        }

        /// <summary>Answers the box on screen (the box may come back at once with the next question).</summary>
        static void Answer(bool yes)
        {
            // Delegates to the fixture's Answer, which counts the box's closings rather than
            // checking its active state afterwards.
            GameFixture.Answer(Box(), yes);
        }

        /// <summary>Pumps frames until the condition holds.</summary>
        static void Until(Func<bool> done)
        {
            // A shared timeout of 10 for every wait in these tests.
            Assert.True(EngineLoop.RunUntil(done, 10), "timed out");
        }

        /// <summary>A fighter added to the character; trainable values at level 3 of maximum 100 (prop_level 3).</summary>
        Gladiatus Fighter(Player p, string name, Gladiatus.Type type = Gladiatus.Type.WARRIOR, Gladiatus.State state = Gladiatus.State.REST,
            Quality quality = Quality.QUALITY_NORMAL, params uint[] skills)
        {
            // The guid comes from the server's account store so fighters added by different tests
            // never share one; the skills are passed by name because the fixture's hp parameter
            // sits between quality and skills.
            return GameFixture.Fighter(p, game.servers.accounts.NewGuid(), name, type, state, quality, skills: skills);
        }

        /// <summary>
        /// Prefixes the name so these accounts stay apart from accounts other test classes register
        /// on the same servers.
        /// </summary>
        Player Account(string name, Action<Player> seed)
        {
            return game.EnterHome("glad_" + name, seed);
        }

        static GladiatorData Gd(Gladiatus g)
        {
            // The client's GladiatorData for a server fighter, looked up by guid after login; null
            // if the client did not receive it.
            return Game.player.FindGladiator(g.guid);
        }
        #endregion

        #region slave market
        static slaveMarketUiHandler OpenMarket()
        {
            // Registers a plain prefab under this name before the market's own prefab, since the
            // market loads it by name.
            EngineLoop.CreatePrefab("nulishuaxin");
            // Builds the market prefab; each card's title then gets three UILabel children named
            // as the card looks them up.
            slaveMarketUiHandler market = GameFixture.Prefab<slaveMarketUiHandler>("SlaveMarket");
            for (int i = 0; i < market.slaves.Length; i++)
            {
                slaveInMarket card = market.slaves[i];
                foreach (string child in new[] { "name", "male", "female" })
                {
                    GameObject go = new GameObject(child);
                    go.transform.parent = card.title.transform;
                    go.AddComponent<UILabel>();
                }
            }
            // The tests drive the handler the game keeps in instance, not the prefab template
            // built above.
            market = slaveMarketUiHandler.instance;
            market.gameObject.SetActive(true);
            // One frame lets the market run its start-up logic after being activated.
            EngineLoop.Step();
            return market;
        }

        static void CloseMarket()
        {
            // Deactivating the shared instance and stepping a frame leaves the market hidden for
            // the next test.
            slaveMarketUiHandler.instance.gameObject.SetActive(false);
            EngineLoop.Step();
        }

        [Fact]
        public void RefreshingTheMarketPaysItsPriceAndShowsNewSlaves()
        {
            // Seeded with 100 diamonds: the refresh's box shows 20, so both copies should end at
            // 80.
            Player p = Account("refresh", x => x.diamonds = 100);
            slaveMarketUiHandler market = OpenMarket();

            market.OnRefreshClicked();
            Assert.Equal("20", Box().mTextMoneyValue.text);
            Answer(true);
            // Three new slaves on the client is the sign the refresh answer arrived.
            Until(() => Game.player.getSlaves().Count == 3);

            Assert.Equal(80ul, Game.player.diamonds);
            // The server's record is checked too, so a client-only deduction would fail here.
            Assert.Equal(80u, p.diamonds);
            Assert.All(market.slaves, s => Assert.True(s.gameObject.activeSelf));
            CloseMarket();
        }

        [Fact]
        public void AFreeRefreshIsUsedBeforeMoneyAndTooLittleMoneyRefusesTheRefresh()
        {
            // One free refresh and only 10 diamonds: the first refresh must spend the free one,
            // the second must be refused.
            Player p = Account("refresh2", x => { x.diamonds = 10; x.slave_refresh_count = 1; });
            slaveMarketUiHandler market = OpenMarket();
            Assert.True(market.freeRefresh.gameObject.activeSelf);

            market.OnRefreshClicked();
            Answer(true);
            // The free count dropping to 0 while diamonds stay at 10 shows the free refresh was
            // used before money.
            Until(() => Game.player.slave_refresh_count == 0);
            Assert.Equal(10ul, Game.player.diamonds);
            // With no free refresh left the market swaps to its money refresh button.
            Assert.True(market.moneyRefresh.activeSelf);

            market.OnRefreshClicked();
            MessageBox box = Box();
            // The box text is matched only for the fragment the game's shortage message contains.
            Assert.Contains("不足", box.mTextMessage.text);
            Answer(true);
            // A short run gives any request a chance to reach the server before the server's
            // diamonds are checked as unchanged.
            EngineLoop.RunFor(0.3);
            Assert.Equal(10u, p.diamonds);
            CloseMarket();
        }

        [Fact]
        public void BuyingASlaveTakesItsPriceAndAddsTheFighter()
        {
            // 2000 coins pay for any slave; 95 exp plus the buy's gain crosses a level, checked
            // below.
            Player p = Account("buy", x => { x.coin = 2000; x.slave_refresh_count = 1; x.exp = 95; });
            slaveMarketUiHandler market = OpenMarket();
            market.OnRefreshClicked();
            Answer(true);
            Until(() => Game.player.getSlaves().Count == 3);
            GladiatorData slave = Game.player.getSlaves().Values.First();
            // Finds the card that shows this slave by asking each card with its guid.
            slaveInMarket card = market.slaves.First(s => s.TryClear(slave.guid));
            // The expected price: a quality whose value is 1 would cost (1 + 1) × 500 = 1000
            // coins, leaving 1000.
            uint price = ((uint)slave.quality + 1) * 500;

            card.OnBuyGladiatorClicked();
            Answer(true);
            Until(() => Game.player.FindGladiator(slave.guid) != null);

            Assert.Equal(2000 - price, Game.player.coin);
            Assert.Equal(2000 - price, p.coin);
            // 95 exp and the buy's 10 pass level 1's 100: client and server level up alike.
            Assert.Equal((2u, 5u, 2u, 5u), (Game.player.level, Game.player.exp, p.level, p.exp));
            // The bought slave's card hides itself.
            Assert.False(card.gameObject.activeSelf);
            // The new fighter counts as a warrior on the client and is the server's only fighter.
            Assert.Equal(1u, Game.player.GetGladiatorTypeCount(Gladiatus.Type.WARRIOR));
            Assert.Single(p.gladiatus);
            CloseMarket();
        }

        [Fact]
        public void AFullRosterOrTooFewCoinsRefuseTheBuyBeforeAnyRequest()
        {
            // 100 coins is too few for any slave, so the first buy is refused on coins.
            Player p = Account("buyfull", x => { x.coin = 100; x.slave_refresh_count = 1; });
            slaveMarketUiHandler market = OpenMarket();
            market.OnRefreshClicked();
            Answer(true);
            Until(() => Game.player.getSlaves().Count == 3);
            slaveInMarket card = market.slaves[0];

            card.OnBuyGladiatorClicked();
            Assert.Contains("金币不足", Message());
            Answer(true);

            // Two fighters are added to the server record and mirrored into the client with
            // AddGladiator, filling the roster without a login.
            Fighter(p, "a");
            Fighter(p, "b");
            Game.player.AddGladiator(p.gladiatus[0]);
            Game.player.AddGladiator(p.gladiatus[1]);
            card.OnBuyGladiatorClicked();
            // The second refusal is for the full roster; three slaves still in the market show
            // nothing was bought.
            Assert.Contains("已到达最大角斗士数，请转职为其他职业后再来购买。", Message());
            Answer(true);
            Assert.Equal(3, Game.player.getSlaves().Count);
            CloseMarket();
        }
        #endregion

        #region roster, rename, job change
        static gladiatorsHandler OpenRoster()
        {
            // Builds the roster prefab; each group button gets its group type from its index and a
            // UITextureDynamic, and the list and role-change panels are built as handlers on their
            // panel objects.
            gladiatorsHandler roster = GameFixture.Prefab<gladiatorsHandler>("GladiatorsList");
            for (int i = 0; i < roster.btnGroup.Length; i++)
            {
                roster.btnGroup[i].gameObject.AddComponent<gladiatorGroupButton>().type = (gladiatorGroupButton.Type)i;
                roster.btnGroup[i].gameObject.AddComponent<UITextureDynamic>();
            }
            GameFixture.Build<gladiatorListHandler>(roster.panel[(int)gladiatorsHandler.Panel.GLADIATOR_LIST]);
            GameFixture.Build<gladiatorChangeRoleHandler>(roster.panel[(int)gladiatorsHandler.Panel.ROLE_CHANGE]);
            // As with the market, the live instance is the one the tests use.
            roster = gladiatorsHandler.instance;
            roster.gameObject.SetActive(true);
            EngineLoop.Step();
            return roster;
        }

        static gladiatorListHandler List(gladiatorsHandler roster)
        {
            // The list handler lives on panel 0, the GLADIATOR_LIST panel.
            return roster.panel[0].GetComponent<gladiatorListHandler>();
        }

        static string[] Shown(gladiatorsHandler roster)
        {
            // List items without data are empty or locked slots and are left out, so the result is
            // the shown names in order.
            return List(roster).list.items.Where(i => i.data != null).Select(i => i.data.name).ToArray();
        }

        static void Select(gladiatorsHandler roster, string name)
        {
            // Clicking the first item with that name selects it; two fighters with one name would
            // always pick the first.
            Click(List(roster).list.items.First(i => i.data != null && i.data.name == name));
        }

        static void CloseRoster()
        {
            gladiatorsHandler.instance.gameObject.SetActive(false);
            EngineLoop.Step();
        }

        [Fact]
        public void TheRosterListsAllAndEachGroupInTheCodesOrder()
        {
            // Level 3 and five fighters across three types; two warriors get type_index 5 and 2 so
            // the order by index differs from the order they were added.
            Account("roster", p =>
            {
                p.level = 3;
                Fighter(p, "friend", quality: Quality.QUALITY_ARTIFACT);
                Fighter(p, "smith", Gladiatus.Type.IRONWORKER);
                Fighter(p, "second").type_index = 5;
                Fighter(p, "first").type_index = 2;
                Fighter(p, "teacher", Gladiatus.Type.TRAINER);
            });
            gladiatorsHandler roster = OpenRoster();

            // The order the list uses for all fighters, which the test pins as the code's order.
            Assert.Equal(new[] { "smith", "second", "first", "teacher", "friend" }, Shown(roster));
            Click(roster.btnGroup[1]);
            // Group 1 holds the three warriors, the count text shows 3 of 6, and the seventh item
            // carries the lock text.
            Assert.Equal(new[] { "first", "second", "friend" }, Shown(roster));
            Assert.Equal("角斗士 3/6", List(roster).list.textGroupNumber.text);
            Assert.Equal("解锁等级 4", List(roster).list.items[6].textLockDesc.text);
            Click(roster.btnGroup[2]);
            Assert.Equal(new[] { "smith" }, Shown(roster));
            Click(roster.btnGroup[3]);
            Assert.Equal(new[] { "teacher" }, Shown(roster));
            CloseRoster();
        }

        [Fact]
        public void ViewingAFighterShowsItInTheInfoScreen()
        {
            // The second skill carries 1 in its upper 16 bits; the info screen shows it as lv2
            // while the plain id 1 shows lv1, and the three empty slots show nothing.
            Account("view", p => Fighter(p, "shown", skills: new uint[] { 1, 2 | (1u << 16) }));
            // The info and skill-info screens are registered as prefabs so viewing can open them.
            GameFixture.Prefab<gladiatorInfoHandler>("GladiatorInfo");
            GameFixture.Prefab<skillInfoPanel>("SkillInfo");
            gladiatorsHandler roster = OpenRoster();

            Select(roster, "shown");
            Click(List(roster).btnView);
            // The view opens the info screen asynchronously, so the test waits for it to be
            // active.
            gladiatorInfoHandler info = gladiatorInfoHandler.instance;
            Until(() => info.gameObject.activeInHierarchy);

            Assert.Contains("shown", info.panelShow.mName.text);
            Assert.Equal(new[] { "lv1", "lv2", "", "", "" }, info.panelSkill.skills.Select(s => s.textLevel.text).ToArray());
            info.gameObject.SetActive(false);
            CloseRoster();
        }

        [Fact]
        public void RenamingAFighterKeepsTheNewName()
        {
            // A single fighter named "old" whose new name must reach both the list and the server
            // record.
            Player p = Account("rename", x => Fighter(x, "old"));
            gladiatorsHandler roster = OpenRoster();
            gladiatorListHandler list = List(roster);

            Select(roster, "old");
            Click(list.btnChangeName);
            // The rename panel must open on the button before the name is typed.
            Assert.True(list.panelChangeName.gameObject.activeSelf);
            list.inputName.value = "Maximus";
            Click(list.btnChangeNameOk);
            // The list showing the new name is the sign the server accepted it.
            Until(() => Shown(roster).Contains("Maximus"));

            Assert.Equal("Maximus", p.gladiatus[0].name);
            // A successful rename closes the rename panel.
            Assert.False(list.panelChangeName.gameObject.activeSelf);
            CloseRoster();
        }

        [Fact]
        public void ANameWithABannedCharacterOrAFriendsFighterIsNotRenamed()
        {
            // "mine" is an ordinary fighter; "friend" has artifact quality, which the game treats
            // as a friend's fighter.
            Player p = Account("rename2", x => { Fighter(x, "mine"); Fighter(x, "friend", quality: Quality.QUALITY_ARTIFACT); });
            gladiatorsHandler roster = OpenRoster();
            gladiatorListHandler list = List(roster);

            Select(roster, "mine");
            Click(list.btnChangeName);
            // A space inside the name triggers the game's local refusal.
            list.inputName.value = "Max imus";
            Click(list.btnChangeNameOk);
            Assert.Contains("名称中禁止出现空格", Message());
            Answer(true);
            // Cancelling closes the rename panel before the second case starts.
            Click(list.btnChangeNameCancel);

            Select(roster, "mine");
            Select(roster, "friend");
            Click(list.btnChangeName);
            Assert.Contains("好友角斗士无法修改名称", Message());
            Answer(true);
            // Both names are unchanged on the server after the two refusals.
            Assert.Equal(new[] { "mine", "friend" }, p.gladiatus.Select(g => g.name).ToArray());
            CloseRoster();
        }

        static JobPanel Job(gladiatorsHandler roster, Gladiatus.Type type)
        {
            // The role-change handler sits on panel 2 and must be active once the change-role
            // button was clicked.
            gladiatorChangeRoleHandler change = roster.panel[2].GetComponent<gladiatorChangeRoleHandler>();
            Assert.True(change.gameObject.activeSelf);
            // Picks the job panel for the type by its shown name and whose change button is
            // visible, so a type with no available change is not found.
            return change.jobs.First(j => j.textName.text == gladiatorShowPanel.GetTypeName(type) && j.btnChange.gameObject.activeSelf);
        }

        [Fact]
        public void ChangingAJobChangesTheTypeAndTheRosterFollows()
        {
            // Two warriors, so turning one into an ironworker still leaves a warrior.
            Player p = Account("job", x => { Fighter(x, "stays"); Fighter(x, "smith"); });
            gladiatorsHandler roster = OpenRoster();
            // Group 1 is the warriors, so the list shrinks to one once the change lands.
            Click(roster.btnGroup[1]);

            Select(roster, "smith");
            Click(List(roster).btnChangeRole);
            Click(Job(roster, Gladiatus.Type.IRONWORKER).btnChange);
            Answer(true);
            Until(() => Shown(roster).Length == 1);

            Assert.Equal(new[] { "stays" }, Shown(roster));
            // The server record shows the new type for the second fighter and the client counts
            // one of each type.
            Assert.Equal(Gladiatus.Type.IRONWORKER, p.gladiatus[1].type);
            Assert.Equal(1u, Game.player.GetGladiatorTypeCount(Gladiatus.Type.IRONWORKER));
            Assert.Equal(1u, Game.player.GetGladiatorTypeCount(Gladiatus.Type.WARRIOR));
            CloseRoster();
        }

        [Fact]
        public void AJobChangeIsRefusedByTheCodesOwnRules()
        {
            // Each fighter is set up to hit one of the code's refusal rules: the only warrior, a
            // trainer at work, an ironworker wearing equipment in slot 4, and two ironworkers
            // changed at once.
            Player p = Account("job2", x =>
            {
                Fighter(x, "last");
                Fighter(x, "busy", Gladiatus.Type.TRAINER, Gladiatus.State.TRAIN);
                Fighter(x, "smith", Gladiatus.Type.IRONWORKER).equipments[4] = 7;
                Fighter(x, "smith2", Gladiatus.Type.IRONWORKER);
            });
            // The count of job requests already received, as the servers are shared with earlier
            // tests.
            int sent = game.servers.game.received.OfType<JobRequest>().Count();
            gladiatorsHandler roster = OpenRoster();
            // Each case starts from group 0, selects the named fighters, opens the role change,
            // asks for the type and expects the given message in the box.
            Action<string[], Gladiatus.Type, string> refused = (names, type, message) =>
            {
                Click(roster.btnGroup[0]);
                foreach (string n in names)
                    Select(roster, n);
                Click(List(roster).btnChangeRole);
                Click(Job(roster, type).btnChange);
                Assert.Contains(message, Message());
                Answer(true);
            };

            refused(new[] { "last" }, Gladiatus.Type.IRONWORKER, "保留至少一名角斗士");
            refused(new[] { "last" }, Gladiatus.Type.TRAINER, "胜利100场");
            refused(new[] { "busy" }, Gladiatus.Type.WARRIOR, "正在工作中");
            refused(new[] { "smith" }, Gladiatus.Type.SLAVE, "穿着装备时不能转职为矿工");
            refused(new[] { "smith", "smith2" }, Gladiatus.Type.WARRIOR, "本次转换多出1名");
            // No new job requests reached the server, proving each refusal happened before any
            // request.
            Assert.Equal(sent, game.servers.game.received.OfType<JobRequest>().Count());
            CloseRoster();
        }
        #endregion

        #region training
        /// <summary>The home screen's training menu, opened on the fighter's unit (its ray test has no scene to hit).</summary>
        internal static homeOpPanel Menu(GladiatorData gd)
        {
            // Built under the UI root while inactive so the menu's components only wake once their
            // fields are wired, as with the fixture's Screen.
            GameObject root = new GameObject("homeOpPanel");
            root.transform.parent = GameObject.Find("UI Root (2D)").transform;
            root.SetActive(false);
            homeOpPanel menu = GameFixture.Build<homeOpPanel>(root);
            // Both sub-panels start hidden so the tests open them through the menu's buttons.
            menu.panelTrain.gameObject.SetActive(false);
            menu.panelBlacksmith.gameObject.SetActive(false);
            root.SetActive(true);
            EngineLoop.Step();
            // The menu's private gd field is set by reflection, since the menu normally finds its
            // fighter by a ray test.
            typeof(homeOpPanel).GetField("gd", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(menu, gd);
            return menu;
        }

        internal static void CloseMenu(homeOpPanel menu)
        {
            // Destroy is deferred in Unity, so one frame is stepped to let it happen before the
            // next test.
            UnityEngine.Object.Destroy(menu.gameObject);
            EngineLoop.Step();
        }

        static trainTypeSelectPanel TimePanel()
        {
            trainTypeSelectPanel panel = GameFixture.Prefab<trainTypeSelectPanel>("TrainTimePanel");
            // Each time button gets the TrainType equal to its index, which the price and duration
            // follow.
            for (int i = 0; i < panel.times.Length; i++)
                panel.times[i].type = (TrainType)i;
            return panel;
        }

        static trainResultPanel ResultPanel()
        {
            trainResultPanel panel = GameFixture.Prefab<trainResultPanel>("TrainResultPanel");
            // The result panel's item prefab is built too, since the panel fills its list from it.
            GameFixture.Build<trainPropertyItem>(panel.prefabItem);
            return panel;
        }

        /// <summary>Picks the training time on the time panel and confirms its price.</summary>
        static void TrainFor(int time, string price)
        {
            // The game opens the time panel itself after the menu click; the test waits for its
            // instance to show.
            trainTypeSelectPanel panel = trainTypeSelectPanel.instance;
            Until(() => panel.gameObject.activeInHierarchy);
            Click(panel.times[time].btnTrain);
            // The price shown on the confirmation box is checked before it is confirmed.
            Assert.Equal(price, Box().mTextMoneyValue.text);
            Answer(true);
        }

        [Fact]
        public void TrainingAloneTakesItsCostAndStartsTheTimer()
        {
            // 1000 coins and one fighter; time 1 costs 200, leaving 800.
            Player p = Account("train", x => { x.coin = 1000; Fighter(x, "pupil"); });
            TimePanel();
            GladiatorData gd = Gd(p.gladiatus[0]);
            homeOpPanel menu = Menu(gd);

            Click(menu.btnTrainSingle);
            TrainFor(1, "200");
            Until(() => gd.state == Gladiatus.State.TRAIN);

            Assert.Equal(800ul, Game.player.coin);
            Assert.Equal(800u, p.coin);
            // Time 1 runs 14400 seconds; the finish time is measured from realtimeSinceStartup and
            // allows up to 100 seconds of test time.
            Assert.Equal(14400f, gd.progress_total_time);
            Assert.InRange(gd.progress_finish_time - Time.realtimeSinceStartup, 14300f, 14400f);
            Assert.Equal(Gladiatus.State.TRAIN, p.gladiatus[0].state);
            CloseMenu(menu);
        }

        [Fact]
        public void TrainingWithATrainerBindsTheTwo()
        {
            // A pupil and a trainer; time 0 with the trainer costs 100.
            Player p = Account("trainer", x => { x.coin = 1000; Fighter(x, "pupil"); Fighter(x, "master", Gladiatus.Type.TRAINER); });
            TimePanel();
            trainTrainerSelectPanel select = GameFixture.Prefab<trainTrainerSelectPanel>("TrainTrainerSelectPanel");
            GameFixture.Build<trainerItem>(select.prefabItem);
            GladiatorData pupil = Gd(p.gladiatus[0]), master = Gd(p.gladiatus[1]);
            homeOpPanel menu = Menu(pupil);

            Click(menu.btnTrainTrainer);
            select = trainTrainerSelectPanel.instance;
            Until(() => select.gameObject.activeInHierarchy);
            // Confirms the trainer the select panel offers; with one trainer that is "master".
            Click(select.btnOk);
            TrainFor(0, "100");
            Until(() => pupil.state == Gladiatus.State.TRAIN);

            // Both sides of the pairing are set on the client, and the server stores the pupil's
            // guid on the trainer.
            Assert.Equal(master.guid, pupil.trainer);
            Assert.Equal(pupil.guid, master.train_target);
            Assert.Equal(Gladiatus.State.TRAIN, master.state);
            Assert.Equal(pupil.guid, p.gladiatus[1].train_time_or_target);
            CloseMenu(menu);
        }

        [Fact]
        public void ABusyFirstTrainerCannotBeConfirmed()
        {
            Player p = Account("trainer2", x =>
            {
                // "busy" is already bound to the training "pupil"; "free" is idle, and "next" is
                // the fighter asking for a trainer.
                Gladiatus pupil = Fighter(x, "pupil", state: Gladiatus.State.TRAIN);
                Fighter(x, "busy", Gladiatus.Type.TRAINER, Gladiatus.State.TRAIN).train_time_or_target = pupil.guid;
                Fighter(x, "free", Gladiatus.Type.TRAINER);
                Fighter(x, "next");
            });
            trainTrainerSelectPanel select = GameFixture.Prefab<trainTrainerSelectPanel>("TrainTrainerSelectPanel");
            GameFixture.Build<trainerItem>(select.prefabItem);
            homeOpPanel menu = Menu(Gd(p.gladiatus[3]));

            Click(menu.btnTrainTrainer);
            select = trainTrainerSelectPanel.instance;
            Until(() => select.gameObject.activeInHierarchy);

            // The busy trainer is listed first and keeps the confirm button disabled even though a
            // free trainer exists.
            Assert.Equal("busy", select.listRoot.GetComponentsInChildren<trainerItem>()[0].gd.name);
            Assert.False(select.btnOk.isEnabled);
            select.gameObject.SetActive(false);
            CloseMenu(menu);
        }

        [Fact]
        public void SpeedingUpPaysDiamondsAndShowsTheGain()
        {
            // A training with 7200 seconds left and 200 diamonds; finishing now costs 120, leaving
            // 80.
            Player p = Account("speedup", x => { x.coin = 0; x.diamonds = 200; Fighter(x, "pupil", state: Gladiatus.State.TRAIN).train_time_or_target = 7200; });
            ResultPanel();
            GladiatorData gd = Gd(p.gladiatus[0]);
            homeOpPanel menu = Menu(gd);

            Click(menu.btnTrainFinish);
            Assert.Equal("120", Box().mTextMoneyValue.text);
            Answer(true);
            Until(() => gd.state == Gladiatus.State.REST);

            Assert.Equal(80ul, Game.player.diamonds);
            Assert.Equal(80u, p.diamonds);
            // Attack rises from the seeded 30 to 40 on both copies.
            Assert.Equal(40, gd.attack);
            Assert.Equal(40u, p.gladiatus[0].attack);
            trainResultPanel result = trainResultPanel.instance;
            Assert.Equal("训练时长2小时", result.textContent.text);
            // The result panel's first property item shows the new value.
            Assert.Equal("40", result.listRoot.GetComponentInChildren<trainPropertyItem>().textPropNewValue.text);
            Click(result.btnOk);
            CloseMenu(menu);
        }

        [Fact]
        public void SpeedingUpWithTooFewDiamondsIsRefusedBeforeAnyRequest()
        {
            // 10 diamonds is below the finishing price, so the game refuses it locally.
            Player p = Account("speedup2", x => { x.coin = 1000; x.diamonds = 10; Fighter(x, "pupil", state: Gladiatus.State.TRAIN).train_time_or_target = 7200; });
            homeOpPanel menu = Menu(Gd(p.gladiatus[0]));

            Click(menu.btnTrainFinish);
            Assert.Contains("不足", Message());
            Answer(true);
            EngineLoop.RunFor(0.3);

            // No finish request for this fighter reached the server; the filter by guid ignores
            // requests from other tests.
            Assert.Equal(0, game.servers.game.received.OfType<TrainFinishRequest>().Count(r => r.guid == p.gladiatus[0].guid));
            CloseMenu(menu);
        }

        [Fact]
        public void CancellingATrainingFreesTheFighter()
        {
            // The cancel needs only a confirmation; the fighter must go back to rest.
            Player p = Account("cancel", x => Fighter(x, "pupil", state: Gladiatus.State.TRAIN).train_time_or_target = 7200);
            GladiatorData gd = Gd(p.gladiatus[0]);
            homeOpPanel menu = Menu(gd);

            Click(menu.btnTrainCancel);
            Answer(true);
            Until(() => gd.state == Gladiatus.State.REST);

            // A cancelled training clears the client's finish time.
            Assert.Equal(0f, gd.progress_finish_time);
            Assert.Equal(Gladiatus.State.REST, p.gladiatus[0].state);
            CloseMenu(menu);
        }
        #endregion

        #region skills
        [Fact]
        public void ForgettingASkillDropsItFromTheFighter()
        {
            // Three skills; dropping the first leaves ids 2 and 4 in order.
            Player p = Account("drop", x => Fighter(x, "pupil", skills: new uint[] { 1, 2, 4 }));
            GameFixture.Prefab<skillInfoPanel>("SkillInfo");
            GladiatorData gd = Gd(p.gladiatus[0]);
            GameObject root = new GameObject("skillPanel");
            root.transform.parent = GameObject.Find("UI Root (2D)").transform;
            // Built directly under the UI root and given the fighter with SetData.
            skillPanel panel = GameFixture.Build<skillPanel>(root);
            panel.SetData(gd);
            Assert.Equal("重击", panel.skills[0].textName.text);

            Click(panel.skills[0].btnDrop);
            Assert.Contains("重击", Message());
            Answer(true);
            Until(() => gd.skills.Count == 2);

            Assert.Equal(new uint[] { 2, 4 }, p.gladiatus[0].skills.ToArray());
            // The panel refills its slots so the third slot is left empty.
            Assert.Equal(new[] { "怒吼", "连击", "" }, panel.skills.Take(3).Select(s => s.textName.text).ToArray());
            // Clearing the data before destroying the panel detaches it from the fighter.
            panel.SetData(null);
            UnityEngine.Object.Destroy(root);
            EngineLoop.Step();
        }

        [Fact]
        public void ASixthSkillFromATrainerIsChosenAwayAfterTheResult()
        {
            Player p = Account("sixth", x =>
            {
                // Five skills already and a trainer holding a sixth, bound to the pupil, so
                // finishing the training brings six skills.
                Gladiatus pupil = Fighter(x, "pupil", state: Gladiatus.State.TRAIN, skills: new uint[] { 1, 2, 3, 4, 5 });
                Fighter(x, "master", Gladiatus.Type.TRAINER, Gladiatus.State.TRAIN, skills: new uint[] { 6 }).train_time_or_target = pupil.guid;
            });
            ResultPanel();
            skillChooseHandler choose = GameFixture.Prefab<skillChooseHandler>("skillChoosePanel");
            GladiatorData gd = Gd(p.gladiatus[0]);
            homeOpPanel menu = Menu(gd);

            // Calls the menu's private ShowTrainMenu, which, for a fighter in this state, ends the
            // training without a button click.
            typeof(homeOpPanel).GetMethod("ShowTrainMenu", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(menu, new object[] { false, Vector3.zero });
            Until(() => gd.state == Gladiatus.State.REST);
            Assert.Equal(6, gd.skills.Count);
            trainResultPanel result = trainResultPanel.instance;
            Assert.Equal("学会技能", result.textSkillLearn.text);
            Click(result.btnOk);
            choose = skillChooseHandler.instance;
            Until(() => choose.gameObject.activeInHierarchy);

            // Chooses every skill except the third (id 3), five in all, then confirms.
            for (int i = 0; i < 6; i++)
                if (i != 2)
                {
                    Click(choose.items[i]);
                    Click(choose.btnChoose);
                }
            Click(choose.btnOk);
            Until(() => gd.skills.Count == 5);

            Assert.Equal(new uint[] { 1, 2, 4, 5, 6 }, p.gladiatus[0].skills.ToArray());
            Assert.DoesNotContain(gd.skills, sd => sd.skill.id == 3);
            // Defence falls from the seeded 30 to 28 on both copies once skill 3 is gone.
            Assert.Equal(28, gd.defence);
            Assert.Equal(28u, p.gladiatus[0].defence);
            Assert.False(choose.gameObject.activeSelf);
            // The trainer is released back to rest with the pupil.
            Assert.Equal(Gladiatus.State.REST, Gd(p.gladiatus[1]).state);
            // The choose handler is destroyed so the next test builds a fresh one.
            skillChooseHandler.DestroySelf();
            CloseMenu(menu);
        }
        #endregion

        #region healing room
        static healingRoomHandler Healing(GladiatorData gd)
        {
            healingRoomHandler room = GameFixture.Prefab<healingRoomHandler>("HealingRoom");
            // The room stays hidden while its items get consecutive ids from 2000000 and the
            // equipment info and bag prefabs are registered.
            room.gameObject.SetActive(false);
            for (int i = 0; i < room.healingItem.Length; i++)
                room.healingItem[i].itemId = 2000000 + i;
            GameFixture.Prefab<equipInfoPanel>("EquipInfo");
            GameFixture.Prefab<GroupBag>("GroupBag");
            room = healingRoomHandler.instance;
            // ShowGladiator on the live instance opens the room on the given fighter.
            room.ShowGladiator(gd);
            EngineLoop.Step();
            return room;
        }

        static void CloseHealing()
        {
            healingRoomHandler.instance.gameObject.SetActive(false);
            EngineLoop.Step();
        }

        static Beltefen.Item Bandages(uint count)
        {
            // Five of item 2000001 in bag position 0, the id the second healing item gets.
            return new Beltefen.Item { cfgindex = 2000001, count = count, bagpos = 0 };
        }

        [Fact]
        public void TreatingWithAnItemRaisesTheSurvivalRate()
        {
            // A fighter in treatment at liveability 50 and five bandages in the bag.
            Player p = Account("treat", x =>
            {
                x.items.Add(Bandages(5));
                Gladiatus g = Fighter(x, "patient", state: Gladiatus.State.TREAT);
                g.liveability = 50;
                g.train_time_or_target = 600;
            });
            GladiatorData gd = Gd(p.gladiatus[0]);
            healingRoomHandler room = Healing(gd);
            Click(room.healingItem[1]);
            // Choosing the item fills the medical panel with 3 to use; using them leaves 5 − 3 = 2
            // on the server and in the client's bag.
            Assert.Equal(3u, room.panelMedical.count);

            Click(room.btnUse);
            Until(() => gd.liveablity == 100);

            Assert.Equal(100u, p.gladiatus[0].liveability);
            Assert.Equal(2u, p.items[0].count);
            Assert.Equal(2u, Game.bag.GetItemCount(2000001));
            CloseHealing();
        }

        [Fact]
        public void FinishingATreatmentNowPaysAndCuresOrKills()
        {
            Player p = Account("treatnow", x =>
            {
                // Two fighters in treatment; "lost" has liveability 0, so finishing it now ends in
                // death.
                x.level = 8;
                x.diamonds = 100;
                Fighter(x, "sure", state: Gladiatus.State.TREAT).train_time_or_target = 600;
                Gladiatus g = Fighter(x, "lost", state: Gladiatus.State.TREAT);
                g.liveability = 0;
                g.train_time_or_target = 200;
            });
            GladiatorData sure = Gd(p.gladiatus[0]), lost = Gd(p.gladiatus[1]);
            healingRoomHandler room = Healing(sure);

            Click(room.btnOk);
            // Finishing "sure" costs 10 diamonds, 100 → 90, and the room keeps its button for the
            // cured fighter.
            Assert.Equal("10", Box().mTextMoneyValue.text);
            Answer(true);
            Until(() => sure.state == Gladiatus.State.CURED);
            Assert.Equal(90ul, Game.player.diamonds);
            Assert.True(room.btnOk.gameObject.activeSelf);
            CloseHealing();

            room = Healing(lost);
            Click(room.btnOk);
            Assert.Contains("加速治疗有可能导致角斗士死亡", Message());
            // The first answer accepts the warning and the second confirms the box that follows
            // it.
            Answer(true);
            Answer(true);
            Until(() => lost.state == Gladiatus.State.DEAD);
            // The second finish costs 5 more, 90 → 85, and the dead fighter is given 86400 seconds
            // in total.
            Assert.Equal(85u, p.diamonds);
            Assert.Equal(86400f, lost.progress_total_time);
            Assert.True(room.reviveDrug.activeSelf);
            CloseHealing();
        }

        [Fact]
        public void LeavingTheRoomCuredPutsTheFighterBackToRest()
        {
            // A cured fighter needs no confirmation: pressing the button sends it back to rest.
            Player p = Account("cured", x => Fighter(x, "well", state: Gladiatus.State.CURED));
            GladiatorData gd = Gd(p.gladiatus[0]);
            healingRoomHandler room = Healing(gd);

            Click(room.btnOk);
            Until(() => gd.state == Gladiatus.State.REST);

            Assert.Equal(Gladiatus.State.REST, p.gladiatus[0].state);
            CloseHealing();
        }

        [Fact]
        public void ReviveCostsTheRevivePriceTimesTheFightersLevel()
        {
            // A dead fighter and 100 diamonds; the room shows a revive cost of 60, leaving 40.
            Player p = Account("revive", x => { x.diamonds = 100; Fighter(x, "dead", state: Gladiatus.State.DEAD).train_time_or_target = 3600; });
            GladiatorData gd = Gd(p.gladiatus[0]);
            healingRoomHandler room = Healing(gd);
            Assert.Equal("60", room.textReviveCost.text);

            Click(room.btnRevive);
            Assert.Equal("60", Box().mTextMoneyValue.text);
            Answer(true);
            Until(() => gd.state == Gladiatus.State.CURED);

            Assert.Equal(40ul, Game.player.diamonds);
            Assert.Equal(40u, p.diamonds);
            Assert.Equal(Gladiatus.State.CURED, p.gladiatus[0].state);
            // A second click on revive after the fighter is cured must show no box.
            Click(room.btnRevive);
            EngineLoop.RunFor(0.2);
            Assert.Null(GameFixture.ShownBox());
            CloseHealing();
        }

        [Fact]
        public void ReviveWithTooFewDiamondsIsRefusedBeforeAnyRequest()
        {
            // 59 diamonds, one short of the 60 revive cost.
            Player p = Account("revive2", x => { x.diamonds = 59; Fighter(x, "dead", state: Gladiatus.State.DEAD); });
            healingRoomHandler room = Healing(Gd(p.gladiatus[0]));

            Click(room.btnRevive);
            Assert.Contains("不足", Message());
            Answer(true);

            Assert.Equal(Gladiatus.State.DEAD, p.gladiatus[0].state);
            Assert.Equal(59u, p.diamonds);
            CloseHealing();
        }

        [Fact]
        public void EachBurialTakesTheDeadFromTheRoster()
        {
            // Three dead fighters, one per burial kind; "dropped" wears item 77 in slot 4.
            Player p = Account("bury", x =>
            {
                Fighter(x, "buried", state: Gladiatus.State.DEAD);
                Fighter(x, "burnt", state: Gladiatus.State.DEAD);
                Gladiatus g = Fighter(x, "dropped", state: Gladiatus.State.DEAD);
                x.items.Add(new Beltefen.Item { guid = 77, cfgindex = 1001, count = 1, bagpos = 0 });
                g.equipments[4] = 77;
            });
            healingRoomHandler room = Healing(Gd(p.gladiatus[0]));
            Click(room.btnBury);
            // Each burial takes the fighter from the client's roster; the next room opens on the
            // server's new first fighter.
            Until(() => Game.player.getGladiatorCount() == 2);
            CloseHealing();

            room = Healing(Gd(p.gladiatus[0]));
            Click(room.btnCremation);
            Until(() => Game.player.getGladiatorCount() == 1);
            CloseHealing();

            room = Healing(Gd(p.gladiatus[0]));
            Click(room.btnDrop);
            // Only this kind of burial asks for confirmation.
            Answer(true);
            Until(() => Game.player.getGladiatorCount() == 0);

            Assert.Empty(p.gladiatus);
            // The worn item goes with the dropped fighter, leaving the server's items empty.
            Assert.Empty(p.items);
            // The last three bury requests the server received must be the three kinds in order,
            // whatever earlier tests sent.
            Assert.Equal(new[] { BuryRequest.BuryType.BURIED, BuryRequest.BuryType.CREMATED, BuryRequest.BuryType.DROPED },
                game.servers.game.received.OfType<BuryRequest>().Select(r => r.type).TakeLast(3).ToArray());
            CloseHealing();
        }
        #endregion
    }
}
