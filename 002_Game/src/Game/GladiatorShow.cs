/*
 * Drives one on-screen gladiator in the arena. It binds named child sprites to five logic parts,
 * swaps equipment, face, hair and beard sprites loaded through Game.resource, and walks or jumps
 * the figure between points. It also shows floating damage text, particles and sprite flashes when
 * hits land. The first instance constructed fills static name tables; Awake then uses them to sort
 * each child SpriteRenderer into per-part slots, which the equipment, damage and flash methods
 * index by part. Two control paths share the Animator: AttackUnit feeds a small state machine,
 * while the lower-case methods set one-shot callbacks and flags that a caller polls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Beltefen;

namespace Game
{
    public class GladiatorShow : MonoBehaviour 
    {
        #region constants
        /// <summary>
        /// Pair of gradient colours for one kind of floating text. ShowHUDText copies both into the
        /// HUDText gradient when a pair is passed.
        /// </summary>
        public class HudTextColor
        {
            public Color top;
            public Color bottom;
        }
        #endregion

        #region enum
        /// <summary>
        /// Phases of the AttackUnit state machine. An attack moves from idle through pre or
        /// approach to attack and then withdraw, and the withdraw case returns to idle on
        /// ReachTarget.
        /// </summary>
        public enum State
        {
            idle,
            pre,
            approach,
            attack,
            withdraw
        }
        /// <summary>
        /// Inputs to StateMachine. The Animation values come from the AnimationEvent methods, and
        /// Max is only a count sentinel.
        /// </summary>
        public enum StateEvent
        {
            Attack,
            ReachTarget,
            AnimationStart,
            AnimationMiddle,
            AnimationEnd,
            AnimationHit,
            AnimationThrow,
            Timer,
            Update,
            Max
        }
        /// <summary>
        /// Facing of the figure. SetDirection treats Max as a request to pick the facing from the
        /// current x position, not as a real facing.
        /// </summary>
        public enum Direction
        {
            Left,
            Right,
            Max
        }
        /// <summary>
        /// Index positions inside the list given to SetOutline. Max is the required list length,
        /// three.
        /// </summary>
        public enum Outline
        {
            Face,
            Hair,
            Beard,
            Max
        }
        /// <summary>
        /// Index of each body region, used by every per-part array here; Max is the array length.
        /// BeAttack, show_damage and the part methods cast between this enum and
        /// GladiatorData.BodyPart or an equipment type by number, so the order must stay as it is.
        /// </summary>
        public enum LogicPart
        {
            Body,
            Head,
            Arm,
            Leg,
            Weapon,
            Max
        }
        /// <summary>
        /// Damage level recorded per logic part by BeAttack. Only the most severe flag of one hit
        /// is stored.
        /// </summary>
        public enum DamageState
        {
            Normal,
            Smashed,
            Wound,
            Disabled,
            Max
        }
        #endregion
        #region private protected member
        /// <summary>
        /// Floating-text colour per part. The constructor sets it for the four body regions only,
        /// so the Weapon slot keeps the default value.
        /// </summary>
        private static Color[] m_dictLogicPart2Color = new Color[(int)LogicPart.Max];
        /// <summary>
        /// Text offset per part, passed along with hit text. As with the colours, Weapon has no
        /// entry set.
        /// </summary>
        private static Vector2[] m_dictLogicPart2Offset = new Vector2[(int)LogicPart.Max];
        /// <summary>
        /// Child sprite names that form each part's equipment, filled once by the first
        /// constructor. Awake sizes each part's renderer slot array from these counts.
        /// </summary>
        private static List<string>[] m_dictLogicPart2EquipmentList = new List<string>[(int)LogicPart.Max];
        /// <summary>
        /// Inverse of the equipment lists: child name to part index, used by Awake to route each
        /// renderer.
        /// </summary>
        private static Dictionary<string, int> m_EquipmentName2LogicPart = new Dictionary<string, int>();
        /// <summary>
        /// Child sprite names of the bare body per part. Weapon has no list.
        /// </summary>
        private static List<string>[] m_dictLogicPart2BodyPartList = new List<string>[(int)LogicPart.Max];
        /// <summary>
        /// Inverse of the body lists, used by Awake after the equipment map finds no match.
        /// </summary>
        private static Dictionary<string, int> m_BodyPartName2LogicPart = new Dictionary<string, int>();
        /// <summary>
        /// Gradient for the dodge text shown by do_dodge.
        /// </summary>
        private static HudTextColor m_dodgeColor = new HudTextColor(){
            top = new Color32(0x90, 0xff, 0xdc, 0xff),
            bottom = new Color32(0x00, 0xc0, 0xff, 0xff)
        };
        /// <summary>
        /// Gradient shared by the property loss and gain texts.
        /// </summary>
        private static HudTextColor m_propModifyColor = new HudTextColor(){
            top = new Color32(0x69, 0xff, 0x59, 0xff),
            bottom = new Color32(0xf2, 0xff, 0x82, 0xff)
        };
        /// <summary>
        /// Gradient for the block line in show_damage.
        /// </summary>
        private static HudTextColor m_blockColor = new HudTextColor(){
            top = new Color32(0xbe, 0x5a, 0xfd, 0xff),
            bottom = new Color32(0xff, 0xd4, 0xf3, 0xff)
        };

        /// <summary>
        /// Gradient for critical damage text.
        /// </summary>
        private static HudTextColor m_critDamageColor = new HudTextColor(){
            top = new Color32(0xff, 0xea, 0x00, 0xff),
            bottom = new Color32(0xff, 0x00, 0x00, 0xff)
        };

        /// <summary>
        /// Gradient for ordinary damage text.
        /// </summary>
        private static HudTextColor m_damageColor = new HudTextColor(){
            top = new Color32(0xff, 0xae, 0x00, 0xff),
            bottom = new Color32(0xfb, 0xff, 0xcb, 0xff)
        };

        private static Vector2 m_blockOffset = new Vector2(1,0);

        /// <summary>
        /// Gradient for the destroyed-item text that carries an item icon.
        /// </summary>
        private static HudTextColor m_partDestroyColor = new HudTextColor(){
            top = new Color32(0xff, 0x3e, 0x3e, 0xff),
            bottom = new Color32(0xff, 0xff, 0xff, 0xff)
        };

        /// <summary>
        /// While set to anything but -1, this forces one sorting layer id. Setting -1 hands control
        /// back to the position-based bands, which Update then recomputes every frame.
        /// </summary>
        public int manualLayer
        {
            get{return m_ManualLayer;}
            set
            {
                m_ManualLayer = value;
                if(m_ManualLayer != -1)
                {
                    FixSortingOrder(m_ManualLayer);
                }
                else
                {
                    FixSortingOrder();
                }
            }
        }

        /// <summary>
        /// Shared by all instances, so the static tables are filled only by the first GladiatorShow
        /// constructed.
        /// </summary>
        private static bool mGlobalInitialize = false;
        protected GladiatorData m_data;
        /// <summary>
        /// Sex code inserted into sprite and equipment paths: 'm', 'f', or a boss code from SetSex.
        /// Set it before assigning face, hair, beard or equipment, since those build their names
        /// from it.
        /// </summary>
        protected string m_strSex = "f";
        /// <summary>
        /// Skill display name chosen by SetSex and exposed through skill_show.
        /// </summary>
        protected string m_strSkillShow = "skill_gladiator";
        /// <summary>
        /// Current facing, starting at the enum's first value, Left. SetDirection flips the
        /// transform only when this changes.
        /// </summary>
        private Direction m_eDirection;
        protected Animator anim;
        private gladiatorSound sound;
        /// <summary>
        /// Speed in world units per second, replaced by each RunTo or JumpTo call.
        /// </summary>
        private float m_fMoveSpeed = 4.0f;
        /// <summary>
        /// Unit direction of the previous movement step. Running stops when the new direction
        /// points against it, meaning the last step passed the goal. It is zero at the start of
        /// each run, so the first step is never taken as overshoot.
        /// </summary>
        private Vector2 m_vec2LastDistance = new Vector2(0, 0);
        private GameObject m_targetObject;
        /// <summary>
        /// When set, a run chases this target's attack_pos each frame instead of heading for
        /// m_vec2RunDest.
        /// </summary>
        private GladiatorInArena2 m_runningTargetObject = null;
        public ArenaShowManager m_showManager = null;
        public TrailRenderer weaponTrail;

        /// <summary>
        /// Phase of the AttackUnit state machine. The polled lower-case methods do not change it.
        /// </summary>
        private State m_eState = State.idle;
        private Vector2 m_vec2RunDest;
        /// <summary>
        /// Position captured in Start and used as the destination for withdraw and run_back.
        /// ResetHomePos replaces it.
        /// </summary>
        private Vector2 m_vecHome;
        private float m_fTimer = 0.0f;
        private int m_weapon = 0;
        /// <summary>
        /// Damage level per part, written by BeAttack and read by spawnHitParticle.
        /// </summary>
        private GladiatorShow.DamageState[] m_LogicPartDamage = new GladiatorShow.DamageState[(int)LogicPart.Max];
        /// <summary>
        /// Text labels for Body, Head, Arm and Leg, in enum order, placed before damage numbers.
        /// There are four entries, so there is no Weapon label.
        /// </summary>
        private string[] m_LogicPartName = new string[] {"身", "头", "臂", "腿"};

        /// <summary>
        /// Outcome of the pending attack as passed to AttackUnit. The attack state replays these
        /// values into the target's BeAttack, or into a thrown weapon, when the hit or throw
        /// animation event fires.
        /// </summary>
        private int m_iAttackPart;
        private int m_iDamage;
        private bool m_bFatal;
        private bool m_bSmash;
        private bool m_bWound;
        private bool m_bDisabled;
        private bool m_bHit;
        private bool m_bPre;
        private bool m_bAddon;
        private bool m_bCrit;
        private bool m_bBlock;
        private int m_iBlockDamage;
        private Skill m_Skill;
        /// <summary>
        /// Skill 0 from the skill manager, loaded in Start and used when AttackUnit receives no
        /// skill.
        /// </summary>
        private Skill m_SkillDefault;
        private bool m_bIsHome;

        /// <summary>
        /// Horizontal gap kept from a chased target. GetFrontPosition places the runner this far on
        /// the near side of it.
        /// </summary>
        private float m_fAttackRange = 1.5f;
        private int m_iPositionIndex;
        /// <summary>
        /// Last applied sorting layer id, -1 until the first assignment. FixSortingOrder compares
        /// against it to skip redundant renderer updates.
        /// </summary>
        private int m_iSortingOrder = -1;
        /// <summary>
        /// Backing value of manualLayer; -1 means automatic.
        /// </summary>
        private int m_ManualLayer =-1;
        protected HighlightableObject ho;
        public GameObject damageText;
        public GameObject damageTextCrit;
        /// <summary>
        /// HUD text emitters created in Start under the HUD root, one for normal and one for
        /// critical text. OnDestroy removes them.
        /// </summary>
        private HUDText mText;
        private HUDText mTextCrit;
        /// <summary>
        /// Events queued by EnterWidthDraw when a skill's approach animation is 'none'.
        /// </summary>
        private List<GladiatorShow.StateEvent> m_listBufferedEvent = new List<StateEvent>();
        /// <summary>
        /// Skill effects queued by EnterPreaction or EnterAttack. HandleEffect scans them on each
        /// animation event, and ClearEffect empties them when a phase starts.
        /// </summary>
        private List<SkillAction.SkillActionEffect> ActionEffectsList = new List<SkillAction.SkillActionEffect>();
        // store data for outline and equipment set
        private List<int> m_lstOutline = null;
        /// <summary>
        /// Null until SetEquipment runs. SetOutline reads its Head entry to decide whether a helmet
        /// hides the hair, and SetEquipment in turn reads m_lstOutline to restore the hair.
        /// </summary>
        private List<int> m_lstEquipment = null;

        /// <summary>
        /// For each part, the child SpriteRenderers whose names appear in that part's equipment
        /// list. Awake fills them in the order GetComponentsInChildren returns them.
        /// </summary>
        protected SpriteRenderer[][] m_EquipSpriteRender = new SpriteRenderer[(int)LogicPart.Max][];
        /// <summary>
        /// Same as the equipment slots, but for bare body sprites.
        /// </summary>
        protected SpriteRenderer[][] m_BodySpriteRender = new SpriteRenderer[(int)LogicPart.Max][];
        /// <summary>
        /// Fill cursors used only while Awake sorts renderers. They are static and so shared by all
        /// instances, which is why Awake resets them to zero for each part before filling.
        /// </summary>
        protected static int[] m_EquipSRIndex = new int[(int)LogicPart.Max];
        protected static int[] m_BodySRIndex = new int[(int)LogicPart.Max];
        /// <summary>
        /// Half-open band of world y, (fMin, fMax], mapped to a sorting layer id.
        /// </summary>
        private struct range
        {
            public float fMin;
            public float fMax;
            public int iSortingOrder;
        }
        /// <summary>
        /// Four bands built in the constructor from top to bottom, with higher y getting a smaller
        /// id. Example: y = 0.25 is not above 0.25, so it falls in the second band and gets id 4; y
        /// = -2 gets id 6.
        /// </summary>
        private static List<range> m_listSortingOrder = new List<range>();
        #endregion

        /// <summary>
        /// Fills the static tables on the first construction only; later instances reuse them.
        /// Dictionary.Add throws on a repeated key, so each child name may appear in only one part
        /// list.
        /// </summary>
        public GladiatorShow()
        {
            if (!mGlobalInitialize)
            {
                mGlobalInitialize = true;

                // equipment sprite names of each logic part
                m_dictLogicPart2EquipmentList[(int)LogicPart.Arm] = new List<string>() {
                    "l_gloves", "r_gloves", "l_bracer", "r_bracer"
                };
                m_dictLogicPart2EquipmentList[(int)LogicPart.Head] = new List<string>() {
                    "helmet"
                };
                m_dictLogicPart2EquipmentList[(int)LogicPart.Body] = new List<string>() {
                    "armor", "plastron", "r_epaulettes", "l_epaulettes"
                };
                m_dictLogicPart2EquipmentList[(int)LogicPart.Leg] = new List<string>() {
                    "l_tasses", "l_greaves", "l_shoe", "l_toeclips",
                    "r_tasses", "r_greaves", "r_shoe", "r_toeclips",
                    "skirt", "shorts", "belt"
                };
                m_dictLogicPart2EquipmentList[(int)LogicPart.Weapon] = new List<string>() {
                    "l_weapon", "r_weapon"
                };
                // Inverts the equipment lists: every name becomes a key pointing at its part
                // index, and parts without a list are skipped.
                for (int i = 0; i < m_dictLogicPart2EquipmentList.Length; i++)
                {
                    List<string> names = m_dictLogicPart2EquipmentList[i];
                    if (names == null)
                    {
                        continue;
                    }
                    for (int j = 0; j < names.Count; j++)
                    {
                        m_EquipmentName2LogicPart.Add(names[j], i);
                    }
                }

                // body sprite names of each logic part
                m_dictLogicPart2BodyPartList[(int)LogicPart.Body] = new List<string>() {
                    "body", "belly"
                };
                m_dictLogicPart2BodyPartList[(int)LogicPart.Leg] = new List<string>() {
                    "buttocks",
                    "l_leg", "l_foreleg", "l_foot", "l_toe",
                    "r_leg", "r_foreleg", "r_foot", "r_toe"
                };
                m_dictLogicPart2BodyPartList[(int)LogicPart.Head] = new List<string>() {
                    "beard", "face", "hair"
                };
                m_dictLogicPart2BodyPartList[(int)LogicPart.Arm] = new List<string>() {
                    "l_arm", "l_forearm", "l_hand",
                    "r_arm", "r_forearm", "r_hand"
                };
                // Same inversion for the body lists; Weapon has no list and is skipped. A repeated
                // name is logged before Add is attempted.
                for (int i = 0; i < m_dictLogicPart2BodyPartList.Length; i++)
                {
                    List<string> names = m_dictLogicPart2BodyPartList[i];
                    if (names == null)
                    {
                        continue;
                    }
                    for (int j = 0; j < names.Count; j++)
                    {
                        if (m_BodyPartName2LogicPart.ContainsKey(names[j]))
                        {
                            Debug.LogError("key " + names[j] + " exist");
                        }
                        m_BodyPartName2LogicPart.Add(names[j], i);
                    }
                }

                // sorting layer by vertical position
                range r = new range();
                // The bands share their edges, so every y in (-99, 99] matches exactly one of
                // them.
                r.fMax = 99f;
                r.fMin = 0.25f;
                r.iSortingOrder = 3;
                m_listSortingOrder.Add(r);
                r.fMax = 0.25f;
                r.fMin = -0.45f;
                r.iSortingOrder = 4;
                m_listSortingOrder.Add(r);
                r.fMax = -0.45f;
                r.fMin = -1.15f;
                r.iSortingOrder = 5;
                m_listSortingOrder.Add(r);
                r.fMax = -1.15f;
                r.fMin = -99f;
                r.iSortingOrder = 6;
                m_listSortingOrder.Add(r);

                // Only the four body regions get a text colour and offset. Head text is offset 0.2
                // up and leg text 0.15 down.
                m_dictLogicPart2Color[(int)LogicPart.Head] = Color.red;
                m_dictLogicPart2Color[(int)LogicPart.Body] = Color.yellow;
                m_dictLogicPart2Color[(int)LogicPart.Arm] = Color.magenta;
                m_dictLogicPart2Color[(int)LogicPart.Leg] = Color.gray;
                m_dictLogicPart2Offset[(int)LogicPart.Head] = new Vector2(0, 0.2f);
                m_dictLogicPart2Offset[(int)LogicPart.Body] = new Vector2(0, 0);
                m_dictLogicPart2Offset[(int)LogicPart.Arm] = new Vector2(-0.01f, 0);
                m_dictLogicPart2Offset[(int)LogicPart.Leg] = new Vector2(0, -0.15f);
            }
        }

        #region override
        /// <summary>
        /// Queues text on the normal emitter created in Start, so that emitter must exist. Passing
        /// a colour pair turns the emitter's gradient on and sets its colours. Later calls without
        /// a pair leave the gradient from the last pair in place. itemSprite marks strSprite as an
        /// item icon, as show_destroy_part uses it.
        /// </summary>
        public void ShowHUDText(string strText, Vector2 vec2Position, Color c, Vector2 vec2Offset, string strSprite, HudTextColor htc = null, bool itemSprite = false)
        {
            Vector2 pt = Camera.main.WorldToViewportPoint(vec2Position);
            pt.x = Mathf.Clamp(pt.x, 0.05f, 0.95f);
            pt.y = Mathf.Clamp(pt.y, 0.05f, 0.9f);
            if(htc != null)
            {
                mText.applyGradient = true;
                mText.gradientTop = htc.bottom;
                mText.gradienBottom = htc.top;
            }
            mText.Add(strText, c, 0, strSprite, itemSprite);
        }

        /// <summary>
        /// Works like ShowHUDText but uses the critical emitter, with no gradient pair and no item
        /// icon.
        /// </summary>
        public void ShowHUDTextCrit(string strText, Vector2 vec2Position, Color c, Vector2 vec2Offset, string strSprite)
        {
            Vector2 pt = Camera.main.WorldToViewportPoint(vec2Position);
            pt.x = Mathf.Clamp(pt.x, 0.05f, 0.95f);
            pt.y = Mathf.Clamp(pt.y, 0.05f, 0.9f);
            mTextCrit.Add(strText, c, 0, strSprite, false);
        }
        #endregion

        #region MonoBehavior
        /// <summary>
        /// Adds the highlight component, caches the Animator and sound component, and routes each
        /// child SpriteRenderer, inactive ones included, into the per-part slot arrays. Each part's
        /// slot array is exactly as long as its name list, so every name may belong to only one
        /// child.
        /// </summary>
        private void Awake()
        {
            ho = gameObject.AddComponent<HighlightableObject>();
            anim = GetComponent<Animator>();
            sound = GetComponent<gladiatorSound>();

            // init equipment's sprite render attach
            for (int i = 0; i < (int)LogicPart.Max; i++)
            {
                // The cursors are static, so they must be zeroed here before this instance fills
                // its own arrays.
                m_EquipSRIndex[i] = 0;
                m_BodySRIndex[i] = 0;
                if (m_dictLogicPart2EquipmentList[i] != null)
                {
                    m_EquipSpriteRender[i] = new SpriteRenderer[m_dictLogicPart2EquipmentList[i].Count];
                }
                if (m_dictLogicPart2BodyPartList[i] != null)
                {
                    m_BodySpriteRender[i] = new SpriteRenderer[m_dictLogicPart2BodyPartList[i].Count];
                }
            }
            SpriteRenderer[] livingrender = gameObject.GetComponentsInChildren<SpriteRenderer>(true);
            for (int i = 0; i < livingrender.Length; i++)
            {
                int iValue = (int)LogicPart.Max;
                // Equipment names are checked first. A name found in neither table is ignored.
                if (m_EquipmentName2LogicPart.TryGetValue(livingrender[i].name, out iValue))
                {
                    // Weapon children are renamed after lookup, so from here on they are found as
                    // 'left' and 'right'. SetWeapon matches weapon sprites against those names,
                    // and the throw event looks up 'left'.
                    if (livingrender[i].name == "l_weapon")
                    {
                        livingrender[i].name = "left";
                    }
                    if (livingrender[i].name == "r_weapon")
                    {
                        livingrender[i].name = "right";
                    }
                    m_EquipSpriteRender[iValue][m_EquipSRIndex[iValue]] = livingrender[i];
                    m_EquipSRIndex[iValue]++;
                }
                else if (m_BodyPartName2LogicPart.TryGetValue(livingrender[i].name, out iValue))
                {
                    m_BodySpriteRender[iValue][m_BodySRIndex[iValue]] = livingrender[i];
                    m_BodySRIndex[iValue]++;
                }
            }
        }

        private void OnEnable()
        {
        }
        /// <summary>
        /// The HUD text objects live under the HUD root rather than under this object, so they are
        /// destroyed here explicitly.
        /// </summary>
        private void OnDestroy()
        {
            if (mText != null)
            {
                Destroy(mText.gameObject);
                mText = null;
            }
            if (mTextCrit != null)
            {
                Destroy(mTextCrit.gameObject);
                mTextCrit = null;
            }
        }
        // Use this for initialization
        private void Start() 
        {
            // Creates the two HUD text objects that follow this transform. Without a HUD root they
            // stay null, and the text methods cannot be used.
            if (HUDRoot.go != null)
            {
                GameObject go = NGUITools.AddChild(HUDRoot.go, damageText);
                mText = go.GetComponentInChildren<HUDText>();
                UIFollowTarget follow = go.AddComponent<UIFollowTarget>();
                follow.target = this.transform;

                GameObject gotext = NGUITools.AddChild(HUDRoot.go, damageTextCrit);
                mTextCrit = gotext.GetComponentInChildren<HUDText>();
                UIFollowTarget follow_text = gotext.AddComponent<UIFollowTarget>();
                follow_text.target = this.transform;
            }
            else
            {
                Debug.LogWarning("there is no hud root exist");
            }
            anim.SetBool("idle", true);
            // Home is wherever the object stands when Start runs, so a SetPosition call made
            // before Start decides it.
            m_vecHome = this.transform.position;
            // The trail stays hidden until WooshStart enables it, and WooshEnd hides it again.
            weaponTrail.sortingOrder = 50;
            weaponTrail.sortingLayerID = 5;
            weaponTrail.gameObject.SetActive(false);
            // Fallback for AttackUnit when it receives no skill, so AttackUnit with a null skill
            // needs Start to have run.
            m_SkillDefault = Game.skillmgr.GetSkill(0);

        }

        private void spawnHitParticle(Vector2 pos, int iPart)
        {
            switch (m_LogicPartDamage[iPart])
            {
                case DamageState.Disabled:
                    break;
            }
        }

        public void SetArenaShowManager(ArenaShowManager showManager) 
        {
            m_showManager = showManager;
        }

        // Update is called once per frame
        void Update () 
        {
            // Position-based sorting is recomputed every frame unless a manual layer is set.
            // FixSortingOrder returns early when the band has not changed.
            if(m_ManualLayer == -1)
            {
                FixSortingOrder();
            }

        }
        #endregion

        private float _alpha = 1f;
        /// <summary>
        /// Setting a new value repaints every sprite through UpdateAlpha. Setting the same value
        /// does nothing.
        /// </summary>
        public float alpha {
            get {return _alpha;}
            set
            {
                if (_alpha != value)
                {
                    _alpha = value;
                    UpdateAlpha(_alpha);
                }
            }
        }
        /// <summary>
        /// Replaces the color of every SpriteRenderer on this object and its children with white at
        /// the given alpha, so any tint a renderer had is lost.
        /// </summary>
        private void UpdateAlpha(float alpha)
        {
            Color c = new Color(1.0f, 1.0f, 1.0f, alpha);
            Transform[] lstTrans = gameObject.GetComponentsInChildren<Transform>();
            for (int i = 0; i < lstTrans.Length; i++)
            {
                SpriteRenderer[] lstSprite = lstTrans[i].GetComponents<SpriteRenderer>();
                for (int j = 0; j < lstSprite.Length; j++)
                {
                    lstSprite[j].color = c;
                }
            }
        }
        #region glof hitobject
        /// <summary>
        /// With the default -1, the band for the current y is looked up; any other value is applied
        /// as is. Example: at y = -0.8 the third band matches, and layer id 5 is written to each
        /// renderer whose id differs. If no band matches, order stays -1.
        /// </summary>
        private void FixSortingOrder(int order = -1)
        {
            float fYPosition = this.transform.position.y;
            if(order == -1)
            {
                foreach(range r in m_listSortingOrder)
                {
                    if(r.fMin < fYPosition && fYPosition <= r.fMax)
                    {
                        if(m_iSortingOrder == r.iSortingOrder)
                        {
                            return;
                        }
                        order = r.iSortingOrder;
                        break;
                    }
                }
            }

            // This check also catches an explicit order equal to the current one.
            if (order == m_iSortingOrder)
            {
                return; 
            }
            m_iSortingOrder = order;

            // Covers every Renderer under this object, including those of particles parented by
            // show_particle.
            Transform[] lstTrans = this.gameObject.GetComponentsInChildren<Transform>();
            foreach (Transform t in lstTrans)
            {
                Renderer[] lstSprite = t.GetComponents<Renderer>();
                foreach (Renderer r in lstSprite)
                {
                    if(r.sortingLayerID == m_iSortingOrder)
                    {
                        continue;
                    }
                    r.sortingLayerID = m_iSortingOrder;
                }
            }
        }
        #endregion
        #region resource management
        /// <summary>
        /// Home or visitor side. HandleEffect passes it to the show manager along with the skill
        /// name.
        /// </summary>
        public void SetHomeVisitor(bool bIsHome)
        {
            m_bIsHome = bIsHome;
        }
        public bool GetHomeVisitor()
        {
            return m_bIsHome;
        }
        /// <summary>
        /// Arena slot index, reported back to the show manager in BeAttack's onHitOver call.
        /// </summary>
        public void SetIndexPosition(int iPosition)
        {
            m_iPositionIndex = iPosition;
        }
        public int GetIndexPosition()
        {
            return m_iPositionIndex;
        }
        /// <summary>
        /// Humans get 'm' for odd values and 'f' for even ones, both with the shared skill name.
        /// Other figures get a three-digit boss code from iSex - 1: iSex 5 gives 'boss_004' and
        /// skill name 'skill_boss_004'.
        /// </summary>
        public void SetSex(int iSex)
        {
            if(is_human())
            {
                if(iSex % 2 == 1)
                {
                    m_strSex = "m";
                    m_strSkillShow = "skill_gladiator";
                }
                else
                {
                    m_strSex = "f";
                    m_strSkillShow = "skill_gladiator";
                }
            }
            else
            {
                m_strSex = string.Format("boss_{0:d3}", iSex - 1);
                m_strSkillShow = "skill_" + m_strSex;
            }
        }

        public string skill_show
        {
            get{
                return m_strSkillShow;
            }
        }
        /// <summary>
        /// Data used by BeAttack to list the properties lost with smashed equipment.
        /// </summary>
        public void SetData(GladiatorData gd)
        {
            m_data = gd;
        }
        /// <summary>
        /// Loads 'face_&lt;sex&gt;_&lt;id&gt;' into the body/face child, which must exist. Example:
        /// sex 'm' and id 3 load 'face_m_3'.
        /// </summary>
        private void SetFace (int iFaceId) {
            GameObject faceGameObject = this.transform.Find("body").gameObject.transform.Find("face").gameObject;
            string strFaceName = "face_" + m_strSex + "_" + iFaceId;
            Game.resource.AssignSprite(strFaceName, "face", faceGameObject.GetComponent<SpriteRenderer>());
        }

        /// <summary>
        /// Hair lives under body/face/hair. Id 0 clears the sprite instead of loading one, which is
        /// how a helmet hides the hair.
        /// </summary>
        private void SetHair(int iHairId)
        {
            GameObject hairGameObject = this.transform.Find("body").gameObject.transform.Find("face").gameObject.transform.Find("hair").gameObject;
            if (iHairId != 0)
            {
                string strHairName = "hair_" + m_strSex + "_" + iHairId;
                Game.resource.AssignSprite(strHairName, "hair", hairGameObject.GetComponent<SpriteRenderer>());
            }
            else
            {
                SpriteRenderer hairrender = hairGameObject.GetComponent<SpriteRenderer>();
                hairrender.sprite = null;
            }
        }
        /// <summary>
        /// The beard follows the same rule: id 0 means no beard sprite.
        /// </summary>
        private void SetBeard(int iBeardId)
        {
            GameObject beardGameObject = this.transform.Find("body").gameObject.transform.Find("face").gameObject.transform.Find("beard").gameObject;
            if (iBeardId != 0)
            {
                string strBeardName = "beard_" + m_strSex + "_" + iBeardId;
                Game.resource.AssignSprite(strBeardName, "beard", beardGameObject.GetComponent<SpriteRenderer>());
            }
            else
            {
                SpriteRenderer beardrender = beardGameObject.GetComponent<SpriteRenderer>();
                beardrender.sprite = null;
            }
        }
        /// <summary>
        /// Needs exactly three ids in Outline order; any other count returns without changing
        /// anything. Hair stays hidden when a nonzero head equipment id is already known. The list
        /// is kept so later equipment changes can restore the hair.
        /// </summary>
        public void SetOutline(List<int> lstOutline)
        {
            if (lstOutline.Count != (int)Outline.Max)
            {
                return;
            }
            int iFaceId = lstOutline [(int)Outline.Face];
            int iHairId = lstOutline [(int)Outline.Hair];
            int iBeardId = lstOutline [(int)Outline.Beard];
            SetFace (iFaceId);
            if (m_lstEquipment != null && m_lstEquipment[(int)LogicPart.Head] != 0)
            {
                SetHair (0);
            } else
            {
                SetHair (iHairId);
            }

            SetBeard (iBeardId);
            m_lstOutline = lstOutline;
        }

        /// <summary>
        /// Applies ids for Body, Head, Arm and Leg only; the loop stops before Weapon, which
        /// SetWeapon handles. The list needs at least those four entries. Hair is decided again
        /// from the Head id after the per-part calls.
        /// </summary>
        public void SetEquipment(List<int> lstEquipment)
        {

            for (int i = 0; i < (int)LogicPart.Weapon; i++)
            {
                SetEquipment(lstEquipment[i], (LogicPart)i);
            }
            if (lstEquipment[(int)LogicPart.Head] != 0)
            {
                SetHair(0);
            }
            else
            {
                if (m_lstOutline != null)
                {
                    SetHair(m_lstOutline[(int)Outline.Hair]);
                }
            }
            m_lstEquipment = lstEquipment;
        }

        /// <summary>
        /// Loads the sheet 'weapon_&lt;id&gt;' and gives each weapon slot the sprite whose name
        /// equals the slot's name, 'left' or 'right' after Awake's rename, or null if the sheet has
        /// none. The animator 'weapon' integer is the set id divided by 1000 in integer division:
        /// 2015 gives 2.
        /// </summary>
        public void SetWeapon(int iWeaponSet)
        {
            string strWeaponName = "weapon_" + iWeaponSet;
            SpriteRenderer[] livingrenders = m_EquipSpriteRender[(int)LogicPart.Weapon];

            if (livingrenders == null)
            {
                Debug.LogWarning(string.Format("glad {0} part {1} may not initialize", gameObject.GetHashCode(), LogicPart.Weapon));
                return;
            }
            // A missing sheet clears both slots and returns before the animator value is changed.
            Sprite[] lstSprite = Game.resource.LoadAllSprite(strWeaponName);
            if (lstSprite == null)
            {
                for (int i = 0; i < livingrenders.Length; i++)
                {
                    livingrenders[i].sprite = null;
                }
                return;
            }
            for (int i = 0; i < livingrenders.Length; i++)
            {				
                Sprite sprite = null;
                for (int j = 0; j < lstSprite.Length; j++)
                {
                    if (livingrenders[i].name == lstSprite[j].name)
                    {
                        sprite = lstSprite[j];		
                        break;
                    }
                }
                livingrenders[i].sprite = sprite;
            }

            m_weapon = iWeaponSet / 1000;
            if(anim != null)
            {
                anim.SetInteger("weapon", m_weapon);
            }
        }
        /// <summary>
        /// Uses one set id for every part. SetEquipment then applies it to the first four parts
        /// only.
        /// </summary>
        public void SetEquipmentSet(int iEquipmentSet)
        {
            List<int> lstEquipment = new List<int>();
            for (int i = 0; i < (int)LogicPart.Max; i++)
            {
                lstEquipment.Add(iEquipmentSet);
            }
            SetEquipment(lstEquipment);
        }

        /// <summary>
        /// Path prefixes indexed by LogicPart. The sex code, an underscore and the set id are
        /// appended.
        /// </summary>
        private static string[] m_EquipPathPrefix = new string[]{
            "Equip/body_",
            "Equip/helmet_",
            "Equip/arm_",
            "Equip/leg_",
            "weapon_"
        };
        /// <summary>
        /// Loads '&lt;prefix&gt;&lt;sex&gt;_&lt;id&gt;' for one part and assigns sprites by
        /// matching names. Id 0 is replaced by 102 before loading, and a missing sheet falls back
        /// to 102. If that is missing too, the part's equipment sprites are cleared. Example: Arm,
        /// sex 'f' and id 7 load 'Equip/arm_f_7'.
        /// </summary>
        public void SetEquipment(int iEquipmentSet, LogicPart ePart)
        {
            // Head handling runs before the id 0 substitution. Only a real 0 with a known outline
            // shows the hair; any other head id, 102 included, hides it.
            if(ePart == LogicPart.Head)
            {
                if(iEquipmentSet == 0 && m_lstOutline != null)
                {
                    SetHair(m_lstOutline[(int)Outline.Hair]);
                }
                else
                {
                    SetHair(0);
                }
            }

            if (iEquipmentSet == 0)
            {
                iEquipmentSet = 102;
            }
            // Requires Awake to have built the slots for this part.
            SpriteRenderer[] livingrenders = m_EquipSpriteRender[(int)ePart];
            if (livingrenders == null)
            {
                Debug.LogWarning("glad " + this.gameObject.GetHashCode() + " part " + ePart + " may not initialize");
                return;
            }
            Sprite[] lstSprite = Game.resource.LoadAllSprite(m_EquipPathPrefix[(int)ePart] + m_strSex + "_" + iEquipmentSet);
            if (lstSprite == null)
            {
                lstSprite = Game.resource.LoadAllSprite(m_EquipPathPrefix[(int)ePart] + m_strSex + "_" + 102);
                if (lstSprite == null)
                {
                    for (int i = 0; i < livingrenders.Length; i++)
                    {
                        livingrenders[i].sprite = null;
                    }
                    return;
                }
            }
            // Slots whose name has no sprite in the sheet get null, so a sheet may cover only some
            // slots.
            for (int i = 0; i < livingrenders.Length; i++)
            {
                Sprite sprite = null;
                for (int j = 0; j < lstSprite.Length; j++)
                {
                    if (lstSprite[j].name == livingrenders[i].name)
                    {
                        sprite = lstSprite[j];
                        break;
                    }
                }
                livingrenders[i].sprite = sprite;
            }
        }
        #endregion

        /// <summary>
        /// Switches each renderer to a new GUI/Text Shader material for 0.3 seconds, then to a new
        /// Sprites/Default material. A null or empty list ends at once. BeAttack and show_damage
        /// start one of these for each of a part's two sprite groups.
        /// </summary>
        private IEnumerator FlashPartSprites(SpriteRenderer[] list)
        {
            if(list == null || list.Length == 0)
            {
                yield break;
            }
            for(int i = 0; i < list.Length; i++)
            {
                list[i].renderer.material = new Material(Shader.Find("GUI/Text Shader"));
            }
            yield return new WaitForSeconds(0.3f);
            for(int i = 0; i < list.Length; i++)
            {
                list[i].renderer.material = new Material(Shader.Find("Sprites/Default"));
            }
        }

        #region display ctrl

        public void SetPosition(Vector2 vec2Position)
        {
            this.gameObject.transform.position = vec2Position;
        }

        /// <summary>
        /// Max picks a facing from x: right of 0 faces Left, otherwise Right. The transform is
        /// rotated only when the facing changes, so repeated calls with the same value do nothing.
        /// </summary>
        public void SetDirection(Direction eDirection)
        {
            if (eDirection == Direction.Max)
            {
                if (this.transform.position.x > 0)
                {
                    eDirection = Direction.Left;
                }
                else
                {
                    eDirection = Direction.Right;
                }
            }

            if (m_eDirection != eDirection)
            {
                Flip();
            }
            m_eDirection = eDirection;
        }
        /// <summary>
        /// Starts a run to a fixed point; the movement itself happens in Running, one step per
        /// call. Clearing the last direction stops the first step from counting as overshoot.
        /// </summary>
        private void RunTo(Vector2 vec2Target, float speed)
        {
            anim.SetBool("idle", false);
            anim.SetBool("run", true);
            anim.SetBool("jump", false);
            m_vec2RunDest = vec2Target;
            m_runningTargetObject = null;
            m_vec2LastDistance = Vector2.zero;
            m_fMoveSpeed = speed;
        }
        /// <summary>
        /// Chasing variant: the goal is recomputed from the target on each step, so m_vec2RunDest
        /// is zeroed and not used.
        /// </summary>
        private void RunTo(GladiatorInArena2 runningTarget, float speed)
        {
            anim.SetBool("idle", false);
            anim.SetBool("run", true);
            anim.SetBool("jump", false);
            m_vec2RunDest = new Vector2(0, 0);
            m_runningTargetObject = runningTarget;
            m_vec2LastDistance = Vector2.zero;
            m_fMoveSpeed = speed;
        }
        /// <summary>
        /// Same as the fixed-point RunTo but with the jump animation flag instead of run.
        /// </summary>
        private void JumpTo(Vector2 vec2Target, float speed)
        {
            anim.SetBool("idle", false);
            anim.SetBool("run", false);
            anim.SetBool("jump", true);
            m_vec2RunDest = vec2Target;
            m_runningTargetObject = null;
            m_vec2LastDistance = Vector2.zero;
            m_fMoveSpeed = speed;
        }
        /// <summary>
        /// Chasing jump, used by jump_to.
        /// </summary>
        private void JumpTo(GladiatorInArena2 runningTarget, float speed)
        {
            anim.SetBool("idle", false);
            anim.SetBool("run", false);
            anim.SetBool("jump", true);
            m_vec2RunDest = new Vector2(0, 0);
            m_runningTargetObject = runningTarget;
            m_vec2LastDistance = Vector2.zero;
            m_fMoveSpeed = speed;
        }

        /// <summary>
        /// Faces Left when the target is strictly left of the object; equal x faces Right.
        /// </summary>
        private void FaceToTarget(Vector2 vec2Target)
        {
            Vector2 vec2Direction = vec2Target - new Vector2(this.transform.position.x, this.transform.position.y);
            if (vec2Direction.x < 0)
            {
                SetDirection(Direction.Left);
            }
            else
            {
                SetDirection(Direction.Right);
            }

        }
        /// <summary>
        /// Moves one frame toward the goal and returns true once arrived. For a chased target the
        /// goal is the front position next to its attack_pos; otherwise it is m_vec2RunDest.
        /// Arrival is a distance of 0.0001 or less, or a step whose direction reverses the previous
        /// one.
        /// </summary>
        private bool Running() // is running
        {
            Vector2 vec2RunFrom = this.transform.position;
            Vector2 vec2RunTarget = vec2RunFrom;
            if (m_runningTargetObject != null)
            {
                vec2RunTarget = m_runningTargetObject.attack_pos;
                FaceToTarget(vec2RunTarget);
                vec2RunTarget = GetFrontPosition(vec2RunTarget);
            }
            else
            {
                vec2RunTarget = m_vec2RunDest;
                FaceToTarget(vec2RunTarget);
            }

            Vector2 vec2Distance = vec2RunTarget - vec2RunFrom;
            // Example: at x = 0, running right at speed 7 toward x = 1, a 0.05 s frame moves to
            // 0.35. When a later frame starts past 1, the new direction points left, the dot
            // product is negative, and the run ends.
            if (vec2Distance.magnitude <= 0.0001 || Vector2.Dot(vec2Distance, m_vec2LastDistance) < 0)
            {
                anim.SetBool("run", false);
                anim.SetBool("idle", true);
                // Only fixed-point runs (home or a given point) snap exactly onto their
                // destination and turn to face the arena centre. Runs that chase a target stop
                // wherever the overshoot left them.
                if (m_runningTargetObject == null)
                {
                    // The snap uses m_vec2RunDest, so a run_to(Vector2) ends at the given point.
                    this.transform.position = m_vec2RunDest;
                    Debug.Log("target is " + m_vec2RunDest);
                    FaceToTarget(new Vector2(0, 0));
                }

                return true;
            }
            // Only the direction is kept, so the step length is speed times frame time regardless
            // of the remaining distance. The overshoot check above ends the run on the following
            // call.
            vec2Distance.Normalize();
            m_vec2LastDistance = vec2Distance;
            vec2Distance *= m_fMoveSpeed;
            vec2RunFrom.x += vec2Distance.x * Time.deltaTime;
            vec2RunFrom.y += vec2Distance.y * Time.deltaTime;
            this.transform.position = vec2RunFrom;
            return false;
        }

        /// <summary>
        /// Records the full outcome of an attack decided elsewhere and sends Attack to the state
        /// machine; nothing is shown until animation events fire. A null skill falls back to the
        /// default skill loaded in Start.
        /// </summary>
        public void AttackUnit(GameObject targetGameObject, 
            int iPart, 
            Skill skill,
            int iDamage, 
            bool bHit, 
            bool bFatal, 
            bool bSmash, 
            bool bWound, 
            bool bDiabled, 
            bool bPre, 
            bool bAddon,
            bool bBlock,
            int iBlockDamage,
            bool bCrit)
        {
            m_targetObject = targetGameObject;
            m_iAttackPart = iPart;
            m_iDamage = iDamage;
            m_bFatal = bFatal;
            m_bSmash = bSmash;
            m_bWound = bWound;
            m_bDisabled = bDiabled;
            m_bHit = bHit;
            m_bPre = bPre;
            m_bAddon = bAddon;
            m_bBlock = bBlock;
            m_iBlockDamage = iBlockDamage;
            m_bCrit = bCrit;
            if (skill == null)
            {
                m_Skill = m_SkillDefault;
            }
            else
            {
                m_Skill = skill;
            }
            Debug.Log("======================================================================");
			Debug.Log("AttackUnit part: "+ iPart
                    + " [skill:" + m_Skill.id
			          + "] damage:" + iDamage
			          + " hit:" + bHit
			          + " fatal:" + bFatal
			          + " smash:" + bSmash
			          + " wound:" + bWound
			          + " disabled:" + bDiabled
			          + " pre:" + bPre
			          + " addon:" + bAddon
			          + " block:" + bBlock
			          + " blockdamage:" + iBlockDamage
			          + " crit:" + bCrit);
            StateMachine(GladiatorShow.StateEvent.Attack);
        }
		
        /// <summary>
        /// Returns a point m_fAttackRange to the near side of the target in x. Example: attacker at
        /// x = -3 and target at (2, 0); the target is to the right, so the result is (0.5, 0).
        /// </summary>
        private Vector2 GetFrontPosition(Vector2 vecTargetPosition)
        {
            float fDirection = vecTargetPosition.x > transform.position.x ? -1: 1;
            fDirection *= m_fAttackRange;
            Vector2 vt = vecTargetPosition;
            vt.x += fDirection;
            return vt;
        }

        /// <summary>
        /// Shows the effect of a hit decided by the attacker. A miss only plays dodge with its text
        /// and returns. On a hit the part's damage level is recorded and both sprite groups flash.
        /// The die or behit animation plays, equipment sprites change with the flags, damage text
        /// appears, and the show manager is told the hit is over.
        /// </summary>
        public void BeAttack(int iDamage, 
            int iPart, 
            bool bHit, 
            bool bFatal, 
            bool bSmash, 
            bool bWound, 
            bool bDisabled,
            bool bCrit,
            bool bBlock,
            int iBlockDamage)
        {
            if (false == bHit)
            {
                anim.SetTrigger("dodge");
                ShowHUDText("闪避", this.transform.position, Color.white, new Vector2(0,0), string.Empty);
                return;
            }

            // Only the most severe flag is stored: disabled over wound over smash.
            if (bDisabled)
            {
                m_LogicPartDamage[iPart] = DamageState.Disabled;
            }
            else if (bWound)
            {
                m_LogicPartDamage[iPart] = DamageState.Wound;
            }
            else if (bSmash)
            {
                m_LogicPartDamage[iPart] = DamageState.Smashed;
            }

            // iPart indexes the per-part arrays, so it must lie in 0 to 4. The label lookup below
            // needs 0 to 3.
            StartCoroutine(FlashPartSprites(m_EquipSpriteRender[iPart]));
            StartCoroutine(FlashPartSprites(m_BodySpriteRender[iPart]));

            sound.playHit();

            if (bFatal)
            {
                anim.SetBool("idle", false);
                anim.SetBool("die", true);
            }
            else
            {
                anim.SetTrigger("behit");
            }
            // Set ids are applied in the order 102, 100, 101, so when several flags are set the
            // last applicable set's sprites remain. A smashed head has its hair put back, because
            // SetEquipment hides hair for any nonzero head id.
            if (bSmash)
            {
                SetEquipment(102, (LogicPart)iPart);
                if (iPart == (int)LogicPart.Head && m_lstOutline != null)
                {
                    SetHair(m_lstOutline[(int)Outline.Hair]);
                }
            }
            if (bWound)
            {
                SetEquipment(100, (LogicPart)iPart);
            }
            if (bDisabled)
            {
                SetEquipment(101, (LogicPart)iPart);
            }

            Color c = m_dictLogicPart2Color[iPart];
            Vector2 vecoffset = m_dictLogicPart2Offset[iPart];
            Vector2 vec2Position = this.transform.position;
            // The text is the part label, a space and the damage, for example the Leg label
            // followed by ' 30'.
            string p = m_LogicPartName [iPart];
            string str = p + " " + iDamage.ToString();
            // Critical hits use the critical emitter and shake the main camera, which must carry a
            // PerlinShake component. Block damage is appended only to non-critical text.
            if (bCrit)
            {
                ShowHUDTextCrit(str, vec2Position, c, vecoffset,string.Empty);
                Camera.main.GetComponent<PerlinShake>().PlayShake();
            }
            else
            {
                if(bBlock)
                {
                    str += "(格挡" + iBlockDamage + ")";
                }
                ShowHUDText(str, vec2Position, c, vecoffset, string.Empty);
            }

            if(bSmash)
            {
                // Casts the part index straight to the equipment type, so the two enums must
                // number parts the same way.
                Beltefen.Gladiatus.EquipmentType eType = (Beltefen.Gladiatus.EquipmentType)iPart;
                Equipment e = m_data.GetEquipment(eType);
                if(e != null)
                {
                    Debug.Log("wear lost item id " + e.data.id);
                    ShowHUDText("  损坏", vec2Position, c, vecoffset,"Icon/" + blacksmithRoom.GetMakingItemTypeSprite(e.data.id), null, true);
                    // After the item icon, one line per lost property, limited to those
                    // GladiatorInArena2 counts as battle properties.
                    for(int i = 0; i < e.props.Count; i++)
                    {
                        if(GladiatorInArena2.IsBattleProp(e.props[i].type))
                        {
                            ShowHUDText(Game.creative.GetPropertyName(e.props[i].type) + " - " + e.props[i].value
                                , vec2Position, c, vecoffset,string.Empty);
                        }
                    }
                }
            }

            vec2Position += vecoffset;
            spawnHitParticle(vec2Position, iPart);

            // Reports the slot and whether the hit was fatal.
            if (m_showManager != null)
            {
                m_showManager.onHitOver(m_iPositionIndex, bFatal);
            }
        }

        /// <summary>
        /// Clears leftover effects and enters pre. A skill without a pre action just sets a 0.2
        /// timer. Otherwise, when m_bPre is set, it plays the prepare animation and queues the pre
        /// effects for HandleEffect.
        /// </summary>
        private void EnterPreaction()
        {
            ClearEffect();
            m_eState = State.pre;
            if (m_Skill._actions._pre == null)
            {
                m_fTimer = 0.2f;
            }
            else if (m_bPre)
            {
                anim.SetTrigger("prepare");
                foreach (SkillAction.SkillActionEffect eff in m_Skill._actions._pre.effects)
                {
                    AddEffect(eff);
                }
            }
        }
        private void EnterApproach()
        {

        }
        /// <summary>
        /// Enters attack with a 1.8 timer and picks the trigger from the skill's attack animation
        /// name. 'jump' gives jumpattack, 'throw' gives throw, and any other name or a missing
        /// action gives attack. Attack effects are queued only when m_bAddon is set.
        /// </summary>
        private void EnterAttack()
        {
            ClearEffect();
            m_eState = State.attack;
            m_fTimer = 1.8f;
            if (m_Skill._actions == null || m_Skill._actions._attack == null)
            {
                anim.SetTrigger("attack");
            }
            else
            {
                if (m_Skill._actions._attack.animation == "jump")
                {
                    anim.SetTrigger("jumpattack");
                }
                else if (m_Skill._actions._attack.animation == "throw")
                {
                    anim.SetTrigger("throw");
                }
                else
                {
                    anim.SetTrigger("attack");
                }
                if (m_bAddon)
                {
                    foreach (SkillAction.SkillActionEffect eff in m_Skill._actions._attack.effects)
                    {
                        AddEffect(eff);
                    }
                }
            }
        }
        /// <summary>
        /// Runs home at speed 4 unless the skill's withdraw animation is 'jump'. A non-jump
        /// withdraw on a skill whose approach animation is 'none' queues ReachTarget instead of
        /// running. That branch reads _approach whenever a withdraw action exists.
        /// </summary>
        private void EnterWidthDraw()
        {	
            m_eState = State.withdraw;
			
            if (m_Skill._actions == null || m_Skill._actions._withdraw == null)
            {
                RunTo(m_vecHome, 4);
            }
            else
            {
                if (m_Skill._actions._withdraw.animation != "jump")
                {
                    if (m_Skill._actions._approach.animation == "none")
                    {
                        m_listBufferedEvent.Add(StateEvent.ReachTarget);
                    }
                    else
                    {
                        RunTo(m_vecHome, 4);
                    }
                }
            }
        }
        /// <summary>
        /// Runs queued effects whose startTime matches the event: 'start', 'middle' or 'end'. Only
        /// the 'skillname' type does anything, and only when a show manager is set.
        /// </summary>
        private void HandleEffect(StateEvent eEvent)
        {
            foreach (SkillAction.SkillActionEffect eff in ActionEffectsList)
            {
                bool bProcess = false;
                if (eEvent == GladiatorShow.StateEvent.AnimationStart && eff.startTime == "start")
                {
                    bProcess = true;
                }
                if (eEvent == GladiatorShow.StateEvent.AnimationMiddle && eff.startTime == "middle")
                {
                    bProcess = true;
                }
                if (eEvent == GladiatorShow.StateEvent.AnimationEnd && eff.startTime == "end")
                {
                    bProcess = true;
                }
                if (bProcess)
                {
                    if (eff.type == "skillname" && m_showManager != null)
                    {
                        m_showManager.ShowSkillName(eff.carrier, m_bIsHome);
                    }
                }
            }
        }
        private void ClearEffect()
        {
            ActionEffectsList.Clear();
        }
        private void AddEffect(SkillAction.SkillActionEffect e)
        {
            ActionEffectsList.Add(e);
        }
        /// <summary>
        /// Dispatches one event for the current phase. It is private, so in this class it is
        /// reached only from AttackUnit and the animation-event methods.
        /// </summary>
        private void StateMachine(StateEvent eEvent)
        {
            switch (m_eState)
            {
                // In idle only Attack counts. When no pre action is requested, the approach step
                // is entered directly.
                case State.idle:
                    {
                        if (eEvent == StateEvent.Attack)
                        {
                            if(m_bPre)
                            {
                                EnterPreaction();
                            }
                            else
                            {
                                EnterApproach();
                            }
                        }
                        break;
                    }
                // Timer, or the end of the prepare animation, moves on to approach. Effects queued
                // for pre fire on animation events while m_bPre is set.
                case State.pre:
                    {
                        if(eEvent == StateEvent.Timer || eEvent == StateEvent.AnimationEnd)
                        {
                            EnterApproach();
                        }
                        if(m_bPre)
                        {
                            if (eEvent == StateEvent.AnimationStart ||
                                eEvent == StateEvent.AnimationMiddle ||
                                eEvent == StateEvent.AnimationEnd)
                            {
                                HandleEffect(eEvent);
                            }
                        }
                        break;
                    }
                // ReachTarget starts the attack, and Update moves one running step.
                case State.approach:
                    {
                        if (eEvent == StateEvent.ReachTarget)
                        {
                            EnterAttack();
                        }
                        else if (eEvent == StateEvent.Update)
                        {
                            Running();
                        }
                        if(eEvent == StateEvent.AnimationStart ||
                            eEvent == StateEvent.AnimationMiddle ||
                            eEvent == StateEvent.AnimationEnd)
                            {                        
                                HandleEffect(eEvent);
                            }
                        break;
                    }
                // Arrival at home returns to idle and picks the facing from the x position.
                case State.withdraw:
                    {
                        if (eEvent == StateEvent.ReachTarget)
                        {
                            m_eState = State.idle;
                            SetDirection(Direction.Max);
                        }
                        else if (eEvent == StateEvent.Update)
                        {
                            Running();
                        }
                        break;
                    }
                // The end of the attack animation, or Timer, resets the animator to idle and
                // starts the withdraw.
                case State.attack:
                    {
                        if (eEvent == StateEvent.AnimationEnd || eEvent == StateEvent.Timer)
                        {
                            anim.SetBool("jump", false);
                            anim.SetBool("run", false);
                            anim.SetBool("idle", true);
                            EnterWidthDraw();
                        }
						
                        // The hit frame applies the stored outcome to the target, which must carry
                        // a GladiatorShow.
                        if (eEvent == StateEvent.AnimationHit)
                        {
                            GladiatorShow otherGlad = m_targetObject.GetComponent<GladiatorShow>();
                            otherGlad.BeAttack(m_iDamage, 
                                m_iAttackPart, 
                                m_bHit, 
                                m_bFatal, 
                                m_bSmash, 
                                m_bWound,
                                m_bDisabled,
                                m_bCrit,
                                m_bBlock,
                                m_iBlockDamage);
                        }
                        // A throw clones the first child named 'left', which is the left weapon
                        // after Awake's rename. The clone gets this object's position and scale,
                        // and the stored outcome goes to a Bullete aimed at the target instead of
                        // to BeAttack here.
                        if (eEvent == StateEvent.AnimationThrow)
                        {
                            GameObject goLeftWeaponGameObject = null;
                            Transform[] lstTrans = gameObject.GetComponentsInChildren<Transform>();
                            foreach (Transform t in lstTrans)
                            {
                                if (t.gameObject.name == "left")
                                {
                                    goLeftWeaponGameObject = t.gameObject;
                                    break;
                                }
                            }
                            GameObject goLeftWeaponForFly = Instantiate(goLeftWeaponGameObject) as GameObject;
                            goLeftWeaponForFly.transform.position = gameObject.transform.position;
                            goLeftWeaponForFly.transform.localScale = gameObject.transform.localScale;
                            Bullete bl = goLeftWeaponForFly.AddComponent<Bullete>();
                            bl.FlyTo(m_targetObject, 9, 1440,
                                m_iAttackPart,
                                m_iDamage,
                                m_bHit,
                                m_bFatal,
                                m_bSmash,
                                m_bWound,
                                m_bDisabled,
                                m_bBlock,
                                m_iBlockDamage,
                                m_bCrit);

                        }
                        if (m_bAddon)
                        {
                            if (eEvent == StateEvent.AnimationStart ||
                                eEvent == StateEvent.AnimationMiddle ||
                                eEvent == StateEvent.AnimationEnd)
                                {
                                    HandleEffect(eEvent);
                                }
                        }
                        break;
                    }
            }
        }
        /// <summary>
        /// Mirrors the figure by rotating 180 degrees around y; applying it twice restores the
        /// original facing.
        /// </summary>
        private void Flip()
        {
            this.transform.Rotate(new Vector3(0, 180, 0));
            return ;
        }

        /// <summary>
        /// Animator event. The state machine sees the event before the one-shot callback runs.
        /// </summary>
        public void AnimationEventAnimationStart()
        {
            StateMachine(StateEvent.AnimationStart);
            if(onAnimationStart != null)
            {
                onAnimationStart();
            }
        }
        public void AnimationEventAnimationMiddle()
        {
            StateMachine(StateEvent.AnimationMiddle);
            if(onAnimationMiddle != null)
            {
                onAnimationMiddle();
            }
        }
        public void AnimationEventAnimationEnd()
        {
            StateMachine(StateEvent.AnimationEnd);
            if(onAnimationEnd != null)
            {
                onAnimationEnd();
            }
        }

        /// <summary>
        /// Hit-frame event, mapped to AnimationHit for the state machine and to onAttack for the
        /// polled path.
        /// </summary>
        public void AnimationEventAttack()
        {
            StateMachine(StateEvent.AnimationHit);
            if (onAttack != null)
            {
                onAttack();
            }
        }

        /// <summary>
        /// Throw-frame event, mapped to AnimationThrow and to onThrow.
        /// </summary>
        public void AnimationEventThrow()
        {
            StateMachine(StateEvent.AnimationThrow);
            if(onThrow != null)
            {
                onThrow();
            }
        }
        /// <summary>
        /// Plays the swing sound and shows the weapon trail until WooshEnd.
        /// </summary>
        public void WooshStart()
        {
            sound.playWoosh();
            weaponTrail.gameObject.SetActive(true);
        }
        public void WooshMiddle()
        {
        }
        public void WooshEnd()
        {
            weaponTrail.gameObject.SetActive(false);
        }
        #endregion
        /// <summary>
        /// One-shot callbacks for the polled path. Each setter invokes the current handler first
        /// when a non-null value replaces it, so a pending completion runs before being
        /// overwritten; setting null just clears. Example: do_attack while on_attack_done is
        /// pending runs it first, clearing attacking, and then attacking is set true again.
        /// </summary>
        protected delegate void OnAnimationEvent();
        private GladiatorShow.OnAnimationEvent _onAnimationStart;
        private OnAnimationEvent onAnimationStart
        {
            get
            {
                return _onAnimationStart;
            }
            set
            {
                if(value != null && _onAnimationStart != null)
                {
                    _onAnimationStart();
                }
                _onAnimationStart = value;
            }
        }
        private GladiatorShow.OnAnimationEvent _onAnimationMiddle;
        private OnAnimationEvent onAnimationMiddle
        {
            get
            {
                return _onAnimationMiddle;
            }
            set
            {
                if(value != null && _onAnimationMiddle != null)
                {
                    _onAnimationMiddle();
                }
                _onAnimationMiddle = value;
            }
        }
        private GladiatorShow.OnAnimationEvent _onAnimationEnd;
        /// <summary>
        /// Completion hook used by attack, dodge, hit, throw and skill display. Each of those
        /// handlers clears it itself.
        /// </summary>
        protected OnAnimationEvent onAnimationEnd
        {
            get
            {
                return _onAnimationEnd;
            }
            set
            {
                if(value != null && _onAnimationEnd != null)
                {
                    _onAnimationEnd();
                }
                _onAnimationEnd = value;
            }
        }
        private GladiatorShow.OnAnimationEvent _onAttack;
        protected OnAnimationEvent onAttack
        {
            get
            {
                return _onAttack;
            }
            set
            {
                if(value != null && _onAttack != null)
                {
                    _onAttack();
                }
                _onAttack = value;
            }
        }
        private OnAnimationEvent _onThrow;
        private OnAnimationEvent onThrow
        {
            get
            {
                return _onThrow;
            }
            set
            {
                if(value != null && _onThrow != null)
                {
                    _onThrow();
                }
                _onThrow = value;
            }
        }
        #region new interface
        /// <summary>
        /// True while a skill's self effect is being displayed. It is cleared when the prepare or
        /// jump-attack animation ends.
        /// </summary>
        bool _is_show_skill = false;
        /// <summary>
        /// Shows a skill's self effect if it has one, and needs a show manager in that case. With
        /// self_effect true, the particle and skill name wait for the middle of the prepare
        /// animation; otherwise they appear at once and jumpattack plays. The last argument to
        /// ShowSkillName is whether local y is below -0.1.
        /// </summary>
        public void show_skill(Skill s, Aura a, bool self_effect, bool home)
        {
            _is_show_skill = false;
            if(!string.IsNullOrEmpty(s.self_effect))
            {
                m_showManager.is_show_skill_name = true;
                if(self_effect)
                {
                    _is_show_skill = true;
                    // The handler clears itself, so it runs at most once even though
                    // on_skill_prepare_end checks for it again.
                    onAnimationMiddle = () => {
                        show_particle(s.self_effect, s.self_pos);
                        m_showManager.ShowSkillName(this, s, a, home, transform.localPosition.y < -0.1f);
                        onAnimationMiddle = null;
                    };
                    // Set after the middle handler, so at the end event the middle work is either
                    // done or still pending for on_skill_prepare_end to run.
                    onAnimationEnd = on_skill_prepare_end;
                    anim.SetTrigger("prepare");
                }
                else
                {
                    _is_show_skill = true;
                    show_particle(s.self_effect, s.self_pos);
                    m_showManager.ShowSkillName(this, s, a, home, transform.localPosition.y < -0.1f);
                    onAnimationEnd = on_skill_prepare_end;
                    anim.SetTrigger("jumpattack");
                }
            }
        }
        /// <summary>
        /// If the middle event never fired, its work runs here so the particle and skill name still
        /// appear. Both hooks and the flag are then cleared.
        /// </summary>
        private void on_skill_prepare_end()
        {
            if(onAnimationMiddle != null)
            {
                onAnimationMiddle();
                onAnimationMiddle = null;
            }
            onAnimationEnd = null;
            _is_show_skill = false;
        }
        public bool is_show_skill
        {
            get{
                return _is_show_skill;
            }
        }
        /// <summary>
        /// The one particle remembered by show_particle with s set, destroyed by
        /// remove_static_particle.
        /// </summary>
        GameObject _static_particle;
        /// <summary>
        /// Instantiates the named resource under the first transform named part, this object's own
        /// transform included. The instance sits at local z -1 with identity rotation and unit
        /// scale. A missing part logs a warning and shows nothing. With s set the instance is
        /// remembered; only the latest one is kept.
        /// </summary>
        public void show_particle(string particle, string part, bool s = false)
        {
            Transform tran = null;
            Transform[] lstTrans = gameObject.GetComponentsInChildren<Transform>();
            for (int i = 0; i < lstTrans.Length; i++)
            {
                if (lstTrans[i].name == part)
                {
                    tran = lstTrans[i];
                    break;
                }
            }
            if (tran == null)
            {
                Debug.LogWarning("target part " + part + " not exist");
                return;
            }
            Debug.Log("show partical " + particle);

            UnityEngine.Object o = Game.resource.GetObject(particle);
            GameObject goParticle = Instantiate(o) as GameObject;
            particleHelper ph = goParticle.AddComponent(typeof(particleHelper)) as particleHelper;
            SpriteRenderer sr = tran.GetComponent<SpriteRenderer>();
            goParticle.transform.parent = tran;
            goParticle.transform.localPosition = new Vector3(0,0,-1);
            goParticle.transform.localRotation = Quaternion.identity;
            goParticle.transform.localScale = Vector3.one;
            goParticle.layer = 23;

            if(s)
            {
                _static_particle = goParticle;
            }
        }
        public void remove_static_particle()
        {
            if(_static_particle != null)
            {
                Destroy(_static_particle);
                _static_particle = null;
            }
        }
        /// <summary>
        /// Public movement API: start a run at a fixed speed, then poll update_running each frame
        /// until it returns false. run_to uses 7, run_back 8 and jump_to 13 units per second.
        /// </summary>
        public void run_to(GladiatorInArena2 target)
        {
            RunTo(target, 7);
        }
        public void run_to(Vector2 target)
        {
            RunTo(target, 7);
        }
        public void ResetHomePos(Vector2 pos)
        {
            m_vecHome = pos;
        }
        public void run_back()
        {
            RunTo(m_vecHome, 8);
        }
        public void jump_to(GladiatorInArena2 target)
        {
            JumpTo(target, 13);
        }
        /// <summary>
        /// True while still moving. Each call advances one frame's step through Running.
        /// </summary>
        public bool update_running()
        {
            return !Running();
        }

        /// <summary>
        /// Polled flags for do_attack and do_skill_attack. is_attacked turns true at the hit frame,
        /// and attacking turns false at the animation end.
        /// </summary>
        public bool is_attacked = false;
        public bool attacking = false;
        /// <summary>
        /// The two attack variants differ only in the trigger they set.
        /// </summary>
        public void do_attack()
        {
            onAttack = on_attack;
            onAnimationEnd = on_attack_done;
            is_attacked = false;
            attacking = true;
            anim.SetTrigger("attack");
        }
        public void do_skill_attack()
        {
            onAttack = on_attack;
            onAnimationEnd = on_attack_done;
            is_attacked = false;
            attacking = true;
            anim.SetTrigger("jumpattack");
        }
        /// <summary>
        /// Clears itself, so only the first hit frame of an attack sets is_attacked.
        /// </summary>
        protected void on_attack()
        {
            onAttack = null;
            is_attacked = true;
        }
        protected void on_attack_done()
        {
            onAnimationEnd = null;
            attacking = false;
        }
        public bool dodging = false;
        /// <summary>
        /// Plays dodge with its gradient text. dodging stays true until the animation end.
        /// </summary>
        public void do_dodge()
        {
            onAnimationEnd = on_dodge_done;
            dodging = true;
            anim.SetTrigger("dodge");
            ShowHUDText("闪避", transform.position, Color.white, new Vector2(0,0), string.Empty, m_dodgeColor);
        }
        private void on_dodge_done()
        {
            onAnimationEnd = null;
            dodging = false;
        }

        /// <summary>
        /// Flashes the part, plays the hit sound and shows damage text. The part value indexes the
        /// per-part arrays and the label table, so it must be a body region from 0 to 3. A block
        /// adds its own line; a crit shows two-line text with the crit gradient and shakes the
        /// camera, otherwise the damage gradient is used. Ends with a 'blood' particle on 'body'.
        /// </summary>
        public void show_damage(GladiatorData.BodyPart part, int damage, int block_damage, bool crited, bool blocked)
        {
            StartCoroutine(FlashPartSprites(m_EquipSpriteRender[(int)part]));
            StartCoroutine(FlashPartSprites(m_BodySpriteRender[(int)part]));
            sound.playHit();

            Color c = m_dictLogicPart2Color[(int)part];
            Vector2 vecoffset = m_dictLogicPart2Offset[(int)part];
            Vector2 vec2Position = this.transform.position;
            string p = m_LogicPartName [(int)part];
            string str = p + " -" + damage.ToString();
            if (blocked)
            {
                ShowHUDText("     格挡" + block_damage, vec2Position, Color.white, vecoffset, string.Empty, m_blockColor);
            }
            if (crited)
            {
                if(blocked)
                {
                    ShowHUDText("暴击     \n" + p + " -" + damage, vec2Position, Color.white, vecoffset, string.Empty, m_critDamageColor);
                }
                else
                {
                    ShowHUDText("暴击\n" + p + " -" + damage, vec2Position, Color.white, vecoffset, string.Empty, m_critDamageColor);
                }
                Camera.main.GetComponent<PerlinShake>().PlayShake();
            }
            else
            {
                ShowHUDText(str, vec2Position, Color.white, vecoffset, string.Empty, m_damageColor);
            }

            show_particle("blood", "body");
        }
        /// <summary>
        /// Wound, destroy and disable swap the part's equipment to set ids 100, 102 and 101 through
        /// SetEquipment, which also handles the head's hair.
        /// </summary>
        public void wound_part(GladiatorData.BodyPart part)
        {
            SetEquipment(100, (LogicPart)part);
        }
        /// <summary>
        /// Hair is restored after SetEquipment hides it for the nonzero head id.
        /// </summary>
        public void show_part_destroy(GladiatorData.BodyPart part)
        {
            SetEquipment(102, (LogicPart)part);
            if (part == GladiatorData.BodyPart.Head && m_lstOutline != null)
            {
                SetHair(m_lstOutline[(int)Outline.Hair]);
            }
        }
        public void disable_part(GladiatorData.BodyPart part)
        {
            SetEquipment(101, (LogicPart)part);
        }
        /// <summary>
        /// Shows the destroyed item's icon beside the text, using the destroy gradient.
        /// </summary>
        public void show_destroy_part(GladiatorData.BodyPart part, uint id)
        {
            Color c = m_dictLogicPart2Color[(int)part];
            Vector2 vecoffset = m_dictLogicPart2Offset[(int)part];
            Vector2 vec2Position = this.transform.position;
            ShowHUDText("  损坏", vec2Position, Color.white, vecoffset,"Icon/" + blacksmithRoom.GetMakingItemTypeSprite(id), m_partDestroyColor, true);
        }
        /// <summary>
        /// Lost and gained properties share one gradient and differ only in the sign shown.
        /// </summary>
        public void show_lost_prop(GladiatorData.BodyPart part, Beltefen.GladiatusPropertyType type, int value)
        {
            Color c = m_dictLogicPart2Color[(int)part];
            Vector2 vecoffset = m_dictLogicPart2Offset[(int)part];
            Vector2 vec2Position = this.transform.position;
            ShowHUDText(Game.creative.GetPropertyName(type) + " - " + value.ToString()
                , vec2Position, Color.white, vecoffset, string.Empty, m_propModifyColor);
        }
        public void show_promot_prop(GladiatorData.BodyPart part, Beltefen.GladiatusPropertyType type, int value)
        {
            Color c = m_dictLogicPart2Color[(int)part];
            Vector2 vecoffset = m_dictLogicPart2Offset[(int)part];
            Vector2 vec2Position = this.transform.position;
            ShowHUDText(Game.creative.GetPropertyName(type) + " + " + value.ToString()
                , vec2Position, Color.white, vecoffset, string.Empty, m_propModifyColor);
        }

        /// <summary>
        /// Plays the same die animation that BeAttack plays on a fatal hit.
        /// </summary>
        public void show_death()
        {
            anim.SetBool("idle", false);
            anim.SetBool("die", true);
        }
        bool _hitting = false;
        /// <summary>
        /// hitting stays true until the behit animation's end event.
        /// </summary>
        public void show_hit()
        {
            onAnimationEnd = on_hit_end;
            _hitting = true;
            anim.SetTrigger("behit");
        }
        public bool hitting
        {
            get{
                return _hitting;
            }
        }
        private void on_hit_end()
        {
            _hitting = false;
            onAnimationEnd = null;
        }

        public bool is_throw_out = false;
        public bool is_throwing = false;
        /// <summary>
        /// is_throw_out turns true at the throw frame, and is_throwing turns false at the animation
        /// end.
        /// </summary>
        public void do_throw()
        {
            onAnimationEnd = on_throw_end;
            onThrow = on_throw_out;
            is_throw_out = false;
            is_throwing = true;
            anim.SetTrigger("throw");
        }
        private void on_throw_out()
        {
            is_throw_out = true;
            onThrow = null;
        }
        private void on_throw_end()
        {
            is_throwing = false;
            onAnimationEnd = null;
        }
        #endregion
        /// <summary>
        /// Virtual hooks for subclasses. is_human decides in SetSex between human and boss sprite
        /// names.
        /// </summary>
        public virtual Vector3 pos_offset()
        {
            return Vector3.zero;
        }
        public virtual bool is_human()
        {
            return true;
        }
    }
}
