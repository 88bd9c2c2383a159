// A fighter's small head on the battle bar, dressed as its gladiator: gender ("m", "f" or a boss
// name such as "boss_002"), outline parts and equipment.
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class smallHead : MonoBehaviour
    {
        public string gender;
        public List<int> outline = new List<int>();
        public List<int> equipment = new List<int>();

        public void SetOutline(string gender, List<int> outline, List<int> equipment)
        {
            this.gender = gender;
            this.outline = outline != null ? new List<int>(outline) : new List<int>();
            this.equipment = equipment != null ? new List<int>(equipment) : new List<int>();
        }
    }
}
