/*
 * Draws one row of the scrolling friend list. It marks the friend as free, as the player's slave
 * or as someone else's slave. It offers release for the player's own slaves and buy for everyone
 * else. Drag, drop and press events on the row are passed to the owning grid so the list scrolls
 * under the finger; this forwarding is skipped until Init has set the grid.
 */
using UnityEngine;
using Beltefen;

namespace Game
{
	public class friendItem : friendItemBaseHandler
	{
		public UIButtonTex btnOp;
		public UITextureDynamic texOp;
		public UILabel	textOp;

		private friendListGrid	_root;
		
		// Use this for initialization
		public void Init (friendListGrid root) {
			_root = root;
		}

		void Start () 
		{
			UIEventListener.Get(btnOp.gameObject).onClick = OnOpClicked;
			UIEventListener.Get(gameObject).onClick = OnSelfClicked;
		}
		
		// Update is called once per frame
		void Update ()
		{
		
		}

		public override void SetData(Friend f)
		{
			base.SetData(f);
			// Runs after base.SetData, so the ownership suffix is appended to the name that call
			// just wrote; owner 0 means nobody owns the friend.
			if (f.owner != 0)
			{
				if (f.owner == Game.player.guid)
				{
					textName.text += "（[00ff00]我的奴隶[-]）";
				}
				else
				{
					textName.text += "（奴隶）";
				}
			}
			else
			{
				textName.text += "（自由身）";
			}
			
			if (f.owner == Game.player.guid)
			{
				textOp.text = "释放他";
				btnOp.normalSprite = "UI/ButtonGreenMedium";
				texOp.texPath = "UI/ButtonGreenMedium";
			}
			else
			{
				textOp.text = "购买他";
				btnOp.normalSprite = "UI/ButtonRedMedium";
				texOp.texPath = "UI/ButtonRedMedium";
			}
		}

		private void OnOpClicked(GameObject btn)
		{
			// Repeats the ownership test at click time on _data, so the action matches the button
			// that SetData showed.
			if (_data.owner == Game.player.guid)
			{
				friendHander.instance.FreeFriend(_data.guid);
			}
			else
			{
				friendHander.instance.BuyFriend(_data.guid);
			}
		}

		private void OnSelfClicked(GameObject btn)
		{
			friendItem sitem = btn.GetComponent<friendItem>();
			friendHander.instance.QueryFriendDetail(sitem._data.guid);
		}

		void OnDrag(Vector2 delta) 
		{
			if (_root != null)
			{
				_root.OnDraged(gameObject, delta);
			}
		}
		
		void OnDrop(GameObject go)
		{
			if (_root != null)
			{
				_root.OnDroped(gameObject, go);
			}
		}
		
		void OnPress (bool pressed)
		{
			if (_root != null)
			{
				_root.OnPressed(gameObject, pressed);
			}
		}
	}
}
