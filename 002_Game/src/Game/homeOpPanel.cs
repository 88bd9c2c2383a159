/*
 * Drives the home screen's two stacked views, a training ground and a blacksmith, as one touch
 * surface. A double click zooms and fades between them in Update, drags pan both views with
 * decaying inertia, and a plain click raycasts into whichever view is shown to pick a gladiator.
 * The picked gladiator's data is kept in gd and a scale-tween menu pops up beside it. The menu
 * buttons then read gd to confirm and send train or making requests to the player. CancelMenu runs
 * first in most input paths, so at most one menu is visible at a time.
 */
using UnityEngine;
using Beltefen;

namespace Game
{
	public class homeOpPanel : MonoBehaviour {

		public blacksmithPanel panelBlacksmith;
		public trainPanel panelTrain;

		public TweenScale trainStartOp;
		public TweenScale trainEndOp;
		public TweenScale makingStartOp;
		public TweenScale makingEndOp;

        public GameObject guideMask;

		/// <summary>
		/// Menu tween now shown, or null; CancelMenu hides it and clears this field.
		/// </summary>
		private TweenScale currentOp;

		public GameObject btnTrainSingle;
		public GameObject btnTrainTrainer;
		public GameObject btnTrainCancel;
		public GameObject btnTrainFinish;

		public GameObject btnMakingStart;
		public GameObject btnMakingCancel;
		public GameObject btnMakingFinish;

		/// <summary>
		/// Zoom distance covered per second; with sg_scale_amount at 1.4, a full switch between
		/// views takes one second.
		/// </summary>
		private float scale_speed = 1.4f;
		/// <summary>
		/// Full zoom distance between the training view's x-scale of 1.0 and 2.4; Update divides
		/// the distance still left by it to get the training panel's alpha.
		/// </summary>
		private static float sg_scale_amount = 1.4f;
		/// <summary>
		/// -1 zooms back toward the training view and +1 toward the blacksmith view; OnDoubleClick
		/// flips it.
		/// </summary>
		private float scale_dir = -1.0f;
		/// <summary>
		/// Zoom distance still to cover; it is above zero while an animation runs, and OnClick
		/// ignores clicks during that time.
		/// </summary>
		private float scale_amount;
		/// <summary>
		/// Unsigned drag speed left for inertia after release; dir_drag holds its sign as +1 or -1.
		/// </summary>
		private float last_drag;
		private float dir_drag;
		/// <summary>
		/// Per-frame inertia damping factor, applied together with (1 - deltaTime).
		/// </summary>
		public float value = 0.9f;

		/// <summary>
		/// True while the surface is held, so inertia waits until release.
		/// </summary>
		private bool pressed;

		public static homeOpPanel instance;

		private Vector3 defaultBlacksmithScale;
		private Vector3 defaultBlacksmithPosition;
		private Vector3 defaultTrainScale;

        public void ShowMask(bool sm) {
            guideMask.SetActive(sm);
        }

		/// <summary>
		/// instance points at the most recently constructed panel so other code can reach it.
		/// </summary>
		public homeOpPanel() {
			instance = this;
		}

		/// <summary>
		/// Gladiator chosen by the last successful click; every menu button acts on it.
		/// </summary>
		private GladiatorData gd;

		/// <summary>
		/// True when the training view is the one shown and clickable; only Update changes it to
		/// false, when a zoom animation ends.
		/// </summary>
		private bool train = true;

		private void OnTrainSingleClicked(GameObject btn) {
			CancelMenu ();
			// Gladiators of QUALITY_ARTIFACT quality only get an info box; OnTrainTrainerClicked
			// keeps the same check.
			if (gd.quality == Beltefen.Quality.QUALITY_ARTIFACT) {
				Game.MsgBox("角斗士训练", "好友角斗士不需要训练，他会自我成长", Game.MessageType.INFO, null, "确定");
				return;
			}
			trainTypeSelectPanel.instance.Show(true, gd, null);
		}

		private void OnTrainTrainerClicked(GameObject btn) {
			CancelMenu ();
			if (gd.quality == Beltefen.Quality.QUALITY_ARTIFACT) {
				Game.MsgBox("角斗士训练", "好友角斗士不需要训练，他会自我成长", Game.MessageType.INFO, null, "确定");
				return;
			}
			trainTrainerSelectPanel.instance.Show(gd);
		}

