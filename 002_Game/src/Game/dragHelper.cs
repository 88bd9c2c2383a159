/*
 * Scrolls a fixed ring of cells horizontally by recycling them. Init stores the cells and the cell
 * width and resets the position. DoDrag moves every cell by the offset. Each time the accumulated
 * movement crosses a cell boundary, it moves one end cell by the full ring width to the other
 * side, updates index and calls onUpdateCell with the direction.
 */
using UnityEngine;

namespace Game
{
    public class dragHelper : MonoBehaviour
    {
        public delegate void UpdateCell(bool inc);

        Transform[] transforms;
        int cellSize;
        int totolSize;
        int moveAmount;
        public int index;

        public UpdateCell onUpdateCell;

        void Start()
        {

        }

        void Update()
        {

        }

        public void Init(Transform[] ts, int cellS)
        {
            transforms = ts;
            cellSize = cellS;
            // Width of the whole ring; for example, 4 cells of 100 give 400.
            totolSize = cellSize * ts.Length;
            moveAmount = 0;
            index = 0;
        }

        public void DoDrag(int offset)
        {
            moveAmount += offset;

            // A rightward drag past zero wraps the cell before index to the left end; with 4 cells
            // of 100, index 0 becomes 3 and that cell moves back by 400.
            if (moveAmount > 0)
            {
                moveAmount -= cellSize;
                index--;
                index += transforms.Length;
                index %= transforms.Length;
                transforms[index].localPosition -= new Vector3(totolSize, 0, 0);
                if (onUpdateCell != null)
                {
                    onUpdateCell(false);
                }
            }
            else if (moveAmount <= -cellSize)
            {
                moveAmount += cellSize;
                transforms[index].localPosition += new Vector3(totolSize, 0, 0);
                index++;
                index %= transforms.Length;
                if (onUpdateCell != null)
                {
                    onUpdateCell(true);
                }
            }

            for (int i = 0; i < transforms.Length; i++)
            {
                transforms[i].localPosition += new Vector3(offset, 0, 0);
            }
        }
    }
}
