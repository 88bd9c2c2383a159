/*
 * Holds the two gladiator slots of one list row, reached as row[0] and row[1].
 */
using UnityEngine;

namespace Game 
{
    public class ArenaTeamManagerListRow : MonoBehaviour
    {
        public ArenaInListGladiator[] slots = new ArenaInListGladiator[2];
        public ArenaInListGladiator this[int i]
        {
            get {return slots[i]; }
        }

    }
}
