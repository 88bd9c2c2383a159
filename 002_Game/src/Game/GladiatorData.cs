using System;
using System.Collections.Generic;
using UnityEngine;
using Beltefen;
using dorvaVik.Network;

namespace Game
{
    /// <summary>
    /// The client's live fighter: the data of one Beltefen.Gladiatus, kept up to date by the
    /// managers, with events for the screens that show it. In battle GladiatorInArena2 works on
    /// the part HP and armour HP held here; Reset puts them back to full.
    /// </summary>
    public class GladiatorData
    {
        /// <summary>
        /// Same numbering as Gladiatus.PartType, Gladiatus.EquipmentType and
        /// GladiatorShow.LogicPart, so the values are cast between them freely.
        /// </summary>
        public enum BodyPart
        {
            Body = 0,
            Head,
            Arm,
            Leg,
            Weapon,
            Max
        }

        public delegate void StateChangedHandler(GladiatorData gd, Gladiatus.State newState, Gladiatus.State oldState);
        public delegate void LiveabilityChangedHandler(byte newValue, byte oldValue);
        public delegate void PropertyChangedHandler(GladiatusPropertyType type, int value);
        public delegate void EquipmentChangedHandler(Gladiatus.EquipmentType type, ulong guid, int show);
        public delegate void SkillChangedHandler();
        public delegate void MakingChangedHandler(uint type, uint newValue);

        public event StateChangedHandler onStateChanged;
        public event LiveabilityChangedHandler onLiveabilityChanged;
        public event PropertyChangedHandler onPropertyChanged;
        public event EquipmentChangedHandler onEquipmentChanged;
        public event SkillChangedHandler onSkillChanged;
        public event MakingChangedHandler onMakingChanged;

        /// <summary>
        /// Counters of the demo fighters built from a random generator; the guide resets them so
        /// the demo fight is the same every time.
        /// </summary>
        public static int guid_idx = 0;
        public static int male_name_idx = 0;
        public static int female_name_idx = 0;

        /// <summary>
        /// A property's value range from 0 to its initial maximum is split into this many
        /// training levels.
        /// </summary>
        public const int PropLevelCount = 10;
        /// <summary>
        /// Crafting proficiency is shown as "n/999".
        /// </summary>
        public const uint MaxMakingProf = 999;
        /// <summary>
        /// Only the first five skills take effect; a sixth waits until the player drops one.
        /// </summary>
        public const int MaxActiveSkills = 5;

        const int PartCount = (int)BodyPart.Max;
        const int PropCount = (int)GladiatusPropertyType.PART_SHOW_4 + 1;
        const int MakingCount = (int)MakingType.MAKING_TYPE_WEAPON_SWARD + 1;

        /// <summary>
        /// The properties a trainer can raise; prop_level is their mean level.
        /// </summary>
        static readonly GladiatusPropertyType[] sgTrainProps = new GladiatusPropertyType[] {
            GladiatusPropertyType.ATTACK,
            GladiatusPropertyType.DEFENCE,
            GladiatusPropertyType.DODGE,
            GladiatusPropertyType.HIT,
            GladiatusPropertyType.BLOCK,
            GladiatusPropertyType.BLOCK_RATE,
            GladiatusPropertyType.CRIT,
            GladiatusPropertyType.CRIT_RATE,
            GladiatusPropertyType.PARRY,
            GladiatusPropertyType.PARRY_RATE,
            GladiatusPropertyType.SPEED,
            GladiatusPropertyType.PART_HP_0,
            GladiatusPropertyType.PART_HP_1,
            GladiatusPropertyType.PART_HP_2,
            GladiatusPropertyType.PART_HP_3 };

        public ulong guid;
        public string name;
        /// <summary>
        /// Kept while a rename waits for the server's reply.
        /// </summary>
        public string new_name;
        public Gladiatus.Type type;
        public uint type_index;
        public uint buy_index;
        public Quality quality;
        /// <summary>
        /// 0 female, 1 male; 2 and above is a boss, whose look is boss_{sex-1}.
        /// </summary>
        public int sex;
        /// <summary>
        /// Face, hair and beard, indexed by GladiatorShow.Outline.
        /// </summary>
        public List<int> outline = new List<int>();

