/*
 * Fills the level-up dialog with the old and new caps for warriors and ironworkers, plus a mine
 * unlocked at exactly the new level if one is found. On the home screen it also tells the guide
 * system when the dialog opens or closes.
 */
using UnityEngine;
using Beltefen;

namespace Game
{
    public class levelUpInfoPanel : MonoBehaviour
{
	    public UILabel textLevelUp;
	    public UILabel textLevelInfo;
	    public GameObject btnOk;
        // Use this for initialization
	    void Start ()
	    {
	    
	    }
    
	    // Update is called once per frame
	    void Update ()
	    {
	    
	    }
		public void ShowLevelup(uint ol, uint nl)
		{
			textLevelUp.text = "恭喜您升到" + nl + "级！";
			textLevelInfo.text = "[f8df6d]";
			// {0,3} right-aligns each cap in three characters so the two rows line up.
			textLevelInfo.text += string.Format("角斗士上限： {0,3}->[00ff00]{1,3}[-]\n",
			                                    Game.player.GetMaxGladiator(Gladiatus.Type.WARRIOR, ol),
			                                    Game.player.GetMaxGladiator(Gladiatus.Type.WARRIOR, nl));
			textLevelInfo.text += string.Format("铁匠上限：   {0,3}->[00ff00]{1,3}[-]\n",
			                                    Game.player.GetMaxGladiator(Gladiatus.Type.IRONWORKER, ol),
			                                    Game.player.GetMaxGladiator(Gladiatus.Type.IRONWORKER, nl));

			// The scan stops at the first mine that needs more than nl or exactly nl, so at most
			// one unlock is listed.
			for(int i = 0; i < Game.mineral.Count; i ++)
			{
				MineralData m = Game.mineral.GetMineralData(i);
				if(m.needLevel > nl)
				{
					break;
				}
				if(m.needLevel == nl)
				{
					textLevelInfo.text += string.Format("解锁矿洞：   [00ff00]" + m.name + "[-]");
					break;
				}
			}

			// Closes the colour tag opened above.
			textLevelInfo.text += "[-]";
        }

        void OnEnable()
        {
            // Guide hooks run only in the home procedure. OnDisable checks the same condition, so
            // registration and removal stay paired.
            if (Game.guide != null && Game.procedure.CurrentProcedure == "home")
            {
                Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_LEVELUP_CLOSE, btnOk.transform);
                Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_OPEN, "levelup");
            }
        }

        void OnDisable()
        {
            if (Game.guide != null && Game.procedure.CurrentProcedure == "home")
            {
                Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_LEVELUP_CLOSE);
                Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_CLOSE, "levelup");
            }
        }
    }
}
