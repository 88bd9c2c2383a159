/*
 * Builds one mission definition from an XML node. Attributes give its identity and group, a reward
 * child becomes display text with a matching sprite list, and a check child names the stat and
 * target value the mission tests. Item rewards are looked up through Game.itemmgr, so items must
 * be loaded first.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	public class Mission
	{
		public Mission(XmlNode data)
		{
			id = Convert.ToUInt32(data.Attributes["id"].Value);
			name = data.Attributes["name"].Value;
			desc = data.Attributes["desc"].Value;
			group = Convert.ToUInt32(data.Attributes["group"].Value);

			XmlNode child = data.FirstChild;
			while (child != null)
			{
				if (child.Name == "reward")
				{
					// Each reward line adds one entry to rewardSprite, with null for experience,
					// so line n of reward pairs with sprite n.
					if (child.Attributes["coin"].Value != "0")
					{
						reward += "金币 x" + child.Attributes["coin"].Value + "\n";
						rewardSprite.Add("666");
					}
					if (child.Attributes["diamonds"].Value != "0")
					{
						reward += "蓝钻 x" + child.Attributes["diamonds"].Value + "\n";
						rewardSprite.Add("888");
					}
					if (child.Attributes["exp"].Value != "0")
					{
						reward += "经验 x" + child.Attributes["exp"].Value + "\n";
						rewardSprite.Add(null);
					}

					// Reward items sit one level deeper, under the reward element's first child.
					for (XmlNode item = child.FirstChild.FirstChild; item != null; item = item.NextSibling)
					{
						UInt32 id = Convert.ToUInt32(item.Attributes["id"].Value);
						ItemData data2 = Game.itemmgr.GetItemData(id);
						reward += data2.name + " x" + item.Attributes["count"].Value + "\n";
						rewardSprite.Add(data2.icon);
					}
				}
				else if (child.Name == "check")
				{
					stat = Game.mission.get_stat(child.Attributes["name"].Value);
					if (stat == Stat.STAT_INVALID)
					{
						Debug.LogError("stat name " + child.Attributes["name"].Value + " not exist");
						// The explicit advance is needed because continue skips the one at the end
						// of the loop; the mission keeps STAT_INVALID and gets no check value.
						child = child.NextSibling;
						continue;
					}
					check_value = Convert.ToUInt32(child.Attributes["value"].Value);
				}
				child = child.NextSibling;
			}
		}

		public UInt32 id;
		public UInt32 index;
		public String name;
		public String desc;
		public UInt32 group;
		public Stat stat;
		public UInt32 check_value;
		public String reward;
		public Boolean optimal;
		public List<String> rewardSprite = new List<String>();
	};
}
