/*
 * Describes one player's whole state as a single message with no behaviour. It holds scalar
 * counters and currencies, strings, and lists of Gladiatus, Item, Mining, Mail, Mission, Notice
 * and Activity messages. It also holds several repeated uint lists and a nested FriendGs record.
 * Every scalar except signin_change_pos and signin_old_reward is required and always written. The
 * ulongs guid, system_now and owner use fixed eight-byte encoding, and the rest use varints. Count
 * fields such as gladiatus_count or slave are stored independently of the lists beside them, and
 * nothing here keeps them in step.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using System.ComponentModel;

namespace Beltefen
{
    /// <summary>
    /// Tags run from 1 to 54 with no gaps, but field declaration order differs:
    /// _pvp_battle_success_count is declared after _stat_data yet uses tag 29. Only the tags matter
    /// to serialization, so renumbering one breaks existing payloads.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"Player")]
    public class Player : global::ProtoBuf.IExtensible
    {
        private ulong _guid;
        private string _name;
        private uint _head;
        private uint _gender;
        private ulong _prestidge;
        private string _title;
        private ulong _coin;
        private ulong _diamonds;
        private uint _bagcount;
        /// <summary>
        /// Held apart from _gladiatus; nothing in this class derives it from the list's Count.
        /// </summary>
        private uint _gladiatus_count;
        private uint _trainer;
        private uint _ironworker;
        private uint _maintenance;
        private uint _slave;
        private uint _slavemax;
        /// <summary>
        /// Every list field is readonly and allocated here, so list properties never return null.
        /// Deserialization adds to them, so reading a second payload into the same Player appends a
        /// second set of gladiatus, items and other entries.
        /// </summary>
        private readonly global::System.Collections.Generic.List<Gladiatus> _gladiatus = new global::System.Collections.Generic.List<Gladiatus>();

        private readonly global::System.Collections.Generic.List<Item> _items = new global::System.Collections.Generic.List<Item>();

        private readonly global::System.Collections.Generic.List<Mining> _minings = new global::System.Collections.Generic.List<Mining>();

        private uint _slave_refresh;
        private readonly global::System.Collections.Generic.List<Gladiatus> _slaves = new global::System.Collections.Generic.List<Gladiatus>();

        private uint _slave_refresh_total;
        private uint _level;
        private uint _exp;
        private uint _pve_location;
        private uint _pve_level;
        private readonly global::System.Collections.Generic.List<uint> _pve_ranks = new global::System.Collections.Generic.List<uint>();

        private uint _pvp_rank;
        private uint _pvp_battle_count;
        private readonly global::System.Collections.Generic.List<Mail> _mail = new global::System.Collections.Generic.List<Mail>();

        private readonly global::System.Collections.Generic.List<uint> _decorate = new global::System.Collections.Generic.List<uint>();

        private readonly global::System.Collections.Generic.List<Mission> _missions = new global::System.Collections.Generic.List<Mission>();

        private int _guide_stage;
        private readonly global::System.Collections.Generic.List<uint> _stat_data = new global::System.Collections.Generic.List<uint>();

        private uint _pvp_battle_success_count;
        private uint _pvp_index;
        private uint _pvp_battle_streak_success_count;
        private bool _can_signin;
        private readonly global::System.Collections.Generic.List<uint> _signin_rewards = new global::System.Collections.Generic.List<uint>();

        private readonly global::System.Collections.Generic.List<uint> _signin_options = new global::System.Collections.Generic.List<uint>();

        /// <summary>
        /// These start at zero to match their DefaultValue attributes, so a payload without tag 40
        /// or 41 leaves them at 0.
        /// </summary>
        private uint _signin_change_pos = default(uint);
        private uint _signin_old_reward = default(uint);
        private ulong _system_now;
        private ulong _owner;
        private string _owner_string;
        private uint _gs;
        private uint _money;
        private ulong _lock_time;
        private ulong _rest_time;
        private uint _rest_total_time;
        private readonly global::System.Collections.Generic.List<Notice> _notice = new global::System.Collections.Generic.List<Notice>();

        private readonly global::System.Collections.Generic.List<Activity> _activity = new global::System.Collections.Generic.List<Activity>();

        private readonly global::System.Collections.Generic.List<FriendGs> _friend_gs = new global::System.Collections.Generic.List<FriendGs>();

        /// <summary>
        /// A nested record with a required name and a signed gs. This gs is an int, while Player.gs
        /// is a uint. A negative value here is sign-extended and costs ten bytes as a
        /// TwosComplement varint.
        /// </summary>
        [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"FriendGs")]
        public class FriendGs : global::ProtoBuf.IExtensible
        {
            private string _name;
            private int _gs;

            public FriendGs() {}

            [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
            public string name
            {
                get { return _name; }
                set { _name = value; }
            }
            [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"gs", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            public int gs
            {
                get { return _gs; }
                set { _gs = value; }
            }
            private global::ProtoBuf.IExtension extensionObject;
            global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        }

        /// <summary>
        /// Declared after the nested class but serialized under tags 53 and 54; position in the
        /// source has no effect on the wire.
        /// </summary>
        private uint _slave_refresh_count;
        private int _pay_channel;

        public Player() {}
        
        /// <summary>
        /// FixedSize makes the guid always eight bytes, unlike the varint guid in ArenaRequest.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"guid", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public ulong guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Written as a length-delimited UTF-8 string.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"head", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint head
        {
            get { return _head; }
            set { _head = value; }
        }

        [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"gender", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint gender
        {
            get { return _gender; }
            set { _gender = value; }
        }

        [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name=@"prestidge", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public ulong prestidge
        {
            get { return _prestidge; }
            set { _prestidge = value; }
        }

        [global::ProtoBuf.ProtoMember(6, IsRequired = true, Name=@"title", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string title
        {
            get { return _title; }
            set { _title = value; }
        }

        /// <summary>
        /// coin and diamonds are ulong, while money at tag 46 is uint. A value above 4294967295
        /// fits coin but not money.
        /// </summary>
        [global::ProtoBuf.ProtoMember(7, IsRequired = true, Name=@"coin", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public ulong coin
        {
            get { return _coin; }
            set { _coin = value; }
        }

        [global::ProtoBuf.ProtoMember(8, IsRequired = true, Name=@"diamonds", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public ulong diamonds
        {
            get { return _diamonds; }
            set { _diamonds = value; }
        }

        [global::ProtoBuf.ProtoMember(9, IsRequired = true, Name=@"bagcount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint bagcount
        {
            get { return _bagcount; }
            set { _bagcount = value; }
        }

        /// <summary>
        /// A Player with three entries in gladiatus still carries whatever value is set here. If
        /// the caller never sets it, that value is 0, and it round-trips as 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(10, IsRequired = true, Name=@"gladiatus_count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint gladiatus_count
        {
            get { return _gladiatus_count; }
            set { _gladiatus_count = value; }
        }

        [global::ProtoBuf.ProtoMember(11, IsRequired = true, Name=@"trainer", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint trainer
        {
            get { return _trainer; }
            set { _trainer = value; }
        }

        [global::ProtoBuf.ProtoMember(12, IsRequired = true, Name=@"ironworker", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint ironworker
        {
            get { return _ironworker; }
            set { _ironworker = value; }
        }

        [global::ProtoBuf.ProtoMember(13, IsRequired = true, Name=@"maintenance", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint maintenance
        {
            get { return _maintenance; }
            set { _maintenance = value; }
        }

        /// <summary>
        /// No check here keeps slave at or below slavemax or equal to slaves.Count; any combination
        /// serializes unchanged.
        /// </summary>
        [global::ProtoBuf.ProtoMember(14, IsRequired = true, Name=@"slave", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint slave
        {
            get { return _slave; }
            set { _slave = value; }
        }

        [global::ProtoBuf.ProtoMember(15, IsRequired = true, Name=@"slavemax", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint slavemax
        {
            get { return _slavemax; }
            set { _slavemax = value; }
        }
        /// <summary>
        /// This is the first tag above 15. From here on, every key needs two varint bytes, since 16
        /// &lt;&lt; 3 = 128 exceeds the single-byte limit of 127.
        /// </summary>
        [global::ProtoBuf.ProtoMember(16, Name=@"gladiatus", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<Gladiatus> gladiatus
        {
            get { return _gladiatus; }
        }
        [global::ProtoBuf.ProtoMember(17, Name=@"items", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<Item> items
        {
            get { return _items; }
        }
        [global::ProtoBuf.ProtoMember(18, Name=@"minings", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<Mining> minings
        {
            get { return _minings; }
        }
        /// <summary>
        /// slave_refresh, slave_refresh_total (tag 21) and slave_refresh_count (tag 53) are three
        /// independent required counters; none is computed from another.
        /// </summary>
        [global::ProtoBuf.ProtoMember(19, IsRequired = true, Name=@"slave_refresh", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint slave_refresh
        {
            get { return _slave_refresh; }
            set { _slave_refresh = value; }
        }
        /// <summary>
        /// A second repeated Gladiatus field, separate from gladiatus at tag 16; the same message
        /// may appear in both lists.
        /// </summary>
        [global::ProtoBuf.ProtoMember(20, Name=@"slaves", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<Gladiatus> slaves
        {
            get { return _slaves; }
        }
        [global::ProtoBuf.ProtoMember(21, IsRequired = true, Name=@"slave_refresh_total", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint slave_refresh_total
        {
            get { return _slave_refresh_total; }
            set { _slave_refresh_total = value; }
        }

        [global::ProtoBuf.ProtoMember(22, IsRequired = true, Name = @"level", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint level
        {
            get { return _level; }
            set { _level = value; }
        }
        [global::ProtoBuf.ProtoMember(23, IsRequired = true, Name=@"exp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint exp
        {
            get { return _exp; }
            set { _exp = value; }
        }
        [global::ProtoBuf.ProtoMember(24, IsRequired = true, Name=@"pve_location", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint pve_location
        {
            get { return _pve_location; }
            set { _pve_location = value; }
        }
        [global::ProtoBuf.ProtoMember(25, IsRequired = true, Name=@"pve_level", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint pve_level
        {
            get { return _pve_level; }
            set { _pve_level = value; }
        }
        /// <summary>
        /// The list is not packed. Each rank is written as a two-byte key (26 &lt;&lt; 3 = 208)
        /// plus a varint, so five ranks of value 3 cost 15 bytes.
        /// </summary>
        [global::ProtoBuf.ProtoMember(26, Name=@"pve_ranks", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public List<uint> pve_ranks
        {
            get { return _pve_ranks; }
        }

        [global::ProtoBuf.ProtoMember(27, IsRequired = true, Name=@"pvp_rank", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint pvp_rank
        {
            get { return _pvp_rank; }
            set { _pvp_rank = value; }
        }
        [global::ProtoBuf.ProtoMember(28, IsRequired = true, Name=@"pvp_battle_count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint pvp_battle_count
        {
            get { return _pvp_battle_count; }
            set { _pvp_battle_count = value; }
        }
        [global::ProtoBuf.ProtoMember(29, IsRequired = true, Name=@"pvp_battle_success_count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint pvp_battle_success_count
        {
            get { return _pvp_battle_success_count; }
            set { _pvp_battle_success_count = value; }
        }
        /// <summary>
        /// Each Mail is embedded as its own length-delimited sub-message, and list order is
        /// preserved through a round trip.
        /// </summary>
        [global::ProtoBuf.ProtoMember(30, Name=@"mail", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<Mail> mail
        {
            get { return _mail; }
        }
        /// <summary>
        /// decorate is written one element per key, like pve_ranks.
        /// </summary>
        [global::ProtoBuf.ProtoMember(31, Name=@"decorate", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public List<uint> decorate
        {
            get { return _decorate; }
        }
        [global::ProtoBuf.ProtoMember(32, Name=@"missions", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<Mission> missions
        {
            get { return _missions; }
        }
        /// <summary>
        /// A signed int written as TwosComplement. A negative stage takes ten bytes, while 0 to 127
        /// takes one.
        /// </summary>
        [global::ProtoBuf.ProtoMember(33, IsRequired = true, Name=@"guide_stage", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int guide_stage
        {
            get { return _guide_stage; }
            set { _guide_stage = value; }
        }
        /// <summary>
        /// stat_data is unpacked like the other uint lists; no length or element range is enforced.
        /// </summary>
        [global::ProtoBuf.ProtoMember(34, Name=@"stat_data", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public List<uint> stat_data
        {
            get { return _stat_data; }
        }

        /// <summary>
        /// Required here, so it is written even when 0. Arena.pvp_index is optional and skipped
        /// when 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(35, IsRequired = true, Name = @"pvp_index", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint pvp_index
        {
            get { return _pvp_index; }
            set { _pvp_index = value; }
        }
        [global::ProtoBuf.ProtoMember(36, IsRequired = true, Name=@"pvp_battle_streak_success_count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint pvp_battle_streak_success_count
        {
            get { return _pvp_battle_streak_success_count; }
            set { _pvp_battle_streak_success_count = value; }
        }
        /// <summary>
        /// A bool written as a varint 0 or 1. Because it is required, false is still written.
        /// </summary>
        [global::ProtoBuf.ProtoMember(37, IsRequired = true, Name=@"can_signin", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool can_signin
        {
            get { return _can_signin; }
            set { _can_signin = value; }
        }
        /// <summary>
        /// signin_rewards and signin_options are separate lists, and nothing here requires them to
        /// have matching lengths.
        /// </summary>
        [global::ProtoBuf.ProtoMember(38, Name=@"signin_rewards", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public List<uint> signin_rewards
        {
            get { return _signin_rewards; }
        }
        [global::ProtoBuf.ProtoMember(39, Name=@"signin_options", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public List<uint> signin_options
        {
            get { return _signin_options; }
        }

        /// <summary>
        /// Skipped when 0 and read back as 0 when absent, so an unset position and an explicit zero
        /// cannot be told apart. signin_old_reward follows the same rule.
        /// </summary>
        [global::ProtoBuf.ProtoMember(40, IsRequired = false, Name=@"signin_change_pos", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint signin_change_pos
        {
            get { return _signin_change_pos; }
            set { _signin_change_pos = value; }
        }
        [global::ProtoBuf.ProtoMember(41, IsRequired = false, Name=@"signin_old_reward", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint signin_old_reward
        {
            get { return _signin_old_reward; }
            set { _signin_old_reward = value; }
        }
        /// <summary>
        /// FixedSize: always eight bytes, even for small values.
        /// </summary>
        [global::ProtoBuf.ProtoMember(42, IsRequired = true, Name=@"system_now", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public ulong system_now
        {
            get { return _system_now; }
            set { _system_now = value; }
        }
        /// <summary>
        /// owner and owner_string are independent fields, and nothing here derives one from the
        /// other.
        /// </summary>
        [global::ProtoBuf.ProtoMember(43, IsRequired = true, Name=@"owner", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public ulong owner
        {
            get { return _owner; }
            set { _owner = value; }
        }
        [global::ProtoBuf.ProtoMember(44, IsRequired = true, Name=@"owner_string", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string owner_string
        {
            get { return _owner_string; }
            set { _owner_string = value; }
        }
        [global::ProtoBuf.ProtoMember(45, IsRequired = true, Name=@"gs", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint gs
        {
            get { return _gs; }
            set { _gs = value; }
        }
        [global::ProtoBuf.ProtoMember(46, IsRequired = true, Name=@"money", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint money
        {
            get { return _money; }
            set { _money = value; }
        }
        /// <summary>
        /// lock_time and rest_time are ulong varints, while rest_total_time is a uint, so it cannot
        /// hold values above 4294967295.
        /// </summary>
        [global::ProtoBuf.ProtoMember(47, IsRequired = true, Name=@"lock_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public ulong lock_time
        {
            get { return _lock_time; }
            set { _lock_time = value; }
        }
        [global::ProtoBuf.ProtoMember(48, IsRequired = true, Name=@"rest_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public ulong rest_time
        {
            get { return _rest_time; }
            set { _rest_time = value; }
        }
        [global::ProtoBuf.ProtoMember(49, IsRequired = true, Name=@"rest_total_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint rest_total_time
        {
            get { return _rest_total_time; }
            set { _rest_total_time = value; }
        }
        /// <summary>
        /// notice, activity and friend_gs are each repeated sub-messages, appended in order during
        /// deserialization.
        /// </summary>
        [global::ProtoBuf.ProtoMember(50, Name=@"notice", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<Notice> notice
        {
            get { return _notice; }
        }
        [global::ProtoBuf.ProtoMember(51, Name=@"activity", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<Activity> activity
        {
            get { return _activity; }
        }
        [global::ProtoBuf.ProtoMember(52, Name=@"friend_gs", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<FriendGs> friend_gs
        {
            get { return _friend_gs; }
        }
        [global::ProtoBuf.ProtoMember(53, IsRequired = true, Name=@"slave_refresh_count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint slave_refresh_count
        {
            get { return _slave_refresh_count; }
            set { _slave_refresh_count = value; }
        }
        /// <summary>
        /// A signed int; a negative channel value costs ten bytes on the wire.
        /// </summary>
        [global::ProtoBuf.ProtoMember(54, IsRequired = true, Name=@"pay_channel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int pay_channel
        {
            get { return _pay_channel; }
            set { _pay_channel = value; }
        }
        /// <summary>
        /// Holds fields from tags this contract does not declare, so they are kept when a Player is
        /// read and written back. GetExtensionObject creates the holder only when asked to.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
