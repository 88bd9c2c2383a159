/*
 * Protobuf-net contracts for the friend and slave-trade messages. Friend is the per-player record
 * carried by FriendList, FriendResult and FriendDetailReply, and both FriendSearch and
 * FriendRefresh are answered with FriendResult. Join, delete, buy, free, detail and confirm each
 * pair a request holding a player guid with a reply; every reply except FriendDetailReply carries
 * a result and a guid. FriendFinishNap and FriendGladRemove are single-guid notifications. Guids
 * are written FixedSize, and most optional numeric fields default to 0, so zero values take no
 * bytes.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Beltefen
{
    /// <summary>
    /// A player as seen from the friend list or a search. The same object is the client's cache
    /// entry, so the client edits it in place. lock_time and rest_time arrive as seconds from now
    /// (0 means no timer); the client turns them into deadlines on its own clock. gs is a key into
    /// the friend gladiator table, and owner is 0 for a free player.
    /// </summary>
    [Serializable, ProtoContract(Name="Friend")]
    public class Friend : IExtensible
    {
        /// <summary>
        /// Written FixedSize as eight bytes. A varint needs nine bytes for any value of 2^56 or
        /// more and ten from 2^63, so large ids are shorter this way.
        /// </summary>
        private ulong _guid;
        private string _name;
        /// <summary>
        /// Also FixedSize. Because 0 equals the default, a free player's record carries no owner
        /// bytes at all.
        /// </summary>
        private ulong _owner;
        private string _ownername;
        private uint _gender;
        private uint _face;
        private int _level;
        private uint _money;
        private uint _gs;
        /// <summary>
        /// lock_time, rest_time and rest_total_time are varint seconds. For example, 3600 takes two
        /// bytes, since it is under 16384.
        /// </summary>
        private uint _lock_time;
        private uint _rest_time;
        private uint _rest_total_time;
        /// <summary>
        /// Initialised to FS_INFO to match its DefaultValue. Protobuf-net leaves an absent field at
        /// the constructor's value, so if the two differed, a state equal to DefaultValue would be
        /// skipped on write and read back as the initialiser instead.
        /// </summary>
        private FriendState _state = FriendState.FS_INFO;
        /// <summary>
        /// Distance in metres, shown only in search results.
        /// </summary>
        private uint _dist;
        /// <summary>
        /// This extension slot and GetExtensionObject below follow the same pattern in every class
        /// here. They keep unknown fields met while reading, and the slot is created only when
        /// createIfMissing asks for it.
        /// </summary>
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        /// <summary>
        /// Required, so the guid is always written, even when it is 0.
        /// </summary>
        [ProtoMember(1, IsRequired=true, Name="guid", DataFormat=DataFormat.FixedSize)]
        public ulong guid
        {
            get { return this._guid; }
            set { this._guid = value; }
        }

        /// <summary>
        /// A null name is not written and an absent one reads back as null, unlike the names in
        /// FriendBuyHisotry.
        /// </summary>
        [ProtoMember(2, IsRequired=false, Name="name", DataFormat=DataFormat.Default), DefaultValue((object) null)]
        public string name
        {
            get { return this._name; }
            set { this._name = value; }
        }

        [ProtoMember(3, IsRequired=false, Name="owner", DataFormat=DataFormat.FixedSize), DefaultValue((long) 0L)]
        public ulong owner
        {
            get { return this._owner; }
            set { this._owner = value; }
        }

        [ProtoMember(4, IsRequired=false, Name="ownername", DataFormat=DataFormat.Default), DefaultValue((object) null)]
        public string ownername
        {
            get { return this._ownername; }
            set { this._ownername = value; }
        }

        /// <summary>
        /// 0 is female, anything else male.
        /// </summary>
        [ProtoMember(5, IsRequired=false, Name="gender", DataFormat=DataFormat.TwosComplement), DefaultValue((long) 0L)]
        public uint gender
        {
            get { return this._gender; }
            set { this._gender = value; }
        }

        /// <summary>
        /// Like the other optional numbers here, 0 matches the default, is not written, and reads
        /// back as 0 when absent.
        /// </summary>
        [ProtoMember(6, IsRequired=false, Name="face", DataFormat=DataFormat.TwosComplement), DefaultValue((long) 0L)]
        public uint face
        {
            get { return this._face; }
            set { this._face = value; }
        }

        /// <summary>
        /// Signed, because the list sorts by the difference of two levels.
        /// </summary>
        [ProtoMember(7, IsRequired=false, Name="level", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int level
        {
            get { return this._level; }
            set { this._level = value; }
        }

        /// <summary>
        /// The player's worth: the price of buying them.
        /// </summary>
        [ProtoMember(8, IsRequired=false, Name="money", DataFormat=DataFormat.TwosComplement), DefaultValue((long) 0L)]
        public uint money
        {
            get { return this._money; }
            set { this._money = value; }
        }

        /// <summary>
        /// Written as a plain varint, so small table keys below 128 take one byte.
        /// </summary>
        [ProtoMember(9, IsRequired=false, Name="gs", DataFormat=DataFormat.TwosComplement), DefaultValue((long) 0L)]
        public uint gs
        {
            get { return this._gs; }
            set { this._gs = value; }
        }

        [ProtoMember(10, IsRequired=false, Name="lock_time", DataFormat=DataFormat.TwosComplement), DefaultValue((long) 0L)]
        public uint lock_time
        {
            get { return this._lock_time; }
            set { this._lock_time = value; }
        }

        [ProtoMember(11, IsRequired=false, Name="rest_time", DataFormat=DataFormat.TwosComplement), DefaultValue((long) 0L)]
        public uint rest_time
        {
            get { return this._rest_time; }
            set { this._rest_time = value; }
        }

        [ProtoMember(12, IsRequired=false, Name="rest_total_time", DataFormat=DataFormat.TwosComplement), DefaultValue((long) 0L)]
        public uint rest_total_time
        {
            get { return this._rest_total_time; }
            set { this._rest_total_time = value; }
        }

        /// <summary>
        /// Sent as the enum's integer in a varint. Since FS_INFO is the default it is omitted, so
        /// an entry in that state adds no bytes for this field.
        /// </summary>
        [ProtoMember(13, IsRequired=false, Name="state", DataFormat=DataFormat.TwosComplement), DefaultValue(FriendState.FS_INFO)]
        public FriendState state
        {
            get { return this._state; }
            set { this._state = value; }
        }

        /// <summary>
        /// 0 is not written, and an absent dist reads back as 0.
        /// </summary>
        [ProtoMember(14, IsRequired=false, Name="dist", DataFormat=DataFormat.TwosComplement), DefaultValue((long) 0L)]
        public uint dist
        {
            get { return this._dist; }
            set { this._dist = value; }
        }
    }

    /// <summary>
    /// The whole friend list, sent after log in. It replaces the client's list.
    /// </summary>
    [Serializable, ProtoContract(Name="FriendList")]
    public class FriendList : IExtensible
    {
        /// <summary>
        /// Read-only with only a getter: protobuf-net appends decoded entries, so a FriendList with
        /// no friends reads back with an empty list, never null.
        /// </summary>
        private readonly List<Friend> _friends = new List<Friend>();
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        /// <summary>
        /// A repeated message field: each Friend is written as its own length-prefixed entry under
        /// field 1.
        /// </summary>
        [ProtoMember(1, Name="friends", DataFormat=DataFormat.Default)]
        public List<Friend> friends
        {
            get { return this._friends; }
        }
    }

    /// <summary>
    /// Looks a player up by name; answered by FriendResult.
    /// </summary>
    [Serializable, ProtoContract(Name="FriendSearch")]
    public class FriendSearch : IExtensible
    {
        private string _name;
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        /// <summary>
        /// Required string; the name is the only key, so FriendSearch has no guid.
        /// </summary>
        [ProtoMember(1, IsRequired=true, Name="name", DataFormat=DataFormat.Default)]
        public string name
        {
            get { return this._name; }
            set { this._name = value; }
        }
    }

    /// <summary>
    /// Asks for a fresh set of suggested players; answered by FriendResult. It has no fields.
    /// </summary>
    [Serializable, ProtoContract(Name="FriendRefresh")]
    public class FriendRefresh : IExtensible
    {
        /// <summary>
        /// No fields, so its encoded body is empty; only the message's type tells the receiver what
        /// is asked.
        /// </summary>
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }

    /// <summary>
    /// The players found by a search or a refresh; empty when a searched name does not exist.
    /// </summary>
    [Serializable, ProtoContract(Name="FriendResult")]
    public class FriendResult : IExtensible
    {
        /// <summary>
        /// Same shape as FriendList but a separate type, so a handler registered for one never
        /// receives the other.
        /// </summary>
        private readonly List<Friend> _friends = new List<Friend>();
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        [ProtoMember(1, Name="friends", DataFormat=DataFormat.Default)]
        public List<Friend> friends
        {
            get { return this._friends; }
        }
    }

    /// <summary>
    /// Sends a friend request to the player guid. FriendJoinReply keeps the guid at the same field
    /// number and format.
    /// </summary>
    [Serializable, ProtoContract(Name="FriendJoinRequest")]
    public class FriendJoinRequest : IExtensible
    {
        private ulong _guid;
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        [ProtoMember(1, IsRequired=true, Name="guid", DataFormat=DataFormat.FixedSize)]
        public ulong guid
        {
            get { return this._guid; }
            set { this._guid = value; }
        }
    }

    /// <summary>
    /// result 0 is success; 160 failure, 161 own list full, 162 other list full, 163 the other
    /// player already asked.
    /// </summary>
    [Serializable, ProtoContract(Name="FriendJoinReply")]
    public class FriendJoinReply : IExtensible
    {
        /// <summary>
        /// A plain varint: result 0 takes one byte, while codes 160 to 167 take two, since each is
        /// at least 128.
        /// </summary>
        private int _result;
        private ulong _guid;
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        [ProtoMember(1, IsRequired=true, Name="result", DataFormat=DataFormat.TwosComplement)]
        public int result
        {
            get { return this._result; }
            set { this._result = value; }
        }

        /// <summary>
        /// Required in the reply as well, so the guid is present whatever the result.
        /// </summary>
        [ProtoMember(2, IsRequired=true, Name="guid", DataFormat=DataFormat.FixedSize)]
        public ulong guid
        {
            get { return this._guid; }
            set { this._guid = value; }
        }
    }

    /// <summary>
    /// Carries only a required FixedSize guid, the same shape as FriendJoinRequest.
    /// </summary>
    [Serializable, ProtoContract(Name="FriendDeleteRequest")]
    public class FriendDeleteRequest : IExtensible
    {
        private ulong _guid;
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        [ProtoMember(1, IsRequired=true, Name="guid", DataFormat=DataFormat.FixedSize)]
        public ulong guid
        {
            get { return this._guid; }
            set { this._guid = value; }
        }
    }

    /// <summary>
    /// Shaped like FriendJoinReply: a required result and a required guid.
    /// </summary>
    [Serializable, ProtoContract(Name="FriendDeleteReply")]
    public class FriendDeleteReply : IExtensible
    {
        private int _result;
        private ulong _guid;
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        [ProtoMember(1, IsRequired=true, Name="result", DataFormat=DataFormat.TwosComplement)]
        public int result
        {
            get { return this._result; }
            set { this._result = value; }
        }

        [ProtoMember(2, IsRequired=true, Name="guid", DataFormat=DataFormat.FixedSize)]
        public ulong guid
        {
            get { return this._guid; }
            set { this._guid = value; }
        }
    }

    /// <summary>
    /// Buys a friend as a slave, or, with the player's own guid, buys the player free.
    /// </summary>
    [Serializable, ProtoContract(Name="FriendBuyRequest")]
    public class FriendBuyRequest : IExtensible
    {
        /// <summary>
        /// Using the player's own guid turns this into a self-redemption, which FriendBuyHisotry
        /// records with buyer equal to who.
        /// </summary>
        private ulong _guid;
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        [ProtoMember(1, IsRequired=true, Name="guid", DataFormat=DataFormat.FixedSize)]
        public ulong guid
        {
            get { return this._guid; }
            set { this._guid = value; }
        }
    }

    /// <summary>
    /// On success coin is both the price paid and the friend's new worth, glad the gladiator the
    /// buyer gets (null for none) and lock_time the protection time in seconds from now. Errors:
    /// 50 coin, 56 no room for a gladiator, 164 protected, 165 not a friend, 166 slave limit,
    /// 167 not a slave.
    /// </summary>
    [Serializable, ProtoContract(Name="FriendBuyReply")]
    public class FriendBuyReply : IExtensible
    {
        private int _result;
        private ulong _guid;
        private uint _coin;
        /// <summary>
        /// Gladiatus is a separate contract, written as a nested message at field 4. A null value
        /// is omitted.
        /// </summary>
        private Gladiatus _glad;
        private uint _lock_time;
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        [ProtoMember(1, IsRequired=true, Name="result", DataFormat=DataFormat.TwosComplement)]
        public int result
        {
            get { return this._result; }
            set { this._result = value; }
        }

        [ProtoMember(2, IsRequired=true, Name="guid", DataFormat=DataFormat.FixedSize)]
        public ulong guid
        {
            get { return this._guid; }
            set { this._guid = value; }
        }

        /// <summary>
        /// Follows the 0-default rule, so an absent coin reads back as 0.
        /// </summary>
        [ProtoMember(3, IsRequired=false, Name="coin", DataFormat=DataFormat.TwosComplement), DefaultValue((long) 0L)]
        public uint coin
        {
            get { return this._coin; }
            set { this._coin = value; }
        }

        [ProtoMember(4, IsRequired=false, Name="glad", DataFormat=DataFormat.Default), DefaultValue((object) null)]
        public Gladiatus glad
        {
            get { return this._glad; }
            set { this._glad = value; }
        }

        /// <summary>
        /// Same unit as Friend.lock_time, seconds counted from when the reply was built.
        /// </summary>
        [ProtoMember(5, IsRequired=false, Name="lock_time", DataFormat=DataFormat.TwosComplement), DefaultValue((long) 0L)]
        public uint lock_time
        {
            get { return this._lock_time; }
            set { this._lock_time = value; }
        }
    }

    /// <summary>
    /// Releases a slave friend for nothing.
    /// </summary>
    [Serializable, ProtoContract(Name="FriendFreeRequest")]
    public class FriendFreeRequest : IExtensible
    {
        /// <summary>
        /// A release shows in the trade history with cost 0.
        /// </summary>
        private ulong _guid;
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        [ProtoMember(1, IsRequired=true, Name="guid", DataFormat=DataFormat.FixedSize)]
        public ulong guid
        {
            get { return this._guid; }
            set { this._guid = value; }
        }
    }

    /// <summary>
    /// glad_guid is the gladiator that the owner loses with the slave. 167: not the player's slave.
    /// </summary>
    [Serializable, ProtoContract(Name="FriendFreeReply")]
    public class FriendFreeReply : IExtensible
    {
        private int _result;
        private ulong _guid;
        private ulong _glad_guid;
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        [ProtoMember(1, IsRequired=true, Name="result", DataFormat=DataFormat.TwosComplement)]
        public int result
        {
            get { return this._result; }
            set { this._result = value; }
        }

        [ProtoMember(2, IsRequired=true, Name="guid", DataFormat=DataFormat.FixedSize)]
        public ulong guid
        {
            get { return this._guid; }
            set { this._guid = value; }
        }

        /// <summary>
        /// FixedSize like the player guids; 0 equals the default and is not written.
        /// </summary>
        [ProtoMember(3, IsRequired=false, Name="glad_guid", DataFormat=DataFormat.FixedSize), DefaultValue((long) 0L)]
        public ulong glad_guid
        {
            get { return this._glad_guid; }
            set { this._glad_guid = value; }
        }
    }

    /// <summary>
    /// The matching FriendDetailReply has no top-level guid. When its f is null, nothing in the
    /// reply names the player that was asked for.
    /// </summary>
    [Serializable, ProtoContract(Name="FriendDetailRequest")]
    public class FriendDetailRequest : IExtensible
    {
        private ulong _guid;
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        [ProtoMember(1, IsRequired=true, Name="guid", DataFormat=DataFormat.FixedSize)]
        public ulong guid
        {
            get { return this._guid; }
            set { this._guid = value; }
        }
    }

    /// <summary>
    /// A player's details: f is null when the player cannot be found, slave lists the names of
    /// the player's slaves and history the latest trades.
    /// </summary>
    [Serializable, ProtoContract(Name="FriendDetailReply")]
    public class FriendDetailReply : IExtensible
    {
        private Friend _f;
        /// <summary>
        /// Names only, not guids, so a slave listed here cannot be looked up by id from this reply
        /// alone.
        /// </summary>
        private readonly List<string> _slave = new List<string>();
        /// <summary>
        /// Each entry is a nested FriendDetailReply.FriendBuyHisotry message written under field 3.
        /// </summary>
        private readonly List<FriendDetailReply.FriendBuyHisotry> _history = new List<FriendDetailReply.FriendBuyHisotry>();
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        /// <summary>
        /// A null f is not written, so an unknown player reads back with f null and both lists
        /// empty.
        /// </summary>
        [ProtoMember(1, IsRequired=false, Name="f", DataFormat=DataFormat.Default), DefaultValue((object) null)]
        public Friend f
        {
            get { return this._f; }
            set { this._f = value; }
        }

        [ProtoMember(2, Name="slave", DataFormat=DataFormat.Default)]
        public List<string> slave
        {
            get { return this._slave; }
        }

        [ProtoMember(3, Name="history", DataFormat=DataFormat.Default)]
        public List<FriendDetailReply.FriendBuyHisotry> history
        {
            get { return this._history; }
        }

        /// <summary>
        /// One trade, by player names: buyer paid cost to buy who from from, duration minutes ago.
        /// An empty from means who had no owner, buyer equal to who a self-redemption and cost 0 a
        /// release. The names read back as empty strings, never null.
        /// </summary>
        [Serializable, ProtoContract(Name="FriendBuyHisotry")]
        public class FriendBuyHisotry : IExtensible
        {
            /// <summary>
            /// The "" initialisers pair with DefaultValue(""). An empty name is skipped on write,
            /// and because absent fields keep their initial value, it reads back as "".
            /// </summary>
            private string _who = "";
            private string _buyer = "";
            private string _from = "";
            private uint _cost;
            private uint _duration;
            private IExtension extensionObject;

            IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            {
                return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
            }

            [ProtoMember(1, IsRequired=false, Name="who", DataFormat=DataFormat.Default), DefaultValue("")]
            public string who
            {
                get { return this._who; }
                set { this._who = value; }
            }

            [ProtoMember(2, IsRequired=false, Name="buyer", DataFormat=DataFormat.Default), DefaultValue("")]
            public string buyer
            {
                get { return this._buyer; }
                set { this._buyer = value; }
            }

            [ProtoMember(3, IsRequired=false, Name="from", DataFormat=DataFormat.Default), DefaultValue("")]
            public string from
            {
                get { return this._from; }
                set { this._from = value; }
            }

            /// <summary>
            /// A cost of 0 is not written, so a release record leaves this field out entirely.
            /// </summary>
            [ProtoMember(4, IsRequired=false, Name="cost", DataFormat=DataFormat.TwosComplement), DefaultValue((long) 0L)]
            public uint cost
            {
                get { return this._cost; }
                set { this._cost = value; }
            }

            /// <summary>
            /// Minutes as a varint; 0 is not written and reads back as 0.
            /// </summary>
            [ProtoMember(5, IsRequired=false, Name="duration", DataFormat=DataFormat.TwosComplement), DefaultValue((long) 0L)]
            public uint duration
            {
                get { return this._duration; }
                set { this._duration = value; }
            }
        }
    }

    /// <summary>
    /// Accepts (confirm true) or declines a friend request.
    /// </summary>
    [Serializable, ProtoContract(Name="FriendConfirmRequest")]
    public class FriendConfirmRequest : IExtensible
    {
        private ulong _guid;
        /// <summary>
        /// Required bool, written as a varint 0 or 1. False is still sent, so a decline is never
        /// mistaken for a missing field.
        /// </summary>
        private bool _confirm;
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        [ProtoMember(1, IsRequired=true, Name="guid", DataFormat=DataFormat.FixedSize)]
        public ulong guid
        {
            get { return this._guid; }
            set { this._guid = value; }
        }

        [ProtoMember(2, IsRequired=true, Name="confirm", DataFormat=DataFormat.Default)]
        public bool confirm
        {
            get { return this._confirm; }
            set { this._confirm = value; }
        }
    }

    [Serializable, ProtoContract(Name="FriendConfirmReply")]
    public class FriendConfirmReply : IExtensible
    {
        /// <summary>
        /// Repeats both guid and confirm after the result, so a handler can tell which request, and
        /// which choice, the reply concerns.
        /// </summary>
        private int _result;
        private ulong _guid;
        private bool _confirm;
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        [ProtoMember(1, IsRequired=true, Name="result", DataFormat=DataFormat.TwosComplement)]
        public int result
        {
            get { return this._result; }
            set { this._result = value; }
        }

        [ProtoMember(2, IsRequired=true, Name="guid", DataFormat=DataFormat.FixedSize)]
        public ulong guid
        {
            get { return this._guid; }
            set { this._guid = value; }
        }

        [ProtoMember(3, IsRequired=true, Name="confirm", DataFormat=DataFormat.Default)]
        public bool confirm
        {
            get { return this._confirm; }
            set { this._confirm = value; }
        }
    }

    /// <summary>
    /// Notify: the friend's gladiator guid has finished its nap and is resting again.
    /// </summary>
    [Serializable, ProtoContract(Name="FriendFinishNap")]
    public class FriendFinishNap : IExtensible
    {
        /// <summary>
        /// Only the gladiator's guid arrives; nothing here names the friend, so the gladiator must
        /// be found by guid alone.
        /// </summary>
        private ulong _guid;
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        [ProtoMember(1, IsRequired=true, Name="guid", DataFormat=DataFormat.FixedSize)]
        public ulong guid
        {
            get { return this._guid; }
            set { this._guid = value; }
        }
    }

    /// <summary>
    /// Notify: the player has lost the friend's gladiator guid.
    /// </summary>
    [Serializable, ProtoContract(Name="FriendGladRemove")]
    public class FriendGladRemove : IExtensible
    {
        /// <summary>
        /// Same single-guid shape as FriendFinishNap. The two differ only in type, and the type is
        /// what selects the handler.
        /// </summary>
        private ulong _guid;
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        [ProtoMember(1, IsRequired=true, Name="guid", DataFormat=DataFormat.FixedSize)]
        public ulong guid
        {
            get { return this._guid; }
            set { this._guid = value; }
        }
    }
}
