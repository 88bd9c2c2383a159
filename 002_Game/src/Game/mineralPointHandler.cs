/*
 * Shows one mining point at a time from Game.mineral and pages through them with buttons or
 * horizontal drags, wrapping at both ends. The page index currentPoint is 0-based, while calls to
 * Game.player use currentPoint + 1. Update(int) redraws a page: lock state by player level, art,
 * particle effect, mineral slots, and the five mineralProgressHandler rows via Setup. A row click
 * comes back to OnOperation with the row's state and mining type. OnOperation checks the guide,
 * money and workers, then opens a confirmation box whose yes callback sends Mining or
 * MiningFinish. Player events redraw the current page or the worker count while the panel is open.
 */
#define debug

using UnityEngine;
using ProtoBuf;

namespace Game
{
	public class mineralPointHandler : MonoBehaviour
	{
        private static mineralPointHandler _instance;
        public static mineralPointHandler instance
        {
            get
            {
                if (_instance == null)
                {
                    // Lazily created from the resource named by uiName; OnDisable clears it so a
                    // closed panel is rebuilt.
                    _instance = Game.resource.AddPanel<mineralPointHandler>(mineralPointHandler.uiName);
                }
                return _instance;
            }
        }	
        public UITextureDynamic spriteBackground;
        public UITextureDynamic spriteTotem;
        public UILabel textName;
        public UILabel textLevel;
        public UILabel textDesc;
        public UILabel textTips;
        public UILabel textProduce;

        public UILabel textWorkerCount;
        public UIButton btnAddWorker;

        /// <summary>
        /// Up to four mineral slots per point; Update hides slots beyond the point's item count.
        /// </summary>
        public mineralHandler[] minerals = new mineralHandler[4];

        public UIButton btnPageLeft;
        public UIButton btnPageRight;

        /// <summary>
        /// Five depletion rows. Their position matches the depletion index, and OnOperation looks
        /// up depletions by the row's mining type value.
        /// </summary>
        public mineralProgressHandler[] progress = new mineralProgressHandler[5];

        public GameObject panelMineralData;
        public GameObject panelMineralProgressData;

        public Camera particleCamera;
        private GameObject particle;

        /// <summary>
        /// Sums drag deltas until the drag ends; reset in OnDragOut.
        /// </summary>
        private Vector2 offset = Vector2.zero;
        private int mineralCount;
        private int currentPoint;
        private UIPlaySound soundPlayer;
        /// <summary>
        /// Collider of the mineral slot whose tip is open; used to toggle the tip and to hide it
        /// when the pointer moves on.
        /// </summary>
        private Collider currentCollider;

		void Start () 
		{
            UIEventListener.Get(btnAddWorker.gameObject).onClick = OnAddWorkerClicker;

            UIEventListener.Get(btnPageLeft.gameObject).onClick = OnPageLeftClicked;
            UIEventListener.Get(btnPageRight.gameObject).onClick = OnPageRightClicked;

            soundPlayer = GetComponent<UIPlaySound>();
            // Gives each row a back-reference so its button clicks reach OnOperation.
            for (int i = 0; i < 5; ++i)
            {
                progress[i].Initialize(this);
            }

            for (int i = 0; i < minerals.Length; ++i)
            {
                UIEventListener.Get(minerals[i].gameObject).onClick = OnMineralClicked;
            }
        }

        void OnMineralClicked(GameObject btn)
        {
            // A first click on a slot shows its tip at the slot's position; a second click on the
            // same collider hides it.
            if (currentCollider == null || currentCollider != UICamera.lastHit.collider)
            {
                mineralHandler h = btn.GetComponent<mineralHandler>();
                // Slots without a handler or without tip text do nothing.
                if (h == null || h.item.tips == null)
                {
                    return;
                }
                currentCollider = UICamera.lastHit.collider;
                textTips.gameObject.SetActive(true);
                textTips.transform.localPosition = btn.transform.localPosition;
                textTips.text = h.item.tips;
            }
            else
            {
                textTips.gameObject.SetActive(false);
                currentCollider = null;
            }
        }

        void OnDrag(Vector2 off)
        {
            offset += off;
        }

