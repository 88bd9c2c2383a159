// Stand-in for the NGUI plug-in: the text input field.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A text input field: holds value (a change runs onChange), the placeholder text and the validator.
/// Submit() runs onSubmit, as the Enter key does.
/// </summary>
public class UIInput : UIWidgetContainer
{
	public delegate char OnValidate(string text, int charIndex, char addedChar);

	string mValue = string.Empty;

	public string defaultText = string.Empty;
	public bool isSelected;
	public OnValidate onValidate;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	public string value
	{
		get { return mValue; }
		set
		{
			if (value == null) value = string.Empty;
			if (mValue == value) return;
			mValue = value;
			EventDelegate.Execute(onChange);
		}
	}

	public void Submit()
	{
		EventDelegate.Execute(onSubmit);
	}
}
