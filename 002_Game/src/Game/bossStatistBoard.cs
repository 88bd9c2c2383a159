/*
 * A statisticBoardBase board for a boss opponent. It shows four part bars combining each part's HP
 * and armor HP, an overall current/max total, the name in quality colour, and up to five skill
 * slots with counts.
 */
using UnityEngine;

namespace Game
{
    public class bossStatistBoard : statisticBoardBase
    {
        public UILabel TotalValue;
        public UILabel Name;
        public UILabel partName;

        public UIProgressBar[] Hps = new UIProgressBar[4];

        public UITexture[] Slot = new UITexture[5];
        public UILabel[]   SlotLabel = new UILabel[5];

        static string[] part_name = { "身体", "头部", "手臂", "腿部" };
        /// <summary>
        /// Indices beyond the slot array are ignored. A null icon hides the slot and clears its
        /// label. Otherwise the texture is loaded from the Skill folder and the count is shown.
        /// </summary>
        public override void SetIcon(int idx, string icon, int count)
        {
            if (idx < Slot.Length)
            {
                if (icon == null)
                {
                    Slot[idx].gameObject.SetActive(false);
                    SlotLabel[idx].text = null;
                }
                else
                {
                    Slot[idx].gameObject.SetActive(true);
                    SlotLabel[idx].gameObject.SetActive(true);
                    Game.resource.AssignTexture("Skill/" + icon, Slot[idx]);
                    SlotLabel[idx].text = count.ToString();
                }
            }
        }

        public override void ShowValue(GladiatorData gd)
        {
            int hp = 0;
            int total = 0;
            for (int i = 0; i < 4; i++)
            {
                int b, armor, part_max, armor_max;
                b = gd.getPartHp((GladiatorData.BodyPart)i, out part_max);
                armor = gd.getPartArmorHp((GladiatorData.BodyPart)i, out armor_max);
                // Each bar is (hp + armor) / (max hp + max armor). Example: 30 + 10 over 80 + 20
                // gives 0.4.
                Hps[i].value = (float)(b + armor) / (float)(part_max + armor_max);
                // Parts are checked 0 to 3, so the label ends on the highest-indexed part with any
                // HP left. If every part is at 0, the label keeps its previous text.
                if (b + armor != 0)
                    partName.text = part_name[i];
                hp += b + armor;
                total += part_max + armor_max;
            }
            TotalValue.text = hp + "/" + total;
            Name.text = Game.creative.GetQualityColor(gd.quality) + gd.name + "[-]";
        }

        /// <summary>
        /// Refills only the bars. The labels and slots are left as they are.
        /// </summary>
        public override void Reset()
        {
            for (int i = 0; i < Hps.Length; i++)
            {
                Hps[i].value = 1;
            }
        }
        void OnEnable()
        {
            Game.DoUiHelper(true, gameObject);
        }

        void OnDisable()
        {
            Game.DoUiHelper(false, gameObject);
        }
    }
}
