/*
 * Page-tab button whose write-only selected property swaps the button between the selected and
 * unselected page sprites; the dynamic texture path is only set when selecting.
 */
using UnityEngine;

namespace Game
{
    public class gladiatorInfoGroupButton : MonoBehaviour
    {
        public UIButtonTex btnTex;
        public UITextureDynamic texBtn;

        void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public bool selected
    {
            set
            {
                btnTex.normalSprite = value ? "UI/PageSelect" : "UI/PageUnselect";
                if (value)
                    texBtn.texPath = "UI/PageSelect";
            }
        }
    }
}
