/*
 * Gives an item-list entry two properties: count reads and writes its label text, and selected
 * reads and toggles whether the highlight object is active.
 */
using UnityEngine;
namespace Game
{
    public class healingItemHandler : MonoBehaviour
{
		public GameObject spriteSelected;
		public UILabel textCount;
    
		public int itemId;

		public string count{
			get{return textCount.text;}
			set{textCount.text=value;}
		}
	    public bool selected
	    {
		    get{return spriteSelected.activeSelf;}
		    set{spriteSelected.SetActive(value);}
	    }    
        // Use this for initialization
	    void Start ()
        {
	    
        }
    
        // Update is called once per frame
	    void Update ()
        {
	    
	    }
    }
}
