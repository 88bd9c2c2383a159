/*
 * Sets up the home bottom bar. Start connects its fourteen buttons to handlers, and most of them
 * activate or show the singleton of the matching screen. Start also registers eight of the buttons
 * with the guide system, and OnDestroy unregisters the same eight. Update hides panelMask whenever
 * it is found active.
 */
using UnityEngine;

namespace Game
{
    public class bottomBarHandler : MonoBehaviour
    {
        public GameObject btnGladiatus;
        public GameObject btnEquip;
        public GameObject btnBag;
        public GameObject btnSkill;
        public GameObject btnSlave;
        public GameObject btnMining;
        public GameObject btnMaking;
        public GameObject btnTreat;
        public GameObject btnFriend;
        public GameObject btnArena;
        public GameObject btnRank;
        public GameObject btnShop;
        public GameObject btnTeam;
        public GameObject btnCode;
        public GameObject panelMask;

        // Use this for initialization
        void Start()
        {
            // Each button's click is routed through UIEventListener. Assigning onClick replaces
            // any handler set on that button before.
            UIEventListener.Get(btnGladiatus).onClick = OnGladiatusClicked;
            UIEventListener.Get(btnEquip).onClick = OnEquipClicked;
            UIEventListener.Get(btnBag).onClick = OnBagClicked;
            UIEventListener.Get(btnSkill).onClick = OnSkillClicked;
            UIEventListener.Get(btnSlave).onClick = OnSlaveClicked;
            UIEventListener.Get(btnMining).onClick = OnMiningClicked;
            UIEventListener.Get(btnMaking).onClick = OnMakingClicked;
            UIEventListener.Get(btnTreat).onClick = OnTreatClicked;
            UIEventListener.Get(btnFriend).onClick = OnFriendClicked;
            UIEventListener.Get(btnArena).onClick = OnArenaClicked;
            UIEventListener.Get(btnRank).onClick = OnRankClicked;
            UIEventListener.Get(btnShop).onClick = OnShopClicked;
            UIEventListener.Get(btnTeam).onClick = OnTeamClicked;
            UIEventListener.Get(btnCode).onClick = OnCodeClicked;

            // The guide is optional. When it is present, these buttons become targets it can point
            // at, keyed by GuideObjectIndex.
            if ( Game.guide != null )
            {
                Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_SLAVE_MARKET, btnSlave.transform);
                Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_GLADIATOR, btnGladiatus.transform);
                Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_BLACKSMITH, btnMaking.transform);
                Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_EQUIPMENT, btnEquip.transform);
                Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_ARENA, btnArena.transform);
                Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_TREAT, btnTreat.transform);
                Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_MINING, btnMining.transform);
                Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_FRIEND, btnFriend.transform);
            }
        }

        void OnDestroy()
        {
            // Unregisters the same eight keys that Start registered, so the guide keeps no
            // transforms of a destroyed bar.
            if ( Game.guide != null )
            {
                Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_SLAVE_MARKET);
                Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_GLADIATOR);
                Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_BLACKSMITH);
                Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_EQUIPMENT);
                Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_ARENA);
                Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_TREAT);
                Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_MINING);
                Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_FRIEND);
            }
        }

        // Update is called once per frame
        void Update()
        {
            // Whenever the mask is found active it is turned off on the next frame.
            if ( panelMask.activeSelf )
            {
                panelMask.SetActive(false);
            }
        }

        void OnGladiatusClicked(GameObject button)
        {
            Debug.Log("OnGladiatusClicked");
            gladiatorsHandler.instance.gameObject.SetActive(true);
        }

        void OnEquipClicked(GameObject button)
        {
            Debug.Log("OnEquipClicked");
            // The equipment and skill buttons open the same gladiator info screen. The first
            // argument is false here and true for the skill button.
            gladiatorInfoHandler.instance.Show(false, null, null);
        }

        void OnBagClicked(GameObject button)
        {
            Debug.Log("OnBagClicked");
            bagHandler.instance.gameObject.SetActive(true);
        }

        void OnSkillClicked(GameObject button)
        {
            Debug.Log("OnSkillClicked");
            gladiatorInfoHandler.instance.Show(true, null, null);
        }

        void OnSlaveClicked(GameObject button)
        {
            Debug.Log("OnSlaveClicked");
            slaveMarketUiHandler.instance.gameObject.SetActive(true);
        }

        void OnMiningClicked(GameObject button)
        {
            Debug.Log("OnMiningClicked");
            mineralPointHandler.instance.gameObject.SetActive(true);
        }

        void OnMakingClicked(GameObject button)
        {
            Debug.Log("OnMakingClicked");
            blacksmithShopHandler.instance.gameObject.SetActive(true);
        }

        void OnTreatClicked(GameObject button)
        {
            Debug.Log("OnTreatClicked");
            healingRoomHandler.instance.gameObject.SetActive(true);
        }

        void OnFriendClicked(GameObject button)
        {
            Debug.Log("OnFriendClicked");
            friendHander.instance.gameObject.SetActive(true);
        }

        void OnArenaClicked(GameObject button)
        {
            Debug.Log("enter arena");
            arenaHandler.instance.gameObject.SetActive(true);
        }

        void OnRankClicked(GameObject button)
        {
            // This button only logs and opens nothing.
            Debug.Log("OnRankClicked");
        }

        void OnShopClicked(GameObject button)
        {
            Debug.Log("shop clicked");
            shopHandler.instance.gameObject.SetActive(true);
        }

        void OnTeamClicked(GameObject button)
        {
            Debug.Log("team clicked");
            // Opens the team view through the arena handler instead of activating a screen object.
            arenaHandler.instance.ShowTeam();
        }

        void OnCodeClicked(GameObject button)
        {
            exchangeCodeHandler.instance.gameObject.SetActive(true);
        }
    }
}
