/*
 * Defines timed effects read from skill XML. The base class stores the attributes every aura node
 * shares, and each subclass reads its own extra attributes and overrides only the Apply, UnApply,
 * debuff and ticked members it needs. Apply and UnApply come in two forms: one acts on a fighter
 * in the arena and also shows the stat change on screen, the other changes plain gladiator data
 * with no display. Members a subclass leaves alone fall back to the empty or false defaults of the
 * base class.
 */
using UnityEngine;
using System.Xml;
using System;

namespace Game
{
	public class Aura  {

		private uint _skillid;
		private uint _level;
		private uint _max_layer;
		private uint _duration;
		private uint _rate;
		private string _name;
		private string _icon;
		private string _desc;
		public uint skillid{ get{ return _skillid;}}
		public uint level{ get{ return _level;}}
		public uint max_layer{ get { return _max_layer;}}
		public uint duration{ get { return _duration;}}
		public uint rate{ get { return _rate;} set { _rate = value;}}
		public string  name { get { return _name;}}
		public string icon { get { return _icon;}}
		public string desc { get { return _desc;}}

		/// <summary>
		/// level, max_layer and duration must be present or the attribute lookup throws. rate,
		/// name, icon and desc are optional and stay 0 or null when absent.
		/// </summary>
		public Aura (XmlNode data, uint sid)
		{
			_skillid = sid;
			_level = Convert.ToUInt32(data.Attributes["level"].Value);
			_max_layer = Convert.ToUInt32(data.Attributes["max_layer"].Value);
			_duration = (uint)Convert.ToInt32(data.Attributes["duration"].Value);
			if(data.Attributes["rate"] != null)
				_rate = Convert.ToUInt32(data.Attributes["rate"].Value);
			if (data.Attributes ["name"] != null)
				_name = data.Attributes ["name"].Value;
			if (data.Attributes ["icon"] != null)
				_icon = data.Attributes ["icon"].Value;
			if (data.Attributes ["desc"] != null)
				_desc = data.Attributes ["desc"].Value;

		}

		/// <summary>
		/// These are empty defaults, so a subclass that overrides only the arena form of Apply does
		/// nothing when given GladiatorData.
		/// </summary>
		public virtual void Apply(GladiatorInArena2 self){}
		public virtual void UnApply(GladiatorInArena2 self){}
		public virtual void Apply(GladiatorData gd){}
		public virtual void UnApply(GladiatorData gd){}
		public virtual bool debuff { get { return false;}}
		public virtual bool ticked { get { return false;}}
	}

	public class AuraPropertyModify:Aura
	{
		private bool _add;
		private Beltefen.GladiatusPropertyType _prop;
		private int _value;
		public AuraPropertyModify (XmlNode data, uint sid):base(data, sid)
		{
			// Any op other than "add" selects the multiply path of the data object.
			_add = (data.Attributes["op"].Value == "add");
			_prop = Game.creative.GetPropertyType (data.Attributes["prop"].Value);
			_value = Convert.ToInt32 (data.Attributes["value"].Value);
		}
		public override bool debuff {get {			return _value < 0;		}}
		public override void Apply(GladiatorInArena2 self)
		{
			// Reading the value before and after gives the change actually made, and that change
			// is what the popup shows. With add, a base of 100 and a value of 20, realval is 20
			// and the gain popup shows 20. A value of -20 gives a realval of -20, and the loss
			// popup shows 20. A change of zero also goes to the loss popup.
			int oldval = self.data.GetProp (_prop);
			if (_add)
				self.data.AddProp (_prop, _value);
			else
				self.data.MultiProp (_prop, _value);
			int realval = self.data.GetProp (_prop) - oldval;
			// No popups appear once the arena fight is over, but the stat change itself still
			// happens.
			if(!Game.arena.over)
			{
				if(realval>0)
					self.gs.show_promot_prop(GladiatorData.BodyPart.Body, _prop, realval);
				else
					self.gs.show_lost_prop(GladiatorData.BodyPart.Body, _prop, -realval);

			}

		}
		public override void Apply(GladiatorData gd)
		{
				if (_add)
						gd.AddProp (_prop, _value);
				else
						gd.MultiProp (_prop, _value);
		}
		/// <summary>
		/// Reverses Apply by passing the negated value through the same add or multiply call, then
		/// reports the real change the same way Apply does.
		/// </summary>
		public override void UnApply(GladiatorInArena2 self)
		{			
			int oldval = self.data.GetProp (_prop);
			if (_add)
				self.data.AddProp (_prop, -_value);
			else
				self.data.MultiProp (_prop, -_value);
			int realval = self.data.GetProp (_prop) - oldval;
			if(!Game.arena.over)
			{
		            if (realval > 0)
		                self.gs.show_promot_prop(GladiatorData.BodyPart.Body, _prop, realval);
		            else
		                self.gs.show_lost_prop(GladiatorData.BodyPart.Body, _prop, -realval);

			}
				
		}
		public override void UnApply(GladiatorData gd)
		{
				if (_add)
						gd.AddProp (_prop, -_value);
				else
						gd.MultiProp (_prop, -_value);
		}
	}

