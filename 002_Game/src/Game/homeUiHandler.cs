/*
 * Runs the home screen's top layer: buttons that open the mail, decoration, mission, sign-in and
 * notice panels, and count badges for mail, rewards, treatment, friend requests, notices, slave
 * refreshes, making and mining. The badge handlers subscribe to player and notice events while
 * enabled and also run once on enable, so the badges match the current state. Update advances the
 * player's making and mining every frame while this is active. Start applies the saved decoration
 * items to five sprite slots.
 */
using UnityEngine;
using Beltefen;
namespace Game {
	public class homeUiHandler : MonoBehaviour {
		public GameObject layerBlackSmith;
		public GameObject layerTrainingGround;

		private float blackSmithTweenTo;
		
		public GameObject btnMail;
		public GameObject spriteMailNotify;
		public UILabel textMailNew;

		public GameObject btnDecorate;
		public GameObject panelCharacter;
		
		public static homeUiHandler instance;
		
		public GameObject btnMission;

		public GameObject btnSignin;
		public GameObject goSignin;

		public GameObject spriteRewardNotify;
		public UILabel textRewardNew;

		public GameObject spriteTreatNotify;
		public UILabel textTreatNew;

        public GameObject spriteFriendNotify;
        public UILabel textFriendNew;

		public GameObject btnNotice;
		public GameObject spriteNoticeNotify;
		public UILabel textNoticeNew;

		public GameObject spriteSlaveRefreshNotify;
		public UILabel textSlaveRefreshCount;

		public GameObject spriteMiningFinishNotify;
		public UILabel textMiningFinishCount;

		public GameObject spriteMakingFinishNotify;
		public UILabel textMakingFinishCount;

		/// <summary>
		/// Five decoration slots indexed by DecorateType cast to int; SetDecoreate writes into
		/// them.
		/// </summary>
		public SpriteRenderer[] homeDecorate = new SpriteRenderer[5];

		/// <summary>
		/// Scene sprites captured in Start and used as the fallback when a decoration sprite cannot
		/// be assigned.
		/// </summary>
		private Sprite[] homeDecorateDefault = new Sprite[5];

		// Use this for initialization
		void Start () {

			UIEventListener.Get(btnMail.gameObject).onClick = OnMailClicked;
			UIEventListener.Get(btnDecorate.gameObject).onClick = OnDecorateClicked;
			UIEventListener.Get(btnMission.gameObject).onClick = OnMissionClicked;
			UIEventListener.Get(btnSignin.gameObject).onClick = OnSigninClicked;
			UIEventListener.Get(btnNotice.gameObject).onClick = OnNoticeClicked;

			// Each slot's scene sprite is saved before its decoration is applied, so the fallback
			// is the scene sprite. An item whose data is not a DecorateData leaves the slot
			// unchanged.
			for (int i = 0; i < 5; ++i) {
				homeDecorateDefault[i] = homeDecorate[i].sprite;

				DecorateData dd = Game.itemmgr.GetItemData(Game.player._decorate[i]) as DecorateData;
				if (dd != null) {
					SetDecoreate((DecorateType)i, dd.res);
				}
			}
			// instance is set only at the end of Start, after the decorations are applied.
			instance = this;

		}

		void OnEnable() {
			// Each handler subscribed here is removed in OnDisable.
			Game.player.onMailUpdate += onMailUpdate;
			Game.player.onRewardUpdate += onRewardUpdate;
			Game.player.onTreatUpdate += onTreatUpdate;
			Game.player.OnFriendRequestCountChanged += onFriendReqUpdate;
			Game.player.onSigninNotify += onSigninNotify;
			Game.notice.onNoticeUpdate += onNoticeUpdate;
			Game.player.onSlaveRefreshCountUpdate += onSlaveRefreshCountUpdate;
			Game.player.onMakingFinishCountUpdate += onMakingFinishCountUpdate;
			Game.player.onMiningFinishCountUpdate += onMiningFinishCountUpdate;

			// Each handler runs once now so the badges show state that changed while this was
			// disabled. onMailUpdate ignores its argument, so null is passed.
			onMailUpdate(null);
			onRewardUpdate();
			onTreatUpdate();
			onSigninNotify();
			onFriendReqUpdate();
			onNoticeUpdate();
			onSlaveRefreshCountUpdate();
			onMakingFinishCountUpdate();
			onMiningFinishCountUpdate();

			if (Game.guide != null) {
				Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_MISSION, btnMission.transform);
			}
		}
		
