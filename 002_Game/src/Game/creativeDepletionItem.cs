/*
 * One material requirement row: icon, owned/needed count and name. It turns red when the bag holds
 * fewer than needed, and not_enough exposes that result to callers.
 */
using UnityEngine;

namespace Game
{
    public class creativeDepletionItem : MonoBehaviour
    {
        public UITextureDynamic spriteIcon;
        public UILabel textCount;
        public UILabel textName;

        public ItemData item;
        private bool _not_enough;

        void Start()
        {

        }

        void Update()
        {

        }

        public void SetData(ItemData item, uint need_count)
        {
            this.item = item;
            spriteIcon.texPath = "Item/" + item.icon;
            uint own = Game.bag.GetItemCount(item.id);
            // Equal counts are enough. Example: need 5, own 3 shows "[ff0000]3[-]/5" and
            // not_enough is true.
            _not_enough = need_count > own;
            textCount.text = (_not_enough ? "[ff0000]" : "[ffffff]") + own.ToString() + "[-]/" + need_count;
            // A shortage overrides the item's quality colour with red.
            textName.text = (_not_enough ? "[ff0000]" : Game.creative.GetQualityColor(item.quality)) + item.name + "[-]";
        }

        public bool not_enough
        {
            get{
                return _not_enough;
            }
        }
    }
}
