/*
 * Shows the player's ironworker gladiators in a horizontally scrolling strip of six recycled room
 * views. Reset places the rooms 200 units apart from the screen's left edge, converted into panel
 * space, and gives them to dragHelper. dragHelper calls OnUpdateCell whenever a room wraps from
 * one end to the other. cellIdx tracks which room is leftmost and gdIdx which gladiator index it
 * shows. gdCount is at least 5, so a short list is padded with empty rooms. While enabled,
 * gladiator updates and removals rebuild the list.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game
{
    public class blacksmithPanel : MonoBehaviour
    {
        public blacksmithRoom[] rooms = new blacksmithRoom[6];
        public UICamera panelCamera;
        public dragHelper helper;

        private int cellIdx;
        private int gdIdx;
        private int gdCount;
        private List<GladiatorData> blacksmiths;

        public void Reset()
        {
            cellIdx = 0;
            gdIdx = 0;
            gdCount = 0;
            Vector3 pos = new Vector3(0, 0, 0);
            pos = panelCamera.camera.ScreenToWorldPoint(pos);
            pos = transform.InverseTransformPoint(pos);
            Transform[] list = new Transform[6];
            for (int i = 0; i < rooms.Length; i++)
            {
                var p = rooms[i].transform.localPosition;
                p.x = pos.x + i * 200;
                rooms[i].transform.localPosition = p;
                list[i] = rooms[i].transform;
                rooms[i].Init();
            }
            RefreshList();
            helper.onUpdateCell = OnUpdateCell;
            helper.Init(list, 200);
        }

        void Start()
        {
            Reset();

            Game.player.onGladiatorUpdated += OnGladiatorUpdated;
            Game.player.onGladiatorRemoved += OnGladiatorUpdated;
        }
        void OnEnable()
        {
            // The first OnEnable runs before Start, while blacksmiths is still null. Returning
            // here leaves the first subscription to Start, so the handlers are not added twice.
            if (blacksmiths == null) return;
            Game.player.onGladiatorUpdated += OnGladiatorUpdated;
            Game.player.onGladiatorRemoved += OnGladiatorUpdated;
            RefreshList();
        }
        void OnDisable()
        {
            Game.player.onGladiatorUpdated -= OnGladiatorUpdated;
            Game.player.onGladiatorRemoved -= OnGladiatorUpdated;
        }
        void OnGladiatorUpdated(GladiatorData gd)
        {
            RefreshList();
        }

        /// <summary>
        /// When inc is true, the leftmost room moves to the right end and shows gladiator gdIdx+6.
        /// Otherwise the rightmost room moves to the left and shows gdIdx-1, both taken modulo
        /// gdCount. Example: gdCount 5, gdIdx 0, cellIdx 0, inc false fills room 5 with gladiator 4
        /// and leaves cellIdx 5 and gdIdx 4.
        /// </summary>
        void OnUpdateCell(bool inc)
        {
            int idx = inc ? cellIdx : (cellIdx + 5);
            idx %= 6;
            int idx2 = inc ? (gdIdx + 6) : (gdIdx + gdCount - 1);
            idx2 %= gdCount;
            cellIdx += inc ? 1 : 5;
            cellIdx %= 6;
            gdIdx += inc ? 1 : gdCount - 1;
            gdIdx %= gdCount;
            rooms[idx].SetData(idx2 < blacksmiths.Count ? blacksmiths[idx2] : null, idx2);
        }

        void Update()
        {

        }

        public void DoDrag(int offset)
        {
            helper.DoDrag(offset);
        }

        private void RefreshList()
        {
            blacksmiths = Game.player.getGladiators(Beltefen.Gladiatus.Type.IRONWORKER);
            // At least five gladiator slots are kept. Indices past the real list show an empty
            // room.
            gdCount = blacksmiths.Count < 5 ? 5 : blacksmiths.Count;
            gdIdx %= gdCount;
            
            // Room (i+cellIdx)%6 shows gladiator (i+gdIdx)%gdCount. With gdCount 5, the six rooms
            // wrap and one index appears twice.
            for (int i = 0; i < 6; i++)
            {
                int idx = (i + gdIdx)%gdCount;
                rooms[(i + cellIdx) % 6].SetData(idx < blacksmiths.Count ? blacksmiths[idx] : null, idx);
            }
        }
    }
}
