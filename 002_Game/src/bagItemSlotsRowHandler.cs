/*
 * One row of seven item slots, indexed with row[i].
 */
using UnityEngine;
using Game;

public class bagItemSlotsRowHandler : MonoBehaviour
{
    public itemSlotHandler[] slots = new itemSlotHandler[7];

    void Start()
    {

    }

    void Update()
    {

    }

    public itemSlotHandler this[int i]
    {
        get
        {
            return slots[i];
        }
    }
}
