/*
 * Builds one item definition from the attributes of an XML node. The id, name, icon and quality
 * attributes are required, and reading any of them when absent throws. Stacks falls back to 1.
 * Desc and tips share one value, and both stay null when desc is absent.
 */
using UnityEngine;
using System;
using System.Xml;
using Beltefen;

namespace Game {
public class ItemData {

	public uint id;
	public uint stacks;
	public string name;
	public string desc;
	public string icon;
	public Quality quality;
	public uint coin;
	public string tips;

	public ItemData(XmlNode data) {
		id = Convert.ToUInt32(data.Attributes["id"].Value);
		if (data.Attributes["stacks"] != null) {
			stacks = Convert.ToUInt32(data.Attributes["stacks"].Value);
		}
		else {
			stacks = 1;
		}
		// An explicit stacks="0" is raised to 1, so every definition holds at least one per stack.
		if (stacks == 0) stacks = 1;
		name = data.Attributes["name"].Value;
		icon = data.Attributes["icon"].Value;
		if (data.Attributes["desc"] != null) {
			tips = desc = data.Attributes["desc"].Value;
		}
		// Coin stays 0 when the attribute is absent, so such items sell for nothing.
		if (data.Attributes["coin"] != null) {
			coin = Convert.ToUInt32(data.Attributes["coin"].Value);
		}
		quality = (Quality) Convert.ToUInt32(data.Attributes["quality"].Value);
	}
}
}