		private void OnTrainCancelClicked(GameObject btn) {
			CancelMenu ();
			// The remaining time goes negative once the finish time has passed, so it is clamped
			// to 0 for the displayed text.
			float secs = gd.progress_finish_time - Time.realtimeSinceStartup;
			string txt = "当前训练还有[-][ff0000]" + gladiatorShowPanel.GetProgressTimeString((uint)(secs < 0.0f ? 0 : secs))
				+ "[-]" + MessageBox.DefaultColor + "完成，终止训练角斗士将得不到提升，训练花费也无法退回，是否终止？";
			Game.MsgBox("终止训练", txt, Game.MessageType.ASK, delegate(MessageBox.ButtonType type) {
				if (type == MessageBox.ButtonType.YES) {
					Game.player.CancelTrainGladiatus(gd.guid);
				}
				}, "确定");
		}

		private void OnTrainFinishClicked(GameObject btn) {
			CancelMenu ();
			float secs = gd.progress_finish_time - Time.realtimeSinceStartup;
			// The cost uses the remaining seconds truncated: 59.8 s is charged as 59 s, and an
			// overdue job as 0 s.
			uint cost = Game.player.GetSpeedupCost(secs > 0 ? (uint)secs : 0);
			uint ct = Game.player.sg_speedup_cost_type;
			// With too little money an info box opens and the method returns, so the guide event
			// below fires only once the confirmation box is open.
			if (Game.player.GetMoney(ct) < cost) {
				Game.MsgBoxWithMoney("加速训练", "加速训练需要花费", "当前" + Game.creative.GetCostTypeString(ct)
					+ "不足，无法立即完成训练。", Game.MessageType.INFO, (Game.MoneyType)ct, cost, null, "确定");
				return;
			}
			string txt = "当前训练还有[-][ff0000]" + gladiatorShowPanel.GetProgressTimeString((uint)(secs < 0.0f ? 0 : secs))
				+ "[-]" + MessageBox.DefaultColor + "完成，立即完成将花费";
			Game.MsgBoxWithMoney("加速训练", txt, "是否立即完成", Game.MessageType.ASK, (Game.MoneyType)ct, cost, delegate(MessageBox.ButtonType type) {
				if (type == MessageBox.ButtonType.YES) {
					Game.player.FinishTrainGladiatus(gd.guid);
				}
			}, "确定");

            if (Game.guide != null) {
                Game.guide.OnGuideEvent(GuideEvent.GE_BUTTON_CLICKED, "train_finish");
            }
		}

		private void OnMakingStartClicked(GameObject btn) {
			CancelMenu ();
            blacksmithShopHandler.instance.Show(gd);
		}

		private void OnMakingCancelClicked(GameObject btn) {
			CancelMenu ();
			float secs = gd.progress_finish_time - Time.realtimeSinceStartup;
			string txt = "当前打造还有[-][ff0000]" + gladiatorShowPanel.GetProgressTimeString((uint)(secs < 0.0f ? 0 : secs))
				+ "[-]" + MessageBox.DefaultColor + "完成，终止打造不会获得装备，打造耗费的资源也无法退回，是否终止？";
			Game.MsgBox("终止打造", txt, Game.MessageType.ASK, delegate(MessageBox.ButtonType type) {
				if (type == MessageBox.ButtonType.YES) {
					Game.player.MakingCancel(gd.guid);
				}
				}, "确定");
		}

