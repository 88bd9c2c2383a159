/*
 * Runs the blacksmith screen: it pages through the player's ironworker gladiators (or through a
 * single worker handed to the public Show(GladiatorData)) and shows the current one's character,
 * stats and crafting state. Show(int) binds the panels to one worker and subscribes to that
 * worker's state and making events. ShowPanel switches between four screen layouts whose enum
 * values index the panels array. Clicking a craft group opens that group's item list, and picking
 * an item opens its detail beside the list. A state change on the worker only sets a flag, and the
 * next Update redraws the screen.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game
{
    public class blacksmithShopHandler : MonoBehaviour
    {
        private static blacksmithShopHandler _instance;
        /// <summary>
        /// Each value is also an index into panels (0 making detail, 1 creative group, 2 creative
        /// list, 3 creative detail), so the enum order and the array built in OnEnable must stay in
        /// step.
        /// </summary>
        private enum PanelState
        {
            PS_C_CP_MD,
            PS_C_CP_CG,
            PS_C_CP_CL,
            PS_CP_CL_CD,
        };

        public gladiatorShowPanel panelCharacter;
        public gladiatorPropertyPanel panelCharacterProperty;

        public GameObject panelCreativeGroup;
        public creativeItemList panelCreativeList;
        public creativeItemDeatil panelCreativeDetail;

        public makingDetail panelMakingDetail;
        public makingList panelMakingList;

        public GameObject btnPageLeft;
        public GameObject btnPageRight;
        public GameObject btnCreativeListToGroup;
        public GameObject btnCreativeItemToGroup;

        public GameObject btnMakingDetailToList;
        public GameObject btnMakingListToDetail;

        /// <summary>
        /// Turned on only when there is more than one worker to page through; ShowPanel turns it
        /// off while the list and detail view is open.
        /// </summary>
        private bool enableSlide = false;

        /// <summary>
        /// ShowPanel does nothing when asked for the state it already holds, so this must describe
        /// the panel that is actually active when the handler starts.
        /// </summary>
        PanelState mState = PanelState.PS_C_CP_CG;
        Vector2 offset = Vector2.zero;
        /// <summary>
        /// The creative list is shifted 450 units left when the detail opens beside it, and shifted
        /// back when the detail closes.
        /// </summary>
        Vector3 panel_offset = new Vector3(-450f, 0f, 0f);

        private UIPlaySound soundPlayer;

        /// <summary>
        /// Created on first access through resource.AddPanel, and created again after OnDisable
        /// destroys the object and clears the field.
        /// </summary>
        public static blacksmithShopHandler instance
        {
            get
            {
                if ( _instance == null )
                {
                    _instance = Game.resource.AddPanel<blacksmithShopHandler>(uiName);
                }

                return _instance;
            }
        }

        private static string uiName = "BlacksmithShop";
        /// <summary>
        /// While true, closing the screen destroys it and unloads unused assets, so no panel state
        /// is kept from one opening to the next.
        /// </summary>
        private static bool destroyOnDisable = true;

        void Start()
        {
            soundPlayer = GetComponent<UIPlaySound>();
        }

        /// <summary>
        /// Drag deltas add up in offset until the drag is released; OnDragOut then decides whether
        /// to turn the page.
        /// </summary>
        void OnDrag(Vector2 off)
        {
            if ( !enableSlide )
            {
                return;
            }

            offset += off;
        }

        void OnDragOut(GameObject obj)
        {
            if ( !enableSlide )
            {
                return;
            }

            // The swipe must pass one twelfth of the screen width, computed with integer division.
            // For example, a 1200-pixel-wide screen needs more than 100 pixels. A swipe to the
            // right moves to the next worker and a swipe to the left moves to the previous one.
            if ( offset.x > Screen.width / 12 )
            {
                OnPageRigthClicked(null);
            }

            if ( offset.x < -Screen.width / 12 )
            {
                OnPageLeftClicked(null);
            }

            offset = Vector2.zero;
        }

        // Update is called once per frame
        void Update()
        {
            // OnStateChanged only raises updateShow, so the redraw for a changed worker runs here
            // on the next frame.
            if ( updateShow )
            {
                Show(mCurrentShow);
                updateShow = false;
            }
        }

        GladiatorData mManualWorker = null;

        /// <summary>
        /// Stores the worker that OnEnable uses in place of the full ironworker list. OnEnable runs
        /// only when activation actually enables the object.
        /// </summary>
        public void Show(GladiatorData gd)
        {
            mManualWorker = gd;
            gameObject.SetActive(true);
        }

        void OnEnable()
        {
            Game.DoUiHelper(true, gameObject);

            // Runs on the first enable only. It builds the panels array in enum order and hooks up
            // the button listeners once.
            if ( !mInitialize )
            {
                mInitialize = true;
                panels = new GameObject[] { panelMakingDetail.gameObject, panelCreativeGroup.gameObject, panelCreativeList.gameObject, panelCreativeDetail.gameObject };

                for ( int i = 0; i < btnCreativeGroup.Length; i++ )
                {
                    UIEventListener.Get(btnCreativeGroup[i].gameObject).onClick = OnCreativeGroupClicked;
                    // Clears the proficiency shown on each group button; Show(int) fills in the
                    // real values.
                    btnCreativeGroup[i].prof = 0;
                }

                UIEventListener.Get(btnPageLeft).onClick = OnPageLeftClicked;
                UIEventListener.Get(btnPageRight).onClick = OnPageRigthClicked;

                UIEventListener.Get(btnCreativeListToGroup).onClick = OnCreativeListToGroupClicked;
                UIEventListener.Get(btnCreativeItemToGroup).onClick = OnCreativeListToGroupClicked;

                UIEventListener.Get(btnMakingDetailToList).onClick = OnMakingDetailToList;
                UIEventListener.Get(btnMakingListToDetail).onClick = OnMakingListToDetail;
            }

            // Uses a one-worker list when a worker was passed in, and clears it so that later
            // openings list every ironworker again.
            mIronWorkers = null;
            if (mManualWorker == null)
            {
                mIronWorkers = Game.player.getGladiators(Beltefen.Gladiatus.Type.IRONWORKER);
            }
            else
            {
                mIronWorkers = new List<GladiatorData>();
                mIronWorkers.Add(mManualWorker);
                mManualWorker = null;
            }

            // With one worker or none, swiping and the page buttons are disabled.
            enableSlide = mIronWorkers.Count > 1;

            btnPageLeft.gameObject.SetActive(mIronWorkers.Count > 1);
            btnPageRight.gameObject.SetActive(mIronWorkers.Count > 1);

            if ( mIronWorkers.Count > 0 )
            {
                mCurrentShow = 0;
                Show(mCurrentShow);
            }
            else
            {
                // With no workers the screen falls back to the group layout with empty character
                // panels.
                ShowPanel(PanelState.PS_C_CP_CG);

                panelCharacter.SetData(null);
                panelCharacterProperty.SetData(null);
            }

            if ( Game.guide != null )
            {
                // The guide points at group buttons 0 and 5, so btnCreativeGroup needs at least
                // six entries.
                Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_BLACKSMITH_BODY, btnCreativeGroup[0].transform);
                Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_BLACKSMITH_WEAPON_HEAVY, btnCreativeGroup[5].transform);
                Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_OPEN, "blacksmith");
            }

            // With no ironworker the player is told so. Confirming runs OnBlacksmithEmptyNotify,
            // which closes this screen and opens the gladiator screen.
            if ( mIronWorkers.Count == 0 )
            {
                Game.MsgBox("打造", "没有铁匠，请在奴隶转职界面将奴隶转职为铁匠", Game.MessageType.INFO, OnBlacksmithEmptyNotify, "确定");
            }

			Umeng.Analytics.PageBegin(uiName);
        }

        void OnBlacksmithEmptyNotify(MessageBox.ButtonType type)
        {
            gameObject.SetActive(false);
            gladiatorsHandler.instance.gameObject.SetActive(true);
        }

        void OnDisable()
        {
            Game.DoUiHelper(false, gameObject);

            // Unsubscribes from the worker being shown so its events no longer reach this handler
            // after it closes.
            if ( _gd != null )
            {
                _gd.onStateChanged -= OnStateChanged;
                _gd.onMakingChanged -= OnMakingChanged;
            }

            panelCharacter.SetData(null);
            panelCharacterProperty.SetData(null);

            if ( Game.guide != null )
            {
                Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_BLACKSMITH_WEAPON_HEAVY);
                Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_BLACKSMITH_BODY);
                Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_CLOSE, "blacksmith");
            }

            // Clearing _instance before the destroy makes the next access to instance create a new
            // panel.
            if ( destroyOnDisable )
            {
                _instance = null;
                DestroyObject(gameObject);
                Resources.UnloadUnusedAssets();
            }

			Umeng.Analytics.PageEnd(uiName);
        }

        void OnCreativeGroupClicked(GameObject btn)
        {
            creativeGroupButton cgb = btn.GetComponent<creativeGroupButton>();
            // A new group starts with no item selected, so the previous group's selection is not
            // deselected later.
            currentSelectedItem = null;

            if ( mIronWorkers.Count > 0 )
            {
                panelCreativeList.Show(cgb.type, mIronWorkers[mCurrentShow], this);
                ShowPanel(PanelState.PS_C_CP_CL);
            }
        }

        void OnCreativeListToGroupClicked(GameObject btn)
        {
            ShowPanel(PanelState.PS_C_CP_CG);
        }

        void OnMakingDetailToList(GameObject btn)
        {
            panelMakingList.gameObject.SetActive(true);
        }

        void OnMakingListToDetail(GameObject btn)
        {
            panelMakingList.gameObject.SetActive(false);
        }

        void OnPageLeftClicked(GameObject btn)
        {
            Debug.Log("left");

            if ( mIronWorkers.Count > 0 )
            {
                // Paging wraps around. With three workers, going left from 0 gives -1, plus 3
                // gives 2.
                mCurrentShow--;
                if ( mCurrentShow < 0 )
                {
                    mCurrentShow += mIronWorkers.Count;
                }

                if ( soundPlayer != null ) soundPlayer.Play();
                Show(mCurrentShow);
            }
        }

        void OnPageRigthClicked(GameObject btn)
        {
            Debug.Log("right");
            if ( mIronWorkers.Count > 0 )
            {
                // With three workers, going right from 2 gives 3, which wraps to 0.
                mCurrentShow++;
                if ( mCurrentShow >= mIronWorkers.Count )
                {
                    mCurrentShow = 0;
                }

                if ( soundPlayer != null ) soundPlayer.Play();
                Show(mCurrentShow);
            }
        }

        void OnMakingChanged(uint type, uint newValue)
        {
            // type is used directly as a button index, so it must be below the number of group
            // buttons.
            btnCreativeGroup[type].prof = newValue;
        }

        public GameObject[] panels;
        public List<GladiatorData> mIronWorkers;
        int mCurrentShow;
        bool mInitialize = false;

        /// <summary>
        /// Rebinds every panel to mIronWorkers[idx]. A worker that is crafting gets the
        /// making-detail layout and the others get the group layout. Events from the previous
        /// worker are dropped before the new worker's events are subscribed, so only one worker
        /// drives the UI at a time.
        /// </summary>
        void Show(int idx)
        {
            if ( _gd != null )
            {
                _gd.onStateChanged -= OnStateChanged;
                _gd.onMakingChanged -= OnMakingChanged;
            }

            Debug.Log("show gladiator at " + idx);
            GladiatorData gd = mIronWorkers[idx];
            panelCharacter.SetData(gd);
            panelCharacter.ShowIronwork(gd.state == Beltefen.Gladiatus.State.MAKING);
            panelCharacterProperty.SetData(gd);
            if ( gd.state == Beltefen.Gladiatus.State.MAKING )
            {
                ShowPanel(PanelState.PS_C_CP_MD);
                panelMakingDetail.SetData(gd);
            }
            else
            {
                ShowPanel(PanelState.PS_C_CP_CG);
            }

            // Copies the worker's eight making values onto the eight group buttons; gd.making must
            // hold at least eight entries.
            for ( int i = 0; i < 8; ++i )
                btnCreativeGroup[i].prof = gd.making[i];

            _gd = gd;
            _gd.onStateChanged += OnStateChanged;
            _gd.onMakingChanged += OnMakingChanged;
        }

        public void ShowGladiator(GladiatorData gd)
        {
            // Redraws the shown worker in place, then searches the list to make that worker
            // current and draw it.
            if ( _gd == gd )
            {
                Show(mCurrentShow);
            }

            // find the index in the data list
            for ( int i = 0; i < mIronWorkers.Count; i++ )
            {
                if ( mIronWorkers[i] == gd )
                {
                    mCurrentShow = i;
                    Show(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Switches layouts by hiding the old state's panel and showing the new one. The detail
        /// state is the exception: the list stays visible beside the detail, shifted left, while
        /// the character panels and paging are hidden.
        /// </summary>
        void ShowPanel(PanelState state)
        {
            if ( mState == state )
                return;

            Debug.LogWarning("old state " + mState + " " + (int)mState);

            // Going from the list to the detail keeps the list panel active, so the old panel is
            // hidden only for other target states.
            if ( state != PanelState.PS_CP_CL_CD )
                panels[(int)mState].gameObject.SetActive(false);

            // Leaving the detail view undoes what entering it did: the list moves back and is
            // hidden, and the character panels, back button and paging return.
            if ( mState == PanelState.PS_CP_CL_CD )
            {
                panelCreativeList.transform.localPosition -= panel_offset;

                panelCharacter.gameObject.SetActive(true);
                panelCharacterProperty.gameObject.SetActive(true);
                panelCreativeList.gameObject.SetActive(false);
                btnCreativeListToGroup.SetActive(true);

                if ( mIronWorkers.Count > 1 )
                {
                    btnPageLeft.gameObject.SetActive(true);
                    btnPageRight.gameObject.SetActive(true);
                    enableSlide = true;
                }
            }

            // ReUpdate is called after the list is shifted and shown.
            if ( state == PanelState.PS_CP_CL_CD )
            {
                panelCreativeList.transform.localPosition += panel_offset;

                panelCharacter.gameObject.SetActive(false);
                panelCharacterProperty.gameObject.SetActive(false);
                panelCreativeList.gameObject.SetActive(true);
                panelCreativeList.ReUpdate();

                if ( mIronWorkers.Count > 1 )
                {
                    btnPageLeft.gameObject.SetActive(false);
                    btnPageRight.gameObject.SetActive(false);
                    enableSlide = false;
                }
            }

            // Showing the new panel last means the detail panel's state is set only after the
            // detail data was filled in by OnCreativeItemSelected.
            panels[(int)state].gameObject.SetActive(true);
            mState = state;
        }

        public void OnCreativeItemSelected(creativeItemHandler item)
        {
            // Only one item stays highlighted at a time. The back-to-group button is hidden while
            // the detail is open and comes back when ShowPanel leaves the detail view.
            if ( currentSelectedItem != null )
            {
                currentSelectedItem.selected = false;
            }

            item.selected = true;
            currentSelectedItem = item;

            btnCreativeListToGroup.SetActive(false);

            ShowDetail(item.item, item.prof);
            ShowPanel(PanelState.PS_CP_CL_CD);
        }

        void ShowDetail(CreativeItem item, uint prof)
        {
            panelCreativeDetail.SetData(item, prof, this);
        }

        /// <summary>
        /// The request is made for whichever worker is currently shown.
        /// </summary>
        public void OnMakingRequest(uint id)
        {
            Game.player.Making(mIronWorkers[mCurrentShow].guid, id);
        }

        void OnStateChanged(GladiatorData gd, Beltefen.Gladiatus.State newState, Beltefen.Gladiatus.State oldState)
        {
            updateShow = true;
        }

        bool updateShow = false;

        private GladiatorData _gd;
        private creativeItemHandler currentSelectedItem;

        /// <summary>
        /// One button per craft group. A button's position is the group index that Show(int) and
        /// OnMakingChanged use.
        /// </summary>
        public creativeGroupButton[] btnCreativeGroup = new creativeGroupButton[8];
    }
}
