/*
 * One row of the gladiator list, which gladiatorFixedList refills as it scrolls. A row shows a
 * gladiator, an empty slot, a locked slot with an unlock level, or nothing, through SetData,
 * SetEmptyData, SetData(level) and SetNull. Clicks, drags, presses and drops go to the owning
 * list, so Init must run first. The selected flag only takes effect while a gladiator is shown.
 * The notice tip opens on click and Update hides it once the pointer is elsewhere.
 */
using System;

using UnityEngine;

namespace Game
{
    public class gladiatorListItem : MonoBehaviour
    {
        public UITextureDynamic spriteIcon;
        public UILabel textType;
        public UILabel textName;
        public UILabel textState;
        public UILabel textBattleCount;
        public gladiatorStarPanel panelStar;
        public GameObject spriteSelection;
        public GameObject spriteNotice;
        public GameObject spriteNoticeTips;
        public GameObject gladiatorContainer;
        public GameObject lockedContainer;
        public UILabel textLockDesc;

        /// <summary>
        /// Null for every layout other than a gladiator; the list ignores clicks on rows whose data
        /// is null.
        /// </summary>
        GladiatorData _gd = null;
        bool _selected = false;
        gladiatorFixedList _root = null;

        public void Init(gladiatorFixedList root)
        {
            this._root = root;
        }
        // Use this for initialization
        void Start()
        {
            UIEventListener.Get(this.gameObject).onClick = this.OnClickHandler;
            UIEventListener.Get(this.spriteNotice).onClick = this.OnNoticeClicked;
            UIEventListener.Get(this.panelStar.gameObject).onClick = this.OnStarNoticeClicked;
        }

        // Update is called once per frame
        void Update()
        {
            // Hides the tip every frame unless the last UI hit is the notice sprite itself.
            if (UICamera.lastHit.collider == null || UICamera.lastHit.collider.gameObject != this.spriteNotice)
            {
                this.spriteNoticeTips.SetActive(false);
            }
        }

        void OnNoticeClicked(GameObject btn)
        {
            this.spriteNoticeTips.SetActive(true);
        }

        void OnStarNoticeClicked(GameObject btn)
        {
            // Only non-trainers get the star tooltip.
            if(_gd.type != Beltefen.Gladiatus.Type.TRAINER)        // 训练师不需要提示星数
                _root.ShowStarNotice(_gd, this.panelStar.transform.position);
        }

        public GladiatorData data
        {
            get { return this._gd; }
        }

        public bool selected
        {
            get { return this._selected; }
            // Does nothing while no gladiator is shown, so _selected keeps its old value.
            // Selecting also raises the guide's list-selected event.
            set
            {
                if (_gd == null)
                {
                    return;
                }
                this.spriteSelection.SetActive(value);
                if (value)
                    spriteIcon.texPath = "UI/CheckBox";
                else
                    spriteIcon.texPath = "UI/CheckBoxCircle";
                this._selected = value;
                if (Game.guide != null && _selected)
                {
                    Game.guide.OnGuideEvent(GuideEvent.GE_GLADIATOR_LIST_SELECTED, null);
                }
            }
        }
        public void SetNull()
        {
            // Clears the selection before _gd is set to null, because the setter does nothing once
            // _gd is null.
            selected = false;

            gladiatorContainer.SetActive(false);
            lockedContainer.SetActive(false);

            this._gd = null;
        }

        public void SetData(uint level)
        {
            selected = false;

            gladiatorContainer.SetActive(false);
            lockedContainer.SetActive(true);

            this._gd = null;
            // A level above the player's max level means no further slot unlocks, so the
            // maximum-count text is shown instead.
            if (level <= Game.player.max_level)
            {
                textLockDesc.text = "解锁等级 " + level;
            }
            else
            {
                textLockDesc.text = "最大角斗士个数";
            }
        }