		private void OnMakingFinishClicked(GameObject btn) {
			CancelMenu ();
			// show_making_result is set before any check, so it stays true even when the guide or
			// a lack of money stops the speed-up.
			Game.player.show_making_result = true;
			// One second is added before truncating, so e.g. 0.3 s remaining is charged and shown
			// as 1 s rather than 0; a job already due counts as 0 s.
			int secs = Mathf.Max(0, (int)(gd.progress_finish_time - Time.realtimeSinceStartup + 1.0f));
			CreativeItem ci = Game.creative.GetCreativeItem(gd.making_item);
			uint cost = Game.player.GetSpeedupCost((uint)secs);
            ulong money = Game.player.GetMoney(Game.player.sg_speedup_cost_type);
            if (Game.guide != null) {
                // A false return from the guide stops the speed-up before the money check; the
                // event kind depends on whether sg_speedup_cost_type is 1.
                if (!Game.guide.OnGuideEvent(Game.player.sg_speedup_cost_type == 1 ? GuideEvent.GE_DIAMONDS_COST : GuideEvent.GE_COIN_COST, cost.ToString())) {
                    return;
                }
            }

            if (cost > money) {
				Game.MsgBoxWithMoney("装备打造", "立即完成打造需要花费", "当前" + Game.creative.GetCostTypeString(Game.player.sg_speedup_cost_type)
					+ "不足，无法立即完成打造", Game.MessageType.INFO, (Game.MoneyType)Game.player.sg_speedup_cost_type, cost, null, "确定");
				return;
			}

			// Splits the time for the text: 3725 s gives ss = 5, secs = 62 whole minutes, mm = 1
			// (hours) and hh = 2 (minutes). Seconds are shown only when under one minute remains,
			// and a zero hour or minute part is left out.
			int ss = secs % 60;
			secs /= 60;
			int mm = secs / 60;
			int hh = secs - mm * 60;
			string txt = "当前还有[-][ff0000]";
			if (secs > 0) {
				if (mm > 0) txt += mm + "小时";
				if (hh > 0) txt += hh + "分钟";
			} else {
				txt += ss + "秒";
			}
			txt += "[-]" + MessageBox.DefaultColor + "完成打造，立即完成将花费";
			Game.MsgBoxWithMoney("装备打造", txt, "是否立即完成？", Game.MessageType.ASK, (Game.MoneyType)Game.player.sg_speedup_cost_type, cost, delegate(MessageBox.ButtonType type) {
				if (type == MessageBox.ButtonType.YES) {
					Game.player.MakingFinish(gd.guid);
				}
			}, "确定");
		}

		/// <summary>
		/// Wires the buttons and stores the views' starting transforms, which Reset later restores.
		/// </summary>
		private void Start () {
			UIEventListener.Get(btnTrainSingle).onClick = OnTrainSingleClicked;
			UIEventListener.Get(btnTrainTrainer).onClick = OnTrainTrainerClicked;
			UIEventListener.Get(btnTrainCancel).onClick = OnTrainCancelClicked;
			UIEventListener.Get(btnTrainFinish).onClick = OnTrainFinishClicked;

			UIEventListener.Get(btnMakingStart).onClick = OnMakingStartClicked;
			UIEventListener.Get(btnMakingFinish).onClick = OnMakingFinishClicked;
			UIEventListener.Get(btnMakingCancel).onClick = OnMakingCancelClicked;

			defaultBlacksmithScale = panelBlacksmith.transform.localScale;
			defaultBlacksmithPosition = panelBlacksmith.transform.localPosition;
			defaultTrainScale = panelTrain.transform.localScale;
		}

