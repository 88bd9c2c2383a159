/*
 * Shows a gladiator's five equipment slots and keeps one of them selected. SetData fills every
 * slot from either the gladiator's equipment objects or its equipped item guids, subscribes to the
 * gladiator's equipment-change event to refresh single slots, and selects slot 4 by default. Every
 * selection, by click or by SelectSlot, goes through OnEquipSlotClicked, which reports it through
 * onSlotSelected. Selection only works once the player has the making icon opened, and the slot
 * array is indexed by equipment type, so slots[k] must be the slot whose type is k.
 */
using UnityEngine;
using dorvaVik.Network;
using Beltefen;
using static Beltefen.Gladiatus;

namespace Game
{
    public class equipSlotsPanel : MonoBehaviour {

        public delegate void SlotSelectHandler(equipSlot slot);
        /// <summary>
        /// Called with the newly selected slot, or null when the selection is cleared; only
        /// selections made with notice set fire it.
        /// </summary>
        public SlotSelectHandler onSlotSelected;

        private GladiatorData _currentGladiatorData = null;
        private UIPlaySound soundPlayer = null;

        private equipSlot _currentSelectSlot = null;
        /// <summary>
        /// Slot 4 is the default selection and the guide's weapon notice target.
        /// </summary>
        public equipSlot[] slots = new equipSlot[5];
        /// <summary>
        /// Cleared while no gladiator is shown, which blocks every new selection.
        /// </summary>
        private bool selectable = true;

        // Use this for initialization
        void Start () {
            for (int i = 0; i < slots.Length; ++i)
            {
                UIEventListener.Get(slots[i].gameObject).onClick = OnEquipSlotClickedHandler;
            }
        }


        void OnEnable()
        {
            if (Game.guide != null)
            {
                // Registered on each enable and removed on disable, so the guide only points at
                // the weapon slot while the panel is visible.
                Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_EQUIPMENT_WEAPON, slots[4].transform);
            }
            soundPlayer = GetComponent<UIPlaySound>();
        }

        void OnDisable()
        {
            if (Game.guide != null)
            {
                Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_EQUIPMENT_WEAPON);
            }
        }

        public void SetData(GladiatorData gd, bool selectDefault = true)
        {
            // Unsubscribe from the previous gladiator first so its equipment changes no longer
            // redraw these slots.
            if (_currentGladiatorData != null)
            {
                _currentGladiatorData.onEquipmentChanged -= OnEquipmentChanged;
            }
            // Dropping the old selection makes the default selection below a real change instead
            // of an early return.
            if (_currentSelectSlot != null)
            {
                _currentSelectSlot.selected = false;
                _currentSelectSlot = null;
            }
            _currentGladiatorData = gd;
            if (gd == null)
            {
                for (int i = 0; i < slots.Length; ++i)
                {
                    // A guid of 0 puts each slot in its empty state.
                    slots[i].SetData(0);
                }
                selectable = false;
                OnEquipSlotClicked(null, false);
            }
            else
            {
                if (gd.ownEquipmentObject)
                {
                    for (int i = 0; i < slots.Length; ++i)
                    {
                        // Objects are read by slot position here, while the guid branch reads by
                        // the slot's own type.
                        slots[i].SetData(gd.equipmentObject[i]);
                    }
                }
                else
                {
                    for (int i = 0; i < slots.Length; ++i)
                    {
                        ulong guid = gd.equipmentItem[((int)slots[i].type)];
                        slots[i].SetData(guid);
                    }
                }
                selectable = true;
                if (selectDefault)
                {
                    // notice is false, so the default selection does not fire onSlotSelected.
                    OnEquipSlotClicked(slots[4].gameObject, false);
                }
                _currentGladiatorData.onEquipmentChanged += OnEquipmentChanged;
            }
        }

        public void SelectSlot(EquipmentType type)
        {
            if (type == EquipmentType.EQUIPMENT_INVALID)
            {
                OnEquipSlotClicked(null, true);
            }
            else
            {
                OnEquipSlotClicked(slots[((int)type)].gameObject, true);
            }
        }

        public equipSlot selectSlot
        {
            get { return _currentSelectSlot; }
        }

        void OnEquipSlotClickedHandler(GameObject slot)
        {
            OnEquipSlotClicked(slot);
        }

        void OnEquipSlotClicked(GameObject slot, bool notice = true)
        {
            // Until the making icon is opened every selection request is ignored, including the
            // default one in SetData.
            if (!Game.player.IsIconOpened(PlayerManager.IconId.II_MAKING))
            {
                return;
            }
            if (slot == _currentSelectSlot)
            {
                return;
            }
            if (_currentSelectSlot != null)
            {
                // The old highlight is cleared before the selectable check, so a disabled panel
                // still loses its highlight.
                _currentSelectSlot.selected = false;
            }
            if (!selectable)
            {
                return;
            }
            if (slot != null)
            {
                _currentSelectSlot = slot.GetComponent<equipSlot>();
                _currentSelectSlot.selected = true;
            }
            else
            {
                _currentSelectSlot = null;
            }
            if (notice && onSlotSelected!=null)
            {
                onSlotSelected(_currentSelectSlot);
            }
            if (Game.guide != null)
            {
                Game.guide.OnGuideEvent(GuideEvent.GE_BUTTON_CLICKED, "equip_slot");
            }
        }

        void OnEquipmentChanged(EquipmentType type, ulong guid, int show)
        {
            // A guid of 0 clears the slot; the sound only plays when something was put on.
            slots[((int)type)].SetData(guid);
            if (guid != 0 && soundPlayer != null)
            {
                soundPlayer.Play();
            }
        }
	}
}
