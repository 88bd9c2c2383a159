/*
 * Declares the protobuf-net message for a unit record. The record holds a fixed-size guid, a name,
 * a block of required uint combat figures and lists of heads, parts, skills, equipment ids, nested
 * Item messages and initial properties. Nested enums cover equipment slots, body parts, state and
 * type, and Sex holds the gender constants. Every member is a plain property over a private field,
 * so the class has no logic and protobuf-net reads and writes it purely by the field numbers in
 * the ProtoMember attributes. List properties have no setters, so deserialization fills the lists
 * created at construction.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Beltefen
{
    /// <summary>
    /// ProtoContract makes protobuf-net map this class to the wire message named Gladiatus.
    /// IExtensible lets the class keep fields it does not declare. Serializable also opens it to
    /// .NET runtime serialization.
    /// </summary>
    [Serializable, ProtoContract(Name="Gladiatus")]
    public class Gladiatus : IExtensible
    {
        /// <summary>
        /// All seven list fields are readonly and created here, so the matching properties are
        /// never null. protobuf-net adds decoded elements to these existing instances, and
        /// deserializing into a reused object appends to what is already there rather than
        /// replacing it.
        /// </summary>
        private readonly List<uint> _head = new List<uint>();

        private readonly List<Gladiatus.PartProperty> _parts = new List<Gladiatus.PartProperty>();

        private readonly List<uint> _skills = new List<uint>();

        private readonly List<ulong> _equipments = new List<ulong>();

        private readonly List<uint> _making_property = new List<uint>();

        private readonly List<Item> _equipitems = new List<Item>();

        private readonly List<uint> _init_prop = new List<uint>();

        /// <summary>
        /// The scalar backing fields start at zero, null or the enum's zero member (REST, WARRIOR)
        /// until a setter or the deserializer assigns them.
        /// </summary>
        private ulong _guid;
        private string _name;
        private uint _gender;
        private Gladiatus.Type _type;
        private Gladiatus.State _state;
        private uint _speed;
        private uint _attack;
        private uint _defence;
        private uint _dodge;
        private uint _hit;
        private uint _block;
        private uint _block_rate;
        private uint _crit;
        private uint _crit_rate;
        private uint _battle_streak;
        private uint _max_winning_streak;
        private ulong _train_time_or_target;
        private uint _parry;
        private uint _parry_rate;
        private Quality _quality;
        private uint _liveability;
        private uint _battle_type;
        private uint _battle_team_pos;
        private uint _buy_index;
        private uint _type_index;
        /// <summary>
        /// Holds wire fields whose numbers this class does not declare, so they survive a read
        /// followed by a write. It stays null until GetExtensionObject is called with
        /// createIfMissing set.
        /// </summary>
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            // Extensible.GetExtensionObject creates the store through the ref only when
            // createIfMissing is true; otherwise it returns the current value, which may be null.
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        /// <summary>
        /// FixedSize writes the guid as a fixed 8-byte value instead of a varint. Large ids with
        /// high bits set would take up to 10 bytes as varints.
        /// </summary>
        [ProtoMember(1, IsRequired=true, Name="guid", DataFormat=DataFormat.FixedSize)]
        public ulong guid
        {
            get { return this._guid; }
            set { this._guid = value; }
        }

        /// <summary>
        /// IsRequired makes protobuf-net write this field even when it holds its default value, as
        /// with every other IsRequired member here.
        /// </summary>
        [ProtoMember(2, IsRequired=true, Name="name", DataFormat=DataFormat.Default)]
        public string name
        {
            get { return this._name; }
            set { this._name = value; }
        }

        /// <summary>
        /// The repeated uint fields have no IsPacked, so each element goes out with its own tag and
        /// varint. An empty list writes nothing.
        /// </summary>
        [ProtoMember(3, Name="head", DataFormat=DataFormat.TwosComplement)]
        public List<uint> head
        {
            get { return this._head; }
        }

        [ProtoMember(4, IsRequired=true, Name="gender", DataFormat=DataFormat.TwosComplement)]
        public uint gender
        {
            get { return this._gender; }
            set { this._gender = value; }
        }

        [ProtoMember(5, IsRequired=true, Name="type", DataFormat=DataFormat.TwosComplement)]
        public Gladiatus.Type type
        {
            get { return this._type; }
            set { this._type = value; }
        }

        [ProtoMember(6, IsRequired=true, Name="state", DataFormat=DataFormat.TwosComplement)]
        public Gladiatus.State state
        {
            get { return this._state; }
            set { this._state = value; }
        }

        /// <summary>
        /// The combat figures from speed to crit_rate are unsigned. Negative values cannot be
        /// stored, and subtracting below zero wraps around in unchecked code.
        /// </summary>
        [ProtoMember(7, IsRequired=true, Name="speed", DataFormat=DataFormat.TwosComplement)]
        public uint speed
        {
            get { return this._speed; }
            set { this._speed = value; }
        }

        [ProtoMember(8, IsRequired=true, Name="attack", DataFormat=DataFormat.TwosComplement)]
        public uint attack
        {
            get { return this._attack; }
            set { this._attack = value; }
        }

        [ProtoMember(9, IsRequired=true, Name="defence", DataFormat=DataFormat.TwosComplement)]
        public uint defence
        {
            get { return this._defence; }
            set { this._defence = value; }
        }

        [ProtoMember(10, IsRequired=true, Name="dodge", DataFormat=DataFormat.TwosComplement)]
        public uint dodge
        {
            get { return this._dodge; }
            set { this._dodge = value; }
        }

        [ProtoMember(11, IsRequired=true, Name="hit", DataFormat=DataFormat.TwosComplement)]
        public uint hit
        {
            get { return this._hit; }
            set { this._hit = value; }
        }

        [ProtoMember(12, IsRequired=true, Name="block", DataFormat=DataFormat.TwosComplement)]
        public uint block
        {
            get { return this._block; }
            set { this._block = value; }
        }

        [ProtoMember(13, IsRequired=true, Name="block_rate", DataFormat=DataFormat.TwosComplement)]
        public uint block_rate
        {
            get { return this._block_rate; }
            set { this._block_rate = value; }
        }

        [ProtoMember(14, IsRequired=true, Name="crit", DataFormat=DataFormat.TwosComplement)]
        public uint crit
        {
            get { return this._crit; }
            set { this._crit = value; }
        }

        [ProtoMember(15, IsRequired=true, Name="crit_rate", DataFormat=DataFormat.TwosComplement)]
        public uint crit_rate
        {
            get { return this._crit_rate; }
            set { this._crit_rate = value; }
        }

        /// <summary>
        /// Field numbers of 16 and above need a two-byte tag on the wire, while 1 to 15 fit in one
        /// byte. Each PartProperty is written as a length-delimited nested message.
        /// </summary>
        [ProtoMember(0x10, Name="parts", DataFormat=DataFormat.Default)]
        public List<Gladiatus.PartProperty> parts
        {
            get { return this._parts; }
        }

        [ProtoMember(0x11, Name="skills", DataFormat=DataFormat.TwosComplement)]
        public List<uint> skills
        {
            get { return this._skills; }
        }

        [ProtoMember(0x12, Name="equipments", DataFormat=DataFormat.TwosComplement)]
        public List<ulong> equipments
        {
            get { return this._equipments; }
        }

        [ProtoMember(0x13, IsRequired=true, Name="battle_streak", DataFormat=DataFormat.TwosComplement)]
        public uint battle_streak
        {
            get { return this._battle_streak; }
            set { this._battle_streak = value; }
        }

        [ProtoMember(0x14, IsRequired=true, Name="max_winning_streak", DataFormat=DataFormat.TwosComplement)]
        public uint max_winning_streak
        {
            get { return this._max_winning_streak; }
            set { this._max_winning_streak = value; }
        }

        [ProtoMember(0x15, Name="making_property", DataFormat=DataFormat.TwosComplement)]
        public List<uint> making_property
        {
            get { return this._making_property; }
        }

        /// <summary>
        /// A single ulong written as a varint; nothing in this class records whether the stored
        /// value is a time or a target.
        /// </summary>
        [ProtoMember(0x16, IsRequired=true, Name="train_time_or_target", DataFormat=DataFormat.TwosComplement)]
        public ulong train_time_or_target
        {
            get { return this._train_time_or_target; }
            set { this._train_time_or_target = value; }
        }

        [ProtoMember(0x17, IsRequired=true, Name="parry", DataFormat=DataFormat.TwosComplement)]
        public uint parry
        {
            get { return this._parry; }
            set { this._parry = value; }
        }

        [ProtoMember(0x18, IsRequired=true, Name="parry_rate", DataFormat=DataFormat.TwosComplement)]
        public uint parry_rate
        {
            get { return this._parry_rate; }
            set { this._parry_rate = value; }
        }

        [ProtoMember(0x19, IsRequired=true, Name="quality", DataFormat=DataFormat.TwosComplement)]
        public Quality quality
        {
            get { return this._quality; }
            set { this._quality = value; }
        }

        [ProtoMember(0x1a, IsRequired=true, Name="liveability", DataFormat=DataFormat.TwosComplement)]
        public uint liveability
        {
            get { return this._liveability; }
            set { this._liveability = value; }
        }

        /// <summary>
        /// With IsRequired false and DefaultValue 0, protobuf-net leaves the field out when it is
        /// 0. A reader that finds it missing keeps 0, so absent and zero cannot be told apart.
        /// </summary>
        [DefaultValue((long) 0L), ProtoMember(0x1b, IsRequired=false, Name="battle_type", DataFormat=DataFormat.TwosComplement)]
        public uint battle_type
        {
            get { return this._battle_type; }
            set { this._battle_type = value; }
        }

        [ProtoMember(0x1c, IsRequired=false, Name="battle_team_pos", DataFormat=DataFormat.TwosComplement), DefaultValue((long) 0L)]
        public uint battle_team_pos
        {
            get { return this._battle_team_pos; }
            set { this._battle_team_pos = value; }
        }

        /// <summary>
        /// Holds whole Item messages, each with its own guid, extend list and extension store,
        /// nested inside this message.
        /// </summary>
        [ProtoMember(0x1d, Name="equipitems", DataFormat=DataFormat.Default)]
        public List<Item> equipitems
        {
            get { return this._equipitems; }
        }

        /// <summary>
        /// The number 30 is written in decimal but equals 0x1e. Field numbers stay contiguous from
        /// 1 to 0x20, and changing any of them breaks compatibility with data already encoded.
        /// </summary>
        [ProtoMember(30, Name="init_prop", DataFormat=DataFormat.TwosComplement)]
        public List<uint> init_prop
        {
            get { return this._init_prop; }
        }

        [ProtoMember(0x1f, IsRequired=true, Name="buy_index", DataFormat=DataFormat.TwosComplement)]
        public uint buy_index
        {
            get { return this._buy_index; }
            set { this._buy_index = value; }
        }

        [ProtoMember(0x20, IsRequired=true, Name="type_index", DataFormat=DataFormat.TwosComplement)]
        public uint type_index
        {
            get { return this._type_index; }
            set { this._type_index = value; }
        }

        /// <summary>
        /// EquipmentType uses the same numbers as PartType, from -1 to 5.
        /// </summary>
        [ProtoContract(Name="EquipmentType")]
        public enum EquipmentType
        {
            /// <summary>
            /// A negative enum value is written as a ten-byte varint because TwosComplement does
            /// not zigzag-encode it.
            /// </summary>
            [ProtoEnum(Name="EQUIPMENT_INVALID", Value=-1)]
            EQUIPMENT_INVALID = -1,
            [ProtoEnum(Name="EQUIPMENT_BODY", Value=0)]
            EQUIPMENT_BODY = 0,
            [ProtoEnum(Name="EQUIPMENT_HEAD", Value=1)]
            EQUIPMENT_HEAD = 1,
            [ProtoEnum(Name="EQUIPMENT_ARM", Value=2)]
            EQUIPMENT_ARM = 2,
            [ProtoEnum(Name="EQUIPMENT_LEG", Value=3)]
            EQUIPMENT_LEG = 3,
            [ProtoEnum(Name="EQUIPMENT_WEAPON", Value=4)]
            EQUIPMENT_WEAPON = 4,
            /// <summary>
            /// COUNT equals the number of members from 0 to 4, one more than the last real slot.
            /// </summary>
            [ProtoEnum(Name="EQUIPMENT_COUNT", Value=5)]
            EQUIPMENT_COUNT = 5
        }

        /// <summary>
        /// A nested message of three required fields. It keeps its own extension store, separate
        /// from the outer class's.
        /// </summary>
        [Serializable, ProtoContract(Name="PartProperty")]
        public class PartProperty : IExtensible
        {
            private uint _hp;
            private uint _armor_hp;
            private int _show;
            private IExtension extensionObject;

            IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            {
                return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
            }

            [ProtoMember(1, IsRequired=true, Name="hp", DataFormat=DataFormat.TwosComplement)]
            public uint hp
            {
                get { return this._hp; }
                set { this._hp = value; }
            }

            [ProtoMember(2, IsRequired=true, Name="armor_hp", DataFormat=DataFormat.TwosComplement)]
            public uint armor_hp
            {
                get { return this._armor_hp; }
                set { this._armor_hp = value; }
            }

            /// <summary>
            /// show is signed and written with TwosComplement, so a negative value costs ten bytes
            /// on the wire. hp and armor_hp are unsigned.
            /// </summary>
            [ProtoMember(3, IsRequired=true, Name="show", DataFormat=DataFormat.TwosComplement)]
            public int show
            {
                get { return this._show; }
                set { this._show = value; }
            }
        }

        /// <summary>
        /// PartType has the same values as EquipmentType without the prefix; no member of this
        /// class is typed with either enum.
        /// </summary>
        [ProtoContract(Name="PartType")]
        public enum PartType
        {
            [ProtoEnum(Name="INVALID", Value=-1)]
            INVALID = -1,
            [ProtoEnum(Name="BODY", Value=0)]
            BODY = 0,
            [ProtoEnum(Name="HEAD", Value=1)]
            HEAD = 1,
            [ProtoEnum(Name="ARM", Value=2)]
            ARM = 2,
            [ProtoEnum(Name="LEG", Value=3)]
            LEG = 3,
            [ProtoEnum(Name="WEAPON", Value=4)]
            WEAPON = 4,
            [ProtoEnum(Name="COUNT", Value=5)]
            COUNT = 5
        }

        /// <summary>
        /// REST = 0 is the default, so a fresh instance or one decoded with no state field reads as
        /// REST.
        /// </summary>
        [ProtoContract(Name="State")]
        public enum State
        {
            [ProtoEnum(Name="REST", Value=0)]
            REST = 0,
            [ProtoEnum(Name="BATTLE", Value=1)]
            BATTLE = 1,
            [ProtoEnum(Name="TRAIN", Value=2)]
            TRAIN = 2,
            [ProtoEnum(Name="TREAT", Value=3)]
            TREAT = 3,
            [ProtoEnum(Name="DEAD", Value=4)]
            DEAD = 4,
            [ProtoEnum(Name="CURED", Value=5)]
            CURED = 5,
            [ProtoEnum(Name="MAKING", Value=6)]
            MAKING = 6,
            [ProtoEnum(Name="NAP", Value=7)]
            NAP = 7
        }

        /// <summary>
        /// Inside Gladiatus this nested enum hides System.Type, so the unqualified name Type refers
        /// to it. Code in this class that needs reflection's Type must qualify it.
        /// </summary>
        [ProtoContract(Name="Type")]
        public enum Type
        {
            [ProtoEnum(Name="WARRIOR", Value=0)]
            WARRIOR = 0,
            [ProtoEnum(Name="TRAINER", Value=1)]
            TRAINER = 1,
            [ProtoEnum(Name="IRONWORKER", Value=2)]
            IRONWORKER = 2,
            [ProtoEnum(Name="MAINTENANCE", Value=3)]
            MAINTENANCE = 3,
            [ProtoEnum(Name="SLAVE", Value=4)]
            SLAVE = 4
        }

        /// <summary>
        /// Values of gender (and of the client's integer sex): a value above MALE names a boss model,
        /// boss_{sex - MALE}. Constants, so the integer sex compares with them directly.
        /// </summary>
        public static class Sex
        {
            /// <summary>
            /// A new instance has gender 0, so it compares equal to FEMALE until a value is
            /// assigned.
            /// </summary>
            public const int FEMALE = 0;
            public const int MALE = 1;
        }
    }
}
