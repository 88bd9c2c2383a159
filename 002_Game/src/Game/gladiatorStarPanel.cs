/*
 * Shows a rating of 0 to 10 on five star textures: every two points fill one star, and an odd
 * point half-fills the next.
 */
using UnityEngine;
using ProtoBuf;
using Beltefen;

namespace Game
{
    public class gladiatorStarPanel : MonoBehaviour
    {
        public UITexture[] mStars = new UITexture[5];
	
		// Use this for initialization
		void Start ()
        {
		
		}
		
		// Update is called once per frame
		void Update ()
        {
		
		}

        public void SetStar(int i)
        {
            // Values above 10 are clamped; for example, 7 fills three stars, half-fills the fourth
            // and empties the fifth.
            if (i > 10) i = 10;
            int half_star = i / 2;
            int quarter_star = i - half_star * 2;

            for (int j = 0; j < half_star; j++) mStars[j].fillAmount = 1;
            if (quarter_star == 1)
            {
                mStars[half_star].fillAmount = 0.5f;
                half_star++;
            }
            for (int j = half_star; j < 5; j++) mStars[j].fillAmount = 0;
        }
    }
}
