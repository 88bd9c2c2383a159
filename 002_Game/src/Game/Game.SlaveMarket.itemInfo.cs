/*
 * Shows the icon of one bag item while the gladiator model is hidden; selecting the same item
 * again closes the panel.
 */
using UnityEngine;

namespace Game
{
	public class itemInfoUiHandler : MonoBehaviour {

		public GameObject m_spriteItemIcon;
		public gladiatorUiHandler m_gladiatorUi;

		ulong m_guid;

		void Start () {
			m_guid = 0;
		}
		
		void Update () {
		
		}

		public void SetItemIndex(ulong itemGuid)
		{
			// A repeat of the shown guid hides the panel, and OnDisable resets m_guid to 0 so the
			// next selection opens it again.
			if(m_guid == itemGuid)
			{
				gameObject.SetActive(false);
			}
			else
			{
				gameObject.SetActive(true);
                ItemBase item = Game.bag.GetItemByGuid(itemGuid);

				string name = item.data.icon;
				m_spriteItemIcon.transform.FindChild("icon").GetComponent<UISprite>().spriteName = name;
				m_spriteItemIcon.transform.FindChild("icon").gameObject.SetActive(true);
				m_spriteItemIcon.transform.FindChild("back").GetComponent<UISprite>().spriteName = "white";
				m_guid = itemGuid;
			}
		}

		void OnEnable()
		{
			// The model is hidden while this panel is open and shown again when it closes.
			m_gladiatorUi.ShowGladiatorModle(false);
		}

		void OnDisable()
		{
			m_gladiatorUi.ShowGladiatorModle(true);
			m_guid = 0;
		}
	}
}