	public class AuraSpecialExchange:Aura
	{
		private Beltefen.GladiatusPropertyType _prop;
		private int _value;
		public AuraSpecialExchange(XmlNode data, uint sid):base(data, sid)
		{
			_prop = Game.creative.GetPropertyType (data.Attributes["prop"].Value);
			_value = Convert.ToInt32 (data.Attributes["value"].Value);

		}
		public override void Apply (GladiatorInArena2 self)
		{
			// Costs 5% of the body part's current hp, with a minimum of 1. A body at 300 hp loses
			// 15, and a body at 10 hp loses 1 rather than 0.5.
			float dvalue = self.data.getPartHp (GladiatorData.BodyPart.Body) * 0.05f;
			if(dvalue < 1)
				dvalue = 1;
			// The damage goes to the body with no block damage and no crit or block flags.
			self.damage((int)dvalue, GladiatorData.BodyPart.Body, 0, false, false, false);
			self.force_crit = true;
		}
	}

	public class AuraDirectDamage:Aura
	{
		private int _value;
		public AuraDirectDamage (XmlNode data, uint sid) : base(data, sid)
		{
			_value = Convert.ToInt32 (data.Attributes ["value"].Value);
		}
		/// <summary>
		/// In this file only this subclass reports both debuff and ticked as true.
		/// </summary>
		public override bool debuff {get {
			return true;
			}}
		public override bool ticked {get {return true;}}
		public override void Apply (GladiatorInArena2 self)
		{
            self.damage(_value, GladiatorData.BodyPart.Body, 0, false, false, true);
		}
	}

	public class AuraCleanDebuff:Aura
	{
		private int _count;
		public AuraCleanDebuff(XmlNode data, uint sid):base(data, sid)
		{
			_count = Convert.ToInt32 (data.Attributes["count"].Value);
		}
		public override void Apply (GladiatorInArena2 self)
		{
			self.remove_debuff ();
		}
	}

	public class AuraDoubleHit:Aura
	{
		private int _plus_damage;
		public AuraDoubleHit(XmlNode data, uint sid):base(data, sid)
		{
			_plus_damage = Convert.ToInt32 (data.Attributes["plus_damage"].Value);
		}
		public override void Apply(GladiatorInArena2 self)
		{
			self.double_hit = true;
		}
	}

	public class AuraQte:Aura
	{
		public AuraQte(XmlNode data, uint sid):base(data, sid)
		{

		}
		public override void Apply (GladiatorInArena2 gd)
		{
		}

	}

	public class AuraNull:Aura
	{
		public AuraNull(XmlNode data, uint sid):base(data, sid)
		{
		}
		public override void Apply (GladiatorInArena2 gd)
		{
			
		}
	}
}
