/*
 * Shows one gladiator's figure, name, star rating, arena win count and current activity, with a
 * timed progress bar. SetData picks the male or female GladiatorShow, dresses it from the
 * gladiator's equipment and outline, and subscribes to equipment and state changes. OnDisable
 * unsubscribes, and OnEnable reapplies the last gladiator and restores a blacksmith pose if one
 * was shown. Timed states load a total time and a finish time, which Update uses every frame to
 * advance the bar and countdown until they end. Clicking the star panel shows a tip label, which
 * Update hides once the UI hit collider changes.
 */
using System;
using UnityEngine;
using ProtoBuf;
using Beltefen;
using State = Beltefen.Gladiatus.State;
using EquipmentType = Beltefen.Gladiatus.EquipmentType;

namespace Game
{
    public class gladiatorShowPanel : MonoBehaviour
    {
        public GladiatorShow mMale;
        public GladiatorShow mFemale;
        public gladiatorStarPanel mStar;
        public UILabel mBattleCount;
        public UIProgressBar mProgress;
        public UILabel mStatus;
        public UILabel mName;

        /// <summary>
        /// The GladiatorShow chosen for the current sex; the change handlers and ShowIronwork act
        /// on it.
        /// </summary>
        private GladiatorShow mCurrentGladiator;
        private GladiatorData _gd;

        public UILabel starTips;
        /// <summary>
        /// Collider that was hit when the star tip opened; Update hides the tip once the last UI
        /// hit is a different collider.
        /// </summary>
        Collider starTipsCollider;

        void Start()
        {
            UIEventListener.Get(mStar.gameObject).onClick = OnStarClicked;
        }

        /// <summary>
        /// Length and end of the current timed activity, on the Time.realtimeSinceStartup clock
        /// that Update compares against; a totalTime of 0 means no countdown is running.
        /// </summary>
        float totalTime = 0;
        float finishTime = 0;

        void OnStarClicked(GameObject btn)
        {
            // Reads _gd below, so a gladiator must have been set with SetData before the star is
            // clicked.
            starTipsCollider = UICamera.lastHit.collider;
            starTips.gameObject.SetActive(true);
            starTips.text = "在荣耀角斗场中胜利场次" + _gd.battleWinCount + "，胜利100场才可以转职为训练师。";
        }

        void OnEnable()
        {
            // The body sexes are fixed on every enable: mMale uses 1 and mFemale 0, matching the
            // gd.sex test in SetData.
            mMale.SetSex(1);
            mFemale.SetSex(0);

            if (_gd != null)
            {
                // SetData clears both ironwork flags, so they are copied first and the pose is
                // reapplied afterwards.
                bool showIronwork = _showIronwork;
                bool work = _showWork;
                SetData(_gd);
                if (showIronwork) ShowIronwork(work);
            }
        }

        /// <summary>
        /// Stops receiving events while hidden; OnEnable calls SetData, which subscribes again.
        /// </summary>
        void OnDisable()
        {
            if (_gd != null)
            {
                _gd.onEquipmentChanged -= OnEquipmentChanged;
                _gd.onStateChanged -= OnStateChanged;
            }
        }

        /// <summary>
        /// Status text shown before the countdown; it is recomputed whenever a timed state starts
        /// or finishes.
        /// </summary>
        string mPrefix = string.Empty;
	    void Update ()
        {
            // Runs only while a timed state is active.
            if (totalTime != 0)
            {
                float timenow = Time.realtimeSinceStartup;
                float progressTime = 0;
                // Once past the finish time the bar is full; otherwise elapsed time is total minus
                // remaining. For example, with a total of 60 and the finish 20 seconds away,
                // elapsed is 40, the bar is 40/60 (about 0.67) and the countdown shows 00:00:20.
                if (timenow > finishTime)
                {
                    progressTime = totalTime;
                    mProgress.value = 1;
                }
                else
                {
                    progressTime = totalTime - (finishTime - timenow);
                    mProgress.value = progressTime / totalTime;
                }
                // When elapsed reaches the total, the label switches to the finished state text
                // and the countdown stops by zeroing totalTime.
                if (progressTime == totalTime)
                {
                    mPrefix = GetStateString(_gd, true);
                    mStatus.text = mPrefix;
                    totalTime = 0;
                }
                else mStatus.text = mPrefix + GetProgressTimeString((uint)(totalTime - progressTime));
            }

            // The tip closes on the first frame where the last UI hit differs from the one that
            // opened it.
            if (starTipsCollider!=null && starTipsCollider!= UICamera.lastHit.collider)
            {
                starTipsCollider = null;
                starTips.gameObject.SetActive(false);
            }
        }
        
