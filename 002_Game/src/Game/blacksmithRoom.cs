/*
 * Displays one blacksmith room: a male or female figure, forge fire, forging progress, item icon
 * and room number. SetData binds a gladiator, or null for an empty room, and moves the
 * state-change subscription to it. OnStateChanged switches between idle and working. A nonzero
 * totalTime means forging is in progress, and Update advances the bar by comparing
 * Time.realtimeSinceStartup with finishTime until the job completes. The gladiator's finish time
 * must therefore be on that clock.
 */
using UnityEngine;

namespace Game
{
    public class blacksmithRoom : MonoBehaviour
    {
        public UITexture spriteTablet;
        public UITexture spriteIcon;
        public UILabel textRoomNumber;
        public UIProgressBar progress;
        public GladiatorShow male;
        public GladiatorShow female;
        public UILabel textState;
        public UILabel textName;
        public GameObject effectFire;
        public GameObject effectMake;
        public GameObject effectReport;

        GladiatorShow currentGs;
        float totalTime;
        float finishTime;

        public GladiatorData gd;

        /// <summary>
        /// Indexed by the type that GetMakingItemTypeSprite computes from an item id.
        /// </summary>
        static string[] sg_type_sprites = {
            "IconThrow",
            "IconHeavy",
            "IconDoubleHand",
            "IconSward",
            "IconBody",
            "IconHead",
            "IconArm",
            "IconLeg",
        };

        /// <summary>
        /// Both figures get the same equipment set, weapon and idle animation. SetData decides
        /// which of them is shown.
        /// </summary>
        public void Init()
        {
            spriteIcon.mainTexture = null;
            male.SetSex(1);
            male.SetEquipmentSet(98);
            male.SetWeapon(5);
            female.SetSex(0);
            female.SetEquipmentSet(98);
            female.SetWeapon(5);
            Animator anim = male.GetComponent<Animator>();
            anim.Play("blacksmith_idle");
            anim = female.GetComponent<Animator>();
            anim.Play("blacksmith_idle");
        }

        /// <summary>
        /// remain actually holds elapsed time. Example: total 60, finish 100, now 70 gives elapsed
        /// 30, the bar at 0.5, and 30 seconds left in the label. Once the job completes, totalTime
        /// is set to 0, which stops further updates.
        /// </summary>
        void Update()
        {
            if (totalTime != 0)
            {
                float now = Time.realtimeSinceStartup;
                float remain = 0;
                if (now > finishTime)
                {
                    remain = totalTime;
                    progress.value = 1f;
                }
                else
                {
                    remain = totalTime - (finishTime - now);
                    progress.value = remain / totalTime;
                }
                if (remain == totalTime)
                {
                    textState.text = "打造完成";
                    //已经完成了
                    totalTime = 0;
                    effectReport.SetActive(true);
                }
                else
                {
                    // The argument is the time left.
                    textState.text = gladiatorShowPanel.GetProgressTimeString((uint)(totalTime - remain));
                }
            }
        }

        /// <summary>
        /// Drops the bound gladiator and its subscription. The room stays unbound until the next
        /// SetData.
        /// </summary>
        void OnDisable()
        {
            if (gd != null)
            {
                gd.onStateChanged -= OnStateChanged;
                gd = null;
            }
        }

        /// <summary>
        /// type is id/1000 - 1. Types 0 to 4 index directly, and larger types map to 3 +
        /// (type+1)/10. Examples: id 3500 gives type 2, IconDoubleHand; id 10000 gives type 9,
        /// index 4, IconBody; id 40000 gives type 39, index 7, IconLeg. battleStatis also uses this
        /// for equipment icons.
        /// </summary>
        public static string GetMakingItemTypeSprite(uint id)
        {
            uint type = id / 1000 - 1;
            if (type > 4) type = 3 + (type + 1) / 10;
            return sg_type_sprites[type];
        }

