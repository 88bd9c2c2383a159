/*
 * Shows the result of a finished arena battle. Show first updates the returned gladiators
 * (treatment or rest timers, removal from their team slot), then creates the statistics panel and
 * a per-type result flag that also updates the player's progress and stats. A level-up panel is
 * added if the player level changed along the way. Clicks then run in a chain: result flag, then
 * the level-up panel if there is one, then the statistics panel and a guide event.
 */
using UnityEngine;
using Beltefen;

namespace Game
{
    public class endPanelHandler : MonoBehaviour
    {

        // Use this for initialization
        void Start()
        {

        }

        void OnDestroy()
        {
        }

        // Update is called once per frame
        void Update()
        {

        }

        public GameObject panelStatis; //统计
        public GameObject panelLevelUp;

        /// <summary>
        /// Entry point for a battle result; the gladiator updates run before the per-type handling.
        /// </summary>
        public void Show(ArenaResult result)
        {
            // Result code 57 is rewritten to 0, so the branches below handle it the same way as a
            // 0 result, which they treat as a win.
            if (result.result == 57)
                result.result = 0;

            // The guids list is indexed in step with the liveabilities and treat_times lists, so
            // all three must have the same order.
            for (int i = 0; i < result.guids.Count; ++i)
            {
                GladiatorData gladiator = Game.player.FindGladiator(result.guids[i]);
                // Non-artifact gladiators go to treatment and take the liveability the server
                // sent; artifact gladiators only rest and keep theirs.
                if (gladiator.quality != Quality.QUALITY_ARTIFACT)
                {
                    gladiator.state = Gladiatus.State.TREAT;
                    gladiator.liveablity = (byte)result.liveabilities[i];
                }
                else
                    gladiator.state = Gladiatus.State.NAP;

                // The finish time is an absolute realtime value: a treat time of 30 s at realtime
                // 100 gives 130.
                gladiator.progress_total_time = (float)result.treat_times[i];
                gladiator.progress_finish_time = gladiator.progress_total_time + Time.realtimeSinceStartup;

                // The gladiator is taken out of its team slot, and its stored type and position
                // are reset to 0.
                Game.player.team_member[gladiator.battle_type, gladiator.battle_team_pos] = null;
                gladiator.battle_type = gladiator.battle_team_pos = 0;

                if (Game.guide != null && gladiator.quality != Quality.QUALITY_ARTIFACT)
                    Game.guide.OnGuideEvent(GuideEvent.GE_GLADIATOR_INJURYED, null);
            }

            // The statistics panel is created for every result type and is made visible again by
            // OnLevelupClicked at the end of the click chain.
            battleStatis panel = Game.resource.AddPanel<battleStatis>(gameObject, "BattleStatis");
            panelStatis = panel.gameObject; // 统计
            // The player level is read before and after the per-type handling, so any level change
            // during that handling opens the level-up panel.
            var oldLevel = Game.player.level;
            switch (result.type)
            {
                case Beltefen.ArenaType.ARENA_TYPE_BLACK:
                    ShowPveResult(result);
                    panel.ShowPveResult(result);
                    break;
                case Beltefen.ArenaType.ARENA_TYPE_AREA_OF_DAY:
                    ShowPvpResult(result);
                    panel.ShowPvpResult(result);
                    break;
                case Beltefen.ArenaType.ARENA_TYPE_BOSS:
                    ShowBossResult(result);
                    panel.ShowBossResult(result);
                    break;
                default:
                    Debug.Log("unkonwn type " + result.type);
                    break;
            }
            var newLevel = Game.player.level;
            if (newLevel != oldLevel)
            {
                var levelupPanel = Game.resource.AddPanel<levelUpInfoPanel>(gameObject, "levelUpInfoPanel");
                panelLevelUp = levelupPanel.gameObject;
                levelupPanel.ShowLevelup(oldLevel, newLevel);
                UIEventListener.Get(levelupPanel.btnOk).onClick = OnLevelupClicked;
            }

        }

        /// <summary>
        /// Guide tag sent with the final guide event; it is set only on a PVP win or a boss result
        /// and otherwise keeps its previous value.
        /// </summary>
        string battle_info; // 引导：战斗信息

