/*
 * Shows the end-of-battle summary for PvE, PvP and boss fights, and applies the battle's outcome
 * to local game state. Each public Show*Result method first sets the buttons, panels and titles
 * for its mode, then calls ShowResult. ShowResult fills the score, exp and coin labels, builds one
 * scrolling row per gladiator, adds newly learned skills, deducts equipment wear, removes broken
 * equipment, and puts the reward into the bag and the five reward slots. Because those changes are
 * made on every call, each call applies them again. Any of the three buttons records the follow-up
 * choice in Game.player.battleEndOp, then calls CheckGladiatorSkill, which keeps the skill chooser
 * open until no home gladiator has more than five skills, and then Game.arena.RealEnd runs.
 */
using UnityEngine;

namespace Game {
    public class battleStatis : MonoBehaviour {
        public UIButton btnPlayAgain;
        public UIButton btnPlayNext;
        public UIButton btnOk;
        public UITexture spriteStatisGold;
        public UIScrollView list;
        public UIGrid listRoot;
        public UIScrollBar listBar;
        public UnityEngine.GameObject listItem;
        public UnityEngine.GameObject listItemSkill;
        public UILabel textRankLevel;
        public UILabel textRank;
        public UILabel textExp;
        public UILabel textCoin;
        public UILabel textExpTitle;
        public UILabel textCoinTitle;
        public UILabel textBossStatis;
        public UnityEngine.Font labelFont;
        public UnityEngine.GameObject panelReward;
        public UnityEngine.GameObject pvpNotice;
        /// <summary>
        /// ShowResult writes indices 0 to 4, so this array needs at least five slots.
        /// </summary>
        public arenaRewardItem[] rewardItems =new arenaRewardItem[5];

        /// <summary>
        /// Indexed by bit position in result.part_destroy: bit 0 selects the first label and bit 3
        /// the last.
        /// </summary>
        static string[] part_name = { "身体", "头部", "手臂", "腿部" };
		
		/// <summary>
		/// The OK button is registered with the guide so it can be pointed at. OnDestroy removes
		/// that registration.
		/// </summary>
		void Start () {
            UIEventListener.Get(btnPlayAgain.gameObject).onClick = OnPlayAgainClicked;
            UIEventListener.Get(btnPlayNext.gameObject).onClick = OnPlayNextClicked;
            UIEventListener.Get(btnOk.gameObject).onClick = OnOkClicked;
            if (Game.guide != null)
                Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_BATTLE_FINISH_BUTTON, btnOk.transform);
        }

