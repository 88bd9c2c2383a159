/*
 * Appends submitted chat text, stripped of NGUI symbol codes, to a history list under a nickname.
 */
using UnityEngine;

[RequireComponent(typeof(UIInput))]
public class ChatInputField : MonoBehaviour 
{
	public UITextList historyList;
	public string nickName = "Cubes";
	private UIInput mInput;

	void Start()
	{
		mInput = GetComponent<UIInput>();
	}

	void  OnSubmit()
	{
		if(historyList != null)
		{
			string text = NGUIText.StripSymbols(mInput.value);
			if(!string.IsNullOrEmpty(text))
			{
				// [808080] tints the nickname grey and [-] ends that colour before the message.
				historyList.Add("[808080]" + nickName + "[-]:" + text);
				mInput.value = string.Empty;
				mInput.isSelected = false;
			}
		}
	}
}
