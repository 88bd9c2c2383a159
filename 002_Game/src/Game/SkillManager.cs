/*
 * Builds the skill table at startup. It first indexes the skill action nodes by id, then parses
 * each skill element into a Skill keyed by its id, and finally drops the action index. Any missing
 * or unparsable config logs an error and leaves Init partly done.
 */
using UnityEngine;
using System.Xml;
using System;
using System.Collections.Generic;

namespace Game
{
	public class SkillManager:IManager
	{
		private Dictionary<uint, Skill> _skills = null;
		private Dictionary<uint,XmlNode> _skill_actions = null;

		public SkillManager ()
		{
		}

		#region data utilities
		public XmlNode GetSkillAction(uint id)
		{
			if(_skill_actions.ContainsKey(id))
				return _skill_actions[id];
			return null;
		}
		#endregion
		#region API
		public void Init()
		{
			TextAsset data = Game.resource.GetConfig("skill_actions");
			if(data == null)
			{
				Debug.LogError("skill actions data not exist");
				return;
			}

			XmlDocument xml = new XmlDocument();
			try
			{
				xml.LoadXml(data.text);
			}
			catch(Exception e)
			{
				Debug.LogError("skill action data parse failed:" + e.ToString());
				return;
			}

			_skill_actions = new Dictionary<uint, XmlNode>();
			try
			{
				XmlNodeList tables = xml.GetElementsByTagName("actions");
				foreach(XmlNode table in tables)
				{
					// Only child nodes named "actions" are indexed. A repeated id makes Add throw,
					// and the catch then ends Init before any skill is built.
					for(XmlNode node = table.FirstChild; node != null; node = node.NextSibling)
					{
						if(node.Name != "actions")
							continue;
						uint id = Convert.ToUInt32(node.Attributes["id"].Value);
						_skill_actions.Add(id, node);
					}
				}
			}
			catch(Exception e)
			{
				Debug.LogError("skill action data load failed:" + e.ToString());
				return;
			}

			TextAsset skillconfig = Game.resource.GetConfig("skill");
			if(skillconfig == null)
			{
				Debug.LogError("skill data not exist");
				return;
			}

			XmlDocument xmlskill = new XmlDocument();
			try
			{
				xmlskill.LoadXml(skillconfig.text);
			}
			catch(Exception e)
			{
				Debug.LogError("skill data parse failed:" + e.ToString());
				return;
			}

			_skills = new Dictionary<uint, Skill>();
			try
			{
				XmlNodeList tables = xmlskill.GetElementsByTagName("skills");
				foreach(XmlNode table in tables)
				{
					XmlNode node = table.FirstChild;
					while(node != null)
					{
                        // Comment and whitespace nodes are skipped. NextSibling is read before the
                        // duplicate check, so continue still moves to the next node.
                        if (node.NodeType != XmlNodeType.Element)
                        {
                            node = node.NextSibling;
                            continue;
                        }
                        Skill skilldata = new Skill(node);
                        node = node.NextSibling;
                        if (_skills.ContainsKey(skilldata.id))
                        {
                            // On a duplicate id, the first skill read is kept.
                            Debug.LogWarning("skill id " + skilldata.id + " already exist");
                            continue;
                        }
                        _skills.Add(skilldata.id, skilldata);
					}
				}
			}
			catch(Exception e)
			{
				Debug.LogError("skill data load failed:" + e.ToString());
				return;
			}

			// After a full Init the action index is null, and GetSkillAction reads it without a
			// null check, so GetSkillAction must only be used before this point.
			_skill_actions = null;
		}

		public Skill GetSkill(uint sid)
		{
			// A null table means Init never reached skill parsing. An unknown id throws
			// KeyNotFoundException from the dictionary indexer.
			if (_skills != null)
				return (_skills [sid]);
			else
				return null;
		}
		#endregion

	}
}
