/*
 * Sets up a dialog with a caption, a message, button labels, an icon chosen by Type and an
 * optional background cover. setText fills in the content, setButtonCount shows zero, one or two
 * buttons and moves them into place, and setButtonDelegate replaces their click handlers. The
 * three setters do not depend on each other, so they can be called in any order. All of them rely
 * on the public references being assigned in the inspector.
 */
using UnityEngine;

public class DialogBox : MonoBehaviour 
{
	public enum Type
	{
		Ask = 0,	// 疑问
		Info,		// 信息
		Alert,		// 警告
		Running,	// 运行，一个提示运行中的动画
		Max
	}

	public UIButton mLeftButton;
	public UIButton mRightButton;
	public UILabel mCaption;
	public UILabel mMessage;
	public UISprite mIcon;
	public UISprite mCover;
	public UISprite mIconAnimation;
	
	// Use this for initialization
	void Start () 
	{
	
	}

	public void setText(string caption, string message, string leftButton, string rightButton, DialogBox.Type type, bool showCover)
	{
		mCaption.text = caption;
		mMessage.text = message;

		// A null or empty label leaves the button's existing text unchanged.
		if(leftButton != null && leftButton != string.Empty)
		{
			// Each button needs a child named Label that carries a UILabel.
			GameObject root = mLeftButton.transform.FindChild("Label").gameObject;
			UILabel label = root.GetComponent<UILabel>();
			label.text = leftButton;
		}
		if(rightButton != null && rightButton != string.Empty)
		{
			GameObject root = mRightButton.transform.FindChild("Label").gameObject;
			UILabel label = root.GetComponent<UILabel>();
			label.text = rightButton;
		}

		// 显示icon
		if(type == Type.Running)
		{
			mIcon.gameObject.SetActive(false);
			mIconAnimation.gameObject.SetActive(true);
		}
		else
		{
			mIcon.gameObject.SetActive(true);
			mIconAnimation.gameObject.SetActive(false);
			// Type.Max matches neither branch, so the icon keeps its previous sprite.
			if(type == Type.Ask)
			{
				mIcon.spriteName = "ask";
			}
			else if(type == Type.Info || type == Type.Alert)
			{
				mIcon.spriteName = "info";
			}
		}

		// 显示或隐藏背景遮照
		if(showCover)
		{
			mCover.gameObject.SetActive(true);
		}
		else
		{
			mCover.gameObject.SetActive(false);
		}
	}

	public void setButtonCount(int count)
	{
		if(count == 0)
		{
			// 没有按钮
			mLeftButton.gameObject.SetActive(false);
			mRightButton.gameObject.SetActive(false);
		}
		else if(count == 1)
		{
			// 只有一个按钮
			mLeftButton.gameObject.SetActive(true);
			mRightButton.gameObject.SetActive(false);
			Vector3 p = mLeftButton.transform.position;
			// The single button is centred horizontally, 78 units below the dialog origin in the
			// dialog's local space.
			p.x = 0.0f;
			p.y = -78.0f;
			p = this.transform.TransformPoint(p);
			mLeftButton.transform.position = p;
		}
		else
		{
			// 两个按钮（默认)
			mLeftButton.gameObject.SetActive(true);
			mRightButton.gameObject.SetActive(true);
			Vector3 p = mLeftButton.transform.position;
			// The two buttons sit 77 units on either side of the centre, mirrored.
			p.x = -77.0f;
			p.y = -78.0f;
			p = this.transform.TransformPoint(p);
			mLeftButton.transform.position = p;
			p = mRightButton.transform.position;
			p.x = 77.0f;
			p.y = -78.0f;
			p = this.transform.TransformPoint(p);
			mRightButton.transform.position = p;
		}
	}

	public void setButtonDelegate(EventDelegate left, EventDelegate right)
	{
		if(left != null)
		{
			// Clearing first leaves the given delegate as the only handler; a null argument leaves
			// that button's handlers untouched.
			mLeftButton.onClick.Clear();
			mLeftButton.onClick.Add(left);
		}
		if(right != null)
		{
			mRightButton.onClick.Clear();
			mRightButton.onClick.Add(right);
		}
	}

	// Update is called once per frame
	void Update () 
	{
	
	}
}
