using System;
using System.Linq;
using Beltefen;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("game")]
    public class GuideTests
    {
        readonly GameFixture game;

        public GuideTests(GameFixture game)
        {
            this.game = game;
        }

        #region helpers
        static void Click(GameObject go)
        {
            UICamera.Notify(go, "OnClick", null);
        }

        static bool Frames(Func<bool> done, double seconds = 10)
        {
            return EngineLoop.RunUntil(done, seconds);
        }

        /// <summary>The guide's overlay that the current procedure made.</summary>
        static guideHandler Guide()
        {
            return GameObject.Find("UI Root (2D)").GetComponentsInChildren<guideHandler>().LastOrDefault();
        }

        /// <summary>Waits for the guide to have typed its talk out, and ends it with a tap.</summary>
        static void Talk(string text)
        {
            Func<bool> shown = () => Guide() != null && Guide().textContent.text == text && Guide().spriteNext.activeSelf;
            Fast(shown, "no talk: " + text);
            // The speakers' slides end after the typing may have begun; a tap then would only finish it.
            Fast(() => false, null, 0.1f);
            Assert.True(shown());
            Click(Guide().bg);
            EngineLoop.Step();
        }

        /// <summary>The guide's arrow and notice shown on the object registered under id; a touchable one is lifted above the dimmed screen.</summary>
        static void Pointed(GuideObjectIndex id, string notice, bool lifted = true)
        {
            Assert.True(Guide().spriteArrow.activeSelf);
            Assert.Equal(notice, Guide().textNotice.text);
            Transform target = Game.guide.GetNoticeObject(id);
            Assert.NotNull(target);
            Assert.Equal(lifted, target.parent == Guide().transform);
        }

        /// <summary>Taps the object the guide points at with notice.</summary>
        static void Tap(GuideObjectIndex id, string notice, bool lifted = true)
        {
            Pointed(id, notice, lifted);
            Click(Game.guide.GetNoticeObject(id).gameObject);
            EngineLoop.Step();
        }

        /// <summary>Answers the box on screen with yes.</summary>
        static void Yes()
        {
            Fast(() => GameFixture.ShownBox() != null, "no message box");
            EngineLoop.Step();
            Click(GameFixture.ShownBox().mButtonYes.gameObject);
        }

        /// <summary>Steps frames twenty times as fast (the fight's steps wait for frames, not time) until done.</summary>
        static void Fast(Func<bool> done, string failure = "timed out", float seconds = 30)
        {
            Time.timeScale = 20;
            try
            {
                float until = Time.realtimeSinceStartup + seconds;
                while (!done() && Time.realtimeSinceStartup < until)
                    EngineLoop.Step();
            }
            finally
            {
                Time.timeScale = 1;
            }
            if (failure != null)
                Assert.True(done(), failure);
        }

        /// <summary>The battle's start button, taking touches through its collider and bound as the scene binds it.</summary>
        static void StartFight(ArenaShowManager battle)
        {
            battle.startButton.onClick.Add(new EventDelegate(battle.startButtonClicked));
            Click(battle.startButton.gameObject);
        }

        static void InBattle()
        {
            Assert.True(Frames(() => Game.procedure.CurrentProcedure == "battle" && !Game.procedure.ChangingProcedure, 30));
            ArenaShowManager.instance.startButton.gameObject.AddComponent<BoxCollider>();
        }

        internal static void Draw(string shape)
        {
            PointCloudGesture g = new PointCloudGesture { RecognizedTemplate = new PointCloudGestureTemplate { name = shape } };
            for (int i = 0; i < 8; i++)
                g.RawPoints.Add(new PointCloudRegognizer.Point(new Vector2(100 + i * 10, 200)));
            ArenaShowManager.instance.OnCustomGesture(g);
        }

        /// <summary>The panels a fight's end and the home's arena screen load by name, as their prefabs hold them.</summary>
        static void Prefabs()
        {
            // The end's statistics take touches on their button through its collider.
            BattleTests.EndPanels().btnOk.gameObject.AddComponent<BoxCollider>();
            BattleTests.GearPanels();
            // The arena screen's PvE map: its picture, a location's flag, the entry button touched through its collider.
            ArenaPveMapHandler map = GameFixture.Prefab<arenaHandler>("Arena").panelPveMap;
            map.spriteMap.sprite2D = Sprite.Create(new Texture2D(64, 16), new Rect(0, 0, 64, 16), new Vector2(0.5f, 0.5f), 100);
            map.locationPrefab = EngineLoop.CreatePrefab("mapLocation");
            GameFixture.Build<ArenaMapPoint>(map.locationPrefab);
            map.btnEnter.gameObject.AddComponent<BoxCollider>();
        }
        #endregion

        [Fact]
        public void GuideLeadsANewPlayerThroughTheDemoFightAndTheFirstFightHome()
        {
            // The battle scene's content, as the battle tests make it when the level loads.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(BattleTests).TypeHandle);
            GameFixture.Prefab<guideHandler>("GuideObject").bg.AddComponent<UITexture>();
            Prefabs();
            game.servers.accounts.Register("guide_new", GameFixture.Password);
            Player p = game.servers.accounts.CreateCharacter(game.servers.accounts.Find("guide_new"), "guide_new", 0, 1);
            p.guide_stage = 0;
            Gladiatus fighter = new Gladiatus
            {
                guid = game.servers.accounts.NewGuid(), name = "Thracian", type = Gladiatus.Type.WARRIOR, state = Gladiatus.State.BATTLE,
                battle_type = (uint)Beltefen.ArenaType.ARENA_TYPE_BLACK, quality = Quality.QUALITY_NORMAL, liveability = 100,
                attack = 80, defence = 80, hit = 80, speed = 80,
            };
            for (int i = 0; i < (int)Gladiatus.PartType.COUNT; i++)
                fighter.parts.Add(new Gladiatus.PartProperty { hp = 200 });
            p.gladiatus.Add(fighter);
            loginUiHandler login = game.ToLogin();
            login.nameInput.value = "guide_new";
            login.passwordInput.value = GameFixture.Password;
            Click(login.enterGame.gameObject);

            // stage000, the demo fight: its talk, then the start button pointed at above the dimmed screen.
            InBattle();
            Assert.Equal("level_show", Game.arena.levelName);
            Talk("主人！欢迎来到斯巴达克斯，这里是地下竞技场，在您的角斗士上场前，先欣赏一场高水平的战斗吧！");
            ArenaShowManager battle = ArenaShowManager.instance;
            Pointed(GuideObjectIndex.GOI_BATTLE_START_BUTTON, "点击开始战斗");
            StartFight(battle);
            Assert.False(Guide().spriteArrow.activeSelf);

            // Its end leads into the first fight of the player's own (stage001), asked of the server.
            Fast(() => Game.arena.levelName == "pve_1_1");
            Assert.True(Frames(() => Game.procedure.CurrentProcedure == "battle" && !Game.procedure.ChangingProcedure && ArenaShowManager.instance != battle, 30));
            Assert.Contains(game.servers.game.received, m => m is ArenaRequest3 r && r.location == 1 && r.level == 1);
            InBattle();
            battle = ArenaShowManager.instance;
            // The scene holds no level-up panel: the end panel makes one only when the player levels up.
            battle.endPanel.panelLevelUp = null;
            Talk("主人！您的角斗士准备上场了，我们去看看吧。");
            Talk("这个色雷斯人看起来很结实的样子，看看她能干点什么吧。");
            Pointed(GuideObjectIndex.GOI_BATTLE_HOME_BOARD, "我的角斗士", false);
            Talk("左上方为您的角斗士的状态信息。");
            Pointed(GuideObjectIndex.GOI_BATTLE_VISIOTOR_BOARD, "对方的角斗士", false);
            Talk("右上方为对方角斗士的状态信息。");
            Pointed(GuideObjectIndex.GOI_BATTLE_HOME_PART_NOTICE, "不同图形对应不同部位");
            Talk("找准对手的弱点，才能出奇制胜，这里有手势提示");
            Pointed(GuideObjectIndex.GOI_BATTLE_START_BUTTON, "点击“开始战斗”");

            // The fight stops for each gesture the guide teaches; a wrong one is refused and the hint shown again.
            StartFight(battle);
            string[][] lessons =
            {
                new[] { "line", "对手穿着重重的盔甲，不过裸露的手臂和双腿是他的弱点，在屏幕上画“-”攻击手臂" },
                new[] { "stroke", "干得漂亮，在屏幕上画“｜”攻击双腿" },
                new[] { "triangle", "好的，他已经无力再战了，趁机攻击他的胸口，在屏幕画“△”" },
                new[] { "circle", "他已经奄奄一息了，上去砍下他的头颅吧！在屏幕上画“○”" },
            };
            foreach (string[] lesson in lessons)
            {
                Fast(() => Guide().current_content == lesson[1]);
                Assert.False(Guide().spriteArrow.activeSelf);
                Draw(lesson[0] == "circle" ? "line" : "circle");
                Assert.NotNull(Guide().current_content);
                Draw(lesson[0]);
                Assert.Null(Guide().current_content);
            }

            // The won fight's flag, then the first win's talk and the finish button pointed at (stage006 next).
            Fast(() => battle.endPanel.GetComponentsInChildren<flagPveSuccessHandler>().Any(f => f.gameObject.activeInHierarchy));
            Assert.Equal(2u, p.pve_level);
            Click(battle.endPanel.GetComponentsInChildren<flagPveSuccessHandler>().First().gameObject);
            Talk("首次胜利，让我们再挑战一次吧！");
            Pointed(GuideObjectIndex.GOI_BATTLE_FINISH_BUTTON, "点击确定");
            Click(Game.guide.GetNoticeObject(GuideObjectIndex.GOI_BATTLE_FINISH_BUTTON).gameObject);

            // Home: the guide opens the PvE map, talks, and points at the map's entry.
            Assert.True(Frames(() => Game.procedure.CurrentProcedure == "home" && !Game.procedure.ChangingProcedure, 30));
            Talk("让我们继续下一场战斗吧");
            Assert.True(arenaHandler.instance.panelPveMap.gameObject.activeInHierarchy);
            Pointed(GuideObjectIndex.GOI_HOME_ARENA_PVE_MAP_ENTER, "点击进入");
            Assert.True(Game.guide.IsGuiding);

            // Leaving for the login screen ends the guide.
            game.ToLogin();
            Assert.Null(Game.guide);
        }

        [Fact]
        public void ForgeLessonLeadsANewSmithToTheForgedWeapon()
        {
            GameFixture.Prefab<guideHandler>("GuideObject").bg.AddComponent<UITexture>();
            GameFixture.Prefab<makingResultPanel>("MakingResultPanel");
            // Level 3 at stage004 (index 5) with the smith that stage003 made, no proficiency yet, and the weapon's materials.
            game.EnterHome("guide_forge", p =>
            {
                p.level = 3;
                p.guide_stage = 5;
                GameFixture.Fighter(p, game.servers.accounts.NewGuid(), "Smith", Gladiatus.Type.IRONWORKER);
                p.items.Add(new Beltefen.Item { guid = game.servers.accounts.NewGuid(), cfgindex = 1000002, count = 3, bagpos = 0 });
                p.items.Add(new Beltefen.Item { guid = game.servers.accounts.NewGuid(), cfgindex = 1000006, count = 1, bagpos = 1 });
            });
            bottomBarHandler bar = GameFixture.Screen<bottomBarHandler>();
            Yes();
            Talk("主人，您可以为角斗士打造装备了！您可以双击屏幕铁匠铺，或者从“打造”找到他。");
            Pointed(GuideObjectIndex.GOI_HOME_BLACKSMITH, "点击打造", false);
            blacksmithShopHandler h = DecorationTests.OpenForge(bar);
            Talk("为角斗士打造一把趁手的武器");
            Tap(GuideObjectIndex.GOI_HOME_BLACKSMITH_WEAPON_HEAVY, "点击双手武器", false);
            Talk("铁匠能打造的图纸随着熟练度而增加。选择绿色的图纸，成功率比较高！");
            Tap(GuideObjectIndex.GOI_HOME_BLACKSMITH_MAKING_LIST, "点击武器图纸", false);
            Talk("材料充足的情况下，就让铁匠开始打造吧！");
            Talk("这把武器打造出来是什么样？您一定无法想象！它的最终属性，是根据铁匠的手艺决定的！");
            // The new smith may make the drawing pointed at: its confirm box, not a refusal.
            Tap(GuideObjectIndex.GOI_HOME_BLACKSMITH_MAKEING, "点击打造");
            Fast(() => GameFixture.ShownBox() != null, "no message box");
            Tap(GuideObjectIndex.GOI_MESSAGE_BOX_YES, "点击确定");
            Talk("让铁匠加把劲！");
            Tap(GuideObjectIndex.GOI_HOME_BLACKSMITH_SPEEDUP, "点击加速");
            Fast(() => GameFixture.ShownBox() != null, "no message box");
            Tap(GuideObjectIndex.GOI_MESSAGE_BOX_YES, "点击确定");
            Fast(() => Guide().textNotice.text == "点击提取");
            Tap(GuideObjectIndex.GOI_HOME_BLACKSMITH_SPEEDUP, "点击提取");
            Talk("噢！不错的武器，给您的角斗士穿上吧");
            Assert.Contains(Game.bag.GetTypeItemList(BagManager.Type.EQUIPMENT), i => i.data.id == 2001);
            Pointed(GuideObjectIndex.GOI_HOME_BLACKSMITH_RESULT_OK, "点击立即装备", false);
            h.gameObject.SetActive(false);
            UnityEngine.Object.Destroy(bar.gameObject);
        }

        [Fact]
        public void FriendLessonEndsTheGuideWhenTheFriendPanelCloses()
        {
            GameFixture.Prefab<guideHandler>("GuideObject").bg.AddComponent<UITexture>();
            // stage009 (index 9), the last, with the treat, mining and skill lessons done: its end ends the guide.
            game.EnterHome("guide_friend", p => p.guide_stage = 9 | 0x70);
            Yes();
            Talk("您可以探访一下其他的奴隶主，并与他们进行一些不错的”贸易“。");
            friendHander h = SocialTests.OpenFriends();
            Talk("这里是您的好友列表，您可以购买好友作为自己的角斗士参加竞技场，但首先您需要添加一位好友。");
            // Closing the panel ends the lesson and the guide, and the panel goes.
            h.gameObject.SetActive(false);
            EngineLoop.Step();
            Assert.Null(Game.guide);
            Assert.True(h == null);
        }

        [Fact]
        public void NormalBossLessonTalksWhenTheChampionsArmourBreaksAndTheFightGoesOn()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(BattleTests).TypeHandle);
            GameFixture.Prefab<guideHandler>("GuideObject").bg.AddComponent<UITexture>();
            BattleTests.EndPanels();
            BossShow figure = BattleTests.Figure<BossShow>("boss_004");
            figure.attackTargetPos = BattleTests.Child(figure.gameObject, "target").transform;
            // The lessons over, past the levels that start them, and each side lesson done but the 1-5
            // fight's (0x400). One fighter at 1-5 that far outpaces the enemies, and whose blow (no
            // crit) breaks through the champion's leg, arm, head and armour without killing him.
            Player p = game.EnterHome("guide_normal_boss", x =>
            {
                x.guide_stage = 10 | 0x70 | 0x200 | 0x800 | 0x1000;
                x.level = 10;
                x.pve_level = 5;
                Gladiatus g = GameFixture.Fighter(x, game.servers.accounts.NewGuid(), state: Gladiatus.State.BATTLE, hp: 500);
                g.battle_type = (uint)Beltefen.ArenaType.ARENA_TYPE_BLACK;
                g.attack = 250;
                g.hit = g.speed = 1000;
                g.crit_rate = 0;
            });
            Click(BattleTests.Prepare(1, 5).btnStart.gameObject);
            InBattle();
            ArenaShowManager battle = ArenaShowManager.instance;
            // The scene holds no level-up panel: the end panel makes one only when the player levels up.
            battle.endPanel.panelLevelUp = null;

            // The veteran wears the helmet that his preview shows; the champion, a boss, his armour.
            Assert.Equal(1, Game.arena.GetGladiator(1).data.equipment[(int)Gladiatus.EquipmentType.EQUIPMENT_HEAD]);
            BossInArena champion = Assert.IsType<BossInArena>(Game.arena.GetGladiator(2));
            Assert.True(champion.data.getPartArmorHp(GladiatorData.BodyPart.Body) > 0);
            Talk("看来来了个难缠的家伙，我们需要小心应对");
            Pointed(GuideObjectIndex.GOI_BATTLE_START_BUTTON, "点击“开始战斗”");
            StartFight(battle);

            // The armour breaks: the lesson talks, and the fight waits until the talk is read.
            const string praise = "漂亮的一击，他似乎有点招架不住了，加把劲吧！";
            Fast(() => Guide().textContent.text == praise, "no talk: " + praise);
            Assert.Equal(0, champion.data.getPartArmorHp(GladiatorData.BodyPart.Body));
            Assert.False(champion.death);
            Assert.Equal("WAITING_BEGIN", typeof(ArenaManager).GetField("_state", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Game.arena).ToString());
            Talk(praise);
            Fast(() => BattleTests.Shown<flagPveSuccessHandler>() != null, "the fight did not go on to its result");
            Assert.True(champion.death);
            Assert.Equal(2u, p.pve_location);

            // The statistics end the lesson, which opens the boss icon; the guide is done.
            Click(BattleTests.Shown<flagPveSuccessHandler>().gameObject);
            Assert.True(Game.player.IsIconOpened(PlayerManager.IconId.II_BOSS));
            Assert.Null(Game.guide);
            EngineLoop.Step();
            BattleTests.Home(() => Click(BattleTests.Shown<battleStatis>().btnOk.gameObject));
        }
    }
}
