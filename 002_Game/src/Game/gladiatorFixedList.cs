/*
 * Shows a player's gladiators for one group in a scrolling list that reuses a fixed pool of eight
 * row items. SetGroup resets the scroll state, fetches the group's gladiators and fills each row
 * through UpdateItem. Drag events from the panel or from the rows go to ProcessMovement, which
 * moves all rows and sends a row that scrolls past one end to the other end, refilling it for its
 * new index. LateUpdate plays back the momentum built up during a drag. Selections are kept by
 * guid so reused rows get their state back, and clicks are passed on to the owning
 * gladiatorListHandler.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Vector3 = UnityEngine.Vector3;
using Vector2 = UnityEngine.Vector2;

namespace Game
{
    public class gladiatorFixedList : MonoBehaviour
    {
        public UILabel textGroupNumber;
        public GameObject dragPanel;

        /// <summary>
        /// Height of one row in local units: scrolling this far moves startIndex by one, and a
        /// reused row jumps eight times this distance.
        /// </summary>
        private static float repositionOffset = 36.0f;

        /// <summary>
        /// Resting local positions of the rows, captured in Init and restored by Reset; Init loops
        /// over this length, so items needs at least eight entries.
        /// </summary>
        private Vector3[] defPos = new Vector3[8];
        public gladiatorListItem[] items = new gladiatorListItem[8];

        /// <summary>
        /// Data index shown by the top row; index n is always drawn by items[n % 8].
        /// </summary>
        private int startIndex = 0;
        /// <summary>
        /// Number of logical rows: the gladiator count for group 0, otherwise the type's slot limit
        /// plus one locked row.
        /// </summary>
        private int totalIndex = 0;
        private bool showUnlockLevel = true;

        /// <summary>
        /// Scroll distance into the top row, kept between 0 and repositionOffset by
        /// ProcessMovement.
        /// </summary>
        private float currentOffset = 0.0f;
        /// <summary>
        /// True while a drag is in progress; momentum is only built while true and only played back
        /// while false.
        /// </summary>
        private bool draged = false;

        private List<GladiatorData> list;

        private gladiatorListHandler _root = null;
        /// <summary>
        /// Selected gladiators keyed by guid, so the selection survives rows being reused; cleared
        /// on every SetGroup through Reset.
        /// </summary>
        private Dictionary<UInt64, GladiatorData> selectedGds = new Dictionary<ulong, GladiatorData>();

        /// <summary>
        /// Scroll momentum; only its y part is used, and it is damped every LateUpdate.
        /// </summary>
        private Vector3 movement = Vector3.zero;
        /// <summary>
        /// Only changed by SetGroup for groups 1 to 3; group 0 keeps the previous value, which
        /// starts as SLAVE.
        /// </summary>
        Beltefen.Gladiatus.Type _type = Beltefen.Gladiatus.Type.SLAVE;

        /// <summary>
        /// Must run before SetGroup so that defPos holds the row positions and each row can reach
        /// this list.
        /// </summary>
        public void Init(gladiatorListHandler root)
        {
            this._root = root;
            for (int i = 0; i < this.defPos.Length; i++)
            {
                this.defPos[i] = this.items[i].transform.localPosition;
                this.items[i].Init(this);
            }
        }
        // Use this for initialization
        void Start()
        {
            // Rows pass on their own drag, drop and press events, so dragging a row or the
            // background scrolls the list the same way.
            UIEventListener.Get(dragPanel).onDrag = OnDraged;
            UIEventListener.Get(dragPanel).onDrop = OnDroped;
            UIEventListener.Get(dragPanel).onPress = OnPressed;
        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// After release the list keeps scrolling by movement.y each frame until the magnitude
        /// drops to 0.5 or less, then stops. Damping uses the NGUI real-time delta and also runs
        /// during a drag.
        /// </summary>
        void LateUpdate()
        {
            if (movement == Vector3.zero)
            {
                return;
            }
            float delta = RealTime.deltaTime;

            // momentum (if pushing on the list, don't bother)
            if (!draged)
            {
                if (movement.magnitude > 0.5f)
                {
                    this.ProcessMovement(new Vector2(0.0f, this.movement.y));
                }
                else
                {
                    movement = Vector3.zero;
                }
            }

            NGUIMath.SpringDampen(ref movement, 8f, delta);
        }

        void OnEnable()
        {
            if (Game.guide != null)
            {
                // Gives each row its own guide target so the tutorial can point at a given row.
                for (int i = 0; i < this.items.Length; i++)
                {
                    // Guide indices are assumed contiguous from GOI_HOME_GLADIATOR_LIST, one per
                    // row item.
                    Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_GLADIATOR_LIST + i, this.items[i].transform);
                }
            }
        }

        void OnDisable()
        {
            if (Game.guide != null)
            {
                for (int i = 0; i < this.items.Length; i++)
                {
                    Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_GLADIATOR_LIST + i);
                }
            }
        }

        public void SetGroup(int group)
        {
            // Reset runs first so row i sits at its default position and shows index i before the
            // rows are filled.
            Reset();
            list = GetGladiator(group);
            
            // Group 0 is the "all" view: it has no empty slots and no locked row.
            if (group==0)
            {
                totalIndex = list.Count;
                showUnlockLevel = false;
            }
            else
            {
                switch (group)
                {
                    case 1:
                        _type = Beltefen.Gladiatus.Type.WARRIOR;
                        break;
                    case 2:
                        _type = Beltefen.Gladiatus.Type.IRONWORKER;
                        break;
                    case 3:
                        _type = Beltefen.Gladiatus.Type.TRAINER;
                        break;
                    default:
                        break;
                }
                // Example: a limit of 5 warriors with 3 owned gives totalIndex 6. Rows 0-2 show
                // warriors, 3-4 show empty slots, 5 shows the unlock level, and 6-7 are blank.
                totalIndex = (int)Game.player.GetMaxGladiator(_type);
                showUnlockLevel = true;
                if (showUnlockLevel)
                    ++totalIndex;
            }
            for (int i = 0; i < items.Length; ++i)
            {
                UpdateItem(i, items[i]);
            }
            // Only type groups have a limit, so only they show count/limit.
            if (group!=(int)gladiatorGroupButton.Type.ALL)
            {
                textGroupNumber.text = GetGroupName(group) + " " + list.Count + "/" + Game.player.GetMaxGladiator(_type);
            }
            else
            {
                textGroupNumber.text = GetGroupName(group) + " " + list.Count;
            }
        }

        /// <summary>
        /// Picks one of four views for a logical index: a gladiator, an empty slot, the locked
        /// unlock row, or blank past totalIndex. Selection for a gladiator row is taken from
        /// selectedGds.
        /// </summary>
        public void UpdateItem(int idx, gladiatorListItem i)
        {
            GladiatorData gd = (idx < list.Count) ? list[idx] : null;
            if (gd != null)
            {
                i.SetData(gd, idx,this);
                if (selectedGds.ContainsKey(gd.guid))
                {
                    i.selected = true;
                }
                else
                {
                    i.selected = false;
                }
            }
            else
            {
                i.selected = false;
                if (idx < totalIndex)
                {
                    // The last logical row of a type group shows the next player level instead of
                    // an empty slot.
                    if (idx == totalIndex - 1 && showUnlockLevel)
                    {
                        // 显示为解锁角斗士
                        i.SetData(Game.player.level + 1);
                    }
                    else
                    {
                        i.SetEmptyData(_type, idx);
                    }
                }
                else
                {
                    i.SetNull();
                }
            }
        }

        void Reset()
        {
            this.draged = false;
            this.startIndex = 0;
            this.totalIndex = 0;
            this.currentOffset = 0.0f;
            this.selectedGds.Clear();
            this.movement = Vector3.zero;
            for (int i = 0; i < items.Length; ++i)
            {
                items[i].transform.localPosition = defPos[i];
            }
        }

        public void OnDraged(GameObject p, Vector2 delta)
        {
            OnDrag(delta);
        }
        public void OnDroped(GameObject p, GameObject dropObj)
        {
            OnDrop(dropObj);
        }
        /// <summary>
        /// Pressing stops any momentum; releasing ends the drag so LateUpdate can coast.
        /// </summary>
        public void OnPressed(GameObject p, bool pressed)
        {
            if (pressed)
            {
                movement = Vector3.zero;
            }
            else
            {
                draged = false;
            }
        }
        void OnDrop(GameObject obj)
        {
            draged = false;
        }

        void OnDrag(Vector2 delta)
        {
            draged = true;
            ProcessMovement(delta);
        }

        /// <summary>
        /// Lists of seven or fewer rows don't move, because the y delta is forced to 0. Positive y
        /// builds currentOffset. Each time it passes one row height, the old top row moves down
        /// eight rows and shows startIndex+7.
        /// </summary>
        void ProcessMovement(Vector2 delta)
        {
            Vector3 localPos = new Vector3(0.0f, totalIndex > 7 ? delta.y : 0.0f, 0.0f);
            currentOffset += localPos.y;

            // Scrolling back: the row that showed startIndex+8 moves up eight rows to show the new
            // startIndex. At index 0 the overshoot is taken out of localPos so the list stops at
            // its top.
            while (currentOffset < 0.0f)
            {
                startIndex--;
                if (startIndex < 0)
                {
                    startIndex++;
                    localPos.y -= currentOffset;
                    currentOffset = 0.0f;
                }
                else
                {
                    currentOffset += repositionOffset;

                    gladiatorListItem x = items[startIndex % 8];
                    x.transform.localPosition += new Vector3(0, repositionOffset * 8, 0);
                    UpdateItem(startIndex, x);
                }
            }
            while (currentOffset > repositionOffset)
            {
                startIndex++;
                // Stops once the window would pass the end. With totalIndex 10, startIndex stops
                // at 2 with currentOffset held at 36, and any extra motion is taken back out of
                // localPos.
                if (startIndex + 7 >= totalIndex)
                {
                    startIndex--;
                    localPos.y -= currentOffset - repositionOffset;
                    currentOffset = repositionOffset;
                }
                else
                {
                    currentOffset -= repositionOffset;

                    gladiatorListItem x = items[(startIndex - 1) % 8];
                    x.transform.localPosition -= new Vector3(0, repositionOffset * 8, 0);
                    UpdateItem(startIndex + 7, x);
                }
            }

            for (int i = 0; i < items.Length; ++i)
            {
                items[i].transform.localPosition += localPos;
            }

            // Adds a share of this frame's motion to the momentum that LateUpdate plays back after
            // release; coasting adds none.
            if (this.draged)
                movement = Vector3.Lerp(movement, movement + (Vector3)localPos * 0.35f, 0.67f);
        }

        /// <summary>
        /// Groups 1 to 3 map to their types, group 0 to all gladiators; any other group asks for
        /// MAINTENANCE. The player's list is used as returned.
        /// </summary>
        List<GladiatorData> GetGladiator(int group)
        {
            Beltefen.Gladiatus.Type type = Beltefen.Gladiatus.Type.MAINTENANCE;
            switch (group)
            {
                case 1:
                    type = Beltefen.Gladiatus.Type.WARRIOR;
                    break;
                case 2:
                    type = Beltefen.Gladiatus.Type.IRONWORKER;
                    break;
                case 3:
                    type = Beltefen.Gladiatus.Type.TRAINER;
                    break;
                default:
                    break;
            }
            List<GladiatorData> gladiators = null;
            if (group == 0)
            {
                gladiators = Game.player.getAllGladiators();
            }
            else
            {
                gladiators = Game.player.getGladiators(type);
            }

            return gladiators;
        }

        /// <summary>
        /// Group 0 has a fixed label; groups other than 1 to 3 fall back to the WARRIOR name.
        /// </summary>
        static string GetGroupName(int group)
        {
            if (group == 0)
                return "总人数";

            Beltefen.Gladiatus.Type type = Beltefen.Gladiatus.Type.WARRIOR;
            switch (group)
            {
                case 1:
                    type = Beltefen.Gladiatus.Type.WARRIOR;
                    break;
                case 2:
                    type = Beltefen.Gladiatus.Type.IRONWORKER;
                    break;
                case 3:
                    type = Beltefen.Gladiatus.Type.TRAINER;
                    break;
            }
            return gladiatorShowPanel.GetTypeName(type);
        }

        public void ShowStarNotice(GladiatorData gd, Vector3 pos)
        {
            _root.ShowStarNotice(gd, pos);
        }

        /// <summary>
        /// Rows without a gladiator are ignored. Here the guid is toggled in selectedGds; the
        /// handler then flips the row's visible state and its own list.
        /// </summary>
        public void OnGladiatorItemClicked(gladiatorListItem i)
        {
            if (i.data == null)
            {
                return;
            }
            if (selectedGds.ContainsKey(i.data.guid))
            {
                selectedGds.Remove(i.data.guid);
            }
            else
            {
                selectedGds.Add(i.data.guid, i.data);
            }
            this._root.OnGladiatorItemClicked(i);
        }
    }
}
