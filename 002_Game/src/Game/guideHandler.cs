/*
 * Drives the tutorial overlay: a dialog box whose text is revealed a few characters per frame, a
 * speaker portrait that slides in, a dimming background, and an arrow with a caption pointing at a
 * target object. ShowDialog loads content and either starts the reveal at once or waits for a
 * tween, whose completion calls OnFinish to start it. Update then appends characters until the
 * text is complete and shows the next marker. Clicking the background first completes the reveal,
 * then reports GE_TALK_END to Game.guide and resets the box if that call returns true. ShowNotice
 * places the arrow beside a target and lifts the target onto this overlay's layer, restoring the
 * target it lifted before.
 */
using UnityEngine;
using Beltefen;
using static Beltefen.Gladiatus;
namespace Game
{
	public class guideHandler : MonoBehaviour
	{
		/// <summary>
		/// Side the arrow sits on relative to the target; SD_INVALID lets ShowNotice choose from
		/// the target's screen position.
		/// </summary>
		public enum ShowDirection
		{
			SD_INVALID = -1,
			SD_LEFT,
			SD_RIGHT,
			SD_UP,
			SD_DOWN,
		}
		/// <summary>
		/// Which speaker portrait is showing; ShowDialog compares against it to decide whether
		/// tweens must play before the reveal.
		/// </summary>
		public enum ShowState
		{
			SHOW_NONE,
			SHOW_SLAVE,
			SHOW_TRAINER,
		}
		/// <summary>
		/// dialog
		/// </summary>
		public GameObject bg;
		public TweenPosition dialog;
		public TweenPosition slave;
		public TweenPosition trainer;
		public UILabel textName;
		public UILabel textContent;
		public GameObject spriteNext;
		public GameObject spriteArrow;
		public GameObject spriteNoticeBg;
		public UILabel textNotice;
		public Camera uiCamera;
		public Camera sceneCamera;
		/// <summary>
		/// Fractional count of characters of current_content revealed so far; the fraction carries
		/// over between frames.
		/// </summary>
		public float current_show;
		public string current_content;
		/// <summary>
		/// Reveal rate in characters per second; show_speed holds it while revealing and is 0 when
		/// idle or while a tween is playing.
		/// </summary>
		static float sg_show_speed = 30;
		float show_speed = 0;
		/// <summary>
		/// When set, clicking the finished dialog resets it without raising GE_TALK_END.
		/// </summary>
		bool skip_event = false;
		/// <summary>
		/// Indicator
		/// </summary>
		public UITexture spriteIndicator;
		/// <summary>
		/// Indexed by the numeric value of PartType in ShowIndicator, so the order must follow that
		/// enum.
		/// </summary>
		static string[] indicatorName = {
			"Indicator/triangle",
			"Indicator/circle",
			"Indicator/line",
			"Indicator/stroke"
		};
		/// <summary>
		/// Caption offsets from the arrow: 70 units vertically for up and down arrows, 100
		/// horizontally for left and right ones.
		/// </summary>
		static Vector3 notice_offset = new Vector3(0,70,0);
		static Vector3 hnotice_offset = new Vector3(100,0,0);
		ShowState currentShowState = ShowState.SHOW_NONE;
		EventDelegate onFinish;
		/// <summary>
		/// True while the revealed text ends inside an opened colour tag, meaning a temporary "[-]"
		/// has been appended to the label.
		/// </summary>
		bool show_format;
		const string format_string = "[-]";
		/// <summary>
		/// All three tweens share one callback, so finishing any of them, forward or reverse, can
		/// start the pending reveal.
		/// </summary>
		void Awake()
		{
			onFinish = new EventDelegate(OnFinish);
			dialog.AddOnFinished(onFinish);
			slave.AddOnFinished(onFinish);
			trainer.AddOnFinished(onFinish);
		}
		// Use this for initialization
		void Start()
		{
			// The helper cameras are moved onto the camera drawing layer 11 and the main camera,
			// so the screen-point conversions in ShowNotice match what is on screen.
			UIEventListener.Get(bg).onClick = OnClickTest;
			var ui = UICamera.FindCameraForLayer(11);
			uiCamera.transform.position = ui.transform.position;
			sceneCamera.transform.position = Camera.main.transform.position;
			// Content assigned before Start begins revealing without waiting for a tween.
			if (current_content != null)
				show_speed = sg_show_speed;
		}
		// Update is called once per frame
		void Update()
		{
			if (show_speed != 0 && current_content != null)
			{
				// Example: at 30 characters per second and a 0.05 s frame, current_show goes from
				// 2.0 to 3.5, so start is 2, end is 3, and one character is appended.
				int start_pointer = (int)current_show;
				current_show += show_speed * Time.deltaTime;
				int end_pointer = (int)current_show;
				if (end_pointer >= current_content.Length)
				{
					show_speed = 0;
					end_pointer = current_content.Length;
				}
				if (show_format)
				{
					// Removes the closing tag appended last frame so new characters land inside
					// the still-open colour tag.
					var s = textContent.text;
					if (s != null && s.Length > format_string.Length)
						textContent.text = s.Substring(0, s.Length - format_string.Length);
				}
				bool quote = false;
				for (int i = start_pointer; i < end_pointer && i < current_content.Length; ++i)
				{
					if (quote)
					{
						++end_pointer;
						if (current_content[i] == ']')
							quote = false;
					}
					// Characters from '[' through ']' do not use up the reveal budget: each one
					// pushes end_pointer forward, so a whole tag is appended in one frame. A tag
					// starting "[-" or "[/" closes formatting; any other opens it.
					if (current_content[i] == '[')
					{
						quote = true;
						++end_pointer;
						if (current_content[i + 1] == '-' || current_content[i + 1] == '/')
							show_format = false;
						else
							show_format = true;
					}
					textContent.text += current_content[i];

				}
				// Closing the open colour keeps the partially revealed text well formed for the
				// label's markup.
				if (show_format)
					textContent.text += format_string;
				// Moves current_show up to end_pointer while keeping its fraction: 3.4 with
				// end_pointer 5 becomes 5.4, so tag characters already appended are not appended
				// again.
				current_show += end_pointer - (int)current_show;

				if (end_pointer >= current_content.Length)
					show_speed = 0;
				// On completion the label gets the exact content, dropping any temporary tag, and
				// the fallback timer is cleared.
				if (show_speed == 0)
				{
					show_format = false;
					textContent.text = current_content;
					spriteNext.SetActive(true);
					show_dialog_protected_elapsed = 0;
					show_dialog_protected_content = null;
				}
			}
			// Fallback: ShowDialog arms a 15 second timer; if the reveal has not completed by
			// then, for example because no tween finished, the full text and next marker are shown
			// anyway.
			if (show_dialog_protected_content != null && show_dialog_protected_elapsed > 0)
			{
				show_dialog_protected_elapsed -= Time.deltaTime;
				if (show_dialog_protected_elapsed < 0.001f)
				{
					show_format = false;
					textContent.text = show_dialog_protected_content;
					spriteNext.SetActive(true);
					show_dialog_protected_elapsed = 0;
					show_dialog_protected_content = null;
				}
			}
		}
		/// <summary>
		/// Re-enabling through Pause(false) keeps the dialog and notice as they were; any other
		/// enable starts hidden and reset.
		/// </summary>
		void OnEnable()
		{
			if (!_pause)
			{
				ResetDialog();
				HideNotice();
				ShowBlack(false);
			}
		}
		bool _pause;
		/// <summary>
		/// Order matters: SetActive(true) runs OnEnable while _pause is still true, so resuming
		/// does not reset the dialog.
		/// </summary>
		public void Pause(bool p)
		{
			gameObject.SetActive(!p);
			_pause = p;
		}
		public void ResetIndicator()
		{
			spriteIndicator.mainTexture = null;
		}
		public void ShowIndicator(PartType type)
		{
			Game.resource.AssignTexture(indicatorName[(int)type], spriteIndicator);
		}
		/// <summary>
		/// Alpha is written even when hiding, so the later bg.SetActive(true) calls in ShowNotice
		/// and ShowDialog show the dim 0.25 background unless ShowBlack(true) was the last call.
		/// </summary>
		public void ShowBlack(bool sb)
		{
			bg.SetActive(sb);
			bg.GetComponent<UITexture>().alpha = sb ? 1.0f : 0.25f;
		}
		/// <summary>
		/// Returns early when the target is missing or already lifted onto this overlay. Margins h
		/// and w start at 5 and 10 plus half the widget size, or collider extents plus moff; a
		/// target with neither counts as a scene object with margins of moff alone.
		/// </summary>
		public void ShowNotice(GuideObjectIndex id, string notice, ShowDirection sd = ShowDirection.SD_INVALID, float moff = 10)
		{
			var obj = Game.guide.GetNoticeObject(id);
			if (obj == null)
			{
				Debug.LogWarning("Show Notice " + id + "," + notice + " not found");
				return;
			}
			if (obj.transform.parent == transform)
			{
				return;
			}
			bg.SetActive(true);
			spriteArrow.SetActive(true);
			spriteNoticeBg.SetActive(notice != null);
			textNotice.gameObject.SetActive(notice != null);
			bool local = true;
			var tw = obj.GetComponent<UIWidget>();
			var h = 5.0f;
			var w = 10.0f;
			if (tw != null)
			{
				h += tw.height / 2;
				w += tw.width / 2;
			}
			else
			{
				var tn = obj.GetComponent<UIWidgetContainer>();
				if (tn != null)
				{
					h += tn.collider.bounds.extents.y + moff;
					w += tn.collider.bounds.extents.x + moff;
				}
				else
				{
					var box = obj.GetComponent<BoxCollider>();
					if(box != null)
					{
						h += box.bounds.extents.y + moff;
						w += box.bounds.extents.x + moff;
					}
					else
					{
						// local false marks a scene-world object: it is projected through
						// sceneCamera and is relayered but not reparented.
						h = moff;
						w = moff;
						local = false;
					}
				}
			}
			// Either way the target becomes a screen point, then a world point through uiCamera;
			// assigning that to the arrow and reading localPosition back gives the point in the
			// arrow's parent space.
			var p = obj.localPosition;
			if (!local)
			{
				p = sceneCamera.WorldToScreenPoint(obj.position);
				p.z = 0;
                p = uiCamera.ScreenToWorldPoint(p);
				spriteArrow.transform.position = p;
				p = spriteArrow.transform.localPosition;
			}
			else
			{
				p = uiCamera.WorldToScreenPoint(obj.position);
				p.z = 0;
                p = uiCamera.ScreenToWorldPoint(p);
				spriteArrow.transform.position = p;
				p = spriteArrow.transform.localPosition;
			}
			// This target is shifted 300 units right, and the method returns before lifting it
			// onto the overlay.
			if (id == GuideObjectIndex.GOI_HOME_TRAIN_GLADIATOR)
			{
				p.x += 300;
			}
			// Targets in the upper half (y >= 0) get the arrow below them; targets in the lower
			// half get it above.
			if (sd == ShowDirection.SD_INVALID)
			{
				if (p.y >= 0)
					sd = ShowDirection.SD_UP;
				else
					sd = ShowDirection.SD_DOWN;
			}
			// SD_UP puts the arrow h below the target turned 180 degrees, SD_DOWN h above
			// unrotated; SD_LEFT and SD_RIGHT put it w to the right or left turned 90 or 270
			// degrees, with the caption a further offset away.
			if (sd == ShowDirection.SD_UP)
			{
				p.y -= h;
				spriteArrow.transform.localPosition = p;
				spriteArrow.transform.localRotation = Quaternion.AngleAxis(180, Vector3.back);
				textNotice.transform.localPosition = spriteArrow.transform.localPosition - notice_offset;
			}
			else if (sd == ShowDirection.SD_DOWN)
			{
				p.y += h;
				spriteArrow.transform.localPosition = p;
				spriteArrow.transform.localRotation = Quaternion.identity;
				textNotice.transform.localPosition = spriteArrow.transform.localPosition + notice_offset;
			}
			else if (sd == ShowDirection.SD_LEFT)
			{
				p.x += w;
				spriteArrow.transform.localPosition = p;
				spriteArrow.transform.localRotation = Quaternion.AngleAxis(90, Vector3.back);
				textNotice.transform.localPosition = spriteArrow.transform.localPosition + hnotice_offset;
			}
			else if (sd == ShowDirection.SD_RIGHT)
			{
				p.x -= w;
				spriteArrow.transform.localPosition = p;
				spriteArrow.transform.localRotation = Quaternion.AngleAxis(270, Vector3.back);
				textNotice.transform.localPosition = spriteArrow.transform.localPosition - hnotice_offset;
			}

			textNotice.text = notice;
			if (id == GuideObjectIndex.GOI_HOME_TRAIN_GLADIATOR)
			{
				return;
			}
			ShowNotice(obj, local);
			bg.SetActive(true);
		}
		/// <summary>
		/// Currently lifted target with its original layer and parent; a null old_show_parent means
		/// it was only relayered, not reparented.
		/// </summary>
		Transform current_show_notice = null;
		int old_show_layer = 0;
		Transform old_show_parent = null;
		/// <summary>
		/// First restores the previous target: parent and reactivation only if it was reparented,
		/// layer always. Then it lifts obj. Passing null only restores, which HideNotice relies on.
		/// </summary>
		void ShowNotice(Transform obj, bool move_parent)
		{
			if (current_show_notice != null)
			{
				if (old_show_parent != null)
				{
					current_show_notice.gameObject.SetActive(false);
					current_show_notice.parent = old_show_parent;
				}
				SetTransLayer(current_show_notice, old_show_layer, (old_show_parent != null));
				old_show_parent = current_show_notice = null;
				old_show_layer = 0;
			}
			if (obj != null)
			{
				old_show_layer = obj.gameObject.layer;
				if (move_parent)
				{
					// The target is inactive while its parent changes and is reactivated by
					// SetTransLayer after its layer is set.
					obj.gameObject.SetActive(false);
					old_show_parent = obj.parent;
					obj.parent = transform;
				}
				else
				{
					old_show_parent = null;
				}
				current_show_notice = obj;
				SetTransLayer(current_show_notice, gameObject.layer, move_parent);
			}
		}
		void SetTransLayer(Transform obj, int layer, bool renable)
		{
			obj.gameObject.layer = layer;
			// Passing true includes inactive children; the array also contains obj itself.
			var childs = obj.GetComponentsInChildren<Transform>(true);
			for (int i = 0; i < childs.Length; ++i)
			{
				childs[i].gameObject.layer = layer;
			}
			if (renable)
				obj.gameObject.SetActive(true);
		}
		public void HideNotice()
		{
			spriteArrow.SetActive(false);
			spriteNoticeBg.SetActive(false);
			textNotice.gameObject.SetActive(false);
			bg.SetActive(false);
			ShowNotice(null, false);
		}
		void ShowEnd()
		{
			textContent.text = current_content;
			show_speed = 0;
			show_dialog_protected_elapsed = 0;
			show_dialog_protected_content = null;
			spriteNext.SetActive(true);
		}
		/// <summary>
		/// A click during the reveal finishes it; once the next marker shows, a click advances, and
		/// if the event call returns false the box is left as it is.
		/// </summary>
		void OnClickTest(GameObject btn)
		{
			if (show_speed != 0)
			{
				ShowEnd();
			}
			else if (spriteNext.activeSelf)
			{
				if (skip_event || Game.guide.OnGuideEvent(GuideEvent.GE_TALK_END, null))
				{
					ResetDialog();
				}
			}
		}
		float show_dialog_protected_elapsed = 0;
		string show_dialog_protected_content = null;
		/// <summary>
		/// Each tween is set forward, stopped and rewound to its start, so the next PlayForward
		/// slides it in again; SHOW_NONE makes the next ShowDialog replay the entry animation.
		/// </summary>
		public void ResetDialog()
		{
			current_content = null;
			show_dialog_protected_elapsed = 0;
			show_dialog_protected_content = null;
			dialog.PlayForward();
			dialog.enabled = false;
			dialog.ResetToBeginning();
			slave.PlayForward();
			slave.enabled = false;
			slave.ResetToBeginning();
			trainer.PlayForward();
			trainer.enabled = false;
			trainer.ResetToBeginning();
			spriteNext.SetActive(false);
			bg.SetActive(false);
			skip_event = false;
			currentShowState = ShowState.SHOW_NONE;
		}
		/// <summary>
		/// Arms the 15 second fallback and clears the label. On a speaker change the reveal waits
		/// for OnFinish; with the same speaker it starts immediately.
		/// </summary>
		public void ShowDialog(bool show_slave, string content, bool skip_event)
		{
			ShowState s = show_slave ? ShowState.SHOW_SLAVE : ShowState.SHOW_TRAINER;
			this.skip_event = skip_event;
			show_dialog_protected_content = content;
			show_dialog_protected_elapsed = 15;
			current_content = content;
			current_show = 0;
			textContent.text = null;
			spriteNext.SetActive(false);
			bg.SetActive(true);
			if (s != currentShowState)
			{
				show_speed = 0;
				Vector3 v = textName.transform.localPosition;
				if (s == ShowState.SHOW_SLAVE)
				{
					slave.PlayForward();
					textName.text = "女仆维妮雅：";
					// The name label's x depends on which speaker label is shown; reparenting it
					// to the dialog makes it move with the box.
					v.x = -160;
				}
				else
				{
					trainer.PlayForward();
					textName.text = "训练师奥克图：";
					v.x = -270;
				}
				textName.transform.localPosition = v;
				textName.transform.parent = dialog.transform;

				// From an empty state the dialog box slides in along with the new portrait;
				// otherwise the previous speaker's portrait plays in reverse while the new one
				// plays forward.
				if (currentShowState == ShowState.SHOW_NONE)
					dialog.PlayForward();
				else if (s == ShowState.SHOW_SLAVE)
					trainer.PlayReverse();
				else
					slave.PlayReverse();
				currentShowState = s;
			}
			else
			{
				show_speed = sg_show_speed;
			}
		}
		/// <summary>
		/// Starts the reveal only when content is pending, so tweens finishing during ResetDialog
		/// or with no dialog do nothing.
		/// </summary>
		void OnFinish()
		{
			if (current_content != null)
				show_speed = sg_show_speed;
		}
	}
}
