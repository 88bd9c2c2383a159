/*
 * One sort-order tab: type is the order the table uses, and setting selected swaps the button's
 * normal sprite between the selected and unselected page images.
 */
using UnityEngine;

namespace Game 
{
    public class ArenaTeamManagerOrderTypeButton : MonoBehaviour 
    {

        public ArenaTeamManagerTable.OrderType type = ArenaTeamManagerTable.OrderType.ORDER_TYPE_HP;
        public UIButtonTex btnTex;
        public UITextureDynamic tex; 
        public bool selected
        {
            set
            {
                btnTex.normalSprite = value ? "UI/PageSelect" : "UI/PageUnselect";
                if (value)
                {
                    tex.texPath = "UI/PageSelect";
                }
            }
        }
    }
}
