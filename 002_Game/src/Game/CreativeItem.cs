/*
 * Holds one equipment item's making settings parsed from an XML node: its costs in items and
 * money, and a fail-rate table indexed by proficiency above start_prof. The constructor reads the
 * "costs" and "making_param" children and then looks up the EquipmentData for id, so the item
 * manager must already hold that data.
 */
using System;
using dorvaVik;
using Beltefen;

namespace Game
{
	public class CreativeItem
	{
		public uint id;
		public uint type;	// Gladiator Equipment type
		public Depletion[] depletion;	// cost item
		public Game.MoneyType money_type;	// cost money type
		public uint money;	// cost money
		public uint finish_money;	// cost diamonds if hurry
		public uint start_prof;
		
		uint[] fail_rate;
		
		public class Depletion
		{
			public ItemData item;
			public uint count;
		}
		
		public CreativeItem(System.Xml.XmlNode data)
		{
			
			id = Convert.ToUInt32(data.Attributes["id"].Value);
			data = data.FirstChild;
			for (; data != null; data = data.NextSibling)
			{
				if (data.Name == "costs")
				{
					money = Convert.ToUInt32(data.Attributes["money"].Value);
					finish_money = Convert.ToUInt32(data.Attributes["finish_money"].Value);
					money_type = (Game.MoneyType)Convert.ToUInt32(data.Attributes["money_type"].Value);
					// Sized for every child, then trimmed below because zero-count entries are
					// skipped: 3 children with one count of 0 leave idx 2 and a 2-entry array.
					depletion = new Depletion[data.ChildNodes.Count];
					int idx = 0;
					for (System.Xml.XmlNode n = data.FirstChild; n != null; n = n.NextSibling)
					{
						uint cfgidx = Convert.ToUInt32(n.Attributes["item"].Value);
						uint count = Convert.ToUInt32(n.Attributes["count"].Value);
						if (count > 0)
						{
							depletion[idx] = new Depletion();
							depletion[idx].item = Game.itemmgr.GetItemData(cfgidx);
							depletion[idx].count = count;
							idx++;
						}
					}
					if (idx != depletion.Length)
					{
						Depletion[] d = new Depletion[idx];
						Array.Copy(depletion, 0, d, 0, idx);
						depletion = d;
					}
				}
				else if (data.Name == "making_param")
				{
					start_prof = Convert.ToUInt32(data.Attributes["start"].Value);
					for (System.Xml.XmlNode n = data.FirstChild; n != null; n = n.NextSibling)
					{
						if (n.Name == "fail_rate")
						{
							string v = n.Attributes["values"].Value;
							// Semicolon-separated values, for example "50;30;10" becomes [50, 30,
							// 10].
							string[] ret = v.Split(';');
							fail_rate = new uint[ret.Length];
							for (int i = 0; i < ret.Length; i++)
							{
								fail_rate[i] = Convert.ToUInt32(ret[i]);
							}
						}
					}
				}
			}
			
			EquipmentData itemData = Game.itemmgr.GetItemData(id) as EquipmentData;
			type = (uint)itemData.type;
			// Type 4 is shifted by id / 1000 - 1, for example id 2005 gives 4 + 2 - 1 = 5.
			if (type == 4)
				type += id / 1000 - 1;
		}
		
		/// <summary>
		/// With start_prof 10 and table [50, 30, 10]: proficiency 5 gives 100, 11 gives 30, and 13
		/// or higher gives 0.
		/// </summary>
		public uint fail_rate_at(uint prof)
		{
			if (prof < start_prof)
				return 100;
			
			prof -= start_prof;
			if (prof >= fail_rate.Length)
				return 0;
				
			return fail_rate[prof];
		}
	}
}
