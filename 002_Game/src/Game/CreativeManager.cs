/*
 * Loads three XML configs (creative items, property values, training costs) into in-memory tables
 * and serves lookups from them, along with fixed mappings from quality, fail rate and cost type to
 * color tags, sprite names and labels. Init must run before any getter, since the getters index
 * the tables directly. Init calls the loaders in a set order. Each loader logs and returns early
 * if its config is missing or does not parse. A later read error is caught and logged, and
 * whatever was stored before it is kept. LoadPropValue relies on GetPropertyType to turn attribute
 * names into array slots.
 */
namespace Game
{
	using Beltefen;
	using System.Xml;
	using System.Collections.Generic;
	/// <summary>
	/// One training cost entry built from a single XML node; each of the four attributes must exist
	/// and parse as an unsigned integer, or the constructor throws.
	/// </summary>
	public class TrainData
	{
		public uint time;
		public uint start_cost;
		public uint finish_cost;
		public uint cost_type;
		public TrainData(XmlNode data)
		{
			time = System.Convert.ToUInt32(data.Attributes["time"].Value);
			cost_type = System.Convert.ToUInt32(data.Attributes["type"].Value);
			start_cost = System.Convert.ToUInt32(data.Attributes["cost"].Value);
			finish_cost = System.Convert.ToUInt32(data.Attributes["finish_cost"].Value);
		}
	}
	public class CreativeManager : IManager
	{
		/// <summary>
		/// Indexed by GetTypeName; its eight entries line up with the eight lists in _groups.
		/// </summary>
		static private string[] titles = new string[]{"护胸","头盔","护腕","护腿","投掷武器","双手武器","双刀武器","单手武器"};
		private Dictionary<uint,CreativeItem> _items;
		/// <summary>
		/// One list per item type, indexed by the item's type value and filled by LoadCreative.
		/// </summary>
		private List<CreativeItem>[] _groups = new List<CreativeItem>[8]; 
		/// <summary>
		/// Indexed by the integer value of a GladiatusPropertyType, so every property that gets a
		/// value must convert to an index below 25.
		/// </summary>
		private float[] _prop_gs_value = new float[25];
		private float[] _prop_sell_value = new float[25];
		/// <summary>
		/// Five slots indexed by TrainType, filled in the order the nodes appear in the config.
		/// </summary>
		private TrainData[] _train_datas = new TrainData[5];

		public List<CreativeItem> GetGroup(uint idx)
		{
			// No bounds check: an index of 8 or more throws, and before LoadCreative succeeds the
			// slot is null.
			return _groups[idx];
		}
		public CreativeItem GetCreativeItem(uint id)
		{
			// The dictionary indexer throws for an id that was not loaded.
			return _items[id];
		}

		/// <summary>
		/// Thresholds are tested from the highest down, so the first match wins; for example 40
		/// fails the check against 50 and returns the tag for the range above 30, while 0 through
		/// 10 get the plain tag.
		/// </summary>
		public string GetFailRateColor (uint fail_rate)
		{
			if (fail_rate > 50)
			{
				return "[ff7e37]";
			}
			if (fail_rate > 30)
			{
				return "[ffd65a]";
			}
			if (fail_rate > 10)
			{
				return "[6bff49]";
			}
			if (fail_rate >= 0)
			{
				return "[ffffff]";
			}

			return "[9b9b9b]";
		}

		public string GetQualitySprite(Quality q)
		{
			// Poor, normal and any unlisted quality share the same sprite name.
			switch (q)
			{
				case Quality.QUALITY_POOR:
					return "white";
				case Quality.QUALITY_NORMAL:
					return "white";
				case Quality.QUALITY_UNCOMMON:
					return "green";
				case Quality.QUALITY_RARE:
					return "blue";
				case Quality.QUALITY_EPIC:
					return "purple";
				case Quality.QUALITY_LEGENDARY:
					return "orange";
				case Quality.QUALITY_ARTIFACT:
					return "gold";
				default:
					return "white";
			}
		}
		public string GetQualityColor (Quality q)
		{
			switch (q)
			{
			case Quality.QUALITY_POOR:
				return "[b1b1b1]";
			case Quality.QUALITY_NORMAL:
				return "[fff0c3]";
			case Quality.QUALITY_UNCOMMON:
				return "[7bff8e]";
			case Quality.QUALITY_RARE:
				return "[53c0ff]";
			case Quality.QUALITY_EPIC:
				return "[b45cff]";
			case Quality.QUALITY_LEGENDARY:
				return "[ff7e00]";
			case Quality.QUALITY_ARTIFACT:
				return "[ffff00]";
			default:
				return "[ffffff]";
			}
		}

