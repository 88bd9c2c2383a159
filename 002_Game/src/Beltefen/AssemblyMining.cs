/*
 * Defines protobuf-net message contracts for mining, slave listing and purchase, bag and equipment
 * moves, a game-master command and arena requests. Each class is a plain holder whose public
 * properties map to numbered protobuf fields. The attributes alone fix the wire form: the
 * ProtoMember tag and DataFormat decide the bytes, IsRequired forces a field out even at its
 * default, and DefaultValue lets an optional field be dropped when it equals that value. Requests
 * and replies reuse field names such as point, guid, type and the bag or equipment positions, and
 * every reply except the game-master one starts with a signed result at tag 1. Every class also
 * keeps an extension object, so fields with tags it does not declare survive a read and a
 * re-write.
 */
namespace Beltefen {
    using ProtoBuf;
    
    
    /// <summary>
    /// Tags 1 to 3 are required and always written. Slave, time, coin and isdiamonds are optional
    /// and are left out whenever they hold 0 or false. The backing fields have no initializers, so
    /// a reader that gets no such tag sees the same 0 or false.
    /// </summary>
    [System.Serializable(), ProtoContract(Name="MiningReply")]
    public class MiningReply : IExtensible {
        
        private int _result;
        
        private uint _point;
        
        private MiningType _type;
        
        private uint _slave;
        
        private uint _time;
        
        private uint _coin;
        
        private bool _isdiamonds;
        
        /// <summary>
        /// Starts null and is created only when protobuf-net asks for it with createIfMissing true,
        /// for example when a decoded message holds a tag this class does not declare.
        /// </summary>
        private IExtension extensionObject;
        
        /// <summary>
        /// TwosComplement writes a signed int as a varint that is sign-extended to 64 bits. A
        /// result of 0 takes one byte, while -1 takes ten.
        /// </summary>
        [ProtoMember(1, IsRequired=true, Name="result", DataFormat=DataFormat.TwosComplement)]
        public int result {
            get {
                return this._result;
            }
            set {
                this._result = value;
            }
        }
        
        /// <summary>
        /// Because the field is required, a point of 0 is still written as the key byte 0x10 plus
        /// 0x00. A value such as 300 needs two varint bytes, 0xAC 0x02.
        /// </summary>
        [ProtoMember(2, IsRequired=true, Name="point", DataFormat=DataFormat.TwosComplement)]
        public uint point {
            get {
                return this._point;
            }
            set {
                this._point = value;
            }
        }
        
        /// <summary>
        /// The MiningType value goes out as its underlying integer. Renumbering that enum therefore
        /// changes what the peer decodes for tag 3.
        /// </summary>
        [ProtoMember(3, IsRequired=true, Name="type", DataFormat=DataFormat.TwosComplement)]
        public MiningType type {
            get {
                return this._type;
            }
            set {
                this._type = value;
            }
        }
        
        /// <summary>
        /// An optional field with DefaultValue 0 is not written when it holds 0, so the smallest
        /// MiningReply carries only tags 1 to 3.
        /// </summary>
        [global::System.ComponentModel.DefaultValueAttribute(0L)]
        [ProtoMember(4, IsRequired=false, Name="slave", DataFormat=DataFormat.TwosComplement)]
        public uint slave {
            get {
                return this._slave;
            }
            set {
                this._slave = value;
            }
        }
        
