/*
 * Lists every ironworker that is currently making an item. OnEnable rebuilds the list and
 * subscribes to each such gladiator's state changes. A state change unsubscribes any gladiator
 * that stopped making and rebuilds the list without subscribing again. OnDisable removes the
 * remaining subscriptions.
 */
using UnityEngine;
using Beltefen;

namespace Game
{
    public class makingList : MonoBehaviour
    {
    public UIGrid listRoot;

    public UIScrollBar scrollList;
    
    public GameObject itemPrefab;

    	void OnEnable()
        {
            listRoot.onReposition = OnReposition;
            Refresh(true);
        }

        void OnDisable()
        {
            var rt = Game.player.getGladiators(Gladiatus.Type.IRONWORKER);
            for (int i = 0; i < rt.Count; i++)
            {
                if (rt[i].state == Gladiatus.State.MAKING)
                {
                    rt[i].onStateChanged -= OnStateChanged;
                }
            }
        }

        void OnReposition()
        {
            // Each layout pass scrolls the list back to its start.
            scrollList.value = 0;
        }

        void OnStateChanged(GladiatorData gd, Gladiatus.State newState, Gladiatus.State oldState)
        {
            if (gd.state != Gladiatus.State.MAKING)
            {
                gd.onStateChanged -= OnStateChanged;
            }
            Refresh(false);
        }

        void Refresh(bool addListener)
        {
            // Destroy takes effect at the end of the frame, so indexing the children while
            // deleting them skips none.
            for (int i = 0; i < listRoot.transform.childCount; ++i)
            {
                Destroy(listRoot.transform.GetChild(i).gameObject);
            }
				
            int count = 0;
            var rt = Game.player.getGladiators(Gladiatus.Type.IRONWORKER);

            for (int i = 0; i < rt.Count; i++)
            {
                if (rt[i].state == Gladiatus.State.MAKING)
                {
                    // Only OnEnable subscribes; rebuilds from OnStateChanged pass false, so no
                    // gladiator is subscribed twice.
                    if (addListener)
                    {
                        rt[i].onStateChanged += OnStateChanged;
                    }
                    makingDetailItem makingItem = NGUITools.AddChild(listRoot.gameObject, itemPrefab).GetComponent<makingDetailItem>();
                    makingItem.SetData(rt[i]);
                    count += 1;
                }
            }
            if (count == 0)
            {
                // An empty list hides the panel, which runs OnDisable and drops any remaining
                // subscriptions.
                gameObject.SetActive(false);
            }
            else
            {
                listRoot.repositionNow = true;
            }
        }
    }
}
