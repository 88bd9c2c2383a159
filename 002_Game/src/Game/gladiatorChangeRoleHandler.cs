/*
 * Opens the job change panel and fills four job panels from the fixed type order in sg_types. A
 * single gladiator gets the single view, with its current type first and marked. Any other count,
 * zero included, gets the multi view with all four types unmarked. The back button hides the
 * panel, and enabling or disabling it sends guide events.
 */
using UnityEngine;
using System.Collections.Generic;
using Beltefen;

namespace Game
{
	public class gladiatorChangeRoleHandler : MonoBehaviour {

		public UILabel textTitle;
		public GameObject spriteArrow;
		public UIButton btnBack;
		public JobPanel[] jobs = new JobPanel[4];

		/// <summary>
		/// Starts as true, so the scene's own layout counts as the single view. ChangeView shifts
		/// the panels only when the view actually changes, so the offsets never add up twice.
		/// </summary>
		private bool singleView = true;
		private static Gladiatus.Type[] sg_types = {Gladiatus.Type.WARRIOR, Gladiatus.Type.IRONWORKER, Gladiatus.Type.TRAINER, Gladiatus.Type.SLAVE};

		private Vector3 offset1 = new Vector3(24, 0, 0);
		private Vector3 offset2 = new Vector3(11, 0, 0);

		void Start () {

		}

		void Update () {

		}

		void OnEnable () {
			if (Game.guide != null) {
				Game.guide.OnGuideEvent (GuideEvent.GE_PANEL_OPEN, "job_change");
			}
		}
		
		void OnDisable () {
			if (Game.guide != null) {
				Game.guide.OnGuideEvent (GuideEvent.GE_PANEL_CLOSE, "job_change");
			}
		}

		public void ChangeRole (List<GladiatorData> lisgGd, gladiatorListHandler target) {
			if (lisgGd.Count == 1) {
				ChangeView(true);
				GladiatorData gd = lisgGd[0];

				jobs[0].SetType(gd.type, true, target);

				int count = 0;
				for (int i = 0; i < sg_types.Length; i++) {
					if (sg_types[i] != gd.type) {
						// The other three types fill jobs[1] to jobs[3] in sg_types order; for a
						// TRAINER this gives WARRIOR, IRONWORKER, SLAVE.
						jobs[++count].SetType(sg_types[i], false, target);
					}
				}
			} else {
				ChangeView(false);
				for (int i = 0; i < sg_types.Length; i++) {
					jobs[i].SetType(sg_types[i], false, target);
				}
			}
			UIEventListener.Get(btnBack.gameObject).onClick = OnBackClicked;
			gameObject.SetActive(true);
		}

		void OnBackClicked(GameObject btn)
		{
			gameObject.SetActive(false);
		}

		void ChangeView(bool single) {
			if (single == singleView) {
				return;
			}

			singleView = single;
			if (singleView)
			{
				jobs[1].transform.localPosition += offset1;
				jobs[2].transform.localPosition += offset2;
				spriteArrow.SetActive(true);
				textTitle.text = "单人转职";
			}
			else 
			{
				jobs[1].transform.localPosition -= offset1;
				jobs[2].transform.localPosition -= offset2;
				spriteArrow.SetActive (false);
				textTitle.text = "多人转职";
			}


		}
	}
}