        /// <summary>
        /// Progress of training, treating, burial, crafting or a nap: finish time is on the
        /// Time.realtimeSinceStartup clock, total time in seconds.
        /// </summary>
        public float progress_total_time;
        public float progress_finish_time;
        /// <summary>
        /// The trainer training this fighter, and for a trainer the fighter it trains; 0 for none.
        /// </summary>
        public ulong trainer;
        public ulong train_target;
        /// <summary>
        /// Arena team row (ArenaType) and slot while the state is BATTLE.
        /// </summary>
        public int battle_type;
        public int battle_team_pos;
        public uint battleCount;
        public uint battleWinCount;

        /// <summary>
        /// Show id of the item worn on each slot, indexed by EquipmentType; 0 for none.
        /// </summary>
        public List<int> equipment = new List<int>();
        /// <summary>
        /// Guid of the bag item worn on each slot, indexed by EquipmentType; 0 for none.
        /// </summary>
        public ulong[] equipmentItem = new ulong[(int)Gladiatus.EquipmentType.EQUIPMENT_COUNT];
        /// <summary>
        /// The fighter's own equipment objects, for fighters whose items are not in the player's
        /// bag (enemies, demo fighters); see ownEquipmentObject.
        /// </summary>
        public ItemBase[] equipmentObject = new ItemBase[(int)Gladiatus.EquipmentType.EQUIPMENT_COUNT];
        public bool ownEquipmentObject;

        public List<SkillData> skills = new List<SkillData>();

        /// <summary>
        /// Crafting proficiency, indexed by MakingType.
        /// </summary>
        public uint[] making = new uint[MakingCount];
        /// <summary>
        /// Config id of the item being crafted.
        /// </summary>
        public uint making_item;

        Gladiatus.State _state;
        byte _liveability;
        int[] _props = new int[PropCount];
        int[] _initMax = new int[PropCount];
        int[] _maxHp = new int[PartCount];
        int[] _hp = new int[PartCount];
        int[] _maxArmorHp = new int[PartCount];
        int[] _armorHp = new int[PartCount];

