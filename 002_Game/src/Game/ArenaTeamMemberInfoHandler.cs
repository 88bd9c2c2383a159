/*
 * Shows one team member card in one of four looks, chosen in SetData: level-locked, unlocked but
 * empty, blank, or filled with the gladiator's head icon, coloured name, stars and up to five
 * skills. empty is true only for the unlocked-but-empty look.
 */
using UnityEngine;
using Beltefen;

namespace Game 
{
    public class ArenaTeamMemberInfoHandler : MonoBehaviour
    {
        public headIcon2 headIcon;
        public UILabel textName;
        public gladiatorStarPanel starPanel;

        public GameObject panelUnlock;
        public UITextureDynamic spriteLocked;
        public UILabel textLockedLevel;
        public UILabel textLockedLabel;

        public GladiatorData _gd;
        private bool _selected = false;

        /// <summary>
        /// Setting this swaps the name frame texture between the selected and normal frames.
        /// </summary>
        public bool selected
        {
            get { return _selected; }
            set { 
                _selected = value;
                spriteBackground.texPath = _selected ? "UI/ArenaNameFrameSelected" : "UI/ArenaNameFrame";
            }
        }
        public ArenaTeamMemberSkill[] skills = new ArenaTeamMemberSkill[5];
        public UITextureDynamic spriteBackground;

        private bool _empty = true;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public bool empty
        {
            get { return _empty; }
        }

        /// <summary>
        /// The level lock takes priority, so a gladiator in a slot the player has not reached is
        /// still shown as locked. For example, lockLevel 20 at player level 15 shows the lock icon
        /// and 20. lockLevel 0 with no gladiator gives the blank look, and empty stays false.
        /// </summary>
        public void SetData(GladiatorData gd, int lockLevel = 0)
        {
            _gd = gd;
            _empty = false;
            if ((lockLevel > Game.player.level) || gd == null)
            {
                panelUnlock.gameObject.SetActive(false);
                spriteLocked.gameObject.SetActive(true);
                if (lockLevel > Game.player.level)
                {
                    spriteLocked.texPath = "Icon/ArenaIconLock";
                    spriteLocked.width = 30;
                    spriteLocked.height = 39;
                    textLockedLevel.text = lockLevel.ToString();
                    textLockedLabel.text = "解锁等级 " + lockLevel;
                }
                else if(lockLevel > 0)
                {
                    spriteLocked.texPath = "Icon/IconAddItem";
                    spriteLocked.width = 48;
                    spriteLocked.height = 48;
                    textLockedLevel.text = null;
                    textLockedLabel.text = "空闲";
                    _empty = true;
                }
                else
                {
                    spriteLocked.texPath = "UI/BlackBackground";
                    textLockedLevel.text = null;
                    textLockedLabel.text = null;
                }
            }
            else
            {
                panelUnlock.gameObject.SetActive(true);
                spriteLocked.gameObject.SetActive(false);
                headIcon.SetData(gd);
                // The quality colour prefix is closed with NGUI's [-] tag, so only the name is
                // coloured.
                textName.text = Game.creative.GetQualityColor(gd.quality) + gd.name + "[-]";
                starPanel.SetStar(gd.star);

                int skillnum = gd.skills.Count;
                for (int i = 0; i < skillnum; i++)
                {
                    SkillData skill = gd.skills[i];
                    skills[i].gameObject.SetActive(true);
                    skills[i].spriteSkill.texPath = "Skill/" + skill.skill.icon;
                    // Skill levels are displayed one higher than they are stored, so stored 0
                    // appears as 1.
                    skills[i].textLevel.text = (skill.level + 1).ToString();
                }
                // Skill icons past the gladiator's skill count are hidden.
                for (int i = skillnum; i < 5; i++)
                {
                    skills[i].gameObject.SetActive(false);
                }
            }
        }

    }
}
