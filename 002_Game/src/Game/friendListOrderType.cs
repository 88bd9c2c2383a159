/*
 * Marks one sort button as selected or not; the setter switches both its button sprite and its
 * texture between the selected and normal images.
 */
using UnityEngine;
using Beltefen;

namespace Game
{
	public class friendListOrderType : MonoBehaviour 
	{
		public friendListGrid.OrderType 	type;
		public UITextureDynamic sprite;
		public UIButtonTex		btn;

		private bool	_selected = false;
		public bool		selected 
		{
			get {
				return _selected;
			}
			set 
			{
				_selected = value;
				UITextureDynamic sp = sprite;
				string texPath = _selected ? "UI/ButtonCreativeItemSelected" : "UI/ButtonCreativeItem";
				btn.normalSprite = texPath;
				sp.texPath = texPath;
			}
		}

	}
}
