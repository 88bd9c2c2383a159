/*
 * Loads item and mineral definitions from XML configs into lookup tables for the rest of the game.
 * ItemManager.Init parses the "item" config into an id-keyed dictionary. It builds a typed data
 * object for each entry from its type attribute and also files ids 4000000–4499999 into decorate
 * lists. MineralManager.Init parses "mineral_point" entries into MineralData, whose constructor
 * looks up each produced item through Game.itemmgr and rewrites its tips, so the item manager must
 * be initialised first. Both managers also turn numbers into display strings or hour counts.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using Beltefen;

namespace Game
{
	public class ItemManager : IManager
	{
		public ItemManager()
		{
		}
		
		public void Init()
		{
			TextAsset text = Game.resource.GetConfig("item");
			if( text == null )
			{
				Debug.LogError("item data not exist");
				return;
			}

			XmlDocument xml = new XmlDocument();
			try
			{
				xml.LoadXml(text.text);
			}
			catch(Exception e)
			{
				Debug.LogError("item data parse failed:" + e);
				return;
			}
			
			// A fresh dictionary and cleared decorate lists let Init run again without keeping
			// entries from an earlier load.
			_items = new Dictionary<UInt32, ItemData>();
			_all_decorate.Clear();
			Array.ForEach(_decorate, l => l.Clear());
			try
			{
				XmlNodeList defaultList = xml.GetElementsByTagName("items");
				foreach(XmlNode root in defaultList)
				{
					for (XmlNode child = root.FirstChild; child != null; child = child.NextSibling)
					{
						// A child without a type attribute throws here, which reaches the outer
						// catch and quits the application; unknown type values are only logged and
						// skipped.
						String type = child.Attributes["type"].Value;
						ItemData data = null;
						switch( type )
						{
						case "common":
							data = new ItemData(child);
							break;
						case "equip":
							data = new EquipmentData(child);
							break;
						case "treasure":
							data = new ItemData(child);
							break;
						case "gift":
							data = new ItemData(child);
							break;
						case "decorate":
							data = new DecorateData(child);
							break;
						default:
							Debug.LogError("load unknown item type " + type + " on " + child.LocalName);
							break;
						}
						
						if( data != null )
						{
							// On a duplicate id the first entry stays and later ones are only
							// logged.
							if( !_items.ContainsKey(data.id) )
							{
								_items.Add(data.id, data);
								
								// The id's hundred-thousands bucket picks the decorate list: for
								// example id 4200015 gives 42, so it goes into _decorate[2] and
								// into _all_decorate; ids outside buckets 40–44 are not treated as
								// decorations.
								Int32 index = (Int32)data.id / 100000;
								if( index >= 40 && index <= 44 )
								{
									_all_decorate.Add( data as DecorateData );
									_decorate[index - 40].Add( data as DecorateData );
								}
							}
							else
							{
								Debug.LogError("load item " + child.Attributes["id"].Value + " already exist");
							}
						}
					}
				}
			}
			catch(Exception e)
			{
				Debug.LogError("item data load failed:" + e);
				// A failure while building entries is fatal here, unlike the parse failure above,
				// which only logs and returns.
				Application.Quit();
			}
		}
		
		/// <summary>
		/// Returns null for unknown ids rather than throwing.
		/// </summary>
		public ItemData GetItemData(UInt32 id)
		{
			if( !_items.ContainsKey(id) )
			{
				return null;
			}
			return _items[id];
		}
		
		/// <summary>
		/// Picks an icon name from four coin tiers: below 100, below 500, below 1000, and 1000 or
		/// more; for example 750 falls in the third tier.
		/// </summary>
		public String GetCoinItemIcon(UInt32 count)
		{
			if( count < 100 )
			{
				return "666";
			}
			else if( count < 500 )
			{
				return "667";
			}
			else if( count < 1000 )
			{
				return "668";
			}
			return "669";
		}
		
		/// <summary>
		/// DECORATE_ALL returns the combined list; any other value indexes _decorate directly, so
		/// it must be 0 to 4. The live lists are returned, so a caller's edits change the manager's
		/// data.
		/// </summary>
		public List<DecorateData> GetDecorateList(DecorateType type)
		{
			if( type == DecorateType.DECORATE_ALL )
			{
				return _all_decorate;
			}
			return _decorate[(Int32)type];
		}
		
		private Dictionary<UInt32, ItemData> _items;
		private List<DecorateData> _all_decorate = new List<DecorateData>();
		/// <summary>
		/// One list per decorate id bucket, 40 to 44 in order.
		/// </summary>
		private List<DecorateData>[] _decorate = new List<DecorateData>[] { new List<DecorateData>(), new List<DecorateData>(), new List<DecorateData>(), new List<DecorateData>(), new List<DecorateData>() };
	};

	public class MineralData
	{
		public class ProduceItem
		{
			public UInt32 item;
			public Single rate;
		};
		
		public class DepletionData
		{
			public UInt32 money;
			public UInt32 finishMoney;
			public UInt32 moneyType;
			public UInt32 slaveNeed;
		};
		
		public UInt32 id;
		public UInt32 needLevel;
		public UInt32 produceCountPerHour;
		public String name;
		public String desc;
		public ProduceItem[] items;
		public DepletionData[] depletions;
		
		/// <summary>
		/// Reads attributes first, then walks the child elements: a produces element fills items
		/// and a times element fills depletions, each array sized by that element's child count.
		/// After parsing, every produced item's tips text is rewritten, so Game.itemmgr must
		/// already hold those items.
		/// </summary>
		public MineralData(XmlNode data)
		{
			id = Convert.ToUInt32(data.Attributes["id"].Value);
			needLevel = Convert.ToUInt32(data.Attributes["need_level"].Value);
			// A need level of 0 is treated as level 1.
			if( needLevel == 0 )
			{
				needLevel = 1;
			}
			produceCountPerHour = Convert.ToUInt32(data.Attributes["produce_count_per_hour"].Value);
			name = data.Attributes["name"].Value;
			desc = data.Attributes["desc"].Value;
			
			data = data.FirstChild;
			while(data != null)
			{
				if( data.Name == "produces" )
				{
					Int32 childNum = data.ChildNodes.Count;
					Int32 index = 0;
					items = new ProduceItem[childNum];
					for (XmlNode child = data.FirstChild; child != null; child = child.NextSibling)
					{
						ProduceItem item = new ProduceItem();
						item.item = Convert.ToUInt32(child.Attributes["item"].Value);
						item.rate = Convert.ToSingle(child.Attributes["rate"].Value);
						items[index++] = item;
					}
				}
				else if( data.Name == "times" )
				{
					Int32 childNum = data.ChildNodes.Count;
					Int32 index = 0;
					depletions = new DepletionData[childNum];
					for (XmlNode child = data.FirstChild; child != null; child = child.NextSibling)
					{
						DepletionData depletion = new DepletionData();
						depletion.money = Convert.ToUInt32(child.Attributes["money_need"].Value);
						depletion.finishMoney = Convert.ToUInt32(child.Attributes["finish_money_need"].Value);
						depletion.moneyType = Convert.ToUInt32(child.Attributes["money_type"].Value);
						depletion.slaveNeed = Convert.ToUInt32(child.Attributes["slave_need"].Value);
						depletions[index++] = depletion;
					}
				}
				
				data = data.NextSibling;
			}
			
			for (Int32 i = 0; i < items.Length; i++)
			{
				ProduceItem item = items[i];
				ItemData data2 = Game.itemmgr.GetItemData(item.item);
				// The tip says the item can be gathered at this mineral point (with its level) and
				// is a material for forging equipment, followed by a tier word.
				data2.tips = data2.name + "可以在" + name + "(lv" + needLevel + ")采集获得，用于打造装备的";
				// Tier from the id: 1000001–1000005 give 0 (basic), 1000006–1000010 give 1
				// (intermediate), higher ids give advanced; for example 1000007 gives 6 / 5 = 1.
				UInt32 level = ((data2.id - 1000001) / 5);
				if (level == 0)
				{
					data2.tips += "初级材料。";
				}
				else if (level == 1)
				{
					data2.tips += "中级材料。";
				}
				else
				{
					data2.tips += "高级材料。";
				}
			}
		}
	};
	
	public class MineralManager : IManager
	{
		public MineralManager()
		{
		}
		
		/// <summary>
		/// Hours for each mining type, indexed by the MiningType value in GetHour; for example
		/// index 2 gives 6 hours.
		/// </summary>
		private static Int32[] total_time = new Int32[5] { 2, 4, 6, 8, 12 };
		public void Init()
		{
			TextAsset text = Game.resource.GetConfig("mineral_point");
			if( text == null )
			{
				Debug.LogError("mineral data not exist");
				return;
			}

			XmlDocument xml = new XmlDocument();
			try
			{
				xml.LoadXml(text.text);
			}
			catch(Exception e)
			{
				Debug.LogError("mineral data parse failed:" + e);
				return;
			}
			
			// If loading fails partway, the error is logged and the minerals read before it stay
			// in the list.
			_minerals = new List<MineralData>();
			try
			{
				XmlNodeList defaultList = xml.GetElementsByTagName("mineral_points");
				foreach(XmlNode root in defaultList)
				{
					for (XmlNode child = root.FirstChild; child != null; child = child.NextSibling)
					{
						MineralData data = new MineralData(child);
						_minerals.Add(data);
					}
				}
			}
			catch(Exception e)
			{
				Debug.LogError("mineral data load failed:" + e);
			}
		}
		
		public Int32 Count{ get{ return _minerals.Count; } }
		public MineralData GetMineralData(Int32 idx)
		{
			return _minerals[idx];
		}
		
		public Int32 GetHour(Beltefen.MiningType type)
		{
			return total_time[(Int32)type];
		}
		
		/// <summary>
		/// Maps a produce rate to a label: 60 or more reads as a large amount, 20 or more as a
		/// small amount, 5 or more as very little, anything lower as rare; for example 25 gets the
		/// small-amount label.
		/// </summary>
		public String GetRateString(Single rate)
		{
			if (rate >= 60)
			{
				return "大量";
			}
			else if (rate >= 20)
			{
				return "少量";
			}
			else if (rate >= 5)
			{
				return "极少";
			}
			else
			{
				return "稀有";
			}
		}
		
		private List<MineralData> _minerals;
	};
}
