/*
 * Tags a group button with its group; ALL to TRAINER match the group numbers that
 * gladiatorFixedList.SetGroup handles.
 */
using UnityEngine;

namespace Game
{
    public class gladiatorGroupButton : MonoBehaviour
    {

        public enum Type
        {
            ALL = 0,
            WARRIOR = 1,
            IRONWORKER = 2,
            TRAINER = 3,
            WORKER = 4,
        }
        public Type type;
    }
}
