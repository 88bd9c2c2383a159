/*
 * Top bar showing coin and diamond totals. OnEnable refreshes the labels, subscribes to change
 * events, registers the close button with the guide and pushes an escape handler; OnDisable undoes
 * each of these. The add buttons open shop pages, and close hides the parent object.
 */
using UnityEngine;

namespace Game
{
public class titleBarHandler : MonoBehaviour {
	public UILabel textCoinValue;
	public UILabel textDiamondsValue;
	public UIButton btnCoinAdd;
	public UIButton btnDiamondsAdd;
	public UIButton btnClose;
	// Use this for initialization

	public bool showClose
	{
		get{
			return btnClose.gameObject.activeSelf;
		}
		set{
			btnClose.gameObject.SetActive(value);
		}
	}
	void Start () {
		UIEventListener.Get(btnCoinAdd.gameObject).onClick = onCoinAddClicked;
		UIEventListener.Get(btnDiamondsAdd.gameObject).onClick = onDiamondsAddClicked;
		UIEventListener.Get(btnClose.gameObject).onClick = onCloseClicked;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	void OnEnable()
	{
		textCoinValue.text = Game.player.coin.ToString();
		textDiamondsValue.text = Game.player.diamonds.ToString();

		Game.player.onCoinChanged += onCoinChanged;
		Game.player.onDiamondsChanged += onDiamondsChanged;

		if(Game.guide != null)
		{
			Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_PANEL_CLOSE,btnClose.transform);
		}
		// Escape runs the same path as pressing the close button.
		Game.PushEscapeClicked(OnClose);
	}
	void OnDisable()
	{
		Game.player.onCoinChanged -= onCoinChanged;
		Game.player.onDiamondsChanged -= onDiamondsChanged;
		if(Game.guide != null)
		{
			Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_PANEL_CLOSE);
		}
		Game.PopEscapeClicked(OnClose);
	}

	void OnClose()
	{
		onCloseClicked(btnClose.gameObject);
	}
	void onCoinChanged(ulong newValue,ulong oldValue)
	{
		textCoinValue.text = newValue.ToString();
	}
	void onDiamondsChanged(ulong newValue,ulong oldValue)
	{
		textDiamondsValue.text = newValue.ToString();
	}
	void onCoinAddClicked(GameObject btn)
	{
		shopHandler.instance.ShowPage((int)Game.player.sg_shop_coin_start_page);
	}
	void onDiamondsAddClicked(GameObject btn)
	{
		shopHandler.instance.ShowPage((int)Game.player.sg_shop_diamonds_start_page);
	}
	void onCloseClicked(GameObject btn)
	{
		// Hiding the parent also disables this component, and its OnDisable then does the cleanup.
		transform.parent.gameObject.SetActive(false);
	}
}

}
