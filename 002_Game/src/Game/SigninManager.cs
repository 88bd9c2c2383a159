/*
 * Loads the sign-in reward table from config and turns a reward into colored label text.
 */
using UnityEngine;
using System.Xml;
using System;
using System.Collections.Generic;


namespace Game
{
	public class SigninReward
	{
		public uint _id;
		public uint _count;
		public uint _item;
		public SigninReward ()
		{
			_id = _count = _item = 0;
		}
		public SigninReward (XmlNode data)
		{
			_id = Convert.ToUInt32 (data.Attributes ["id"].Value);
			_count = Convert.ToUInt32 (data.Attributes ["count"].Value);
			_item = Convert.ToUInt32 (data.Attributes ["item"].Value);
		}
	}

	public class SigninManager:IManager
	{
		private List<SigninReward> _rewards;
		public SigninManager ()
		{
		}
		public void Init ()
		{
			TextAsset data = Game.resource.GetConfig ("signin_reward");
			if (data == null) {
				Debug.LogError ("signin_reward data not exist");
				return;
			}
			XmlDocument xml = new XmlDocument ();
			try {
				xml.LoadXml (data.text);
			} catch (Exception e) {
				Debug.LogError ("signin_reward data parse failed:" + e.ToString ());
				return;
			}
			_rewards = new List<SigninReward> ();
			// Slot 0 is an empty placeholder, so the nth reward node in the file sits at index n.
			// Lookups use this position, not the id attribute.
			_rewards.Add (new SigninReward ());
			try {
				XmlNodeList tables = xml.GetElementsByTagName ("rewards");
				foreach (XmlNode table in tables) {
					XmlNode node = table.FirstChild;
					while (node != null) {
						SigninReward itemdata = new SigninReward (node);
						_rewards.Add (itemdata);
						node = node.NextSibling;
					}
				}
			} catch (Exception e) {
				Debug.LogError ("item data load failed:" + e.ToString ());
				// A bad reward node quits the application, while the earlier failures only log and
				// return.
				UnityEngine.Application.Quit ();
			}
		}
		public SigninReward GetRewardData (uint id)
		{
			// An out-of-range id returns the placeholder at index 0 instead of throwing.
			if (id < _rewards.Count)
				return _rewards [(int)id];
			return _rewards [0];
		}

		public string GetString (uint id)
		{
			SigninReward reward = GetRewardData (id);
			string strTmp = string.Empty;
			// Item codes below 1000 are not looked up. 666, 777 and 888 get fixed labels, and any
			// other code, including the placeholder's 0, gets a generic one. Larger codes take the
			// item's name from the item manager. A reward with item 666 and count 5 yields the
			// color prefix, that label, "x5" and the closing "[-]".
			if (reward._item < 1000) {
				switch (reward._item) {

				case 666:
					strTmp = "金币";
					break;
				case 777:
					strTmp = "矿工";
					break;
				case 888:
					strTmp = "蓝钻";
					break;
				default:
					strTmp = "特殊";
					break;
				}
			} else {
				ItemData item = Game.itemmgr.GetItemData (reward._item);
				strTmp = item.name;
			}
			return Game.creative.GetQualityColor(Beltefen.Quality.QUALITY_ARTIFACT) + strTmp + "x" + reward._count + "[-]";
		}
	}
}
