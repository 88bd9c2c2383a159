/*
 * Shows every WARRIOR gladiator, sorted by the chosen OrderType, in a recycled pool of six
 * two-slot rows. Logical row r is held by rows[r % 6] and shows list entries 2r and 2r+1. Dragging
 * moves all rows. Each time the scroll passes a 64-unit row height, the row leaving one end jumps
 * 384 units to the other end and is refilled. LateUpdate carries leftover momentum after a drag
 * ends. Init must run before SetOrderType, and the chosen gladiator is reported to the handler
 * through OnGladiatorClicked.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Beltefen;

namespace Game 
{
    public class ArenaTeamManagerTable : MonoBehaviour
    {
        public enum OrderType
        {
            ORDER_TYPE_HP = 0,
            ORDER_TYPE_ATTACK = 1,
            ORDER_TYPE_STAR = 2,
            ORDER_TYPE_QUALITY = 3,
        }
        /// <summary>
        /// Setting this property does a full SetOrderType: the list is reloaded, the scroll is
        /// reset and the selection is cleared.
        /// </summary>
        public ArenaTeamManagerTable.OrderType orderType
        {
            get
            {
                return _orderType;
            }
            set
            {
                SetOrderType(value);
            }
        }

        private ArenaTeamManagerTable.OrderType _orderType;

        public ArenaTeamManagerListRow[] rows = new ArenaTeamManagerListRow[6];
        public GameObject dragPanel;
        /// <summary>
        /// Start positions of the six rows, captured in Init and restored by Reset.
        /// </summary>
        private UnityEngine.Vector3[] defPos = new UnityEngine.Vector3[6];
        /// <summary>
        /// Height of one row; the recycling step, with 6 × 64 = 384 as the pool's full height.
        /// </summary>
        private static float repositionOffset = 64f;
        /// <summary>
        /// Logical index of the first row in the pool; a logical row is drawn by rows[index % 6].
        /// </summary>
        private int startIndex = 0;
        /// <summary>
        /// Number of logical rows, that is, the gladiator count divided by two and rounded up.
        /// </summary>
        private int totalIndex = 0;
        /// <summary>
        /// Scroll distance into the current first row. ProcessMovement keeps it between 0 and 64.
        /// </summary>
        private float currentOffset = 0f;
        /// <summary>
        /// Scroll momentum left by dragging; LateUpdate applies it and damps it each frame.
        /// </summary>
        private Vector3 movement = Vector3.zero;
        /// <summary>
        /// True while a drag is in progress; it stops LateUpdate's coasting from competing with the
        /// finger.
        /// </summary>
        private bool draged = false;
        private List<GladiatorData> list = null;
        public GladiatorData currentSelect = null;
        private ArenaInListGladiator currentSelectBtn = null;

        private ArenaTeamManagerHandler _root;

        /// <summary>
        /// Sorts the list in place with the comparer matching _orderType; any other value leaves
        /// the order unchanged.
        /// </summary>
        void Sort(List<GladiatorData> list)
        {
            switch (_orderType)
            {
                case OrderType.ORDER_TYPE_HP:
                    list.Sort(SortByHp);
                    break;
                case OrderType.ORDER_TYPE_ATTACK:
                    list.Sort(SortByAttack);
                    break;
                case OrderType.ORDER_TYPE_STAR:
                    list.Sort(SortByStar);
                    break;
                case OrderType.ORDER_TYPE_QUALITY:
                    list.Sort(SortByQuality);
                    break;
            }
        }

        /// <summary>
        /// All four comparers order the largest key first by returning b minus a, then break ties
        /// with further stats and finally with ascending buy_index. Here the keys are HP plus armor
        /// HP, then defence, dodge and attack. For example, totals of 120 and 100 give 100 - 120 =
        /// -20, so the 120 gladiator comes first.
        /// </summary>
        public static int SortByHp(GladiatorData a, GladiatorData b)
        {
            GladiatorData ga = a as GladiatorData;
            GladiatorData gb = b as GladiatorData;
            int ah = ga.GetProp(GladiatusPropertyType.PART_HP_0) + ga.GetProp(GladiatusPropertyType.PART_ARMOR_HP_0);
            int bh = gb.GetProp(GladiatusPropertyType.PART_HP_0) + gb.GetProp(GladiatusPropertyType.PART_ARMOR_HP_0);
            if (ah != bh)
            {
                return bh - ah;
            }
            else
            {
                int ad = ga.GetProp(GladiatusPropertyType.DEFENCE);
                int bd = gb.GetProp(GladiatusPropertyType.DEFENCE);
                if (ad != bd)
                {
                    return bd - ad;
                }
                else
                {
                    int adodge = ga.GetProp(GladiatusPropertyType.DODGE);
                    int bdodge = gb.GetProp(GladiatusPropertyType.DODGE);
                    if (adodge != bdodge)
                    {
                        return bdodge - adodge;
                    }
                    else
                    {
                        int aa = ga.GetProp(GladiatusPropertyType.ATTACK);
                        int ba = gb.GetProp(GladiatusPropertyType.ATTACK);
                        if (aa != ba)
                        {
                            return ba - aa;
                        }
                        else
                        {
                            return (int)(ga.buy_index - gb.buy_index);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Largest attack first, then speed, hit and crit rate, then earlier buy_index.
        /// </summary>
        public static int SortByAttack(GladiatorData a, GladiatorData b)
        {
            GladiatorData ga = a as GladiatorData;
            GladiatorData gb = b as GladiatorData;

            int aa = ga.GetProp(GladiatusPropertyType.ATTACK);
            int ba = gb.GetProp(GladiatusPropertyType.ATTACK);
            if (aa != ba)
            {
                return ba - aa;
            }

            int aspd = ga.GetProp(GladiatusPropertyType.SPEED);
            int bspd = gb.GetProp(GladiatusPropertyType.SPEED);
            if (aspd != bspd)
            {
                return bspd - aspd;
            }

            int ahit = ga.GetProp(GladiatusPropertyType.HIT);
            int bhit = gb.GetProp(GladiatusPropertyType.HIT);
            if (ahit != bhit)
            {
                return bhit - ahit;
            }

            int acrit = ga.GetProp(GladiatusPropertyType.CRIT_RATE);
            int bcrit = gb.GetProp(GladiatusPropertyType.CRIT_RATE);
            if (acrit != bcrit)
            {
                return bcrit - acrit;
            }

            return (int)(ga.buy_index - gb.buy_index);
        }

        /// <summary>
        /// Despite its name, this orders by battleWinCount, largest first, then attack and HP plus
        /// armor HP. The uint difference is cast to int.
        /// </summary>
        public static int SortByStar(GladiatorData a, GladiatorData b)
        {
            GladiatorData ga = a as GladiatorData;
            GladiatorData gb = b as GladiatorData;
            uint ah = ga.battleWinCount;
            uint bh = gb.battleWinCount;
            if (ah != bh)
            {
                return (int)(bh - ah);
            }
            else
            {
                int aa = ga.GetProp(GladiatusPropertyType.ATTACK);
                int ba = gb.GetProp(GladiatusPropertyType.ATTACK);
                if (aa != ba)
                {
                    return ba - aa;
                }
                else
                {
                    int ah2 = ga.GetProp(GladiatusPropertyType.PART_HP_0) + ga.GetProp(GladiatusPropertyType.PART_ARMOR_HP_0);
                    int bh2 = gb.GetProp(GladiatusPropertyType.PART_HP_0) + gb.GetProp(GladiatusPropertyType.PART_ARMOR_HP_0);
                    if (ah2 != bh2)
                    {
                        return bh2 - ah2;
                    }
                    else
                    {

                        return (int)(ga.buy_index - gb.buy_index);
                    }
                }
            }
        }

        /// <summary>
        /// Highest quality first, then attack and HP plus armor HP, then buy_index.
        /// </summary>
        public static int SortByQuality(GladiatorData a, GladiatorData b)
        {
            GladiatorData ga = a as GladiatorData;
            GladiatorData gb = b as GladiatorData;
            int ah = (int)ga.quality;
            int bh = (int)gb.quality;
            if (ah != bh)
            {
                return bh - ah;
            }
            else
            {
                int aa = ga.GetProp(GladiatusPropertyType.ATTACK);
                int ba = gb.GetProp(GladiatusPropertyType.ATTACK);
                if (aa != ba)
                {
                    return ba - aa;
                }
                else
                {
                    int ah2 = ga.GetProp(GladiatusPropertyType.PART_HP_0) + ga.GetProp(GladiatusPropertyType.PART_ARMOR_HP_0);
                    int bh2 = gb.GetProp(GladiatusPropertyType.PART_HP_0) + gb.GetProp(GladiatusPropertyType.PART_ARMOR_HP_0);
                    if (ah2 != bh2)
                    {
                        return bh2 - ah2;
                    }
                    else
                    {

                        return (int)(ga.buy_index - gb.buy_index);
                    }

                }
            }
        }


        /// <summary>
        /// Captures the row start positions and binds every slot's click. Slot (row, col) is
        /// registered with the guide under GOI_HOME_ARENA_WARRIOR + row * 2 + col, so slots 0 to 11
        /// get consecutive ids. rows must hold at least defPos.Length (6) entries.
        /// </summary>
        public void Init(ArenaTeamManagerHandler root)
        {
            _root = root;
            for (int row = 0; row < defPos.Length; row++)
            {
                this.defPos[row] = rows[row].transform.localPosition;
                for (int col = 0; col < 2; col++)
                {
                    rows[row][col].Init(this);
                    UIEventListener.Get(rows[row][col].gameObject).onClick = OnInListGladiatorClicked;
                    //添加引导
                    if (Game.guide != null)
                    {
                        Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_ARENA_WARRIOR + row * 2 + col, rows[row][col].transform);
                    }
                }
            }
        }
        void Start()
        {
            // Drag, drop and press all come from the one drag panel behind the rows.
            UIEventListener marble = UIEventListener.Get(dragPanel);
            marble.onDrag = OnDraged;
            marble.onDrop = OnDroped;
            marble.onPress = OnPressed;
        }

        // Update is called once per frame
        void Update()
        {
            
        }

        void LateUpdate()
        {
            // No momentum, no work.
            if (movement == Vector3.zero) return;

            float delta = RealTime.deltaTime;
            // Has the user dragged the object?
            if (!draged)
            {
                // After release, the vertical momentum is applied as a scroll step each frame
                // until its magnitude falls to 0.5 or below, where it is zeroed to end the coast.
                if (movement.magnitude > 0.5f)
                {
                    ProcessMovement(new Vector2(0, movement.y));
                }
                else
                {
                    movement = Vector3.zero;
                }
            }
            // Damps the momentum toward zero with strength 8 over the frame time, so the coast
            // slows down.
            NGUIMath.SpringDampen(ref movement, 8f, delta);
        }

        /// <summary>
        /// Unregisters the same twelve guide ids that Init registered.
        /// </summary>
        void OnDestroy()
        {
            if (Game.guide != null)
            {
                for (int row = 0; row < rows.Length; row++)
                {
                    for (int col = 0; col < 2; col++)
                    {
                        Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_ARENA_WARRIOR + row * 2 + col);
                    }
                }
            }
        }

        /// <summary>
        /// Reloads the gladiators from the player, sorts them and fills the pool from the top. For
        /// example, 7 gladiators give totalIndex (7 + 1) / 2 = 4, so rows 4 and 5 have both slots
        /// hidden and row 3 hides its second slot. The first entry is then selected and reported to
        /// the handler. On an empty list nothing is reported and currentSelect stays null.
        /// </summary>
        public void SetOrderType(OrderType type)
        {
            Reset();
            _orderType = type;
            list = Game.player.getGladiators(Gladiatus.Type.WARRIOR);
            Sort(list);
            int len = list.Count;
            totalIndex = (len + 1) / 2;
            for (int row = 0; row < rows.Length; row++)
            {
                UpdateRow(row, rows[row]);
            }
            if (len > 0) OnInListGladiatorClicked(rows[0][0].gameObject);
        }

        /// <summary>
        /// Re-sorts the current list without reloading it and redraws the visible rows in place,
        /// keeping the scroll position and selection.
        /// </summary>
        public void Refresh()
        {
            Sort(list);
            for (int row = 0; row < rows.Length; row++)
            {
                int realrow = (startIndex + row) % 6;
                UpdateRow(startIndex + row, rows[realrow]);
            }
        }

        /// <summary>
        /// Fills row idx with list entries idx*2 and idx*2+1 and hides slots past the end. The
        /// highlight follows the selected gladiator rather than the slot: a recycled slot drops
        /// currentSelectBtn, and the slot that now shows currentSelect takes it.
        /// </summary>
        public void UpdateRow(int idx, ArenaTeamManagerListRow row)
        {
            int i = idx * 2;
            for (int idx2 = 0; idx2 < 2; idx2++)
            {
                if (row[idx2] == currentSelectBtn)
                {
                    currentSelectBtn = null;
                }
                if (i + idx2 < list.Count)
                {
                    GladiatorData gd = list[i + idx2];
                    row[idx2].gameObject.SetActive(true);
                    row[idx2].SetData(gd);
                    row[idx2].selected = (gd == currentSelect);
                    if (row[idx2].selected)
                    {
                        currentSelectBtn = row[idx2];
                    }
                }
                else
                {
                    row[idx2].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Puts the scroll back at the top and clears the selection and momentum before a reload.
        /// </summary>
        void Reset()
        {
            this.draged = false;
            this.startIndex = 0;
            this.totalIndex = 0;
            this.currentOffset = 0;
            this.currentSelect = null;
            this.movement = Vector3.zero;
            for (int i = 0; i < this.rows.Length; i++)
            {
                this.rows[i].transform.localPosition = this.defPos[i];
            }
        }

        public void OnDraged(GameObject p, UnityEngine.Vector2 delta)
        {
            OnDrag(delta);
        }

        public void OnDroped(GameObject p, GameObject dropObj)
        {
            OnDrop(dropObj);
        }

        /// <summary>
        /// Touching the panel stops any coasting; releasing ends the drag, so LateUpdate can coast
        /// with the momentum gathered.
        /// </summary>
        public void OnPressed(GameObject p, bool pressed)
        {
            if (!pressed)
            {
                this.draged = false;
            }
            else
            {
                this.movement = Vector3.zero;
            }
        }

        void OnDrop(GameObject obj)
        {
            this.draged = false;
        }

        void OnDrag(UnityEngine.Vector2 delta)
        {
            this.draged = true;
            ProcessMovement(delta);
        }

        /// <summary>
        /// Scrolls by delta.y, but only when there are more than 5 logical rows.
        /// </summary>
        void ProcessMovement(UnityEngine.Vector2 delta)
        {
            Vector3 move = new Vector3(0, totalIndex > 5 ? delta.y : 0, 0.0f);
            this.currentOffset += move.y;

            // Scrolling back past a row boundary: the pool row holding logical row startIndex + 6
            // moves up 384 units and is refilled with row startIndex. At the top (startIndex 0)
            // the step is cut short so that the offset ends at exactly 0.
            while (this.currentOffset < 0)
            {
                this.startIndex--;
                if (this.startIndex < 0)
                {
                    this.startIndex++;
                    move.y -= currentOffset;
                    this.currentOffset = 0f;
                    break;
                }
                else
                {
                    this.currentOffset += repositionOffset;
                    ArenaTeamManagerListRow lastRow = this.rows[this.startIndex % 6];
                    lastRow.transform.localPosition += new Vector3(0f, repositionOffset * 6, 0f);
                    this.UpdateRow(this.startIndex, lastRow);
                }
            }
            // Scrolling forward past 64: the old first row moves down 384 units and shows row
            // startIndex + 5. With totalIndex 10, startIndex 0, offset 50 and a +30 drag, the
            // offset reaches 80, startIndex becomes 1, the offset drops to 16, and rows[0] now
            // shows logical row 6. The step is cut short once startIndex + 5 would reach
            // totalIndex.
            while (this.currentOffset > repositionOffset)
            {
                this.startIndex++;
                if (this.startIndex + 5 >= this.totalIndex)
                {
                    this.startIndex--;
                    move.y -= currentOffset - repositionOffset;
                    this.currentOffset = repositionOffset;
                    break;
                }
                else
                {
                    this.currentOffset -= repositionOffset;
                    ArenaTeamManagerListRow firstRow = this.rows[(this.startIndex - 1) % 6];
                    firstRow.transform.localPosition -= new Vector3(0, repositionOffset * 6, 0.0f);
                    this.UpdateRow(this.startIndex + 5, firstRow);
                }
            }
            // The step, after any trimming, is applied to every row.
            for (int i = 0; i < this.rows.Length; i++)
            {
                this.rows[i].transform.localPosition += move;
            }
            // A drag carries part of its step into the momentum for LateUpdate; coasting adds none.
            if (this.draged)
                movement = Vector3.Lerp(movement, movement + move * 0.35f, 0.67f);
        }

        /// <summary>
        /// Moves the list highlight to the clicked slot and passes its gladiator to the handler as
        /// the new target.
        /// </summary>
        void OnInListGladiatorClicked(GameObject btn)
        {
            ArenaInListGladiator newSelect = btn.GetComponent<ArenaInListGladiator>();
            if (currentSelectBtn != null) { currentSelectBtn.selected = false; }
            currentSelectBtn = newSelect;
            currentSelectBtn.selected = true;
            currentSelect = currentSelectBtn._gd;
            _root.OnGladiatorClicked(currentSelect);
        }
    }
}
