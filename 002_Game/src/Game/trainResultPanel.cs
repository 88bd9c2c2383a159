/*
 * Shows the result of a finished training session. ShowResult opens the panel and rebuilds its
 * list with at most one property item. It also shows the training hours and any skill that was
 * learned or raised. Closing by OK or escape only deactivates the panel. OnDisable then opens the
 * skill choice panel when the gladiator has more than five skills, and destroys this panel.
 */
using UnityEngine;
using Beltefen;

namespace Game {
public class trainResultPanel : MonoBehaviour
{
	static trainResultPanel _instance = null;
	static string uiName = "TrainResultPanel";
	static bool destroyOnDisable = true;
	public static trainResultPanel instance {
		get {
			if(_instance == null) {
				_instance = Game.resource.AddPanel<trainResultPanel>(uiName);
			}
			return _instance;
		}
	}

	public UILabel textContent = null;
	public UIGrid listRoot = null;
	public UIScrollView list = null;
	public UIScrollBar listBar = null;
	public GameObject prefabItem = null;
	public UITextureDynamic spriteSkillIcon = null;
	public UILabel textSkillName = null;
	public UILabel textSkillLearn = null;
	public UIButton btnOk = null;

	/// <summary>
	/// Set by ShowResult. OnDisable reads its skills, so the panel must be opened through
	/// ShowResult.
	/// </summary>
	private GladiatorData _gd;

	void Start()
	{
		UIEventListener.Get(btnOk.gameObject).onClick = OnCloseClicked;
	}

	void Update()
	{
	}

	void OnEnable()
	{
		Game.PushEscapeClicked(OnClose);
        if(Game.guide != null) {
            Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_TRAIN_RESULT_DONE, btnOk.transform);
        }
        
        Umeng.Analytics.PageBegin(uiName);
	}

	void OnDisable()
	{
		Game.PopEscapeClicked(OnClose);
		if(Game.guide != null) {
			Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_TRAIN_RESULT_DONE);
            Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_CLOSE, "train_result");
		}

		if(_gd.skills.Count > 5) {
			skillChooseHandler.instance.SetData(_gd, false);
		}

		if(destroyOnDisable) {
			_instance = null;
			GameObject.DestroyObject(this.gameObject);
			Resources.UnloadUnusedAssets();
		}
        
        Umeng.Analytics.PageEnd(uiName);
	}

	public void ShowResult(TrainFinishReply reply)
	{
		this.gameObject.SetActive(true);

		// Object.Destroy runs later, so the old children are still there during this loop and the
		// index-based walk stays valid.
		for(int i = 0; i < listRoot.transform.childCount; i++) {
			UnityEngine.Object.Destroy(listRoot.transform.GetChild(i).gameObject);
		}

		GladiatorData gd = Game.player.FindGladiator(reply.guid);
		_gd = gd;

		// Only a property other than INVALID adds a row, so the list holds zero or one item.
		if(reply.prop != GladiatusPropertyType.INVALID) {
			GameObject itemNode = NGUITools.AddChild(listRoot.gameObject, prefabItem);
			trainPropertyItem item = itemNode.GetComponent<trainPropertyItem>();
			item.SetData(reply.prop, reply.value, gd);
		}

		// Divides by 3600 and truncates to whole hours, so 9000 gives 2.
		textContent.text = "训练时长" + (int)(gd.progress_total_time / 60 / 60) + "小时";
		if(reply.skill != 0) {
			this.spriteSkillIcon.gameObject.SetActive(true);
			this.textSkillLearn.gameObject.SetActive(true);
			this.textSkillName.gameObject.SetActive(true);
			Skill skill = Game.skillmgr.GetSkill((uint)reply.skill);
			this.spriteSkillIcon.texPath = "Skill/" + skill.icon;
			// A skillLevel of 0 means the skill is new and is shown as lv1. Otherwise the shown
			// level is skillLevel+1, so 2 shows lv3.
			if(reply.skillLevel == 0) {
				this.textSkillLearn.text = "学会技能";
				this.textSkillName.text = skill.name + "    lv1";
			}
			else {
				this.textSkillLearn.text = "提升技能";
				this.textSkillName.text = skill.name + "    lv" + (reply.skillLevel + 1);
			}
		}
		else {
			this.spriteSkillIcon.gameObject.SetActive(false);
			this.textSkillLearn.gameObject.SetActive(false);
			this.textSkillName.gameObject.SetActive(false);
		}

		// After the grid lays out its rows, OnReposition scrolls the list to the top and sends the
		// guide's panel-open event.
		listRoot.repositionNow = true;
		listRoot.onReposition = OnReposition;
	}

	void OnReposition()
	{
		listBar.value = 0;
		list.UpdatePosition();

		if(Game.guide != null) {
			Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_OPEN, "train_result");
		}
	}

	void OnClose()
	{
		OnCloseClicked(btnOk.gameObject);
	}

	void OnCloseClicked(GameObject btn) {
		this.gameObject.SetActive(false);
	}
}
}
