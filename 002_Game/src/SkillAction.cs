/*
 * Turns a skill's XML action description into four phases played in order: preaction, approach,
 * attack and withdraw. Each phase has an animation name and a list of effects built from its child
 * nodes. Approach also holds a speed, a destination and a 2D offset, and withdraw holds a speed. A
 * phase node that is missing only logs a warning and leaves its field null, so callers must check
 * each phase before use.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class SkillAction {
	
	public SkillActionPreaction _pre;
	public SkillActionApproach _approach;
	public SkillActionAttack _attack;
	public SkillActionWithdraw _withdraw;

	/// <summary>
	/// One visual effect within a phase. Start time, carrier and position are kept as raw strings,
	/// and name holds an integer id.
	/// </summary>
	public class SkillActionEffect {
		public string startTime;
		public string type;
		public float moveSpeed;
		public string carrier;
		public string position;
		public int name;
		public bool deleteAtEnd;
	}

	public class SkillActionPreaction {
		public string animation;
		public List<SkillActionEffect> effects;
	}
	
	public class SkillActionApproach {
		public string animation;
		public float speed;
		public string destination;
		public Vector2 offset;
		public List<SkillActionEffect> effects;
	}
	
	public class SkillActionAttack {
		public string animation;
		public List<SkillActionEffect> effects;
	}
	
	public class SkillActionWithdraw {
		public string animation;
		public float speed;
		public List<SkillActionEffect> effects;
	}

	/// <summary>
	/// Each phase is found by SelectSingleNode, so only the first matching child is used. Every
	/// child of a phase node is treated as an effect.
	/// </summary>
	public SkillAction(XmlNode data, uint id) {
		XmlNode pre = data.SelectSingleNode("preaction");

		if (pre == null) {
			Debug.LogWarning("skill " + id + " not have pre");
		}
		else {
			_pre = new SkillActionPreaction();
			_pre.animation = pre.Attributes["animation"].Value;
			
			XmlNode effect = pre.FirstChild;
			_pre.effects = new List<SkillActionEffect>();
			for (; effect != null; effect = effect.NextSibling) {
				SkillActionEffect e = new SkillActionEffect();
				CompileEffect(effect, ref e);
				_pre.effects.Add(e);
			}
		}
	
		XmlNode approach = data.SelectSingleNode("approach");

		if (approach == null) {
			Debug.LogWarning("skill " + id + " not have approach");
		}
		else {
			_approach = new SkillActionApproach();
			_approach.animation = approach.Attributes["animation"].Value;
			_approach.destination = approach.Attributes["destination"].Value;
			_approach.speed = (float) System.Convert.ToDouble(approach.Attributes["speed"].Value);
			
			// The offset is written as "x,y", so "0.5,-1" gives x = 0.5 and y = -1. With fewer
			// than two parts, indexing offset[1] throws.
			string[] offset = approach.Attributes["offset"].Value.Split(new char[]{','});
			_approach.offset.x = (float) System.Convert.ToDouble(offset[0]);
			_approach.offset.y = (float) System.Convert.ToDouble(offset[1]);

			XmlNode effect = approach.FirstChild;
			_approach.effects = new List<SkillActionEffect>();
			for (; effect != null; effect = effect.NextSibling) {
				SkillActionEffect e = new SkillActionEffect();
				CompileEffect(effect, ref e);
				_approach.effects.Add(e);
			}
		}

		XmlNode attack = data.SelectSingleNode("attack");

		if (attack == null) {
			Debug.LogWarning("skill " + id + " not have attack");
		}
		else {
			_attack = new SkillActionAttack();
			_attack.animation = attack.Attributes["animation"].Value;
			
			XmlNode effect = attack.FirstChild;
			_attack.effects = new List<SkillActionEffect>();
			for (; effect != null; effect = effect.NextSibling) {
				SkillActionEffect e = new SkillActionEffect();
				CompileEffect(effect, ref e);
				_attack.effects.Add(e);
			}
		}

		XmlNode withdraw = data.SelectSingleNode("withdraw");
		
		if (withdraw == null) {
			Debug.LogWarning("skill " + id + " not have withdraw");
		}
		else {
			_withdraw = new SkillActionWithdraw();
			_withdraw.animation = withdraw.Attributes["animation"].Value;
			_withdraw.speed = (float) System.Convert.ToDouble(withdraw.Attributes["speed"].Value);

			XmlNode effect = withdraw.FirstChild;
			_withdraw.effects = new List<SkillActionEffect>();
			for (; effect != null; effect = effect.NextSibling) {
				SkillActionEffect e = new SkillActionEffect();
				CompileEffect(effect, ref e);
				_withdraw.effects.Add(e);
			}
		}
	}

	/// <summary>
	/// Every effect attribute is required, and reading one that is absent throws. Delete_at_end
	/// must parse as a boolean such as "true", and name must parse as an integer.
	/// </summary>
	private void CompileEffect(XmlNode effect, ref SkillActionEffect e) {
		e.name = System.Convert.ToInt32(effect.Attributes["name"].Value);
		e.startTime = effect.Attributes["start_time"].Value;
		e.carrier = effect.Attributes["carrier"].Value;
		e.deleteAtEnd = System.Convert.ToBoolean(effect.Attributes["delete_at_end"].Value);
		e.moveSpeed = (float) System.Convert.ToDouble(effect.Attributes["move_speed"].Value);
		e.type = effect.Attributes["type"].Value;
		e.position = effect.Attributes["position"].Value;
	}

	void Start () {
	
	}
	
	void Update () {
	
	}
}
