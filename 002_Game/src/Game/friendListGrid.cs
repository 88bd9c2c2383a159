/*
 * Scrolls a sorted list of friends in state FS_INFO through five reused row views. List entry k is
 * always drawn by items[k % 5]. startIndex is the entry in the top row, and currentOffset is how
 * far that row has scrolled; ProcessMovement keeps it between 0 and 76. When the offset passes one
 * row height, the row that left the view jumps five rows to the other end and is bound to the new
 * entry. After the finger is released, LateUpdate keeps scrolling from the stored movement until
 * it dies down.
 */
using UnityEngine;
using System.Collections.Generic;
using Beltefen;

namespace Game
{
	public class friendListGrid : MonoBehaviour
	{
		public enum OrderType
		{
			ORDER_BY_GS,
			ORDER_BY_MONEY,
		}

		/// <summary>
		/// Rows owned by the player come first; within each group, higher gs comes first, and ties
		/// go to SortByDefault.
		/// </summary>
		protected static int SortByGs(Friend l, Friend r)
		{
			Friend f1 = l as Friend;
			Friend f2 = r as Friend;
			if (f1.owner == Game.player.guid && f2.owner == Game.player.guid)
			{
				if (f1.gs != f2.gs)
				{
					return (int)(f2.gs - f1.gs);
				}
				else
				{
					return SortByDefault(l, r);
				}
			}
			else if (f1.owner == Game.player.guid)
			{
				return -1;
			}
			else if (f2.owner == Game.player.guid)
			{
				return 1;
			}
			else
			{
				if (f1.gs != f2.gs)
				{
					return (int)(f2.gs - f1.gs);
				}
				else
				{
					return SortByDefault(l, r);
				}
			}
		}
		
		/// <summary>
		/// Uses the same grouping as SortByGs, but orders by money, highest first.
		/// </summary>
		protected static int SortByMoney(Friend l, Friend r)
		{
			Friend f1 = l as Friend;
			Friend f2 = r as Friend;
			if (f1.owner == Game.player.guid && f2.owner == Game.player.guid)
			{
				if (f2.money != f1.money)
				{
					return (int)(f2.money - f1.money);
				}
				else
				{
					return SortByDefault(l, r);
				}
			}
			else if (f1.owner == Game.player.guid)
			{
				return -1;
			}
			else if (f2.owner == Game.player.guid)
			{
				return 1;
			}
			else
			{
				if (f2.money != f1.money)
				{
					return (int)(f2.money - f1.money);
				}
				else
				{
					return SortByDefault(l, r);
				}
			}
		}
		
		/// <summary>
		/// Higher level comes first; at equal level, the larger guid comes first.
		/// </summary>
		private static int SortByDefault(Friend l, Friend r)
		{
			if (l.level != r.level)
			{
				return r.level - l.level;
			}
			else
			{
				return r.guid < l.guid ? -1 : 1 ;
			}
		}
		protected void Sort(List<Friend> list)
		{
			Debug.Log("sort friend list");
			if (orderType == OrderType.ORDER_BY_GS)
			{
				list.Sort(SortByGs);
			}
			else
			{
				list.Sort(SortByMoney);
			}
		}

		/// <summary>
		/// Every assignment rebuilds the list through SetOrderType, even when the value does not
		/// change.
		/// </summary>
		public OrderType orderType 
		{
			get { return _order_type; }
			set { SetOrderType(value); }
		}

		private OrderType _order_type;
		public GameObject dragPanel;
		/// <summary>
		/// Five row views. The recycling code indexes with the literal 5 and defPos holds five
		/// entries, so this array needs exactly five items.
		/// </summary>
		public friendItem[]	items = new friendItem[5];

		private int	startIndex = 0;
		private int	totalIndex = 0;
		private Vector3[] defPos = new Vector3[5];
		private float	currentOffset = 0;
		private bool	draged = false;

		private List<Friend> list;

		private friendListHander	_root;
		
