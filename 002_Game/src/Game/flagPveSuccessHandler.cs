/*
 * Shows a PVE result score and compares it with the level's silver and gold thresholds, choosing
 * the medal icon and a reached or not-reached label.
 */
using UnityEngine;
using dorvaVik.Network;
using Beltefen;

namespace Game
{
    public class flagPveSuccessHandler : MonoBehaviour {

        public UILabel textRank = null;
        public UITexture texSpqr = null;
        public UILabel textRankLevel = null;
        public UILabel textRankResult = null;

        // Use this for initialization
        void Start () {

        }

        // Update is called once per frame
        void Update () {

        }

        public void ShowResult(ArenaResult result)
        {
            textRank.text = "得分 " + result.rank;
            // Location and level numbers in the result start at 1, the tables at 0.
            map_location loc = Game.arena.GetMapLocation(result.pve_location-1);
            map_level level = loc.levels[result.pve_level-1];
            textRankLevel.text = "金冠条件：得分" + level.gold_rank;
            // For silver 100 and gold 200, a score of 150 shows the silver icon but still not
            // reached, since only the gold condition counts.
            if (result.rank < level.silver_rank)
            {
                texSpqr.mainTexture = null;
                textRankResult.text = "[ff0000]未达成[-]";
            }
            else if (result.rank < level.gold_rank)
            {
                Game.resource.AssignTexture("Icon/ArenaSilvel", texSpqr);
                textRankResult.text = "[ff0000]未达成[-]";
            }
            else
            {
                Game.resource.AssignTexture("Icon/ArenaGold", texSpqr);
                textRankResult.text = "[00ff00]已达成[-]";
            }
        }
    }
}
