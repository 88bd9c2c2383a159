/*
 * Tracks one gladiator's state during an arena fight: per-part hp and armor, death, turn progress
 * driven by speed, up to four timed auras, and skills that are either rolled on a turn or fired by
 * combat events. Incoming damage drains a part's armor first; when the armor breaks, the battle
 * props of the equipment on that slot are removed and recorded in changes, and recover adds them
 * back. The rest of the damage lowers the part's hp. The gladiator dies when its body reaches zero
 * or when two parts have reached zero. Every visual effect goes through gs, so gs must be set
 * before damage, skill or aura calls run. The constructor passes the new object to the data's
 * BuildSkill.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Beltefen;
using static Beltefen.Gladiatus;
using static Beltefen.Item;

namespace Game 
{
    public class GladiatorInArena2
    {
        public GladiatorData data;
        public bool home;
        public bool death = false;
        /// <summary>
        /// Counts distinct parts driven to zero hp. A part already at zero returns early in damage,
        /// so the same part is never counted twice.
        /// </summary>
        public int damage_part = 0;
        public int index;//index in global arena
        public int side_index;//index in each side
        public bool selectable = true;
        /// <summary>
        /// Set by the target_part setter and cleared by reset_run, so it marks whether a target was
        /// chosen for the current turn.
        /// </summary>
        public bool target_selected = false;
        public int progress_index = 0;
        public GladiatorShow gs;

        private GladiatorData.BodyPart _target_part;
        public GladiatorData.BodyPart target_part 
        { 
            get { return _target_part; }
            set { _target_part = value; target_selected = true; }
        }

        /// <summary>
        /// Uses integer division on equipment slot 4, so it is true only for values 1000 to 1999.
        /// For example, 1250 gives true, while 999 and 2250 give false.
        /// </summary>
        public bool is_throw_attack
        {
            get { return data.equipment[4] / 1000 == 1; }
        }

        /// <summary>
        /// Battle props stripped by broken armor, kept so recover can add them back.
        /// </summary>
        private List<EquipProp> changes = new List<EquipProp>();
        private List<SkillInArena> skills = new List<SkillInArena>();
        public bool double_hit = false;
        public bool force_crit = false;

        public event DeadHandler onDead;
        public event OnRunUpdateHandler onRunUpdate;
        public event OnRunResetHandler onRunReset;
        public event OnAuraUpdateHandler onAura;
        public event OnAuraRefrushHandler onAuraRefrush;
        public event OnSkillEventHandler onHit;
        public event OnSkillEventHandler onDamage;
        public event OnSkillEventHandler onDodge;
        public event OnSkillEventHandler onBeDodge;
        public event OnSkillEventHandler onBlock;
        public event OnSkillEventHandler onBeBlock;
        public event OnSkillEventHandler onCrit;
        public event OnSkillEventHandler onBeCrit;

        /// <summary>
        /// Whole run units completed and not yet used by reset_run; _now_run holds the fractional
        /// progress toward the next one.
        /// </summary>
        public int _round_run = 0;
        public float _now_run = 0;

        private const uint MaxAuraCount = 4;
        /// <summary>
        /// One aura slot: the aura, how many layers are stacked, and the ticks left before it
        /// expires.
        /// </summary>
        public class AuraInArena
        {
            public Aura aura;
            public uint layer;
            public uint duration;

            /// <summary>
            /// A different skill id gives -1 with same false. The same skill gives the incoming
            /// level minus the held level, so a negative result means the held aura is stronger,
            /// zero means an equal level to stack, and a positive result means a stronger
            /// replacement.
            /// </summary>
            public int Compare(Aura a, out bool same)
            {
                same = false;
                if (aura.skillid != a.skillid) return -1;
                same = true;
                return (int)a.level - (int)aura.level;
            }
            /// <summary>
            /// Does nothing at max_layer, and then the duration is not refreshed either. Each added
            /// layer applies the aura once more, which is why Reset un-applies it once per layer.
            /// </summary>
            public void AddLayer(GladiatorInArena2 self)
            {
                if (layer < aura.max_layer) {
                    layer++;
                    duration = aura.duration;
                    aura.Apply(self);
                }
            }
            /// <summary>
            /// Undoes every stacked layer of the old aura before installing a at one layer. A
            /// ticked aura is not applied here; UpdateTick applies it on each tick instead.
            /// </summary>
            public void Reset(Aura a, GladiatorInArena2 self)
            {
                if (aura != null) {
                    for (int i = 0; i < layer; i++) aura.UnApply(self);
                    aura = null;
                    layer = 0;
                    duration = 0;
                }
                if (a != null) {
                    aura = a;
                    layer = 1;
                    duration = a.duration;
                    if (!aura.ticked) aura.Apply(self);
                }
            }
            /// <summary>
            /// Returns true on the tick that brings duration to zero, so a duration of 3 expires on
            /// the third call. add_aura never stores a zero-duration aura, so the countdown starts
            /// at 1 or more.
            /// </summary>
            public bool UpdateTick(GladiatorInArena2 self)
            {
                if (aura.ticked) aura.Apply(self);
                duration--;
                if (duration == 0) return true;
                return false;
            }
        }
        public AuraInArena[] auras;
        public delegate void OnAuraUpdateHandler(GladiatorInArena2 self, Aura aura, int pos);
        public delegate void OnAuraRefrushHandler(GladiatorInArena2 self);

        /// <summary>
        /// A skill entry chosen per turn by gen_skill. A self-targeted skill shows itself and adds
        /// its aura to the caster; any other skill plays its target effect and adds the aura only
        /// to a living target.
        /// </summary>
        public class SkillInArena
        {
            public Skill skill;
            public Aura aura;

            public void Apply(GladiatorInArena2 self, GladiatorInArena2 target)
            {
                if (skill.target_type == Skill.TargetType.kSelf) {
                    self.gs.show_skill(skill, aura, true, self.home);
                    self.add_aura(aura);
                } else {
                    if (!string.IsNullOrEmpty(skill.target_effect)) {
                        target.gs.show_particle(skill.target_effect, skill.target_pos, false);
                    }
                    if (!target.death) target.add_aura(aura);
                }
            }

            public void Prepare(GladiatorInArena2 self)
            {
                self.gs.show_skill(skill, aura, true, self.home);
            }
        }

        /// <summary>
        /// Wraps a skill bound to a combat event by bind_event. The aura is skipped when its
        /// recipient is already dead.
        /// </summary>
        private class SkillEventInArena
        {
            public Skill skill;
            public Aura aura;

            public void OnSkillEvent(Skill.EventType type, GladiatorInArena2 self, GladiatorInArena2 target)
            {
                if (skill.target_type == Skill.TargetType.kSelf) {
                    if (!self.death) {
                        self.gs.show_skill(skill, aura, true, self.home);
                        self.add_aura(aura);
                    }
                } else {
                    if (!target.death) {
                        self.gs.show_skill(skill, aura, false, self.home);
                        target.add_aura(aura);
                    }
                }
            }
        }

        public delegate void DeadHandler(GladiatorInArena2 gia);
        public delegate void OnRunUpdateHandler(GladiatorInArena2 g, float current_run);
        public delegate void OnRunResetHandler(GladiatorInArena2 g);
        public delegate void OnSkillEventHandler(Skill.EventType type, GladiatorInArena2 self, GladiatorInArena2 target);

        public GladiatorInArena2(GladiatorData g, bool home, int idx, int sideIndex)
        {
            this.data = g;
            this.home = home;
            this.index = idx;
            this.side_index = sideIndex;
            this.auras = new AuraInArena[MaxAuraCount];

            g.BuildSkill(this);
        }

        public void recover()
        {
            for (int i = 0; i < changes.Count; i++) {
                data.AddProp(changes[i].type, (int)changes[i].value);
            }
            changes.Clear();
        }

        /// <summary>
        /// The display is triggered before the hp check, so a hit on a part that is already at zero
        /// is still shown but changes nothing else. For example, with armor 30 and a hit of 50, the
        /// armor drops to 0, the equipment's battle props are lost, and 20 goes to hp. With armor
        /// 60, the armor drops to 10 and hp is untouched.
        /// </summary>
        public virtual void damage(int value, GladiatorData.BodyPart part, int block_damage, bool crited, bool blocked, bool show_hit = true)
        {
            Debug.Log("gladiator " + data.guid + " damage " + value + " on " + part);
            gs.show_damage(part, value, block_damage, crited, blocked);
            int max_hp;
            int armor_hp;
            int hp = data.getPartHp(part, out max_hp);
            armor_hp = data.getPartArmorHp(part);
            if (hp == 0) return;
            if (armor_hp > 0) {
                if (armor_hp > value) {
                    armor_hp -= value;
                    value = 0;
                    data.setPartArmorHp(part, armor_hp);
                } else {
                    value -= armor_hp;
                    armor_hp = 0;
                    // The body part value is cast directly to an equipment slot, so the equipment
                    // on the matching slot is the one that loses its props.
                    Equipment equip = data.GetEquipment((EquipmentType)part);
                    if (equip != null) {
                        gs.show_destroy_part(part, equip.data.id);
                        gs.show_part_destroy(part);
                        for (int i = 0; i < equip.props.Count; i++) {
                            if (IsBattleProp(equip.props[i].type)) {
                                int old_value = data.GetProp(equip.props[i].type);
                                data.AddProp(equip.props[i].type, -(int)equip.props[i].value);
                                gs.show_lost_prop(part, equip.props[i].type, old_value - data.GetProp(equip.props[i].type));
                                changes.Add(equip.props[i]);
                            }
                        }
                    }
                    data.setPartArmorHp(part, armor_hp);
                }
            }
            if (value > 0) {
                hp -= value;
                if (hp <= 0) {
                    hp = 0;
                    gs.disable_part(part);
                } else if ((float)(hp + value) / max_hp >= 0.5f && (float)hp / max_hp < 0.5f) {
                    gs.wound_part(part);
                }
                data.setPartHp(part, hp);
            }
            gs.m_showManager.UpdateBoard(this);

            if (hp == 0) {
                damage_part++;
                // When a guide exists and the gladiator is not on the home side, the guide's event
                // result decides whether the death goes ahead. If it refuses, the part stays at
                // zero but the gladiator lives.
                if (damage_part >= 2 || part == GladiatorData.BodyPart.Body) {
                    if (Game.guide == null || this.home || Game.guide.OnGuideEvent(GuideEvent.GE_BATTLE_VISITOR_DEAD, null)) {
                        death = true;
                        gs.show_death();
                        OnDead();
                    }
                }
            }
            if (!death && show_hit) gs.show_hit();
        }

        /// <summary>
        /// Adds speed/100 × elapse to the progress. At speed 50 with elapse 0.5, each call adds
        /// 0.25, so the fourth call reaches 1.0, bumps _round_run and leaves 0. Only one round is
        /// counted per call even if progress jumps past 2. Listeners see the fraction while no
        /// round is pending and a full 1.0 once one is. Returns true when a round completed during
        /// this call.
        /// </summary>
        public bool update_run(float elapse)
        {
            float r = (float)data.speed / 100.0f * elapse;
            _now_run += r;
            bool changed = false;
            if (_now_run >= 1) {
                _round_run++;
                _now_run -= Mathf.Floor(_now_run);
                changed = true;
            }
            if (onRunUpdate != null) {
                onRunUpdate(this, _round_run == 0 ? _now_run : 1.0f);
            }
            return changed;
        }
        /// <summary>
        /// Uses up one pending round without going below zero; all clears both the round count and
        /// the fraction. The target choice is always cleared.
        /// </summary>
        public void reset_run(bool all = false)
        {
            _round_run--;
            if (_round_run < 0) _round_run = 0;
            if (all) {
                _round_run = 0;
                _now_run = 0;
            }
            target_selected = false;
            if (onRunReset != null) //I'm cur atk is end, reset myself display
                onRunReset(this);
        }

        /// <summary>
        /// A zero-duration aura is applied once and never stored. The scan stops at the first empty
        /// slot because the array is kept packed. An aura from the same skill is ignored, stacked
        /// or replaced in place according to Compare. A new aura takes the first empty slot; if all
        /// four are full, the slot at index 0 is rotated to the end and reused, and Reset undoes
        /// its layers first. Returns true only when a new slot was filled.
        /// </summary>
        public bool add_aura(Aura aura)
        {
            if (aura.duration == 0) {
                aura.Apply(this);
                return false;
            }
            int i = 0;
            for (; i < MaxAuraCount; i++) {
                if (auras[i] != null) {
                    bool same = false;
                    int c = auras[i].Compare(aura, out same);
                    if (!same) continue;
                    if (c < 0) return false;
                    if (c == 0) auras[i].AddLayer(this);
                    else auras[i].Reset(aura, this);
                    if (onAuraRefrush != null) onAuraRefrush(this);
                    return false;
                } else break;
            }
            AuraInArena aia = null;
            if (i == MaxAuraCount) {
                aia = auras[0];
                for (int j = 0; j < MaxAuraCount - 1; j++) {
                    auras[j] = auras[j + 1];
                }
                auras[MaxAuraCount - 1] = aia;
            } else {
                aia = new AuraInArena();
                auras[i] = aia;
            }
            aia.Reset(aura, this);
            if (onAuraRefrush != null) onAuraRefrush(this);
            return true;
        }

        public void update_auras()
        {
            bool changed = false;
            int j = 0;
            // Expired auras are undone and removed, and the rest are compacted toward index 0. This
            // keeps the no-gap order that add_aura and the removal loops rely on.
            for (int i = 0; i < MaxAuraCount; i++) {
                if (auras[i] != null) {
                    if (auras[i].UpdateTick(this)) {
                        auras[i].Reset(null, this);
                        auras[i] = null;
                        changed = true;
                    } else {
                        if (j != i) {
                            auras[j++] = auras[i];
                            auras[i] = null;
                        } else {
                            j++;
                        }
                    }
                }
            }
            if (changed && onAuraRefrush != null) onAuraRefrush(this);
        }

        /// <summary>
        /// Stops at the first empty slot because of the packed order. It always notifies listeners,
        /// even when no aura was held.
        /// </summary>
        public void remove_all_auras()
        {
            for (int i = 0; i < MaxAuraCount; i++) {
                if (auras[i] == null) break;
                auras[i].Reset(null, this);
                auras[i] = null;
            }
            if (onAuraRefrush != null) onAuraRefrush(this);
        }

        /// <summary>
        /// Removes only the first debuff found, then shifts the later slots down one place so the
        /// array stays packed.
        /// </summary>
        public void remove_debuff()
        {
            for (int i = 0; i < MaxAuraCount; i++) {
                if (auras[i] == null) break;
                if (auras[i].aura.debuff) {
                    auras[i].Reset(null, this);
                    auras[i] = null;
                    for (int j = i; j < MaxAuraCount - 1; j++) {
                        auras[j] = auras[j + 1];
                    }
                    auras[MaxAuraCount - 1] = null;
                    if (onAuraRefrush != null) onAuraRefrush(this);
                    break;
                }
            }
        }

        public void add_skill(Skill s, Aura aura)
        {
            skills.Add(new SkillInArena { skill = s, aura = aura });
        }
        /// <summary>
        /// Subtracts each skill's rate from a roll taken with rgen(0, 99), in list order, and picks
        /// the first skill that brings the roll to zero or below. With rates 30 and 20, a roll of
        /// 25 picks the first skill, 40 picks the second (40−30=10, then −10), and 60 picks none. A
        /// roll of 0 always picks the first skill.
        /// </summary>
        public SkillInArena gen_skill()
        {
            if (skills.Count <= 0) return null;
            int rate = (int)Game.arena.rng.rgen(0, 99);
            for (int i = 0; i < skills.Count; i++) {
                rate -= (int)skills[i].aura.rate;
                if (rate <= 0) {
                    return skills[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Subscribes the wrapped skill to the event that matches its event_type, so several skills
        /// can share one event. An unhandled type is only logged.
        /// </summary>
        public void bind_event(Skill s, Aura aura)
        {
            SkillEventInArena sea = new SkillEventInArena { skill = s, aura = aura };
            switch (s.event_type) {
            case Skill.EventType.EVENT_HIT:
                onHit += sea.OnSkillEvent;
                break;
            case Skill.EventType.EVENT_DAMAGE:
                onDamage += sea.OnSkillEvent;
                break;
            case Skill.EventType.EVENT_DODGE:
                onDodge += sea.OnSkillEvent;
                break;
            case Skill.EventType.EVENT_BEDODGE:
                onBeDodge += sea.OnSkillEvent;
                break;
            case Skill.EventType.EVENT_BLOCK:
                onBlock += sea.OnSkillEvent;
                break;
            case Skill.EventType.EVENT_BEBLOCK:
                onBeBlock += sea.OnSkillEvent;
                break;
            case Skill.EventType.EVENT_CRIT:
                onCrit += sea.OnSkillEvent;
                break;
            case Skill.EventType.EVENT_BECRIT:
                onBeCrit += sea.OnSkillEvent;
                break;
            default:
                Debug.LogError("skill event can not handler " + s.event_type);
                break;
            }
        }
        /// <summary>
        /// A dead gladiator fires no skill events at all, so no event skills take effect after
        /// death.
        /// </summary>
        public void on_skill_event(Skill.EventType type, GladiatorInArena2 self, GladiatorInArena2 target)
        {
            if (death) return;
            switch (type) {
            case Skill.EventType.EVENT_HIT:
                if (onHit != null) onHit(type, self, target);
                break;
            case Skill.EventType.EVENT_DAMAGE:
                if (onDamage != null) onDamage(type, self, target);
                break;
            case Skill.EventType.EVENT_DODGE:
                if (onDodge != null) onDodge(type, self, target);
                break;
            case Skill.EventType.EVENT_BEDODGE:
                if (onBeDodge != null) onBeDodge(type, self, target);
                break;
            case Skill.EventType.EVENT_BLOCK:
                if (onBlock != null) onBlock(type, self, target);
                break;
            case Skill.EventType.EVENT_BEBLOCK:
                if (onBeBlock != null) onBeBlock(type, self, target);
                break;
            case Skill.EventType.EVENT_CRIT:
                if (onCrit != null) onCrit(type, self, target);
                break;
            case Skill.EventType.EVENT_BECRIT:
                if (onBeCrit != null) onBeCrit(type, self, target);
                break;
            default:
                Debug.LogError("skill event can not handler " + type);
                break;
            }
        }

        /// <summary>
        /// Sorts in descending order: faster gladiators first, and in CompareByDist the gladiator
        /// with more run progress comes first.
        /// </summary>
        public static int CompareBySpeed(GladiatorInArena2 l, GladiatorInArena2 r)
        {
            return r.data.speed - l.data.speed;
        }
        public static int CompareByDist(GladiatorInArena2 l, GladiatorInArena2 r)
        {
            return r._now_run.CompareTo(l._now_run);
        }

        /// <summary>
        /// Stable descending bubble sort that stops after a pass with no swaps. An empty or
        /// one-item list is left as is, because last is then -1 or 0.
        /// </summary>
        public static void BubbleSortBySpeed(List<GladiatorInArena2> list)
        {
            int last = list.Count - 1;
            for (int i = 0; i < last; i++) {
                bool swap = false;
                for (int j = 0; j < last - i; j++) {
                    if (list[j].data.speed < list[j + 1].data.speed) {
                        GladiatorInArena2 tmp = list[j];
                        list[j] = list[j + 1];
                        list[j + 1] = tmp;
                        swap = true;
                    }
                }
                if (!swap) return;
            }
        }
        public static void BubbleSortByDist(List<GladiatorInArena2> list)
        {
            int last = list.Count - 1;
            for (int i = 0; i < last; i++) {
                bool swap = false;
                for (int j = 0; j < last - i; j++) {
                    if (list[j]._now_run < list[j + 1]._now_run) {
                        GladiatorInArena2 tmp = list[j];
                        list[j] = list[j + 1];
                        list[j + 1] = tmp;
                        swap = true;
                    }
                }
                if (!swap) return;
            }
        }

        /// <summary>
        /// The props removed from a gladiator when the armor of the matching part breaks in damage.
        /// </summary>
        public static bool IsBattleProp(GladiatusPropertyType type)
        {
            return type == GladiatusPropertyType.DODGE || type == GladiatusPropertyType.CRIT_RATE || 
                type == GladiatusPropertyType.HIT || type == GladiatusPropertyType.BLOCK_RATE;
        }

        public virtual Vector3 attack_pos 
        { 
            get {
                return this.gs.gameObject.transform.position;
            }
        }

        protected void OnDead()
        {
            if (onDead != null) onDead(this);
        }

        public virtual bool is_boss
        {
            get { return false; }
        }
        public virtual bool is_human
        {
            get { return gs.is_human(); }
        }


        private bool is_busy_ = false;
        public bool is_busy
        {
            get { return this.is_busy_; }
            set { this.is_busy_ = value; }
        }

        public Bullete bullet0;
        public Bullete bullet1;

        /// <summary>
        /// A deadline in real time since startup, so Time.timeScale does not affect it. IsTimeOut
        /// turns true once the elapse passed to ResetWaitTime (2 by default) has gone by.
        /// </summary>
        private float waitTime;
        public void ResetWaitTime(float elapse = 2)
        {
            waitTime = Time.realtimeSinceStartup + elapse;
        }
        public bool IsTimeOut()
        {
            if (Time.realtimeSinceStartup > waitTime)
            {
                return true;
            }
            return false;
        }
    }
}