        [ProtoMember(5, IsRequired=false, Name="time", DataFormat=DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(0L)]
        public uint time {
            get {
                return this._time;
            }
            set {
                this._time = value;
            }
        }
        
        [ProtoMember(6, IsRequired=false, Name="coin", DataFormat=DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(0L)]
        public uint coin {
            get {
                return this._coin;
            }
            set {
                this._coin = value;
            }
        }
        
        /// <summary>
        /// DataFormat.Default for a bool writes a one-byte varint, 0x01 for true. Because of the
        /// DefaultValue, false is not written at all.
        /// </summary>
        [ProtoMember(7, IsRequired=false, Name="isdiamonds", DataFormat=DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute(false)]
        public bool isdiamonds {
            get {
                return this._isdiamonds;
            }
            set {
                this._isdiamonds = value;
            }
        }
        /// <summary>
        /// Gives protobuf-net the store for unknown fields. With createIfMissing false it returns
        /// the current field, which may be null. With true, the helper creates the store and
        /// assigns it back through the ref.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing) {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
    /// <summary>
    /// Carries only a required uint point at tag 1, with the same layout as MiningResultRequest.
    /// The bytes alone cannot tell the two apart, so the message kind has to be known before
    /// decoding.
    /// </summary>
    [System.Serializable(), ProtoContract(Name="MiningFinishRequest")]
    public class MiningFinishRequest : IExtensible {
        
        private uint _point;
        
        private IExtension extensionObject;
        
        /// <summary>
        /// A point of 0 still encodes as the two bytes 0x08 0x00, where 0x08 is tag 1 with the
        /// varint wire type.
        /// </summary>
        [ProtoMember(1, IsRequired=true, Name="point", DataFormat=DataFormat.TwosComplement)]
        public uint point {
            get {
                return this._point;
            }
            set {
                this._point = value;
            }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing) {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
    /// <summary>
    /// Shares its single tag-1 uint layout with MiningFinishRequest. Changing the tag or DataFormat
    /// here alone would make the two contracts differ on the wire.
    /// </summary>
    [System.Serializable(), ProtoContract(Name="MiningResultRequest")]
    public class MiningResultRequest : IExtensible {
        
        private uint _point;
        
        private IExtension extensionObject;
        
        [ProtoMember(1, IsRequired=true, Name="point", DataFormat=DataFormat.TwosComplement)]
        public uint point {
            get {
                return this._point;
            }
            set {
                this._point = value;
            }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing) {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
    /// <summary>
    /// Tags 1 to 3 line up with MiningReply, but tag 4 here is an embedded Reward message rather
    /// than a varint. Decoding one reply's bytes as the other would hit a wire-type clash on tag 4.
    /// </summary>
    [System.Serializable(), ProtoContract(Name="MiningFinishReply")]
    public class MiningFinishReply : IExtensible {
        
        private int _result;
        
        private uint _point;
        
        private MiningType _type;
        
        private Reward _reward;
        
        private uint _coin;
        
        private bool _isdiamonds;
        
        private IExtension extensionObject;
        
        [ProtoMember(1, IsRequired=true, Name="result", DataFormat=DataFormat.TwosComplement)]
        public int result {
            get {
                return this._result;
            }
            set {
                this._result = value;
            }
        }
        
        [ProtoMember(2, IsRequired=true, Name="point", DataFormat=DataFormat.TwosComplement)]
        public uint point {
            get {
                return this._point;
            }
            set {
                this._point = value;
            }
        }
        
        /// <summary>
        /// Unlike MiningReply, type is optional here. A value equal to MINING_2H is not written, so
        /// the reader receives no tag 3 in that case.
        /// </summary>
        [ProtoMember(3, IsRequired=false, Name="type", DataFormat=DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(MiningType.MINING_2H)]
        public MiningType type {
            get {
                return this._type;
            }
            set {
                this._type = value;
            }
        }
        
        /// <summary>
        /// Reward is written as a length-delimited embedded message and is skipped when null.
        /// _reward has no initializer, so an absent tag 4 leaves reward null after decoding, and
        /// code reading it has to allow for that.
        /// </summary>
        [ProtoMember(4, IsRequired=false, Name="reward", DataFormat=DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute(null)]
        public Reward reward {
            get {
                return this._reward;
            }
            set {
                this._reward = value;
            }
        }
        
        [ProtoMember(5, IsRequired=false, Name="coin", DataFormat=DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(0L)]
        public uint coin {
            get {
                return this._coin;
            }
            set {
                this._coin = value;
            }
        }
        
        [ProtoMember(6, IsRequired=false, Name="isdiamonds", DataFormat=DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute(false)]
        public bool isdiamonds {
            get {
                return this._isdiamonds;
            }
            set {
                this._isdiamonds = value;
            }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing) {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
    /// <summary>
    /// Declares no fields, so it serializes to zero bytes unless unknown fields were kept in its
    /// extension object.
    /// </summary>
    [System.Serializable(), ProtoContract(Name="SlaveRefresh")]
    public class SlaveRefresh : IExtensible {
        
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing) {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
    /// <summary>
    /// Carries a list of Gladiatus entries next to coin and refresh_interval, which are dropped
    /// when 0, and publickey and refresh_count, which are required.
    /// </summary>
    [System.Serializable(), ProtoContract(Name="SlaveList")]
    public class SlaveList : IExtensible {
        
        private int _result;
        
        /// <summary>
        /// The list is created once and exposed without a setter. Protobuf-net therefore appends
        /// decoded entries into it, callers fill it with Add, and it is never null, only empty.
        /// </summary>
        private readonly global::System.Collections.Generic.List<Gladiatus> _slaves = new global::System.Collections.Generic.List<Gladiatus>();
        
        private uint _coin;
        
        private uint _refresh_interval;
        
        private ulong _publickey;
        
        private int _refresh_count;
        
        private IExtension extensionObject;
        
        [ProtoMember(1, IsRequired=true, Name="result", DataFormat=DataFormat.TwosComplement)]
        public int result {
            get {
                return this._result;
            }
            set {
                this._result = value;
            }
        }
        
        [ProtoMember(2, IsRequired=false, Name="coin", DataFormat=DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(0L)]
        public uint coin {
            get {
                return this._coin;
            }
            set {
                this._coin = value;
            }
        }
        
        [ProtoMember(3, IsRequired=false, Name="refresh_interval", DataFormat=DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(0L)]
        public uint refresh_interval {
            get {
                return this._refresh_interval;
            }
            set {
                this._refresh_interval = value;
            }
        }
        
        /// <summary>
        /// A repeated field with no IsRequired. Each Gladiatus is written as its own tag-4 record
        /// in list order, and an empty list writes nothing.
        /// </summary>
        [ProtoMember(4, Name="slaves", DataFormat=DataFormat.Default)]
        public global::System.Collections.Generic.List<Gladiatus> slaves {
            get {
                return this._slaves;
            }
        }
        
        /// <summary>
        /// FixedSize writes the ulong as exactly eight little-endian bytes (fixed64) rather than a
        /// varint. A value with its top bit set would take ten varint bytes. The peer has to read
        /// tag 5 as fixed64 too.
        /// </summary>
        [ProtoMember(5, IsRequired=true, Name="publickey", DataFormat=DataFormat.FixedSize)]
        public ulong publickey {
            get {
                return this._publickey;
            }
            set {
                this._publickey = value;
            }
        }
        
        /// <summary>
        /// Signed and required, so a count of -1 still goes out, as a ten-byte varint.
        /// </summary>
        [ProtoMember(6, IsRequired=true, Name="refresh_count", DataFormat=DataFormat.TwosComplement)]
        public int refresh_count {
            get {
                return this._refresh_count;
            }
            set {
                this._refresh_count = value;
            }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing) {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
    /// <summary>
    /// Identifies one entry by guid. This guid is a varint, unlike the fixed64 guids in the equip
    /// and arena messages, so a guid at or above 2^63 takes ten bytes here.
    /// </summary>
    [System.Serializable(), ProtoContract(Name="SlaveBuyRequest")]
    public class SlaveBuyRequest : IExtensible {
        
        private ulong _guid;
        
        private IExtension extensionObject;
        
        [ProtoMember(1, IsRequired=true, Name="guid", DataFormat=DataFormat.TwosComplement)]
        public ulong guid {
            get {
                return this._guid;
            }
            set {
                this._guid = value;
            }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing) {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
    /// <summary>
    /// Echoes the guid beside result. Coin and exp are dropped when 0 and glad is dropped when
    /// null, so the smallest reply holds just tags 1 and 2.
    /// </summary>
    [System.Serializable(), ProtoContract(Name="SlaveBuyReply")]
    public class SlaveBuyReply : IExtensible {
        
        private int _result;
        
        private ulong _guid;
        
        private uint _coin;
        
        private Gladiatus _glad;
        
        private uint _exp;
        
        private IExtension extensionObject;
        
        [ProtoMember(1, IsRequired=true, Name="result", DataFormat=DataFormat.TwosComplement)]
        public int result {
            get {
                return this._result;
            }
            set {
                this._result = value;
            }
        }
        
        [ProtoMember(2, IsRequired=true, Name="guid", DataFormat=DataFormat.TwosComplement)]
        public ulong guid {
            get {
                return this._guid;
            }
            set {
                this._guid = value;
            }
        }
        
        [global::System.ComponentModel.DefaultValueAttribute(0L)]
        [ProtoMember(3, IsRequired=false, Name="coin", DataFormat=DataFormat.TwosComplement)]
        public uint coin {
            get {
                return this._coin;
            }
            set {
                this._coin = value;
            }
        }
        
        /// <summary>
        /// Written as an embedded Gladiatus message. _glad has no initializer, so it stays null
        /// after decoding when tag 4 is absent.
        /// </summary>
        [global::System.ComponentModel.DefaultValueAttribute(null)]
        [ProtoMember(4, IsRequired=false, Name="glad", DataFormat=DataFormat.Default)]
        public Gladiatus glad {
            get {
                return this._glad;
            }
            set {
                this._glad = value;
            }
        }
        
        [ProtoMember(5, IsRequired=false, Name="exp", DataFormat=DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(0L)]
        public uint exp {
            get {
                return this._exp;
            }
            set {
                this._exp = value;
            }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing) {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
    /// <summary>
    /// Both positions are required signed ints. Nothing here limits their range, and a negative
    /// position is still a legal ten-byte varint.
    /// </summary>
    [System.Serializable(), ProtoContract(Name="ItemMoveRequest")]
    public class ItemMoveRequest : IExtensible {
        
        private int _start_pos;
        
        private int _end_pos;
        
        private IExtension extensionObject;
        
        [ProtoMember(1, IsRequired=true, Name="start_pos", DataFormat=DataFormat.TwosComplement)]
        public int start_pos {
            get {
                return this._start_pos;
            }
            set {
                this._start_pos = value;
            }
        }
        
        [ProtoMember(2, IsRequired=true, Name="end_pos", DataFormat=DataFormat.TwosComplement)]
        public int end_pos {
            get {
                return this._end_pos;
            }
            set {
                this._end_pos = value;
            }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing) {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
    /// <summary>
    /// Repeats start_pos and end_pos after result, so their tags shift to 2 and 3 from 1 and 2 in
    /// ItemMoveRequest. The request and reply contracts are not interchangeable on the wire.
    /// </summary>
    [System.Serializable(), ProtoContract(Name="ItemMoveReply")]
    public class ItemMoveReply : IExtensible {
        
        private int _result;
        
        private int _start_pos;
        
        private int _end_pos;
        
        private IExtension extensionObject;
        
        [ProtoMember(1, IsRequired=true, Name="result", DataFormat=DataFormat.TwosComplement)]
        public int result {
            get {
                return this._result;
            }
            set {
                this._result = value;
            }
        }
        
        [ProtoMember(2, IsRequired=true, Name="start_pos", DataFormat=DataFormat.TwosComplement)]
        public int start_pos {
            get {
                return this._start_pos;
            }
            set {
                this._start_pos = value;
            }
        }
        
        [ProtoMember(3, IsRequired=true, Name="end_pos", DataFormat=DataFormat.TwosComplement)]
        public int end_pos {
            get {
                return this._end_pos;
            }
            set {
                this._end_pos = value;
            }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing) {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
    [System.Serializable(), ProtoContract(Name="EquipRequest")]
    public class EquipRequest : IExtensible {
        
        private int _bagpos;
        
        private ulong _guid;
        
        private IExtension extensionObject;
        
        /// <summary>
        /// A required signed varint, so slot 0 is still written.
        /// </summary>
        [ProtoMember(1, IsRequired=true, Name="bagpos", DataFormat=DataFormat.TwosComplement)]
        public int bagpos {
            get {
                return this._bagpos;
            }
            set {
                this._bagpos = value;
            }
        }
        
        /// <summary>
        /// Fixed64 here, and the replies EquipReply and UnequipReply use fixed64 for their guid as
        /// well. Switching one side to a varint would break decoding of tag 2.
        /// </summary>
        [ProtoMember(2, IsRequired=true, Name="guid", DataFormat=DataFormat.FixedSize)]
        public ulong guid {
            get {
                return this._guid;
            }
            set {
                this._guid = value;
            }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing) {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
    /// <summary>
    /// Uses the nested enum Gladiatus.EquipmentType for equip_pos and sends it as its integer value
    /// in a varint, beside a fixed64 guid.
    /// </summary>
    [System.Serializable(), ProtoContract(Name="UnequipRequest")]
    public class UnequipRequest : IExtensible {
        
        private Gladiatus.EquipmentType _equip_pos;
        
        private ulong _guid;
        
        private IExtension extensionObject;
        
        [ProtoMember(1, IsRequired=true, Name="equip_pos", DataFormat=DataFormat.TwosComplement)]
        public Gladiatus.EquipmentType equip_pos {
            get {
                return this._equip_pos;
            }
            set {
                this._equip_pos = value;
            }
        }
        
        [ProtoMember(2, IsRequired=true, Name="guid", DataFormat=DataFormat.FixedSize)]
        public ulong guid {
            get {
                return this._guid;
            }
            set {
                this._guid = value;
            }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing) {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
    /// <summary>
    /// One type/value pair, both required. EquipReply and UnequipReply hold lists of these.
    /// </summary>
    [System.Serializable(), ProtoContract(Name="PropertyChange")]
    public class PropertyChange : IExtensible {
        
        private GladiatusPropertyType _type;
        
        private uint _value;
        
        private IExtension extensionObject;
        
        [ProtoMember(1, IsRequired=true, Name="type", DataFormat=DataFormat.TwosComplement)]
        public GladiatusPropertyType type {
            get {
                return this._type;
            }
            set {
                this._type = value;
            }
        }
        
        /// <summary>
        /// Inside the setter below, value is the implicit setter argument, not this property of the
        /// same name. The assignment therefore stores the incoming number rather than reading the
        /// property back.
        /// </summary>
        [ProtoMember(2, IsRequired=true, Name="value", DataFormat=DataFormat.TwosComplement)]
        public uint value {
            get {
                return this._value;
            }
            set {
                this._value = value;
            }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing) {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
    /// <summary>
    /// Echoes bagpos and guid with the same formats as EquipRequest (varint int and fixed64). It
    /// adds a list of PropertyChange entries and an optional wear_lost that is dropped when 0.
    /// </summary>
    [System.Serializable(), ProtoContract(Name="EquipReply")]
    public class EquipReply : IExtensible {
        
        private int _result;
        
        /// <summary>
        /// Declared before bagpos and guid, yet it uses tag 4, after them. Protobuf-net identifies
        /// fields by the tag numbers, not by declaration order.
        /// </summary>
        private readonly global::System.Collections.Generic.List<PropertyChange> _changes = new global::System.Collections.Generic.List<PropertyChange>();
        
        private int _bagpos;
        
        private ulong _guid;
        
        private uint _wear_lost;
        
        private IExtension extensionObject;
        
        [ProtoMember(1, IsRequired=true, Name="result", DataFormat=DataFormat.TwosComplement)]
        public int result {
            get {
                return this._result;
            }
            set {
                this._result = value;
            }
        }
        
        [ProtoMember(2, IsRequired=true, Name="bagpos", DataFormat=DataFormat.TwosComplement)]
        public int bagpos {
            get {
                return this._bagpos;
            }
            set {
                this._bagpos = value;
            }
        }
        
        [ProtoMember(3, IsRequired=true, Name="guid", DataFormat=DataFormat.FixedSize)]
        public ulong guid {
            get {
                return this._guid;
            }
            set {
                this._guid = value;
            }
        }
        
        /// <summary>
        /// Each PropertyChange is written as a separate length-delimited tag-4 record. There is no
        /// setter, so replies are built with Add.
        /// </summary>
        [ProtoMember(4, Name="changes", DataFormat=DataFormat.Default)]
        public global::System.Collections.Generic.List<PropertyChange> changes {
            get {
                return this._changes;
            }
        }
        
        [global::System.ComponentModel.DefaultValueAttribute(0L)]
        [ProtoMember(5, IsRequired=false, Name="wear_lost", DataFormat=DataFormat.TwosComplement)]
        public uint wear_lost {
            get {
                return this._wear_lost;
            }
            set {
                this._wear_lost = value;
            }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing) {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
    /// <summary>
    /// Unlike EquipReply, bagpos here is optional and sits at tag 4, while changes moves to tag 5.
    /// The two replies differ in tag layout even though they share member names.
    /// </summary>
    [System.Serializable(), ProtoContract(Name="UnequipReply")]
    public class UnequipReply : IExtensible {
        
        private int _result;
        
        private Gladiatus.EquipmentType _equip_pos;
        
        private ulong _guid;
        
        private readonly global::System.Collections.Generic.List<PropertyChange> _changes = new global::System.Collections.Generic.List<PropertyChange>();
        
        private int _bagpos;
        
        private uint _wear_lost;
        
        private IExtension extensionObject;
        
        [ProtoMember(1, IsRequired=true, Name="result", DataFormat=DataFormat.TwosComplement)]
        public int result {
            get {
                return this._result;
            }
            set {
                this._result = value;
            }
        }
        
        [ProtoMember(2, IsRequired=true, Name="equip_pos", DataFormat=DataFormat.TwosComplement)]
        public Gladiatus.EquipmentType equip_pos {
            get {
                return this._equip_pos;
            }
            set {
                this._equip_pos = value;
            }
        }
        
        [ProtoMember(3, IsRequired=true, Name="guid", DataFormat=DataFormat.FixedSize)]
        public ulong guid {
            get {
                return this._guid;
            }
            set {
                this._guid = value;
            }
        }
        
        /// <summary>
        /// DefaultValue(0) is an int literal matching bagpos. Position 0 is therefore never
        /// written, and a reader sees 0 when tag 4 is missing.
        /// </summary>
        [global::System.ComponentModel.DefaultValueAttribute(0)]
        [ProtoMember(4, IsRequired=false, Name="bagpos", DataFormat=DataFormat.TwosComplement)]
        public int bagpos {
            get {
                return this._bagpos;
            }
            set {
                this._bagpos = value;
            }
        }
        
        [ProtoMember(5, Name="changes", DataFormat=DataFormat.Default)]
        public global::System.Collections.Generic.List<PropertyChange> changes {
            get {
                return this._changes;
            }
        }
        
        /// <summary>
        /// Dropped when 0. A reader that gets no tag 6 keeps wear_lost at 0.
        /// </summary>
        [global::System.ComponentModel.DefaultValueAttribute(0L)]
        [ProtoMember(6, IsRequired=false, Name="wear_lost", DataFormat=DataFormat.TwosComplement)]
        public uint wear_lost {
            get {
                return this._wear_lost;
            }
            set {
                this._wear_lost = value;
            }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing) {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
    /// <summary>
    /// A single required string, written length-prefixed as UTF-8. A 200-character ASCII name costs
    /// a two-byte length prefix plus 200 bytes.
    /// </summary>
    [System.Serializable(), ProtoContract(Name="GameMasterCommand")]
    public class GameMasterCommand : IExtensible {
        
        private string _name;
        
        private IExtension extensionObject;
        
        [ProtoMember(1, IsRequired=true, Name="name", DataFormat=DataFormat.Default)]
        public string name {
            get {
                return this._name;
            }
            set {
                this._name = value;
            }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing) {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
    /// <summary>
    /// Wraps one Item as a required embedded message at tag 1, with no result field, unlike the
    /// other replies here.
    /// </summary>
    [System.Serializable(), ProtoContract(Name="GameMasterCommandAddEquipItemReply")]
    public class GameMasterCommandAddEquipItemReply : IExtensible {
        
        private Item _equipment;
        
        private IExtension extensionObject;
        
        [ProtoMember(1, IsRequired=true, Name="equipment", DataFormat=DataFormat.Default)]
        public Item equipment {
            get {
                return this._equipment;
            }
            set {
                this._equipment = value;
            }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing) {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
    /// <summary>
    /// All three fields are required and always sent. The guid uses fixed64 as in the equip
    /// messages, and type and pos are varints.
    /// </summary>
    [System.Serializable(), ProtoContract(Name="ArenaBattleChangeMemberRequest")]
    public class ArenaBattleChangeMemberRequest : IExtensible {
        
        private ArenaType _type;
        
        private uint _pos;
        
        private ulong _guid;
        
        private IExtension extensionObject;
        
        [ProtoMember(1, IsRequired=true, Name="type", DataFormat=DataFormat.TwosComplement)]
        public ArenaType type {
            get {
                return this._type;
            }
            set {
                this._type = value;
            }
        }
        
        /// <summary>
        /// An unsigned varint, so pos 0 encodes as one byte after the key.
        /// </summary>
        [ProtoMember(2, IsRequired=true, Name="pos", DataFormat=DataFormat.TwosComplement)]
        public uint pos {
            get {
                return this._pos;
            }
            set {
                this._pos = value;
            }
        }
        
        [ProtoMember(3, IsRequired=true, Name="guid", DataFormat=DataFormat.FixedSize)]
        public ulong guid {
            get {
                return this._guid;
            }
            set {
                this._guid = value;
            }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing) {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
    /// <summary>
    /// Echoes type, pos and guid after result, with the same tags and formats shifted by one, and
    /// appends a list of uint wear values.
    /// </summary>
    [System.Serializable(), ProtoContract(Name="ArenaBattleChangeMemeberReply")]
    public class ArenaBattleChangeMemeberReply : IExtensible {
        
        private int _result;
        
        private ArenaType _type;
        
        private uint _pos;
        
        private ulong _guid;
        
        /// <summary>
        /// Not packed, because IsPacked is not set, so each element goes out as its own tag-5
        /// varint. Entries 3 and 7 become 0x28 0x03 0x28 0x07.
        /// </summary>
        private readonly global::System.Collections.Generic.List<uint> _wear_lost = new global::System.Collections.Generic.List<uint>();
        
        private IExtension extensionObject;
        
        [ProtoMember(1, IsRequired=true, Name="result", DataFormat=DataFormat.TwosComplement)]
        public int result {
            get {
                return this._result;
            }
            set {
                this._result = value;
            }
        }
        
        [ProtoMember(2, IsRequired=true, Name="type", DataFormat=DataFormat.TwosComplement)]
        public ArenaType type {
            get {
                return this._type;
            }
            set {
                this._type = value;
            }
        }
        
        [ProtoMember(3, IsRequired=true, Name="pos", DataFormat=DataFormat.TwosComplement)]
        public uint pos {
            get {
                return this._pos;
            }
            set {
                this._pos = value;
            }
        }
        
        [ProtoMember(4, IsRequired=true, Name="guid", DataFormat=DataFormat.FixedSize)]
        public ulong guid {
            get {
                return this._guid;
            }
            set {
                this._guid = value;
            }
        }
        
        [ProtoMember(5, Name="wear_lost", DataFormat=DataFormat.TwosComplement)]
        public global::System.Collections.Generic.List<uint> wear_lost {
            get {
                return this._wear_lost;
            }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing) {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
    /// <summary>
    /// Only type is required. Location and level are dropped when 0, and so is targetguid, a
    /// fixed64, so a bare request carries just tag 1.
    /// </summary>
    [System.Serializable(), ProtoContract(Name="ArenaRequest3")]
    public class ArenaRequest3 : IExtensible {
        
        private ArenaType _type;
        
        private uint _location;
        
        private uint _level;
        
        private ulong _targetguid;
        
        private IExtension extensionObject;
        
        [ProtoMember(1, IsRequired=true, Name="type", DataFormat=DataFormat.TwosComplement)]
        public ArenaType type {
            get {
                return this._type;
            }
            set {
                this._type = value;
            }
        }
        
        [ProtoMember(2, IsRequired=false, Name="location", DataFormat=DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(0L)]
        public uint location {
            get {
                return this._location;
            }
            set {
                this._location = value;
            }
        }
        
        [global::System.ComponentModel.DefaultValueAttribute(0L)]
        [ProtoMember(3, IsRequired=false, Name="level", DataFormat=DataFormat.TwosComplement)]
        public uint level {
            get {
                return this._level;
            }
            set {
                this._level = value;
            }
        }
        
        /// <summary>
        /// The cast makes the default a ulong 0, the same type as the member it guards.
        /// </summary>
        [ProtoMember(4, IsRequired=false, Name="targetguid", DataFormat=DataFormat.FixedSize)]
        [global::System.ComponentModel.DefaultValueAttribute(((ulong)(0)))]
        public ulong targetguid {
            get {
                return this._targetguid;
            }
            set {
                this._targetguid = value;
            }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing) {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
    /// <summary>
    /// Carries back result and the arena type, both required varints, so both tags are always
    /// present.
    /// </summary>
    [System.Serializable(), ProtoContract(Name="ArenaReply3")]
    public class ArenaReply3 : IExtensible {
        
        private int _result;
        
        private ArenaType _type;
        
        private IExtension extensionObject;
        
        [ProtoMember(1, IsRequired=true, Name="result", DataFormat=DataFormat.TwosComplement)]
        public int result {
            get {
                return this._result;
            }
            set {
                this._result = value;
            }
        }
        
        [ProtoMember(2, IsRequired=true, Name="type", DataFormat=DataFormat.TwosComplement)]
        public ArenaType type {
            get {
                return this._type;
            }
            set {
                this._type = value;
            }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing) {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
    
    /// <summary>
    /// Declares no fields. Like SlaveRefresh, it encodes to an empty payload apart from any unknown
    /// fields kept in its extension object.
    /// </summary>
    [System.Serializable(), ProtoContract(Name="ArenaStatisRequest")]
    public class ArenaStatisRequest : IExtensible {
        
        private IExtension extensionObject;
        
        IExtension IExtensible.GetExtensionObject(bool createIfMissing) {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
