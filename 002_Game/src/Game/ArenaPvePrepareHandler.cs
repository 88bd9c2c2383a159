/*
 * Drives an arena preparation screen for PvE fights. On enable it fills a five-slot team row,
 * either from the player's own team when the owning handler has no master or from the master's
 * gladiators, then selects the first occupied slot. It shows that gladiator's model, equipment
 * slots and property list. ShowGladiator moves the equipment and property change subscriptions to
 * whichever gladiator is selected, and OnDisable removes them together with the network and player
 * handlers added in OnEnable. Init must supply the owning arenaHandler before the object is
 * enabled, because OnEnable reads _root at once. Equipment editing through the shared
 * equipInfoPanel and GroupBag is allowed only while canModify is set, which happens only for the
 * player's own team.
 */
using System;
using UnityEngine;
using dorvaVik.Network;
using Umeng;
using Beltefen;
using static Beltefen.Gladiatus;

namespace Game
{
	public class ArenaPvePrepareHandler : MonoBehaviour {

		/// <summary>
		/// Shown for male human gladiators; its position, parent and layer are also reused to place
		/// any boss model.
		/// </summary>
		public GladiatorShow mMale;
		public GladiatorShow mFemale;
		public UILabel textName;
		public UIGrid listRoot;
		public UIScrollView list;
		public UIScrollBar listBar;
		public GameObject listItemPrefab;
		public equipSlotsPanel equipSlots;
		public UIButton btnStart;
		public UIButton btnTeamManager;
		public UIButton btnBack;
		/// <summary>
		/// Spawned boss model; it is destroyed before another one is created and again on disable.
		/// </summary>
		private BossShow mBossShow;
		// 目前选定的角斗士
		private GladiatorShow mCurrentGladiator;
		/// <summary>
		/// The player's five team slots; index i matches column i of team_member and of
		/// unlock_level.
		/// </summary>
		public ArenaTeamMemberInfoHandler[] teamMembers = new ArenaTeamMemberInfoHandler[5];
		public GameObject teamPanel;
		public GameObject masterTeamPanel;
		public UILabel textMasterName;
		public UILabel textMasterLevel;
		public UILabel textMasterRank;
		public UITextureDynamic spriteMaskterHead;
		/// <summary>
		/// Five slots for the opposing master's team; slots with no gladiator get SetData(null).
		/// </summary>
		public ArenaTeamMemberInfoHandler[] masterTeamMembers = new ArenaTeamMemberInfoHandler[5];
		/// <summary>
		/// Gladiator whose change events are currently subscribed; ShowGladiator and OnDisable keep
		/// at most one subscribed.
		/// </summary>
		private GladiatorData _currentSelect;
		public GameObject goTeamEmptyNotify = null;
		/// <summary>
		/// Reset to true on each enable and cleared only by the rank checks; OnStartClicked reads
		/// it.
		/// </summary>
		private bool canBattle;
		private bool canModify = false;
		private arenaHandler _root;
		/// <summary>
		/// Property rows are created once, on the first ShowProperty call, and reused afterwards.
		/// </summary>
		private bool mPropertyInitialize = false;
		/// <summary>
		/// Indexed by property type value, so OnPropertyChanged can index it directly; types
		/// missing from the name tables stay null.
		/// </summary>
		private propertyItem[] propItems = new propertyItem[16];
		/// <summary>
		/// Highlighted slot, from either team row; its selected flag is cleared when another slot
		/// is clicked.
		/// </summary>
		ArenaTeamMemberInfoHandler _currentSeleteTeamMember;

		
		public ArenaPvePrepareHandler()
		{
		}
		
		private void Start () {
			// Button handlers are wired once here, while the panel contents are rebuilt on every
			// OnEnable.
			UIEventListener.Get(btnStart.gameObject).onClick = new UIEventListener.VoidDelegate(OnStartClicked);
			UIEventListener.Get(btnTeamManager.gameObject).onClick = new UIEventListener.VoidDelegate(OnTeamManagerClicked);
			UIEventListener.Get(btnBack.gameObject).onClick = new UIEventListener.VoidDelegate(OnBackClicked);

			equipSlots.onSlotSelected = new equipSlotsPanel.SlotSelectHandler(OnSlotSelected);
			// equipInfoPanel is a shared instance, so these assignments replace any handlers
			// another screen set.
			equipInfoPanel.instance.panelEquipInfo.OnSwitchClicked = new UIEventListener.VoidDelegate(OnSwitchClicked);
			equipInfoPanel.instance.panelEquipInfo.OnUnequipClicked = new UIEventListener.VoidDelegate(OnUnequipClicked);
		}
		