        /// <summary>
        /// Replaces the shown gladiator. Handlers are removed from the previous one first. A null
        /// gd clears every widget and the countdown; otherwise the figure, labels and state timer
        /// are set and handlers are added to gd. _gd is assigned last.
        /// </summary>
        public void SetData(GladiatorData gd)
        {
            // Any blacksmith pose belonged to the previous data, so ShowIronwork must be called
            // again after SetData.
            _showIronwork = false;
            _showWork = false;

            if (_gd != null)
            {
                _gd.onEquipmentChanged -= OnEquipmentChanged;
                _gd.onStateChanged -= OnStateChanged;
            }

            if (gd == null)
            {
                mMale.gameObject.SetActive(false);
                mFemale.gameObject.SetActive(false);
                mStar.gameObject.SetActive(false);
                mStar.SetStar(0);
                mBattleCount.text = string.Empty;
                mStatus.text = string.Empty;
                mProgress.value = 0;
                mName.text = string.Empty;
                totalTime = 0;
                finishTime = 0;
                mPrefix = string.Empty;
            }
            else 
            {
                // A sex of 1 is male; any other value shows the female figure.
                bool male = (gd.sex == 1);

                mMale.gameObject.SetActive(male);
                mFemale.gameObject.SetActive(!male);
                mCurrentGladiator = male ? mMale : mFemale;
                // The figure is scaled up only when the global scale rate exceeds 1.
                if (Game.scale_rate > 1.0f)
                {
                    mCurrentGladiator.transform.localScale = Vector3.one * Game.scale_rate;
                }
                // The quality colour code opens the name and [-] closes it, using NGUI colour
                // markup.
                mName.text = Game.creative.GetQualityColor(gd.quality) + GetTypeName(gd.type) + " " + gd.name + "[-]";
                mStar.gameObject.SetActive(true);
                mStar.SetStar(gd.star);
                // [cfb922] and [-] colour just the win count.
                mBattleCount.text = "荣耀角斗场胜利\n场次  [cfb922]"+gd.battleWinCount+"[-]";
                mProgress.value = 0;
                totalTime = 0;
                finishTime = 0;
                // Timed states start the countdown that Update drives; CURED and all other states
                // show a fixed label with no countdown.
                switch (gd.state)
                {
                    case State.TRAIN:
                    case State.TREAT:
                    case State.DEAD:
                    case State.MAKING:
                    case State.NAP:
                        totalTime = gd.progress_total_time;
                        finishTime = gd.progress_finish_time;
                        // The prefix is the finished text if the finish time has already passed,
                        // and the in-progress text otherwise.
                        mPrefix = GetStateString(gd, Time.realtimeSinceStartup >= finishTime);
                        mProgress.value = 0;
                        // Applies the zero value to the bar right away.
                        mProgress.ForceUpdate();
                        break;
                    case State.CURED:
                        mStatus.text = "治愈";
                        mProgress.value = 0;
                        mProgress.ForceUpdate();
                        break;
                    default:
                        mStatus.text = GetStateString(gd, false);
                        break;
                }

                mCurrentGladiator.SetEquipment(gd.equipment);
                // The weapon is set separately, from the EQUIPMENT_WEAPON entry of the same array.
                mCurrentGladiator.SetWeapon(gd.equipment[(int)EquipmentType.EQUIPMENT_WEAPON]);
                mCurrentGladiator.SetOutline(gd.outline);
                Animator anim = mCurrentGladiator.GetComponent<Animator>();
                // The figure starts in its idle animation.
                anim.SetBool("idle", true);

                gd.onEquipmentChanged += OnEquipmentChanged;
                gd.onStateChanged += OnStateChanged;
            }

            _gd = gd;
        }

        /// <summary>
        /// Applies a single equipment change: the weapon slot goes through SetWeapon, and other
        /// slots are cast to GladiatorShow.LogicPart, so EquipmentType values must line up with
        /// LogicPart values. guid is not used.
        /// </summary>
        private void OnEquipmentChanged(EquipmentType type, ulong guid, int show)
        {
            if (type == Beltefen.Gladiatus.EquipmentType.EQUIPMENT_WEAPON) mCurrentGladiator.SetWeapon(show);
            else mCurrentGladiator.SetEquipment(show, (GladiatorShow.LogicPart)type);
        }

