using UnityEngine;
using dorvaVik.Network;
using Beltefen;

namespace Game
{
    /// <summary>
    /// PvP win banner. It shows pvp_rank rather than rank.
    /// </summary>
    public class flagPvpSuccessHandler : MonoBehaviour {
        public UILabel textPvpFlagRank = null;


        // Use this for initialization
        void Start () {

        }

        // Update is called once per frame
        void Update () {

        }

        public void ShowResult(ArenaResult result)
        {
            textPvpFlagRank.text = "排名 " + result.pvp_rank;
        }
    }
}
