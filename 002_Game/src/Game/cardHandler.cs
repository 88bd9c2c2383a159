/*
 * Flips a card with two tweened half turns. rotate toggles the side and rotates to 90 degrees on
 * Y, where the card is edge-on. OnMiddle then swaps which objects are shown and plays the tween in
 * reverse. The front objects' active states are saved when turning to the back and restored when
 * turning to the front, so a front child hidden before the flip stays hidden. Start must run
 * before rotate, because it creates the tween.
 */
using UnityEngine;

namespace Game
{
    public class cardHandler : MonoBehaviour
    {
        public GameObject[] frontSide;
        public GameObject[] backSide;

        bool bBackSide;
        TweenRotation rotTween;

        EventDelegate onRotFinish;

        bool[] originActiveState;

        void Start()
        {
            rotTween = gameObject.AddComponent<TweenRotation>();
            rotTween.to = new Vector3(0, 90, 0);
            rotTween.duration = 0.2f;
            rotTween.enabled = false;
            // Kept in a field so OnMiddle can remove this same delegate. Otherwise it would fire
            // again when the reverse half ends.
            onRotFinish = new EventDelegate(OnMiddle);
            originActiveState = new bool[frontSide.Length];
        }

        void Update()
        {

        }

        public void rotate()
        {
            bBackSide = !bBackSide;
            rotTween.SetOnFinished(onRotFinish);
            rotTween.PlayForward();
        }

        /// <summary>
        /// Shows the front side at once, without animation. Tween rotation and saved active states
        /// are left unchanged.
        /// </summary>
        public void reset()
        {
            bBackSide = false;
            for (int i = 0; i < frontSide.Length; i++)
            {
                frontSide[i].SetActive(true);
            }
            for (int i = 0; i < backSide.Length; i++)
            {
                backSide[i].SetActive(false);
            }
        }
        void OnMiddle()
        {
            for (int i = 0; i < frontSide.Length; i++)
            {
                if (!bBackSide)
                {
                    frontSide[i].SetActive(originActiveState[i]);
                }
                else
                {
                    originActiveState[i] = frontSide[i].activeSelf;
                    frontSide[i].SetActive(false);
                }
                
            }
            for (int i = 0; i < backSide.Length; i++)
            {
                backSide[i].SetActive(bBackSide);
            }

            rotTween.RemoveOnFinished(onRotFinish);
            rotTween.PlayReverse();
        }
    }

}