        /// <summary>
        /// Builds the fighter from its wire data. The ulong train_time_or_target is the trained
        /// fighter's guid for a trainer; otherwise its low 32 bits are the seconds left of the
        /// current state, and while crafting its high 32 bits are the item being made.
        /// </summary>
        public GladiatorData(Gladiatus g)
        {
            guid = g.guid;
            name = g.name;
            sex = (int)g.gender;
            type = g.type;
            _state = g.state;
            quality = g.quality;
            type_index = g.type_index;
            buy_index = g.buy_index;
            _liveability = (byte)g.liveability;
            battle_type = (int)g.battle_type;
            battle_team_pos = (int)g.battle_team_pos;
            battleCount = g.battle_streak;
            battleWinCount = g.max_winning_streak;

            for (int i = 0; i < (int)GladiatorShow.Outline.Max; i++)
            {
                outline.Add(i < g.head.Count ? (int)g.head[i] : 0);
            }

            _props[(int)GladiatusPropertyType.ATTACK] = (int)g.attack;
            _props[(int)GladiatusPropertyType.DEFENCE] = (int)g.defence;
            _props[(int)GladiatusPropertyType.DODGE] = (int)g.dodge;
            _props[(int)GladiatusPropertyType.HIT] = (int)g.hit;
            _props[(int)GladiatusPropertyType.BLOCK] = (int)g.block;
            _props[(int)GladiatusPropertyType.BLOCK_RATE] = (int)g.block_rate;
            _props[(int)GladiatusPropertyType.CRIT] = (int)g.crit;
            _props[(int)GladiatusPropertyType.CRIT_RATE] = (int)g.crit_rate;
            _props[(int)GladiatusPropertyType.PARRY] = (int)g.parry;
            _props[(int)GladiatusPropertyType.PARRY_RATE] = (int)g.parry_rate;
            _props[(int)GladiatusPropertyType.SPEED] = (int)g.speed;

            for (int i = 0; i < PartCount; i++)
            {
                int show = 0;
                if (i < g.parts.Count)
                {
                    _maxHp[i] = _hp[i] = (int)g.parts[i].hp;
                    _maxArmorHp[i] = _armorHp[i] = (int)g.parts[i].armor_hp;
                    show = g.parts[i].show;
                }
                equipment.Add(show);
                equipmentItem[i] = i < g.equipments.Count ? g.equipments[i] : 0;
            }

            // Fighters that come with their items (enemies, friends' fighters) keep them here,
            // since their items are not in this player's bag.
            ownEquipmentObject = g.equipitems.Count > 0;
            foreach (Beltefen.Item item in g.equipitems)
            {
                Equipment e = new Equipment(item);
                if (e.equipData == null)
                {
                    Debug.LogError("gladiator " + guid + " equip item " + item.cfgindex + " is not equipment");
                    continue;
                }
                int slot = (int)e.equipData.type;
                equipmentObject[slot] = e;
                if (equipmentItem[slot] == 0)
                {
                    equipmentItem[slot] = item.guid;
                }
                if (equipment[slot] == 0)
                {
                    equipment[slot] = e.equipData.show;
                }
            }

            for (int i = 0; i < g.init_prop.Count && i < PropCount; i++)
            {
                _initMax[i] = (int)g.init_prop[i];
            }

            for (int i = 0; i < g.making_property.Count && i < MakingCount; i++)
            {
                making[i] = g.making_property[i];
            }

            // Only the first five skills have their effect; it is already in the server's values.
            foreach (uint s in g.skills)
            {
                Skill skill = Game.skillmgr.GetSkill(s & 0xffff);
                if (skill == null)
                {
                    continue;
                }
                SkillData sd = new SkillData();
                sd.skill = skill;
                sd.level = s >> 16;
                skills.Add(sd);
            }

            if (type == Gladiatus.Type.TRAINER)
            {
                train_target = g.train_time_or_target;
            }
            else
            {
                uint left = (uint)(g.train_time_or_target & 0xffffffffUL);
                switch (_state)
                {
                    case Gladiatus.State.MAKING:
                        making_item = (uint)(g.train_time_or_target >> 32);
                        SetProgress(left);
                        break;
                    case Gladiatus.State.TRAIN:
                    case Gladiatus.State.TREAT:
                    case Gladiatus.State.DEAD:
                    case Gladiatus.State.NAP:
                        SetProgress(left);
                        break;
                }
            }
        }

        /// <summary>
        /// A demo fighter for the guide's show fight, rolled from rand: the same generator state
        /// gives the same fighter. Its items come from the crafting lists and are its own.
        /// Names come from the dictionary entries GLADIATOR_MALE_NAME_n / GLADIATOR_FEMALE_NAME_n.
        /// </summary>
        public GladiatorData(LFSR113 rand)
        {
            guid = (ulong)(++guid_idx);
            sex = (int)rand.rgen(0, 1);
            if (sex == 1)
            {
                name = Game.dict.Translate("GLADIATOR_MALE_NAME_" + male_name_idx++);
            }
            else
            {
                name = Game.dict.Translate("GLADIATOR_FEMALE_NAME_" + female_name_idx++);
            }
            type = Gladiatus.Type.WARRIOR;
            _state = Gladiatus.State.REST;
            quality = (Quality)rand.rgen((uint)Quality.QUALITY_NORMAL, (uint)Quality.QUALITY_EPIC);
            _liveability = 100;

            outline.Add((int)rand.rgen(1, 3));
            outline.Add((int)rand.rgen(1, 3));
            outline.Add(sex == 1 ? (int)rand.rgen(0, 3) : 0);

            _props[(int)GladiatusPropertyType.SPEED] = (int)rand.rgen(40, 60);
            _props[(int)GladiatusPropertyType.ATTACK] = (int)rand.rgen(15, 25);
            _props[(int)GladiatusPropertyType.DEFENCE] = (int)rand.rgen(5, 15);
            _props[(int)GladiatusPropertyType.HIT] = (int)rand.rgen(10, 20);
            _props[(int)GladiatusPropertyType.DODGE] = (int)rand.rgen(5, 15);
            _props[(int)GladiatusPropertyType.BLOCK] = (int)rand.rgen(20, 40);
            _props[(int)GladiatusPropertyType.BLOCK_RATE] = (int)rand.rgen(5, 15);
            _props[(int)GladiatusPropertyType.CRIT] = (int)rand.rgen(150, 200);
            _props[(int)GladiatusPropertyType.CRIT_RATE] = (int)rand.rgen(5, 15);
            for (int i = 0; i < PartCount; i++)
            {
                if (i == (int)BodyPart.Weapon)
                {
                    continue;
                }
                _maxHp[i] = _hp[i] = (int)(i == (int)BodyPart.Body ? rand.rgen(80, 120) : rand.rgen(40, 60));
            }
            for (int i = 0; i < PropCount; i++)
            {
                _initMax[i] = GetProp((GladiatusPropertyType)i);
            }

            ownEquipmentObject = true;
            for (int i = 0; i < PartCount; i++)
            {
                equipment.Add(0);
                List<CreativeItem> group = Game.creative.GetGroup((uint)i);
                if (group == null || group.Count == 0)
                {
                    continue;
                }
                CreativeItem ci = group[(int)rand.rgen(0, (uint)group.Count - 1)];
                EquipmentData ed = Game.itemmgr.GetItemData(ci.id) as EquipmentData;
                if (ed == null || ed.genProperties == null)
                {
                    continue;
                }
                Equipment e = new Equipment(ed, rand);
                equipmentObject[i] = e;
                equipment[i] = ed.show;
                for (int j = 0; j < e.props.Count; j++)
                {
                    AddProp(e.props[j].type, (int)e.props[j].value);
                }
            }
        }

