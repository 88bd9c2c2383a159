// Stand-in for the NGUI plug-in: buttons, toggles, popup lists and the click sound.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Base of the widgets that take touches without drawing (buttons, bars, toggles...).</summary>
public class UIWidgetContainer : MonoBehaviour { }

/// <summary>A button's colours per state, and the object they tint.</summary>
public class UIButtonColor : UIWidgetContainer
{
	GameObject mTweenTarget;

	public Color defaultColor = Color.white;
	public Color hover = Color.white;
	public Color pressed = Color.white;
	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	/// <summary>The object tinted by the button; the button's own object unless set.</summary>
	public GameObject tweenTarget
	{
		get { return mTweenTarget != null ? mTweenTarget : gameObject; }
		set { mTweenTarget = value; }
	}
}

/// <summary>A clickable button: a click runs its onClick delegates while it is enabled.</summary>
public class UIButton : UIButtonColor
{
	bool mIsEnabled = true;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	public virtual string normalSprite { get; set; }

	/// <summary>A disabled button ignores clicks (UICamera.Notify delivers nothing to its object).</summary>
	public virtual bool isEnabled
	{
		get { return enabled && mIsEnabled; }
		set { mIsEnabled = value; }
	}

	protected virtual void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}

/// <summary>A check box: a click flips value; a change runs onChange.</summary>
public class UIToggle : UIWidgetContainer
{
	bool mValue;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	public bool value
	{
		get { return mValue; }
		set
		{
			if (mValue == value) return;
			mValue = value;
			EventDelegate.Execute(onChange);
		}
	}

	void OnClick()
	{
		if (enabled) value = !value;
	}
}

/// <summary>A drop-down list: choosing an item sets value and runs onChange with current set.</summary>
public class UIPopupList : UIWidgetContainer
{
	string mValue;

	/// <summary>The list whose onChange is running.</summary>
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	public string value
	{
		get { return mValue; }
		set
		{
			if (mValue == value) return;
			mValue = value;
			UIPopupList old = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = old; }
		}
	}
}

/// <summary>Plays its clip; sound is not rendered, the clip and settings are held.</summary>
public class UIPlaySound : MonoBehaviour
{
	public AudioClip audioClip;
	public float volume = 1f;
	public float pitch = 1f;

	public void Play()
	{
		NGUITools.PlaySound(audioClip, volume, pitch);
	}
}
