/*
 * A bag slot holds an item guid and, when clicked, passes that guid first to the bag UI found by
 * tag and then to the item info panel.
 */
using UnityEngine;

namespace Game
{
	public class itemSlot : MonoBehaviour {

		ulong m_guid;

		void Start () {
		}
		
		void Update () {
		
		}

		public void SlotCLicked()
		{
			Debug.Log("item slot clicked guid " + m_guid);
			
			GameObject bagUi = GameObject.FindGameObjectWithTag("bagUi");
			bagUiHandler bagUiHd = bagUi.GetComponent<bagUiHandler>();
			bagUiHd.OnItemClicked(m_guid, gameObject.transform);

			// SetItemInfoUi must have been called before the first click, since m_itemInfoUi is
			// set only there.
			itemInfoUiHandler iui = m_itemInfoUi.GetComponent<itemInfoUiHandler>();
			iui.SetItemIndex(m_guid);
		}

		public void SetGuid(ulong guid)
		{
			m_guid = guid;
		}

		GameObject m_itemInfoUi;
		public void SetItemInfoUi(GameObject itemInfoUi)
		{
			m_itemInfoUi = itemInfoUi;
		}
	}
}