		static Dictionary<string,int> ga;
		/// <summary>
		/// Turns prop_value attribute names into property types; an unknown name yields INVALID,
		/// which LoadPropValue logs and skips.
		/// </summary>
		public GladiatusPropertyType GetPropertyType(string name)
		{
			switch (name)
			{
				case "speed":
					return GladiatusPropertyType.SPEED;
				case "attack":
					return GladiatusPropertyType.ATTACK;
				case "defence":
					return GladiatusPropertyType.DEFENCE;
				case "dodge":
					return GladiatusPropertyType.DODGE;
				case "hit":
					return GladiatusPropertyType.HIT;
				case "block":
					return GladiatusPropertyType.BLOCK;
				case "block_rate":
					return GladiatusPropertyType.BLOCK_RATE;
				case "parry":
					return GladiatusPropertyType.PARRY;
				case "parry_rate":
					return GladiatusPropertyType.PARRY_RATE;
				case "crit":
					return GladiatusPropertyType.CRIT;
				case "crit_rate":
					return GladiatusPropertyType.CRIT_RATE;
				case "part_hp":
					return GladiatusPropertyType.PART_ARMOR_HP_0;
				case "body_armor":
					return GladiatusPropertyType.PART_ARMOR_HP_0;
				case "head_armor":
					return GladiatusPropertyType.PART_ARMOR_HP_1;
				case "arm_armor":
					return GladiatusPropertyType.PART_ARMOR_HP_2;
				case "leg_armor":
					return GladiatusPropertyType.PART_ARMOR_HP_3;
				case "skill":
					return GladiatusPropertyType.SKILL;
				default:
					return GladiatusPropertyType.INVALID;
			}
		}

		public string GetPropertyName(GladiatusPropertyType type)
		{
			// Types with no case here fall back to the enum member name.
			switch (type)
			{
				case GladiatusPropertyType.ATTACK:
					return "攻击";
				case GladiatusPropertyType.DEFENCE:
					return "防御";
				case GladiatusPropertyType.DODGE:
					return "闪避";
				case GladiatusPropertyType.HIT:
					return "命中";
				case GladiatusPropertyType.BLOCK:
					return "格挡";
				case GladiatusPropertyType.BLOCK_RATE:
					return "格挡率";
				case GladiatusPropertyType.CRIT:
					return "暴击";
				case GladiatusPropertyType.CRIT_RATE:
					return "暴击率";
				case GladiatusPropertyType.PARRY:
					return "招架";
				case GladiatusPropertyType.PARRY_RATE:
					return "招架率";
				case GladiatusPropertyType.SPEED:
					return "速度";
				case GladiatusPropertyType.PART_HP_0:
					return "身体血量";
				case GladiatusPropertyType.PART_HP_1:
					return "头部血量";
				case GladiatusPropertyType.PART_HP_2:
					return "手臂血量";
				case GladiatusPropertyType.PART_HP_3:
					return "腿部血量";
				case GladiatusPropertyType.PART_ARMOR_HP_0:
					return "身体护甲";
				case GladiatusPropertyType.PART_ARMOR_HP_1:
					return "头部护甲";
				case GladiatusPropertyType.PART_ARMOR_HP_2:
					return "手臂护甲";
				case GladiatusPropertyType.PART_ARMOR_HP_3:
					return "腿部护甲";
				default:
					return type.ToString();
			}
		}

		public string GetCostTypeIcon(uint type)
		{
			// Only type 1 gets the first icon; every other value, including 0, gets the second.
			return type == 1 ? "Item/888" : "Item/666";
		}

		public string GetCostTypeString(uint type)
		{
			return type == 1 ? "蓝钻" : "金币";
		}

		public float GetPropertyGsValue(GladiatusPropertyType type)
		{
			// Reads the table filled by LoadPropValue; slots the config leaves out keep the 0.1
			// default.
			return _prop_gs_value[(int)type];
		}

		public float GetPropertySellValue(GladiatusPropertyType type)
		{
			return _prop_sell_value[(int)type];
		}

		public string GetProfNeedColor(bool need)
		{
			return need ? "[ff0000]" : "[cd8449]";
		}

		public string GetTypeName(int type)
		{
			// Valid for 0 through 7; larger values throw.
			return titles[type];
		}

		public TrainData GetTrainData(TrainType type)
		{
			return _train_datas[(int)type];
		}