		void OnDisable() {
			Game.player.onMailUpdate -= onMailUpdate;
			Game.player.onRewardUpdate -= onRewardUpdate;
			Game.player.onTreatUpdate -= onTreatUpdate;
			Game.player.OnFriendRequestCountChanged -= onFriendReqUpdate;
			Game.player.onSigninNotify -= onSigninNotify;
			Game.notice.onNoticeUpdate -= onNoticeUpdate;
			Game.player.onSlaveRefreshCountUpdate -= onSlaveRefreshCountUpdate;
			Game.player.onMakingFinishCountUpdate -= onMakingFinishCountUpdate;
			Game.player.onMiningFinishCountUpdate -= onMiningFinishCountUpdate;

			if (Game.guide != null) {
				Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_MISSION);
			}
		}
		
		// Update is called once per frame
		void Update () {
			// Making and mining progress advance only while this handler is active.
			Game.player.UpdateMakingAndMining();
		}
		
		#region clicked
		private void OnMailClicked(GameObject btn) {
			mailHandler.instance.gameObject.SetActive(true);
		}
		
		private void OnDecorateClicked(GameObject btn) {
			// The character panel is handed over before the decoration panel is activated.
			decoratePanelHandler.instance.panelCharacter = panelCharacter;
			decoratePanelHandler.instance.gameObject.SetActive(true);
		}
		
		private void OnMissionClicked(GameObject btn) {
			missionHandler.instance.gameObject.SetActive(true);
		}

		private void OnSigninClicked(GameObject btn) {
			signinHandler.instance.gameObject.SetActive(true);
		}

		private void OnNoticeClicked(GameObject btn) {
			noticeHandler.instance.gameObject.SetActive(true);
		}
		#endregion
		
		#region ui updating
		/// <summary>
		/// Every badge handler follows this pattern: a count above zero shows the sprite with the
		/// count, and zero hides it while leaving the label text as it was.
		/// </summary>
		private void onMailUpdate(Mail m) {
			if (Game.player._mails.Count > 0) {
				spriteMailNotify.SetActive(true);
				textMailNew.text = Game.player._mails.Count.ToString();
			} else {
				spriteMailNotify.SetActive(false);
			}
		}

		private void onRewardUpdate() {
			if (Game.player.reward > 0) {
				spriteRewardNotify.SetActive(true);
				textRewardNew.text = Game.player.reward.ToString();
			} else {
				spriteRewardNotify.SetActive(false);
			}
		}

		private void onTreatUpdate() {
			if (Game.player.treat_gladiator > 0) {
				spriteTreatNotify.SetActive(true);
				textTreatNew.text = Game.player.treat_gladiator.ToString();
			} else {
				spriteTreatNotify.SetActive(false);
			}
		}

		private void onFriendReqUpdate() {
			if (Game.player.friend_request_count > 0) {
				spriteFriendNotify.SetActive(true);
				textFriendNew.text = Game.player.friend_request_count.ToString();
			} else {
				spriteFriendNotify.SetActive(false);
			}
		}

		private void onNoticeUpdate() {
			// With no notices the notice button itself is hidden. With notices, its badge shows
			// only the activity reward count.
			if (Game.notice.notices.Count > 0) {
				btnNotice.SetActive(true);
				if (Game.notice.GetActivityRewardCount() > 0) {
					spriteNoticeNotify.SetActive(true);
					textNoticeNew.text = Game.notice.GetActivityRewardCount().ToString();
				} else {
					spriteNoticeNotify.SetActive(false);
				}
			} else {
				btnNotice.SetActive(false);
			}
		}

		private void onSigninNotify() {
			// The sign-in marker simply follows can_signin.
			goSignin.SetActive(Game.player.can_signin);
		}

		private void onSlaveRefreshCountUpdate() {
			if (Game.player.slave_refresh_count > 0) {
				spriteSlaveRefreshNotify.SetActive(true);
				textSlaveRefreshCount.text = Game.player.slave_refresh_count.ToString();
			} else {
				spriteSlaveRefreshNotify.SetActive(false);
			}
		}

		private void onMakingFinishCountUpdate() {
			if (Game.player.making_finish_count > 0) {
				spriteMakingFinishNotify.SetActive(true);
				textMakingFinishCount.text = Game.player.making_finish_count.ToString();
			} else {
				spriteMakingFinishNotify.SetActive(false);
			}
		}

		private void onMiningFinishCountUpdate() {
			if (Game.player.mining_finish_count > 0) {
				spriteMiningFinishNotify.SetActive(true);
				textMiningFinishCount.text = Game.player.mining_finish_count.ToString();
			} else {
				spriteMiningFinishNotify.SetActive(false);
			}
		}
		
		#endregion

		public void OnShopClicked() {
		}

		/// <summary>
		/// If AssignSprite leaves the slot's sprite null, the scene sprite saved in Start is put
		/// back; before Start has run, those saved entries are still null.
		/// </summary>
		public void SetDecoreate(DecorateType type, string res) {
			Game.resource.AssignSprite(res, res, homeDecorate[(int)type]);
			if (homeDecorate[(int)type].sprite == null) {
				homeDecorate[(int)type].sprite = homeDecorateDefault[(int)type];
			}
		}
	}
}
