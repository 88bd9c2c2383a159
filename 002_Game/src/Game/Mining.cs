/*
 * Plain data record holding a mining entry's id, type and finish time.
 */
using UnityEngine;

namespace Game
{
    public class Mining
    {
        public uint id;
        public Beltefen.MiningType type;
        public float finish_time;
    }
}