        public void SetData(GladiatorData gd, int idx,gladiatorFixedList root)
        {
            gladiatorContainer.SetActive(true);
            lockedContainer.SetActive(false);

            if (gd == null)
            {
                this.spriteIcon.gameObject.SetActive(false);
                this.textType.text = string.Empty;
                this.textName.text = string.Empty;
                this.textState.text = string.Empty;
                this.textBattleCount.text = string.Empty;
                this.panelStar.gameObject.SetActive(false);
                this.spriteNotice.SetActive(false);
            }
            else
            {
                this.spriteIcon.gameObject.SetActive(true);
                this.spriteIcon.texPath = "UI/CheckBoxCircle";
                // The row number is idx+1, shown in the quality colour before the type name.
                this.textType.text = Game.creative.GetQualityColor(gd.quality) + (idx + 1) + " " + gladiatorShowPanel.GetTypeName(gd.type) + "[-]";
                this.textName.text = Game.creative.GetQualityColor( gd.quality )+ gd.name + "[-]";
                this.textState.text = GetGladiatorStateString(gd);
                this.textBattleCount.text = gd.battleWinCount + "/" + gd.battleCount;
                this.panelStar.gameObject.SetActive(true);
                this.panelStar.SetStar(gd.star);
                bool notice = false;
                // Warriors with any of their five equipment slots empty show the notice sprite.
                if(gd.type == Beltefen.Gladiatus.Type.WARRIOR)
                    for (int i = 0; i < 5; ++i)
                    {
                        if (gd.equipmentItem[i] == 0)
                        {
                            notice = true;
                            break;
                        }
                    }
                this.spriteNotice.SetActive(notice);
            }
            // Selection is cleared through the fields, not the setter, so no guide event fires;
            // UpdateItem sets the real state afterwards.
            this._selected = false;
            this.spriteSelection.SetActive(false);
            this._gd = gd;

        }

        /// <summary>
        /// Shows "slot n has no &lt;type&gt;" for an unfilled slot of the given type.
        /// </summary>
        public void SetEmptyData(Beltefen.Gladiatus.Type type,int idx)
        {
            selected = false;

            gladiatorContainer.SetActive(true);
            lockedContainer.SetActive(false);

            this._gd = null;

            this.spriteIcon.gameObject.SetActive(false);
            this.textType.text = (idx+1)+" 没有"+gladiatorShowPanel.GetTypeName(type);
            this.textName.text = string.Empty;
            this.textState.text = string.Empty;
            this.textBattleCount.text = string.Empty;
            this.panelStar.gameObject.SetActive(false);
            this.spriteNotice.SetActive(false);
        }

        /// <summary>
        /// Returns an NGUI colour tag: IRONWORKER and TRAINER each have their own, and every other
        /// type shares the default.
        /// </summary>
        public static string GetGladiatorTypeColor(Beltefen.Gladiatus.Type type)
        {
            switch (type)
            {
                case Beltefen.Gladiatus.Type.IRONWORKER:
                    return "[52e9e2]";
                case Beltefen.Gladiatus.Type.TRAINER:
                    return "[f7d726]";
                default:
                    return "[5bfe24]";
            }

        }

        public static string GetGladiatorStateString(GladiatorData gd)
        {
            // Timed states compare real time since startup with progress_finish_time to choose
            // between the finished and in-progress text.
            bool isFinish = Time.realtimeSinceStartup > gd.progress_finish_time;
            switch (gd.state)
            {
                case Beltefen.Gladiatus.State.TREAT:
                    return isFinish ? "治疗完成" : "治疗中";
                case Beltefen.Gladiatus.State.DEAD:
                    return "腐烂中 ";
                case Beltefen.Gladiatus.State.MAKING:
                    return isFinish ? "打造完成" : "打造中 ";
                case Beltefen.Gladiatus.State.CURED:
                    return "治愈";
                case Beltefen.Gladiatus.State.BATTLE:
                    return "出战";
                case Beltefen.Gladiatus.State.NAP:
                    return "修整中";
                case Beltefen.Gladiatus.State.TRAIN:
                    return isFinish ? "训练完成" : "训练中";
                default:
                    // States not listed above read as "friend" for artifact quality and as "can
                    // change role" otherwise.
                    if (gd.quality == Beltefen.Quality.QUALITY_ARTIFACT)
                        return "好友";
                    else
                        return "可转职";
            }
        }

        void OnClickHandler(GameObject btn)
        {
            this._root.OnGladiatorItemClicked(this);
        }

        /// <summary>
        /// NGUI sends drag, drop and press messages to the row under the pointer; passing them on
        /// lets a drag that starts on a row scroll the list.
        /// </summary>
        void OnDrag(Vector2 delta)
        {
            if (_root != null)
            {
                _root.OnDraged(this.gameObject, delta);
            }
        }

        void OnDrop(GameObject go)
        {
            if (_root != null)
            {
                _root.OnDroped(this.gameObject, go);
            }
        }

        void OnPress(bool pressed)
        {
            if (_root != null)
            {
                _root.OnPressed(this.gameObject, pressed);
            }
        }
    }
}
