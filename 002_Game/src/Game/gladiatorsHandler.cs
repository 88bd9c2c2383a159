/*
 * Shows the player's gladiators grouped by job in a tabbed panel whose five tabs map one-to-one
 * onto sgGroupData entries. SetGroup does the work for a tab: it swaps the content panel when the
 * group uses a different one and updates the tab sprites. It also fills the header icon, name and
 * description, and passes the group number to the list handler. While enabled, the panel listens
 * to the player's gladiator and job-change events and redraws the current group. Gladiator events
 * are suppressed between the pre and post job-change notifications. ChangeRole and ViewGladiator
 * hand work to the role-change panel and to gladiatorInfoHandler.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game {
public class gladiatorsHandler : MonoBehaviour {
	private static string uiName = "GladiatorsList";
	/// <summary>
	/// Created lazily through Game.resource.AddPanel and cleared in OnDisable when the panel is
	/// destroyed.
	/// </summary>
	private static gladiatorsHandler _instance = null;
	private static bool destroyOnDisable = true;
	public static gladiatorsHandler instance {
		get {
			if (_instance == null) {
				_instance = (gladiatorsHandler)Game.resource.AddPanel<gladiatorsHandler>(uiName);
			}
			return _instance;
		}
	}

	/// <summary>
	/// Values are used as indexes into panel, so their order must match the panel array's slots.
	/// </summary>
	public enum Panel {
		GLADIATOR_LIST,
		WORKER_DATA,
		ROLE_CHANGE
	}

	public UITextureDynamic spriteGroupIcon;
	public UILabel textGroupName;
	public UILabel textGroupDesc;

	/// <summary>
	/// Indexed by group number, entry for entry with sgGroupData.
	/// </summary>
	public UIButtonTex [] btnGroup = new UIButtonTex[5];
	public GameObject [] panel = new GameObject[3];

	/// <summary>
	/// One entry per group tab, indexed by the value SetGroup receives. Entries that set no panel
	/// default to GLADIATOR_LIST, so only the last one uses the worker panel. offset becomes the
	/// header icon's local y position.
	/// </summary>
	private static GroupData[] sgGroupData = {
		new GroupData {
			type = -1,
			groupIcon = "Icon/IconRoleChange",
			groupName = "职业转换",
			groupDesc = "角斗士，铁匠，训练师三者可以相互转换。\n矿工转职不能逆转\n矿工不能转为其他职业。",
			offset = 25,
		},
		new GroupData {
			groupIcon = "Icon/IconGladiator",
			groupName = "角斗士",
			groupDesc = "角斗士是从奴隶市场购得的，为了自由和荣誉在竞技场里用性命的搏杀娱乐观众，从而获得高额奖金和丰富的战斗技能。",
			offset = 15,
		},
		new GroupData {
			type = (int)Beltefen.Gladiatus.Type.IRONWORKER,
			groupIcon = "Icon/IconIronworker",
			groupName = "铁匠",
			groupDesc = "铁匠是唯一掌握了武器装备打造的职业，随着熟练度的不断提升，必会获得更加精良的装备。",
			offset = 15,
		},
		new GroupData {
			type = (int)Beltefen.Gladiatus.Type.TRAINER,
			groupIcon = "Icon/IconTrainer",
			groupName = "训练师",
			groupDesc = "训练师是曾经的竞技场之神，现在他不但能把自己丰富的战斗经验和技能传授给其他角斗士，还可以免于流血牺牲。",
			offset = 15,
		},
		new GroupData {
			type = (int)Beltefen.Gladiatus.Type.SLAVE,
			groupIcon = "Icon/IconWorker",
			groupName = "矿工",
			groupDesc = "矿工是一群被奴隶主遗弃的人，他们不擅长战斗，也不擅长打造，唯一能做的就是没日没夜地劳作，去采矿！去证明自己的价值。",
			panel = Panel.WORKER_DATA,
			offset = 15,
		},
	};

	public class GroupData {
		public int type;
		public string groupIcon;
		public string groupName;
		public string groupDesc;
		public Panel panel;
		public int offset;
	}


	void Start()
	{
		for (int i = 0; i < btnGroup.Length; i++) {
			UIEventListener.Get (btnGroup [i].gameObject).onClick = OnGroupButtonClicked;
		}
	}

	void Update()
	{
	}

	void OnEnable()
	{
		Game.DoUiHelper(true, this.gameObject);
		// The list handler is initialised before SetGroup(0), which then passes it the group
		// number.
		panel[0].GetComponent<gladiatorListHandler>().Init(this);
		
		SetGroup(0);

		// add other event handler
		Game.player.onGladiatorAdded   += OnGladiatorChanged;
		Game.player.onGladiatorRemoved += OnGladiatorChanged;
		Game.player.onGladiatorUpdated += OnGladiatorChanged;
		Game.player.onPreJobChange += OnPreJobChange;
		Game.player.onPostJobChange += OnPostJobChange;
		if (Game.guide != null)
			Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_OPEN, "gladiators");
		delayUpdate = false;
		Umeng.Analytics.PageBegin (uiName);
	}

	void OnDisable()
	{
		Game.DoUiHelper(false, this.gameObject);

		// Unsubscribing here stops the player's events from calling into a panel that is about to
		// be destroyed.
		Game.player.onGladiatorAdded   -= OnGladiatorChanged;
		Game.player.onGladiatorRemoved -= OnGladiatorChanged;
		Game.player.onGladiatorUpdated -= OnGladiatorChanged;
		Game.player.onPreJobChange -= OnPreJobChange;
		Game.player.onPostJobChange -= OnPostJobChange;
		if (Game.guide != null)
			Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_CLOSE, "gladiators");

		delayUpdate = false;
		if (destroyOnDisable) {
			_instance = null;
			DestroyObject(gameObject);
			Resources.UnloadUnusedAssets();
		}
		Umeng.Analytics.PageEnd (uiName);
	}

	/// <summary>
	/// Set between the pre and post job-change notifications, so gladiator events fired during the
	/// change are ignored and OnPostJobChange redraws once instead.
	/// </summary>
	private bool delayUpdate;
	void OnPreJobChange()
	{
		delayUpdate = true;
	}

	void OnPostJobChange()
	{
		delayUpdate = false;
		SetGroup(_last_group);
	}

	void OnGladiatorChanged(GladiatorData gd)
	{
		if (delayUpdate) return;

		SetGroup(_last_group);
	}

	/// <summary>
	/// Starts at 0, so the first SetGroup(0) skips the tab and panel swap and only fills the
	/// header.
	/// </summary>
	private int _last_group;

	/// <summary>
	/// group must be 0 to 4. Example: moving from group 1 to group 4 changes the panel kind from
	/// GLADIATOR_LIST to WORKER_DATA, so panel[0] is hidden, panel[1] is shown and the two tab
	/// sprites swap.
	/// </summary>
	private void SetGroup(int group)
	{
		GroupData newGroup = sgGroupData[group];
		if (group != _last_group) {
			GroupData lastGroup = sgGroupData [_last_group];
			if (lastGroup.panel != newGroup.panel) {
				panel [(int)lastGroup.panel].SetActive (false);
				panel [(int)newGroup.panel].SetActive (true);
			}

			btnGroup [_last_group].normalSprite = "UI/PageUnselect";
			btnGroup [group].normalSprite = "UI/PageSelect";

			btnGroup [group].tweenTarget.GetComponent<UITextureDynamic>().texPath = "UI/PageSelect";
		}

		spriteGroupIcon.texPath = newGroup.groupIcon;
		Vector3 pos = spriteGroupIcon.transform.localPosition;
		pos.y = newGroup.offset;
		spriteGroupIcon.transform.localPosition = pos;
		textGroupName.text = newGroup.groupName;;
		textGroupDesc.text = newGroup.groupDesc;

		// Only the gladiator list panel receives the group number.
		if (newGroup.panel == Panel.GLADIATOR_LIST) {
			panel[(int)newGroup.panel].GetComponent<gladiatorListHandler>().SetGroup(group);
		}

		// The role-change panel is hidden whenever a group is shown or redrawn.
		panel [(int)Panel.ROLE_CHANGE].SetActive (false);
		
		_last_group = group;
	}

	void OnGroupButtonClicked(GameObject btn)
	{
		// The button's type is cast straight to a group index, so it must lie within sgGroupData's
		// range.
		gladiatorGroupButton get = btn.GetComponent<gladiatorGroupButton>();
		SetGroup ((int)get.type);
	}


	public void ChangeRole(List<GladiatorData> listGd)
	{
		// The role-change panel receives the list handler along with the gladiators to change.
		panel[(int)Panel.ROLE_CHANGE].GetComponent<gladiatorChangeRoleHandler> ().ChangeRole (listGd, panel [(int)Panel.GLADIATOR_LIST].GetComponent<gladiatorListHandler> ());
	}

	public void ViewGladiator(GladiatorData gd)
	{
		// Opens the shared info panel for this one gladiator on its equipment tab.
		gladiatorInfoHandler.instance.Show (false, gd);
	}

}
}
