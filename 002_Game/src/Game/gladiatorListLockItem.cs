/*
 * Sets the text of a locked list slot: levels up to 255 show the unlock level, larger values show
 * the maximum-count text instead.
 */
using UnityEngine;

namespace Game
{
    public class gladiatorListLockItem : MonoBehaviour
    {
        public UILabel textLockDesc;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public void SetData(uint level)
        {
            if (level <= 255)
            {
                this.textLockDesc.text = "解锁等级 " + level;
            }
            else
            {
                this.textLockDesc.text = "最大角斗士个数";
            }
        }
    }
}
