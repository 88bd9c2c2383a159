/*
 * Drives five skill slots for one GladiatorData. SetData fills the slots and subscribes to the
 * gladiator's onSkillChanged, which refills them whenever the list changes. Clicking a filled slot
 * selects it and shows it in the shared skillInfoPanel, and clicking it again deselects it. The
 * drop button asks for confirmation before calling GladiatorDropSkill.
 */
using UnityEngine;
using System.Collections.Generic;
using Beltefen;

namespace Game
{
public class skillPanel : MonoBehaviour {
	public skillItemHandler[] skills = new skillItemHandler[5];
	GladiatorData _gd;
	skillItemHandler _currentSkillItem = null;
	// Use this for initialization
	void Start ()
	{
		// Closing the info panel clears the slot selection, so the highlight and the panel stay in
		// step.
		skillInfoPanel.instance.onClose = OnSkillInfoClosed;

		for(int i = 0;i < skills.Length;i++)
		{
			UIEventListener.Get(skills[i].gameObject).onClick = OnSkillClicked;
			UIEventListener.Get(skills[i].btnDrop.gameObject).onClick = OnSkillDropClicked;
		}
	}

	void OnSkillInfoClosed()
	{
		if(_currentSkillItem != null)
		{
			_currentSkillItem.selected = false;
			_currentSkillItem = null;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	void OnDisable()
	{
		skillInfoPanel.instance.gameObject.SetActive(false);
	}
	/// <summary>
	/// Keeps the selection across a refill. The selected SkillData is remembered, the slots are
	/// refilled in order, and if the same object is still in the list, its new slot is selected
	/// again. Slots past the list count are cleared: with 3 skills, slots 3 and 4 get null.
	/// </summary>
	void OnSkillChanged()
	{
		SkillData sd = null;

		if(_currentSkillItem != null)
		{
			sd = _currentSkillItem.data;
			_currentSkillItem.selected = false;
			skillInfoPanel.instance.ShowSkill(null);
		}

		List<SkillData> l = _gd.skills;

		for(int i = 0;i < l.Count;i++)
		{
			if(sd == _gd.skills[i])
			{
				_currentSkillItem = skills[i];
				_currentSkillItem.selected = true;

				skillInfoPanel.instance.ShowSkill(sd);
			}
			skills[i].SetData(_gd.skills[i]);
		}
		for(int i = l.Count;i < skills.Length;i++)
		{
			skills[i].SetData(null);
		}
	}
	public void SetData(GladiatorData gd)
	{
		// Unsubscribe from the old gladiator first so its later skill changes no longer refill
		// this panel.
		if(_gd != null)
		{
			_gd.onSkillChanged -= OnSkillChanged;

		}
		_gd = gd;

		skillInfoPanel.instance.gameObject.SetActive(false);

		if(gd == null)
		{
			for(int i = 0;i < skills.Length;i++)
			{
				skills[i].SetData(null);
			}
			return;
		}
		OnSkillChanged();

		if(_currentSkillItem != null)
		{
			_currentSkillItem.selected = false;
		}
		_currentSkillItem = null;

		_gd.onSkillChanged += OnSkillChanged;
	}
	void OnSkillClicked(GameObject btn)
	{
		skillItemHandler sih = btn.GetComponent<skillItemHandler>();

		// Empty slots ignore clicks.
		if(sih.data == null)
		{
			return;
		}
		if(_currentSkillItem == sih)
		{
			_currentSkillItem.selected = false;
			_currentSkillItem = null;
			skillInfoPanel.instance.ShowSkill(null);
			
			return;
		}

		if(_currentSkillItem != null)
		{
			_currentSkillItem.selected = false;
		}
		_currentSkillItem = sih;

		if(_currentSkillItem != null)
		{
			_currentSkillItem.selected = true;
		}
		skillInfoPanel.instance.ShowSkill(_currentSkillItem.data);
	}

	void OnSkillDropClicked(GameObject btn)
	{
		// Artifact-quality gladiators cannot forget skills. An info box says so and nothing is
		// dropped.
		if(_gd.quality == Quality.QUALITY_ARTIFACT)
		{
			Game.MsgBox("技能遗忘","好友角斗士不能遗忘技能，他会自我成长",Game.MessageType.INFO,null,"确定");
			return;
		}
		skillItemHandler sih = btn.GetComponentInParent<skillItemHandler>();

		if(sih != null)
		{
			// The shown level is data.level + 1, so a stored level of 0 reads as level 1.
			string msg = "您确定遗忘 "+_gd.name+"  等级"+(sih.data.level+1)+" "+sih.data.skill.name + " 吗？";
			Game.MsgBox("技能遗忘",msg,Game.MessageType.ASK,delegate(MessageBox.ButtonType type) {
				if(type == MessageBox.ButtonType.YES)
				{
					Game.player.GladiatorDropSkill(_gd,sih.data);
				}
			},"确定");
		}
	}
}

}
