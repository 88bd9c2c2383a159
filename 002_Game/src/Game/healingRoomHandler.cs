/*
 * Drives the healing-room panel. It gathers the player's warrior gladiators that are treating,
 * dead or cured, or one requested gladiator, and shows one at a time with paging by buttons or a
 * horizontal drag, switching the visible controls by that gladiator's state. Enabling the panel
 * subscribes to roster removal and rebuilds the list through Refresh. ShowGladiator then moves the
 * state, liveability and equipment event subscriptions to the shown gladiator, and those events
 * redraw the matching view. Update animates the countdown from totalTime and finishTime, which
 * ShowTreat or ShowDead set, while button handlers pass actions to the player and bag managers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Beltefen;
using static Beltefen.Gladiatus;

namespace Game
{
	public class healingRoomHandler : MonoBehaviour
	{
		/// <summary>
		/// Cached panel; it is cleared in OnDisable when the object is destroyed, so the next
		/// instance access creates a fresh one.
		/// </summary>
		static healingRoomHandler _instance;
		static string uiName = "HealingRoom";

		/// <summary>
		/// Creates the panel lazily through Game.resource.AddPanel with uiName, both on first
		/// access and after the previous panel was destroyed.
		/// </summary>
		public static healingRoomHandler instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = Game.resource.AddPanel<healingRoomHandler>(uiName);
				}

				return _instance;
			}
		}

		public gladiatorShowPanel panelGladiator;
		public gladiatorPropertyPanel panelProperty;
		public equipSlotsPanel panelEquipSlots;
		/// <summary>
		/// Three fixed healing item buttons; ShowEffect expects healingEffect to have three entries
		/// too, indexed by HealingState values 0 to 2.
		/// </summary>
		public healingItemHandler[] healingItem = new healingItemHandler[3];
		public GameObject[] healingEffect = new GameObject[3];
		public UILabel textTitle;
		public UILabel textRate;
		public UILabel textOk;
		public UILabel textTitle2;
		public UILabel textDeadSpec;
		public medicalHandler panelMedical;
		public UIProgressBar progress;
		public UILabel textProgress;
		public UIButton btnUse;
		public UIButton btnOk;
		public UIButton btnBury;
		public UIButton btnCremation;
		public UIButton btnDrop;
		public GameObject reviveDrug;
		public GameObject btnRevive;
		public UILabel textRevive;
		public UILabel textReviveCost;
		public UITextureDynamic texReviveCostType;
		public UIButton btnPageLeft;
		public UIButton btnPageRight;

		private UIPlaySound soundPlayer;

		public UITexture texGlad;
		/// <summary>
		/// Item marked as selected; set by ShowTreat and OnHealingItemClicked, and read by
		/// OnLiveablityChanged to reselect it in the medical panel.
		/// </summary>
		private healingItemHandler currentSelectHealingItem;
		/// <summary>
		/// Duration driving Update's countdown; zero means no countdown runs, and Update sets it
		/// back to zero once the end is reached.
		/// </summary>
		private float totalTime = 0f;
		/// <summary>
		/// End of the countdown, compared with Time.realtimeSinceStartup in Update.
		/// </summary>
		private float finishTime;
		/// <summary>
		/// State text placed before the remaining-time string in textProgress.
		/// </summary>
		private string prefix = "";
		/// <summary>
		/// Index into _listGd of the shown gladiator, -1 when none is shown.
		/// </summary>
		private int _currentIndex = -1;
		private GladiatorData _currentGladiatorData = null;
		/// <summary>
		/// Gladiator requested through ShowGladiator(GladiatorData); when set, Refresh lists only
		/// it instead of the whole roster.
		/// </summary>
		private GladiatorData _specGladiatorData = null;
		private List<GladiatorData> _listGd = new List<GladiatorData>();

		/// <summary>
		/// Static and never changed here, so every disable destroys the panel.
		/// </summary>
		static bool destroyOnDisable = true;

		/// <summary>
		/// Drag distance summed by OnDrag and judged in OnDragOut.
		/// </summary>
		private Vector2 offset = Vector2.zero;

		/// <summary>
		/// Only stores the request and activates the panel; the list is built by Refresh inside
		/// OnEnable, which Unity runs when the object goes from inactive to active.
		/// </summary>
		public void ShowGladiator(GladiatorData gd)
		{
			_specGladiatorData = gd;
			gameObject.SetActive(true);
		}

		// Use this for initialization
		void Start()
		{
			// Wires the buttons, the medical panel and the equipment slot callbacks to this
			// panel's handlers.
			UIEventListener.Get(btnBury.gameObject).onClick = OnBury;
			UIEventListener.Get(btnCremation.gameObject).onClick = OnCremation;
			UIEventListener.Get(btnDrop.gameObject).onClick = OnDropBody;
			UIEventListener.Get(btnPageLeft.gameObject).onClick = OnPageLeftClicked;
			UIEventListener.Get(btnPageRight.gameObject).onClick = OnPageRightClicked;
			UIEventListener.Get(btnUse.gameObject).onClick = OnUseClicked;
			UIEventListener.Get(btnOk.gameObject).onClick = OnOkClicked;
			UIEventListener.Get(btnRevive.gameObject).onClick = OnReviveClicked;
			panelMedical.onMedicalSelected = onMedicalSelected;
			panelEquipSlots.onSlotSelected = onSlotSelected;

			// Sound is optional; the paging handlers check it for null.
			soundPlayer = GetComponent<UIPlaySound>();
			for (int i = 0; i < healingItem.Length; ++i)
			{
				// Every healing item button shares one handler, which finds the clicked item from
				// the button's component.
				UIEventListener.Get(healingItem[i].gameObject).onClick = OnHealingItemClicked;
			}
		}

		void OnDrag(Vector2 off)
		{
			offset += off;
		}

		/// <summary>
		/// Turns a finished drag into a page turn when two or more gladiators are listed. The
		/// threshold is a twelfth of the screen width in integer pixels, e.g. 1280 / 12 = 106, so
		/// dragging more than 106 pixels right pages right and more than 106 left pages left.
		/// </summary>
		void OnDragOut(GameObject obj)
		{
			if (_listGd.Count <= 1)
			{
				return;
			}
			if (offset.x > Screen.width / 12)
			{
				OnPageRightClicked(null);
			}
			else if (offset.x < -Screen.width / 12)
			{
				OnPageLeftClicked(null);
			}
			offset = Vector2.zero;
		}

		// Update is called once per frame
		void Update()
		{
			// Derives progress from remaining time: with totalTime 60 and finishTime 15 seconds
			// ahead, currPassTime is 45, the bar shows 0.75 and the text shows the prefix plus 15
			// seconds.
			if (totalTime != 0)
			{
				float now = Time.realtimeSinceStartup;
				float currPassTime = 0f;

				// Past the end, elapsed time is clamped to the total, so the bar stops at full and
				// the completion branch below runs.
				if (now > finishTime)
				{
					currPassTime = totalTime;
					progress.value = 1f;
				}
				else
				{
					currPassTime = totalTime - (finishTime - now);
					progress.value = currPassTime / totalTime;
				}

				// At completion the text switches to the final state string and totalTime is
				// zeroed, so Update stops recomputing.
				if (currPassTime == totalTime)
				{
					prefix = gladiatorShowPanel.GetStateString(_currentGladiatorData, true);
					textProgress.text = prefix;
					totalTime = 0;
				}
				else
				{
					// The remaining seconds are truncated to whole seconds by the uint cast.
					textProgress.text = prefix + gladiatorShowPanel.GetProgressTimeString((uint)(totalTime - currPassTime));
				}
			}
		}

		void RefreshHealingItem()
		{
			for (int i = 0; i != healingItem.Length; ++i)
			{
				// Counts come from the bag by each item's id and are stored as strings; ShowTreat
				// later compares them with "0".
				healingItem[i].count = Game.bag.GetItemCount((uint)healingItem[i].itemId).ToString();
			}
		}

		void OnEnable()
		{
			Game.DoUiHelper(true, gameObject);
			Game.player.onGladiatorRemoved += OnGladiatorRemoved;

			// Clearing the current gladiator before Refresh makes it start at index 0 instead of
			// restoring an earlier selection.
			_currentGladiatorData = null;
			_currentIndex = -1;

			RefreshHealingItem();
			Refresh();

			// Points the shared equipment info panel's unequip and switch buttons at this panel's
			// handlers.
			equipInfoPanel.instance.panelEquipInfo.OnUnequipClicked = OnUnequipClicked;
			equipInfoPanel.instance.panelEquipInfo.OnSwitchClicked = OnSwitchClicked;

			if (Game.guide != null)
			{
				// Registers controls for the guide to highlight, then signals that the treatment
				// panel opened.
				Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_TREAT_LIVEABILITY, textRate.transform);
				Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_TRATE_ITEM_BOX, panelMedical.medicalSlot.transform);
				Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_TREAT_ITEM_USE, btnUse.transform);
				Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_TREAT_OK, btnOk.transform);

				Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_OPEN, "treat");
			}

			Umeng.Analytics.PageBegin(uiName);
		}

		void OnDisable()
		{
			Game.DoUiHelper(false, gameObject);
			GroupBag.instance.gameObject.SetActive(false);
			Game.player.onGladiatorRemoved -= OnGladiatorRemoved;
			// Unsubscribing stops the gladiator's events from calling into this panel after it
			// closes.
			if (_currentGladiatorData != null)
			{
				_currentGladiatorData.onStateChanged -= OnStateChanged;
				_currentGladiatorData.onLiveabilityChanged -= OnLiveablityChanged;
				_currentGladiatorData.onEquipmentChanged -= OnEquipmentChanged;
				_currentGladiatorData = null;
			}
			panelGladiator.SetData(null);
			panelProperty.SetData(null);
			panelEquipSlots.SetData(null,true);

			if (Game.guide != null)
			{
				Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_TREAT_LIVEABILITY);
				Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_TRATE_ITEM_BOX);

				Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_CLOSE, "treat");
			}

			_specGladiatorData = null;
			equipInfoPanel.instance.gameObject.SetActive(false);
			GroupBag.instance.gameObject.SetActive(false);
			// _instance is cleared so the instance property rebuilds the panel next time; the
			// helper panels are destroyed too and unused assets are unloaded.
			if (destroyOnDisable)
			{
				_instance = null;
				DestroyObject(gameObject);
				equipInfoPanel.DestroySelf();
				GroupBag.DestroySelf();
				Resources.UnloadUnusedAssets();
			}

			Umeng.Analytics.PageEnd(uiName);
		}

		/// <summary>
		/// Any roster removal rebuilds the list, since the removed gladiator may be the one shown.
		/// </summary>
		void OnGladiatorRemoved(GladiatorData gd)
		{
			Refresh();
		}

		void Refresh()
		{
			// Without a requested gladiator, lists warriors in the CURED, DEAD or TREAT state;
			// with one, lists it unless it is resting. The paging buttons appear only for two or
			// more entries.
			_listGd.Clear();
			if (_specGladiatorData == null)
			{
				List<GladiatorData> list = Game.player.getGladiators(Beltefen.Gladiatus.Type.WARRIOR);
				for (int i = 0; i < list.Count; ++i)
				{
					GladiatorData gd = list[i];
					if (gd.state == State.CURED
						|| gd.state == State.DEAD
						|| gd.state == State.TREAT)
					{
						_listGd.Add(gd);
					}
				}
			}
			else if (_specGladiatorData.state != State.REST)
			{
				_listGd.Add(_specGladiatorData);
			}
				
			btnPageLeft.gameObject.SetActive(_listGd.Count > 1);
			btnPageRight.gameObject.SetActive(_listGd.Count > 1);

			if (_listGd.Count > 0)
			{
				// Keeps the same gladiator at its new position if it is still listed; otherwise
				// keeps the old index, falling back to 0 when the list shrank below it, e.g. index
				// 2 in a list of 2 becomes 0.
				if (_currentGladiatorData != null)
				{
					int index = _listGd.FindIndex((GladiatorData gd) =>
						{
							return gd == _currentGladiatorData;
						}
					);
					if (index != -1)
					{
						ShowGladiator(index);
					}
					else
					{
						if (_currentIndex >= _listGd.Count)
						{
							_currentIndex = 0;
						}
						ShowGladiator(_currentIndex);
					}
				}
				else
				{
					ShowGladiator(0);
				}
			}
			else
			{
				// Nothing to show: drop the subscriptions, clear the panels and hide all controls.
				if (_currentGladiatorData != null)
				{
					_currentGladiatorData.onStateChanged -= OnStateChanged;
					_currentGladiatorData.onLiveabilityChanged -= OnLiveablityChanged;
					_currentGladiatorData.onEquipmentChanged -= OnEquipmentChanged;
				}
				_currentIndex = -1;
				_currentGladiatorData = null;
				panelGladiator.SetData(null);
				panelProperty.SetData(null);
				panelEquipSlots.SetData(null,true);

				ShowEmpty(true);
			}
		}

		/// <summary>
		/// Moves the event subscriptions from the previous gladiator to the one at idx, which must
		/// lie within _listGd, fills the three display panels and picks the view by state. Hiding
		/// the helper panels closes any equipment view left open for the previous gladiator.
		/// </summary>
		void ShowGladiator(int idx)
		{
			if (_currentGladiatorData != null)
			{
				_currentGladiatorData.onStateChanged -= OnStateChanged;
				_currentGladiatorData.onLiveabilityChanged -= OnLiveablityChanged;
				_currentGladiatorData.onEquipmentChanged -= OnEquipmentChanged;
			}
			_currentIndex = idx;
			_currentGladiatorData = _listGd[idx];
			panelGladiator.SetData(_currentGladiatorData);
			panelProperty.SetData(_currentGladiatorData);
			panelEquipSlots.SetData(_currentGladiatorData,false);

			switch (_currentGladiatorData.state)
			{
				case State.TREAT:
					ShowTreat();
					break;
				case State.DEAD:
					ShowDead();
					break;
				case State.CURED:
					ShowCured();
					break;
				default:
					ShowEmpty();
					break;
			}

			_currentGladiatorData.onStateChanged += OnStateChanged;
			_currentGladiatorData.onLiveabilityChanged += OnLiveablityChanged;
			_currentGladiatorData.onEquipmentChanged += OnEquipmentChanged;

			equipInfoPanel.instance.gameObject.SetActive(false);
			GroupBag.instance.gameObject.SetActive(false);
		}

		/// <summary>
		/// Redraws in place for the three listed states; any other state rebuilds the list so the
		/// gladiator drops out.
		/// </summary>
		void OnStateChanged(GladiatorData gd,State newState, State oldState)
		{
			switch (newState)
			{
				case State.TREAT:
					ShowTreat();
					break;
				case State.DEAD:
					ShowDead();
					break;
				case State.CURED:
					ShowCured();
					break;
				default:
					Refresh();
					break;
			}
		}

		/// <summary>
		/// Values double as indices into healingEffect; HEALING_CURED is -1, so ShowEffect hides
		/// all three effects.
		/// </summary>
		enum HealingState
		{
			HEALING_CURED = -1,
			HEALING_NORMAL = 0,
			HEALING_MEDICAL = 1,
			HEALING_DEAD = 2,
		};

		/// <summary>
		/// Reinitialises the medical panel for the new liveability, reselects the current item,
		/// shows the use button and redraws the effect: liveability 50 shows the normal effect, any
		/// other value the medical one.
		/// </summary>
		void OnLiveablityChanged(byte newL, byte oldL)
		{
			panelMedical.Init(newL);
			panelMedical.SelectItem((uint)currentSelectHealingItem.itemId);
			onMedicalSelected();

			ShowEffect(newL == 50 ? HealingState.HEALING_NORMAL : HealingState.HEALING_MEDICAL);
			RefreshHealingItem();
		}

		void ShowEffect(HealingState state)
		{
			for (int i = 0; i != 3; ++i)
			{
				healingEffect[i].SetActive(i == (int)state);
			}
		}

		/// <summary>
		/// Sets the countdown from the gladiator's progress times and selects the first healing
		/// item whose count is not "0", falling back to the first item when all are empty. The
		/// previous selection is cleared first, so only one item stays marked.
		/// </summary>
		void ShowTreat()
		{
			ShowEmpty(false);
			textTitle.text = "救活他！";
			textDeadSpec.text = string.Empty;
			btnUse.gameObject.SetActive(false);
			// The OK button serves as the speed-up button while treating; OnOkClicked tells the
			// two uses apart by state.
			textOk.text = "加速";

			prefix = gladiatorShowPanel.GetStateString(_currentGladiatorData, false);
			totalTime = _currentGladiatorData.progress_total_time;
			finishTime = _currentGladiatorData.progress_finish_time;
			progress.gameObject.SetActive(true);
			progress.value = 0;
			progress.ForceUpdate();

			if (currentSelectHealingItem != null)
			{
				currentSelectHealingItem.selected = false;
			}
			currentSelectHealingItem = healingItem[0];
			for (int i = 0; i != healingItem.Length; ++i)
			{
				if (healingItem[i].count != "0")
				{
					currentSelectHealingItem = healingItem[i];
					break;
				}
			}
			currentSelectHealingItem.selected = true;

			ShowEffect(_currentGladiatorData.liveablity == 50 ? HealingState.HEALING_NORMAL : HealingState.HEALING_MEDICAL);

			panelMedical.Init(_currentGladiatorData.liveablity);
			panelMedical.SelectItem((uint)currentSelectHealingItem.itemId);
			onMedicalSelected();
		}

		/// <summary>
		/// Starts from the all-hidden layout and reveals only the title, rate, revive section and
		/// abandon button, with a tint on the portrait.
		/// </summary>
		void ShowDead()
		{
			ShowEmpty(true);
			textTitle.gameObject.SetActive(true);
			textRate.gameObject.SetActive(true);
			reviveDrug.SetActive(true);

			texGlad.color = new Color32(0x79, 0xbd, 0xf6, 0xa0);
			textTitle.text = "抢救失败";
			textRate.text = "[ff6000]死亡！[-]";
			textRevive.text = "[ff6000]您的角斗士不幸死亡，在他腐烂前还有机会！[-]";
			// The revive cost scales with level, e.g. a base cost of 100 at level 5 shows 500.
			textReviveCost.text = (Game.player.sg_revive_cost * _currentGladiatorData.prop_level).ToString();
			texReviveCostType.texPath = Game.creative.GetCostTypeIcon(Game.player.sg_revive_cost_type);
			btnDrop.gameObject.SetActive(true);

			// The countdown keeps running for dead gladiators, using the same progress fields as
			// treatment.
			prefix = gladiatorShowPanel.GetStateString(_currentGladiatorData, false);
			totalTime = _currentGladiatorData.progress_total_time;
			finishTime = _currentGladiatorData.progress_finish_time;
			progress.gameObject.SetActive(true);
			ShowEffect(HealingState.HEALING_DEAD);
		}

		/// <summary>
		/// Starts hidden and reveals the title, rate, text and OK button, which now serves to
		/// leave; every healing effect is hidden.
		/// </summary>
		void ShowCured()
		{
			ShowEmpty(true);
			textTitle.gameObject.SetActive(true);
			textRate.gameObject.SetActive(true);
			textDeadSpec.gameObject.SetActive(true);
			btnOk.gameObject.SetActive(true);
			textTitle.text = "抢救成功";
			textRate.text = "[00ff00]治愈！[-]";
			textDeadSpec.text = "[00ff00]您的角斗士获得了及时的医治，幸运的活了下来[-]";
			textOk.text = "离开";

			ShowEffect(HealingState.HEALING_CURED);
		}

		/// <summary>
		/// Toggles the treatment controls together; even with empty false, the revive section is
		/// hidden and the tint reset, so ShowTreat never shows them.
		/// </summary>
		void ShowEmpty(bool empty = true)
		{
			textTitle.gameObject.SetActive(!empty);
			textTitle2.gameObject.SetActive(!empty);
			textRate.gameObject.SetActive(!empty);
			panelMedical.gameObject.SetActive(!empty);
			progress.gameObject.SetActive(!empty);
			btnUse.gameObject.SetActive(!empty);
			btnOk.gameObject.SetActive(!empty);
			btnDrop.gameObject.SetActive(!empty);
			textDeadSpec.gameObject.SetActive(!empty);
			reviveDrug.SetActive(false);
			texGlad.color = Color.white;

			for (int i = 0; i != healingItem.Length; ++i)
			{
				healingItem[i].gameObject.SetActive(!empty);
			}

			ShowEffect(HealingState.HEALING_CURED);
		}

		/// <summary>
		/// Called by the medical panel on selection and after each medical panel setup here, so the
		/// use button comes back after OnUseClicked hid it.
		/// </summary>
		void onMedicalSelected()
		{
			btnUse.gameObject.SetActive(true);
		}

		void OnPageLeftClicked(GameObject btn)
		{
			// Wraps backward: from index 0 in a list of 3, -1 becomes 2.
			_currentIndex--;
			if (_currentIndex < 0)
			{
				_currentIndex += _listGd.Count;
			}
			if(soundPlayer != null)
			{
				soundPlayer.Play();
			}
			ShowGladiator(_currentIndex);
		}

		void OnPageRightClicked(GameObject btn)
		{
			_currentIndex++;
			if (_currentIndex >= _listGd.Count)
			{
				_currentIndex = 0;
			}
			if(soundPlayer != null)
			{
				soundPlayer.Play();
			}
			ShowGladiator(_currentIndex);
		}

		void OnHealingItemClicked(GameObject btn)
		{
			// Clicking the item already selected does nothing; otherwise the marker moves and the
			// medical panel is told to pick the new item.
			healingItemHandler item = btn.GetComponent<healingItemHandler>();
			if (item == currentSelectHealingItem)
			{
				return;
			}

			currentSelectHealingItem.selected = false;
			currentSelectHealingItem = item;
			currentSelectHealingItem.selected = true;

			panelMedical.SelectItem((uint)currentSelectHealingItem.itemId);
		}

		void OnUseClicked(GameObject btn)
		{
			// Sends the item use only while treating, with the item and count chosen in the
			// medical panel; the button then hides until a new selection or liveability change
			// shows it again.
			if (_currentGladiatorData.state == State.TREAT)
			{
				Game.player.UseTreatItem(panelMedical.item, panelMedical.count, _currentGladiatorData.guid);
			}

			if (Game.guide != null)
			{
				Game.guide.OnGuideEvent(GuideEvent.GE_BUTTON_CLICKED, "treat_use_item");
			}

			btnUse.gameObject.SetActive(false);
		}

		void OnReviveClicked(GameObject btn)
		{
			if (_currentGladiatorData.state == State.DEAD)
			{
				Game.player.ReviveGladiator(_currentGladiatorData);
			}
		}

		void OnSpeedupConfirm(MessageBox.ButtonType type)
		{
			if (type == MessageBox.ButtonType.YES)
			{
				// Speed-up asks the player manager to finish treatment at the gladiator's stored
				// finish time.
				Game.player.TreatFinish(_currentGladiatorData.guid, _currentGladiatorData.progress_finish_time);

				if (Game.guide != null)
				{
					Game.guide.OnGuideEvent(GuideEvent.GE_BUTTON_CLICKED, "treat_speedup");
				}
			}
		}

		void OnOkClicked(GameObject btn)
		{
			Debug.Log("ok clicked "+_currentGladiatorData.state);
			if (_currentGladiatorData.state == State.CURED)
			{
				Game.player.CuredFinish(_currentGladiatorData.guid);

				if (Game.guide != null)
				{
					Game.guide.OnGuideEvent(GuideEvent.GE_BUTTON_CLICKED, "treat_cured");
				}
			}
			else if (_currentGladiatorData.state == State.TREAT)
			{
				// At player level 8 and above, a confirmation appears when liveability is under
				// 100; otherwise the speed-up is sent at once.
				if (_currentGladiatorData.liveablity != 100 && Game.player.level >= 8)
				{
					Game.MsgBox("加速治疗", "角斗士当前的存活率不足100%，加速治疗有可能导致角斗士死亡，是否继续？", Game.MessageType.ASK, OnSpeedupConfirm, "确定");
				}
				else
				{
					OnSpeedupConfirm(MessageBox.ButtonType.YES);
				}
			}
		}

		void OnBury(GameObject btn)
		{
			// Burying and cremating send the request at once, while abandoning below asks for
			// confirmation first.
			Game.player.Bury(_currentGladiatorData.guid, BuryRequest.BuryType.BURIED);
		}

		void OnCremation(GameObject btn)
		{
			Game.player.Bury(_currentGladiatorData.guid, BuryRequest.BuryType.CREMATED);
		}

		void OnDropBody(GameObject btn)
		{
			// Sends the abandon request only when the player answers YES.
			Game.MsgBox("遗弃角斗士", "遗弃角斗士会同时销毁角斗士所穿的装备，是否遗弃？", Game.MessageType.ASK, (MessageBox.ButtonType type) => 
				{
					if (type == MessageBox.ButtonType.YES)
					{
						Game.player.Bury(_currentGladiatorData.guid, BuryRequest.BuryType.DROPED);
					}
				}, "确定");
		}

		void onSlotSelected(equipSlot slot)
		{
			// Shows the selected slot's item in the info panel; if the bag list is already open,
			// it is closed and reopened for the new slot's group.
			if (slot != null)
			{
				equipInfoPanel.instance.ShowItem(ItemEffectType.STRIP, slot.type, slot.item, false);
				if (GroupBag.instance.gameObject.activeSelf)
				{
					GroupBag.instance.gameObject.SetActive(false);
					GroupBag.instance.ShowGroup(-60, (BagManager.Group)(slot.type), _currentGladiatorData, OnItemClick, OnItemEquip);
				}
			}
		}

		void OnUnequipClicked(GameObject btn)
		{
			Game.bag.Unequip(_currentGladiatorData.guid, panelEquipSlots.selectSlot.type);
		}

		void OnSwitchClicked(GameObject btn)
		{
			// With the bag list open, equips its selected item; otherwise opens the list for the
			// selected slot's group.
			if (GroupBag.instance.gameObject.activeSelf)
			{
				OnItemEquip(GroupBag.instance.currentSelectSlot != null?GroupBag.instance.currentSelectSlot.item:null);
			}
			else
			{
				GroupBag.instance.ShowGroup(-60, (BagManager.Group)(panelEquipSlots.selectSlot.type), _currentGladiatorData, OnItemClick, OnItemEquip);
			}
		}

		bool OnItemClick(ItemBase i)
		{
			// Shows the clicked bag item compared with the selected slot's item; always returns
			// true.
			equipInfoPanel.instance.panelEquipInfo.ShowCompareItem(panelEquipSlots.selectSlot.item, i);
			return true;
		}

		bool OnItemEquip(ItemBase i)
		{
			// Equips only items with a bag position of 0 or more and returns whether a request was
			// sent.
			if (i != null && i.bagpos >= 0)
			{
				Game.bag.Equip(_currentGladiatorData.guid, i.guid);

				return true;
			}

			return false;
		}

		void OnEquipmentChanged(EquipmentType type, ulong guid, int show)
		{
			// Refreshes the open info panel and bag list only when the change concerns the
			// equipment type shown there.
			if (equipInfoPanel.instance.gameObject.activeSelf && equipInfoPanel.instance.type == type)
			{
				equipInfoPanel.instance.ShowItem(ItemEffectType.STRIP, type, panelEquipSlots.selectSlot.item, false);
				if (GroupBag.instance.gameObject.activeSelf)
				{
					GroupBag.instance.gameObject.SetActive(false);
					GroupBag.instance.ShowGroup(-60, (BagManager.Group)(panelEquipSlots.selectSlot.type), _currentGladiatorData, OnItemClick, OnItemEquip);
				}
			}
		}
	}
}
