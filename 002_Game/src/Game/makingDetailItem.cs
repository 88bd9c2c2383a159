/*
 * Shows one ironworker's crafting job: item, quality, type, a progress bar, and a button that
 * either collects the finished item or pays to finish it now. SetData copies the job's total and
 * finish times, which are compared with Time.realtimeSinceStartup. Update moves the bar each frame
 * until the job completes, then switches the button to collect. The button handler either requests
 * the result or, after the guide check and a money check, asks the player to confirm a paid
 * speed-up.
 */
using UnityEngine;
using Beltefen;
namespace Game {
    public class makingDetailItem : MonoBehaviour {
        public UILabel textIronName;
        public UILabel textItemName;
        public UILabel textTypeName;
        public UITextureDynamic spriteQuality;
        public UITextureDynamic spriteIcon;

        public UIProgressBar progress;
        public UILabel textState;
        public UIButtonTex btnOperation;
        public UILabel btnText;

        private GladiatorData _gd;

        /// <summary>
        /// totalTime also serves as the running flag: Update does nothing while it is 0, and
        /// completion sets it to 0.
        /// </summary>
        private float totalTime;
        private float finishTime;
        /// <summary>
        /// Decides what the button does: collect when true, speed up when false.
        /// </summary>
        private bool finish;
        public blacksmithShopHandler _root;
        // Use this for initialization
        void Start() {
            UIEventListener.Get(btnOperation.gameObject).onClick = OnOperationClicked;
        }

        /// <summary>
        /// Registers the button as the guide's speed-up target while the panel is shown, and
        /// removes it on disable.
        /// </summary>
        void OnEnable()
        {
            if (Game.guide != null)
            {
                Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_BLACKSMITH_SPEEDUP, btnOperation.transform);
                Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_OPEN, "making_detail");
            }
        }
        void OnDisable()
        {
            if (Game.guide != null)
            {
                Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_BLACKSMITH_SPEEDUP);
                Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_CLOSE, "making_detail");
            }
        }
        // Update is called once per frame
        void Update() {
            if (totalTime != 0f) {
                float now = Time.realtimeSinceStartup;
                float useTime = 0;
                // Past the finish time, useTime is set to exactly totalTime, and the equality
                // check below relies on that.
                if (now > finishTime) {
                    useTime = totalTime;
                    progress.value = 1f;
                } else {
                    useTime = totalTime - (finishTime - now);
                    progress.value = useTime/totalTime;
                }
                if (useTime == totalTime)
                {
                    textState.text = "打造完成";
                    totalTime = 0;
                    finish = true;
                    btnOperation.normalSprite = "UI/ButtonRedSmall";
                    btnText.text = "提取";
                }
                else
                {
                    // While the job runs, the label shows the time left, totalTime minus useTime.
                    textState.text = "打造中 " + gladiatorShowPanel.GetProgressTimeString((uint)(totalTime - useTime));
                }
            }
        }
        public void SetData(GladiatorData gd) {
            _gd = gd;

            ItemData id = Game.itemmgr.GetItemData(gd.making_item);
            CreativeItem ct = Game.creative.GetCreativeItem(gd.making_item);
            textIronName.text = gd.name;
            textItemName.text = id.name;
            spriteQuality.texPath = "Quality/" + Game.creative.GetQualitySprite(id.quality);
            spriteIcon.texPath = "Item/" + id.icon;

            // Both times must be on the same clock as Time.realtimeSinceStartup, which every
            // progress check here uses.
            totalTime = gd.progress_total_time;
            finishTime = gd.progress_finish_time;

            textTypeName.text = Game.creative.GetTypeName((int)ct.type);

            if (Time.realtimeSinceStartup > finishTime)
            {
                progress.value = 1.0f;
                textState.text = "打造完成";
                btnOperation.normalSprite = "UI/ButtonRedSmall";
                btnText.text = "提取";

                finish = true;
            }
            else
            {
                float doneTime = totalTime - (finishTime - Time.realtimeSinceStartup);
                // Example: a total of 600 with the finish 400 seconds away gives doneTime 200 and
                // a bar at one third.
                progress.value = doneTime / totalTime;
                textState.text = "打造中 " + gladiatorShowPanel.GetProgressTimeString((uint)doneTime);
                btnOperation.normalSprite = "UI/ButtonGreenSmall";
                btnText.text = "加速";

                finish = false;
            }
        }
        void OnOperationClicked(GameObject btn) {
            Game.player.show_making_result = false;
            if (finish) {
                Game.player.MakingResult(_gd.guid);
            } else {
                // Adding 1 before truncating rounds up: 59.3 seconds left gives 60.
                int remainTime = (int)(finishTime - Time.realtimeSinceStartup + 1);
                CreativeItem ct = Game.creative.GetCreativeItem(_gd.making_item);

                uint costMoney = Game.player.GetSpeedupCost((uint)remainTime);
                ulong playerMoney = Game.player.GetMoney(Game.player.sg_speedup_cost_type);
                if (Game.guide != null)
                {
                    // The guide can veto the spend; when it returns false, the handler stops
                    // before showing any dialog.
                    if (!Game.guide.OnGuideEvent(Game.player.sg_speedup_cost_type == 1 ? GuideEvent.GE_DIAMONDS_COST : GuideEvent.GE_COIN_COST, costMoney.ToString()))
                    {
                        return;
                    }
                    
                }
                // Too little money only shows an info box; nothing is requested.
                if (costMoney > playerMoney)
                {
                    Game.MsgBoxWithMoney
                        ("装备打造", "立即完成打造需要花费", 
                         "当前" + Game.creative.GetCostTypeString(Game.player.sg_speedup_cost_type) + "不足，无法立即完成打造", 
                        Game.MessageType.INFO,
                        (Game.MoneyType)Game.player.sg_speedup_cost_type,
                        costMoney, null, "确定");
                }
                else
                {
                    // Splits into hours, minutes and seconds. 3725 gives ss 5, then remainTime 62,
                    // hh 1 and mm 2, shown as one hour two minutes. Seconds appear only when less
                    // than a minute remains.
                    int ss = remainTime % 60;
                    remainTime /= 60;
                    int hh = remainTime / 60;
                    int mm = remainTime - hh * 60;

                    string remain = "当前还有[-][ff0000]";

                    if(remainTime > 0)
                    {
                        if(hh > 0)
                        {
                            remain += hh + "小时";
                        }
                        if(mm > 0)
                        {
                            remain += mm + "分钟";
                        }
                    }
                    else
                    {
                        remain += ss + "秒";
                    }

                    remain += "[-]" + MessageBox.DefaultColor + "完成打造，立即完成将花费";

                    Game.MsgBoxWithMoney
                        ("装备打造", remain, "是否立即完成？",
                        Game.MessageType.ASK,
                        (Game.MoneyType)Game.player.sg_speedup_cost_type,
                        costMoney,
                        delegate(MessageBox.ButtonType type) {
                            // Only a YES answer finishes the job; the parent shop, if set, then
                            // shows this gladiator.
                            if (type == MessageBox.ButtonType.YES) {
                                Game.player.MakingFinish(_gd.guid);
                                if (_root != null) _root.ShowGladiator(_gd);
                            }
                        }, "确定");
                    // Sent once the confirm box is open, whatever the player answers.
                    if (Game.guide != null)
                    {
                        Game.guide.OnGuideEvent(GuideEvent.GE_BUTTON_CLICKED, "speedup");
                    }
                }
            }
        }
    }
}
