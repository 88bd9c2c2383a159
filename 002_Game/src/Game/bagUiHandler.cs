/*
 * Fills a four-column grid of bag slots with the items whose id falls in one ten-thousand block,
 * and lets the player equip or unequip them for one gladiator. ShowContent first empties the slots
 * it filled last time, then walks the bag positions and fills slots in order. OnItemClicked
 * records a selection that EquipButtonPressed then uses. The stored type and gladiator guid let
 * OnGladiatorEquipChanged redraw the same view and let UnequipButtonPressed pick the equipment
 * slot.
 */
using UnityEngine;

namespace Game
{
	public class bagUiHandler : MonoBehaviour
	{
		public UIGrid m_grid;
		public GameObject m_itemInfoUi;

		/// <summary>
		/// Count of slots filled by the last ShowContent, so ClearBag resets only those.
		/// </summary>
		private int m_maxUsedSlotNumber;
		private ulong m_galdiatorGuid;
		private ulong m_itemClicked;

		private int m_equipType;

		public GameObject m_spriteSelected;

		void Start()
		{
			m_maxUsedSlotNumber = 0;
		}

		void Update()
		{
		}

		void OnEnable()
		{
		}

        public void ShowContent(int equipTypeNumberSegment, ulong gladiatorGuid)
        {
            ClearBag();

			Debug.Log("ShowContent: " + equipTypeNumberSegment);
            m_galdiatorGuid = gladiatorGuid;
            int j = 0;
            // Scans bag positions 0 to 511, while j counts only the items that pass the filters,
            // so matching items pack into consecutive slots.
            for (int i = 0; i < 512; i ++)
            {
                ItemBase item = Game.bag.GetItemByPos(i);
                if (item == null)
                    continue;
                if (item.bagpos < 0)   // ignore equip
                    continue;

                // Integer division compares id blocks: id 20345 and segment 20000 both give 2, so
                // that item is shown.
                if (item.data.id / 10000 != equipTypeNumberSegment / 10000)
                    continue;

                string lineName = "line " + (j / 4);
                string slotName = "Item " + (j % 4);
                GameObject slot = m_grid.transform.FindChild(lineName).transform.FindChild(slotName).gameObject;
                GameObject icon = slot.transform.FindChild("Icon").gameObject;

                if (item != null)
                {

                    itemSlot script = slot.GetComponent<itemSlot>();
                    if (script != null)
                    {
                        script.SetGuid(item.guid);
                        script.SetItemInfoUi(m_itemInfoUi);
                    }

                    UISprite sprite = icon.GetComponent<UISprite>();
                    icon.SetActive(true);
                    sprite.spriteName = item.data.icon;
                }
                else
                {
                    icon.SetActive(false);
                }

                ++j;
            }

			m_maxUsedSlotNumber = j;

			m_equipType = equipTypeNumberSegment;
		}

		private void ClearBag()
		{
			// Hides the selection marker before the slots are emptied and refilled.
			m_spriteSelected.gameObject.SetActive(false);

			for (int i = 0; i < m_maxUsedSlotNumber; i++)
			{
				string lineName = "line " + (i / 4);
				string slotName = "Item " + (i % 4);
				GameObject slot = m_grid.transform.FindChild(lineName).transform.FindChild(slotName).gameObject;
				GameObject icon = slot.transform.FindChild("Icon").gameObject;

				itemSlot script = slot.GetComponent<itemSlot>();
				if (script != null)
				{
					script.SetGuid(0);
				}

				icon.SetActive(false);
			}

			m_maxUsedSlotNumber = 0;
		}

		public void CLosedPressed()
		{
			gameObject.SetActive(false);
		}

		public void EquipButtonPressed()
        {
            Debug.Log("EquipButtonPressed " + m_galdiatorGuid + " " + m_itemClicked);

			// Uses the item guid last stored by OnItemClicked.
			Game.bag.Equip(m_galdiatorGuid, m_itemClicked);

            // set item info ui to inactive
            m_itemInfoUi.SetActive(false);
        }

        public void UnequipButtonPressed()
        {
            // set item info ui to inactive
            m_itemInfoUi.SetActive(false);

			Beltefen.Gladiatus.EquipmentType equipType;
			// Only the exact block starts 0 to 40000 map to an equipment slot; any other stored
			// value logs an error and returns without unequipping, though the info UI is already
			// hidden.
			switch (m_equipType)
			{
				case 0:
					equipType = Beltefen.Gladiatus.EquipmentType.EQUIPMENT_WEAPON;
					break;
				case 10000:
					equipType = Beltefen.Gladiatus.EquipmentType.EQUIPMENT_BODY;
					break;
				case 20000:
					equipType = Beltefen.Gladiatus.EquipmentType.EQUIPMENT_HEAD;
					break;
				case 30000:
					equipType = Beltefen.Gladiatus.EquipmentType.EQUIPMENT_ARM;
					break;
				case 40000:
					equipType = Beltefen.Gladiatus.EquipmentType.EQUIPMENT_LEG;
					break;
				default:
					Debug.LogError("unknown equip type");
					return;
			}

            Debug.Log("UnequipButtonPressed " + m_galdiatorGuid + " " + m_equipType);
			Game.bag.Unequip(m_galdiatorGuid, equipType);
		}

		public void OnItemClicked(ulong itemClicked, Transform slotTransform)
        {
            // Stored for EquipButtonPressed, and the marker is moved onto the clicked slot's
            // position.
            m_itemClicked = itemClicked;

			m_spriteSelected.gameObject.SetActive(true);
            m_spriteSelected.gameObject.transform.position = slotTransform.position;
        }

		public void OnGladiatorEquipChanged()
		{
			// Redraws with the stored type and gladiator, so ShowContent must have run first.
			ShowContent(m_equipType, m_galdiatorGuid);
		}
	}
}
