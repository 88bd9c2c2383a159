/*
 * Base class for every friend row. SetData stores the entry in _data, which subclass click
 * handlers read later, and fills the face, level, name, money and gs labels.
 */
using UnityEngine;
using Beltefen;

namespace Game
{
	public class friendItemBaseHandler : MonoBehaviour
	{
		public UITextureDynamic texFace;
		public UILabel	textLevel;
		public UILabel	textName;
		public UILabel	textMoney;
		public UILabel	textGs;
		
		public Friend	_data;

		// Use this for initialization
		void Start ()
		{
		
		}
		
		// Update is called once per frame
		void Update ()
		{
		
		}

		public virtual void SetData(Friend f)
		{
			_data = f;
			// Gender 0 selects the first path prefix, and the face number is padded to two digits,
			// so face 7 ends in 07.
			texFace.texPath = string.Format((f.gender == 0 ? "HeadIcon/waman" : "HeadIcon/man") + "{0:d2}", f.face);
			textLevel.text = f.level.ToString();
			textName.text = f.name;
			textMoney.text = f.money.ToString();
			textGs.text = Game.arena.GetFriendGladiator(f.gs).gs.ToString();
		}
	}
}
