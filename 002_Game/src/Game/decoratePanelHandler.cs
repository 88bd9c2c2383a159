/*
 * A panel for choosing decorations, one per decoration slot, which previews each choice on the
 * home UI and saves changes to the server. The panel is created on first access to instance.
 * Enabling it resets the group and container tabs, copies the player's saved decoration ids into
 * the pending ids and builds the item list. Clicking a row changes the pending choice and its
 * preview. Saving sends only the slots that differ, after a cost check and confirmation when some
 * picked items are not in the bag. Disabling restores the saved look, unsubscribes the event
 * handlers and destroys the panel.
 */
using System.Collections.Generic;
using Beltefen;
using UnityEngine;

namespace Game
{
	public class decoratePanelHandler : MonoBehaviour
	{
		/// <summary>
		/// Cleared in OnDisable when the panel is destroyed, so the next read of instance builds a
		/// new panel.
		/// </summary>
		private static decoratePanelHandler _instance;
		private static string uiName = "decoratePanel";
		private static bool destroyOnDisable = true;
		public static decoratePanelHandler instance {
			get {
				if(_instance == null)
					_instance = Game.resource.AddPanel<decoratePanelHandler>(uiName);
				return _instance;
			}
		}
		/// <summary>
		/// Unlike instance, reading this never creates the panel.
		/// </summary>
		public static bool IsActiveSelf {
			get { return _instance != null; }
		}

		public GameObject panelCharacter;

		public UIButton btnBack;
		public UIButton btnSave;

		/// <summary>
		/// Start wires exactly six group buttons and two container buttons, so the inspector must
		/// fill both arrays fully.
		/// </summary>
		public decorateGroupButton[] btnGroups = new decorateGroupButton[6];
		public decorateContainerButton[] btnContainers = new decorateContainerButton[2];
		private decorateGroupButton currentButton;
		private decorateContainerButton currentContainer;
		/// <summary>
		/// Indexed by the DecorateType cast to int. The row references are dropped on every
		/// RefreshList, while currentSelectItemId keeps the pending ids across rebuilds and is what
		/// saving compares.
		/// </summary>
		private decorateItem[] currentSelectItem = new decorateItem[5];
		private uint[] currentSelectItemId = new uint[5];

		public GameObject panelSelf;

		public UIGrid listRoot;
		public UIScrollView list;
		public UIScrollBar listBar;
		public GameObject prefabItem;

		/// <summary>
		/// Prefers the selected row's id and falls back to the stored pending id once RefreshList
		/// has cleared the row references.
		/// </summary>
		public uint GetCurrentDecorateItem(DecorateType type)
		{
			if(currentSelectItem[(int)type] != null)
				return currentSelectItem[(int)type].item.id;
			return currentSelectItemId[(int)type];
		}

		/// <summary>
		/// The slot comes from the item's type. Clicking the already selected row returns early.
		/// Otherwise the previous row in that slot is deselected, and the new id is recorded and
		/// previewed on the home UI.
		/// </summary>
		public void SetSelectedItem(decorateItem i)
		{
			decorateItem t = currentSelectItem[(int)i.item.type];
			if(t == i)return;
			if(t != null)t.selected = false;
			currentSelectItem[(int)i.item.type] = i;
			i.selected = true;
			currentSelectItemId[(int)i.item.type] = i.item.id;
            homeUiHandler.instance.SetDecoreate(i.item.type, i.item.res);
		}

		/// <summary>
		/// For each slot whose pending id differs from the player's saved id, the pending id is
		/// reset to the saved one and re-previewed. The preview uses null when the id has no
		/// DecorateData. The list is rebuilt afterwards.
		/// </summary>
		public void Refresh()
		{
			for(int i=0;i<(int)DecorateType.DECORATE_COUNT;i++)
			{
				if(currentSelectItemId[i] != Game.player._decorate[i])
				{
					currentSelectItemId[i] = Game.player._decorate[i];
					DecorateData otd = Game.itemmgr.GetItemData(Game.player._decorate[i]) as DecorateData;
					homeUiHandler.instance.SetDecoreate((DecorateType)i, otd == null?null:otd.res);
				}
			}
			RefreshList();
		}

		void Start()
		{
			UIEventListener.Get(btnBack.gameObject).onClick = OnBackClicked;
			UIEventListener.Get(btnSave.gameObject).onClick = OnSaveClicked;

			for(int i=0;i<6;i++)
				UIEventListener.Get(btnGroups[i].gameObject).onClick = OnGroupClicked;
			for(int i=0;i<2;i++)
				UIEventListener.Get(btnContainers[i].gameObject).onClick = OnContainerClicked;

			// The panel is scaled by the inverse of Game.scale_rate. For example, a rate of 2
			// gives scale 0.5 and a y offset of 37.5.
			panelSelf.transform.localScale = new Vector3(1.0f / Game.scale_rate, 1.0f / Game.scale_rate, 1.0f / Game.scale_rate);
			panelSelf.transform.localPosition = new Vector3(0, 75.0f / Game.scale_rate, 0);
		}
		