		public void Init()
		{
			LoadCreative();
			LoadPropValue();
			LoadGladiatorTrain();
		}
		void LoadCreative()
		{
            UnityEngine.TextAsset text = Game.resource.GetConfig("creatives");
			// Returning here leaves _items and _groups unallocated, so later lookups fail.
			if (text == null)
			{
				UnityEngine.Debug.LogError("creative item data not exist");
				return;
			}
			XmlDocument xmlDoc = new XmlDocument();
			try
			{
				xmlDoc.LoadXml(text.text);
			}
			catch(System.Exception ex)
			{
				UnityEngine.Debug.LogError("creative item data parse failed:" + ex.ToString());
				return;
			}

			// Allocated only after parsing succeeds; a second call replaces all earlier items.
			_items = new Dictionary<uint, CreativeItem>();
			for(int i = 0;i < _groups.Length;i++)
			{
				_groups[i] = new List<CreativeItem>();
			}

			try
			{
				XmlNodeList nodes = xmlDoc.GetElementsByTagName("creatives");
				foreach(XmlNode xroot in nodes)
				{
					// Every child of each creatives element is treated as one item.
					for(XmlNode xn = xroot.FirstChild;xn != null; xn = xn.NextSibling)
					{
						CreativeItem item = new CreativeItem(xn);
						// When an id repeats, the first item is kept and later ones are only
						// logged.
						if (!_items.ContainsKey(item.id))
						{
							_items.Add(item.id, item);
							// A type outside 0 through 7 throws here. The catch below then ends
							// the load, and this item stays in _items but in no group.
							_groups[item.type].Add(item);
						}
						else
						{
							UnityEngine.Debug.LogError("load creative item " + item.id + " already exist");
						}
					}
				}
			}
			catch(System.Exception ex)
			{
				UnityEngine.Debug.LogError("creative item data load failed:" + ex.ToString() + " \n " + ex.StackTrace);
			}
		}
		void LoadPropValue()
		{
			UnityEngine.TextAsset text = Game.resource.GetConfig("prop_value");
			if (text == null)
			{
				UnityEngine.Debug.LogError("prop_value data not exist");
				return;
			}
			XmlDocument xmlDoc = new XmlDocument();
			try
			{
				xmlDoc.LoadXml(text.text);
			}
			catch(System.Exception ex)
			{
				UnityEngine.Debug.LogError("prop_value data parse failed:" + ex.ToString());
				return;
			}

			// Every slot starts at 0.1, so properties the config never mentions still have a
			// nonzero value.
			for (int i = 0;i < _prop_gs_value.Length;i++)
			{
				_prop_gs_value[i] = 0.1f;
				_prop_sell_value[i] = 0.1f;
			}

			try
			{
				XmlNodeList nodes = xmlDoc.GetElementsByTagName("props");
				foreach(XmlNode xroot in nodes)
				{
					XmlNode xn = xroot.FirstChild;
					while (xn != null)
					{
						// A node without a name attribute throws. The catch then stops the load,
						// and the values set so far are kept.
						string name = xn.Attributes["name"].Value;
						GladiatusPropertyType pt = GetPropertyType(name);
						if (pt == GladiatusPropertyType.INVALID)
						{
							UnityEngine.Debug.LogError("unknonw prop name " + name);
						}
						else 
						{
							_prop_gs_value[(int)pt] = (float)System.Convert.ToDouble(xn.Attributes["gs"].Value);
							_prop_sell_value[(int)pt] = (float)System.Convert.ToDouble(xn.Attributes["sell"].Value);
						}
						xn = xn.NextSibling;
					}
				}
			}
			catch(System.Exception ex)
			{
				UnityEngine.Debug.LogError("prop_value data load failed:" + ex.ToString() + " \n " + ex.StackTrace);
			}
		}
		void LoadGladiatorTrain()
		{
			UnityEngine.TextAsset text = Game.resource.GetConfig("gladiator_train");
			if (text == null)
			{
				UnityEngine.Debug.LogError("gladiator_train data not exist");
				return;
			}
			XmlDocument xmlDoc = new XmlDocument();
			try
			{
				xmlDoc.LoadXml(text.text);
			}
			catch(System.Exception ex)
			{
				UnityEngine.Debug.LogError("gladiator_train data parse failed:" + ex.ToString());
				return;
			}
			
			// The counter runs across all trains elements, so node order sets the TrainType index.
			// A sixth node overruns the five-slot array, and the catch stops the load while
			// keeping the first five.
			int count = 0;
			try
			{
				XmlNodeList nodes = xmlDoc.GetElementsByTagName("trains");
				foreach(XmlNode xroot in nodes)
				{
					for(XmlNode xn = xroot.FirstChild;xn != null; xn = xn.NextSibling)
					{
						_train_datas[count] = new TrainData(xn);
						count++;
					}
				}
			}
			catch(System.Exception ex)
			{
				UnityEngine.Debug.LogError("gladiator_train data load failed:" + ex.ToString() + " \n " + ex.StackTrace);
			}
		}
	}
}
