/*
 * Dialog that shows a cost, a message and a caption, with OK and Cancel buttons whose click
 * handlers the caller supplies.
 */
using UnityEngine;
using Beltefen;

namespace Game
{
	public class conformDialog : MonoBehaviour
	{
		public UILabel m_MoneyCost;
		public UILabel m_Message;
		public UILabel m_Caption;

		public UIButton m_Ok;
		public UIButton m_Cancel;

		void Start()
		{
		}

		void Update()
		{
		}

		public void setText(string moneyCost, string message, string caption)
		{
			m_MoneyCost.text = moneyCost;
			m_Message.text = message;
			m_Caption.text = caption;
		}

		public void setButtonDelegate(EventDelegate ok, EventDelegate cancel)
		{
			// A null delegate leaves that button's existing handlers in place; otherwise they are
			// replaced by the single given one.
			if (ok != null)
			{
				m_Ok.onClick.Clear();
				m_Ok.onClick.Add(ok);
			}
			if (cancel != null)
			{
				m_Cancel.onClick.Clear();
				m_Cancel.onClick.Add(cancel);
			}
		}
	}
}
