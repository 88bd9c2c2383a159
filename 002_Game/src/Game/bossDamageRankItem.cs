/*
 * Fills one row of the boss damage ranking with rank, name, level, damage, a rank flag and a face
 * icon.
 */
using UnityEngine;

namespace Game
{
    public class bossDamageRankItem : MonoBehaviour {
        public UITextureDynamic texFlag;
        public UITextureDynamic texFace;
        public UILabel textRank;
        public UILabel textName;
        public UILabel textLevel;
        public UILabel textDamage;

        void Start () {
	
	    }

        void Update()
        {
		
	    }

        public void SetData(Beltefen.BossInfoReply.DamageRank rank, uint r)
        {
            textRank.text = r.ToString();
            textName.text = rank.name;
            textLevel.text = "Lv" + rank.level;
            textDamage.text = "伤害：" + rank.damage;
            // Rank 1 and rank 2 get their own flags. Every other rank uses the third flag.
            if (r == 1)
            {
                texFlag.texPath = "Icon/ArenaRankFirst";
            }
            else if (r == 2)
            {
                texFlag.texPath = "Icon/ArenaRankSecond";
            }
            else
            {
                texFlag.texPath = "Icon/ArenaRankThird";
            }
            // The base path is chosen by sex (0 selects the first), and the face number is
            // zero-padded to two digits. Example: sex 1, face 7 gives "HeadIcon/man07".
            texFace.texPath = string.Format((rank.sex == 0 ? "HeadIcon/waman" : "HeadIcon/man") + "{0:d2}", rank.face);
        }
    }
}