		private void Update () {
		}
		
		public void Init(arenaHandler root)
		{
			_root = root;
		}
		
		/// <summary>
		/// Fills the player's slots for the current arena type and shows the first occupied slot,
		/// or nothing when all are empty.
		/// </summary>
		private void RefreshPveTeam()
		{
			Beltefen.ArenaType t = _root.arenaType;
			// Boss arenas read the black arena's row of team_member and its unlock levels.
			if (t == Beltefen.ArenaType.ARENA_TYPE_BOSS)
				t = Beltefen.ArenaType.ARENA_TYPE_BLACK;//boss 和黑色 同样的队伍开启位置
			team_unlock tu = Game.arena.GetTeamUnlock(t);
			GladiatorData[,] teamMember = Game.player.team_member;
			int firstValidTeamMemberIndex = -1;
			_currentSelect = null;
			bool canTeam = false;
			for (int i = 0; i < 5; i++)
			{
				teamMembers[i].SetData(teamMember[(int)t, i], (int)tu.unlock_level[i]);
				// Reassigning, not adding, keeps repeated refreshes from stacking click handlers.
				UIEventListener.Get(teamMembers[i].gameObject).onClick = new UIEventListener.VoidDelegate(OnTeamMemberClicked);
				if (_currentSelect == null && teamMembers[i]._gd != null)
				{
					_currentSelect = teamMembers[i]._gd;
					firstValidTeamMemberIndex = i;
				}
				// Any empty slot turns on the notice that the team can still be filled.
				if (teamMembers[i].empty)
					canTeam = true;
			}
			goTeamEmptyNotify.gameObject.SetActive(canTeam);
			// ShowGladiator(null) hides the models when no slot is filled; otherwise the click
			// call below shows the same gladiator again and also highlights its slot.
			ShowGladiator(_currentSelect);
			if (firstValidTeamMemberIndex != -1)
				OnTeamMemberClicked(teamMembers[firstValidTeamMemberIndex].gameObject);
		}
		
		/// <summary>
		/// Removal only rebuilds the team view in black or boss arenas.
		/// </summary>
		private void OnGladiatorRemoved(GladiatorData gd) {
			if (_root.arenaType == Beltefen.ArenaType.ARENA_TYPE_BLACK || _root.arenaType == Beltefen.ArenaType.ARENA_TYPE_BOSS)
			{
				RefreshPveTeam();
			}
		}
		