        void SetProgress(uint left)
        {
            progress_total_time = left;
            progress_finish_time = left + Time.realtimeSinceStartup;
        }

        #region state
        /// <summary>
        /// Every assignment raises onStateChanged, also when the state stays the same: the
        /// listeners then re-read the progress times.
        /// </summary>
        public Gladiatus.State state
        {
            get { return _state; }
            set
            {
                Gladiatus.State old = _state;
                _state = value;
                if (onStateChanged != null)
                {
                    onStateChanged(this, value, old);
                }
            }
        }

        /// <summary>
        /// Chance, in percent, of surviving treatment.
        /// </summary>
        public byte liveablity
        {
            get { return _liveability; }
            set
            {
                byte old = _liveability;
                _liveability = value;
                if (onLiveabilityChanged != null)
                {
                    onLiveabilityChanged(value, old);
                }
            }
        }

        /// <summary>
        /// Half stars: one for every 10 arena wins, 10 (five stars) at 100 wins.
        /// </summary>
        public int star
        {
            get { return (int)Math.Min(battleWinCount / 10, 10u); }
        }

        /// <summary>
        /// The fighter's level: the mean training level of its trainable properties, at least 1.
        /// </summary>
        public uint prop_level
        {
            get
            {
                int sum = 0;
                int count = 0;
                for (int i = 0; i < sgTrainProps.Length; i++)
                {
                    if (GetInitMaxProp(sgTrainProps[i]) <= 0)
                    {
                        continue;
                    }
                    sum += GetCurrentPropLevel(sgTrainProps[i]);
                    count++;
                }
                int level = count > 0 ? sum / count : 0;
                return (uint)Math.Max(level, 1);
            }
        }
        #endregion

        #region properties
        public int attack { get { return GetProp(GladiatusPropertyType.ATTACK); } }
        public int defence { get { return GetProp(GladiatusPropertyType.DEFENCE); } }
        public int dodge { get { return GetProp(GladiatusPropertyType.DODGE); } }
        public int hit { get { return GetProp(GladiatusPropertyType.HIT); } }
        public int block { get { return GetProp(GladiatusPropertyType.BLOCK); } }
        public int block_rate { get { return GetProp(GladiatusPropertyType.BLOCK_RATE); } }
        public int crit { get { return GetProp(GladiatusPropertyType.CRIT); } }
        public int crit_rate { get { return GetProp(GladiatusPropertyType.CRIT_RATE); } }
        public int speed { get { return GetProp(GladiatusPropertyType.SPEED); } }

        static bool IsPartHp(GladiatusPropertyType type)
        {
            return type >= GladiatusPropertyType.PART_HP_0 && type <= GladiatusPropertyType.PART_HP_3;
        }