        /// <summary>
        /// Every visual is reset first, so a recycled room keeps nothing from its previous
        /// gladiator. idx is zero-based and shown as idx+1.
        /// </summary>
        public void SetData(GladiatorData gd, int idx)
        {
            if (this.gd != null) this.gd.onStateChanged -= OnStateChanged;
            this.gd = gd;
            male.alpha = 0;
            female.alpha = 0;
            progress.alpha = 0;
            male.gameObject.SetActive(false);
            female.gameObject.SetActive(false);
            progress.gameObject.SetActive(false);
            effectFire.SetActive(false);
            effectMake.SetActive(false);
            effectReport.SetActive(false);
            textRoomNumber.text = null;
            Game.resource.AssignTexture("Blacksmith/TabletNoWorking", spriteTablet);
            spriteIcon.mainTexture = null;
            textName.text = null;
            totalTime = 0;
            textState.text = null;
            if (gd != null)
            {
                // Sex 0 uses the female figure. The name label offset below also depends on sex.
                currentGs = gd.sex == 0 ? female : male;
                currentGs.gameObject.SetActive(true);
                currentGs.alpha = 1f;
                //有角斗土就必须著火
                effectFire.SetActive(true);
                currentGs.SetOutline(gd.outline);
                textName.text = Game.creative.GetQualityColor(gd.quality) + "铁匠\n" + gd.name + "[-]";
                textName.transform.localPosition = new Vector3(-7, gd.sex == 0 ? -30 : -20);
                totalTime = gd.progress_total_time;
                finishTime = gd.progress_finish_time;
                textRoomNumber.text = (idx + 1).ToString();
                Animator anim = currentGs.GetComponent<Animator>();
                if (totalTime != 0)
                {
                    progress.gameObject.SetActive(true);
                    progress.alpha = 1f;
                    // If the job is already past its finish time, the report effect shows at once,
                    // and Update marks completion on the next frame.
                    if (Time.realtimeSinceStartup >= finishTime)
                    {
                        effectReport.SetActive(true);
                    }
                    effectMake.SetActive(true);
                    Game.resource.AssignTexture("Blacksmith/TabletWorking", spriteTablet);
                    Game.resource.AssignTexture("Icon/" + GetMakingItemTypeSprite(gd.making_item), spriteIcon);
                    anim.Play("blacksmith_work");
                    // The figure turns 180 degrees while working and back to 0 when idle.
                    currentGs.transform.rotation = Quaternion.Euler(0, 180, 0);
                }
                else
                {
                    Game.resource.AssignTexture("Blacksmith/TabletNoWorking", spriteTablet);
                    spriteIcon.mainTexture = null;
                    anim.Play("blacksmith_idle");
                    currentGs.transform.rotation = Quaternion.Euler(0, 0, 0);
                }
                // Removed again in SetData and OnDisable.
                gd.onStateChanged += OnStateChanged;
            }
        }

        /// <summary>
        /// Any state other than REST is treated as forging and restarts the timer from the
        /// gladiator's current progress times.
        /// </summary>
        void OnStateChanged(GladiatorData gd, Beltefen.Gladiatus.State newState, Beltefen.Gladiatus.State oldState)
        {
            // REST matches SetData's idle branch, but the figure, fire and name stay visible.
            if (newState == Beltefen.Gladiatus.State.REST)
            {
                currentGs.transform.rotation = Quaternion.Euler(0, 0, 0);
                Animator anim = currentGs.GetComponent<Animator>();
                anim.Play("blacksmith_idle");
                progress.alpha = 0;
                progress.gameObject.SetActive(false);
                spriteIcon.mainTexture = null;
                effectMake.SetActive(false);
                effectReport.SetActive(false);
                totalTime = 0;
                textState.text = null;
                Game.resource.AssignTexture("Blacksmith/TabletNoWorking", spriteTablet);
            }
            else
            {
                currentGs.transform.rotation = Quaternion.Euler(0, 180, 0);
                Animator anim = currentGs.GetComponent<Animator>();
                anim.Play("blacksmith_work");
                progress.gameObject.SetActive(true);
                progress.alpha = 1f;
                effectMake.SetActive(true);
                totalTime = gd.progress_total_time;
                finishTime = gd.progress_finish_time;
                Game.resource.AssignTexture("Blacksmith/TabletWorking", spriteTablet);
                Game.resource.AssignTexture("Icon/" + GetMakingItemTypeSprite(gd.making_item), spriteIcon);
            }
        }
    }
}
