/*
 * Keeps a scrollable grid of icons laid out and scrolled to targetValue. At start it updates each
 * active child icon's visibility. Each time the grid repositions, including after UpdateIcon, it
 * resets the scroll bar and view.
 */
using UnityEngine;
namespace Game
{
    public class iconPanelHandler : MonoBehaviour
    {
        public UIScrollView list;
        public UIGrid listRoot;
        public UIScrollBar listBar;
        public float targetValue = 1;
	    // Use this for initialization
	    void Start ()
	    {
            listRoot.onReposition = OnReposition;
            listRoot.repositionNow = true;

            // GetComponentsInChildren returns only active children by default, so icons that are
            // already hidden are not re-checked here.
            var iconHandlers = gameObject.GetComponentsInChildren<iconHandler>();
            for (int i = 0; iconHandlers != null && i < iconHandlers.Length; i++)
            {
                iconHandlers[i].UpdateState();
            }
	    }
    
	    // Update is called once per frame
	    void Update ()
	    {
	    
	    }

        public void UpdateIcon()
        {
            listRoot.repositionNow = true;
        }

        void OnReposition()
        {
            listBar.value = targetValue;
            list.UpdatePosition();
        }
    }
}