		private void OnEnable()
		{
			mMale.SetSex(1);
			mFemale.SetSex(0);
			canBattle = true;
			canModify = false;
			goTeamEmptyNotify.gameObject.SetActive(false);
			// With no master the player's own team is shown and may be edited; with a master the
			// view is read-only, since canModify stays false.
			if (_root.master == null)
			{
				masterTeamPanel.gameObject.SetActive(false);
				teamPanel.gameObject.SetActive(true);
				btnStart.gameObject.SetActive(true);
				RefreshPveTeam();
				canModify = true;
			}
			else
			{

				masterTeamPanel.gameObject.SetActive(true);
				teamPanel.gameObject.SetActive(false);
				btnStart.gameObject.SetActive(true);
				// A master with level above zero is shown as a ranked player; otherwise the name
				// and id come from the map location and level entries.
				if (_root.master.level > 0)
				{
					spriteMaskterHead.texPath = string.Format((_root.master.sex == (uint)Gladiatus.Sex.FEMALE ? "HeadIcon/waman" : "HeadIcon/man")
					                                          + "{0:d2}", _root.master.face);
					textMasterName.text = "奴隶主 " + _root.master.name + " 的队伍";
					textMasterLevel.text = "等级 " + _root.master.level;
					textMasterRank.text = "排名 " + _root.master.rank;
					if (Game.player.pvp_rank > 0)//判断排名距离
					{
						// Example: player rank 15 against master rank 8 gives 7, so the fight is
						// allowed; rank 3 gives 12 and rank 20 gives -5, and both block it.
						int distance = (int)(Game.player.pvp_rank - _root.master.rank);
						if (distance < 0 || distance >= 11)
							canBattle = false;
					}
					else if (_root.master.rank < 5)
						canBattle = false;
				}
				else
				{
					// location and level are one-based, hence the subtraction of 1.
					map_location loc = Game.arena.GetMapLocation((int)_root.location - 1);
					map_level sub = loc.levels[(int)_root.level - 1];
					spriteMaskterHead.texPath = null;
					textMasterName.text = sub.name;
					textMasterLevel.text = loc.name;
					textMasterRank.text = sub.id.ToString();
				}

				int _firstValidTeamMemberIndex = -1;
				_currentSelect = null;
				int team = 0;
				// i moves only when a slot is filled, while team moves every pass, so gaps before
				// a gladiator's battle_team_pos become empty slots. Example: positions 0 and 2
				// fill slot 0, leave slot 1 empty and fill slot 2. The list has to be in ascending
				// position order below five for this to line up.
				for (int i = 0; i < _root.master.gladiatus.Count;)
				{
					if (team < _root.master.gladiatus[i].battle_team_pos)
					{   
						//填充站位空缺的
						masterTeamMembers[team].SetData(null);
					}
					else
					{
						GladiatorData gd = new GladiatorData(_root.master.gladiatus[i]);
						masterTeamMembers[team].SetData(gd);
						UIEventListener.Get(masterTeamMembers[team].gameObject).onClick = OnTeamMemberClicked;
						if (_currentSelect == null && masterTeamMembers[team]._gd != null)
						{
							_currentSelect = masterTeamMembers[team]._gd;
							_firstValidTeamMemberIndex = team;
						}
						i++;
					}
					team++;
				}
				
				// Slots after the last gladiator are cleared so no data remains from an earlier
				// master.
				for (; team < 5; team++)
				{
					masterTeamMembers[team].SetData(null);
				}
				
				ShowGladiator(_currentSelect);
				if (_firstValidTeamMemberIndex != -1)
					OnTeamMemberClicked(masterTeamMembers[_firstValidTeamMemberIndex].gameObject);
			}
			// The guide may be null, in which case no guide objects are registered.
			if (Game.guide != null)
			{
				Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_ARENA_TEAM_PREPARE, btnTeamManager.transform);
				Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_ARENA_PVE_ENTER, btnStart.transform);
				Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_OPEN, "pve_prepare");
			}
			// Every subscription here is undone in OnDisable; without that pairing, handlers would
			// pile up across repeated openings.
			Game.network.Register<ArenaReply3>(OnArenaReply3);
			Game.player.onGladiatorRemoved += OnGladiatorRemoved;
			Umeng.Analytics.PageBegin("ArenaPvePrepare");
		}
		
		private void OnDisable()
		{
			// Unsubscribing here lets the gladiator data drop this panel's handlers once it is
			// hidden.
			if (_currentSelect != null)
			{
				_currentSelect.onEquipmentChanged -= OnEquipmentChanged;
				_currentSelect.onPropertyChanged -= OnPropertyChanged;
				_currentSelect = null;
			}
			if (mBossShow != null)
			{
				UnityEngine.Object.DestroyObject(mBossShow.gameObject);
				mBossShow = null;
			}
			// Clears the slot panel so a later enable starts empty.
			equipSlots.SetData(null, true);
			if (Game.guide != null)
			{
				Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_ARENA_TEAM_PREPARE);
				Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_ARENA_PVE_ENTER);
				Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_CLOSE, "pve_prepare");
			}
			Game.network.UnRegister<ArenaReply3>(OnArenaReply3);
			Game.player.onGladiatorRemoved -= OnGladiatorRemoved;
			// The shared info panel is closed so it does not stay open over other screens.
			if (equipInfoPanel.instance.gameObject.activeSelf)
				equipInfoPanel.instance.gameObject.SetActive(false);
			Umeng.Analytics.PageEnd("ArenaPvePrepare");

		}

		/// <summary>
		/// The old gladiator is unsubscribed before the new one is stored, so only the shown
		/// gladiator sends updates.
		/// </summary>
		void ShowGladiator(GladiatorData gd) {
			if (_currentSelect != null)
			{
				_currentSelect.onEquipmentChanged -= OnEquipmentChanged;
				_currentSelect.onPropertyChanged -= OnPropertyChanged;
			}
			_currentSelect = gd;
			if (gd == null)
			{
				textName.text = null;
				list.gameObject.SetActive(false);
				mFemale.gameObject.SetActive(false);
				mMale.gameObject.SetActive(false);
				equipSlots.SetData(null, true);
				mCurrentGladiator = null;
			} 
			else
			{
				// The quality colour code is put in front of the name, and "[-]" ends that NGUI
				// colour.
				textName.text = Game.creative.GetQualityColor(gd.quality) + gd.name + "[-]";
				// sex values up to MALE are human models; larger values pick a boss prefab
				// numbered by how far they exceed MALE.
				if (gd.sex <= (int)Gladiatus.Sex.MALE)
				{
					bool isMan = (gd.sex == (int)Gladiatus.Sex.MALE);
					mCurrentGladiator = (isMan)?mMale:mFemale;
					// Scale is only ever enlarged here, never reduced below the prefab's own.
					if (Game.scale_rate > 1.0f)
						mCurrentGladiator.transform.localScale = UnityEngine.Vector3.one * Game.scale_rate;
					mFemale.gameObject.SetActive(!isMan);
					mMale.gameObject.SetActive(isMan);
					mCurrentGladiator.SetOutline(gd.outline);
					mCurrentGladiator.SetWeapon(gd.equipment[(int)Beltefen.Gladiatus.EquipmentType.EQUIPMENT_WEAPON]);
					mCurrentGladiator.SetEquipment(gd.equipment);
				}
				else
				{
					mFemale.gameObject.SetActive(false);
					mMale.gameObject.SetActive(false);
					// Any earlier boss is destroyed, so the check below always creates a fresh
					// instance.
					if (mBossShow != null)
					{
						UnityEngine.Object.DestroyObject(mBossShow.gameObject);
						mBossShow = null;
					}
					if (mBossShow == null)
					{
						// Example: a sex value three above MALE loads "boss_003".
						UnityEngine.GameObject boss = Game.resource.GetObject(String.Format("boss_{0:d3}", 
						                                                                    gd.sex - (int)Gladiatus.Sex.MALE)) as UnityEngine.GameObject;
						mBossShow = (UnityEngine.Object.Instantiate(boss, mMale.transform.position, 
						                                            UnityEngine.Quaternion.identity) as UnityEngine.GameObject).GetComponent<BossShow>();
						// Human-shaped bosses wear the gladiator's outline and equipment and start
						// from unit scale; other bosses keep their prefab scale multiplied by
						// scale_rate.
						if (mBossShow.is_human())
						{
							mBossShow.SetOutline(gd.outline);
							mBossShow.SetWeapon(gd.equipment[(int)EquipmentType.EQUIPMENT_WEAPON]);
							mBossShow.SetEquipment(gd.equipment);
							mBossShow.transform.localScale = UnityEngine.Vector3.one;
							if (Game.scale_rate > 1.0f)
								mBossShow.transform.localScale = UnityEngine.Vector3.one * Game.scale_rate;
						}
						else
						{
							mBossShow.transform.localScale *= Game.scale_rate;
						}
						mBossShow.gameObject.layer = mMale.gameObject.layer;
						// Each child gets mMale's layer too, so the whole boss is drawn on the
						// same layer as the human models.
						UnityEngine.Transform[] trans = mBossShow.GetComponentsInChildren<UnityEngine.Transform>();
						foreach (UnityEngine.Transform sub in trans)
							sub.gameObject.layer = mMale.gameObject.layer;
						mBossShow.transform.parent = mMale.transform.parent;
						mCurrentGladiator = mBossShow;
					}
				}
				// The shown model needs an Animator; it is put into its idle state.
				UnityEngine.Animator boss_animator = mCurrentGladiator.GetComponent<UnityEngine.Animator>();
				boss_animator.SetBool("idle", true);
				equipSlots.SetData(gd, false);
				list.gameObject.SetActive(true);
				ShowProperty();
				// Handlers are added only after display, and only for a non-null gladiator.
				_currentSelect.onEquipmentChanged += OnEquipmentChanged;
				_currentSelect.onPropertyChanged += OnPropertyChanged;
			}
		}

		void ShowProperty()
		{
			if (!mPropertyInitialize)
			{
				mPropertyInitialize = true;
				for (int i = 0; i < gladiatorPropertyPanel.sgPropertyNames.Length; ++i)
				{
					// Each row is placed at its property's index, so the table's order in the list
					// has no effect on lookups.
					propItems[gladiatorPropertyPanel.sgPropertyNames[i].idx] = NGUITools.AddChild(listRoot.gameObject, listItemPrefab).GetComponent<propertyItem>();
					propItems[gladiatorPropertyPanel.sgPropertyNames[i].idx].prop = gladiatorPropertyPanel.sgPropertyNames[i].name;
				}
				for (int i = 0; i < gladiatorPropertyPanel.sgPartNames.Length; ++i)
				{
					propItems[gladiatorPropertyPanel.sgPartNames[i].idx] = NGUITools.AddChild(listRoot.gameObject, listItemPrefab).GetComponent<propertyItem>();
					propItems[gladiatorPropertyPanel.sgPartNames[i].idx].prop = gladiatorPropertyPanel.sgPartNames[i].name;
				}
			}
            // Values are rewritten on every call because the same rows serve every gladiator.
            for (int i = 0; i < gladiatorPropertyPanel.sgPropertyNames.Length; ++i)
            {
                propItems[gladiatorPropertyPanel.sgPropertyNames[i].idx].value = _currentSelect.GetProp((GladiatusPropertyType)gladiatorPropertyPanel.sgPropertyNames[i].idx).ToString();
            }
			for (int i = 0; i < gladiatorPropertyPanel.sgPartNames.Length; ++i)
			{
				propItems[gladiatorPropertyPanel.sgPartNames[i].idx].value = _currentSelect.GetProp((GladiatusPropertyType)gladiatorPropertyPanel.sgPartNames[i].idx).ToString();
			}
			listRoot.repositionNow = true;
			// Once the grid has laid out the rows, OnReposition scrolls back to the top.
			listRoot.onReposition = OnReposition;
		}

		private void OnReposition() {
			listBar.value = 0f;
			list.UpdatePosition();
		}
		
		/// <summary>
		/// Weapon changes go through SetWeapon, and other equipment types are cast to a model part.
		/// If the info panel shows this slot type, it is closed and reopened so it shows the slot's
		/// new item.
		/// </summary>
		void OnEquipmentChanged(EquipmentType type, UInt64 guid, int show) {
			if (type == EquipmentType.EQUIPMENT_WEAPON)
				mCurrentGladiator.SetWeapon(show);
			else
				mCurrentGladiator.SetEquipment(show, (GladiatorShow.LogicPart)type);
			if (equipInfoPanel.instance.gameObject.activeSelf && equipInfoPanel.instance.type == type)
			{
				equipInfoPanel.instance.gameObject.SetActive(false);
				equipInfoPanel.instance.ShowItem(-114, type, equipSlots.selectSlot.item, !canModify);
			}
		}
		
		void OnPropertyChanged(GladiatusPropertyType type, Int32 value) {
			// Types past the table size and types without a row are ignored.
			if ((int)type >= propItems.Length)
				return;
			var item = propItems[(int)type];
			if (item != null)
			{
				item.value = value.ToString();
			}
		}
		
		/// <summary>
		/// Closes the equipment and bag panels, moves the highlight to the clicked slot, then shows
		/// its gladiator, or opens the team manager when the slot is empty.
		/// </summary>
		void OnTeamMemberClicked(GameObject btn)
		{
			if (equipInfoPanel.instance.gameObject.activeSelf)
			{
				equipInfoPanel.instance.gameObject.SetActive(false);
				GroupBag.instance.gameObject.SetActive(false);
			}
			if (this._currentSeleteTeamMember != null)
				this._currentSeleteTeamMember.selected = false;
			this._currentSeleteTeamMember = btn.GetComponent<ArenaTeamMemberInfoHandler>();
			if (this._currentSeleteTeamMember != null)
				this._currentSeleteTeamMember.selected = true;
			if (this._currentSeleteTeamMember._gd != null)
				ShowGladiator(this._currentSeleteTeamMember._gd);
			else
				_root.ShowTeamManager();
		}
		
		void OnStartClicked(GameObject btn)
		{
			// canBattle comes only from the rank checks in OnEnable; other failures arrive later
			// through OnArenaReply3.
			if (canBattle)
				_root.StartArena();
			else
				Game.MsgBox("无法挑战", "您目前的排名无法挑战该人，请选择其他人进行挑战。", Game.MessageType.INFO, null, "确定");
		}
		
		void OnTeamManagerClicked(GameObject btn)
		{
			_root.ShowTeamManager();
		}
		
		void OnBackClicked(GameObject btn)
		{
			_root.Back();
		}

		/// <summary>
		/// Known failure codes each show a message, and other results show nothing. The guide
		/// failure event is raised after every reply, whatever its result.
		/// </summary>
		void OnArenaReply3(Connection conn, ArenaReply3 reply)
		{
			switch (reply.result)
			{
			case (int)Beltefen.Result.E_ARENA_CLOSED:
				Game.MsgBox("挑战错误", "荣耀竞技场已关闭，请稍后再进入", Game.MessageType.INFO, null, "确定");
				break;
			case (int)Beltefen.Result.E_ARENA_REWARD_NOT_CLAIMED:
				Game.MsgBox("挑战错误", "请先领取竞技场奖励再进行挑战", Game.MessageType.INFO, null, "确定");
				break;
			case (int)Beltefen.Result.E_ARENA_ENEMY_NOT_EXIST:
				Game.MsgBox("挑战错误", "挑战者不存在，不能进行挑战", Game.MessageType.INFO, null, "确定");
				break;
			case (int)Beltefen.Result.E_ARENA_TEAM_EMPTY:
				Game.MsgBox("挑战错误", "竞技场队伍为空，不能进行挑战", Game.MessageType.INFO, null, "确定");
				break;
			case (int)Beltefen.Result.E_ARENA_TARGET_INVALID:
				Game.MsgBox("挑战错误", "无效的挑战目标，请选择其他人进行挑战", Game.MessageType.INFO, null, "确定");
				break;
			case (int)Beltefen.Result.E_ARENA_BOSS_DONE:
				Game.MsgBox("挑战错误", "当前BOSS已经挑战结束，请等待下一场战斗", Game.MessageType.INFO, null, "确定");
				break;
			case (int)Beltefen.Result.E_ARENA_BOSS_CLOSED:
				Game.MsgBox("挑战错误", "当前BOSS还未开启挑战，请稍后", Game.MessageType.INFO, null, "确定");
				break;
			case (int)Beltefen.Result.E_ARENA_FAILED:
				Game.MsgBox("挑战错误", "暂时无法进行挑战，请稍后", Game.MessageType.INFO, null, "确定");
				break;
			}
			if (Game.guide != null)
				Game.guide.OnGuideEvent(GuideEvent.GE_ARENA_REQUEST_FAILED, null);
				
		}
		
		void OnSlotSelected(equipSlot slot)
		{
			// An empty slot opens the info panel only while editing is allowed, and the panel is
			// read-only when canModify is false.
			if (slot != null && (slot.item != null || canModify))
			{
				equipInfoPanel.instance.ShowItem(-114, slot.type, slot.item, !canModify);
			}
			else
			{
				equipInfoPanel.instance.gameObject.SetActive(false);
			}
			GroupBag.instance.gameObject.SetActive(false);
		}
		
		void OnSwitchClicked(GameObject btn)
		{
			if (!canModify)
				return;
			// With the bag open, this button equips the bag's selected item; otherwise it opens
			// the bag filtered to the selected slot's type.
			if (GroupBag.instance.gameObject.activeSelf)
			{
				OnItemEquip(GroupBag.instance.currentSelectSlot != null ? GroupBag.instance.currentSelectSlot.item : null);
			} else {
				GroupBag.instance.ShowGroup(170, 
				                            (BagManager.Group)equipSlots.selectSlot.type, 
				                            _currentSelect, 
				                            OnItemClick, 
				                            OnItemEquip);
			}
		}
		
		void OnUnequipClicked(GameObject btn)
		{
			if (!canModify)
				return;
			// Unequip is sent only when a model is shown and the selected slot holds an item.
			if (mCurrentGladiator != null && equipSlots.selectSlot != null && equipSlots.selectSlot.item != null)
			{
				Game.bag.Unequip(_currentSelect.guid, equipSlots.selectSlot.type);
			}
		}

		bool OnItemClick(ItemBase i)
		{
			// The slot's current item is compared with the clicked bag item, and true is always
			// returned.
			equipInfoPanel.instance.panelEquipInfo.ShowCompareItem(equipSlots.selectSlot.item, i);
			return true;
		}
		
		bool OnItemEquip(ItemBase i)
		{
			// Only items with a non-negative bagpos are equipped; otherwise false is returned and
			// nothing is sent.
			if (i != null && i.bagpos >= 0)
			{
				Game.bag.Equip(_currentSelect.guid, i.guid);
				return true;
			}
			return false;
		}
	}
}
