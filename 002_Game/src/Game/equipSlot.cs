/*
 * One equipment slot that shows an item's quality frame and icon, or clears both textures when it
 * has no item, plus a selection marker driven by the selected property.
 */
using UnityEngine;
using Beltefen;

namespace Game
{
    public class equipSlot : MonoBehaviour
    {
        public UITextureDynamic spriteQuality;
        public UITextureDynamic spriteIcon;
        public GameObject spriteSelected;

        bool _selected;
        public Beltefen.Gladiatus.EquipmentType type;

        public ItemBase item;

        public bool selected
        {
            get { return _selected; }
            set
            {
                // The marker visibility and the field are both set on every assignment, even when
                // the value is unchanged.
                spriteSelected.SetActive(value);
                _selected = value;
            }
        }

        public void SetData(ulong itemguid)
        {
            // Whatever the bag returns for the guid, null included, becomes the slot's item.
            item = Game.bag.GetItemByGuid(itemguid);
            SetData(item);
        }

        public void SetData(ItemBase item)
        {
            this.item = item;
            if (item != null)
            {
                ItemData data = item.data;
                spriteQuality.texPath = "Quality/" + Game.creative.GetQualitySprite(data.quality);
                spriteIcon.texPath = "Item/" + data.icon;
            }
            else
            {
                // Null texture paths leave an empty slot with no frame or icon.
                spriteQuality.texPath = null;
                spriteIcon.texPath = null;
            }
        }
    }
}
