/*
 * A button for a making type. Its write-only prof property shows the value against a fixed 999
 * maximum.
 */
using UnityEngine;

namespace Game
{
    public class creativeGroupButton : MonoBehaviour
    {
        public Beltefen.MakingType type;
        public UILabel textProf;

        void Start()
        {

        }

        void Update()
        {

        }

        public uint prof
        {
            set
            {
                // Zero is shown entirely in one colour. Any other value is green with the maximum
                // in the other colour, e.g. 12 gives "[00ff00]12[-]/[d8ac6b]999[-]".
                if (value == 0)
                    textProf.text = "[d8ac6b]" + value.ToString() + "/999[-]";
                else
                    textProf.text = "[00ff00]" + value.ToString() + "[-]/[d8ac6b]999[-]";
            }            
        }
    }
}
