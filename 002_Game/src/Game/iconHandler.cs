/*
 * Shows one icon only after the player has opened it. It listens to the player's icon-opened
 * event; when the event names its own icon, it activates and asks the parent panel to re-lay out
 * the grid. UpdateState matches visibility to the current open state.
 */
using UnityEngine;
namespace Game
{
    public class iconHandler : MonoBehaviour
    {
        private iconPanelHandler iconPanel;
        public PlayerManager.IconId icon;
	    // Use this for initialization
	    void Start ()
	    {
	    
	    }
    
	    // Update is called once per frame
	    void Update ()
	    {
	    
	    }
        void Awake()
        {
            iconPanel = gameObject.GetComponentInParent<iconPanelHandler>();
            // The subscription stays while the object is inactive, so a hidden icon can reactivate
            // itself. OnDestroy removes an equal delegate.
            Game.player.OnIconOpened += new PlayerManager.IconOpenedHandler(OnIconOpened);
        }

        void OnDestroy()
        {
            Game.player.OnIconOpened -= new PlayerManager.IconOpenedHandler(OnIconOpened);
        }

        void OnIconOpened(PlayerManager.IconId ii)
        {
            if (ii == icon)
            {
                gameObject.SetActive(true);
                if (iconPanel != null)
                {
                    iconPanel.UpdateIcon();
                }
            }
        }

        public void UpdateState()
        {
            Debug.Log("update icon " + icon + "," + Game.player.IsIconOpened(icon));
            gameObject.SetActive(Game.player.IsIconOpened(icon));
        }
    }
}