        /// <summary>
        /// Exposes the train-start and speed-up buttons to the guide while enabled; OnDisable
        /// removes them.
        /// </summary>
        void OnEnable() {
            if (Game.guide != null) {
                Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_TRAIN_START, btnTrainSingle.transform);
                Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_TRAIN_SPEEDUP, btnTrainFinish.transform);
            }
        }

        void OnDisable() {
            if (Game.guide != null) {
                Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_TRAIN_START);
                Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_TRAIN_SPEEDUP);
            }
        }

        /// <summary>
        /// Set as the train menu tween's finish callback in ShowTrainMenu, so the guide hears of
        /// the menu only once it has fully opened.
        /// </summary>
        void onMenuShowFinish() {
            if (Game.guide != null) {
                Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_OPEN, "train_menu");
            }
        }

		/// <summary>
		/// Transforms and alpha are restored only when the training panel is not fully opaque.
		/// Zoom, drag and view state are always cleared, then each view's own Reset runs.
		/// </summary>
		public void Reset() {
			if (panelTrain.alpha != 1.0f) {
				panelBlacksmith.transform.localScale = defaultBlacksmithScale;
				panelBlacksmith.transform.localPosition = defaultBlacksmithPosition;
				panelTrain.transform.localScale = defaultTrainScale;
				panelTrain.alpha = 1.0f;
			}
            scale_dir = -1.0f;
            scale_amount = 0.0f;
            last_drag = 0;
            pressed = false;

            train = true;
            panelBlacksmith.Reset();
            panelTrain.Reset();
		}

		private void Update() {
			// The R key resets both views at any time.
			if (Input.GetKeyUp (KeyCode.R)) {
				Reset();
			}

			if (scale_amount > 0) {
				float scale_delta = scale_speed * Time.deltaTime;
				scale_amount -= scale_delta;
				// On the frame the countdown passes zero, adding the negative remainder trims the
				// step to the exact distance left (0.02 left with a 0.03 step gives 0.02). train
				// is then set to match the view just reached.
				if (scale_amount <= 0.0f) {
					scale_delta += scale_amount;
					scale_amount = 0;

					train = scale_dir < 0.0f;
				}
				// Starting from a distance of 1.4 this ratio runs from 1 to 0, so zooming in fades
				// the training panel out and zooming back fades it in.
				float alpha = scale_amount / sg_scale_amount;
				panelTrain.alpha = scale_dir > 0 ? alpha : 1.0f - alpha;

				scale_delta *= scale_dir;

				Vector3 scale = new Vector3(scale_delta, scale_delta, scale_delta);
				panelBlacksmith.transform.localScale = panelBlacksmith.transform.localScale + scale;
				// The blacksmith view slides from y 0 down to -40 as the training panel fades out.
				panelBlacksmith.transform.localPosition = new Vector3(0.0f, -40.0f * (1.0f - panelTrain.alpha), 0.0f);
				panelTrain.transform.localScale = panelTrain.transform.localScale + scale;
			}

			// Inertia after release: at 60 fps with value 0.9 the speed shrinks by about 0.885
			// each frame and stops below 0.1. The int cast drops offsets under one unit.
			if (!pressed && last_drag > 0) {
				last_drag *= (1.0f - Time.deltaTime) * value;
				DoDrag((int)(dir_drag * last_drag));
				if (last_drag < 0.1f) {
					last_drag = 0;
				}
			}
		}

		private void OnDoubleClick() {
            if (Game.guide != null) {
                if (!Game.guide.OnGuideEvent(GuideEvent.GE_HOME_OP_DBCLICK, null)) {
                    return;
                }
            }

			scale_dir *= -1.0f;
			// The distance is measured from the training view's current x-scale. From 1.0, zooming
			// in gives 1.4, and a double click mid-zoom reverses over only the part already
			// travelled.
			scale_amount = scale_dir > 0 ? 2.4f - panelTrain.transform.localScale.x : panelTrain.transform.localScale.x - 1.0f;
			Debug.Log("double click " + scale_dir + ", " + scale_amount);

			CancelMenu();
		}

		private void OnPress(bool pressed) {
			if (pressed) {
				// A new press stops any inertia still running.
				last_drag = 0;
			}
			this.pressed = pressed;
		}

		private void OnDrag(Vector2 delta) {
            if (Game.guide != null) {
                if (!Game.guide.OnGuideEvent(GuideEvent.GE_HOME_OP_DRAG, null)) {
                    return;
                }
            }

            // Magnitude and sign are stored apart so Update can decay the magnitude and reapply
            // the sign.
            last_drag = delta.x;
			dir_drag = last_drag > 0.0f ? 1.0f : -1.0f;
			last_drag *= dir_drag;

			DoDrag((int)delta.x);
		}

		private void DoDrag(int offset) {
			CancelMenu();

			// In the blacksmith view drags move a third as far, then the offset is clamped to ±60:
			// -200 becomes -66, then -60. A zero offset never reaches the division.
			if (!train) {
				offset /= 3;
			}
			int offset_abs = Mathf.Abs(offset);
			if (offset_abs > 60) {
				offset = offset / offset_abs * 60;
			}

			panelBlacksmith.DoDrag(offset);
			panelTrain.DoDrag(offset);
		}

		private void OnClick() {
            if (Game.guide != null) {
                if (!Game.guide.OnGuideEvent(GuideEvent.GE_HOME_OP_CLICK, null)) {
                    return;
                }
            }

            CancelMenu();

			// While a zoom runs the click is ignored; otherwise the ray is cast through the camera
			// of the view now shown.
			if (scale_amount <= 0.0f) {
				if (train) {
					Ray ray = panelTrain.panelCamera.camera.ScreenPointToRay(Input.mousePosition);
					RaycastHit hitinfo;
					if (Physics.Raycast(ray, out hitinfo)) {
						trainUnit gu = hitinfo.collider.GetComponent<trainUnit>();
						Debug.Log("train op start " + gu.gd);
						if (gu.gd != null) {
							gd = gu.gd;
							// REST and BATTLE open the start menu and TRAIN the end menu, provided
							// the training icon is open. CURED, TREAT and DEAD open the healing
							// room instead.
							if (gd.state == Gladiatus.State.REST || gd.state == Gladiatus.State.TRAIN || gd.state == Gladiatus.State.BATTLE) {
								if (Game.player.IsIconOpened(PlayerManager.IconId.II_TRAIN)) {
									ShowTrainMenu(gu.gd.state != Gladiatus.State.TRAIN, panelTrain.panelCamera.camera.WorldToScreenPoint(gu.transform.position));
								}
							} else if (gd.state == Gladiatus.State.CURED || gd.state == Gladiatus.State.TREAT
							            || gd.state == Gladiatus.State.DEAD) {
								healingRoomHandler.instance.ShowGladiator(gd);
							}
						}
					}
				} else {
					Ray ray = panelBlacksmith.panelCamera.camera.ScreenPointToRay(Input.mousePosition);
					RaycastHit hitinfo;
					if (Physics.Raycast(ray, out hitinfo)) {
						blacksmithRoom hc = hitinfo.collider.GetComponent<blacksmithRoom>();
						Debug.Log("blacksmith op start " + hc.gd);
						if (hc.gd != null) {
							gd = hc.gd;
							if (Game.player.IsIconOpened(PlayerManager.IconId.II_MAKING)) {
								// A resting room gets the start menu; a busy one gets the end
								// menu, or its result directly once finished.
								ShowBlacksmithMenu(hc.gd.state == Gladiatus.State.REST, panelBlacksmith.panelCamera.camera.WorldToScreenPoint(hc.transform.position));
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Hides the open menu so a new menu or action never overlaps it.
		/// </summary>
		private void CancelMenu() {
			if (currentOp != null) {
				currentOp.gameObject.SetActive(false);
				currentOp = null;
			}
		}

		private void ShowTrainMenu(bool rest, Vector3 pos) {
			if (!rest) {
				// A training job past its finish time is ended at once and no menu is shown.
				if (Time.realtimeSinceStartup >= gd.progress_finish_time) {
					Game.player.EndTrainGladiatus(gd.guid);
					return;
				}
			}

			currentOp = rest ? trainStartOp : trainEndOp;

            currentOp.SetOnFinished(new EventDelegate(onMenuShowFinish));
			// The target's screen point is converted through the UI camera, then shifted locally
			// so the menu sits beside the target.
			currentOp.transform.position = UICamera.currentCamera.ScreenToWorldPoint(pos);
			currentOp.transform.localPosition += new Vector3(350, 20, 0);
			if (!currentOp.gameObject.activeSelf) {
				currentOp.gameObject.SetActive(true);
			}
			// Restarting from the beginning replays the pop-in even if the same menu was already
			// showing.
			currentOp.ResetToBeginning();
			currentOp.Play(true);
		}

		private void ShowBlacksmithMenu(bool rest, Vector3 pos) {
			if (!rest) {
				// A finished making job shows its result directly instead of the end menu.
				if (Time.realtimeSinceStartup >= gd.progress_finish_time) {
					Game.player.show_making_result = true;
					Game.player.MakingResult(gd.guid);
					return;
				}
			}

			currentOp = rest ? makingStartOp : makingEndOp;
			currentOp.transform.position = UICamera.currentCamera.ScreenToWorldPoint(pos);
			currentOp.transform.localPosition += new Vector3(230, -40, 0);
			if (!currentOp.gameObject.activeSelf) {
				currentOp.gameObject.SetActive(true);
			}
			currentOp.ResetToBeginning();
			currentOp.Play(true);
		}
	}
}