        void OnDragOut(GameObject obj)
        {
            // Threshold is one twelfth of the screen width in integer pixels. With a width of
            // 1200, a drag over 100 px to the right goes to the previous page, and over 100 px to
            // the left goes to the next.
            if (offset.x > Screen.width / 12)
            {
                OnPageLeftClicked(null);
            }
            if (offset.x < -Screen.width / 12)
            {
                OnPageRightClicked(null);
            }
            offset = Vector2.zero;
        }

		void Update () 
        {
            // Hides the open tip once UICamera's last hit moves to another collider.
            if (currentCollider != null && currentCollider != UICamera.lastHit.collider)
            {
                currentCollider = null;
                textTips.gameObject.SetActive(false);
            }
        }

        private static string uiName = "MineralPoint";
        /// <summary>
        /// Being true, closing destroys the panel and unloads unused assets.
        /// </summary>
        private static bool destroyOnDisable = true;
        void OnEnable()
        {
            Game.DoUiHelper(true, gameObject);
            // The point count is cached here, and each opening starts at the first point.
            mineralCount = Game.mineral.Count;
            currentPoint = 0;
            // Calls the int overload below, not Unity's per-frame Update.
            Update(0);
            textWorkerCount.text = Game.player.slave_count.ToString();
            Game.player.onMiningPointUpdated += OnMiningPointUpdated;
            Game.player.onSlaveCountChanged += OnSlaveCountChanged;
            if (Game.guide != null)
            {
                // The guide points at the first row's operation button.
                Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_MINING_DO_BUTTON, progress[0].btnOperation.transform);
                Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_OPEN, "mining");
            }
            Umeng.Analytics.PageBegin(mineralPointHandler.uiName);
        }
        void OnDisable()
        {
            Game.DoUiHelper(false, gameObject);
            if (Game.guide != null)
            {
                Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_MINING_DO_BUTTON);
                Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_CLOSE, "mining");
            }
            // Unsubscribes the handlers added in OnEnable before the panel may be destroyed.
            Game.player.onMiningPointUpdated -= OnMiningPointUpdated;
            Game.player.onSlaveCountChanged -= OnSlaveCountChanged;
            if (destroyOnDisable)
            {
                _instance = null;
                GameObject.DestroyObject(gameObject);
                Resources.UnloadUnusedAssets();
            }
            Umeng.Analytics.PageEnd(mineralPointHandler.uiName);
        }

        void OnMiningPointUpdated(uint point)
        {
            // The event carries the 1-based point id, so only an update to the shown point redraws
            // it.
            if (currentPoint + 1 == point)
            {
                Update(currentPoint);
            }
        }

        void OnSlaveCountChanged(uint newValue, uint oldValue)
        {
            textWorkerCount.text = newValue.ToString();
        }

        void OnAddWorkerClicker(GameObject btn)
        {
            gameObject.SetActive(false);
            gladiatorsHandler.instance.gameObject.SetActive(true);
        }

        void OnPageLeftClicked(GameObject btn)
        {
            Update(currentPoint - 1);
        }

        void OnPageRightClicked(GameObject btn)
        {
            Update(currentPoint + 1);
        }

        /// <summary>
        /// Redraws the panel for page idx and plays the page sound when present.
        /// </summary>
        void Update(int idx)
        {
            if (soundPlayer != null)
            {
                soundPlayer.Play();
            }
            // Wraps the index. With 3 points, -1 becomes 2 and 3 becomes 0. The correction covers
            // a step of one page past either end.
            if (idx < 0)
            {
                idx += mineralCount;
            }
            idx %= mineralCount;
            currentPoint = idx;
            Debug.Log("mineral update " + idx);
            MineralData data = Game.mineral.GetMineralData(idx);

            // Below the point's required level, the mineral and progress panels are hidden and the
            // art is greyed.
            bool fLock = Game.player.level < data.needLevel;
            panelMineralData.SetActive(!fLock);
            panelMineralProgressData.SetActive(!fLock);

            spriteBackground.texPath = "Mining/miningPoint_" + data.id;
            textName.text = data.name;
            textDesc.text = data.desc;
            textProduce.text = "矿石开采速度每小时" + data.produceCountPerHour + "块";
            // Any effect from the previous page is destroyed before a new one may be created.
            if (particle != null)
            {
                GameObject.Destroy(particle);
                particle = null;
            }
            if (Game.player.level >= data.needLevel)
            {
                spriteTotem.texPath = "Mining/totem_" + data.id;
                spriteBackground.color = new Color32(0xff, 0xff, 0xff, 0xff);
                textLevel.text = "[62f5a0]开采等级" + data.needLevel + "[-]";

                // The effect resource name is the fixed prefix followed by the point id.
                GameObject effect = Game.resource.GetObject("kuangdong0" + data.id) as GameObject;
                if (effect)
                {
                    particle = Instantiate(effect) as GameObject;
                    if (particle)
                    {
                        // Parents the effect to the particle camera and places it 100 units in
                        // front of it.
                        particle.transform.parent = particleCamera.transform;
                        particle.transform.localPosition = new Vector3(0, 0, 100);

                        particleHelper p = particle.AddComponent<particleHelper>();
                        p.layer = 23;
                    }
                }
                else
                {
                    Debug.LogError("mineral point particle effect kuangdong0" + data.id + " not exist");
                }
            }
            else
            {
                spriteTotem.texPath = "Mining/totemLocked";
                spriteBackground.color = new Color32(0x86, 0x86, 0x86, 0xff);
                textLevel.text = "[ff1c1c]开采等级" + data.needLevel + "[-]";
            }

            for (int i = 0; i < data.items.Length; ++i)
            {
                ItemData item = Game.itemmgr.GetItemData(data.items[i].item);
                minerals[i].gameObject.SetActive(true);
                minerals[i].spriteMineralIcon.texPath = "Item/" + item.icon;
                minerals[i].textHaveCount.text = Game.bag.GetItemCount(data.items[i].item).ToString();
                minerals[i].textWhatMineral.text = item.name + "含量";
                minerals[i].textContainRate.text = Game.mineral.GetRateString(data.items[i].rate);
                minerals[i].item = item;
            }
            for (int i = data.items.Length; i < 4; ++i)
            {
                minerals[i].gameObject.SetActive(false);
            }

            // The player's mining record for this point; its type is the index of the row in use.
            Mining m = Game.player.GetMining((uint)(currentPoint + 1));
            int depIdx = (m == null) ? -1 : (int)m.type;

            if (m == null)
            {
                for (int i = 0; i < 5; ++i)
                {
                    // With no mining running, every row is startable (state 0), or disabled (state
                    // 2) when the point is locked; no timer is passed.
                    progress[i].Setup(data.depletions[i].slaveNeed, data.depletions[i].money, data.depletions[i].moneyType, (fLock ? 2U : 0), 0F, 0);
                }
            }
            else
            {
                for (int i = 0; i < 5; ++i)
                {
                    // During mining, only the row in use gets state 1 with its finish time and
                    // total seconds. For example, 4 hours gives 4 * 60 * 60 = 14400. Every other
                    // row gets state 2 and is disabled.
                    progress[i].Setup(data.depletions[i].slaveNeed, data.depletions[i].money, data.depletions[i].moneyType, (depIdx == i ? 1U : 2), (depIdx == i ? m.finish_time : 0), (uint)(depIdx == i ? Game.mineral.GetHour((Beltefen.MiningType)depIdx) * 60 * 60 : 0));
                }
            }
        }

        /// <summary>
        /// Mining type of the start request awaiting confirmation; OnMiningClicked reads it.
        /// </summary>
        private Beltefen.MiningType _type;
        public void OnOperation(mineralProgressHandler.State state, Beltefen.MiningType type)
        {
            MineralData dat = Game.mineral.GetMineralData(currentPoint);
            MineralData.DepletionData dep = dat.depletions[(int)type];
            // Money type 0 is compared with coins; any other value is compared with diamonds.
            ulong have = (dep.moneyType == 0) ? Game.player.coin : Game.player.diamonds;
            switch (state)
            {
                case mineralProgressHandler.State.START_MINING:
                    {
                        _type = type;
                        if (Game.guide != null)
                        {
                            // A guide event returning false cancels the flow before any message
                            // box appears.
                            if (!Game.guide.OnGuideEvent((dep.moneyType == 1) ? GuideEvent.GE_DIAMONDS_COST : GuideEvent.GE_COIN_COST, dep.money.ToString()))
                            {
                                break;
                            }
                        }
                        string content = "开采" + "[ffa406]" + Game.mineral.GetHour(type) + "小时[-]矿物需要" + "[39b8fe]"  + dep.slaveNeed + "[-]名矿工以及";
                        // Money is checked before workers. Each failure shows an info box and
                        // reports the shortage to the guide.
                        if (dep.money > have)
                        {
                            Game.MsgBoxWithMoney("矿石开采", content, "当前" + ((dep.moneyType == 0) ? "金币" : "蓝钻") + "不足，无法开始开采", Game.MessageType.INFO, (Game.MoneyType)dep.moneyType, dep.money);
                            if (Game.guide != null)
                            {
                                Game.guide.OnGuideEvent(GuideEvent.GE_NOT_ENOUGH_MONEY, null);
                            }
                            break;
                        }
                        if (dep.slaveNeed > Game.player.slave_count)
                        {
                            Game.MsgBoxWithMoney("矿石开采", content, "当前矿工不足，无法开始开采", Game.MessageType.INFO, (Game.MoneyType)dep.moneyType, dep.money);
                            if (Game.guide != null)
                            {
                                Game.guide.OnGuideEvent(GuideEvent.GE_NOT_ENOUGH_SLAVE, null);
                            }
                            break;
                        }
                        string sure = "确定开采么？";
                        // Only this ASK box leads to a start request, through OnMiningClicked.
                        Game.MsgBoxWithMoney("矿石开采", content, sure, Game.MessageType.ASK, (Game.MoneyType)dep.moneyType, dep.money, OnMiningClicked);
                    }
                    break;
                case mineralProgressHandler.State.FINISH_MINING:
                    {
                        Mining m = Game.player.GetMining((uint)(currentPoint + 1));
                        // Remaining seconds are the finish time minus the real time since startup,
                        // clamped to zero before the cost lookup.
                        float f = m.finish_time - Time.realtimeSinceStartup;
                        uint cost = Game.player.GetSpeedupCost((f > 0) ? (uint)f : 0U);
                        // Balance in the currency set by sg_speedup_cost_type.
                        ulong used = Game.player.GetMoney(Game.player.sg_speedup_cost_type);
                        if (Game.guide != null)
                        {
                            if (!Game.guide.OnGuideEvent((Game.player.sg_speedup_cost_type == 1) ? GuideEvent.GE_DIAMONDS_COST : GuideEvent.GE_COIN_COST, cost.ToString()))
                            {
                                break;
                            }
                        }
                        if (cost > used)
                        {
                            Game.MsgBoxWithMoney("矿石开采", "加速开采将花费", "当前" + Game.creative.GetCostTypeString(Game.player.sg_speedup_cost_type) + "不足，无法加速开采", Game.MessageType.INFO, (Game.MoneyType)Game.player.sg_speedup_cost_type, cost);
                            break;
                        }
                        Game.MsgBoxWithMoney("矿石开采", "加速开采将花费", "是否加速？", Game.MessageType.ASK, (Game.MoneyType)Game.player.sg_speedup_cost_type, cost, OnMiningFinishClicked);
                    }
                    break;
                case mineralProgressHandler.State.RESULT_MINING:
                    {
                        // Collects the result for the shown point; no confirmation is asked.
                        Game.player.MiningResult((uint)(currentPoint + 1));
                    }
                    break;
            }
        }

        void OnMiningClicked(MessageBox.ButtonType t)
        {
            // Other buttons leave mining unchanged.
            if (t == MessageBox.ButtonType.YES)
            {
                Beltefen.MiningType type = _type;
                // Sends the point id and the type stored when the box was opened.
                Game.player.Mining((uint)(currentPoint + 1), type);
                if (Game.guide != null)
                {
                    Game.guide.OnGuideEvent(GuideEvent.GE_BUTTON_CLICKED, "mining_start_yes");
                }
            }
        }

        void OnMiningFinishClicked(MessageBox.ButtonType t)
        {
            if (t == MessageBox.ButtonType.YES)
            {
                Game.player.MiningFinish((uint)(currentPoint + 1));
                if (Game.guide != null)
                {
                    Game.guide.OnGuideEvent(GuideEvent.GE_BUTTON_CLICKED, "mining_finish_yes");
                }
            }
        }
    }
}
