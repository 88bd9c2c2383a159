/*
 * Shows one mail's title and its remaining time in whole days. The selected flag is only stored;
 * it changes nothing visible here.
 */
using UnityEngine;
using Beltefen;

namespace Game
{
    public class mailItem : MonoBehaviour
    {
	    public UILabel textTitle;
	    public UILabel textLeftTime;
	    public UISprite spriteBackground;
	    public Mail mail;

        bool _selected;
        // Use this for initialization
	    void Start ()
	    {
	    
	    }
    
	    // Update is called once per frame
	    void Update ()
	    {
	    
	    }

        public void SetData(Mail m)
        {
            mail = m;
            textTitle.text = m.title;
            // left is divided by 86400, treating it as seconds; for an integer left, 100000 shows
            // 1.
            textLeftTime.text = (m.left / 60 / 60 / 24).ToString() + "天";
        }

        public bool selected
        {
            get { return _selected; }
            set {  _selected = value; }
        }
    }
}
