/*
 * Drives the game's battle flow end to end through xUnit, with a shared GameFixture providing the
 * servers, accounts and prefabs. The static constructor hooks the engine's level-loaded event, and
 * OnLevelLoaded builds the battle or main-menu scene's content whenever the loading level hands
 * over to one of them, keeping it in the static battle and menu fields that the tests read. A
 * typical test runs its helpers in a fixed order. It enters home with an account whose fighters it
 * sets up, then makes the end or gear panels. It opens a PvE level with Prepare, clicks start and
 * waits in InBattle. It runs the fight with Fight until a flag shows, checks client and server
 * state, and ends with Home so the next test starts from home with the arena screen closed.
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
    /// Tests in the "game" collection share one GameFixture, and xUnit does not run them in
    /// parallel with each other. They depend on that, because the battle and menu fields and
    /// Time.timeScale are static and global.
    /// </summary>
    [Collection("game")]
    public class BattleTests
    {
        /// <summary>
        /// Each test enters home under its own account name, so characters, coins and fighters made
        /// by one test are kept apart from the others.
        /// </summary>
        readonly GameFixture game;

        public BattleTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>The battle and main menu scenes get their content whenever the game loads them.</summary>
        static BattleTests()
        {
            // A static constructor runs once per type, so the handler is added once. Adding it per
            // instance would subscribe once for every test and build each scene's content several
            // times over.
            EngineLoop.levelLoaded += OnLevelLoaded;
        }

        #region helpers
        /// <summary>
        /// Adds each listed component type in the order given. With no types, the prefab is a bare
        /// named object, as "blood" and "Shield" are.
        /// </summary>
        static GameObject Prefab(string name, params Type[] components)
        {
            GameObject go = EngineLoop.CreatePrefab(name);
            foreach (Type t in components)
                go.AddComponent(t);
            return go;
        }

        internal static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            // The child is parented under the given object, so parent.transform.Find(name) reaches
            // it. The menu test relies on this when it looks up a row's labels by name.
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            foreach (Type t in components)
                go.AddComponent(t);
            return go;
        }

        static void Until(Func<bool> done, double seconds = 10)
        {
            // Fails the test with "timed out" when RunUntil returns false, meaning done did not
            // become true within the given seconds (10 by default).
            Assert.True(EngineLoop.RunUntil(done, seconds), "timed out");
        }

        /// <summary>
        /// The fighters' animation clips, as the prefab's Animator plays them: each trigger the code
        /// sets plays its clip's events (start, middle, the blow or the throw, end) in the next frame.
        /// </summary>
        class Clips : MonoBehaviour
        {
            /// <summary>
            /// The trigger names are also the animator bools the fighters' code sets. The three
            /// names ending in "attack" also fire the blow event, and "throw" also fires the throw
            /// event.
            /// </summary>
            static readonly string[] triggers = { "prepare", "jumpattack", "attack", "boss_attack", "dodge", "behit", "throw" };

            void Update()
            {
                Animator a = GetComponent<Animator>();
                GladiatorShow gs = GetComponent<GladiatorShow>();
                foreach (string t in triggers)
                {
                    // Each frame checks every trigger. A set trigger plays its events in that
                    // frame, in the array's order when several are set at once.
                    if (!a.GetBool(t))
                        continue;
                    // The bool is cleared before the events run, so one set plays one clip.
                    // Without this, the same blow would land again every frame.
                    a.SetBool(t, false);
                    gs.AnimationEventAnimationStart();
                    gs.AnimationEventAnimationMiddle();
                    if (t.EndsWith("attack"))
                        gs.AnimationEventAttack();
                    if (t == "throw")
                        gs.AnimationEventThrow();
                    gs.AnimationEventAnimationEnd();
                }
            }
        }

        /// <summary>A fighter's figure as its prefab holds it: animator, sound, sprites, weapon trail, damage texts.</summary>
        internal static T Figure<T>(string name) where T : GladiatorShow
        {
            // Clips goes onto the same object as the Animator and the show component, because its
            // Update reads both with GetComponent.
            GameObject go = Prefab(name, typeof(Animator), typeof(AudioSource), typeof(gladiatorSound), typeof(Clips));
            GameFixture.Body(go);
            T gs = go.AddComponent<T>();
            gs.weaponTrail = Child(go, "trail", typeof(TrailRenderer)).GetComponent<TrailRenderer>();
            // damageText and damageTextCrit share one HUD text object, so ordinary blows and crits
            // rise through the same prefab and appear together in Texts.
            gs.damageText = gs.damageTextCrit = HudText();
            return gs;
        }

        static GameObject HudText()
        {
            GameObject go = EngineLoop.CreatePrefab("hudtext");
            // The HUDText sits on a child named "text", not on the prefab's root.
            Child(go, "text", typeof(HUDText));
            return go;
        }

        static Sprite Sprite()
        {
            // The 64 by 16 pixel texture, with a centred pivot at 100 pixels per unit, gives a
            // sprite 0.64 by 0.16 units in size.
            return UnityEngine.Sprite.Create(new Texture2D(64, 16), new Rect(0, 0, 64, 16), new Vector2(0.5f, 0.5f), 100);
        }

        /// <summary>
        /// The battle scene's content, made when the game loads it (the engine stand-in loads the
        /// loading level without content, and the game's level after it is never loaded): the show
        /// manager with its boards and bar, and the fighters' figures.
        /// </summary>
        static ArenaShowManager battle;

        static void OnLevelLoaded(string level)
        {
            // Reads ResManager's private _levelName from Game.resource by reflection, because the
            // loaded level alone ("loading") does not tell which scene follows it.
            string next = (string)typeof(ResManager).GetField("_levelName", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game.resource);
            // The main scene's content is built here. The check below then returns, because next
            // is not "battle".
            if (level == "loading" && next == "main")
                MainScene();
            // Only loading followed by battle gets the battle content. Any other level or pair
            // leaves the scene as loaded.
            if (level != "loading" || next != "battle")
                return;
            Camera.main.gameObject.AddComponent<PerlinShake>();
            new GameObject("HUDRoot").AddComponent<HUDRoot>();
            GameObject root = new GameObject("ArenaShowManager");
            // The root stays inactive while the manager is built and its figures, board and bar
            // are replaced. Its components are enabled only when the root is activated at the end.
            root.SetActive(false);
            // GameObject.Find returns null when the loaded level has no "UI Root (2D)", and
            // reading .transform from it would then throw.
            root.transform.parent = GameObject.Find("UI Root (2D)").transform;
            battle = GameFixture.Build<ArenaShowManager>(root);
            // DestroyImmediate removes the built figures at once, before the replacements are
            // assigned in the same frame. Destroy would only remove them at the frame's end.
            UnityEngine.Object.DestroyImmediate(battle.prefabGladiatorMale.gameObject);
            UnityEngine.Object.DestroyImmediate(battle.prefabGladiatorFemale.gameObject);
            battle.prefabGladiatorMale = Figure<GladiatorShow>("male");
            battle.prefabGladiatorFemale = Figure<GladiatorShow>("female");
            // The scene's board for a boss.
            UnityEngine.Object.DestroyImmediate(battle.bossVisitorBoard.gameObject);
            // The board is rebuilt as a bossStatistBoard, which the boss test casts
            // battle.bossVisitorBoard back to.
            battle.bossVisitorBoard = GameFixture.Build<bossStatistBoard>(Child(root, "bossVisitorBoard"));
            battle.skillNameBoard.AddComponent<Animator>();
            Prefab("blood");
            Prefab("Shield");
            // The scene's value of this public field: with the code's 1 no fighter would ever act.
            battle.qte_wait = 0;
            // The fighters' progress bar gets a smallHead prefab for its heads, and sprites for
            // the bar and its centre.
            progressIndicator bar = battle.gladiatorProgressIndicator;
            bar.prefabHead = Prefab("head", typeof(smallHead)).GetComponent<smallHead>();
            bar.progressBar.AddComponent<SpriteRenderer>().sprite = Sprite();
            bar.progressCenter.AddComponent<SpriteRenderer>().sprite = Sprite();
            // Activating the root here is when the manager's components start, with every
            // replacement already in place.
            root.SetActive(true);
        }

        /// <summary>The main menu scene's content: the menu with its fighter list (each entry a row of labels).</summary>
        static mainUiHandler menu;

        static void MainScene()
        {
            GameObject root = new GameObject("MainUi");
            root.SetActive(false);
            root.transform.parent = GameObject.Find("UI Root (2D)").transform;
            menu = GameFixture.Build<mainUiHandler>(root);
            // The fighter list is given its menu through its uiMamager field.
            menu.list.uiMamager = menu;
            GameObject row = menu.list.listItemPrefab = Prefab("gladiatorRow", typeof(UIEventTrigger));
            // Each row gets one UILabel per column, named as the menu test looks them up:
            // damageValue, bodyValue and the rest.
            foreach (string label in new[] { "name", "speedValue", "damageValue", "headValue", "bodyValue", "armValue", "legValue" })
                Child(row, label, typeof(UILabel));
            root.SetActive(true);
        }

        internal static battleStatis EndPanels()
        {
            // Makes the end-of-battle statistics panel with its gear-wear and new-skill rows, the
            // four result flags and the level-up panel. The tests whose fight reaches an end panel
            // call this before the battle.
            battleStatis statis = GameFixture.Prefab<battleStatis>("BattleStatis");
            statis.listItem = Prefab("wearlost", typeof(wearLostHandler));
            GameFixture.Build<wearLostHandler>(statis.listItem);
            statis.listItemSkill = Prefab("skilladd", typeof(skillAddHandler));
            GameFixture.Build<skillAddHandler>(statis.listItemSkill);
            statis.pvpNotice.AddComponent<UILabel>();
            GameFixture.Prefab<flagPveSuccessHandler>("FlagPveSuccess");
            GameFixture.Prefab<flagPvpSuccessHandler>("FlagPvpSuccess");
            GameFixture.Prefab<flagBossDoneHandler>("FlagBossDone");
            GameFixture.Prefab<flagFailedHandler>("FlagFailed");
            GameFixture.Prefab<levelUpInfoPanel>("levelUpInfoPanel");
            return statis;
        }

        /// <summary>A fighter in the character's PvE team (slot pos), with one value for its fighting values.</summary>
        Gladiatus Fighter(Player p, uint pos, uint power, params uint[] skills)
        {
            // hp is twice the power. Power 60 gives 120, the menu's bodyValue, and power 50 gives
            // 100, the body hp the blow test expects to stay whole.
            Gladiatus g = GameFixture.Fighter(p, game.servers.accounts.NewGuid(), "fighter" + pos, state: Gladiatus.State.BATTLE, hp: power * 2, skills: skills);
            g.battle_type = (uint)Beltefen.ArenaType.ARENA_TYPE_BLACK;
            g.battle_team_pos = pos;
            // Attack, defence and hit all take the power. The other values are fixed, and some
            // tests change them afterwards: speed 30 in the boss test, and hit, crit and dodge in
            // the blow test.
            g.attack = g.defence = g.hit = power;
            g.dodge = 5;
            g.block = 20;
            g.block_rate = 5;
            g.crit = 150;
            g.crit_rate = 5;
            g.parry = g.parry_rate = 0;
            g.speed = 60;
            return g;
        }

        /// <summary>The fighter wears the sword in its weapon slot, the sword's attack (+6) added to its own.</summary>
        static Gladiatus Armed(Player p, Gladiatus fighter, Beltefen.Item sword)
        {
            // The sword's +6 goes both onto the item and onto the fighter's attack. Power 60 armed
            // therefore starts at 66 and drops back to 60 once the sword is gone.
            sword.extend.Add(new Beltefen.Item.EquipProp { type = GladiatusPropertyType.ATTACK, value = 6 });
            p.items.Add(sword);
            // Slot 4 is the weapon slot, and the gear test waits on equipmentItem[4] for the same
            // sword.
            fighter.equipments[4] = sword.guid;
            fighter.attack += 6;
            return fighter;
        }

        /// <summary>
        /// The arena screen as its prefab is (blank 002_Game/res/objects/Arena.prefab lists it),
        /// taken as the player does to a PvE level's preparation: PvE, the location, the level.
        /// </summary>
        internal static ArenaPvePrepareHandler Prepare(int location, int level)
        {
            // The gear and bag panels are made before the arena screen, so they exist when the
            // preparation opens them.
            GearPanels();
            arenaHandler arena = GameFixture.Prefab<arenaHandler>("Arena");
            ArenaPvePrepareHandler prepare = arena.panelPvePrepare;
            prepare.listItemPrefab = Prefab("property", typeof(propertyItem));
            GameFixture.Build<propertyItem>(prepare.listItemPrefab);
            // Each slot takes the equipment type whose value is its index, so
            // SelectSlot(EQUIPMENT_WEAPON) reaches the slot at that type's index.
            for (int i = 0; i < prepare.equipSlots.slots.Length; i++)
                prepare.equipSlots.slots[i].type = (Gladiatus.EquipmentType)i;
            // From here on the handler is read through arenaHandler.instance, not through the
            // component Prefab returned.
            arena = arenaHandler.instance;
            arena.panelSelect.OnEnterClicked(ArenaType.Type.ARENA_PVE);
            // location and level count from 1. For example, Prepare(1, 2) reads map location 0 and
            // that location's level at index 1.
            map_location ml = Game.arena.GetMapLocation(location - 1);
            arena.EnterMapLocation(ml);
            arena.EnterMapLevel(ml.levels[level - 1]);
            // One frame lets the preparation panel update before the caller clicks its start
            // button.
            EngineLoop.Step();
            return arena.panelPvePrepare;
        }

        /// <summary>The preparation's panels of a piece of gear and of the bag, as their prefabs are.</summary>
        internal static void GearPanels()
        {
            GameFixture.Prefab<equipInfoPanel>("EquipInfo").panelEquipInfo.listItemPrefab = Prefab("propertyLine", typeof(UILabel));
            GroupBag bag = GameFixture.Prefab<GroupBag>("GroupBag");
            bag.listItemPrefab = Prefab("bagSlot");
            GameFixture.Build<bagSlot>(bag.listItemPrefab);
        }

        static void Click(Component c)
        {
            // A frame runs before the click, so panels opened by the previous call have had their
            // frame and their buttons respond.
            EngineLoop.Step();
            UICamera.Notify(c.gameObject, "OnClick", null);
        }

        static void InBattle()
        {
            // Waits for the procedure to reach "battle" and finish changing, then one more frame
            // lets the content built in OnLevelLoaded start.
            Until(() => Game.procedure.CurrentProcedure == "battle" && !Game.procedure.ChangingProcedure);
            EngineLoop.Step();
        }

        /// <summary>Clicks the battle's start button (bound as the scene binds it) and lets the fight run, twenty times as fast, until its end.</summary>
        static void Fight(Func<bool> end)
        {
            // The scene's binding of the start button is added here, so the click reaches
            // startButtonClicked.
            battle.startButton.onClick.Add(new EventDelegate(battle.startButtonClicked));
            Click(battle.startButton);
            Run(end);
        }

        /// <summary>Lets the fight run, twenty times as fast, until end.</summary>
        static void Run(Func<bool> end)
        {
            // timeScale 20 makes each frame's game time twenty times as long, so the fight's timed
            // waits pass quickly.
            Time.timeScale = 20;
            try
            {
                // Frames without the loop's pacing: the fight's steps wait for frames, not time.
                float until = Time.realtimeSinceStartup + 60;
                // Gives up after 60 real seconds, measured with realtimeSinceStartup because that
                // value is not scaled by timeScale.
                while (!end() && Time.realtimeSinceStartup < until)
                    EngineLoop.Step();
                // end() is checked once more, so a timeout fails here with a clear message.
                Assert.True(end(), "the fight did not end");
            }
            finally
            {
                // timeScale is global, so it is reset even when the assertion throws. Otherwise
                // later tests would run at twenty times speed.
                Time.timeScale = 1;
            }
        }

        /// <summary>The texts that rose over a fighter in the fight (its HUD text follows it).</summary>
        static string[] Texts(GladiatorInArena2 g)
        {
            // Keeps the HUD followers whose target is this fighter's figure, then gathers every
            // text entry under them. A fighter with no texts gives an empty array.
            return HUDRoot.go.GetComponentsInChildren<UIFollowTarget>().Where(f => f.target == g.gs.transform)
                .SelectMany(f => f.GetComponentsInChildren<HUDText>()).SelectMany(t => t.entries).Select(e => e.text).ToArray();
        }

        static Aura Aura(uint skill, int level)
        {
            // Aura levels count from 1, so Aura(2, 1) is skill 2's first aura.
            return Game.skillmgr.GetSkill(skill).auras[level - 1];
        }

        internal static T Shown<T>() where T : Component
        {
            // Returns the first component of type T under the end panel that is active in the
            // hierarchy, or null. The tests poll it to see which flag or panel is up.
            return battle.endPanel.GetComponentsInChildren<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy);
        }

        /// <summary>Back home from the battle, with the arena screen that home reopens after a battle closed.</summary>
        internal static void Home(Action end)
        {
            end();
            Until(() => Game.procedure.CurrentProcedure == "home" && !Game.procedure.ChangingProcedure);
            EngineLoop.Step();
            // Home may reopen the arena screen after a battle. It is hidden, so each test ends at
            // home with no screen over it.
            GameObject arena = GameObject.Find("Arena(Clone)");
            if (arena != null)
                arena.SetActive(false);
            EngineLoop.Step();
        }
        #endregion

        [Fact]
        public void StartingAPveLevelEntersTheBattleWithBothTeams()
        {
            // Two fighters with power 30 fill team slots 0 and 1.
            Player p = game.EnterHome("battle_start", x => { Fighter(x, 0, 30); Fighter(x, 1, 30); });
            ArenaPvePrepareHandler prepare = Prepare(1, 1);

            Click(prepare.btnStart);
            Until(() => Game.procedure.CurrentProcedure == "battle" && !Game.procedure.ChangingProcedure);

            // The home team counts two. Index 2 is the first enemy, and index 3 is empty, so this
            // level puts one enemy against them.
            Assert.Equal(2, Game.arena._listHomeGladiatorData.Count);
            Assert.NotNull(Game.arena.GetGladiator(2));
            Assert.Equal("新兵", Game.arena.GetGladiator(2).data.name);
            Assert.Null(Game.arena.GetGladiator(3));
            Home(battle.endButtonClicked);
        }

        [Fact]
        public void AWonFightIsScoredRewardedAndWearsTheGearThenTheEndReturnsHome()
        {
            Gladiatus fighter = null;
            // The sword has 1 wear of 50, so one fight uses it up: it leaves the bag and the
            // player's items, and attack falls from 66 to 60.
            Beltefen.Item sword = new Beltefen.Item { guid = 9001, cfgindex = 2001, count = 1, wear = 1, max_wear = 50, bagpos = -5 };
            Player p = game.EnterHome("battle_win", x => fighter = Armed(x, Fighter(x, 0, 60), sword));
            EndPanels();
            Click(Prepare(1, 1).btnStart);
            InBattle();

            Fight(() => Shown<flagPveSuccessHandler>() != null);
            Assert.Equal("得分 " + p.pve_ranks[0], Shown<flagPveSuccessHandler>().textRank.text);
            UICamera.Notify(Shown<flagPveSuccessHandler>().gameObject, "OnClick", null);
            battleStatis statis = Shown<battleStatis>();
            // A start of 5000 coins plus the level's 100 gives 5100, on the client and on the
            // server's player alike. The level moves from 1 to 2.
            Assert.Equal("100", statis.textCoin.text);
            Assert.Equal(5100ul, Game.player.coin);
            Assert.Equal(5100ul, p.coin);
            Assert.Equal(2u, Game.player.pve_level);
            Assert.Equal(2u, p.pve_level);
            Assert.Null(Game.bag.GetItemByGuid(sword.guid));
            Assert.DoesNotContain(sword, p.items);
            Assert.Equal(60, Game.player.FindGladiator(fighter.guid).attack);

            Home(() => Click(statis.btnOk));
        }

        [Fact]
        public void ALostFightInjuresTheTeamAndShowsTheFailedFlag()
        {
            Gladiatus fighter = null;
            // Power 3 gives 6 hp, so the fighter loses.
            Player p = game.EnterHome("battle_lose", x => fighter = Fighter(x, 0, 3));
            EndPanels();
            Click(Prepare(1, 1).btnStart);
            InBattle();

            Fight(() => Shown<flagFailedHandler>() != null);
            GladiatorData gd = Game.player.FindGladiator(fighter.guid);
            // After the loss, the fighter is in treatment with liveablity 90 and out of team slot
            // [0, 0]. The level and the 5000 coins do not change.
            Assert.Equal(Gladiatus.State.TREAT, gd.state);
            Assert.Equal(90, gd.liveablity);
            Assert.Null(Game.player.team_member[0, 0]);
            Assert.Equal(Gladiatus.State.TREAT, fighter.state);
            Assert.Equal(1u, p.pve_level);
            Assert.Equal(5000ul, Game.player.coin);

            UICamera.Notify(Shown<flagFailedHandler>().gameObject, "OnClick", null);
            Home(() => Click(Shown<battleStatis>().btnOk));
        }

        [Fact]
        public void ClearingTheLastLevelOfTheLastLocationStaysOnIt()
        {
            Player p = game.EnterHome("battle_last", x =>
            {
                // These are the last location and level. After the win, both stay as they are
                // rather than moving on.
                x.pve_location = 2;
                x.pve_level = 3;
                Fighter(x, 0, 100);
            });
            EndPanels();
            Click(Prepare(2, 3).btnStart);
            InBattle();

            Fight(() => Shown<flagPveSuccessHandler>() != null);
            Assert.Equal(2u, Game.player.pve_location);
            Assert.Equal(3u, Game.player.pve_level);
            Assert.Equal(2u, p.pve_location);

            UICamera.Notify(Shown<flagPveSuccessHandler>().gameObject, "OnClick", null);
            Home(() => Click(Shown<battleStatis>().btnOk));
        }

        [Fact]
        public void TheServersRefusalsOfAFightAreShown()
        {
            Player p = game.EnterHome("battle_refused", x => Fighter(x, 0, 30));

            // Level 2 is asked for while pve_level keeps its starting value. The server's refusal
            // comes back as a message box, which the test closes with its yes button.
            ArenaPvePrepareHandler prepare = Prepare(1, 2);
            Click(prepare.btnStart);
            Until(() => GameFixture.ShownBox() != null);
            Assert.Contains("无效的挑战目标", GameFixture.ShownBox().mTextMessage.text);
            Click(GameFixture.ShownBox().mButtonYes);
            Until(() => GameFixture.ShownBox() == null);

            // The team is gone on the server (another device took the fighter out) but not here.
            p.gladiatus[0].state = Gladiatus.State.REST;
            // Going back and entering level 1 again, the start is refused because the server's
            // fighter rests, and the game stays at home.
            arenaHandler.instance.Back();
            arenaHandler.instance.EnterMapLevel(Game.arena.GetMapLocation(0).levels[0]);
            Click(arenaHandler.instance.panelPvePrepare.btnStart);
            Until(() => GameFixture.ShownBox() != null);
            Assert.Contains("竞技场队伍为空", GameFixture.ShownBox().mTextMessage.text);
            Click(GameFixture.ShownBox().mButtonYes);
            Until(() => GameFixture.ShownBox() == null);
            Assert.Equal("home", Game.procedure.CurrentProcedure);
            arenaHandler.instance.gameObject.SetActive(false);
            EngineLoop.Step();
        }

        [Fact]
        public void TheGuidesDemoFightRunsToItsEndWithoutTheServer()
        {
            // The guide's panel must exist, with a texture on its background, for a character at
            // guide stage 0.
            GameFixture.Prefab<guideHandler>("GuideObject").bg.AddComponent<UITexture>();
            game.servers.accounts.Register("battle_demo", GameFixture.Password);
            GameServer.Account a = game.servers.accounts.Find("battle_demo");
            // Guide stage 0 makes logging in start the demo fight directly, without going home
            // first.
            game.servers.accounts.CreateCharacter(a, "battle_demo", 1, 1).guide_stage = 0;
            loginUiHandler login = game.ToLogin();
            login.nameInput.value = "battle_demo";
            login.passwordInput.value = GameFixture.Password;
            UICamera.Notify(login.enterGame.gameObject, "OnClick", null);
            InBattle();

            // The demo runs level_show with six fighters, guids 1 to 6, three of them on the home
            // team.
            Assert.Equal("level_show", Game.arena.levelName);
            Assert.Equal(new ulong[] { 1, 2, 3, 4, 5, 6 }, Enumerable.Range(0, 6).Select(i => Game.arena.GetGladiator(i).data.guid));
            Assert.Equal(3, Enumerable.Range(0, 6).Count(i => Game.arena.GetGladiator(i).home));
            Fight(() => Game.arena.over);
            // The fight is over once at least one of the six fighters has died.
            Assert.Contains(Enumerable.Range(0, 6), i => Game.arena.GetGladiator(i).death);
            // Half a second later, neither the win flag nor the failed flag has shown: the demo
            // ends without a result flag.
            EngineLoop.RunFor(0.5);
            Assert.Null(Shown<flagPveSuccessHandler>());
            Assert.Null(Shown<flagFailedHandler>());
            game.ToLogin();
        }

        [Fact]
        public void TheMainMenuListsTheFightersLooksUpTheAddressAndEntersTheArena()
        {
            game.EnterHome("battle_menu", x => Fighter(x, 0, 60));
            // Changing to "main" loads through the loading level, which makes OnLevelLoaded build
            // the menu.
            Game.procedure.ChangeProcedure("main", "main");
            Until(() => Game.procedure.CurrentProcedure == "main" && !Game.procedure.ChangingProcedure);
            EngineLoop.Step();

            // A row is named "G_" followed by the fighter's name. Power 60 shows as damage 60 and
            // body 120.
            Transform row = menu.list.listGridRoot.transform.Find("G_fighter0");
            Assert.Equal("60", row.Find("damageValue").GetComponent<UILabel>().text);
            Assert.Equal("120", row.Find("bodyValue").GetComponent<UILabel>().text);

            // With location services off, the place text shows the message below. Sending the
            // request then fills the place text from the server's lookup.
            menu.onGotLonglatClicked();
            Assert.Equal("!Input.location.isEnabledByUser", menu.place.text);
            menu.onSendRequestClicked();
            Until(() => menu.place.text != "!Input.location.isEnabledByUser");
            Assert.Equal("39.909,116.23 (127.0.0.1)", menu.place.text);

            // The menu leads to the equipment show and to home, each waited for until its
            // procedure has finished changing.
            menu.onEnterEquiptShowClicked();
            Until(() => Game.procedure.CurrentProcedure == "show" && !Game.procedure.ChangingProcedure);
            menu.onEnterHomeClicked();
            Until(() => Game.procedure.CurrentProcedure == "home" && !Game.procedure.ChangingProcedure);

            Game.procedure.ChangeProcedure("main", "main");
            Until(() => Game.procedure.CurrentProcedure == "main" && !Game.procedure.ChangingProcedure);
            EngineLoop.Step();
            menu.onEnterArenaClicked();
            InBattle();
            Assert.Equal("fighter0", Game.arena.GetGladiator(0).data.name);
            Assert.Equal("新兵", Game.arena.GetGladiator(1).data.name);
            Home(battle.endButtonClicked);
        }

        [Fact]
        public void GearIsTakenOffAndPutOnInThePreparation()
        {
            Gladiatus fighter = null;
            // This sword is at full wear, 50 of 50, so only the equipping changes it.
            Beltefen.Item sword = new Beltefen.Item { guid = 9002, cfgindex = 2001, count = 1, wear = 50, max_wear = 50, bagpos = -5 };
            Player p = game.EnterHome("battle_gear", x => fighter = Armed(x, Fighter(x, 0, 30), sword));
            ArenaPvePrepareHandler prepare = Prepare(1, 1);
            GladiatorData gd = Game.player.FindGladiator(fighter.guid);

            // Choosing the weapon slot opens the gear info. Taking the sword off clears slot 4,
            // puts it into the bag and lowers attack from 36 to 30 on both sides.
            prepare.equipSlots.SelectSlot(Gladiatus.EquipmentType.EQUIPMENT_WEAPON);
            Click(equipInfoPanel.instance.panelEquipInfo.btnUnequip);
            Until(() => gd.equipmentItem[4] == 0);
            Assert.Equal(30, gd.attack);
            Assert.Equal(30u, fighter.attack);
            Assert.True(Game.bag.GetItemByGuid(sword.guid).bagpos >= 0);

            // The first switch opens the bag, clicking its first slot picks the sword, and the
            // second switch puts it back on, raising attack to 36 again.
            Click(equipInfoPanel.instance.panelEquipInfo.btnSwitch);
            Assert.True(GroupBag.instance.gameObject.activeSelf);
            EngineLoop.Step();
            UICamera.Notify(GroupBag.instance.listRoot.GetComponentInChildren<bagSlot>().gameObject, "OnClick", null);
            Click(equipInfoPanel.instance.panelEquipInfo.btnSwitch);
            Until(() => gd.equipmentItem[4] == sword.guid);
            Assert.Equal(36, gd.attack);
            Assert.Equal(36u, fighter.attack);

            arenaHandler.instance.gameObject.SetActive(false);
            EngineLoop.Step();
        }

        [Fact]
        public void ABlowCritsAndIsBlockedAndAHugeDodgeIsNeverHit()
        {
            Player p = game.EnterHome("battle_blow", x =>
            {
                Gladiatus g = Fighter(x, 0, 50);
                // Hit 0 and a dodge of one million keep the enemy from ever landing a blow. Crit
                // rate 100 makes every blow a crit.
                g.hit = 0;
                g.crit = 200;
                g.crit_rate = 100;
                g.dodge = 1000000;
            });
            EndPanels();
            Click(Prepare(1, 1).btnStart);
            InBattle();
            GladiatorInArena2 home = Game.arena.GetGladiator(0), enemy = Game.arena.GetGladiator(1);
            // The enemy is changed after the battle starts: no dodge, a block on every blow, and
            // half of each blow blocked.
            enemy.data.SetProp(GladiatusPropertyType.DODGE, 0);
            enemy.data.SetProp(GladiatusPropertyType.BLOCK_RATE, 100);
            enemy.data.SetProp(GladiatusPropertyType.BLOCK, 50);

            Fight(() => Shown<flagPveSuccessHandler>() != null);
            // Every blow hits (no dodge), crits (rate 100) at 200% and is half blocked (block 50).
            string[] blows = Texts(enemy).Where(t => t.StartsWith("暴击")).ToArray();
            string[] blocks = Texts(enemy).Where(t => t.Trim().StartsWith("格挡")).ToArray();
            Assert.NotEmpty(blows);
            Assert.Equal(blows.Length, blocks.Length);
            // A crit text carries its damage after the '-'. A block text carries its amount after
            // its first two characters.
            int dealt = int.Parse(blows[0].Split('-')[1]), blocked = int.Parse(blocks[0].Trim().Substring(2));
            // 50² / (50 + 6) is 44.6, times the roll (0.95 to 1.04), doubled and floored; half blocked.
            Assert.InRange(dealt + blocked, 84, 92);
            // Integer halving. For example, a total of 88 has 44 blocked and 44 dealt.
            Assert.Equal((dealt + blocked) / 2, blocked);
            // The home fighter shows dodge texts, and its body keeps the full 100 from power 50.
            Assert.Contains("闪避", Texts(home));
            Assert.Equal(100, home.data.getPartHp(GladiatorData.BodyPart.Body));

            UICamera.Notify(Shown<flagPveSuccessHandler>().gameObject, "OnClick", null);
            Home(() => Click(Shown<battleStatis>().btnOk));
        }

        [Fact]
        public void ArmourTakesABlowFirstAndTheBodyOrTwoPartsKill()
        {
            // The helmet sits in slot 1, the head, with 20 armour, and its +10 dodge is also added
            // to the fighter (5 + 10 = 15).
            Beltefen.Item helmet = new Beltefen.Item { guid = 9003, cfgindex = 20001, count = 1, wear = 50, max_wear = 50, bagpos = -2 };
            Player p = game.EnterHome("battle_death", x =>
            {
                x.pve_level = 2;
                Fighter(x, 0, 30);
                Gladiatus g = Fighter(x, 1, 30);
                helmet.extend.Add(new Beltefen.Item.EquipProp { type = GladiatusPropertyType.DODGE, value = 10 });
                x.items.Add(helmet);
                g.equipments[1] = helmet.guid;
                g.parts[1].armor_hp = 20;
                g.dodge += 10;
            });
            Click(Prepare(1, 2).btnStart);
            InBattle();
            GladiatorInArena2 a = Game.arena.GetGladiator(0), b = Game.arena.GetGladiator(1), enemy = Game.arena.GetGladiator(2);

            // Armour takes a blow first. 15 leaves 5 armour and the head's 60 hp whole. The next
            // 10 uses the last 5 armour and takes 5 from the hp, leaving 55.
            b.damage(15, GladiatorData.BodyPart.Head, 0, false, false);
            Assert.Equal(5, b.data.getPartArmorHp(GladiatorData.BodyPart.Head));
            Assert.Equal(60, b.data.getPartHp(GladiatorData.BodyPart.Head));
            b.damage(10, GladiatorData.BodyPart.Head, 0, false, false);
            Assert.Equal(0, b.data.getPartArmorHp(GladiatorData.BodyPart.Head));
            Assert.Equal(55, b.data.getPartHp(GladiatorData.BodyPart.Head));
            // With the armour broken, the helmet's 10 dodge is lost, leaving 5. recover brings it
            // back to 15.
            Assert.Equal(5, b.data.dodge);
            b.recover();
            Assert.Equal(15, b.data.dodge);

            // A body blow kills at once. The enemy survives a head blow and dies only when a
            // second part, the arm, is lost.
            a.damage(1000, GladiatorData.BodyPart.Body, 0, false, false);
            Assert.True(a.death);
            enemy.damage(1000, GladiatorData.BodyPart.Head, 0, false, false);
            Assert.False(enemy.death);
            enemy.damage(1000, GladiatorData.BodyPart.Arm, 0, false, false);
            Assert.True(enemy.death);
            Assert.False(Game.arena.over);
            // The fight goes on while b lives, and b is the next living home fighter.
            Assert.Same(b, Game.arena.GetNextAliveGladiator(true));
            Home(battle.endButtonClicked);
        }

        [Fact]
        public void AurasStackReplaceRotateTickExpireAndSkillsFireByTheirRules()
        {
            Player p = game.EnterHome("battle_aura", x => Fighter(x, 0, 30, 2, 1, 5));
            Click(Prepare(1, 1).btnStart);
            InBattle();
            GladiatorInArena2 g = Game.arena.GetGladiator(0), enemy = Game.arena.GetGladiator(1);

            // The same level stacks up to its layers, a stronger one replaces it, a weaker one is ignored.
            g.add_aura(Aura(2, 1));
            // Each layer of skill 2's first-level aura adds 3 attack. Three adds stop at 2 layers,
            // 30 + 6 = 36.
            g.add_aura(Aura(2, 1));
            g.add_aura(Aura(2, 1));
            Assert.Equal(36, g.data.attack);
            Assert.Equal(2u, g.auras[0].layer);
            // The level 2 aura replaces it with a single layer that gives the same 36.
            g.add_aura(Aura(2, 2));
            Assert.Equal(36, g.data.attack);
            Assert.Equal(1u, g.auras[0].layer);
            // The weaker level 1 aura is then ignored, and attack stays at 36.
            g.add_aura(Aura(2, 1));
            Assert.Equal(36, g.data.attack);
            // Each turn ticks the auras; one ends with its duration.
            for (int i = 0; i < 3; i++)
                g.update_auras();
            // After three ticks, the aura's duration ends and attack returns to 30.
            Assert.Null(g.auras[0]);
            Assert.Equal(30, g.data.attack);

            // A fifth aura pushes out the oldest, undoing it.
            g.add_aura(Aura(1, 1));
            // There are four aura slots. The fifth aura added pushes out the first one, skill 1's.
            g.add_aura(Aura(2, 1));
            g.add_aura(Aura(4, 1));
            g.add_aura(Aura(7, 1));
            g.add_aura(Aura(3, 1));
            Assert.Equal(new uint[] { 2, 4, 7, 3 }, g.auras.Select(a => a.aura.skillid));
            // The pushed-out -2 is undone and the new +2 applied; the all-out strike cost 5% of the body for a sure crit.
            Assert.Equal(32, g.data.defence);
            // The all-out strike took 5% of the body's 60, 3 hp, leaving 57. Attack is 30 plus one
            // layer of skill 2's +3.
            Assert.Equal(57, g.data.getPartHp(GladiatorData.BodyPart.Body));
            Assert.True(g.force_crit);
            Assert.Equal(33, g.data.attack);
            g.remove_all_auras();

            // A bleed ticks its damage; a cleanse at a block removes a debuff.
            g.add_aura(Aura(5, 1));
            // One bleed tick takes 2 more, 57 to 55.
            g.update_auras();
            Assert.Equal(55, g.data.getPartHp(GladiatorData.BodyPart.Body));
            // Adding skill 6's aura leaves no debuff among the auras.
            g.add_aura(Aura(6, 1));
            Assert.DoesNotContain(g.auras, a => a != null && a.aura.debuff);

            // The bleed is bound to a crit: the target bleeds.
            g.on_skill_event(Skill.EventType.EVENT_CRIT, g, enemy);
            // Skill 5's crit event puts its bleed on the target, not on the attacker.
            Assert.Equal(5u, enemy.auras[0].aura.skillid);

            // An active skill is picked by its rate's slice of a 0..99 roll: 12 for the shout, 12 for the strike.
            Game.arena.SetRng(new dorvaVik.Network.LFSR113(1, 2, 3, 4));
            dorvaVik.Network.LFSR113 roll = new dorvaVik.Network.LFSR113(1, 2, 3, 4);
            for (int i = 0; i < 50; i++)
            {
                int r = (int)roll.rgen(0, 99);
                GladiatorInArena2.SkillInArena picked = g.gen_skill();
                Assert.Equal(r <= 12 ? 2u : r <= 24 ? 1u : uint.MaxValue, picked == null ? uint.MaxValue : picked.skill.id);
            }
            Home(battle.endButtonClicked);
        }

        [Fact]
        public void ABossFightFromItsCardAnswersTheQteAndKeepsTheDamageForThatBoss()
        {
            // The fighter is slower than the boss (speed 40), which takes the first turn.
            game.EnterHome("battle_boss", x => Fighter(x, 0, 30).speed = 30);
            // The end panels and the gear panels are made before the boss's card is opened.
            EndPanels();
            GearPanels();
            // The boss's figure needs a transform for attackTargetPos.
            BossShow figure = Figure<BossShow>("boss_003");
            figure.attackTargetPos = Child(figure.gameObject, "target").transform;
            // Opens the arena through the bar's arena button and waits for boss 103's card in the
            // list.
            arenaHandler arena = ArenaTests.Open(bar => bar.btnArena);
            Until(() => ArenaTests.Entries<ArenaTypeAncient>(arena.panelSelect.listRoot).Any(x => x.boss_id == 103));
            Click(ArenaTests.Entries<ArenaTypeAncient>(arena.panelSelect.listRoot).Single(x => x.boss_id == 103).btnEnter);
            // The card is ready once it shows the boss's name.
            Until(() => arena.panelBossStatis.textName.text == "角斗士之王");
            Click(arena.panelBossStatis.btnStart);
            Click(arena.panelPvePrepare.btnStart);
            InBattle();

            // The enemy at index 1 is a BossInArena, and the scene's boss board is active.
            BossInArena boss = Assert.IsType<BossInArena>(Game.arena.GetGladiator(1));
            bossStatistBoard board = (bossStatistBoard)battle.bossVisitorBoard;
            Assert.True(board.gameObject.activeSelf);
            // The board shows its total as two values split by '/'. The first is what the boss has
            // left.
            int before = int.Parse(board.TotalValue.text.Split('/')[0]);
            // A seed whose first draws (the turn's record, then the skill's roll of at most 20) give the boss's first turn its QTE skill.
            uint seed = 0;
            // Tries seeds 1, 2, 3 and so on until the first draw (0 to 999) is followed by a skill
            // roll of at most 20.
            dorvaVik.Network.LFSR113 rolls;
            do
            {
                rolls = new dorvaVik.Network.LFSR113(++seed, 2, 3, 4);
                rolls.rgen(0, 999);
            } while (rolls.rgen(0, 99) > 20);
            Game.arena.SetRng(new dorvaVik.Network.LFSR113(seed, 2, 3, 4));
            // The fight runs until the boss's QTE starts.
            Fight(() => battle.qte_processing);

            // Each shape that the QTE shows, drawn in turn: a block, and the fighter strikes back.
            foreach (UITextureDynamic icon in battle.qteIndicatorIcon)
                GuideTests.Draw(icon.texPath.Substring("Indicator/".Length));
            // Drawing every shown shape answers the QTE.
            Assert.True(battle.qte_success);
            Run(() => Shown<flagBossDoneHandler>() != null);
            // The blows took the leg first (leg, arm, head, body) and the board shows what is left, armour included.
            int leg, body;
            // The out value is compared with the part's hp. The leg was hit, and the body was not.
            Assert.True(boss.data.getPartHp(GladiatorData.BodyPart.Leg, out leg) < leg);
            Assert.Equal(boss.data.getPartHp(GladiatorData.BodyPart.Body, out body), body);
            int after = int.Parse(board.TotalValue.text.Split('/')[0]);
            Assert.True(after < before);
            // After the fight, the board's remaining value is the four parts' hp plus their
            // armour.
            Assert.Equal(after, Enumerable.Range(0, 4).Sum(i => boss.data.getPartHp((GladiatorData.BodyPart)i) + boss.data.getPartArmorHp((GladiatorData.BodyPart)i)));

            // The damage is what follows the flag's label.
            string dealt = Shown<flagBossDoneHandler>().textDamage.text.Substring("本次伤害：".Length);
            Assert.NotEqual("0", dealt);
            UICamera.Notify(Shown<flagBossDoneHandler>().gameObject, "OnClick", null);
            // On a first fight, the running total equals this fight's damage.
            Assert.StartsWith("本次伤害：" + dealt + "\n累计伤害：" + dealt + "\n", Shown<battleStatis>().textBossStatis.text);
            Click(Shown<battleStatis>().btnOk);
            Until(() => Game.procedure.CurrentProcedure == "home" && !Game.procedure.ChangingProcedure);

            // Home shows the boss's card again with the damage; it is kept for that boss only.
            arena = arenaHandler.instance;
            // Home reopens the boss's card, showing the running damage.
            Until(() => arena.panelBossStatis.textDamage.text == "累计伤害：" + dealt);
            arena.Back();
            // The list has three bosses. Boss 103 keeps the damage, and boss 101 still shows 0.
            Until(() => ArenaTests.Entries<ArenaTypeAncient>(arena.panelSelect.listRoot).Length == 3);
            Assert.Equal("伤害：" + dealt, ArenaTests.Entries<ArenaTypeAncient>(arena.panelSelect.listRoot).Single(x => x.boss_id == 103).textDamage.text);
            Assert.Equal("伤害：0", ArenaTests.Entries<ArenaTypeAncient>(arena.panelSelect.listRoot).Single(x => x.boss_id == 101).textDamage.text);
            arena.gameObject.SetActive(false);
            EngineLoop.Step();
        }
    }
}