        static bool IsPartArmorHp(GladiatusPropertyType type)
        {
            return type >= GladiatusPropertyType.PART_ARMOR_HP_0 && type <= GladiatusPropertyType.PART_ARMOR_HP_4;
        }

        static bool IsValid(GladiatusPropertyType type)
        {
            return type > GladiatusPropertyType.SKILL && (int)type < PropCount;
        }

        /// <summary>
        /// The property's value; for part HP and armour HP that is the part's full value, the
        /// battle's current value being getPartHp / getPartArmorHp.
        /// </summary>
        public int GetProp(GladiatusPropertyType type)
        {
            if (IsPartHp(type))
            {
                return _maxHp[type - GladiatusPropertyType.PART_HP_0];
            }
            if (IsPartArmorHp(type))
            {
                return _maxArmorHp[type - GladiatusPropertyType.PART_ARMOR_HP_0];
            }
            if (!IsValid(type))
            {
                return 0;
            }
            return _props[(int)type];
        }

        /// <summary>
        /// Sets a value the server sent. A part's HP or armour HP is set full.
        /// </summary>
        public void SetProp(GladiatusPropertyType type, uint value)
        {
            if (IsPartHp(type))
            {
                int i = type - GladiatusPropertyType.PART_HP_0;
                _maxHp[i] = _hp[i] = (int)value;
            }
            else if (IsPartArmorHp(type))
            {
                int i = type - GladiatusPropertyType.PART_ARMOR_HP_0;
                _maxArmorHp[i] = _armorHp[i] = (int)value;
            }
            else if (IsValid(type))
            {
                _props[(int)type] = (int)value;
            }
            else
            {
                return;
            }
            PropertyChanged(type);
        }

        /// <summary>
        /// Adds delta, never going below 0. A part's current HP or armour HP moves with its full
        /// value.
        /// </summary>
        public void AddProp(GladiatusPropertyType type, int delta)
        {
            if (IsPartHp(type))
            {
                int i = type - GladiatusPropertyType.PART_HP_0;
                _maxHp[i] = Math.Max(_maxHp[i] + delta, 0);
                _hp[i] = Math.Min(Math.Max(_hp[i] + delta, 0), _maxHp[i]);
            }
            else if (IsPartArmorHp(type))
            {
                int i = type - GladiatusPropertyType.PART_ARMOR_HP_0;
                _maxArmorHp[i] = Math.Max(_maxArmorHp[i] + delta, 0);
                _armorHp[i] = Math.Min(Math.Max(_armorHp[i] + delta, 0), _maxArmorHp[i]);
            }
            else if (IsValid(type))
            {
                _props[(int)type] = Math.Max(_props[(int)type] + delta, 0);
            }
            else
            {
                return;
            }
            PropertyChanged(type);
        }

        /// <summary>
        /// Changes the value by percent of itself: 20 raises 100 to 120, -20 lowers it to 80.
        /// </summary>
        public void MultiProp(GladiatusPropertyType type, int percent)
        {
            AddProp(type, GetProp(type) * percent / 100);
        }

        void PropertyChanged(GladiatusPropertyType type)
        {
            if (onPropertyChanged != null)
            {
                onPropertyChanged(type, GetProp(type));
            }
        }