        private void OnStateChanged(GladiatorData gd, State newState, State oldState)
        {
            // Ignores events from any gladiator other than the one shown.
            if (!object.ReferenceEquals(gd, _gd)) return;

            // Clears the countdown before the new state decides whether to start another one.
            totalTime = finishTime = 0;
            switch (newState)
            {
                case State.TRAIN:
                case State.TREAT:
                case State.DEAD:
                case State.MAKING:
                case State.NAP:
                    totalTime = _gd.progress_total_time;
                    finishTime = _gd.progress_finish_time;
                    mPrefix = GetStateString(gd, Time.realtimeSinceStartup >= finishTime);
                    mProgress.value = 0;
                    mProgress.ForceUpdate();
                    break;
                case State.CURED:
                    mStatus.text = "治愈";
                    mProgress.value = 0;
                    mProgress.ForceUpdate();
                    break;
                default:
                    mStatus.text = GetStateString(gd, false);
                    break;
            }
        }

        /// <summary>
        /// The last blacksmith pose, kept so OnEnable can restore it after SetData resets these
        /// flags.
        /// </summary>
        private bool _showIronwork = false;
        private bool _showWork = false;
        /// <summary>
        /// Dresses the current figure with equipment set 98 and weapon 5, then plays the working or
        /// idle blacksmith animation. It needs SetData to have picked a figure first.
        /// </summary>
        public void ShowIronwork(bool work)
        {
            mCurrentGladiator.SetEquipmentSet(98);
            mCurrentGladiator.SetWeapon(5);
            Animator anim = mCurrentGladiator.GetComponent<Animator>();
            anim.Play(work ? "blacksmith_work" : "blacksmith_idle");

            _showIronwork = true;
            _showWork = work;
        }

        /// <summary>
        /// Formats a number of seconds as hh:mm:ss with two-digit fields, and hours wrap at 24. For
        /// example, 90061 seconds gives 1 s, then 1 min, then 25 h, which wraps to 1, so the result
        /// is 01:01:01.
        /// </summary>
        public static string GetProgressTimeString(uint progress)
        {
            uint seconds = progress % 60;
            progress = progress / 60;
            uint mins = progress % 60;
            progress = progress / 60;
            uint hours = progress % 24;
            return (hours < 10 ? "0" + hours : hours.ToString()) + ":" + (mins < 10 ? "0" + mins : mins.ToString()) + ":" + (seconds < 10 ? "0" + seconds : seconds.ToString());
        }

        /// <summary>
        /// Display name for a gladiator type; any type not listed gets the default gladiator label.
        /// </summary>
        public static string GetTypeName(Beltefen.Gladiatus.Type type)
        {
            switch (type)
            {
                case Beltefen.Gladiatus.Type.IRONWORKER: return "铁匠";
                case Beltefen.Gladiatus.Type.TRAINER: return "训练师";
                case Beltefen.Gladiatus.Type.SLAVE: return "矿工";
                default: return "角斗士";
            }
        }

        /// <summary>
        /// Status label for gd's current state. Completion is decided from
        /// Time.realtimeSinceStartup against gd.progress_finish_time, so the finish argument does
        /// not change the result. BATTLE picks a label by battle_type 0 or 1, with a general label
        /// for other values; unlisted states give the idle label.
        /// </summary>
        public static string GetStateString(GladiatorData gd, bool finish)
        {
            // A null gladiator gives an empty string.
            if (gd == null) return string.Empty;
            finish = Time.realtimeSinceStartup >= gd.progress_finish_time;
            switch (gd.state)
            {
                case State.TREAT: return finish ? "治疗完成" : "治疗中";
                case State.DEAD: return "腐烂中 ";
                case State.MAKING: return finish ? "完成打造" : "打造中 ";
                case State.CURED: return "治愈";
                case State.BATTLE: 
                    if (gd.battle_type == 0) return "地下竞技场队伍中";
                    else if (gd.battle_type == 1) return "荣耀角斗场队伍中";
                    return "出战中";
                case State.TRAIN: return finish ? "训练完成" : "训练中 ";
                case State.NAP: return finish ? "修整完成" : "修整中";
                default: return "空闲中";
            }
        }
    }
}
