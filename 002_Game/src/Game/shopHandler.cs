/*
 * Runs the shop panel. It fetches the goods list from the server and shows it in a swipeable strip
 * of five recycled item slots, four goods per page, with page buttons and inertia that settles on
 * a page. Buying opens a count panel. Coin and diamond goods and the promotion are bought with one
 * server request. Real-money goods first create an order, then either hand it to a channel
 * interface or post a charge form over HTTP and confirm it with a charge request. The panel
 * registers its reply handlers while enabled, and it destroys itself and clears its singleton when
 * disabled.
 */
using UnityEngine;
using System.Collections.Generic;
using dorvaVik.Network;

namespace Game
{
	public class shopHandler : MonoBehaviour
	{
		/// <summary>
		/// Lazily created singleton. OnDisable nulls it, so the next access builds a new panel
		/// through Game.resource.AddPanel.
		/// </summary>
		private static shopHandler _instance;
		public static shopHandler instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = Game.resource.AddPanel<shopHandler>(uiName);
				}
				return _instance;
			}
		}
		static string uiName = "Shop";
		/// <summary>
		/// While true, disabling the panel destroys it, so every opening starts from a fresh object
		/// and a fresh Start.
		/// </summary>
		static bool destroyOnDisable = true;

		public GameObject prefabPageButton;

		public UIWidget pageButtonContainer;

		public shopPromotion promotion;

		public GameObject panelCount;
		public UILabel textBuyDesc;
		public UIInput inputBuyCount;
		public UIButton btnBuyCountMinus;
		public UIButton btnBuyCountPlus;
		public UITextureDynamic spriteBuyCostType;
		public UILabel textBuyCost;
		public UIButtonTex btnBuy;
		public UIButton btnClose;

		/// <summary>
		/// Resting y of the goods slots. Slots with no goods to show are parked 500 units below it.
		/// </summary>
		float defaultY = 0;

		/// <summary>
		/// Page requested before the shop list arrived. OnShopReply applies it and resets it to 0.
		/// </summary>
		int _show_page = 0;
		List<Beltefen.ShopReply.Goods> _goods;
		/// <summary>
		/// Total scroll width in pixels: the goods count rounded up to a multiple of four, times
		/// _item_offset.
		/// </summary>
		int _pages;

		/// <summary>
		/// Five slots are recycled as the strip scrolls. Goods index n is always shown in slot n %
		/// 5.
		/// </summary>
		public goodsItem[] goodsItems = new goodsItem[5];
		/// <summary>
		/// Starting x of each slot, indexed by screen position rather than by slot.
		/// </summary>
		float[] defaultGoodsItemPos = new float[5];

		List<pageButton> _page_buttons = new List<pageButton>();

		/// <summary>
		/// Width in pixels of one goods slot. Scroll positions and page targets are all multiples
		/// or sums of it.
		/// </summary>
		static int _item_offset = 136;

		/// <summary>
		/// Pixels scrolled since the last slot recycle. UpdatePageData keeps it in [0,
		/// _item_offset).
		/// </summary>
		int _page_delta;
		/// <summary>
		/// Scroll position the strip settles on: page * 4 * _item_offset + 2 * _item_offset, for
		/// example 816 for page 1.
		/// </summary>
		int _page_target;
		/// <summary>
		/// Current scroll position. Dividing it by _item_offset and subtracting 2 gives the goods
		/// index of the leftmost slot.
		/// </summary>
		int _page_current;
		/// <summary>
		/// Fractional scroll left over after whole pixels are applied, so slow drags still add up.
		/// </summary>
		float _drag_delta;

		bool _drags;
		/// <summary>
		/// Drag velocity. It feeds inertia after release, and clamping at either end or snapping to
		/// the target zeroes it.
		/// </summary>
		Vector3 last_drag = Vector3.zero;
		float _v;

		int _current_page_button = 0;
		float dir_drag = 0;

		/// <summary>
		/// Wires the buttons and the input, hooks drag, press and drop on every slot, then
		/// registers the request/reply pairs and asks for the shop list.
		/// </summary>
		void Start()
		{
			UIEventListener.Get(promotion.btnBuy.gameObject).onClick = OnRush;
			UIEventListener.Get(btnBuy.gameObject).onClick = OnBuyClicked;
			UIEventListener.Get(btnClose.gameObject).onClick = OnCloseClicked;
			UIEventListener.Get(btnBuyCountMinus.gameObject).onPress = OnCountMinusPress;
			UIEventListener.Get(btnBuyCountPlus.gameObject).onPress = OnCountPlusPress;
			inputBuyCount.onChange.Add(new EventDelegate(OnBuyCountChanged));

			// Positions are captured before any scrolling moves the slots. _ShowPage and
			// UpdateGoodsItem restore them later.
			defaultY = goodsItems[0].transform.localPosition.y;
			for (int i = 0; i < 5; i++)
			{
				defaultGoodsItemPos[i] = goodsItems[i].transform.localPosition.x;
				UIEventListener.Get(goodsItems[i].gameObject).onDrag = OnDraged;
				UIEventListener.Get(goodsItems[i].gameObject).onPress = OnPressed;
				UIEventListener.Get(goodsItems[i].gameObject).onDrop = OnDroped;
				goodsItems[i].OnBuy = OnBuy;
			}

			// ChargeRequest is paired with both ShopItemReply and ChargeReply, so a charge may be
			// answered through OnShopItemReply.
			Game.network.RegisterRequestReply(typeof(Beltefen.ShopRequest), typeof(Beltefen.ShopReply));
			Game.network.RegisterRequestReply(typeof(Beltefen.ShopItemRequest), typeof(Beltefen.ShopItemReply));
			Game.network.RegisterRequestReply(typeof(Beltefen.PromotionRequest), typeof(Beltefen.PromotionReply));
			Game.network.RegisterRequestReply(typeof(Beltefen.ChargeRequest), typeof(Beltefen.ShopItemReply));
			Game.network.RegisterRequestReply(typeof(Beltefen.ChargeRequest), typeof(Beltefen.ChargeReply));
			Game.network.RegisterRequestReply(typeof(Beltefen.OrderRequest), typeof(Beltefen.OrderReply));
			Game.network.RegisterRequestReply(typeof(Beltefen.OrderCancelRequest), typeof(Beltefen.OrderCancelReply));

			Beltefen.ShopRequest req = new Beltefen.ShopRequest();
			Game.network.Send(req, 20, null);
		}

		/// <summary>
		/// When the user is not dragging, the strip either coasts on its inertia, creeps toward
		/// _page_target, or, when at rest, syncs the highlighted page button.
		/// </summary>
		void LateUpdate()
		{
			if (!_drags)
			{
				// NGUIMath.SpringDampen decays last_drag each frame and returns this frame's
				// movement. The sign flips because dragging right scrolls back.
				if (last_drag.magnitude > 1)
				{
					Vector3 v = NGUIMath.SpringDampen(ref last_drag, 7, RealTime.deltaTime);
					UpdatePageData(-v.x, true);
					return;
				}
				else if (_page_current != _page_target)
				{
					// A unit push toward the target. In UpdatePageData, move_to_target then jumps
					// the remaining distance once a whole pixel is covered.
					last_drag.x = 1 * (_page_target > _page_current ? -1 : 1);
					Vector3 v = NGUIMath.SpringDampen(ref last_drag, 7, RealTime.deltaTime);
					UpdatePageData(-v.x, true);
				}
				else
				{
					// Page of the target. For example, target 816 gives (6 - 2) / 4 = 1.
					int b_idx = (_page_target / _item_offset - 2) / 4;
					if (b_idx != _current_page_button)
					{
						_page_buttons[b_idx].selected = true;
						_page_buttons[_current_page_button].selected = false;
						_current_page_button = b_idx;
					}
				}
			}

			// Auto-repeat for a held plus or minus button. The first step waits 0.8 s, and later
			// steps come every 0.2 s.
			if (modify)
			{
				modify_delay -= Time.deltaTime;
				if (modify_delay <= 0)
				{
					modify_delay += modify_delay_time;
				}
				else
				{
					return;
				}
				// Step size grows tenfold once the step counter runs out and the new value lands
				// on a multiple of ten times the step. Holding plus from 2 goes 3, 4 … 20, then 30
				// … 100, then 200.
				long new_v = buy_count + modify_dir * modify_acel;
				modify_acel_time--;
				if (modify_acel_time <= 0 && new_v % (modify_acel * 10) == 0)
				{
					modify_acel_time = 8;
					modify_acel *= 10;
				}
				// Hitting 1 or max_buy_count clamps the value and stops the repeat.
				if (new_v <= 1)
				{
					new_v = 1;
					modify = false;
				}
				if (new_v >= max_buy_count)
				{
					new_v = max_buy_count;
					modify = false;
				}
				inputBuyCount.value = new_v.ToString();
			}
		}

		/// <summary>
		/// If the panel is already active, it scrolls straight to the page. Otherwise it stores the
		/// page and activates the panel, and OnShopReply applies the page once the list arrives.
		/// </summary>
		public void ShowPage(int page)
		{
			if (gameObject.activeSelf)
			{
				_ShowPage(page);
			}
			else
			{
				_show_page = page;
				gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Reply handlers are registered only while the panel is enabled. OnDisable removes the
		/// same set.
		/// </summary>
		void OnEnable()
		{
			Game.DoUiHelper(true, gameObject);

			Game.network.Register<Beltefen.ShopReply>(OnShopReply);
			Game.network.Register<Beltefen.ShopItemReply>(OnShopItemReply);
			Game.network.Register<Beltefen.PromotionReply>(OnPromotionReply);
			Game.network.Register<Beltefen.OrderReply>(OnOrderReply);
			Game.network.Register<Beltefen.OrderCancelReply>(OnOrderCancelReply);
			Game.network.Register<Beltefen.ChargeReply>(OnChargeReply);
			Umeng.Analytics.PageBegin(uiName);
		}

		/// <summary>
		/// Reports the close to the guide, then unregisters every reply handler. If
		/// destroyOnDisable is set, it also destroys the panel and drops the singleton.
		/// </summary>
		void OnDisable()
		{
			if (Game.guide != null)
			{
				Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_CLOSE, "shop");
			}

			Game.DoUiHelper(false, gameObject);

			Game.network.UnRegister<Beltefen.ShopReply>(OnShopReply);
			Game.network.UnRegister<Beltefen.ShopItemReply>(OnShopItemReply);
			Game.network.UnRegister<Beltefen.PromotionReply>(OnPromotionReply);
			Game.network.UnRegister<Beltefen.OrderReply>(OnOrderReply);
			Game.network.UnRegister<Beltefen.OrderCancelReply>(OnOrderCancelReply);
			Game.network.UnRegister<Beltefen.ChargeReply>(OnChargeReply);

			if(destroyOnDisable)
			{
				_instance = null;
				DestroyObject(gameObject);
				Resources.UnloadUnusedAssets();
			}
			_show_page = 0;
			Umeng.Analytics.PageEnd(uiName);
		}

		/// <summary>
		/// Refills all five slots for the current scroll position without moving them, after a
		/// purchase may have changed the goods shown.
		/// </summary>
		void RefreshGoodList()
		{
			int offset = _page_current / _item_offset - 2;
			for (int i = 0; i < 5; i++)
			{
				// The offset can be −1 or −2 at the far left. Those indices hide their slot in
				// UpdateGoodsItem.
				int idx = (offset + i) % 5;
				UpdateGoodsItem(goodsItems[idx], offset + i);
			}
		}

		/// <summary>
		/// Stores the goods list, sizes the scroll range, rebuilds the page buttons, then jumps to
		/// the page that ShowPage stored.
		/// </summary>
		void OnShopReply(Connection conn, Beltefen.ShopReply reply)
		{
			promotion.SetData(reply);
			_goods = reply.goods;
			// Example: 10 goods give (13 / 4) * 4 = 12 slots, times 136 = 1632 pixels.
			_pages = (_goods.Count + 3) / 4 * 4 * _item_offset;
			BuildPageButton();

			_ShowPage(_show_page);
			_show_page = 0;
		}

		/// <summary>
		/// Jumps to a page with no animation. It resets the scroll state, lays the five slots out
		/// left to right starting at the page's first goods, and moves the button highlight.
		/// </summary>
		void _ShowPage(int page)
		{
			// Pages past the last button are clamped to the last page.
			if (page >= _page_buttons.Count)
			{
				page = _page_buttons.Count - 1;
			}
			int offset = page * 4;
			int idx = offset % 5;

			_page_delta = 0;
			// The +2 slots offset matches the −2 used wherever a position is turned back into a
			// goods index.
			_page_target = _page_current = page * _item_offset * 4 + _item_offset * 2;

			// For page 1 the offset is 4, so slots 4, 0, 1, 2, 3 take screen positions 0 to 4 and
			// show goods 4 to 8.
			for (int i = 0; i < 5; i++)
			{
				int j = (idx + i) % 5;
				Vector3 v = goodsItems[j].transform.localPosition;
				v.x = defaultGoodsItemPos[i];
				goodsItems[j].transform.localPosition = v;
				UpdateGoodsItem(goodsItems[j], offset+i);
			}
			if (page != _current_page_button)
			{
				_page_buttons[page].selected = true;
				_page_buttons[_current_page_button].selected = false;
				_current_page_button = page;
			}
		}

		/// <summary>
		/// Replaces the page buttons with one per four goods, spaced 20 pixels apart, with the
		/// first one selected.
		/// </summary>
		void BuildPageButton()
		{
			for (int i = 0; i < pageButtonContainer.transform.childCount; i++)
			{
				Destroy(pageButtonContainer.transform.GetChild(i).gameObject);
			}
			_page_buttons.Clear();

			int btn_count = _pages / _item_offset / 4;
			// For 3 buttons, start is −20, giving x positions −20, 0 and 20.
			int start = btn_count / 2 * -20;
			for (int i = 0; i < btn_count; i++)
			{
				pageButton pb = NGUITools.AddChild(pageButtonContainer.gameObject, prefabPageButton).GetComponent<pageButton>();
				pb.transform.localPosition = new Vector3(start + i * 20, 0, 0);
				pb.page = i;
				if (i == 0)
				{
					pb.selected = true;
				}

				UIEventListener.Get(pb.gameObject).onClick = OnPageButtonClicked;
				_page_buttons.Add(pb);
			}
			_current_page_button = 0;
		}

		void OnPageButtonClicked(GameObject btn)
		{
			pageButton pb = btn.GetComponent<pageButton>();
			_ShowPage(pb.page);
		}

		/// <summary>
		/// Shows goods idx in the slot at its resting height. An index outside the list moves the
		/// slot 500 below instead.
		/// </summary>
		void UpdateGoodsItem(goodsItem i, int idx)
		{
			if (idx >= 0 && idx < _goods.Count)
			{
				if (i.transform.localPosition.y != defaultY)
				{
					Vector3 p = i.transform.localPosition;
					p.y = defaultY;
					i.transform.localPosition = p;
				}
				i.SetData(_goods[idx]);
			}
			else if (i.transform.localPosition.y != defaultY - 500)
			{
				Vector3 p = i.transform.localPosition;
				p.y = defaultY - 500;
				i.transform.localPosition = p;
			}
		}

		/// <summary>
		/// Releasing ends the drag so LateUpdate can take over. Pressing clears any leftover
		/// inertia.
		/// </summary>
		public void OnPressed(GameObject obj, bool pressed)
		{
			if (!pressed)
			{
				_drags = false;
			}

			if (pressed)
			{
				last_drag = Vector3.zero;
			}
		}

		void OnDroped(GameObject target, GameObject obj)
		{
			_drags = false;
		}

		/// <summary>
		/// Scrolls by the drag distance and builds up last_drag, which becomes the inertia after
		/// release.
		/// </summary>
		public void OnDraged(GameObject obj, Vector2 offset)
		{
			_drags = true;
			_v = 0;
			Vector3 v = new Vector3(offset.x * 5, 0, 0);
			// The net effect is last_drag += about 1.17 × offset.x per drag event.
			last_drag = Vector3.Lerp(last_drag, last_drag + v * 0.35f, 0.67f);
			UpdatePageData(-offset.x);
		}

		/// <summary>
		/// Moves the strip by pd pixels. It clamps the move to the scroll range and can snap to the
		/// target. When a slot boundary is crossed, it recycles slots and recomputes _page_target.
		/// </summary>
		void UpdatePageData(float pd, bool move_to_target = false)
		{
			float pos_pd = Mathf.Abs(pd);
			// Any single step is limited to 50 pixels, keeping its sign.
			if (pos_pd > 50)
			{
				pd = pos_pd / pd * 50;
			}
			// Only the whole-pixel part is applied. The fraction carries over to the next call.
			_drag_delta += pd;
			int delta = (int)_drag_delta;
			_drag_delta -= delta;
			int need_update_page = _page_current + delta;
			// At either end the move is cut short and the inertia is dropped.
			if (need_update_page < 0)
			{
				need_update_page = 0;
				delta = need_update_page - _page_current;
				last_drag = Vector3.zero;
			}
			else if (need_update_page > _pages)
			{
				need_update_page = _pages;
				delta = need_update_page - _page_current;
				last_drag = Vector3.zero;
			}
			if (move_to_target)
			{
				int update_to_target = need_update_page - _page_target;
				// A step that heads toward the target but stops short of it jumps the rest of the
				// way. For example, current 800, target 816 and delta 10 give (810 − 816) × 10 <
				// 0, so the position becomes 816.
				if (update_to_target * delta < 0)
				{
					need_update_page = _page_target;
					delta = need_update_page - _page_current;
					last_drag = Vector3.zero;
				}
			}
			_page_delta += delta;
			// Scrolling left past a slot boundary brings each goods index that enters on the left
			// into its slot, moved 5 slots to the left.
			if (_page_delta < 0)
			{
				int old_idx = _page_current / _item_offset - 2;
				int idx = need_update_page / _item_offset - 2;
				for (int i = idx; i < old_idx; i++)
				{
					// i is never below −2 because positions are clamped at 0, so i + 5 keeps the
					// modulo non-negative.
					int j = (i + 5) % 5;
					goodsItems[j].transform.localPosition -= new Vector3(_item_offset * 5, 0, 0);
					UpdateGoodsItem(goodsItems[j], i);
				}
				// The target becomes the page holding the new leftmost index. The last block is
				// skipped if it would equal _pages, and 2 slots are added. For example, idx 5
				// gives 544 + 272 = 816.
				_page_target = (idx + 2) / 4 * _item_offset * 4;
				if (_page_target == _pages)
				{
					_page_target -= _item_offset * 4;
				}
				_page_target += _item_offset * 2;
				// Brings _page_delta back into [0, _item_offset) after the recycle.
				do
				{
					_page_delta += _item_offset;
				} while (_page_delta < 0);
			}
			else if (_page_delta >= _item_offset)
			{
				int old_idx = _page_current / _item_offset - 2;
				int idx = need_update_page / _item_offset - 2;
				// Scrolling right is the mirror case: each slot leaving on the left moves 5 slots
				// to the right and shows the goods five places further on.
				for (int i = old_idx; i < idx; i++)
				{
					int j = (i + 5) % 5;
					goodsItems[j].transform.localPosition += new Vector3(_item_offset * 5, 0, 0);
					UpdateGoodsItem(goodsItems[j], i + 5);
				}
				_page_target = (idx + 2) / 4 * _item_offset * 4;
				if (_page_target == _pages)
				{
					_page_target -= _item_offset * 4;
				}
				_page_target += _item_offset * 2;
				do
				{
					_page_delta -= _item_offset;
				} while (_page_delta >= _item_offset);
			}
			_page_current = need_update_page;

			// Every slot shifts by −delta, so the strip follows the finger.
			for (int i = 0; i < 5; i++)
			{
				goodsItems[i].transform.localPosition -= new Vector3(delta, 0, 0);
			}
		}

		/// <summary>
		/// Posts the order to the login server's charge endpoint while a 30-second waiting box is
		/// shown. Only a reply body of exactly "SUCCESS" goes on to SendChargeRequest, and any
		/// other result shows an error and stops.
		/// </summary>
		System.Collections.IEnumerator RequestCharge()
		{
			WWWForm form = new WWWForm();
			form.AddField("key", "CHARGE_KEY_PLACEHOLDER");
			form.AddField("orderId", orderId);
			form.AddField("username", Game.network.GetAccount());
			form.AddField("amount", (int)orderMoney);
			form.AddField("item", buy_id);
			form.AddField("count", (int)buy_count);
			form.AddField("channel", Config.channel);

			Game.network.ShowWaiting(30, OnChargeTimeout);

			WWW www = new WWW(Config.loginServer + "/syvilix/player/charge", form);
			yield return www;

			if (www.error != null)
			{
				Debug.LogWarning("rmb order " + orderId + " buy " + buy_id + " count " + buy_count + " failed:" + www.error);
				Game.MsgBox("充值", "充值错误，网络错误，请稍后重试", Game.MessageType.INFO, null, "确定");
				Game.ShowWaiting(false);
				yield break;
			}
			else if (www.text != "SUCCESS")
			{
				Debug.LogWarning("rmb order " + orderId + " buy " + buy_id + " count " + buy_count + " failed: server return " + www.text);
				Game.MsgBox("充值", "充值错误，支付失败", Game.MessageType.INFO, null, "确定");
				Game.ShowWaiting(false);
				yield break;
			}
			Game.ShowWaiting(false);
			SendChargeRequest();
		}

		bool OnChargeTimeout()
		{
			Game.MsgBox("充值", "充值超时！", Game.MessageType.INFO, null, "确定");
			return true;
		}

		/// <summary>
		/// Asks the game server to credit the order created by OnOrderReply. It uses the stored ids
		/// and money, waits up to 180 with a timeout handler, and records the payment for analytics
		/// with the money divided by 100.
		/// </summary>
		public void SendChargeRequest()
		{
			Beltefen.ChargeRequest req = new Beltefen.ChargeRequest();
			req.id = buy_id;
			req.count = (int)buy_count;
			req.sysOrderId = sysOrderId;
			req.orderId = orderId;
			req.money = orderMoney;

			Game.network.Send(req, 180, OnChargeRequestTimeout);

			Umeng.GA.Pay(orderMoney / 100d, 21+Game.player.pay_channel, orderDiamonds);
			Umeng.Analytics.Event("OrderPay");
		}

		/// <summary>
		/// Only failures are handled here. Codes 204 and 205 mean payment is still being confirmed,
		/// and the goods will arrive later by mail.
		/// </summary>
		void OnChargeReply(Connection conn, Beltefen.ChargeReply reply)
		{
			if (reply.result != 0)
			{
				switch (reply.result)
				{
					case 206:
						Game.MsgBox("订单充值", "该订单已充值，请确认当前的钻石数量。", Game.MessageType.INFO, null, "确定");
						break;
					case 203:
						Game.MsgBox("订单充值", "该订单不存在，充值失败。", Game.MessageType.INFO, null, "确定");
						break;
					case 204:
					case 205:
						Game.MsgBox("订单充值", "该订单后台确认支付中，待确认后将通过邮件将商品发送给您，请稍后。", Game.MessageType.INFO, null, "确定");
						break;
					default:
						Game.MsgBox("订单充值", "订单充值失败，错误码：" + reply.result, Game.MessageType.INFO, null, "确定");
						break;
				}
				Debug.Log("charge order " + reply.orderId + " sysOrderId " + reply.sysOrederId + " failed, error code " + reply.result);
			}
		}

		bool OnChargeRequestTimeout()
		{
			Game.MsgBox("充值", "本次充值消费查询超时，如已支付成功，您的商品稍后将通过邮件发送给您，如有疑问请及时联系客服人员。", Game.MessageType.INFO, null, "确定");
			Debug.Log("charge request timeout " + orderId);
			return true;
		}

		/// <summary>
		/// Clears the previous order's fields, then requests a new order for the chosen goods and
		/// count. The client order id is a fresh GUID of 32 hex digits.
		/// </summary>
		void CreateOrder()
		{
			sysOrderId = 0;
			orderId = string.Empty;
			orderMoney = 0;
			orderDiamonds = 0;

			Beltefen.OrderRequest req = new Beltefen.OrderRequest();
			req.id = buy_id;
			req.count = (int)buy_count;
			req.orderId = System.Guid.NewGuid().ToString("N");
			Game.network.Send(req, 20, null);
		}

		/// <summary>
		/// On success it stores the order details. It then passes the order to the channel
		/// interface or asks the user to pay, which charges or cancels. Known failure codes get a
		/// specific message.
		/// </summary>
		void OnOrderReply(Connection conn, Beltefen.OrderReply reply)
		{
			if (reply.result != 0)
			{
				switch (reply.result)
				{
					case 200:
						Game.MsgBox("下单失败", "订单创建失败，请稍后重试。", Game.MessageType.INFO, null, "确定");
						break;
					case 201:
						Game.MsgBox("下单失败", "当前商品不存在，如有疑问请和客服人员联系。", Game.MessageType.INFO, null, "确定");
						break;
					case 202:
						Game.MsgBox("下单失败", "当前商品暂停售卖，相关调整请关注官方通告。", Game.MessageType.INFO, null, "确定");
						break;
					case 208:
						Game.MsgBox("下单失败", "当前商品无需支付，如有疑问请和客服人员联系。", Game.MessageType.INFO, null, "确定");
						break;
					case 209:
						Game.MsgBox("下单失败", "订单已经创建，请勿重复创建。", Game.MessageType.INFO, null, "确定");
						break;
					default:
						Game.MsgBox("下单失败", "订单创建失败，错误码：" + reply.result, Game.MessageType.INFO, null, "确定");
						break;
				}
				Debug.Log("charge order item " + reply.id + " count " + reply.count + " create failed, error code " + reply.result);
			}
			else
			{
				sysOrderId = reply.sysOrderId;
				orderId = reply.orderId;
				orderMoney = reply.money;
				orderDiamonds = reply.diamonds;
				Debug.Log("charge order create success, item " + buy_id + " count " + buy_count + " orderId " + orderId + " sysOrderId " + sysOrderId + " money " + orderMoney + " diamonds " + orderDiamonds);

				if (channelInterface.isChannel)
				{
					// Here buy_id is used as the index into _goods.
					Beltefen.ShopReply.Goods g = _goods[buy_id];
					channelInterface.OnOrderCreated(g, buy_count, sysOrderId, orderId, orderMoney, orderDiamonds);
				}
				else
				{
					// The price is shown as orderMoney / 100 with integer division.
					Game.MsgBox("支付订单", "支付订单需要花费[ff0000]" + (orderMoney/100) + "[-]可以获得钻石[ff0000]" + orderDiamonds + "[-]，是否支付？（该请求为测试请求，发布服务器上会充值失败）", Game.MessageType.ASK, delegate (MessageBox.ButtonType type)
					{
						if (type == MessageBox.ButtonType.YES)
						{
							StartCoroutine(RequestCharge());
						}
						else
						{
							CancelOrder();
						}
					}, "确定");
				}
				Umeng.Analytics.Event("OrderCreate");
			}
		}

		/// <summary>
		/// Asks the server to cancel the stored order. OnOrderCancelReply clears the fields only on
		/// success.
		/// </summary>
		public void CancelOrder()
		{
			Beltefen.OrderCancelRequest req = new Beltefen.OrderCancelRequest();
			req.orderId = orderId;
			req.sysOrderId = sysOrderId;
			Game.network.Send(req, 20, null);
		}

		void OnOrderCancelReply(Connection conn, Beltefen.OrderCancelReply reply)
		{
			if (reply.result != 0)
			{
				switch (reply.result)
				{
					case 203:
						Game.MsgBox("订单取消", "订单不存在，取消失败。", Game.MessageType.INFO, null, "确定");
						break;
					default:
						Game.MsgBox("订单取消", "订单取消失败，错误号：" + reply.result, Game.MessageType.INFO, null, "确定");
						break;
				}
				Debug.Log("cancel order " + orderId + " failed, error code " + reply.result);
			}
			else
			{
				Debug.Log("cancel order " + orderId);

				sysOrderId = 0;
				orderId = null;
				orderMoney = 0;
				orderDiamonds = 0;

				Umeng.Analytics.Event("OrderCancel");
			}
		}

		/// <summary>
		/// Purchase state shared between the count panel, the order flow and the charge flow.
		/// buy_id −1 marks the promotion.
		/// </summary>
		ulong sysOrderId = 0;
		string orderId = string.Empty;
		uint buy_count = 1;
		int buy_id = -1;
		uint orderMoney = 0;
		uint orderDiamonds = 0;
		/// <summary>
		/// Hides the count panel and sends the purchase. Real-money goods go through CreateOrder.
		/// Otherwise the guide may veto coin or diamond spending first, and then either a shop item
		/// or a promotion request is sent.
		/// </summary>
		void OnBuyClicked(GameObject btn)
		{
			btnBuy.isEnabled = true;
			panelCount.gameObject.SetActive(false);
			if (buy_use_rmb)
			{
				CreateOrder();
			}
			else
			{
				if (Game.guide != null && unit_price_type < 2)
				{
					// The guide event is GE_COIN_COST shifted by the price type, so it is only
					// raised for types 0 and 1.
					if (!Game.guide.OnGuideEvent((GuideEvent)((int)GuideEvent.GE_COIN_COST + unit_price_type), (unit_price * buy_count).ToString()))
					{
						return;
					}
				}
				if (buy_id != -1)
				{
					Beltefen.ShopItemRequest req = new Beltefen.ShopItemRequest();
					req.id = buy_id;
					req.count = (int)buy_count;
					Game.network.Send(req, 20, null);

					if (unit_price_type == 1)
					{
						Umeng.GA.Buy("Goods_" + (buy_id + 1), (int)buy_count, unit_price);
					}
				}
				else //promotion
				{
					Beltefen.PromotionRequest req = new Beltefen.PromotionRequest();
					req.count = (int)buy_count;
					Game.network.Send(req, 20, null);

					if (unit_price_type == 1)
					{
						Umeng.GA.Buy("Goods_" + promotion._p.item, (int)buy_count, unit_price);
					}
				}
			}
		}

		void OnCloseClicked(GameObject btn)
		{
			btnBuy.isEnabled = true;
			panelCount.gameObject.SetActive(false);
		}

		bool modify = false;
		int modify_dir = 0;
		int modify_value = 0;
		int modify_acel = 0;
		int modify_acel_time = 0;
		float modify_delay = 0.3f;
		float modify_delay_time = 0.2f;
		/// <summary>
		/// Pressing steps the count once and starts the LateUpdate auto-repeat. Releasing stops it.
		/// Nothing happens when the count is already at 1.
		/// </summary>
		void OnCountMinusPress(GameObject btn, bool pressed)
		{
			if (!pressed)
			{
				modify = false;
			}
			else
			{
				if (buy_count > 1)
				{
					inputBuyCount.value = (buy_count - 1).ToString();
					modify = true;
					modify_dir = -1;
					modify_acel = 1;
					modify_acel_time = 11;
					modify_delay = 0.8f;
				}
			}
		}

		void OnCountPlusPress(GameObject btn, bool pressed)
		{
			if (!pressed)
			{
				modify = false;
			}
			else
			{
				if (buy_count < max_buy_count)
				{
					inputBuyCount.value = (buy_count + 1).ToString();
					modify = true;
					modify_dir = 1;
					modify_acel = 1;
					modify_acel_time = 11;
					modify_delay = 0.8f;
				}
			}
		}

		uint max_buy_count = 1;
		/// <summary>
		/// Parses the count. Text that doesn't parse counts as 0. Out-of-range values are written
		/// back as 1 or max_buy_count. A valid count shows the total cost and enables Buy only when
		/// the player can afford it.
		/// </summary>
		void OnBuyCountChanged()
		{
			uint parsed_count;
			buy_count = uint.TryParse(inputBuyCount.value, out parsed_count) ? parsed_count : 0;
			if (buy_count < 1)
			{
				inputBuyCount.value = "1";
			}
			else if (buy_count > max_buy_count)
			{
				inputBuyCount.value = max_buy_count.ToString();
			}
			else if (!buy_use_rmb)
			{
				// Price type 0 is paid in coins, and any other type in diamonds.
				ulong player_money = unit_price_type == 0 ? Game.player.coin : Game.player.diamonds;
				uint cost = unit_price * buy_count;
				textBuyCost.text = (player_money >= cost ? "[ffffff]" : "[ff0000]") + cost + "[-]";

				btnBuy.isEnabled = player_money >= cost;
			}
			else
			{
				// Real-money goods show the price with a yuan sign and are always enabled.
				textBuyCost.text = "￥" + unit_price * buy_count;
				btnBuy.isEnabled = true;
			}
		}

		uint unit_price = 0;
		uint unit_price_type = 0;
		bool buy_use_rmb = false;
		/// <summary>
		/// Opens the count panel for normal goods. Diamond goods are refused when Config.payment is
		/// off. Otherwise they use real money and are limited to 1 per order, and all other goods
		/// allow up to 999999.
		/// </summary>
		void OnBuy(Beltefen.ShopReply.Goods goods)
		{
			if (!Config.payment && goods.item == (int)Beltefen.Item.ITEM_TYPE.ITEM_TYPE_DIAMOND)
			{
				Game.MsgBox("充值", Config.payment_notify, Game.MessageType.INFO, null, "确定");
				return;
			}
			panelCount.gameObject.SetActive(true);
			buy_use_rmb = false;
			if (goods.item == (int)Beltefen.Item.ITEM_TYPE.ITEM_TYPE_COIN)
			{
				textBuyDesc.text = "您确认要购买 [c35c27]金币x" + goods.item_count + "[-] 吗？";
			}
			else if (goods.item == (int)Beltefen.Item.ITEM_TYPE.ITEM_TYPE_SLAVE)
			{
				textBuyDesc.text = "您确认要购买 [c35c27]矿工x" + goods.item_count + "[-] 吗？";
			}
			else if (goods.item == (int)Beltefen.Item.ITEM_TYPE.ITEM_TYPE_DIAMOND)
			{
				textBuyDesc.text = "您确认要购买 [c35c27]蓝钻x" + goods.item_count + "[-] 吗？";
				buy_use_rmb = true;
			}
			else
			{
				ItemData item = Game.itemmgr.GetItemData((uint)goods.item);
				textBuyDesc.text = "您确认要购买 [c35c27]" + item.name + "x" + goods.item_count + "[-] 吗？";
			}
			buy_id = goods.id;
			buy_count = 1;
			max_buy_count = (uint)(buy_use_rmb ? 1 : 999999);
			unit_price = (uint)goods.money;
			unit_price_type = (uint)goods.money_type;
			if (!buy_use_rmb)
			{
				spriteBuyCostType.texPath = goods.money_type == (int)Game.MoneyType.COIN ? "Icon/IconCoin" : "Icon/IconDiamonds";
			}
			else
			{
				spriteBuyCostType.texPath = null;
			}
			inputBuyCount.value = buy_count.ToString();
			OnBuyCountChanged();
		}

		/// <summary>
		/// Opens the count panel for the promotion. It sets buy_id to −1 and takes the price from
		/// the promotion, while the description and price type come from the goods entry.
		/// </summary>
		void OnRush(GameObject btn)
		{
			panelCount.gameObject.SetActive(true);
			// promotion._p.item is used as a 1-based index into the goods list.
			Beltefen.ShopReply.Goods goods = _goods[promotion._p.item - 1];
			if (goods.item == (int)Beltefen.Item.ITEM_TYPE.ITEM_TYPE_COIN)
			{
				textBuyDesc.text = "您确认要购买 [c35c27]金币x" + goods.item_count + "[-] 吗？";
			}
			else
			{
				ItemData item = Game.itemmgr.GetItemData((uint)goods.item);
				textBuyDesc.text = "您确认要购买 [c35c27]" + item.name + "x" + goods.item_count + "[-] 吗？";
			}
			buy_id = -1;
			buy_count = 1;
			// Group promotions allow up to 999999. Other promotions are limited to the count still
			// available.
			max_buy_count = (uint)(promotion._p.type == Beltefen.ShopReply.Promotion.Type.PROMOTION_GROUP ? 999999 : (int)promotion.avilable_count);
			unit_price = (uint)promotion._p.money;
			unit_price_type = (uint)goods.money_type;
			spriteBuyCostType.texPath = goods.money_type == 0 ? "Icon/IconCoin" : "Icon/IconDiamonds";
			inputBuyCount.value = buy_count.ToString();
			OnBuyCountChanged();
		}

		/// <summary>
		/// Success and "bag full" both apply the purchase: the price is deducted locally, the
		/// reward goes to the bag, and the goods strip is refreshed. A diamond reward is shown as a
		/// recharge success.
		/// </summary>
		void OnShopItemReply(Connection conn, Beltefen.ShopItemReply reply)
		{
			if (reply.result == 0 || reply.result == (uint)Beltefen.ShopItemReply.ErrorCode.ERR_BAG_NOT_ENOUGH)
			{
				if (reply.money != 0)
				{
					if (reply.money_type == 0)
					{
						Game.player.coin -= (ulong)reply.money;
					}
					else
					{
						Game.player.diamonds -= (ulong)reply.money;
					}
				}

				Game.bag.ProcessReward("shop buy", reply.reward, true);
				if (reply.reward != null && reply.reward.diamonds != 0)
				{
					Game.MsgBoxWithMoney("充值成功", "充值成功，本次充值获得        ", "请查收。", Game.MessageType.INFO, Game.MoneyType.DIAMONDS, reply.reward.diamonds, null, "确定");
				}
				// A non-zero result here can only be the bag-full code, so the player is told the
				// bag is full.
				if (reply.result != 0)
				{
					Game.ShowNotice("背包满了", Color.yellow);
					Umeng.Analytics.Event("BagFull");
				}
				RefreshGoodList();
			}
			else
			{
				Debug.Log("request shop item failed, error code " + reply.result);
				switch (reply.result)
				{
					case 58:
						Game.MsgBox("充值", "本次充值消费失败，请向客服人员查询充值情况。", Game.MessageType.INFO, null, "确定");
						break;
					case (uint)Beltefen.ShopItemReply.ErrorCode.ERR_COIN_NOT_ENOUGH:
						Game.MsgBox("购买失败", "金币不足，无法购买商品", Game.MessageType.INFO, null, "确定");
						break;
					case (uint)Beltefen.ShopItemReply.ErrorCode.ERR_ORDER_PRICE_NOT_ENOUGH:
						Game.MsgBox("购买失败", "蓝钻不足，无法购买商品", Game.MessageType.INFO, null, "确定");
						break;
					default:
						Game.MsgBox("购买失败", "购买失败，错误码：" + reply.result, Game.MessageType.INFO, null, "确定");
						break;
				}
			}
		}

		/// <summary>
		/// Handled like OnShopItemReply, except that the promotion's remaining count and enabled
		/// state are also updated from the reply.
		/// </summary>
		void OnPromotionReply(Connection conn, Beltefen.PromotionReply reply)
		{
			if (reply.result == 0 || reply.result == (uint)Beltefen.ShopItemReply.ErrorCode.ERR_BAG_NOT_ENOUGH)
			{
				if (reply.money != 0)
				{
					if (reply.money_type == 0)
					{
						Game.player.coin -= (ulong)reply.money;
					}
					else
					{
						Game.player.diamonds -= (ulong)reply.money;
					}
				}

				Game.bag.ProcessReward("shop promotion", reply.reward, true);
				promotion.UpdateStateValue(reply.curr_count, reply.enabled);
				if (reply.result != 0)
				{
					Game.ShowNotice("背包满了", Color.yellow);
					Umeng.Analytics.Event("BagFull");
				}
				RefreshGoodList();
			}
			else
			{
				Debug.Log("request shop promotion failed, error code " + reply.result);
				switch (reply.result)
				{
					case 54:
						Game.MsgBox("购买失败", "无法购买促销品，已过促销时间", Game.MessageType.INFO, null, "确定");
						break;
					case (int)Beltefen.ShopItemReply.ErrorCode.ERR_COIN_NOT_ENOUGH:
						Game.MsgBox("购买失败", "金币不足，无法购买商品", Game.MessageType.INFO, null, "确定");
						break;
					default:
						Game.MsgBox("购买失败", "暂时无法购买促销品，错误码：" + reply.result, Game.MessageType.INFO, null, "确定");
						break;
				}
			}
		}
	}
}
