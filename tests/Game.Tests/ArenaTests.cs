/*
 * End-to-end checks of the arena screen. Each test logs a fresh character into home through the
 * shared fixture and builds the arena prefab in code. It opens the arena with a click on the
 * bottom bar, then drives the panels with more clicks and lets the engine run until its condition
 * holds. Server state is seeded before login or changed through the fake server's handlers. The
 * asserts read both the client's view and the server's Player objects. Every test closes the
 * arena, and restarts any PvP round it ended, in a finally block, because all the tests share one
 * fixture.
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
    /// Being in the "game" collection gives every test the same GameFixture through the
    /// constructor. It also keeps xUnit from running these tests in parallel with others in the
    /// collection, which matters because they share one engine loop, one server and static screens
    /// such as arenaHandler.instance.
    /// </summary>
    [Collection("game")]
    public class ArenaTests
    {
        readonly GameFixture game;

        public ArenaTests(GameFixture game)
        {
            this.game = game;
        }

        #region helpers
        /// <summary>A list entry's prefab, handed to the engine under its own name.</summary>
        static GameObject Item<T>() where T : Component
        {
            // The prefab name carries the component type, so each list's entry prefab is
            // registered under its own name and the prefabs of different lists never collide.
            GameObject go = EngineLoop.CreatePrefab("arena-test/" + typeof(T).Name);
            GameFixture.Build<T>(go);
            return go;
        }

        /// <summary>The arena screen as its prefab is (002_Game/res/objects/Arena.prefab lists it): closed, each panel hidden until pushed.</summary>
        static void ArenaPrefab()
        {
            GameObject root = EngineLoop.CreatePrefab("Arena");
            arenaHandler a = GameFixture.Build<arenaHandler>(root);
            // The root starts inactive and every panel is hidden, so the screen shows nothing
            // until a click opens it and pushes a panel.
            root.SetActive(false);
            foreach (Component panel in new Component[] { a.panelSelect, a.panelPveMap, a.panelPveLevel, a.panelPvePrepare, a.panelPvpRankList,
                a.panelTeamManager, a.panelBossStatis, a.panelPvpRankList.arenaPvpRewardTips, a.panelBossStatis.damageRank })
                panel.gameObject.SetActive(false);
            // Each entry of the choice of fights is told which fight it opens. The boss entry
            // prefab is set to the ancient type before it is copied into the list.
            a.panelSelect.panelPve.type = ArenaType.Type.ARENA_PVE;
            a.panelSelect.panelPvp.type = ArenaType.Type.ARENA_PVP;
            a.panelSelect.listItem = Item<ArenaTypeAncient>();
            a.panelSelect.listItem.GetComponent<ArenaTypeAncient>().type = ArenaType.Type.ARENA_ANCIENT;
            a.panelPveMap.locationPrefab = Item<ArenaMapPoint>();
            // The map gets a blank 800×600 texture. At 100 pixels per unit, its sprite spans 8 by
            // 6 units.
            a.panelPveMap.spriteMap.sprite2D = Sprite.Create(new Texture2D(800, 600), new Rect(0, 0, 800, 600), Vector2.zero, 100);
            a.panelPveLevel.prefabItem = Item<ArenaLevelInfoHandler>();
            a.panelPvpRankList.prefabItem = Item<ArenaRankItemHandler>();
            a.panelPvpRankList.arenaPvpRewardTips.listItem = Item<ArenaPvpRewardItem>();
            a.panelBossStatis.damageRank.listItme = Item<bossDamageRankItem>();
            a.panelPvePrepare.listItemPrefab = Item<propertyItem>();
            // Button i sorts by the OrderType whose value is i, so the array must be in the same
            // order as the enum's values.
            for (int i = 0; i < a.panelTeamManager.orderTypeButton.Length; i++)
                a.panelTeamManager.orderTypeButton[i].type = (ArenaTeamManagerTable.OrderType)i;
        }

        /// <summary>The home's bottom bar; a click on its arena (or team) button opens the arena screen.</summary>
        internal static arenaHandler Open(Func<bottomBarHandler, GameObject> button)
        {
            // The prefab is built before the click, so it already exists when the bottom bar opens
            // the arena. Afterwards the bar is destroyed, and the arena is reached through its
            // static instance.
            ArenaPrefab();
            bottomBarHandler bar = GameFixture.Screen<bottomBarHandler>();
            Click(button(bar));
            UnityEngine.Object.Destroy(bar.gameObject);
            return arenaHandler.instance;
        }

        /// <summary>The PvP rank list, entered from the arena's choice of fights.</summary>
        static ArenaPvpRankListHandler Ranks(arenaHandler arena)
        {
            // The returned panel may not hold its data yet, so callers wait with Until for the
            // rank reply before they assert.
            Click(arena.panelSelect.panelPvp.btnEnter);
            return arena.panelPvpRankList;
        }

        static void Close(arenaHandler arena)
        {
            // The step after hiding lets the engine handle the deactivation before the next test
            // reuses the fixture.
            arena.gameObject.SetActive(false);
            EngineLoop.Step();
        }

        static void Click(Component c)
        {
            Click(c.gameObject);
        }

        static void Click(GameObject go)
        {
            // The step comes first, so a click never reaches an object in the same frame that
            // created or showed it.
            EngineLoop.Step();
            UICamera.Notify(go, "OnClick", null);
        }

        static void Until(Func<bool> done, double seconds = 10)
        {
            // RunUntil returns false when the time runs out. The test then fails with "timed out"
            // instead of hanging.
            Assert.True(EngineLoop.RunUntil(done, seconds), "timed out");
        }

        internal static T[] Entries<T>(Component list) where T : Component
        {
            // The activeInHierarchy filter keeps only the entries that are showing, so hidden or
            // leftover list items are never counted.
            return list.GetComponentsInChildren<T>().Where(x => x.gameObject.activeInHierarchy).ToArray();
        }

        /// <summary>Waits for a message box and closes it with its first button; returns its caption and message (unwrapped).</summary>
        static string Answer()
        {
            Until(() => GameFixture.ShownBox() != null);
            MessageBox box = GameFixture.ShownBox();
            // The texts are read before answering, because answering may load the next queued
            // message into this same box.
            string caption = box.mTextCaption.text, shown = box.mTextMessage.text;
            // The box goes, or shows the next message of a queue.
            GameFixture.Answer(box);
            // Newlines are dropped because the box wraps long text, which lets callers match a
            // whole sentence. For example, caption "A" and message "x\ny" give "A:xy".
            return caption + ":" + shown.Replace("\n", "");
        }

        GameServer.Account Account(string name)
        {
            return game.servers.accounts.Find(name);
        }

        GameServer.Handlers Server
        {
            get { return game.servers.game.logic; }
        }

        /// <summary>A warrior of the character; in a team when the type is given.</summary>
        Gladiatus Fighter(Player p, string name, Beltefen.ArenaType team = Beltefen.ArenaType.ARENA_TYPE_INVALID, uint pos = 0)
        {
            // With no team type, the fighter rests with battle_type 0. With a type, the fighter is
            // already in battle for that team at slot pos.
            bool rest = team == Beltefen.ArenaType.ARENA_TYPE_INVALID;
            Gladiatus g = GameFixture.Fighter(p, game.servers.accounts.NewGuid(), name, state: rest ? Gladiatus.State.REST : Gladiatus.State.BATTLE, hp: 50);
            g.battle_type = rest ? 0 : (uint)team;
            g.battle_team_pos = pos;
            g.attack = 10;
            g.defence = 5;
            g.speed = 10;
            return g;
        }

        /// <summary>Another character of the server, for the ranks.</summary>
        Player Rival(string name, Action<Player> seed)
        {
            // The account is registered with the fixture's password and its character is made at
            // once, so the rival already exists on the server before the tested character logs in.
            game.servers.accounts.Register(name, GameFixture.Password);
            Player p = game.servers.accounts.CreateCharacter(Account(name), name, 1, 2);
            seed(p);
            return p;
        }
        #endregion

        [Fact]
        public void ArenaOpensFromTheBottomBarWithItsStatistics()
        {
            // The seed writes rank 7 and three fights on the server before login, so the PvP label
            // must read "7" once the statistics reply has arrived.
            game.EnterHome("arena_entry", p => { p.pvp_rank = 7; p.pvp_battle_count = 3; });
            // The 37 damage recorded for schedule 2 should show on the entry of boss 103.
            Server.AddBossDamage(Account("arena_entry"), 2, 37);

            arenaHandler arena = Open(bar => bar.btnArena);
            try
            {
                ArenaSelectHandler select = arena.panelSelect;
                // Both the statistics reply and all three boss entries must be in before any label
                // is read, and either one can arrive after the other.
                Until(() => arena.arenaStatis != null && Entries<ArenaTypeAncient>(select.listRoot).Length == 3);

                Assert.Equal("7", select.panelPvp.textRank.text);
                ArenaTypeAncient boss = Entries<ArenaTypeAncient>(select.listRoot).Single(x => x.boss_id == 103);
                Assert.Equal("角斗士之王", boss.textName.text);
                Assert.Equal("伤害：37", boss.textDamage.text);
                Assert.StartsWith("排名：", boss.textRank.text);
                Assert.Equal("0点到24点", boss.textTime.text);
                Assert.True(boss.btnEnter.isEnabled);

                // Entering PvE swaps the panels: the map shows and the choice of fights hides.
                Click(select.panelPve.btnEnter);
                Assert.True(arena.panelPveMap.gameObject.activeSelf);
                Assert.False(select.gameObject.activeSelf);
            }
            finally
            {
                Close(arena);
            }
        }

        [Fact]
        public void BossListPagesOnlyTheNewEntriesWhenTheChoiceOfFightsComesBack()
        {
            game.EnterHome("arena_pages");
            arenaHandler arena = Open(bar => bar.btnArena);
            try
            {
                ArenaSelectHandler select = arena.panelSelect;
                Until(() => arena.arenaStatis != null && Entries<ArenaTypeAncient>(select.listRoot).Length == 3);
                Click(select.panelPve.btnEnter);
                // The old reply is kept so the wait below can tell a new reply from it. A new
                // reply proves that going back asked the server again.
                ArenaStatisReply first = arena.arenaStatis;
                Click(arena.panelPveMap.btnBack);
                Until(() => arena.arenaStatis != first);

                // The three bosses fill one page, so nothing lies to the right.
                Assert.False(select.pageRight.activeSelf);
            }
            finally
            {
                Close(arena);
            }
        }

        [Fact]
        public void PvpAndBossStayLockedUntilTheGuideOpensThem()
        {
            GameFixture.Prefab<guideHandler>("GuideObject").bg.AddComponent<UITexture>();
            // Every lesson done, but the PvP and boss icons not yet opened.
            game.EnterHome("arena_locked", p => p.guide_stage = unchecked((int)0xFFE7FFFF));
            arenaHandler arena = Open(bar => bar.btnArena);
            try
            {
                ArenaSelectHandler select = arena.panelSelect;
                Until(() => Entries<ArenaTypeAncient>(select.listRoot).Length == 3);
                Assert.True(select.panelPvp.flagLocked.activeSelf);
                // The count of requests the server has received so far marks where the clicks
                // begin, so the final check looks only at requests sent after this point.
                int sent = game.servers.game.received.Count;

                Click(select.panelPvp.btnEnter);
                Assert.Contains("需要完成地下竞技场1-10的挑战来解锁荣耀角斗场", Answer());
                ArenaTypeAncient boss = Entries<ArenaTypeAncient>(select.listRoot).First();
                Assert.True(boss.flagLocked.activeSelf);
                Click(boss.btnEnter);
                Assert.Contains("需要完成地下竞技场1-5的挑战来解锁上古战场", Answer());

                // Locked entries leave the choice of fights open and send neither an arena info
                // request nor a boss info request.
                Assert.True(select.gameObject.activeSelf);
                Assert.DoesNotContain(game.servers.game.received.Skip(sent), r => r is ArenaInfoRequest || r is BossInfoRequest);
            }
            finally
            {
                Close(arena);
            }
        }

        [Fact]
        public void PveLocationsLevelsPreviewAndNextLocation()
        {
            // Location 2, level 2 means location 1 is finished and location 2 is current, with its
            // levels up to 2 open to enter.
            game.EnterHome("arena_pve", p => { p.pve_location = 2; p.pve_level = 2; });
            arenaHandler arena = Open(bar => bar.btnArena);
            try
            {
                Click(arena.panelSelect.panelPve.btnEnter);
                ArenaPveMapHandler map = arena.panelPveMap;
                // The current location is picked first; the one before it is finished.
                Assert.Equal(2u, map.GetComponentsInChildren<ArenaMapPoint>().Single(x => x.state == ArenaMapPoint.State.OPEN).data.id);
                // Choosing the finished location 1 and entering shows its levels. The Next button
                // is visible because location 2 follows it.
                Click(map.GetComponentsInChildren<ArenaMapPoint>().Single(x => x.data.id == 1));
                Click(map.btnEnter);

                ArenaPveLevelHandler levels = arena.panelPveLevel;
                Assert.Equal(1u, levels.location.id);
                Assert.True(levels.btnNext.gameObject.activeSelf);
                ArenaLevelInfoHandler second = Entries<ArenaLevelInfoHandler>(levels.listRoot).Single(x => x.data.id == 2);
                // Viewing the area of level 2 loads its enemy team as the master, which is shown
                // in the prepare panel.
                Click(second.goViewArea);
                Until(() => arena.master != null);
                Assert.Equal(new[] { "新兵", "角斗奴隶" }, arena.master.gladiatus.Select(g => g.name));
                Assert.True(arena.panelPvePrepare.gameObject.activeSelf);

                Click(arena.panelPvePrepare.btnBack);
                Click(levels.btnNext);
                Assert.True(levels.gameObject.activeSelf);
                Assert.Equal(2u, levels.location.id);
                Assert.Equal(2u, arena.location);
                // One step lets the list rebuild for location 2. The filter then keeps only items
                // whose data belongs to that location, so entries left over from location 1 are
                // not counted.
                EngineLoop.Step();
                ArenaLevelInfoHandler[] items = Entries<ArenaLevelInfoHandler>(levels.listRoot).Where(x => x.data != null && levels.location.levels.Contains(x.data)).ToArray();
                // With pve_level 2, levels 1 and 2 of the current location can be entered and
                // level 3 cannot. Next hides because location 2 is the last one.
                Assert.Equal(new[] { true, true, false }, items.OrderBy(x => x.data.id).Select(x => x.btnEnter.isEnabled));
                Assert.False(levels.btnNext.gameObject.activeSelf);
            }
            finally
            {
                Close(arena);
            }
        }

        [Fact]
        public void NextAfterTheLastLevelOfTheLastLocationStaysOnThatLevel()
        {
            // Location 2, level 3 is the last level of the last location. The last-battle fields
            // make it look as if a PvE fight there had ended with the player choosing Next.
            game.EnterHome("arena_pve_end", p => { p.pve_location = 2; p.pve_level = 3; });
            ArenaPrefab();
            Game.player.lastBattleType = Beltefen.ArenaType.ARENA_TYPE_BLACK;
            Game.player.lastBattleLocation = 2;
            Game.player.lastBattleLevel = 3;
            Game.player.battleEndOp = PlayerManager.BattleEndOp.BEO_NEXT;
            try
            {
                Game.procedure.ChangeProcedure("home", "home");
                // The wait ends only once home has been entered, the procedure change is over, and
                // the prepare panel of the reopened arena is showing.
                Until(() => Game.procedure.CurrentProcedure == "home" && !Game.procedure.ChangingProcedure && arenaHandler.instance.panelPvePrepare.gameObject.activeSelf);

                Assert.Equal(2u, arenaHandler.instance.location);
                Assert.Equal(3u, arenaHandler.instance.level);
            }
            finally
            {
                // Every later test shares these player fields, so they go back to the values of a
                // normal home entry.
                Game.player.lastBattleType = Beltefen.ArenaType.ARENA_TYPE_INVALID;
                Game.player.battleEndOp = PlayerManager.BattleEndOp.BEO_NORMAL;
                Close(arenaHandler.instance);
            }
        }

        [Fact]
        public void TeamTakesAFighterInAndOutWithSlotsUnlockedByLevel()
        {
            // Level 2 unlocks the first two of the five slots, as the locked flags show. Crixus
            // starts resting, so the op button offers to add him.
            Player p = game.EnterHome("arena_team", x => { x.level = 2; Fighter(x, "Crixus"); });
            arenaHandler arena = Open(bar => bar.btnTeam);
            try
            {
                ArenaTeamManagerHandler team = arena.panelTeamManager;
                Assert.True(team.gameObject.activeSelf);
                Assert.Equal("荣耀竞技场队伍", team.textTeamName.text);
                Assert.Equal(new[] { false, false, true, true, true }, team.inBattleGladiator.Select(s => s.locked));
                Assert.Equal("加入队伍", team.textOp.text);

                Click(team.btnOp);
                // Joining puts Crixus at row 1, slot 0 of team_member and in the panel's first
                // slot, sets him to battle with battle_type 1, and switches the button to leaving.
                Until(() => Game.player.team_member[1, 0] != null);
                Assert.Equal("Crixus", Game.player.team_member[1, 0].name);
                Assert.Equal(Game.player.team_member[1, 0], team.inBattleGladiator[0]._gd);
                Assert.Equal(Gladiatus.State.BATTLE, p.gladiatus[0].state);
                Assert.Equal(1u, p.gladiatus[0].battle_type);
                Assert.Equal("退出队伍", team.textOp.text);

                Click(team.btnOp);
                // Leaving clears the slot on both sides and sends Crixus back to rest.
                Until(() => Game.player.team_member[1, 0] == null);
                Assert.Null(team.inBattleGladiator[0]._gd);
                Assert.Equal(Gladiatus.State.REST, p.gladiatus[0].state);
            }
            finally
            {
                Close(arena);
            }
        }

        [Fact]
        public void TeamRefusesALockedSlotAndAClosedPvpArena()
        {
            // Gannicus starts in slot 0 of the PvP team while Oenomaus rests. Slot 1 is locked for
            // this character.
            game.EnterHome("arena_team_locked", x => { Fighter(x, "Gannicus", Beltefen.ArenaType.ARENA_TYPE_AREA_OF_DAY, 0); Fighter(x, "Oenomaus"); });
            arenaHandler arena = Open(bar => bar.btnTeam);
            try
            {
                ArenaTeamManagerHandler team = arena.panelTeamManager;
                int sent = game.servers.game.received.Count;
                // Choosing Oenomaus for the locked slot 1 is refused on the client, and no
                // change-member request reaches the server.
                Click(team.GetComponentsInChildren<ArenaInListGladiator>().First(x => x._gd != null && x._gd.name == "Oenomaus"));
                Click(team.inBattleGladiator[1]);
                Click(team.btnOp);
                Assert.Contains("当前队伍位置处于锁定状态", Answer());
                Assert.DoesNotContain(game.servers.game.received.Skip(sent), r => r is ArenaBattleChangeMemberRequest);

                // Between two rounds the PvP team can't change.
                Server.EndPvpRound();
                try
                {
                    // With the round over, even a swap into the open slot 0 is refused, and
                    // Gannicus stays.
                    Click(team.inBattleGladiator[0]);
                    Click(team.GetComponentsInChildren<ArenaInListGladiator>().First(x => x._gd != null && x._gd.name == "Oenomaus"));
                    Click(team.btnOp);
                    Assert.Contains("荣耀竞技场关闭中，暂时无法替换角斗士。", Answer());
                    Assert.Equal("Gannicus", Game.player.team_member[1, 0].name);
                }
                finally
                {
                    // StartPvpRound runs in finally, so the arena is open again even if an
                    // assertion above fails.
                    Server.StartPvpRound();
                }

                // A chosen locked slot gives way to a free one.
                Click(team.inBattleGladiator[0]);
                // Taking Gannicus out frees slot 0. Asking again for the locked slot 1 then puts
                // Oenomaus into slot 0.
                Click(team.btnOp);
                Until(() => Game.player.team_member[1, 0] == null);
                Click(team.GetComponentsInChildren<ArenaInListGladiator>().First(x => x._gd != null && x._gd.name == "Oenomaus"));
                Click(team.inBattleGladiator[1]);
                Click(team.btnOp);
                Until(() => Game.player.team_member[1, 0] != null);
                Assert.Equal("Oenomaus", Game.player.team_member[1, 0].name);
            }
            finally
            {
                Close(arena);
            }
        }

        [Fact]
        public void PvpRosterListsTheRanksAndShowsARivalsTeam()
        {
            // The rival is made first, with rank 1 and a fighter in the PvP team, so its row and
            // its team are already on the server when the list loads.
            Player rival = Rival("arena_pvp_rival", r => { r.level = 15; r.pvp_rank = 1; r.pvp_battle_count = 4; Fighter(r, "Spartacus", Beltefen.ArenaType.ARENA_TYPE_AREA_OF_DAY, 0); });
            game.EnterHome("arena_pvp", p => { p.level = 15; p.pvp_rank = 2; p.pvp_battle_count = 3; p.pvp_battle_success_count = 2; });
            arenaHandler arena = Open(bar => bar.btnArena);
            try
            {
                ArenaPvpRankListHandler ranks = Ranks(arena);
                Until(() => Entries<ArenaRankItemHandler>(ranks.listRoot).Any(x => x.roster.name == rival.name));
                // 2 wins out of 3 fights is 66.67%, which shows as 66%, so the rate is cut off
                // rather than rounded.
                Assert.Equal("2名", ranks.textRank.text);
                Assert.Equal("胜率66%", ranks.textBattleWinRate.text);
                // A character at level 15 falls in PvP level 1, and so does level 12 in the reward
                // tips test.
                Assert.Equal(1u, arena.pvp_level);
                ArenaRankItemHandler row = Entries<ArenaRankItemHandler>(ranks.listRoot).Single(x => x.roster.name == rival.name);
                // Exactly one row is flagged as the player's own, and it carries rank 2.
                Assert.True(Entries<ArenaRankItemHandler>(ranks.listRoot).Single(x => x.self).roster.rank == 2);

                // Viewing the rival's row loads that character's team as the master, with its rank
                // and its single fighter, in the prepare panel.
                Click(row.btnView);
                Until(() => arena.master != null);
                Assert.Equal(rival.name, arena.master.name);
                Assert.Equal(1u, arena.master.rank);
                Assert.Equal("Spartacus", arena.master.gladiatus.Single().name);
                Assert.True(arena.panelPvePrepare.gameObject.activeSelf);
            }
            finally
            {
                Close(arena);
            }
        }

        [Fact]
        public void PvpRewardTipsListTheTiersOfThePlayersLevel()
        {
            game.EnterHome("arena_pvp_tips", p => p.level = 12);
            arenaHandler arena = Open(bar => bar.btnArena);
            try
            {
                ArenaPvpRankListHandler ranks = Ranks(arena);
                // Waiting for PvP level 1 ensures the rank reply is in before the tips open, since
                // the tiers shown follow the player's level.
                Until(() => arena.pvp_level == 1);
                Click(ranks.btnPvpRewardTips);
                // One step lets the tips list build its entries before they are read.
                EngineLoop.Step();

                ArenaPvpRewardItem first = Entries<ArenaPvpRewardItem>(ranks.arenaPvpRewardTips.listRoot).First();
                Assert.Equal("第1名", first.number.text);
                Assert.Equal("x300", first.count[0].text);
            }
            finally
            {
                Close(arena);
            }
        }

        [Fact]
        public void RoundEndTellsTheRankAndWornOutEquipment()
        {
            Player p = game.EnterHome("arena_pvp_round", x =>
            {
                x.pvp_rank = 4; x.pvp_battle_count = 3;
                // Varro fights in the PvP team wearing two items, out of 40 wear each: one with 2
                // wear left and one with 10.
                Gladiatus g = Fighter(x, "Varro", Beltefen.ArenaType.ARENA_TYPE_AREA_OF_DAY, 0);
                x.items.Add(new Beltefen.Item { guid = 9001, cfgindex = 10001, count = 1, wear = 2, max_wear = 40, bagpos = -1 });
                x.items.Add(new Beltefen.Item { guid = 9002, cfgindex = 20001, count = 1, wear = 10, max_wear = 40, bagpos = -1 });
                g.equipments[0] = 9001;
                g.equipments[1] = 9002;
            });
            try
            {
                // The round end raises two boxes in order: first the rank, then the worn equipment
                // together with the fighter's name.
                Server.EndPvpRound();
                Assert.Contains("恭喜您在荣耀竞技场获得排名 4", Answer());
                string loss = Answer();
                Assert.Contains("Varro", loss);
                Assert.Contains("皮护胸", loss);
                Assert.DoesNotContain("皮头盔", loss);

                // Each item loses 3 wear, so 10 falls to 7. The item at 2 runs out and is removed
                // from the client's bag, the server's items and Varro's first equipment slot.
                Assert.Null(Game.bag.GetItemByGuid(9001));
                Assert.Equal(7u, ((Equipment)Game.bag.GetItemByGuid(9002)).wear);
                // The client's player now has an unclaimed reward and a rank reset to 0.
                Assert.Equal(1u, Game.player.pvp_has_reward);
                Assert.Equal(0u, Game.player.pvp_rank);
                Assert.DoesNotContain(p.items, i => i.guid == 9001);
                Assert.Equal(0ul, p.gladiatus[0].equipments[0]);
                Assert.Equal(7u, p.items.Single(i => i.guid == 9002).wear);
            }
            finally
            {
                Server.StartPvpRound();
            }
        }

        [Fact]
        public void LastRoundsRewardIsClaimedOnceAndItsItemsNeedRoom()
        {
            // Rank 2 with one fight earns a reward when the round ends. Starting from 100 coins
            // and no diamonds makes the added amounts easy to check.
            Player p = game.EnterHome("arena_pvp_reward", x => { x.pvp_rank = 2; x.pvp_battle_count = 1; x.coin = 100; x.diamonds = 0; });
            Server.EndPvpRound();
            Server.StartPvpRound();
            // Ending and restarting the round creates last round's reward. Answer dismisses the
            // round-end box before the arena opens.
            Answer();

            arenaHandler arena = Open(bar => bar.btnArena);
            try
            {
                ArenaPvpRankListHandler ranks = Ranks(arena);
                // The button label changes to claiming once the rank list knows a reward is
                // waiting.
                Until(() => ranks.textRewardBtn.text == "领取奖励");
                Assert.Equal("50个蓝钻", ranks.rewardItem[0].tips);
                Assert.Equal("3000枚金币", ranks.rewardItem[1].tips);

                Click(ranks.btnReward);
                Until(() => Game.player.pvp_has_reward == 0);
                // 100 coins plus 3000 gives 3100, and 0 diamonds plus 50 gives 50. The reward item
                // reaches the bag, and the server's character has the same coins.
                Assert.Equal(3100ul, Game.player.coin);
                Assert.Equal(50ul, Game.player.diamonds);
                Assert.Equal(1u, Game.bag.GetItemCount(3000000));
                Assert.Equal(3100ul, p.coin);
                Assert.Equal(0u, p.pvp_index);
                // Once claimed, the button is disabled, so the reward cannot be taken twice.
                Assert.False(ranks.btnReward.isEnabled);
            }
            finally
            {
                Close(arena);
            }
        }

        [Fact]
        public void RewardIntoAFullBagGivesItsMoneyButNotItsItems()
        {
            Player p = game.EnterHome("arena_pvp_reward_full", x =>
            {
                // A single bag slot that already holds an item leaves no room for the reward's
                // item.
                x.pvp_rank = 1; x.pvp_battle_count = 1; x.coin = 0; x.bagcount = 1;
                x.items.Add(new Beltefen.Item { guid = 9101, cfgindex = 20001, count = 1, wear = 40, max_wear = 40, bagpos = 0 });
            });
            Server.EndPvpRound();
            Server.StartPvpRound();
            Answer();

            arenaHandler arena = Open(bar => bar.btnArena);
            try
            {
                ArenaPvpRankListHandler ranks = Ranks(arena);
                Until(() => ranks.textRewardBtn.text == "领取奖励");
                Click(ranks.btnReward);
                Until(() => Game.player.pvp_has_reward == 0);

                // Rank 1 brings 5000 coins up from 0. Item 3000000 never reaches the bag, and the
                // server's character still has only the item it started with.
                Assert.Equal(5000ul, Game.player.coin);
                Assert.Equal(0u, Game.bag.GetItemCount(3000000));
                Assert.Equal(5000ul, p.coin);
                Assert.Single(p.items);
            }
            finally
            {
                Close(arena);
            }
        }

        [Fact]
        public void BossShowsItsInfoAndRanksAndOpensInsideItsWindow()
        {
            game.EnterHome("arena_boss", p => p.level = 9);
            // 25 damage on schedule 2 should show both on the boss statistics and in the damage
            // rank under the character's name.
            Server.AddBossDamage(Account("arena_boss"), 2, 25);
            arenaHandler arena = Open(bar => bar.btnArena);
            try
            {
                ArenaSelectHandler select = arena.panelSelect;
                Until(() => Entries<ArenaTypeAncient>(select.listRoot).Any(x => x.boss_id == 103));
                Click(Entries<ArenaTypeAncient>(select.listRoot).Single(x => x.boss_id == 103).btnEnter);
                ArenaBossStatis boss = arena.panelBossStatis;
                Until(() => boss.textName.text == "角斗士之王");
                Assert.Equal("累计伤害：25", boss.textDamage.text);
                // The HP label reads "current/max". A current value below max, with the bar equal
                // to their quotient (for example 75/100 and a bar at 0.75), shows that the bar
                // follows the label.
                ulong[] hp = boss.textHp.text.Split('/').Select(ulong.Parse).ToArray();
                Assert.True(hp[0] < hp[1]);
                Assert.Equal((float)hp[0] / hp[1], boss.progressHp.value);
                Click(boss.btnRank);
                Assert.Contains(Entries<bossDamageRankItem>(boss.damageRank.listRoot), r => r.textName.text == "arena_boss" && r.textDamage.text == "伤害：25");
                // Opening the rank records this boss's schedule on the player.
                Assert.Equal(2u, Game.player.boss_schedule_id);
                Click(boss.damageRank.btnClose);

                // Inside the boss's window, Start leads to the prepare panel with boss 103 set for
                // the fight.
                Click(boss.btnStart);
                Assert.True(arena.panelPvePrepare.gameObject.activeSelf);
                Assert.Equal(103u, Game.player.boss_id);
            }
            finally
            {
                Close(arena);
            }
        }

        [Fact]
        public void BossOutsideItsWindowIsRefused()
        {
            game.EnterHome("arena_boss_closed");
            uint minute = Game.player.GetServerDayMinute();
            // Picks, from schedules 0 and 1, one whose window leaves out the server's current
            // minute of the day. With start_time 600 and duration 120, minute 730 is at or past
            // 720 and so counts as closed. First throws if both are open when the test runs.
            boss_schedule closed = new[] { 0, 1 }.Select(i => Game.arena.GetBossSchedule(i)).First(b => minute < b.start_time || minute >= b.start_time + b.duration);
            arenaHandler arena = Open(bar => bar.btnArena);
            try
            {
                ArenaSelectHandler select = arena.panelSelect;
                Until(() => Entries<ArenaTypeAncient>(select.listRoot).Any(x => x.boss_id == closed.bossid));
                Click(Entries<ArenaTypeAncient>(select.listRoot).Single(x => x.boss_id == closed.bossid).btnEnter);
                ArenaBossStatis boss = arena.panelBossStatis;
                Until(() => boss.textName.text == closed.glad.name);

                // Starting outside the window brings an error box, and the prepare panel stays
                // hidden.
                Click(boss.btnStart);
                string refusal = Answer();
                Assert.StartsWith("挑战错误:", refusal);
                Assert.Contains("当前BOSS", refusal);
                Assert.False(arena.panelPvePrepare.gameObject.activeSelf);
            }
            finally
            {
                Close(arena);
            }
        }
    }
}
