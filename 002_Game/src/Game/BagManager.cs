/*
 * Keeps the client-side copy of the player's bag and applies server replies to it. Each item is
 * indexed several ways at once: by guid in items_, by bag position in the 512-entry slots_ array,
 * and in category lists chosen from its config id (group, type and decorate subtype). AddItem,
 * DelItem and UpdateItem must be used together to keep these views in step, and they raise
 * onBagSlotUpdate for listeners. Init must run before any request is sent, because Equip, Unequip,
 * Use, Sell and MoveItem only send requests and the bag changes when the matching reply arrives.
 * ProcessReward, ConsumeItems and GainItems fold server-sent rewards and costs into player and bag
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using dorvaVik;
using dorvaVik.Network;
using Game;
using Beltefen;
using UnityEngine;

namespace Game
{
	public class BagManager : IManager
	{
		/// <summary>
		/// Reason strings passed to ProcessReward and GainItems; they appear in logs, and
		/// ProcessReward switches on them to choose the analytics bonus source for diamonds.
		/// </summary>
		public const string REWARD_SOURCE_USE_ITEM = "use item";
		public const string REWARD_SOURCE_ACTIVITY = "activity";
		public const string REWARD_SOURCE_MINING = "mining";
		public const string REWARD_SOURCE_MAIL = "mail";
		public const string REWARD_SOURCE_MISSION = "mission";
		public const string REWARD_SOURCE_SHOPBUY = "shop buy";
		public const string REWARD_SOURCE_SHOPPROMOTION = "shop promotion";
		public const string REWARD_SOURCE_SIGNIN = "signin";
		public const string REWARD_SOURCE_PVP = "pvp reward";
		public const string REWARD_SOURCE_ARENA = "arena";
		public const string REWARD_SOURCE_EXCHANGE_CODE = "exchange code";

		/// <summary>
		/// Equipment slots plus health consumables; GetGroup maps a config id to one of these, and
		/// MAX_GROUP_COUNT both sizes groupItems and means "no group".
		/// </summary>
		public enum Group
		{
			EQUIP_BODY,
			EQUIP_HEAD,
			EQUIP_ARM,
			EQUIP_LEG,
			EQUIP_WEAPON,
			COMMON_HEALTH,

			MAX_GROUP_COUNT,
		}

		/// <summary>
		/// Top-level category taken from the millions digit of the config id; ALL (-1) is only
		/// meaningful to GetTypeItemList, and MAX_TYPE_COUNT sizes item_list_ and means "no type".
		/// </summary>
		public enum Type
		{
			ALL = -1,
			EQUIPMENT = 0,
			MINERAL = 1,
			COMMONITEM = 2,
			BOXITEM = 3,
			DECORATE = 4, 

			MAX_TYPE_COUNT,
		}

		/// <summary>
		/// Indexed by bag position; equipped items carry a negative bagpos and are not held here.
		/// </summary>
		ItemBase[]		slots_;
		/// <summary>
		/// Every item known to the client by guid, including equipped ones, so lookups by guid
		/// still work after equipping.
		/// </summary>
		Dictionary<UInt64, ItemBase>	items_;
		/// <summary>
		/// Bag items (bagpos &gt;= 0); AddItem keeps decorate items out of this list and puts them
		/// in _decorate_items instead.
		/// </summary>
		List<ItemBase>	all_item_list_;
		List<ItemBase>[]	item_list_;
		/// <summary>
		/// Filled regardless of bagpos, so group lists include items a gladiator is wearing.
		/// </summary>
		List<ItemBase>[]	groupItems;
		bool[]			groupChanges;
		List<ItemBase>[] _decorate_items;
		static Dictionary<string, int> fz;
		
		public BagManager()
		{
			// Reset creates the containers, so lookups work even before Init registers the network
			// handlers.
			Reset();
		}
		
		/// <summary>
		/// Replaces every container with an empty one; items are dropped without raising
		/// onBagSlotUpdate or onItemDelete.
		/// </summary>
		public void Reset()
		{
			slots_ = new ItemBase[512];
	        items_ = new Dictionary<ulong, ItemBase>();
			groupItems = new List<ItemBase>[(int)Group.MAX_GROUP_COUNT];
			for(int i = 0;i<(int)Group.MAX_GROUP_COUNT;i++){
				groupItems[i] = new List<ItemBase>();
			}

			all_item_list_ = new List<ItemBase>();
			item_list_ = new List<ItemBase>[(int)Type.MAX_TYPE_COUNT];
			for(int i=0;i< (int)Type.MAX_TYPE_COUNT;i++)
			{
				item_list_[i] = new List<ItemBase>();
			}
			
			// One list per decorate subtype; the size 5 matches the 40..44 band that
			// GetDecorateType maps to indices 0..4.
			_decorate_items = new List<ItemBase>[5];
			for (int i = 0; i < 5; i++) {
				_decorate_items[i] = new List<ItemBase>(); 
			}
		}
		
		public void Init()
		{
			// Reply handlers are bound here; the RegisterRequestReply calls below pair each
			// request type with its reply type.
			Game.network.Register<Beltefen.ItemMoveReply>(onItemMoveReply);
			Game.network.Register<Beltefen.EquipReply>(onEqiupReply);
			Game.network.Register<Beltefen.UnequipReply>(onUnequipReply);
			Game.network.Register<Beltefen.UseItemReply>(OnUseItemReply);
			Game.network.Register<Beltefen.SellItemReply>(OnSellItemReply);

			Game.network.RegisterRequestReply(typeof(Beltefen.ItemMoveRequest), typeof(Beltefen.ItemMoveReply));
			Game.network.RegisterRequestReply(typeof(Beltefen.EquipRequest), typeof(Beltefen.EquipReply));
			Game.network.RegisterRequestReply(typeof(Beltefen.UnequipRequest), typeof(Beltefen.UnequipReply));
			Game.network.RegisterRequestReply(typeof(Beltefen.UseItemRequest), typeof(Beltefen.UseItemReply));
			Game.network.RegisterRequestReply(typeof(Beltefen.SellItemRequest), typeof(Beltefen.SellItemReply));
		}

		/// <summary>
		/// Indexed by cfgidx / 10000, in a different order from the Group enum, so id band 0 is the
		/// weapon group.
		/// </summary>
		private static Group[] sg_group_help = new Group[]{Group.EQUIP_WEAPON, Group.EQUIP_BODY, Group.EQUIP_HEAD, Group.EQUIP_ARM, Group.EQUIP_LEG};

		public static Group GetGroup(uint cfgidx)
		{
			// Example: 23456 / 10000 = 2 gives EQUIP_HEAD; 2001234 / 10000 = 200 gives
			// COMMON_HEALTH; any other band gives MAX_GROUP_COUNT.
			uint equip_pos = cfgidx / 10000;
			if (equip_pos < sg_group_help.Length)
			{
				return sg_group_help[equip_pos];
			}
			else if (equip_pos == 200)
			{
				return Group.COMMON_HEALTH;
			}

			return Group.MAX_GROUP_COUNT;
		}

		//list changes event
		public event BagSlotUpdateHandler onBagSlotUpdate;
		public event ItemDeleteHandler onItemDelete;
		/// <summary>
		/// bagpos is the slot that changed; item is null when the slot was emptied.
		/// </summary>
		public delegate void BagSlotUpdateHandler(int bagpos, ItemBase item);
		public delegate void ItemDeleteHandler(ItemBase item);
		
		public void AddGroupItem(ItemBase i){
			// Items whose id maps to no group are silently ignored, here and in RemoveGroupItem.
			Group g = BagManager.GetGroup(i.data.id);
			if(g != Group.MAX_GROUP_COUNT)
				groupItems[(int)g].Add(i);
		}
		
		public void RemoveGroupItem(ItemBase i){
			Group g = BagManager.GetGroup(i.data.id);
			if(g != Group.MAX_GROUP_COUNT)
				groupItems[(int)g].Remove(i);
		}
		
		public List<ItemBase> GetGroupItem(Group g){

			Debug.Log("group item "    +    g    +    " sort by item compare");
			// Sorts in place and returns the live list, so a caller that changes it changes the
			// bag's own group list.
			groupItems[(int)g].Sort(new ItemCompare());
			
			return groupItems[(int)g];
		}
		
		//bag type
		public static Type GetType(uint cfgidx)
		{
			// Example: 2001234 / 1000000 = 2 gives COMMONITEM, ids below 1000000 give EQUIPMENT,
			// and ids of 5000000 and up give MAX_TYPE_COUNT.
			uint k = cfgidx / 1000000;
			if (k >= (int)Type.MAX_TYPE_COUNT)
			{
				return Type.MAX_TYPE_COUNT;
			}
			return (Type)k;
		}
		
		void AddTypeItem(ItemBase i){
			Type t = BagManager.GetType(i.data.id);
			if(t != Type.MAX_TYPE_COUNT)
				item_list_[(int)t].Add(i);
		}
		
		void RemoveTypeItem(ItemBase i){
			Type t = BagManager.GetType(i.data.id);
			if(t != Type.MAX_TYPE_COUNT)
				item_list_[(int)t].Remove(i);
		}
		
		public List<ItemBase> GetTypeItemList(Type t){
			
			// Type.ALL returns all_item_list_, which holds no decorate items added through
			// AddItem; either list is sorted in place with ItemCfgIdxCompare and returned live.
			List<ItemBase> list = all_item_list_;
			if(t != Type.ALL)
				list = item_list_[(int)t];
			
			list.Sort(new ItemCfgIdxCompare());
			
			return list;		
		}
		
		public static DecorateType GetDecorateType(uint cfgidx) {
			// Example: 4212345 / 100000 = 42, so subtype index 2; bands outside 40..44 return
			// DECORATE_COUNT. These bands lie inside the 4000000 range that GetType classes as
			// DECORATE.
			uint k = cfgidx / 100000; 
			if (k < 40 || k >= 45) {
				return DecorateType.DECORATE_COUNT; 
			}
			return (DecorateType)(int)(k - 40); 
		}
		
		void AddDecorateTypeItem(ItemBase i) {
			DecorateType t = GetDecorateType(i.data.id); 
			if (t != DecorateType.DECORATE_COUNT) {
				_decorate_items[(int)t].Add(i); 
			}
		}
		
		void RemoveDecorateTypeItem(ItemBase i) {
			DecorateType t = GetDecorateType(i.data.id); 
			if (t != DecorateType.DECORATE_COUNT) {
				_decorate_items[(int)t].Remove(i); 
			}
		}
		
		public List<ItemBase> GetDecorateItem(DecorateType type) {
			// DECORATE_ALL goes to the whole decorate type list instead of a subtype list.
			if (type == DecorateType.DECORATE_ALL) {
				return GetTypeItemList(Type.DECORATE); 
			}
			
			_decorate_items[(int)type].Sort(new ItemCfgIdxCompare());
			return _decorate_items[(int)type];
		}
		
		public ItemBase GetDecorateItem(uint id) {
			// Linear search by config id (not guid) that returns the first match; fetching the
			// list also re-sorts it.
			List<ItemBase> items = GetTypeItemList(Type.DECORATE); 
			for (int i = 0; i < items.Count; i++) {
				if (items[i].data.id == id) {
					return items[i]; 
				}
			}
			return null;
		}

		/// <summary>
		/// Sums stack counts across all 512 slots; equipped items are not in slots_ and are never
		/// counted.
		/// </summary>
		public uint GetItemCount(uint id)
		{
			uint count = 0;
			for (int i = 0; i < slots_.Length; i++)
			{
				if (slots_[i] != null && slots_[i].data.id == id)
				{
					count += (slots_[i] as Item).count;
				}
			}

			return count;
		}
		
		public ItemBase AddItem(Beltefen.Item item, bool newNotify = true)
		{
			ItemBase i;
			// Config ids below 1000000 are built as Equipment and all others as Item, matching
			// GetType's EQUIPMENT band.
			if (item.cfgindex < 1000000)
			{
				i = new Equipment(item);
			}
			else
			{
				i = new Item(item);
			}
			
			// A duplicate guid or an occupied target slot is only logged, and null is returned
			// with no state changed.
			if (items_.ContainsKey(i.guid))
			{
				Debug.LogError("item " + i.guid + " already exist in player bag");
				return null;
			}
			if (i.bagpos >= 0  &&  i.bagpos < 512  &&  slots_[i.bagpos] != null)
			{
				Debug.LogError("item " + i.guid + " on " + i.bagpos + " already has item " + slots_[i.bagpos].guid + " exist");
				return null;
			}
			
			Debug.Log("bag add item " + i.guid + " on bagpos " + i.bagpos);
			// newNotify is stored as newGain on the item.
			i.newGain = newNotify; 
			items_.Add(i.guid, i);
			AddGroupItem(i);

			// Items with a negative bagpos (worn) go only into items_ and the group lists, not
			// into the bag lists or slots_.
			if (i.bagpos >= 0)
			{
				Type t = GetType(i.data.id); 
				if (t != Type.DECORATE) {
					all_item_list_.Add(i);
				} else {
					AddDecorateTypeItem(i); 
				}
				AddTypeItem(i);
				
				// A position of 512 or more is still listed and announced, but it has no entry in
				// slots_.
				if (i.bagpos < 512)
				{
					slots_[i.bagpos] = i;
				}
				
				if (onBagSlotUpdate != null)
				{
					onBagSlotUpdate(i.bagpos, i);
				}
			}
			
			return i;
		}
		
		/// <summary>
		/// Reverses AddItem and returns the removed item, or null when the guid is unknown; a worn
		/// item is removed only from items_ and its group.
		/// </summary>
		public ItemBase DelItem(ulong guid)
		{
			ItemBase i = GetItemByGuid(guid);
			
			if (i != null)
			{
				items_.Remove(i.guid);
				RemoveGroupItem(i);
				
				if (i.bagpos >= 0)
				{	
					Type t = GetType(i.data.id); 
					if (t != Type.DECORATE) {
						all_item_list_.Remove(i);
					} else {
						RemoveDecorateTypeItem(i); 
					}
					RemoveTypeItem(i);
					
					if (i.bagpos < 512)
					{	
						slots_[i.bagpos] = null;
					}
					if (onBagSlotUpdate != null)
					{
						// Listeners receive null for the position so they can clear it.
						onBagSlotUpdate(i.bagpos, null);
					}
				}
				
				Debug.Log("bag remove item " + guid + " on bag pos " + i.bagpos);
			}
			
			return i;
		}
		
		/// <summary>
		/// Puts item at pos and sets its bagpos, but does not clear the item's previous slot, so
		/// callers such as onItemMoveReply must do that. It does not touch items_ or the group
		/// lists. The event fires even when the slot already holds the same item, which
		/// ConsumeItems and GainItems rely on to announce count changes.
		/// </summary>
		public void UpdateItem(int pos, ItemBase item)
		{
			if (pos >= 0)
			{
				if(item != slots_[pos])
				{
					if(item != null)
					{
						// An item arriving from a gladiator (negative bagpos) joins the bag lists
						// again.
						if(item.bagpos < 0)
						{
							all_item_list_.Add(item);
							AddTypeItem(item);
						}
	
		                item.bagpos = pos;
					}
					
					// An occupant that has just been given a negative bagpos, as onEqiupReply does
					// before calling here, leaves the bag lists as it is displaced.
					if(slots_[pos] != null && slots_[pos].bagpos < 0){
						all_item_list_.Remove(slots_[pos]);
						RemoveTypeItem(slots_[pos]);
					}
				}
				slots_[pos] = item;
				if (onBagSlotUpdate != null)
				{
					onBagSlotUpdate(pos, item);
				}
			}
		}
		
		public ItemBase GetItemByGuid(ulong guid)
		{
			// Unknown guids return null instead of throwing.
			if (!items_.ContainsKey(guid))
			{
				return null;
			}
			return items_[guid];
		}
		
		public ItemBase GetItemByPos(int pos)
		{
			// Out-of-range positions return null, so reply handlers can pass server positions
			// directly.
			if (pos < 0  ||  pos >= slots_.Length)
			{
				return null;
			}
			return slots_[pos];
		}
		
		/// <summary>
		/// A failure is only logged. On success the two slots are swapped: with A at 3 and B at 7,
		/// A goes to 7 and B to 3; if 7 was empty, A goes to 7 and slot 3 is cleared.
		/// </summary>
		void onItemMoveReply(Connection conn, Beltefen.ItemMoveReply reply)
		{
			if (reply.result != 0)
			{
				Debug.Log("item move from " + reply.start_pos + " to " + reply.end_pos + " failed, error code : " + reply.result);
				return;
			}
			
			Debug.Log("item move from " + reply.start_pos + " to " + reply.end_pos + " succeed");
			ItemBase start = GetItemByPos(reply.start_pos);
			ItemBase end = GetItemByPos(reply.end_pos);
			
			if (start != null)
			{
				Debug.Log("item " + start.guid + " update bagpos " + start.bagpos + " ==> " + reply.end_pos);
				UpdateItem(reply.end_pos, start);
			}
			if (end != null)
			{
				Debug.Log("item " + end.guid + " update bagpos " + end.bagpos + " ==> " + reply.start_pos);
				UpdateItem(reply.start_pos, end);
			}
			else if (start != null)
			{
				UpdateItem(reply.start_pos, null);
			}
		}
		
		/// <summary>
		/// On success the item at reply.bagpos moves onto the gladiator, and the gladiator's
		/// previous item for that slot, after wear loss, takes the freed bag slot or is deleted if
		/// worn out. Then property changes are applied and the new guid is recorded on the
		/// gladiator.
		/// </summary>
		void onEqiupReply(Connection conn, Beltefen.EquipReply reply)
		{
			if(reply.result != 0)
			{
				Debug.Log("equip to " + reply.guid + " by bag pos " + reply.bagpos + " failed, error code : " + reply.result);
				// Result 141 additionally shows a message box; all other error codes are only
				// logged.
				if (reply.result == 141) {
					Game.MsgBox("装备替换", "荣耀竞技场关闭中，暂时不能替换装备", Game.MessageType.INFO, null, "确定"); 
				}
			}
			else
			{
				Debug.Log("equip to " + reply.guid + " by bag pos " + reply.bagpos + " succeed");
				Equipment equipment = GetItemByPos(reply.bagpos) as Equipment;
				if (equipment == null)
				{
					Debug.LogError("equipment on bagpos " + reply.bagpos + " not exist");
					return;
				}
				
				// Worn items are coded as -(type) - 1, for example type 0 becomes -1 and type 2
				// becomes -3; this keeps them out of slots_ and makes UpdateItem drop them from
				// the bag lists.
				equipment.bagpos = -(int)equipment.equipData.type-1;
				GladiatorData gd = Game.player.FindGladiator(reply.guid);
				// The gladiator's currently worn guid for this slot type must be read before
				// setEquipment overwrites it below.
				ulong old_equpment_guid = gd.equipmentItem[(int)equipment.equipData.type];
				Equipment old_equipment = GetItemByGuid(old_equpment_guid) as Equipment; 
				if (old_equipment != null)
				{
					old_equipment.wear -= reply.wear_lost;
					// A value above max_wear is reset to 0, so a loss larger than the remaining
					// wear ends in the deletion branch.
					if (old_equipment.wear > old_equipment.max_wear) {
						old_equipment.wear = 0; 
					}
					
					Debug.Log("equip on " + (int)equipment.equipData.type + " set to " + equipment.guid);
					if (old_equipment.wear > 0) {
						Debug.Log("equipment " + equipment.guid + " update bagpos " + reply.bagpos + " ==> " + equipment.bagpos);
						UpdateItem(reply.bagpos, old_equipment);
					} else {
						// The old item is deleted, and the slot is then emptied, which also
						// removes the newly worn item from the bag lists.
						Game.bag.DelItem(old_equpment_guid); 
						UpdateItem(reply.bagpos, null);
						
						string content = "角斗士 [-]"; 
						content += Game.creative.GetQualityColor(gd.quality) + gd.name + "[-]" + MessageBox.DefaultColor + " 的以下装备\n"; 
						content += equipInfoPanel.GetTypeName(old_equipment.equipData.type); 
						content += " [-]" + Game.creative.GetQualityColor(old_equipment.data.quality) + old_equipment.data.name + "[-]\n" + MessageBox.DefaultColor;
						content += "\n在荣耀竞技场损坏，请及时补充相关装备。";
						Game.MsgBox("竞技场", content, Game.MessageType.INFO, null, "确定"); 
					}
				}
				else
				{
					Debug.Log("equipment " + equipment.guid + " update bagpos " + reply.bagpos + " ==> " + equipment.bagpos);
					// With no previous item, UpdateItem receives null: the slot is emptied and the
					// newly worn item leaves the bag lists.
					UpdateItem(reply.bagpos, old_equipment);
				}
				foreach (PropertyChange change in reply.changes)
				{
					gd.SetProp(change.type, change.value);
				}
				gd.setEquipment(equipment.equipData.type, equipment.guid, equipment.equipData.show); 
				if (Game.guide != null)
				{
					Game.guide.OnGuideEvent(GuideEvent.GE_EQUIPEMNT);
				}
				Umeng.Analytics.Event("Equip");
			}
		}
		
		/// <summary>
		/// Mirrors onEqiupReply. The worn guid is taken from the gladiator's equip_pos slot, wear
		/// loss is applied, and a usable item returns to reply.bagpos, where UpdateItem re-adds it
		/// to the bag lists because its bagpos is still negative. A worn-out item is deleted and
		/// reported, and the gladiator's slot is then cleared to 0.
		/// </summary>
		void onUnequipReply(Connection conn, Beltefen.UnequipReply reply)
		{
			if (reply.result != 0)
			{
				Debug.Log("unequip from " + reply.guid + " by equip pos " + reply.equip_pos + " failed, error code : " + reply.result);
				// Result 57 shows a yellow notice and 141 shows the same message box as equip; any
				// other code is only logged.
				if (reply.result == 57) {
					Game.ShowNotice("背包满了，无法卸下装备", UnityEngine.Color.yellow); 
				} else if (reply.result == 141) {
					Game.MsgBox("装备替换", "荣耀竞技场关闭中，暂时不能替换装备", Game.MessageType.INFO, null, "确定"); 
				}
			}
			else
			{
				Debug.Log("unequip from " + reply.guid + " by equip pos " + reply.equip_pos + " succeed, equip new bag pos is " + reply.bagpos);
				GladiatorData gd = Game.player.FindGladiator(reply.guid);
				ulong equipment_guid = gd.equipmentItem[(int)reply.equip_pos];
				Equipment equipment = GetItemByGuid(equipment_guid) as Equipment;
				if (equipment == null)
				{
					Debug.LogError("unequip from " + reply.guid + " by equip pos " + reply.equip_pos + " not exist equipment " + equipment_guid);
					return;
				}
	
				equipment.wear -= reply.wear_lost;
				// Same wear handling as onEqiupReply: values above max_wear drop to 0 and lead to
				// deletion.
				if (equipment.wear > equipment.max_wear) {
					equipment.wear = 0; 
				}
				if (equipment.wear > 0) {
					Debug.Log("equipment " + equipment.guid + " update bagpos " + equipment.bagpos + " ==> " + reply.bagpos);
					UpdateItem(reply.bagpos, equipment);
				} else {
					Game.bag.DelItem(equipment_guid); 
					
					string content = "角斗士 [-]"; 
					content += Game.creative.GetQualityColor(gd.quality) + gd.name + "[-]" + MessageBox.DefaultColor + " 的以下装备\n"; 
					content += equipInfoPanel.GetTypeName(equipment.equipData.type); 
					content += " [-]" + Game.creative.GetQualityColor(equipment.data.quality) + equipment.data.name + "[-]\n" + MessageBox.DefaultColor;
					content += "\n在荣耀竞技场损坏，请及时补充相关装备。";
					Game.MsgBox("竞技场", content, Game.MessageType.INFO, null, "确定"); 
				}
				
				foreach (PropertyChange change in reply.changes)
				{
					gd.SetProp(change.type, change.value);
				}
				gd.setEquipment(reply.equip_pos, 0, 0);
				Umeng.Analytics.Event("Unequip");
			}
		}
		
		/// <summary>
		/// Always requests a move from position 0 to position 1; the bag changes only when
		/// onItemMoveReply arrives.
		/// </summary>
		public void MoveItem()
		{
			Beltefen.ItemMoveRequest request = new Beltefen.ItemMoveRequest();
			request.start_pos = 0;
			request.end_pos = 1;
			Game.network.Send(request);
		}
		
		/// <summary>
		/// Artifact-quality gladiators are refused locally with a message box. Otherwise the server
		/// is told the item's current bag position, not its guid, and onEqiupReply applies the
		/// result.
		/// </summary>
		public void Equip(ulong gladiatorGuid, ulong itemGuid)
		{
			if(Game.player.FindGladiator(gladiatorGuid).quality == Quality.QUALITY_ARTIFACT)
			{
				Game.MsgBox("装备替换", "好友角斗士不用更换装备，他会自我成长", Game.MessageType.INFO, null, "确定"); 
				return;
			}
			
			Beltefen.EquipRequest request = new Beltefen.EquipRequest();
			request.guid = gladiatorGuid;
			
			ItemBase item = Game.bag.GetItemByGuid(itemGuid);
			request.bagpos = item.bagpos;
			Debug.Log("equip msg send guid " + itemGuid + " bagpos " + request.bagpos);
			Game.network.Send(request);
		}

		/// <summary>
		/// Same artifact-quality refusal as Equip; the request names the gladiator and the
		/// equipment slot to empty.
		/// </summary>
		public void Unequip(ulong gladiatorGuid, Beltefen.Gladiatus.EquipmentType part)
		{
			if(Game.player.FindGladiator(gladiatorGuid).quality == Quality.QUALITY_ARTIFACT)
			{
				Game.MsgBox("装备替换", "好友角斗士不用更换装备，他会自我成长", Game.MessageType.INFO, null, "确定"); 
				return;
			}
			
			Beltefen.UnequipRequest request = new Beltefen.UnequipRequest();
			request.guid = gladiatorGuid;
			request.equip_pos = part;
			Game.network.Send(request);
		}
		
		/// <summary>
		/// Use and Sell only send the bag position; OnUseItemReply and OnSellItemReply change the
		/// bag.
		/// </summary>
		public void Use(int pos)
		{
			Beltefen.UseItemRequest request = new Beltefen.UseItemRequest();
			request.pos = pos;
			Game.network.Send(request);
		}
		
		public void Sell(int pos)
		{
			Beltefen.SellItemRequest request = new Beltefen.SellItemRequest();
			request.pos = pos;
			Game.network.Send(request);
		}
		
		/// <summary>
		/// Experience is added only below max_level, and the loop then spends it one level at a
		/// time. Example: exp 80, levelup_exp 100, gain 50 gives exp 130, then level +1 and exp 30.
		/// The levelup_exp &gt; 0 guard prevents an endless loop. The return value is true only
		/// when the level-up panel was shown.
		/// </summary>
		public bool AddExp(uint exp, bool notice = false, bool withPanel = false, OnLevelupClosed onClosed = null)
		{
			uint oldLv = Game.player.level; 
			if (Game.player.level < Game.player.max_level) {
				Game.player.exp += exp; 
				while (Game.player.levelup_exp > 0  &&  Game.player.exp >= Game.player.levelup_exp) {
					Game.player.exp -= Game.player.levelup_exp; 
					Game.player.level++; 
					Umeng.GA.SetUserLevel((int)Game.player.level); 
				}
			}
			if (notice) {
				Game.ShowNotice("获得 经验 x " + exp, Color.yellow); 
			}
			uint newLv = Game.player.level; 
			bool show = false;
			if (newLv != oldLv) {
				if (withPanel) {
					levelUpInfoPanel panel = Game.resource.AddPanel<levelUpInfoPanel>("levelUpInfoPanel");
					panel.ShowLevelup(oldLv, newLv); 
					// Declared before the click handler so that handler can pop it from the escape
					// stack; the escape callback simply triggers the same click, so both paths run
					// one cleanup.
					Game.OnEscapeClicked pClicked = null; 
					UIEventListener.Get(panel.btnOk).onClick = delegate(GameObject btn) {
						if (pClicked != null) {
							Game.PopEscapeClicked(pClicked); 
						}
						panel.gameObject.SetActive(false); 
						GameObject.DestroyObject(panel.gameObject); 
						if (onClosed != null) {
							onClosed(); 
						}
					}; 
					pClicked = delegate() {
						UIEventListener.Get(panel.btnOk).onClick(panel.btnOk); 
					}; 
					Game.PushEscapeClicked(pClicked); 
					panel.gameObject.SetActive(true); 
					show = true; 
				}
				if (Game.guide != null) {
					Game.guide.OnGuideEvent(GuideEvent.GE_LEVELUP, newLv.ToString()); 
				}
			}
			return show; 
		}
		
		/// <summary>
		/// Applies every nonzero reward field to the player. Diamonds are also reported to
		/// analytics with a bonus source chosen by reason: shop buys are not reported, and unlisted
		/// reasons use the default source. Experience goes through AddExp without a panel, items
		/// through GainItems, and gladiators are added one by one.
		/// </summary>
		public void ProcessReward(string reason, Reward reward, bool notice = false)
		{
			if (reward.coin != 0)
			{
				Game.player.coin += reward.coin; 
				if (notice) {
					Game.ShowNotice("获得 金钱 x " + reward.coin, Color.yellow);
				}
				Debug.Log("gain coin " + reward.coin + " by " + reason);
			}
			if (reward.diamonds != 0)
			{
				Game.player.diamonds += reward.diamonds; 
				if (notice) {
					Game.ShowNotice("获得 蓝钻 x " + reward.diamonds, Color.yellow);
				}
				
				Debug.Log("gain diamonds " + reward.diamonds + " by " + reason);
	
				switch (reason) { 
				case REWARD_SOURCE_ACTIVITY: 
					Umeng.GA.Bonus(reward.diamonds, Umeng.GA.BonusSource.Source2); 
					break; 
				case REWARD_SOURCE_MISSION: 
					Umeng.GA.Bonus(reward.diamonds, Umeng.GA.BonusSource.Source3); 
					break; 
				case REWARD_SOURCE_USE_ITEM: 
					Umeng.GA.Bonus(reward.diamonds, Umeng.GA.BonusSource.Source4); 
					break; 
				case REWARD_SOURCE_ARENA: 
					Umeng.GA.Bonus(reward.diamonds, Umeng.GA.BonusSource.Source5); 
					break; 
				case REWARD_SOURCE_EXCHANGE_CODE: 
					Umeng.GA.Bonus(reward.diamonds, Umeng.GA.BonusSource.Source6); 
					break; 
				case REWARD_SOURCE_SIGNIN: 
					Umeng.GA.Bonus(reward.diamonds, Umeng.GA.BonusSource.Source7); 
					break; 
				case REWARD_SOURCE_PVP: 
					Umeng.GA.Bonus(reward.diamonds, Umeng.GA.BonusSource.Source8); 
					break;
				case REWARD_SOURCE_SHOPBUY: 
					break;
				default :
					Umeng.GA.Bonus(reward.diamonds, Umeng.GA.BonusSource.玩家赠送); 
					break; 
				}
			}
			if (reward.slave != 0)
			{ 
				Game.player.slave_count += reward.slave; 
				if (notice) {
					Game.ShowNotice("获得 矿工 x " + reward.slave, Color.yellow); 
				}

				Debug.Log("gain slave " + reward.slave + " by " + reason); 
			}
			if (reward.exp != 0)
			{
				AddExp(reward.exp, notice);
			}
			if (reward.items != null)
			{
				GainItems(reason, reward.items, notice); 
			}
			if (reward.glad != null)
			{	
				for (int i = 0; i < reward.glad.Count; ++i) {
					Game.player.AddGladiator(reward.glad[i], notice); 
				}
			}
		}
		
		void OnUseItemReply(Connection conn, Beltefen.UseItemReply reply)
		{
			// Result 57 is still applied like success, with consumption and reward, followed by an
			// extra notice.
			if (reply.result != 0  &&  reply.result != 57)
			{
				Debug.Log("use item at " + reply.pos + " failed: " + reply.result);
				return;
			}
			
			ConsumeItems(reply.depletion);	
			ProcessReward(REWARD_SOURCE_USE_ITEM, reply.reward, true); 
			if(reply.result == 57)
			{
				Game.ShowNotice("背包满了", Color.yellow); 
				Umeng.Analytics.Event("BagFull"); 
			}
		}
		
		void OnSellItemReply(Connection conn, Beltefen.SellItemReply reply)
		{
			if (reply.result != 0)
			{
				Debug.Log("sell item at " + reply.pos + " failed: " + reply.result);
				return;
			}
			
			// reply.pos is first tested as a config id: a value in the decorate band, such as
			// 4100000, is looked up by config id, while a slot number such as 12 falls in the
			// EQUIPMENT band and is looked up by bag position.
			ItemBase item = GetType((uint)reply.pos) == Type.DECORATE ? GetDecorateItem((uint)reply.pos) : Game.bag.GetItemByPos(reply.pos); 
			if (item != null)
			{
				Game.bag.DelItem(item.guid);
				
				// onItemDelete fires only after DelItem has already removed the item from every
				// index.
				if (onItemDelete != null)
				{
					onItemDelete(item);
				}
				Umeng.GA.Use(item.data.id.ToString(),1,0);
			}
			// Coins are credited even when no matching local item was found.
			if (reply.coin != 0)
			{
				Game.player.coin += reply.coin;
			}
			Debug.Log("sell item at " + reply.pos);
		}
		
		/// <summary>
		/// Each entry is matched by bag position. Consuming the whole stack deletes the item by the
		/// entry's guid; a partial use subtracts the count and re-announces the slot. A slot that
		/// is empty or holds a non-Item is only logged.
		/// </summary>
		public void ConsumeItems(List<Beltefen.Item> items)
		{
			foreach (Beltefen.Item consume in items)
			{
				Debug.Log("consume item " + consume.guid + " of " + consume.cfgindex + "(" + consume.count + ") on " + consume.bagpos);
				Item item = Game.bag.GetItemByPos(consume.bagpos) as Item;
				if(item != null)
				{
					if (consume.count == item.count)
					{
						Debug.Log("consume item " + consume.guid + " of " + consume.cfgindex + "(" + consume.count + ") on " + consume.bagpos + " del");
						Game.bag.DelItem(consume.guid);
					}
					else
					{
						Debug.Log("consume item " + consume.guid + " of " + consume.cfgindex + "(" + consume.count + ") on " + consume.bagpos + " update");
						item.count -= consume.count;
						Game.bag.UpdateItem(consume.bagpos, item);
					}
					Umeng.GA.Use(item.data.id.ToString(),(int)consume.count, 0);
				}
				else
				{
					Debug.LogError("consume item on " + consume.bagpos + " not exist");
				}
			}
		}
		
		/// <summary>
		/// Entries with guid 0 are announced and logged but never stored. If the target slot holds
		/// an Item, the counts are merged into that stack; otherwise a new item is added with
		/// newGain set.
		/// </summary>
		public void GainItems(string reason, List<Beltefen.Item> items, bool show_notcie = false)
		{
			foreach (Beltefen.Item item in items)
			{
				ItemData data = Game.itemmgr.GetItemData(item.cfgindex);
				if (show_notcie) {
					// Equipment ids (below 1000000) are announced without a count.
					if (item.cfgindex < 1000000)
					{
						Game.ShowNotice("获得 " + data.name, Color.yellow);
					}
					else
					{
						Game.ShowNotice("获得 " + data.name + " x " + item.count, Color.yellow);
					}
				}
				Debug.Log("gain item " + item.guid + " of " + item.cfgindex + "(" + item.count + ") on " + item.bagpos + "  by " + reason);
				if (item.guid == 0) {
					continue; 
				}
				
				ItemBase oldItem = Game.bag.GetItemByPos(item.bagpos);
				Item old = oldItem as Item;
				if (old == null)
				{
					oldItem = Game.bag.AddItem(item, true);
	
				}
				else
				{
					old.count += item.count;
					Game.bag.UpdateItem(item.bagpos, old);
				}
			}
		}
		
		#region 等级提升引导
		/// <summary>
		/// Called by AddExp's level-up panel after it is closed, by button or escape.
		/// </summary>
		public delegate void OnLevelupClosed();
		#endregion
	}
		
}
