/*
 * Runs the slave market panel: three cards show the first three slaves the player holds, a
 * progress bar and countdown track time until the next timed refresh, and a refresh button spends
 * either a free refresh count or money. The panel follows player data through two events, attached
 * in OnEnable and removed in OnDisable and OnDestroy. A list update reloads the cards, plays the
 * refresh effect and redraws the cost, while a purchase hides the card with that guid. Access goes
 * through the static instance property, which creates the panel on demand; disabling destroys it
 * and clears the cached instance so the next access builds a fresh one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	public class slaveMarketUiHandler : MonoBehaviour {

		public UIProgressBar refreshProgress;
		public UILabel refreshLeft;
		public slaveInMarket[] slaves = new slaveInMarket[3];

		public UILabel refreshCost;
		public UnityEngine.Camera refreshEffectCamera;
		public GameObject btnRefresh;

		/// <summary>
		/// Seconds left until the next timed refresh, clamped at zero each frame.
		/// </summary>
		float _refresh_time_inteval;

		void Start () 
		{
			refreshTypeTexture.texPath = Game.creative.GetCostTypeIcon(Game.player.sg_slave_refresh_cost_type);
			refreshCost.text = Game.player.sg_slave_refresh_cost.ToString();

			UpdateRefreshContent();

			soundPlayer = GetComponent<UIPlaySound>();
		}

		private void UpdateRefreshContent()
		{
			// A positive free count hides the money cost and shows the remaining free refreshes
			// instead.
			bool free = Game.player.slave_refresh_count > 0;
			moneyRefresh.gameObject.SetActive(!free);
			freeRefresh.gameObject.SetActive(free);
			if(free)
			{
				freeRefresh.text = "刷新 剩余[ff0000]" + Game.player.slave_refresh_count + "[-]次";
			}
		}

		void Update () 
		{
			_refresh_time_inteval = Game.player._next_slave_refresh_time - Time.realtimeSinceStartup;
			if(_refresh_time_inteval < 0)
				_refresh_time_inteval = 0;
			// Fraction of the interval already elapsed: with an interval of 600 and 150 seconds
			// left, progress is 1 - 150/600 = 0.75, and it reads 1 once the time has passed.
			float progress = 1 - (_refresh_time_inteval / Game.player._slave_refresh_interval);
			refreshProgress.value = progress;
			// The bar is forced to redraw once after the panel opens or the list refreshes, since
			// both of those set progress_update.
			if(progress_update)
			{
				progress_update = false;
				refreshProgress.ForceUpdate();
			}
			refreshLeft.text = _refresh_time_inteval == 0 ? "00:00:00" : gladiatorShowPanel.GetProgressTimeString((uint)_refresh_time_inteval);
		}

		void OnEnable()
		{
			Game.DoUiHelper(true, gameObject);
			// Cards are filled before the handlers are attached, so the panel shows current data
			// even if no update event follows.
			RefreshSlaves();
			Game.player.onSlaveListUpdate += OnSlaveListRefresh;
			Game.player.onSlaveBuy += OnSlaveBuy;
			if(Game.guide != null)
			{
				Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_OPEN, "slave_market");
				Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_SLAVE_MARKET_REFRESH, btnRefresh.transform);
                for (int i = 0; i < slaves.Length; ++i)
                {
                    // Each card gets its own guide index, counting up from GOI_HOME_SLAVE_MARKET_BUY.
                    Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_SLAVE_MARKET_BUY + i, slaves[i].transform);
                }
			}
			progress_update = true;
			Umeng.Analytics.PageBegin(uiName);
		}

		void OnDisable()
		{
			Game.DoUiHelper(false, gameObject);
			// Hides the cards so that a reopened panel shows only those RefreshSlaves fills again.
			for(int i=0;i<3;i++)
			{
				slaves[i].gameObject.SetActive(false);
			}
			Game.player.onSlaveListUpdate -= OnSlaveListRefresh;
			Game.player.onSlaveBuy -= OnSlaveBuy;
			if(Game.guide != null)
			{
				Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_CLOSE, "slave_market");
				Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_SLAVE_MARKET_REFRESH);
                for (int i = 0; i < slaves.Length; ++i)
                {
                    Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_SLAVE_MARKET_BUY + i);
                }
			}
			// Clearing _instance before destroying is what makes the instance getter build a new
			// panel on the next access.
			if(destroyOnDisable)
			{
				_instance = null;
				DestroyObject(gameObject);
                Resources.UnloadUnusedAssets();
			}
			Umeng.Analytics.PageEnd(uiName);
		}

		void OnDestroy()
		{
			// Unsubscribing here as well covers a panel destroyed without being disabled first;
			// removing a handler that is not attached has no effect.
			Game.player.onSlaveListUpdate -= OnSlaveListRefresh;
			Game.player.onSlaveBuy -= OnSlaveBuy;
		}

		void RefreshSlaves()
		{
			Dictionary<ulong, GladiatorData> _slaves = Game.player.getSlaves();
			int i = 0;
			// All cards are hidden first; SetSlaveData activates each card it fills, so with fewer
			// than three slaves the rest stay hidden.
			for(int j=0; j<3; j++)
			{
				slaves[j].gameObject.SetActive(false);
			}
			foreach (KeyValuePair<ulong, GladiatorData> save in _slaves)
			{
                slaves[i].SetSlaveData(save.Value);

				i++;
				if(i>=3)
					break;
			}
			if(Game.guide != null)
				Game.guide.OnGuideEvent(GuideEvent.GE_SLAVE_REFRESH);
		}

		void ClearSlave(ulong guid)
		{
			for(int i=0; i<3; i++)
			{
				// Only the first card whose guid matches is hidden.
				if(slaves[i].TryClear(guid))
				{
					slaves[i].RealClear();
					break;
				}
			}
		}

		public void OnRefreshClicked()
		{
			// With free refreshes left the dialog only confirms spending one; otherwise the cost
			// is checked against the player's balance in that currency before asking.
			if(Game.player.slave_refresh_count > 0)
			{
				Game.MsgBox ("奴隶刷新", "刷新奴隶需要消耗一次刷新次数，是否刷新？", Game.MessageType.ASK, OnRefreshDialogClicked, "确定");
			}
			else
			{
				// Picks the diamonds or coin guide event to match the refresh currency; a veto cancels
				// the refresh.
				if(Game.guide != null && !Game.guide.OnGuideEvent(Game.player.sg_slave_refresh_cost_type == (uint)Game.MoneyType.DIAMONDS ? GuideEvent.GE_DIAMONDS_COST : GuideEvent.GE_COIN_COST, Game.player.sg_slave_refresh_cost.ToString()))
					return;
				if(Game.player.sg_slave_refresh_cost > Game.player.GetMoney(Game.player.sg_slave_refresh_cost_type))
				{
					Game.MsgBoxWithMoney("奴隶刷新", "刷新奴隶需要花费", "当前" + Game.creative.GetCostTypeString(Game.player.sg_slave_refresh_cost_type) + "不足，无法进行刷新。", Game.MessageType.INFO, (Game.MoneyType)Game.player.sg_slave_refresh_cost_type, Game.player.sg_slave_refresh_cost, null, "确定");
					return;
				}
				Game.MsgBoxWithMoney("奴隶刷新", "刷新奴隶需要花费", "是否刷新？", Game.MessageType.ASK, (Game.MoneyType)Game.player.sg_slave_refresh_cost_type, Game.player.sg_slave_refresh_cost, OnRefreshDialogClicked, "确定");
			}
		}

		void OnRefreshDialogClicked(MessageBox.ButtonType type)
		{
			if(type == MessageBox.ButtonType.YES)
				Game.player.RefreshSlaveList();
		}

		void OnSlaveListRefresh()
		{
			RefreshSlaves();
			// Index 3 turns on all three effect textures, while 0 to 2 would light only that
			// card's texture.
			ShowEffect(3);
			UpdateRefreshContent();
			progress_update = true;
		}
		
		private void ShowEffect(int idx, particleHelper.VoidCallback callback = null)
		{
			for(int i=0;i<3;i++)
				refreshEffectTexture[i].gameObject.SetActive(idx == i || idx == 3);
			GameObject effect = Game.resource.GetObject("nulishuaxin") as GameObject;
			GameObject inst = Instantiate (effect) as GameObject;
			inst.transform.parent = refreshEffectCamera.transform;
			// The effect is parented to the effect camera and placed at a fixed local offset in
			// front of it.
			inst.transform.localPosition = new Vector3(0, -700, 1800);
			particleHelper s = inst.AddComponent<particleHelper>();
			s.layer = 23;
			s.OnStoped = callback;
			if(soundPlayer != null)
			{
				soundPlayer.Play();
			}
		}

		void OnSlaveBuy(ulong guid)
		{
			ClearSlave(guid);
		}

		public UITextureDynamic refreshTypeTexture;
		public GameObject moneyRefresh;
		public UILabel freeRefresh;
		public UITexture[] refreshEffectTexture = new UITexture[3];

		private UIPlaySound soundPlayer;

		static slaveMarketUiHandler _instance;

        private static string uiName = "SlaveMarket";
        private static bool destroyOnDisable = true;

        /// <summary>
        /// Loads the panel by name on first access and again after each destroy.
        /// </summary>
        public static slaveMarketUiHandler instance
        {
            get
            {
                if (_instance == null)
                    _instance = Game.resource.AddPanel<slaveMarketUiHandler>(uiName);
                return _instance;
            }
        }

        private bool progress_update;
	}
}
