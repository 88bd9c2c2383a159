/*
 * Parses one skill definition from an XML node into an immutable model exposed through read-only
 * properties. The node's attributes give the id, text, icon, effect names, anchor positions, skill
 * kind, trigger event and targeting. Each child node becomes an aura, chosen by its effect
 * attribute and stored by its level. The skill manager supplies the action timeline. Some aura
 * kinds override the targeting read from the attributes.
 */
using UnityEngine;
using System;
using System.Xml;

namespace Game {
public class Skill {
	private uint _id;
	private string _name;
	private string _desc;
	
	public enum SkillType {
		kActive,
		kPassive,
		kEvent,
	}

	public enum TargetType {
		kTarget,
		kSelf,
		kQte,
	}
	
	public enum EventType {
		/// <summary>
		/// EVENT_INVALID is -1 so that the real events number from 0, and EVENT_COUNT then equals
		/// the number of real events, 8.
		/// </summary>
		EVENT_INVALID = -1,
		EVENT_HIT,
		EVENT_DAMAGE,
		EVENT_DODGE,
		EVENT_BEDODGE,
		EVENT_BLOCK,
		EVENT_BEBLOCK,
		EVENT_CRIT,
		EVENT_BECRIT,

		EVENT_COUNT
	}


	private SkillType _type;
	private TargetType _target_type;
	private EventType _event;
	
	public SkillAction _actions;
	
	private Aura[] _auras;
	public string _icon;
	
	private string _self_effect;
	private string _target_effect;
	private string _self_pos;
	private string _target_pos;
	
	/// <summary>
	/// Name, desc, icon, type and id are required attributes, and reading any of them when absent
	/// throws. Self_effect stays null when missing, but target_effect becomes an empty string.
	/// </summary>
	public Skill(XmlNode data) {
		_id = Convert.ToUInt32(data.Attributes["id"].Value);
		_name = data.Attributes["name"].Value;
		_desc = data.Attributes["desc"].Value;
		_icon = data.Attributes["icon"].Value;
		if (data.Attributes["self_effect"] != null) {
			_self_effect = data.Attributes["self_effect"].Value;
		}
		if (data.Attributes["self_pos"] != null) {
			_self_pos = data.Attributes["self_pos"].Value;
		}
		if (data.Attributes["target_effect"] != null) {
			_target_effect = data.Attributes["target_effect"].Value;
		}
		else {
			_target_effect = string.Empty;
		}

		if (data.Attributes["target_pos"] != null) {
			_target_pos = data.Attributes["target_pos"].Value;
		}

		_type = GetSkillType(data.Attributes["type"].Value);
		// Only event skills read the event attribute. Other skills keep the enum default 0, which
		// is EVENT_HIT.
		if (_type == SkillType.kEvent) {
			_event = GetEventType(data.Attributes["event"].Value);
		}
		if (data.Attributes["target"] != null) {
			// Any target value other than "self" or "qte", and a missing attribute, both mean
			// targeting another unit.
			switch (data.Attributes["target"].Value) {
			case "self":
				_target_type = TargetType.kSelf;
				break;
			case "qte":
				_target_type = TargetType.kQte;
				break;
			default:
				_target_type = TargetType.kTarget;
				break;
			}
		}
		else {
			_target_type = TargetType.kTarget;
		}

		// The array has one slot per child node. Each aura is stored at index level - 1, so child
		// levels must run from 1 to the child count. For example, three children with levels 1, 2
		// and 3 fill slots 0 to 2. An unknown effect leaves its slot null.
		_auras = new Aura[data.ChildNodes.Count];
		for (XmlNode xml = data.FirstChild; xml != null; xml = xml.NextSibling) {

			Aura aura = null;
			switch(xml.Attributes["effect"].Value) {
			case "property_modify":
				aura = new AuraPropertyModify(xml, _id);
				break;
			case "direct_damage":
				aura = new AuraDirectDamage(xml, _id);
				break;
			case "clean_debuff":
				aura = new AuraCleanDebuff(xml, _id);
				break;
			case "double_hit":
				aura = new AuraDoubleHit(xml, _id);
				// A double hit forces self-targeting, whatever the target attribute said.
				_target_type = TargetType.kSelf;
				break;
			case "special_exchange":
				aura = new AuraSpecialExchange(xml, _id);
				break;
			case "qte":
				aura = new AuraQte(xml, _id);
				// QTE auras get their rate set to 20 here, after construction.
				aura.rate = 20;
				break;
			case "null":
				aura = new AuraNull(xml, _id);
				break;
			default:
				Debug.LogError("unknown aura effect " + xml.Attributes["effect"].Value);
				break;
			}
			if (aura != null) {
				_auras[aura.level - 1] = aura;
			}
		}
		// The action data comes from the skill manager's entry 0. This skill's id is passed only
		// for the warning messages of SkillAction.
		_actions = new SkillAction(Game.skillmgr.GetSkillAction(0), id);
	}
	
	private SkillType GetSkillType(string type) {
		switch (type) {
		case "active":
			return SkillType.kActive;
		case "event":
			return SkillType.kEvent;
		default:
			return SkillType.kPassive;
		}
	}

	private EventType GetEventType(string type) {
		switch (type) {
		case "hit":
			return EventType.EVENT_HIT;
		case "damage":
			return EventType.EVENT_DAMAGE;
		case "dodge":
			return EventType.EVENT_DODGE;
		case "bedodge":
			return EventType.EVENT_BEDODGE;
		case "block":
			return EventType.EVENT_BLOCK;
		case "beblock":
			return EventType.EVENT_BEBLOCK;
		case "crit":
			return EventType.EVENT_CRIT;
		case "becrit":
			return EventType.EVENT_BECRIT;
		default:
			Debug.LogError("event type " + type + " not exist");
			return EventType.EVENT_INVALID;
		}
	}

	public uint id {
		get {
			return _id;
		}
	}

	public string name {
		get {
			return _name;
		}
	}

	public string desc {
		get {
			return _desc;
		}
	}

	public SkillType type {
		get {
			return _type;
		}
	}

	public TargetType target_type {
		get {
			return _target_type;
		}
	}

	public string icon {
		get {
			return _icon;
		}
	}

	public EventType event_type {
		get {
			return _event;
		}
	}

	public Aura[] auras {
		get {
			return _auras;
		}
	}

	public string self_effect {
		get {
			return _self_effect;
		}
	}

	/// <summary>
	/// Falls back to "body" when the attribute was absent. Target_pos below does the same.
	/// </summary>
	public string self_pos {
		get {
			return _self_pos != null ? _self_pos : "body";
		}
	}

	public string target_effect {
		get {
			return _target_effect;
		}
	}

	public string target_pos {
		get {
			return _target_pos != null ? _target_pos : "body";
		}
	}
}
}
