/*
 * A yes/no dialog that the caller fills through setters and then shows. When a button or the
 * handler registered with Game.PushEscapeClicked fires, the box deactivates and passes the choice
 * to the clicked callback once. Setter order matters: money must come before message,
 * bottom_message and moneyType, because they test whether the money text is empty. items sets
 * more_line, which message reads and then clears. bottom_message appends to the text that message
 * wrote. When a guide exists, the escape binding waits until the first Update after enabling.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game
{
	public class MessageBox : MonoBehaviour
	{
		public enum ButtonType {
			YES,
			NO
		}
		
		public delegate void OnButtonClicked(ButtonType type);
		
		public UIPanel[] 	mPanelItem = new UIPanel[2];
		public UITexture[] 	mSpriteItem = new UITexture[4];
		public UILabel[] 	mTextItem = new UILabel[4];
		public UILabel 		mTextCaption;
		public UILabel 		mTextMessage;
		public UIButton 	mButtonYes;
		public UIButton 	mButtonNo;
		public UITexture 	mSpriteIcon;
		public UIPanel		mPanelMoney;
		public UIAnchor		mPanelMoneyAnchor;
		public UITexture	mSpriteMoneyIcon;
		public UILabel		mTextMoneyValue;
		
		/// <summary>
		/// Widths are counted in units where a char below 256 counts 1 and any other counts 2, with
		/// bracketed tags skipped. single_middle is the column that centred text aims its midpoint
		/// at.
		/// </summary>
		const int single_len = 32;
		const int single_middle = 13;
		/// <summary>
		/// This is 0 with no items, 1 with one item row and 2 with two. message reads it and resets
		/// it.
		/// </summary>
		int more_line;
		public bool center_single_line = true;
		bool show_guide = false;
		
		public static string DefaultColor = "[f4a169]";
		
		void Start()
		{
			mButtonYes.onClick.Add (new EventDelegate (OnYesClicked));
			mButtonNo.onClick.Add (new EventDelegate (OnNoClicked));
		}
		
		void OnEnable()
		{
			if (Game.guide != null)
			{
				Game.guide.RegisterNoticeObject (GuideObjectIndex.GOI_MESSAGE_BOX_YES, mButtonYes.transform);
				show_guide = true;
			}
			else
			{
				NormalBindEscape ();
			}
		}
		
		void NormalBindEscape()
		{
			// Only one handler is pushed: No if it is visible, otherwise Yes.
			if (mButtonNo.gameObject.activeSelf)
				Game.PushEscapeClicked (OnNoClicked);
			else if (mButtonYes.gameObject.activeSelf)
				Game.PushEscapeClicked (OnYesClicked);
		}
		
		void OnDisable()
		{
			if (Game.guide != null)
			{
				Game.guide.UnRegisterNoticeObject (GuideObjectIndex.GOI_MESSAGE_BOX_YES);
				Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_CLOSE, "message_box");
			}
			
			if (mButtonNo.gameObject.activeSelf)
				Game.PopEscapeClicked (OnNoClicked);
			if (mButtonYes.gameObject.activeSelf)
				Game.PopEscapeClicked (OnYesClicked);
		}
		
		void Update()
		{
			// The open event is raised on the first frame after enabling. If the guide returns
			// false, only Yes is bound.
			if (show_guide) 
			{
				show_guide = false;
				if (Game.guide == null || Game.guide.OnGuideEvent (GuideEvent.GE_PANEL_OPEN, "message_box"))
					NormalBindEscape ();
				else
					Game.PushEscapeClicked (OnYesClicked);
			}
		}
		
		void HandleClicked(ButtonType type)
		{
			// The callback is taken and cleared before deactivating, so it runs at most once. A
			// callback that assigns a new one is not wiped.
			OnButtonClicked clicked = _clicked;
			_clicked = null;
			gameObject.SetActive (false);
			if (clicked != null)
				clicked (type);
		}
		
		void OnYesClicked()
		{
			if (Game.guide != null)
				Game.guide.OnGuideEvent (GuideEvent.GE_MESSAGE_BOX_CLICKED, "yes");
			HandleClicked (ButtonType.YES);
		}
		
		void OnNoClicked()
		{
			HandleClicked (ButtonType.NO);
		}
		
		public string yes { set {
				UILabel[] un = mButtonYes.GetComponentsInChildren<UILabel> (true);
				// Writes the first label found under the Yes button, inactive ones included.
				if (un != null ) un[0].text = value;
			}}
		public bool showCover { set {
			} }
		public bool showMoney { set {
				mPanelMoney.gameObject.SetActive (value);
			} }
		
		public string caption { set {
				mTextCaption.text = value;
			} }
		
		/// <summary>
		/// Display width without tags, so "[ff0000]ab" gives 2.
		/// </summary>
		static int GetMessageLen(string s)
		{
			bool inside = false;
			int sum = 0;
			for (int i = 0; i < s.Length; ++i)
			{
				if (s[i] == '[')
					inside = true;
				if (inside)
				{
					if (s[i] == ']')
						inside = false;
				}
				else
					sum += s[i] < 256 ? 1 : 2;
			}
			return sum;
		}
		
		/// <summary>
		/// Breaks a line once its width passes single_len. Example: 33 ASCII chars get a newline
		/// before the 33rd, giving line=2 and len=33. len sums widths only at wrap points and for
		/// the last line, so a line ended by an explicit '\n' is not counted.
		/// </summary>
		string wrap_text(string value, out int line, out int len)
		{
			line = 1;
			len = 0;
			int length = 0;
			bool inside = false;
			for (int i = 0; i < value.Length; ++i)
			{
				if (value[i] == '\n')
				{
					line++;
					length = 0;
				}
				else
				{
					if (value[i] == '[')
						inside = true;
					if (!inside)
					{
						length += value[i] < 256 ? 1 : 2;
						if (length > single_len)
						{
							len += length;
							length = 0;
							value = value.Insert (i, "\n");
							i++;
							line++;
						}
					}
					else
					{
						if (value[i] == ']')
							inside = false;
					}
				}
			}
			len += length;
			return value;
		}
		
		public List<string> items { set {
				if (value == null || value.Count <= 0)
				{
					more_line = 0;
					mPanelItem[0].gameObject.SetActive (false);
					mPanelItem[1].gameObject.SetActive (false);
				}
				else
				{
					// value holds pairs of texture name and label. A count divisible by 4 means an
					// even number of items, so slot 3's sprite is shown.
					bool single = value.Count % 4 == 0;
					mSpriteItem[3].gameObject.SetActive (single);
					mTextItem[3].text = null;
					int offset = 0;
					// Up to two items use slots 2–3 in the second panel. More use slots 0–3 in
					// both panels.
					if (value.Count <= 4)
					{
						mPanelItem[0].gameObject.SetActive (false);
						mPanelItem[1].gameObject.SetActive (true);
						more_line = 1;
						offset = 2;
					}
					else
					{
						mPanelItem[0].gameObject.SetActive (true);
						mPanelItem[1].gameObject.SetActive (true);
						more_line = 2;
						offset = 0;
					}
					
					for (int i = 0; i < value.Count / 2; ++i)
					{
						Game.resource.AssignTexture ("Item/" + value[i * 2 + 0], mSpriteItem[i + offset]);
						mTextItem[i + offset].text = value[i * 2 + 1];
					}
				}
			} }
		
		public string bottom_message { set {
				int line, len;
				value = wrap_text (value, out line, out len);
				if (mPanelMoney.gameObject.activeSelf)
				{
					// Moves the money row down 18 px per line. It moves 4 px more when the first
					// item panel is hidden, and 12 px less when no amount is shown.
					mPanelMoneyAnchor.pixelOffset.y += 18 * line + (mPanelItem[0].gameObject.activeSelf ? 0 : 4);
					if (mTextMoneyValue.text == string.Empty)
						mPanelMoneyAnchor.pixelOffset.y -= 12;
				}
				if (line == 1 && len < single_len)
				{
					// Pads a short single line with spaces out to full width.
					for (int i = len; i < single_len; ++i)
					{
						value += " ";
					}
				}
				mTextMessage.text += ("\n" + DefaultColor + value + "[-]");
			} }
		
		public string message { set {
				int line, len;
				value = wrap_text (value, out line, out len);
				if (more_line == 0 && line == 1 && len < single_len && center_single_line)
				{
					// Example: len=10 gives left=5, start=8 and end=14, so 8+10+14 fills all 32
					// columns.
					int left = len / 2;
					int start = single_middle - left;
					if (start < 0) start = 0;
					int end = single_len - start - len;
					for (int i = 0; i < start; ++i)
					{
						value = " " + value;
					}
					for (int i = 0; i < end; ++i)
					{
						value += " ";
					}
					value += "\n";
				}
				if (mPanelMoney.gameObject.activeSelf)
				{
					if (mTextMoneyValue.text == string.Empty)
					{
						// With no amount, more_line drops to -1 when there were no items. That
						// matches no case, so no padding is added.
						mPanelMoneyAnchor.pixelOffset.y = 0;
						more_line --;
					}
					else
						mPanelMoneyAnchor.pixelOffset.y = 14;
					// Blank lines reserve room below the text for the money row and item rows.
					switch (more_line)
					{
					case 0:
						value += "\n\n";
						break;
					case 1:
						value += "\n\n\n\n";
						mPanelMoneyAnchor.pixelOffset.y += 8;
						break;
					case 2:
						value += "\n\n\n\n\n";
						break;
					}
					more_line = 0;
				}
				mTextMessage.text = DefaultColor + value + "[-]";
				// Resetting this lets a caller's false apply to one message only.
				center_single_line = true;
			} }
		
		public uint money { set {
				// Zero gives empty text, which the other setters treat as "no money".
				mTextMoneyValue.text = value > 0 ? value.ToString () : string.Empty;
			} }
		
		public Game.MessageType type {
			set
			{
				if (value == Game.MessageType.INFO)
					Game.resource.AssignTexture ("Icon/SignInfo", mSpriteIcon);
				else
					Game.resource.AssignTexture ("Icon/SignAsk", mSpriteIcon);
			}
		}
		
		public Game.MoneyType moneyType {
			set
			{
				if (value == Game.MoneyType.DIAMONDS)
					Game.resource.AssignTexture ("Icon/IconDiamonds", mSpriteMoneyIcon);
				else if (mTextMoneyValue.text != string.Empty)
					Game.resource.AssignTexture ("Icon/IconCoin", mSpriteMoneyIcon);
				else
					mSpriteMoneyIcon.mainTexture = null;
			}
		}
		
		public int buttonCount { set {
				if (value == 0)
				{
					mButtonYes.gameObject.SetActive (false);
					mButtonNo.gameObject.SetActive (false);
				}
				else if (value == 1)
				{
					mButtonYes.GetComponent<UIAnchor>().pixelOffset.x = 0;
					mButtonYes.gameObject.SetActive (true);
					mButtonNo.gameObject.SetActive (false);
				}
				else
				{
					// With two buttons, Yes shifts 60 px left to make room for No. With one, it is
					// centred.
					mButtonYes.GetComponent<UIAnchor>().pixelOffset.x = -60;
					mButtonYes.gameObject.SetActive (true);
					mButtonNo.gameObject.SetActive (true);
				}
			} }
		
		OnButtonClicked _clicked;
		public OnButtonClicked clicked {
			
			set
			{
				_clicked = value;
			}
			
		}
	}
}
