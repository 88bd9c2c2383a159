/*
 * Plays a skill-name banner. Show loads the skill's artwork and description, then replays a
 * position tween and a mask alpha tween. When the position tween finishes, the callback that Start
 * registered tells the ArenaShowManager the banner is done. Start must run before Show, or the
 * finish callback is never attached.
 */
using UnityEngine;

namespace Game
{
public class skillNameHandler : MonoBehaviour {
	public UITexture spriteChar;
	public UITexture spriteEng;
	public UITexture spriteWenzi;
	public UILabel textDesc;
	public TweenPosition tween;
	public TweenAlpha tweenMask;
	
	EventDelegate onFinish;
	public ArenaShowManager showMgr;
	public float originY;
	// Use this for initialization
	void Start () {
		tween.ResetToBeginning();
		tween.enabled = false;
		tweenMask.ResetToBeginning();
		tweenMask.enabled = false;
		onFinish = new EventDelegate(OnFinish);
		tween.AddOnFinished(onFinish);
		originY = tween.from.y;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	public void Show(GladiatorShow gs, Skill skill, Aura aura, bool upper = false)
	{
		Game.resource.AssignTexture("Skill/" + gs.skill_show, spriteChar);
		spriteChar.MakePixelPerfect();
		// The texture index is skill.id minus 6000 plus one, zero-padded to two digits: id 6000
		// gives skill_eng_01, and id 6011 gives skill_eng_12.
		Game.resource.AssignTexture(string.Format("Skill/skill_eng_{0:d2}",(skill.id - 6000 + 1)), spriteEng);
		Game.resource.AssignTexture(string.Format("Skill/skill_wenzi_{0:d2}",(skill.id - 6000 + 1)), spriteWenzi);
		textDesc.text = skill.desc;
		tween.ResetToBeginning();
		tweenMask.ResetToBeginning();
		if(upper)
		{
			tween.from.y = tween.to.y = 180;
		}
		else
		{
			tween.from.y = tween.to.y = 0;
		}
		tween.PlayForward();
		tweenMask.PlayForward();
	}
	void OnFinish()
	{
		showMgr.DoneSkillNameShow();
	}
}
}