        void OnDestroy()
        {
            if (Game.guide != null)
                Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_BATTLE_FINISH_BUTTON);
        }
		
		void Update () 
        {
		
		}

        /// <summary>
        /// Grid callback run after the list is laid out. It moves the scroll bar back to its start
        /// and refreshes the scroll view to match.
        /// </summary>
        void OnReposition()
        {
            listBar.value = 0.0f;
            list.UpdatePosition();
        }
        /// <summary>
        /// A result of 0 counts as a win. Only a win enables Play Next and the medal check, and any
        /// other result clears the medal texture and the requirement label.
        /// </summary>
        public void ShowPveResult(Beltefen.ArenaResult result)
        {
            btnPlayAgain.gameObject.SetActive(true);
            btnPlayNext.gameObject.SetActive(result.result == 0);
            panelReward.SetActive(true);
            pvpNotice.SetActive(false);
            if (result.result == 0)
            {
                // pve_location and pve_level are 1-based, so both are shifted down to index the
                // map and its levels.
                var loc = Game.arena.GetMapLocation((int)result.pve_location - 1);
                var lvl = loc.levels[result.pve_level - 1];
                // Silver is checked first, so gold needs the rank to pass both thresholds.
                // Example: silver_rank 60, gold_rank 80, rank 70 gives the silver icon, and rank
                // 50 shows the gold requirement text instead.
                if (result.rank >= lvl.silver_rank)
                {
                    if (result.rank >= lvl.gold_rank)
                    {
                        Game.resource.AssignTexture("Icon/ArenaGold", spriteStatisGold);
                    }
                    else
                    {
                        Game.resource.AssignTexture("Icon/ArenaSilvel", spriteStatisGold);
                    }
                    textRankLevel.text = "";
                }
                else
                {
                    textRankLevel.text = "金冠条件" + lvl.gold_rank + "\n未达成";

                }
            }
            else
            {
                textRankLevel.text = "";
                spriteStatisGold.mainTexture = null;
            }

            ShowResult(result);
        }

        /// <summary>
        /// PvP reuses the exp and coin titles: the first shows challenge success or failure, the
        /// second labels the current rank. The replay, next and reward panels are hidden.
        /// </summary>
        public void ShowPvpResult(Beltefen.ArenaResult result)
        {
            btnPlayAgain.gameObject.SetActive(false);
            btnPlayNext.gameObject.SetActive(false);
            panelReward.SetActive(false);
            pvpNotice.SetActive(true);
            spriteStatisGold.mainTexture = null;

            if (result.result == 0)
            {
                textExpTitle.text = "挑战成功";
            }
            else
            {
                textExpTitle.text = "挑战失败";
            }
            textCoinTitle.text = "当前排名";

            ShowResult(result);
        }

        /// <summary>
        /// ShowResult runs before the exp and coin labels are cleared, so its values for them are
        /// overwritten. Here rank carries this fight's damage and pvp_rank the accumulated damage.
        /// </summary>
        public void ShowBossResult(Beltefen.ArenaResult result)
        {
            btnPlayNext.gameObject.SetActive(false);
            panelReward.SetActive(false);
            pvpNotice.SetActive(true);
            pvpNotice.GetComponent<UILabel>().text = "不断挑战更高伤害！";
            textExpTitle.text = "";
            textCoinTitle.text = "";

            ShowResult(result);

            textExp.text = "";
            textCoin.text = "";
            textBossStatis.text = "本次伤害：" + result.rank.ToString() + "\n累计伤害：" + result.pvp_rank.ToString() + "\n部位破坏：";
            // Destroyed parts are listed from bit 3 down to bit 0, two per line. n counts the
            // parts on the current line.
            int n = 0;
            for (int i = 3; i >= 0; i--)
            {
                if ((result.part_destroy & (1 << i)) != 0)
                {
                    ++n;
                    // The first part on a line gets a trailing space. After the second part, a
                    // line break and indent start the next line. Example: part_destroy 0b1011
                    // gives part 3 and part 1 on one line, then part 0 on the next.
                    textBossStatis.text += part_name[i] + (n == 1 ? " " : "");
                    if(n == 2)
                    {
                        textBossStatis.text += "\n          ";
                        n = 0;
                    }
                }
            }
        }
        /// <summary>
        /// Fills the shared labels, builds the per-gladiator list and processes the reward. Every
        /// mode's Show method ends by calling this.
        /// </summary>
        private void ShowResult(Beltefen.ArenaResult result)
        {
            if (result.reward != null)
            {
                // A rank of 0 hides the score line instead of showing "0".
                if (result.rank != 0)
                    textRank.text = "得分 " + result.rank.ToString();
                else
                    textRank.text = "";
                textExp.text = result.reward.exp.ToString();
                textCoin.text = result.reward.coin.ToString();
            }
            else
            {
                // Without a reward, the coin label shows pvp_rank, which matches the rank title
                // that ShowPvpResult sets.
                textRank.text = "";
                textExp.text = "";
                textCoin.text = result.pvp_rank.ToString();
            }

            // wearLost is flat, with five entries per gladiator: entry i*5+j is the wear lost by
            // gladiator i's equipment slot j. Integer division drops any incomplete trailing
            // group. Gladiator i is read from Game.arena.GetGladiator(i), so both orders must
            // match.
            for (int i = 0; i < result.wearLost.Count / 5; i++)
            {
                GladiatorData gladiator = Game.arena.GetGladiator(i).data;
                // The name row is built in code. The collider and UIDragScrollView let dragging
                // this row scroll the list.
                var gd = NGUITools.AddChild<UILabel>(listRoot.gameObject);
                gd.text = gladiator.name;
                //确定哪些角斗士受伤了
                if (gladiator.state == Beltefen.Gladiatus.State.TREAT)
                {
                    gd.text += "  [ff0000]受伤[-]";
                }
                if (gladiator.state == Beltefen.Gladiatus.State.NAP)
                {
                    gd.text += "  [ff0000]修整[-]";
                }
                gd.width = 160;
                gd.height = 20;
                gd.fontSize = 14;
                gd.trueTypeFont = labelFont;
                gd.pivot = UIWidget.Pivot.Left;
                gd.transform.localPosition = new Vector3(0, 0, 0);
                NGUITools.AddWidgetCollider(gd.gameObject);
                gd.gameObject.AddComponent<UIDragScrollView>();

                // skillLearn runs parallel to the gladiators. A null list, a shorter list or a 0
                // entry means gladiator i learned nothing.
                if (result.skillLearn != null && result.skillLearn.Count > i && result.skillLearn[i] != 0)
                {
                    Skill skill = Game.skillmgr.GetSkill((uint)result.skillLearn[i]);
                    skillAddHandler item = NGUITools.AddChild(listRoot.gameObject, listItemSkill).GetComponent<skillAddHandler>();
                    item.SetData(skill);
                    //增加一个技能
                    SkillData skillData = new SkillData();
                    skillData.skill = skill;
                    skillData.level = 0;
                    // With fewer than five skills, the new skill's effect is applied and the skill
                    // is appended. With exactly five, it is appended as a sixth skill and no
                    // effect is applied. With more than five, it replaces the sixth. A sixth skill
                    // makes CheckGladiatorSkill open the chooser for that gladiator, if it is
                    // among the home gladiators it checks.
                    if (gladiator.skills.Count > 5)
                    {
                        gladiator.skills[5] = skillData;
                    }
                    else
                    {
                        if (gladiator.skills.Count < 5)
                        {
                            gladiator.ProcessSkillEffect(skillData.skill, -1, 0);
                        }
                        gladiator.skills.Add(skillData);
                    }
                }

                // Each wear row shows two icons. A row is created only on the first loss that
                // needs it, with both icons cleared. cnt picks the icon, and after two icons the
                // row is released so the next loss starts a new one.
                int cnt = 0;
                wearLostHandler item2 = null;
                for (int j = 0; j < 5; j++)
                {
                    int lost = result.wearLost[i * 5 + j];
                    if (lost > 0)
                    {
                        if (item2 == null)
                        {
                            item2 = NGUITools.AddChild(listRoot.gameObject, listItem).GetComponent<wearLostHandler>();
                            item2.SetIcon(0, null, null);
                            item2.SetIcon(1, null, null);
                        }
                        // Slot j's guid is looked up in the bag. If it does not resolve to
                        // Equipment, it is skipped and no icon is used.
                        Equipment equip = Game.bag.GetItemByGuid(gladiator.equipmentItem[j]) as Equipment;
                        if (equip != null)
                        {
                            // wear is unsigned, so losing more than remains wraps to a huge value,
                            // which the max_wear check catches. Example: wear 3, lost 5 wraps past
                            // max_wear, and the item counts as broken with wear set to 0.
                            equip.wear -= (uint)lost;
                            if (equip.wear == 0 || equip.wear > equip.max_wear)
                            {
                                equip.wear = 0;
                                // A broken item is unequipped from slot j, its property bonuses
                                // are subtracted from the gladiator, and it is deleted from the
                                // bag. The slot index is cast directly to EquipmentType.
                                gladiator.setEquipment((Beltefen.Gladiatus.EquipmentType)j, 0, 0);
                                for (int k = 0; k < equip.props.Count; k++)
                                {
                                    gladiator.AddProp((Beltefen.GladiatusPropertyType)equip.props[k].type, -(int)equip.props[k].value);
                                }
                                Game.bag.DelItem(equip.guid);
                            }
                            // Broken items are labelled in red. Others show the lost durability in
                            // yellow.
                            item2.SetIcon(cnt++, blacksmithRoom.GetMakingItemTypeSprite(equip.data.id), equip.wear == 0 ? "[ff0000]损坏[-]" : "[ffff00]-" + lost.ToString() + "耐久[-]");
                            if (cnt > 1)
                            {
                                cnt = 0;
                                item2 = null;
                            }
                        }
                    }
                }
            }
            // Layout is requested after all rows are added. The callback then resets the scroll
            // position.
            listRoot.repositionNow = true;
            listRoot.onReposition = OnReposition;
            if (result.reward != null)
            {
                // Diamonds, when present, take slot 0 and shift the items right by one. Items that
                // do not fit in the five slots are not shown.
                Game.bag.ProcessReward("arena", result.reward, false);
                //奖励物品
                int offset = 0;
                if (result.reward.diamonds > 0)
                {
                    rewardItems[offset].SetDiamonds((int)result.reward.diamonds);
                    offset = 1;
                }
                for (int i = 0; i < result.reward.items.Count && i + offset < 5; i++)
                {
                    rewardItems[i + offset].SetData(result.reward.items[i]);
                }

                // Clears the slots after the last item. Example: diamonds plus two items fill
                // slots 0 to 2, and slots 3 and 4 are cleared.
                for (int i = result.reward.items.Count; i + offset < 5; i++) rewardItems[i + offset].SetData(null);
            }
            else
            {
                for (int i = 0; i < 5; i++) rewardItems[i].SetData(null);
            }
        }
		
        /// <summary>
        /// The end operation is stored before the skill check. RealEnd may run only later, from
        /// OnSkillChooseClosed, and the stored choice still applies then.
        /// </summary>
        void OnPlayAgainClicked(UnityEngine.GameObject btn)
        {
            Game.player.battleEndOp = PlayerManager.BattleEndOp.BEO_RESTART;
            if (CheckGladiatorSkill())
                return;
            Game.arena.RealEnd();
        }

        void OnPlayNextClicked(UnityEngine.GameObject btn)
        {
            Game.player.battleEndOp = PlayerManager.BattleEndOp.BEO_NEXT;
            if (CheckGladiatorSkill())
                return;
            Game.arena.RealEnd();
        }

        void OnOkClicked(UnityEngine.GameObject btn)
        {
            Game.player.battleEndOp = PlayerManager.BattleEndOp.BEO_NORMAL;
            if (CheckGladiatorSkill())
                return;
            Game.arena.RealEnd();
        }

        /// <summary>
        /// Hides this panel, then opens the chooser for the first home gladiator with more than
        /// five skills and returns true. Each chooser close runs this check again, so several
        /// gladiators are handled one at a time. When none is left, the chooser is destroyed and
        /// false lets the caller call RealEnd.
        /// </summary>
        bool CheckGladiatorSkill()
        {
            gameObject.SetActive(false);

            for (int i = 0; i < Game.arena._listHomeGladiatorData.Count; i++)
            {
                var gd = Game.arena._listHomeGladiatorData[i];
                if (gd.skills.Count > 5)
                {
                    skillChooseHandler.instance.onClose = OnSkillChooseClosed;
                    skillChooseHandler.instance.SetData(gd, false);
                    return true;
                }
            }
            skillChooseHandler.DestroySelf();
            return false;
        }

        /// <summary>
        /// Chained from the chooser's close. RealEnd runs only once the last over-limit gladiator
        /// has been handled.
        /// </summary>
        void OnSkillChooseClosed()
        {
            if (CheckGladiatorSkill())
                return;
            Game.arena.RealEnd();
        }
    }
}
