/*
 * Shows a detail view of gladiators, one at a time, and drives four sub-panels: show, property,
 * equipment and skill. Each is fed the same selected gladiator through OnSelected. Refresh builds
 * the list either from the player's gladiators of one group or from a single gladiator passed to
 * Show. Paging buttons and horizontal drags move the index around that list with wrap-around.
 * Opening the panel runs Refresh through OnEnable. Closing it runs the close callback and, since
 * destroyOnDisable is set, destroys the panel and its helper panels so the next instance access
 * creates a new one.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game {
public class gladiatorInfoHandler : MonoBehaviour {
	private static string uiName = "GladiatorInfo";
	/// <summary>
	/// Created lazily by the instance getter through Game.resource.AddPanel and reset to null in
	/// OnDisable when the panel is destroyed, so the next access builds a fresh panel.
	/// </summary>
	private static gladiatorInfoHandler _instance;
	/// <summary>
	/// When true, closing the panel destroys its GameObject and three helper panels instead of
	/// leaving it hidden.
	/// </summary>
	private static bool destroyOnDisable = true;
	public static gladiatorInfoHandler instance {
		get {
			if (_instance == null) {
				_instance = Game.resource.AddPanel<gladiatorInfoHandler>(uiName);
			}
			return _instance;
		}
	}

	public gladiatorShowPanel panelShow;
	public gladiatorPropertyPanel panelProperty;
	public equipmentPanel panelEquip;
	public skillPanel panelSkill;

	public UIButtonTex btnGroupSkill;
	public UIButtonTex btnGroupEquip;

	public gladiatorInfoGroupButton btnGroupGladiator;
	public gladiatorInfoGroupButton btnGroupTrainer;
	public gladiatorInfoGroupButton btnGroupIronWorker;

	public UIButton btnLeftPage;
	public UIButton btnRightPage;
	public UIButton btnBack;
	UIPlaySound soundPlayer;

	// specified gladiator to show
	private GladiatorData _specGd;
	public delegate void VoidCallback();
	/// <summary>
	/// Invoked from OnDisable and then cleared, so a callback passed to Show fires once, for that
	/// opening only.
	/// </summary>
	private VoidCallback onClosed;

	void Start() {
		UIEventListener.Get(btnLeftPage.gameObject).onClick = OnLeftPageClicked;
		UIEventListener.Get(btnRightPage.gameObject).onClick = OnRightPageClicked;

		UIEventListener.Get(btnGroupSkill.gameObject).onClick = OnGroupSkillClicked;
		UIEventListener.Get(btnGroupEquip.gameObject).onClick = OnGroupEquipClicked;

		UIEventListener.Get(btnGroupGladiator.gameObject).onClick = OnGroupGladiatorClicked;
		UIEventListener.Get(btnGroupTrainer.gameObject).onClick = OnGroupTrainerClicked;
		UIEventListener.Get(btnGroupIronWorker.gameObject).onClick = OnGroupIronWorkerClicked;

		// Hiding the object triggers OnDisable, which runs onClosed and tears the panel down.
		UIEventListener.Get(btnBack.gameObject).onClick = delegate(GameObject btn) {
			gameObject.SetActive(false);
		};
		soundPlayer = GetComponent<UIPlaySound>();
	}

	/// <summary>
	/// Drag distance summed across OnDrag calls; OnDragOut reads it and resets it to zero.
	/// </summary>
	private Vector2 offset = Vector2.zero;
	void OnDrag(Vector2 off) {
		offset += off;
	}

	void OnDragOut(GameObject obj) {
		// The threshold is one twelfth of the screen width in integer pixels, e.g. 80 on a
		// 960-wide screen. A drag past +80 pages right, past -80 pages left, and anything shorter
		// does nothing.
		if (offset.x > Screen.width / 12) {
			OnRightPageClicked(null);
		}
		if (offset.x < -Screen.width / 12) {
			OnLeftPageClicked(null);
		}
		offset = Vector2.zero;
	}

	/// <summary>
	/// Stores the gladiator and callback before activating, so Refresh in OnEnable, which runs when
	/// this activation turns the object on, sees them. skill picks the skill tab over the equipment
	/// tab.
	/// </summary>
	public void Show(bool skill, GladiatorData gd, VoidCallback closeCb = null) {
		_specGd = gd;
		onClosed = closeCb;
		gameObject.SetActive(true);
		ShowGroup(skill);
	}

	/// <summary>
	/// -1 means nothing is selected; OnSelected treats any index outside the list as no gladiator.
	/// </summary>
	private int _currentIndex = -1;
	private List<GladiatorData> _gladiatorList = new List<GladiatorData>();

	/// <summary>
	/// Uses the player's gladiators of the requested type, or a one-entry list when a specific
	/// gladiator was given. In that case the group buttons are disabled and the highlighted group
	/// follows that gladiator's own type.
	/// </summary>
	private void Refresh(Beltefen.Gladiatus.Type type = Beltefen.Gladiatus.Type.SLAVE) {
		_gladiatorList = null;
		if (_specGd == null) {
			_gladiatorList = Game.player.getGladiators(type);
			btnBack.gameObject.SetActive(false);
		} else {
			_gladiatorList = new List<GladiatorData>();
			_gladiatorList.Add(_specGd);
			btnBack.gameObject.SetActive(true);
			type = _specGd.type;
		}

		btnGroupGladiator.selected = type == Beltefen.Gladiatus.Type.WARRIOR;
		btnGroupTrainer.selected = type == Beltefen.Gladiatus.Type.TRAINER;
		btnGroupIronWorker.selected = type == Beltefen.Gladiatus.Type.IRONWORKER;
		btnGroupGladiator.btnTex.isEnabled = (_specGd == null);
		btnGroupTrainer.btnTex.isEnabled = (_specGd == null);
		btnGroupIronWorker.btnTex.isEnabled = (_specGd == null);

		Debug.Log("On Gladiator Info Handler Enable " + (_gladiatorList.Count > 1));
		// Paging arrows only appear when there is more than one gladiator to cycle through.
		btnLeftPage.gameObject.SetActive(_gladiatorList.Count > 1);
		btnRightPage.gameObject.SetActive(_gladiatorList.Count > 1);
		if (_gladiatorList.Count > 0) {
			//播放教程到“查看角斗士详情”的时候，切到一个有传奇玩家的角斗士组
			if (Game.guide != null && !Game.guide.OnGuideEvent(GuideEvent.GE_SHOW_GLADIATOR_INFO))
			{
				//特定角斗士
				int index = 0;
				// Scans for the first legendary-quality gladiator. If none exists the loop stops
				// at Count, and the next line falls back to index 0.
				for (;index < _gladiatorList.Count; index++)
				{	
					if (_gladiatorList[index].quality == Beltefen.Quality.QUALITY_LEGENDARY) break; 
				}
				if (index >= _gladiatorList.Count) index = 0;//配置逻辑失败，回退
				OnSelected(index);
			}
			else
			{ 
				OnSelected(0);
			}
		} else {
			// An empty list clears all four sub-panels by passing null through OnSelected.
			OnSelected(-1);
		}
		
	}

	void OnEnable() {
		Game.DoUiHelper(true, gameObject);
		// With no specific gladiator set, the panel opens on the warrior group.
		Refresh(Beltefen.Gladiatus.Type.WARRIOR);
		Umeng.Analytics.PageBegin(uiName);
		if (Game.guide != null)
			Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_OPEN, "gladiatorInfo");
	}

	void OnDisable() {
		Game.DoUiHelper(false, gameObject);
		panelShow.SetData(null);
		panelProperty.SetData(null);
		panelSkill.SetData(null);
		panelEquip.SetData(null);
		btnGroupGladiator.btnTex.isEnabled = true;
		btnGroupTrainer.btnTex.isEnabled = true;
		btnGroupIronWorker.btnTex.isEnabled = true;
		if (Game.guide != null)
			Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_CLOSE, "gladiatorInfo");

		// The callback runs before _specGd is cleared and before the object is destroyed.
		if (onClosed != null) onClosed();
		onClosed = null;
		_specGd = null;

		// Destroys this panel and the equipment info, bag and skill info panels, then releases
		// assets no longer referenced. Nulling _instance makes the next instance access create a
		// new panel.
		if (destroyOnDisable) {
			_instance = null;
			DestroyObject(gameObject);

			equipInfoPanel.DestroySelf();
			GroupBag.DestroySelf();
			skillInfoPanel.DestroySelf();

			Resources.UnloadUnusedAssets();
		}
		Umeng.Analytics.PageEnd(uiName);
	}

	/// <summary>
	/// Pushes the chosen gladiator, or null when idx is outside the list, to the show, property,
	/// equipment and skill panels together.
	/// </summary>
	private void OnSelected(int idx) {
		_currentIndex = idx;
		Debug.Log("select gladiator " + idx);
		GladiatorData gd = null;
		if (_currentIndex >= 0 && _currentIndex < _gladiatorList.Count) {
			gd = _gladiatorList[_currentIndex];
		}
		panelShow.SetData(gd);
		panelProperty.SetData(gd);
		panelEquip.SetData(gd);
		panelSkill.SetData(gd);
	}

	/// <summary>
	/// Wraps around: with three gladiators, going left from index 0 gives -1 + 3 = 2.
	/// </summary>
	void OnLeftPageClicked(GameObject btn) {
		_currentIndex--;
		if (_currentIndex < 0) {
			_currentIndex += _gladiatorList.Count;
		}
		if (soundPlayer != null)
			soundPlayer.Play();
		OnSelected(_currentIndex);
	}

	/// <summary>
	/// Wraps forward: with three gladiators, index 2 becomes 3 - 3 = 0.
	/// </summary>
	void OnRightPageClicked(GameObject btn) {
		_currentIndex++;
		if (_currentIndex >= _gladiatorList.Count) {
			_currentIndex -= _gladiatorList.Count;
		}
		if (soundPlayer != null)
			soundPlayer.Play();
		OnSelected(_currentIndex);
	}

	void OnGroupSkillClicked(GameObject btn) {
		ShowGroup(true);
	}

	void OnGroupEquipClicked(GameObject btn) {
		ShowGroup(false);
	}

	/// <summary>
	/// Toggles the skill and equipment panels as a pair and swaps the two tab sprites, so exactly
	/// one tab reads as selected.
	/// </summary>
	private void ShowGroup(bool skill) {
		panelSkill.gameObject.SetActive(skill);
		panelEquip.gameObject.SetActive(!skill);
		btnGroupSkill.normalSprite = (skill ? "UI/PageSelect" : "UI/PageUnselect");
		btnGroupEquip.normalSprite = (skill ? "UI/PageUnselect" : "UI/PageSelect");
		if (skill) {
			btnGroupSkill.tweenTarget.GetComponent<UITextureDynamic>().texPath = "UI/PageSelect";
		} else {
			btnGroupEquip.tweenTarget.GetComponent<UITextureDynamic>().texPath = "UI/PageSelect";
		}
	}

	void OnGroupGladiatorClicked(GameObject btn) {
		Refresh(Beltefen.Gladiatus.Type.WARRIOR);
	}

	void OnGroupTrainerClicked(GameObject btn) {
		Refresh(Beltefen.Gladiatus.Type.TRAINER);
	}

	void OnGroupIronWorkerClicked(GameObject btn) {
		Refresh(Beltefen.Gladiatus.Type.IRONWORKER);
	}
}
}
