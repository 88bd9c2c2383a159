/*
 * Data holder for one mineral slot: icon and labels, plus the ItemData whose tips
 * mineralPointHandler shows.
 */
#define debug

using UnityEngine;
using ProtoBuf;

namespace Game
{
    public class mineralHandler : MonoBehaviour
    {
        public UITextureDynamic spriteMineralIcon;
        public UILabel textHaveCount;
        public UILabel textWhatMineral;
        public UILabel textContainRate;
        public ItemData item;

        void Start()
        {
        }

        void Update() { }
    }
}
