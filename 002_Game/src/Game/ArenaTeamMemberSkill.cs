using UnityEngine;

namespace Game 
{
    /// <summary>
    /// Icon and level label for one skill on a team slot card.
    /// </summary>
    public class ArenaTeamMemberSkill : MonoBehaviour
    {

        public UITextureDynamic spriteSkill;
        public UILabel textLevel;
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