		// Update is called once per frame
		void Update ()
		{
		}

		/// <summary>
		/// The tabs must be reset before RefreshList, which reads currentContainer.type and
		/// currentButton.type.
		/// </summary>
		private void OnEnable()
		{
			panelCharacter.SetActive(false);
			if(currentButton != null)
				currentButton.selected = false;
			currentButton = btnGroups[0];
			currentButton.selected = true;

			if(currentContainer != null)
				currentContainer.selected = false;
			currentContainer = btnContainers[0];
			currentContainer.selected = true;

			for(int i=0;i<(int)DecorateType.DECORATE_COUNT;i++)
			{
				currentSelectItemId[i] = Game.player._decorate[i];
			}
			RefreshList();
			// These subscriptions and the escape handler are undone in OnDisable.
			Game.bag.onBagSlotUpdate += OnBagSlotUpdate;
			Game.bag.onItemDelete += OnItemDelete;
			Game.PushEscapeClicked(OnClose);
			if(Game.guide!=null)
				Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_PANEL_CLOSE, btnBack.transform);
		}

		/// <summary>
		/// Rebuilding the preview from the player's saved ids discards any unsaved picks.
		/// </summary>
		private void OnDisable()
		{
			panelCharacter.SetActive(true);
			for(int i=0;i<(int)DecorateType.DECORATE_COUNT;i++)
			{
				DecorateData otd = Game.itemmgr.GetItemData(Game.player._decorate[i]) as DecorateData;
				homeUiHandler.instance.SetDecoreate((DecorateType)i, otd == null ? null : otd.res);
			}
			Game.bag.onBagSlotUpdate -= OnBagSlotUpdate;
			Game.bag.onItemDelete -= OnItemDelete;
			Game.PopEscapeClicked(OnClose);
			if(Game.guide!=null)
			{
				Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_PANEL_CLOSE);
				Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_CLOSE, "decorate");
			}
			// Clearing _instance before destroying lets the instance getter create a fresh panel
			// later.
			if(destroyOnDisable)
			{
				_instance = null;
				DestroyObject(gameObject);
				Resources.UnloadUnusedAssets();
			}
		}

		/// <summary>
		/// The escape key takes the same path as the Back button.
		/// </summary>
		private void OnClose()
		{
			OnBackClicked(btnBack.gameObject);
		}

		private void OnBagSlotUpdate(int pos, ItemBase i)
		{
			if(i!=null)
				RefreshList();
		}

		/// <summary>
		/// Items that are not decorations are ignored. At most one slot holding the deleted id is
		/// cleared, both saved and pending, and its preview is removed.
		/// </summary>
		private void OnItemDelete(ItemBase ib)
		{
			DecorateData dd = ib.data as DecorateData;
			if(dd == null)return;
			for(int i=0;i<(int)DecorateType.DECORATE_COUNT;i++)
			{
				if(Game.player._decorate[i] == dd.id)
				{
					Game.player._decorate[i] = 0;
					currentSelectItemId[i] = 0;
					homeUiHandler.instance.SetDecoreate((DecorateType)i, null);
					break;
				}
			}
			RefreshList();
		}

		/// <summary>
		/// Clicking the current group again does nothing. Any other group swaps the highlight and
		/// rebuilds the list.
		/// </summary>
		private void OnGroupClicked(GameObject btn)
		{
			decorateGroupButton c = btn.GetComponent<decorateGroupButton>();
			if(c == currentButton)return;
			if(currentButton != null)
				currentButton.selected = false;
			currentButton = c;
			currentButton.selected = true;
			RefreshList();
		}

		private void OnContainerClicked(GameObject btn)
		{
			decorateContainerButton c = btn.GetComponent<decorateContainerButton>();
			if(c == currentContainer)return;
			if(currentContainer != null)
				currentContainer.selected = false;
			currentContainer = c;
			currentContainer.selected = true;
			RefreshList();
		}

		private void OnBackClicked(GameObject btn)
		{
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Only changed slots go into the request. Picked items not found in the bag add their
		/// price to the diamond total when money_type is 1, and to the coin total otherwise. For
		/// example, an unowned coin item of 100 and an unowned diamond item of 20 give totals of
		/// 100 and 20, which leads to the combined prompt.
		/// </summary>
		private void OnSaveClicked(GameObject btn)
		{
			DecorateRequest drsp = new DecorateRequest();
			uint totalCoin = 0;
			uint totalDiamond = 0;
			for(int i=0;i<(int)DecorateType.DECORATE_COUNT;i++)
			{
				if(currentSelectItemId[i] != Game.player._decorate[i])
				{
					drsp.items.Add(new DecorateItem()
						              {
							type = (DecorateType)i,
							item = (int)currentSelectItemId[i],
						});
					if(Game.bag.GetDecorateItem(currentSelectItemId[i]) == null)
					{
						DecorateData dd = Game.itemmgr.GetItemData(currentSelectItemId[i]) as DecorateData;
						if(dd.money_type == 1)
							totalDiamond += (uint)dd.money;
						else
							totalCoin += (uint)dd.money;
					}
				}
			}
			if(totalCoin > 0 || totalDiamond > 0)
			{
				if(Game.guide!=null)
				{
					// The guide can veto the spend: a false result aborts saving.
					if (totalCoin > 0 && !Game.guide.OnGuideEvent (GuideEvent.GE_COIN_COST, totalCoin.ToString ()))
						return;
					if (totalDiamond > 0 && !Game.guide.OnGuideEvent (GuideEvent.GE_DIAMONDS_COST, totalDiamond.ToString ()))
						return;
				}
				// The coin shortfall is checked before the diamond shortfall. Either one only
				// shows a message and sends nothing.
				if (totalCoin > Game.player.coin)
				{
					Game.MsgBoxWithMoney("购买装饰", "购买当前装饰需要花费", "您当前的金币不足，无法购买！", Game.MessageType.INFO, Game.MoneyType.COIN, totalCoin, null, "确定");
				}
				else if (totalDiamond > Game.player.diamonds)
				{
					Game.MsgBoxWithMoney("购买装饰", "购买当前装饰需要花费", "您当前的钻石不足，无法购买！", Game.MessageType.INFO, Game.MoneyType.DIAMONDS, totalDiamond, null, "确定");
				}
				else if(totalCoin != 0 && totalDiamond != 0)
				{
					List<string> prices = new List<string>();
					prices.Add("888");
					prices.Add(totalDiamond.ToString());
					prices.Add("666");
					prices.Add(totalCoin.ToString());
					// The request is sent only on YES, and the panel stays open afterwards.
					Game.MsgBoxWithItem("购买装饰", "购买当前装饰需要花费", "是否购买？", Game.MessageType.ASK, Game.MoneyType.COIN, 0, prices, 
					delegate(MessageBox.ButtonType type) {
						if(type == MessageBox.ButtonType.YES)
						{
							Game.network.Send(drsp);
						}},"确定");
				}
				else if(totalCoin > 0)
				{
					Game.MsgBoxWithMoney("购买装饰", "购买当前装饰需要花费", "是否购买？", Game.MessageType.ASK, Game.MoneyType.COIN, totalCoin, 
						delegate(MessageBox.ButtonType type) {
						if(type == MessageBox.ButtonType.YES)
						{
							Game.network.Send(drsp);
						}},"确定");
				}
				else
				{
					Game.MsgBoxWithMoney("购买装饰", "购买当前装饰需要花费", "是否购买？", Game.MessageType.ASK, Game.MoneyType.DIAMONDS, totalDiamond, 
						delegate(MessageBox.ButtonType type) {
						if(type == MessageBox.ButtonType.YES)
						{
							Game.network.Send(drsp);
						}},"确定");
				}
				// Every paid path returns here, so the direct send below happens only when every
				// picked item is already owned.
				return;
			}
			// With no changes, Save simply closes the panel.
			if(drsp.items.Count > 0)
			{
				Game.network.Send(drsp);
			}
			else
			{
				gameObject.SetActive(false);
			}
		}

		private void RefreshList()
		{
			// The row references are cleared first because the rows are about to be destroyed.
			for(int i=0;i<(int)DecorateType.DECORATE_COUNT;i++)
				currentSelectItem[i] = null;
			for(int i=0;i<listRoot.transform.childCount;i++)
				GameObject.Destroy(listRoot.transform.GetChild(i).gameObject);
			// SHOP lists the full catalogue for the group; the other container lists only
			// owned bag items.
			if(currentContainer.type == decorateContainerButton.Type.SHOP)
			{
				List<DecorateData> ld = Game.itemmgr.GetDecorateList(currentButton.type);
				for(int i=0;i<ld.Count;i++)
				{
					decorateItem ij = NGUITools.AddChild(listRoot.gameObject, prefabItem).GetComponent<decorateItem>();
					ij.SetData(ld[i]);
					UIEventListener.Get(ij.gameObject).onClick = OnDecorateItemClicked;
				}
			}
			else
			{
				// This branch lists only bag items of the current group's type.
				List<ItemBase> ld = Game.bag.GetDecorateItem(currentButton.type);
				for(int i=0;i<ld.Count;i++)
				{
					decorateItem ij = NGUITools.AddChild(listRoot.gameObject, prefabItem).GetComponent<decorateItem>();
					ij.SetData(ld[i]);
					UIEventListener.Get(ij.gameObject).onClick = OnDecorateItemClicked;
				}
			}
            // After the grid lays out its new rows, OnReposition scrolls the list back to the
            // start.
            listRoot.onReposition = OnReposition;
            listRoot.repositionNow = true;
        }

        private void OnReposition()
        {
            listBar.value = 0;
            list.UpdatePosition();
        }

		/// <summary>
		/// A row click is routed through SetSelectedItem, so selection and preview stay in step.
		/// </summary>
		private void OnDecorateItemClicked(GameObject btn)
		{
			decorateItem ij = btn.GetComponent<decorateItem>();
			SetSelectedItem(ij);
		}
	}
}
