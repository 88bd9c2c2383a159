/*
 * A virtual scrolling grid of bag items, seven per row. Five row objects are recycled to show any
 * number of rows, with four visible at a time and 80 units per row. startIndex is the first
 * logical row and currentOffset the scroll within it, kept in [0, 80). Logical row i is drawn by
 * physical row i % 5. Drags move all rows. When the offset leaves its range, the row that went off
 * one edge is moved 400 units to the other edge and refilled. After release, leftover movement
 * keeps scrolling and decays. Bag updates refill rows in place and keep the selection on the same
 * item.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game {
public class bagSlotsHandler : MonoBehaviour
{
    public bagItemSlotsRowHandler[] listRows = new bagItemSlotsRowHandler[5];
    public UIScrollBar scroll;
    public UILabel textCount;
    public GameObject dragPanel;
    public delegate void ItemSlotClickedHandler(ItemBase item);

    private int startIndex = 0;
    /// <summary>
    /// Number of logical rows, ceil(items / 7).
    /// </summary>
    private int totalIndex = 10;
    private float currentOffset;
    private List<ItemBase> list;
    private ItemBase currentSelectItemBase;
    private itemSlotHandler currentSelectSlot;
    public ItemSlotClickedHandler onItemSlotClicked;
    private const float repositionOffset = 80f;
    private bool draged = false;
    private Vector3[] defaultPos = new Vector3[5];
    private BagManager.Type _type;
    private Vector3 movement = Vector3.zero;
    
    /// <summary>
    /// 加载默认每行位置
    /// </summary>
    public void LoadDefault()
    {
        for (int i = 0; i < this.defaultPos.Length; i++)
        {
            this.defaultPos[i] = this.listRows[i].transform.localPosition;
        }
    }

    void Start()
    {
        UIEventListener.Get(this.dragPanel).onDrag = this.OnDraged;
        UIEventListener.Get(this.dragPanel).onDrop = this.OnDroped;
        UIEventListener.Get(this.dragPanel).onPress = this.OnPressed;
    }

    void Update()
    {
        float delta = RealTime.deltaTime;
        float amount = this.scroll.alpha;
        // The bar fades in at 6 per second while dragging and out at 3 per second, so it is fully
        // shown in about 0.17 s and gone in about 0.33 s.
        amount += draged ? (delta * 6f) : -delta * 3f;
        amount = Mathf.Clamp01(amount);
        if (this.scroll.alpha != amount)
        {
            this.scroll.alpha = amount;
        }
    }

    void LateUpdate()
    {
        if (this.movement == Vector3.zero)
            return;

        float delta = RealTime.deltaTime;

        // Momentum is replayed only after release; it stops below 0.5 units.
        if (!this.draged)
        {
            if (movement.magnitude > 0.5f)
            {
                ProcessMovement(new Vector2(0f, movement.y));
            }
            else
            {
                movement = Vector3.zero;
            }
        }

        NGUIMath.SpringDampen(ref movement, 8f, delta);
    }

    void OnScrollBar()
    {
        // Maps the bar value to row and offset, e.g. 10 rows at 0.5 gives 240 units, row 3, offset
        // 0.
        float val = (this.totalIndex - 4) * 80f * scroll.value;
        int newIndex = (int)(val / 80f);
        float offset = val - newIndex * 80f;
        // The bottom is row totalIndex - 5 with offset 80, because startIndex + 4 may not reach
        // totalIndex, e.g. 10 rows at 1.0 gives row 5, offset 80.
        if (scroll.value == 1f)
        {
            newIndex--;
            offset = 80f;
        }
        if (newIndex == startIndex && offset == this.currentOffset)
        {
            return;
        }

        int grow = newIndex - startIndex;
        int indirction = grow < 0 ? -1 : 1;
        grow = Mathf.Abs(grow);
        // Whole rows are replayed one 80-unit step at a time so each crossing recycles a row, then
        // the leftover offset is applied.
        for (int i = 0; i < grow; ++i)
            this.OnDrag(new Vector2(0f, indirction * 80f));

        offset -= this.currentOffset;
        if (offset != 0f)
        {
            this.OnDrag(new Vector2(0f, offset));
        }
    }


    void OnEnable()
    {
        this.currentSelectItemBase = null;
        this.currentSelectSlot = null;
        Game.bag.onBagSlotUpdate += OnBagSlotUpdate;
    }

    void OnDisable()
    {
        Game.bag.onBagSlotUpdate -= OnBagSlotUpdate;
    }

    void OnBagSlotUpdate(int bagpos, ItemBase item)
    {
        int oldIndex = this.totalIndex;
        int oldStart = this.startIndex;
        // Reloads the list without resetting scroll or selection.
        this.SetType(this._type, false);

        bool forceReposition = false;
        if (item == null)
        {
            // The selected item's slot was emptied, so the selection is dropped and listeners get
            // null.
            if (this.currentSelectItemBase != null && this.currentSelectItemBase.bagpos == bagpos)
            {
                this.currentSelectSlot = null;
                this.currentSelectItemBase = null;
                if (this.onItemSlotClicked != null)
                {
                    this.onItemSlotClicked(null);
                }
            }

            if (this.totalIndex != oldIndex)
            {
                // A lost row only needs a correction when the view already reaches the bottom.
                if (this.startIndex + 4 < this.totalIndex)
                    forceReposition = false;
                else
                    forceReposition = true;
            }
        }

        if (forceReposition)
        {
            // The old row count is put back so the 80-unit pull-back is not clamped, then set one
            // lower, matching a single-row drop.
            this.totalIndex = oldIndex;
            this.OnDrag(new Vector2(0f, -80));
            this.OnDrop(null);
            this.totalIndex = oldIndex - 1;
        }

        // Refills the five rows in view through the i % 5 mapping.
        for (int i = 0; i < 5; i++)
        {
            this.UpdateRow(this.startIndex + i, this.listRows[(this.startIndex + i) % 5]);
        }
    }

    public void SetType(BagManager.Type type, bool update = true)
    {
        this._type = type;
        this.list = Game.bag.GetTypeItemList(type);
        int cnt = list.Count;
        // E.g. 15 items give (15 + 6) / 7 = 3 rows.
        this.totalIndex = (cnt + 6) / 7;
        this.movement = Vector3.zero;

        if (_type == BagManager.Type.ALL)
        {
            this.textCount.text = "物品：" + cnt + "/200";
        }
        else
        {
            this.textCount.text = string.Empty;
        }

        if (update)
        {
            scroll.value = 0f;
            // The bar covers four of totalIndex rows.
            scroll.barSize = 4f / (float)totalIndex;
            currentSelectSlot = null;
            currentSelectItemBase = null;
            this.currentOffset = 0f;
            this.startIndex = 0;

            for (int i = 0; i < 5; i++)
            {
                this.listRows[i].transform.localPosition = this.defaultPos[i];
            }

            for (int i = 0; i < 5; i++)
            {
                this.UpdateRow(i, this.listRows[i]);
            }

            if (this.onItemSlotClicked != null)
            {
                this.onItemSlotClicked(null);
            }
        }
    }

    private void UpdateRow(int idx, bagItemSlotsRowHandler row)
    {
        // Row 3 shows list items 21 to 27; cells past the end are emptied.
        int baseIdx = idx * 7;
        for (int i = 0; i < 7; i++)
        {
            // The physical slot is being refilled, so it stops being the selected one unless its
            // new item is the selected item.
            if (row[i] == currentSelectSlot)
            {
                this.currentSelectSlot = null;
            }
            if (baseIdx + i < list.Count)
            {
                ItemBase item = list[baseIdx + i];
                row[i].SetData(item, item == this.currentSelectItemBase);
                if (row[i].selected)
                {
                    this.currentSelectSlot = row[i];
                }
            }
            else
            {
                row[i].SetData(null, false);
            }
        }
    }

    public void OnItemSlotClicked(itemSlotHandler slot)
    {
        // Empty cells cannot be selected.
        if (slot.data == null)
            return;

        this.currentSelectItemBase = slot.data;
        if (currentSelectSlot != null)
        {
            this.currentSelectSlot.selected = false;
        }

        this.currentSelectSlot = slot;
        slot.selected = true;

        if (onItemSlotClicked != null)
        {
            this.onItemSlotClicked(this.currentSelectItemBase);
        }
    }

    public void OnDraged(GameObject p, Vector2 delta)
    {
        this.OnDrag(delta);
    }

    public void OnDroped(GameObject target, GameObject dropObj)
    {
        this.OnDrop(dropObj);
    }

    public void OnPressed(GameObject btn, bool pressed)
    {
        // Release ends the drag so LateUpdate runs the momentum; a press stops any momentum.
        if (!pressed)
        {
            draged = false;
        }
        else
        {
            movement = Vector3.zero;
        }
    }

    void OnDrop(GameObject obj)
    {
        draged = false;
    }

    void OnDrag(Vector2 delta)
    {
        draged = true;

        this.ProcessMovement(delta);
    }


    private void ProcessMovement(Vector2 delta)
    {
        // Movement in local coordinates.
        Vector3 change = new Vector3(0f, totalIndex > 4 ? delta.y : 0f, 0);
        this.currentOffset += change.y;
        if (currentOffset < 0f)
        {
            this.startIndex--;
            // At the top the move is cut so the offset lands on 0.
            if (this.startIndex < 0)
            {
                this.startIndex++;
                change.y -= this.currentOffset;
                this.currentOffset = 0f;
            }
            else
            {
                this.currentOffset += repositionOffset;
                // The row that showed startIndex + 5 jumps up 400 units and shows the new first
                // row.
                bagItemSlotsRowHandler row = this.listRows[this.startIndex % 5];
                row.transform.localPosition += new Vector3(0f, repositionOffset * 5f, 0f);
                this.UpdateRow(startIndex, row);
            }
        }
        else if (currentOffset >= repositionOffset)
        {
            this.startIndex++;
            if (startIndex + 4 >= totalIndex)
            {
                this.startIndex--;
                change.y -= this.currentOffset - repositionOffset;
                this.currentOffset = repositionOffset;
            }
            else
            {
                this.currentOffset -= repositionOffset;
                // The row that showed the old first row jumps down 400 units and shows row
                // startIndex + 4.
                bagItemSlotsRowHandler row = this.listRows[(this.startIndex - 1 + 5) % 5];
                row.transform.localPosition -= new Vector3(0f, repositionOffset * 5f, 0f);
                this.UpdateRow(startIndex + 4, row);
            }
        }

        for (int i = 0; i < 5; i++)
        {
            listRows[i].transform.localPosition += change;
        }

        if (this.draged)
            movement = Vector3.Lerp(movement, movement + change * 0.35f, 0.67f);
    }

}
}