        /// <summary>
        /// What the worn items add to the property.
        /// </summary>
        int GetEquipmentProp(GladiatusPropertyType type)
        {
            int value = 0;
            for (int i = 0; i < (int)Gladiatus.EquipmentType.EQUIPMENT_COUNT; i++)
            {
                Equipment e = GetEquipment((Gladiatus.EquipmentType)i);
                if (e == null || e.props == null)
                {
                    continue;
                }
                for (int j = 0; j < e.props.Count; j++)
                {
                    if (e.props[j].type == type)
                    {
                        value += (int)e.props[j].value;
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// The property's value without what the worn items add.
        /// </summary>
        int GetBaseProp(GladiatusPropertyType type)
        {
            return Math.Max(GetProp(type) - GetEquipmentProp(type), 0);
        }

        /// <summary>
        /// The most the property can be trained to, as the fighter was created (wire field
        /// init_prop, indexed by GladiatusPropertyType). When the server sent none, the value it
        /// has now counts as its maximum.
        /// </summary>
        public int GetInitMaxProp(GladiatusPropertyType type)
        {
            if (!IsValid(type))
            {
                return 0;
            }
            if (_initMax[(int)type] > 0)
            {
                return _initMax[(int)type];
            }
            return GetBaseProp(type);
        }

        /// <summary>
        /// The most the property can be now: its trained maximum plus what the worn items add,
        /// and never below its value.
        /// </summary>
        public int GetMaxProp(GladiatusPropertyType type)
        {
            return Math.Max(GetInitMaxProp(type) + GetEquipmentProp(type), GetProp(type));
        }

        /// <summary>
        /// The trained value a level stands for: level / PropLevelCount of the initial maximum.
        /// </summary>
        public int GetLevelProp(GladiatusPropertyType type, int level)
        {
            if (level <= 0)
            {
                return 0;
            }
            return GetInitMaxProp(type) * level / PropLevelCount;
        }

        /// <summary>
        /// The training level the property's value (without items) has reached.
        /// </summary>
        public int GetCurrentPropLevel(GladiatusPropertyType type)
        {
            int max = GetInitMaxProp(type);
            if (max <= 0)
            {
                return 0;
            }
            return GetBaseProp(type) * PropLevelCount / max;
        }

        public int GetCurrentLevelProp(GladiatusPropertyType type)
        {
            return GetLevelProp(type, GetCurrentPropLevel(type));
        }

        /// <summary>
        /// Training raised the property by count levels.
        /// </summary>
        public void AddPropLevel(GladiatusPropertyType type, uint count)
        {
            int level = GetCurrentPropLevel(type);
            int delta = GetLevelProp(type, level + (int)count) - GetLevelProp(type, level);
            if (delta != 0)
            {
                AddProp(type, delta);
            }
        }
        #endregion

        #region body parts
        public int getPartHp(BodyPart part)
        {
            return _hp[(int)part];
        }

        public int getPartHp(BodyPart part, out int max)
        {
            max = _maxHp[(int)part];
            return _hp[(int)part];
        }

        public int getPartArmorHp(BodyPart part)
        {
            return _armorHp[(int)part];
        }

        public int getPartArmorHp(BodyPart part, out int max)
        {
            max = _maxArmorHp[(int)part];
            return _armorHp[(int)part];
        }

        public void setPartHp(BodyPart part, int hp)
        {
            _hp[(int)part] = hp;
        }

        public void setPartArmorHp(BodyPart part, int hp)
        {
            _armorHp[(int)part] = hp;
        }

        /// <summary>
        /// Every part back to full HP and armour HP, before a battle.
        /// </summary>
        public void Reset()
        {
            for (int i = 0; i < PartCount; i++)
            {
                _hp[i] = _maxHp[i];
                _armorHp[i] = _maxArmorHp[i];
            }
        }

        static readonly BodyPart[] sgBossDamageOrder = new BodyPart[] {
            BodyPart.Leg, BodyPart.Arm, BodyPart.Head, BodyPart.Body };

        /// <summary>
        /// A boss keeps its HP between fights: hp is what is left of all its parts. The damage it
        /// has taken is taken off the parts in the order BossInArena hits them: leg, arm, head,
        /// body, armour before HP.
        /// </summary>
        public void BuildBossHp(ulong hp)
        {
            Reset();
            ulong total = 0;
            for (int i = 0; i < sgBossDamageOrder.Length; i++)
            {
                int p = (int)sgBossDamageOrder[i];
                total += (ulong)(_hp[p] + _armorHp[p]);
            }
            if (hp >= total)
            {
                return;
            }
            ulong damage = total - hp;
            for (int i = 0; i < sgBossDamageOrder.Length && damage > 0; i++)
            {
                int p = (int)sgBossDamageOrder[i];
                int d = (int)Math.Min(damage, (ulong)_armorHp[p]);
                _armorHp[p] -= d;
                damage -= (ulong)d;
                d = (int)Math.Min(damage, (ulong)_hp[p]);
                _hp[p] -= d;
                damage -= (ulong)d;
            }
        }
        #endregion

        #region equipment
        /// <summary>
        /// The item worn on a slot: the fighter's own object, or the player's bag item.
        /// </summary>
        public Equipment GetEquipment(Gladiatus.EquipmentType type)
        {
            int slot = (int)type;
            if (slot < 0 || slot >= equipmentItem.Length)
            {
                return null;
            }
            if (ownEquipmentObject)
            {
                return equipmentObject[slot] as Equipment;
            }
            if (equipmentItem[slot] == 0)
            {
                return null;
            }
            return Game.bag.GetItemByGuid(equipmentItem[slot]) as Equipment;
        }

        /// <summary>
        /// Puts an item (its bag guid and show id) on a slot; (type, 0, 0) empties it. The
        /// properties are changed by the caller.
        /// </summary>
        public void setEquipment(Gladiatus.EquipmentType type, ulong item, int show)
        {
            int slot = (int)type;
            equipmentItem[slot] = item;
            equipment[slot] = show;
            if (ownEquipmentObject)
            {
                equipmentObject[slot] = item == 0 ? null : Game.bag.GetItemByGuid(item);
            }
            if (onEquipmentChanged != null)
            {
                onEquipmentChanged(type, item, show);
            }
        }
        #endregion

        #region skills
        static Aura GetAura(Skill skill, int level)
        {
            if (skill == null || skill.auras == null || level < 0 || level >= skill.auras.Length)
            {
                return null;
            }
            return skill.auras[level];
        }

        /// <summary>
        /// A passive skill changes the fighter's properties for good: the old level's effect
        /// (oldLevel -1 for a new skill) is taken off and the new level's put on. Active and event
        /// skills act only in battle (BuildSkill).
        /// </summary>
        public void ProcessSkillEffect(Skill skill, int oldLevel, int newLevel)
        {
            if (skill == null || skill.type != Skill.SkillType.kPassive)
            {
                return;
            }
            Aura old = GetAura(skill, oldLevel);
            if (old != null)
            {
                old.UnApply(this);
            }
            Aura cur = GetAura(skill, newLevel);
            if (cur != null)
            {
                cur.Apply(this);
            }
        }

        /// <summary>
        /// Forgets the skill with this id. Its effect goes if it had one, and a waiting sixth
        /// skill moves up into the five and takes effect.
        /// </summary>
        public void DropSkill(int skillId)
        {
            int idx = skills.FindIndex((SkillData sd) => { return sd.skill.id == (uint)skillId; });
            if (idx < 0)
            {
                Debug.LogError("gladiator " + guid + " has no skill " + skillId);
                return;
            }
            SkillData dropped = skills[idx];
            skills.RemoveAt(idx);
            if (idx < MaxActiveSkills)
            {
                ProcessSkillEffect(dropped.skill, (int)dropped.level, -1);
                if (skills.Count >= MaxActiveSkills)
                {
                    SkillData moved = skills[MaxActiveSkills - 1];
                    ProcessSkillEffect(moved.skill, -1, (int)moved.level);
                }
            }
            if (onSkillChanged != null)
            {
                onSkillChanged();
            }
        }

        /// <summary>
        /// Gives the fighter in the arena its skills: active ones as chance skills, event ones
        /// bound to their event. Passive effects are already in the properties.
        /// </summary>
        public void BuildSkill(GladiatorInArena2 gia)
        {
            for (int i = 0; i < skills.Count && i < MaxActiveSkills; i++)
            {
                Skill skill = skills[i].skill;
                Aura aura = GetAura(skill, (int)skills[i].level);
                if (aura == null)
                {
                    continue;
                }
                switch (skill.type)
                {
                    case Skill.SkillType.kActive:
                        gia.add_skill(skill, aura);
                        break;
                    case Skill.SkillType.kEvent:
                        gia.bind_event(skill, aura);
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion

        #region making
        /// <summary>
        /// Raises a crafting proficiency (index by MakingType), up to 999.
        /// </summary>
        public void AddMakingProf(uint idx, uint delta)
        {
            if (idx >= making.Length)
            {
                return;
            }
            making[idx] = Math.Min(making[idx] + delta, MaxMakingProf);
            if (onMakingChanged != null)
            {
                onMakingChanged(idx, making[idx]);
            }
        }
        #endregion
    }
}
