/*
 * Tab button for a shop or depot decoration container; its selected state swaps both the button's
 * normal sprite and its background texture between red and gray art.
 */
using UnityEngine;

namespace Game
{
    public class decorateContainerButton : MonoBehaviour
    {
        public enum Type
        {
            SHOP,
            DEPOT
        }

        public Type type;
        public UIButtonTex btnSelf;
        public UITextureDynamic spriteBackground;

        void Start()
        {

        }

        void Update()
        {

        }
        bool _selected;
        public bool selected
        {
            get { return _selected; }
            // Assigning the current value returns early; because the field starts false, assigning
            // false first leaves the textures untouched.
            set
            {
                if (_selected == value)
                {
                    return;
                }
                _selected = value;
                btnSelf.normalSprite = (_selected) ? "UI/decorateRedButton" : "UI/decorateGrayButton";
                spriteBackground.texPath = (_selected) ? "UI/decorateRedButton" : "UI/decorateGrayButton";
            }
        }

    }
}