        /// <summary>
        /// Adds a success or failure flag, then updates the PVP rank, battle and win counters, and
        /// analytics.
        /// </summary>
        void ShowPvpResult(ArenaResult result)
        {
            GameObject flag = null;
            if (result.result == 0)
            {
                flagPvpSuccessHandler success = Game.resource.AddPanel<flagPvpSuccessHandler>(gameObject, "FlagPvpSuccess");
                success.ShowResult(result);
                flag = success.gameObject;
                battle_info = "pvp_done";
            }
            else
            {
                flagFailedHandler failed = Game.resource.AddPanel<flagFailedHandler>(gameObject, "FlagFailed");
                flag = failed.gameObject;
            }
            UIEventListener.Get(flag).onClick = OnFlagClicked;

            // 更新数据
            Game.player.pvp_rank = (uint)result.pvp_rank;
            // A win increases the streak count and a loss sets it back to 0.
            Game.player.pvp_battle_count++;
            if (result.result == 0)
            {
                Game.player.pvp_battle_success_count++;
                Game.player.pvp_battle_streak_success_count++;
                Umeng.GA.FinishLevel(Game.arena.levelName);
            }
            else
            {
                Game.player.pvp_battle_streak_success_count = 0;
                Umeng.GA.FailLevel(Game.arena.levelName);
            }

            // Battle and win counts go to every member still in a PVP team slot.
            for (int i = 0; i < 5; ++i)
            {
                GladiatorData gladiator = Game.player.team_member[(int)Beltefen.ArenaType.ARENA_TYPE_AREA_OF_DAY, i];
                if (gladiator != null)
                {
                    gladiator.battleCount++;
                    if (result.result == 0)
                        gladiator.battleWinCount++;
                }
            }

            // Schedules a local alarm for the seconds left until the PVP round ends.
            Game.RegisterAlarm("PVP_REWARD",
            (int)(Game.player.pvp_over_time - Time.realtimeSinceStartup), "荣耀角斗场", "本轮荣耀角斗场已经结束，您可以来领取奖励了。");
        }

        /// <summary>
        /// On a win, progress depends on the rank reached compared with the level's silver and gold
        /// thresholds; a loss only adds the failure flag and reports analytics.
        /// </summary>
        void ShowPveResult(ArenaResult result)
        {
            GameObject flag = null;
            if (result.result == 0)
            {
                flagPveSuccessHandler success = Game.resource.AddPanel<flagPveSuccessHandler>(gameObject, "FlagPveSuccess");
                success.ShowResult(result);
                flag = success.gameObject;

                map_location ml = Game.arena.GetMapLocation((int)result.pve_location - 1);
                map_level level = ml.levels[(int)result.pve_level - 1];
                // Reaching silver rank is required to count toward the gold total or to unlock the
                // next level.
                if (result.rank >= level.silver_rank)
                {
                    // The gold count goes up only the first time gold is reached on this level,
                    // that is, while the stored best rank is still below the gold rank.
                    if (result.rank >= level.gold_rank && Game.player.pve_ranks[level.index] < level.gold_rank)
                        Game.player.pve_gold_rank += 1;
                    // 进入下一关
                    if (Game.player.pve_location == ml.id && Game.player.pve_level == level.id)
                    {
                        // Progress moves only when this level is the player's current frontier: to
                        // the next level of the same location, or else to level 1 of the next
                        // location if there is one. Beating level 10 of a 10-level location 2
                        // leads to location 3, level 1.
                        if (ml.levels.Count > level.id)
                            Game.player.pve_level += 1;
                        else if (Game.arena.GetMapLocationCount() > ml.id)
                        {
                            Game.player.pve_location += 1;
                            Game.player.pve_level = 1;
                            if (Game.guide != null)
                                Game.guide.OnGuideEvent(GuideEvent.GE_BATTLE_PVE_LOCATION_UPDATE, Game.player.pve_location.ToString());
                        }
                    }
                }

                // The best rank for the level is raised only when beaten.
                if (Game.player.pve_ranks[level.index] < result.rank)
                    Game.player.pve_ranks[level.index] = (uint)result.rank;
                Umeng.GA.FinishLevel(Game.arena.levelName);
            }
            else
            {
                flagFailedHandler failed = Game.resource.AddPanel<flagFailedHandler>(gameObject, "FlagFailed");
                flag = failed.gameObject;
                Umeng.GA.FailLevel(Game.arena.levelName);
            }
            UIEventListener.Get(flag).onClick = OnFlagClicked;
        }

        /// <summary>
        /// A boss battle has no failure branch: the done flag is always shown and the level is
        /// reported as finished.
        /// </summary>
        void ShowBossResult(ArenaResult result)
        {
            flagBossDoneHandler done = Game.resource.AddPanel<flagBossDoneHandler>(gameObject, "FlagBossDone");
            done.ShowResult(result);
            UIEventListener.Get(done.gameObject).onClick = OnFlagClicked;
            battle_info = "boss_done";
            Umeng.GA.FinishLevel(Game.arena.levelName);
        }

        /// <summary>
        /// Removes the clicked flag, then shows the level-up panel if one was created, or moves
        /// straight to the statistics panel.
        /// </summary>
        void OnFlagClicked(GameObject btn)
        {
            btn.SetActive(false);
            Object.DestroyObject(btn);

            // panelLevelUp stays null unless Show created the level-up panel.
            if (panelLevelUp != null)
            {
                panelLevelUp.SetActive(true);
            }
            else
                OnLevelupClicked(null);
        }

        /// <summary>
        /// Final step of the click chain, called from the level-up OK button or directly from
        /// OnFlagClicked with a null button.
        /// </summary>
        void OnLevelupClicked(GameObject btn)
        {
            if (panelLevelUp != null)
            {
                panelLevelUp.SetActive(false);
                Object.DestroyObject(panelLevelUp);
            }
            // Shows the statistics panel created in Show and sends the battle guide event with the
            // stored tag.
            panelStatis.SetActive(true); // 统计
            if (Game.guide != null)
                Game.guide.OnGuideEvent(GuideEvent.GE_BATTLE_INFO, battle_info);
        }
    }
}
