/*
 * Handles character creation: the player picks a head entry and types a name, then sends a create
 * request to the server. Start wires the buttons and makes the first head the current choice.
 * Clicking a head moves the selected flag to it. Clicking create checks the name, then sends it
 * with the chosen head's gender and face.
 */
using UnityEngine;
using Game;
using Beltefen;

namespace Game {
public class createRoleHelper : MonoBehaviour {

	public userCreateHead[] userHead = new userCreateHead[6];
	userCreateHead currentSelected;
	public UIButton btnCreate = null;
	public UIInput createUsername = null;
	// Use this for initialization
	void Start () {
		UIEventListener.Get(btnCreate.gameObject).onClick = OnPlayerCreateClicked;
		for (int i = 0; i < userHead.Length; i++)
			UIEventListener.Get(userHead[i].gameObject).onClick = OnPlayerHeadClicked;
		currentSelected = userHead [0];
	}

	void OnEnable()
	{
        Game.DoUiHelper(true, this.gameObject);
        Umeng.Analytics.PageBegin("CreateRole");
	}

	void OnDisable()
	{
        Game.DoUiHelper(false, this.gameObject);
        Umeng.Analytics.PageEnd("CreateRole");
	}

	public void OnPlayerHeadClicked(GameObject btn)
	{
		userCreateHead head = btn.GetComponent<userCreateHead> ();
		// Clicking the head that is already chosen does nothing, so its flag is not cleared and
		// set again.
		if (head == currentSelected)
			return;
		currentSelected.selected = false;
		currentSelected = head;
		currentSelected.selected = true;
	}
	public void OnPlayerCreateClicked(GameObject btn)
	{
		if (createUsername.value.Length < 2) {
			Game.MsgBox("角色创建", "请至少输入2个字", Game.MessageType.INFO, null, "确定");
			return;
		} else if (createUsername.value.IndexOfAny(new char[]{' ', '\\', '\'', '"', '.', ',', ';', ':', '?' }) >= 0) {
			Game.MsgBox("角色创建", "名称中禁止出现空格及以下字符\n \\ ' \" . , ; : ?", Game.MessageType.INFO, null, "确定");
			return;
		}
		PlayerCreateRequest request = new PlayerCreateRequest();
		request.name = createUsername.value;
		request.gender = currentSelected.gender;
		request.head = currentSelected.face;
		Game.network.Send (request);
		// The waiting indicator comes up only after the request has gone out; both rejection paths
		// return before it.
		Game.ShowWaiting (true);
	}
}
}
