/*
 * Links the equipment slot panel, the item property panel and the shared GroupBag item picker for
 * one gladiator. Selecting a slot shows its item in the property panel and opens the bag filtered
 * to that slot's type. Clicking a bag item shows a comparison, and confirming sends an equip
 * request through Game.bag, as the unequip button does for removal. The panel also listens to the
 * gladiator's equipment changes to refresh the property view and the open bag, and it holds the
 * GroupBag open and close callbacks only while enabled.
 */
using UnityEngine;
using dorvaVik.Network;
using Beltefen;
using static Beltefen.Gladiatus;

namespace Game
{
    public class equipmentPanel : MonoBehaviour {

        public equipSlotsPanel panelEquipSlots = null;
        public equipPropertyHandler panelEquipProperty = null;

        private GladiatorData _currentGladiatorData = null;

        // Use this for initialization
        void Start () {
            panelEquipSlots.onSlotSelected = OnSlotSelected;
            panelEquipProperty.OnUnequipClicked = OnUnequipClicked;
            panelEquipProperty.OnSwitchClicked = OnSwitchClicked;
            // Covers a slot that was already selected before these callbacks were wired, since the
            // default selection fires no onSlotSelected.
            if (panelEquipSlots.selectSlot != null)
            {
                panelEquipProperty.ShowItem(panelEquipSlots.selectSlot.item, false);
            }
        }
        
        // Update is called once per frame
        void Update () {

        }

        void OnEnable()
        {
            // GroupBag is a shared instance, so its callbacks are taken over on enable and cleared
            // on disable, when the bag is also hidden.
            GroupBag.instance.onOpen = OnGroupBagOpen;
            GroupBag.instance.onClose = OnGroupBagClose;
            if (Game.guide != null)
            {
                Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_OPEN, "equipment");
            }
        }
        void OnDisable()
        {
            GroupBag.instance.gameObject.SetActive(false);
            GroupBag.instance.onOpen = null;
            GroupBag.instance.onClose = null;
            if (Game.guide != null)
            {
                Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_CLOSE, "equipment");
            }
        }

        void OnGroupBagOpen(GroupBag gb)
        {
            // While the bag is open its own OK button is hidden and the switch button takes its
            // place; OnSwitchClicked then acts as OK.
            gb.btnOk.gameObject.SetActive(false);
            panelEquipProperty.textSwitch.text = "装备";
        }

        void OnGroupBagClose(GroupBag gb)
        {
            gb.btnOk.gameObject.SetActive(true);
            panelEquipProperty.textSwitch.text = "更换";
            // Replaces any comparison shown while picking with the plain item of the selected
            // slot.
            panelEquipProperty.ShowItem(panelEquipSlots.selectSlot != null ? panelEquipSlots.selectSlot.item : null, false);
        }

        public void SetData(GladiatorData gd)
        {
            if (_currentGladiatorData != null)
            {
                _currentGladiatorData.onEquipmentChanged -= OnEquipmentChanged;
                // Hide a bag still open for the previous gladiator.
                if (GroupBag.instance.gameObject.activeSelf)
                {
                    GroupBag.instance.gameObject.SetActive(false);
                }
            }
            _currentGladiatorData = gd;
            // The slot panel's default selection fires no onSlotSelected, so the property view is
            // cleared here and stays empty until a slot is picked.
            panelEquipProperty.ShowItem(null, false);
            panelEquipSlots.SetData(gd, true);
            if (gd != null)
            {
                _currentGladiatorData.onEquipmentChanged += OnEquipmentChanged;
            }
            GroupBag.instance.gameObject.SetActive(false);
        }

        void OnEquipmentChanged(EquipmentType type, ulong guid, int show)
        {
            // Only a change to the slot being viewed matters here; the slot panel redraws the
            // slots through its own handler.
            if (panelEquipSlots.selectSlot != null && panelEquipSlots.selectSlot.type == type)
            {
                panelEquipProperty.ShowItem(panelEquipSlots.selectSlot.item, false);
                if (GroupBag.instance.gameObject.activeSelf)
                {
                    // Hiding and calling ShowGroup again shows the bag anew for the same type
                    // after the item list has changed.
                    GroupBag.instance.gameObject.SetActive(false);
                    // The equipment type is cast straight to a bag group, so both enums must use
                    // the same numbers.
                    GroupBag.instance.ShowGroup(0, (BagManager.Group)panelEquipSlots.selectSlot.type, _currentGladiatorData, OnItemClicked, OnOkClicked);
                }
            }
        }

        void OnSlotSelected(equipSlot slot)
        {
            if (slot != null)
            {
                panelEquipProperty.ShowItem(slot.item, false);
                if (GroupBag.instance.gameObject.activeSelf)
                {
                    GroupBag.instance.gameObject.SetActive(false);
                }
                GroupBag.instance.ShowGroup(0, (BagManager.Group)slot.type, _currentGladiatorData, OnItemClicked, OnOkClicked);
            }
            else
            {
                panelEquipProperty.ShowItem(null, false);
            }
        }

        void OnUnequipClicked(GameObject btn)
        {
            if (_currentGladiatorData != null && panelEquipSlots.selectSlot != null
                && panelEquipSlots.selectSlot.item != null)
            {
                // Only sent when the selected slot holds an item.
                Game.bag.Unequip(_currentGladiatorData.guid, panelEquipSlots.selectSlot.type);
            }
        }

        void OnSwitchClicked(GameObject btn)
        {
            if (GroupBag.instance.gameObject.activeSelf)
            {
                // Confirms the item currently chosen in the bag, or null, which OnOkClicked
                // rejects.
                OnOkClicked(GroupBag.instance.currentSelectSlot != null ?
                    GroupBag.instance.currentSelectSlot.item : null);
            }
            else if (_currentGladiatorData != null && panelEquipSlots.selectSlot != null)
            {
                GroupBag.instance.ShowGroup(0, (BagManager.Group)panelEquipSlots.selectSlot.type, _currentGladiatorData, OnItemClicked, OnOkClicked);
            }
        }

        bool OnItemClicked(ItemBase i)
        {
            // Compares the item now in the selected slot with the clicked bag item; returning true
            // accepts the click.
            panelEquipProperty.ShowCompareItem(panelEquipSlots.selectSlot.item, i);
            return true;
        }

        bool OnOkClicked(ItemBase i)
        {
            // Only items with a bag position of 0 or more are equipped; false is returned for null
            // or any negative position.
            if (i != null && i.bagpos >= 0)
            {
                Game.bag.Equip(_currentGladiatorData.guid, i.guid);
                return true;
            }
            return false;
        }
    }
}