		// Use this for initialization
		public void Init (friendListHander root) {
			_root = root;
			// Records each row's rest position before any rebuild, because Reset and Refresh put
			// rows back at defPos; each row is also given this grid for drag forwarding.
			for (int i = 0; i < defPos.Length; i++) {
				defPos[i] = items[i].transform.localPosition;
				items[i].Init(this);
			}

			// 引导
			if (Game.guide != null)
			{
				Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_FRIEND_BUY, items[0].btnOp.transform);
			}
		}
		void OnDestroy()
		{
			if (Game.guide != null)
			{
				Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_FRIEND_BUY);
			}
		}
		void Start () {
			UIEventListener listener = UIEventListener.Get(dragPanel);
            listener.onDrag = OnDraged;
            listener.onDrop = OnDroped;
            listener.onPress = OnPressed;
		}
		
		// Update is called once per frame
		void Update () 
		{

		}

		Vector3 	movement = Vector3.zero;

		void LateUpdate() 
		{
			if (movement == Vector3.zero)
			{
				return ;
			}
			
			float delta = RealTime.deltaTime;
			// Coasting runs only after release; while a finger is dragging, OnDrag moves the rows
			// directly.
			if (!draged)
			{
				// Below 0.5 the remaining motion is dropped, so the list stops instead of
				// creeping.
				if (movement.magnitude > 0.5f)
				{
					ProcessMovement(new Vector2(0, movement.y));
				}
				else
				{
					movement = Vector3.zero;
				}
			}

			NGUIMath.SpringDampen(ref movement, 8f, delta);
		}

		void OnEnable()
		{
		}

		void OnDisable()
		{
		}

		/// <summary>
		/// Rebuilds the list from scratch with only the FS_INFO entries and scrolls back to the
		/// top.
		/// </summary>
		public void SetOrderType(OrderType type)
		{
			Debug.Log("Set order type " + type);
			Reset();

			_order_type = type;
			list = new List<Friend>();
			if (Game.player.friends != null)
			{
				foreach (var v in Game.player.friends)
				{
					if (v.Value != null)
					{
						if (v.Value.state == FriendState.FS_INFO)
						{
							list.Add(v.Value);
						}
					}
				}
				Sort(list);
			}

			totalIndex = list.Count;
			for (int i = 0; i < items.Length; i++) {
				UpdateItem(i, items[i]);
			}
		}

		/// <summary>
		/// Rebuilds the list like SetOrderType but keeps the scroll position; the old count is kept
		/// to work out how many entries were removed.
		/// </summary>
		public void Refresh()
		{
			Debug.Log("Refresh type " + _order_type);
			int originCount = totalIndex;

			list = new List<Friend>();
			if (Game.player.friends != null)
			{
				foreach (var v in Game.player.friends)
				{
					if (v.Value != null)
					{
						if (v.Value.state == FriendState.FS_INFO)
						{
							list.Add(v.Value);
						}
					}
				}
				Sort(list);
			}
			
			totalIndex = list.Count;
			// Rows are shifted only when the view is at the bottom of the list, or at the top with
			// a partly scrolled row; anywhere in between, the same indices are simply rebound.
			if (startIndex > 0 && startIndex + 4 >= totalIndex || startIndex == 0 && currentOffset != 0)
			{
				// For example, startIndex 6 with 11 entries before and 10 now gives newIndex 5, so
				// the view moves up by one entry and stays filled.
				int newIndex = startIndex - (originCount - totalIndex);
				if (newIndex > 0)
				{
					// Gives the row that will show entry newIndex + i the screen slot of the row
					// that showed startIndex + i, so the on-screen layout stays the same under the
					// new indices.
					Vector3[] backUp = new Vector3[items.Length];
					for (int i = 0; i < items.Length; i++)
					{
						int index = (startIndex + i) % items.Length;
						backUp[i] = items[index].transform.localPosition;
					}
					for (int i = 0; i < items.Length; i++)
					{
						int newPos = (newIndex + i) % items.Length;
						items[newPos].transform.localPosition = backUp[i];
					}
				}
				else
				{
					// With four or fewer entries the list cannot scroll, so any leftover offset is
					// cleared.
					if (totalIndex <= 4)
					{
						currentOffset = 0;
					}

					Vector3 offset = new Vector3(0, currentOffset, 0);
					newIndex = 0;
					for (int i = 0; i < items.Length; i++)
					{
						items[i].transform.localPosition = defPos[i] + offset;
					}
				}
				Debug.Log( " " + newIndex + " " + startIndex + " " + originCount + " " + currentOffset);
				startIndex = newIndex;
			}


			for (int i = 0; i < items.Length; i++)
			{
				int index = (startIndex + i) % items.Length;
				UpdateItem(startIndex + i, items[index]);
			}
		}

		public void UpdateItem(int idx, friendItem i)
		{
			Friend f = idx < list.Count ? list[idx] : null;
			if (f != null)
			{
				i.gameObject.SetActive(true);
				i.SetData(f);
			}
			else
			{
				i.gameObject.SetActive(false);
			}
		}

		private void Reset()
		{
			draged = false;
			startIndex = 0;
			totalIndex = 0;
			currentOffset = 0;
			movement = Vector3.zero;
			for (int i = 0; i < items.Length; i++) {
				items[i].transform.localPosition = defPos[i];
			}
		}

		static float	repositionOffset = 76f;
		public void OnDraged(GameObject p, Vector2 delta)
		{
			OnDrag(delta);
		}

		public void OnDroped(GameObject p, GameObject dropObj)
		{
			OnDrop(dropObj);
		}

		public void OnPressed(GameObject p, bool pressed)
		{
			// Releasing ends the drag so LateUpdate starts coasting; a new press zeroes movement,
			// which stops any coasting in progress.
			if (!pressed)
			{
				draged = false;
			}
			else
			{
				movement = Vector3.zero;
			}
		}

		void OnDrop(GameObject obj)
		{
			draged = false;
		}

		void OnDrag(Vector2 delta)
		{
			draged = true;
			ProcessMovement(delta);
		}

		void ProcessMovement(Vector2 delta)
		{
			// ds carries the vertical drag only when there are more than four entries; otherwise
			// it is zero and the rows stay where they are.
			Vector3 ds = new Vector3(0, totalIndex > 4 ? delta.y : 0, 0);
			currentOffset += ds.y;
			// Scrolling back past the top row lifts the row for the previous entry five rows up
			// and rebinds it. At entry 0, the offset is clamped to 0 and ds is reduced so the rows
			// move only that far.
			while (currentOffset < 0)
			{
				startIndex -- ;
				if (startIndex < 0)
				{
					startIndex ++;
					ds.y -= currentOffset;
					currentOffset = 0;
					break ;
				}
				else
				{
					currentOffset += repositionOffset;
					friendItem item = items[startIndex % 5];
					item.transform.localPosition = item.transform.localPosition + new Vector3(0, repositionOffset * 5, 0);
					UpdateItem(startIndex, item);
				}
			}
			// Scrolling forward drops the row that left the top to the bottom, showing startIndex
			// + 4. For example, offset 80 at startIndex 2 becomes offset 4 at startIndex 3, with
			// items[2] showing entry 7. Past the last entry, the offset is clamped to 76 and ds is
			// reduced to match.
			while (currentOffset > repositionOffset)
			{
				startIndex ++;
				if (startIndex + 4 >= totalIndex)
				{
					startIndex --;
					ds.y -= currentOffset - repositionOffset;
					currentOffset = repositionOffset;
					break ;
				}
				else
				{
					currentOffset -= repositionOffset;
					friendItem item = items[(startIndex - 1) % 5];
					item.transform.localPosition = item.transform.localPosition - new Vector3(0, repositionOffset * 5, 0);
					UpdateItem(startIndex + 4, item);
				}
			}
			
			for (int i = 0; i < items.Length; i++) {
				items[i].transform.localPosition = items[i].transform.localPosition + ds;
			}
			
			// Keeps part of the drag speed for the inertia in LateUpdate; coasting adds none.
			if (draged)
				movement = Vector3.Lerp(movement, movement + ds * 0.35f, 0.67f);
		}
	}
}
