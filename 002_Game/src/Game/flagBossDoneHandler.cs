using UnityEngine;
using dorvaVik.Network;
using Beltefen;

namespace Game
{
    /// <summary>
    /// Boss result banner. It shows the value of result.rank as the damage dealt.
    /// </summary>
    public class flagBossDoneHandler : MonoBehaviour {

        public UILabel textDamage = null;

        // Use this for initialization
        void Start () {
        }

        // Update is called once per frame
        void Update () {
        }

        public void ShowResult(ArenaResult result)
        {
            textDamage.text = "本次伤害：" + result.rank;
        }
    }
}
