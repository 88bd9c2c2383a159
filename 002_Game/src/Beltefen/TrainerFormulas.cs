/*
 * Declares the protobuf-net message contracts for request and reply pairs. The pairs act on one
 * entity keyed by a 64-bit guid, on a slot number pos, or on both: finishing a treatment or cure,
 * burying, selling or using an item, and dropping a skill, plus the reply for using a treat item.
 * Requests carry only their key fields. Each reply carries a required result code and repeats
 * those keys, so a reply can be matched to its request. Optional reply fields use DefaultValue, so
 * a value equal to its default is left off the wire and restored from the field initializer on
 * read. Item lists are getter-only and are filled in place by deserialization.
 */
using System;

namespace Beltefen
{
    /// <summary>
    /// Tags are result 1, guid 2, liveability 3 and items 4. Only result and guid are always
    /// written.
    /// </summary>
    [Serializable, ProtoBuf.ProtoContract(Name = @"UseTreatItemReply")]
    public class UseTreatItemReply : ProtoBuf.IExtensible
    {
        private int _result;
        private ulong _guid;
        /// <summary>
        /// 0 is the default and is not written, so a liveability of 0 cannot be told apart from a
        /// missing field.
        /// </summary>
        private uint _liveability = default(uint);
        private ProtoBuf.IExtension extensionObject;
        
        public UseTreatItemReply() {}
        
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
                { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        
        [ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"result", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public int result
        {
            get { return _result; }
            set { _result = value; }
        }
        
        /// <summary>
        /// FixedSize encodes guid as fixed64, always eight bytes. A varint would need ten bytes for
        /// any value at or above 2^63.
        /// </summary>
        [ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"guid", DataFormat = ProtoBuf.DataFormat.FixedSize)]
        public ulong guid
        {
            get { return _guid; }
            set { _guid = value; }
        }
        
        [global::System.ComponentModel.DefaultValue(default(uint))]
        [ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"liveability", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public uint liveability
        {
            get { return _liveability; }
            set { _liveability = value; }
        }
        /// <summary>
        /// Getter-only, so the deserializer adds each decoded Item to this instance's list. An
        /// empty list writes no tag 4 at all.
        /// </summary>
        private readonly global::System.Collections.Generic.List<global::Beltefen.Item> _items = new global::System.Collections.Generic.List<global::Beltefen.Item>();
        [ProtoBuf.ProtoMember(4, Name=@"items", DataFormat = ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<global::Beltefen.Item> items
        {
            get { return _items; }
        }
    }

    /// <summary>
    /// Carries nothing but the guid, which TreatFinishReply returns in its own guid field.
    /// </summary>
    [Serializable, ProtoBuf.ProtoContract(Name = @"TreatFinishRequest")]
    public class TreatFinishRequest : ProtoBuf.IExtensible
    {
        private ulong _guid;
        private ProtoBuf.IExtension extensionObject;
        
        public TreatFinishRequest() {}
        
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
                { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        
        [ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"guid", DataFormat = ProtoBuf.DataFormat.FixedSize)]
        public ulong guid
        {
            get { return _guid; }
            set { _guid = value; }
        }
    }

    [Serializable, ProtoBuf.ProtoContract(Name = @"TreatFinishReply")]
    public class TreatFinishReply : ProtoBuf.IExtensible
    {
        private int _result;
        private ulong _guid;
        /// <summary>
        /// The initializer and the DefaultValue attribute must name the same value. The serializer
        /// skips state when it equals REST, and the reader relies on this initializer to restore
        /// REST when field 3 is absent.
        /// </summary>
        private Gladiatus.State _state = Gladiatus.State.REST;
        /// <summary>
        /// Optional. 0 is omitted when writing and is what a reader sees when field 4 is missing.
        /// </summary>
        private uint _bury_time = default(uint);
        /// <summary>
        /// Same rule as bury_time: a coin of 0 is not sent, and absence reads back as 0.
        /// </summary>
        private uint _coin = default(uint);
        private ProtoBuf.IExtension extensionObject;
        
        public TreatFinishReply() {}
        
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
                { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        
        [ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"result", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public int result
        {
            get { return _result; }
            set { _result = value; }
        }
        
        [ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"guid", DataFormat = ProtoBuf.DataFormat.FixedSize)]
        public ulong guid
        {
            get { return _guid; }
            set { _guid = value; }
        }
        
        [global::System.ComponentModel.DefaultValue(Gladiatus.State.REST)]
        [ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"state", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public Gladiatus.State state
        {
            get { return _state; }
            set { _state = value; }
        }
        
        [global::System.ComponentModel.DefaultValue(default(uint))]
        [ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"bury_time", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public uint bury_time
        {
            get { return _bury_time; }
            set { _bury_time = value; }
        }
        
        [global::System.ComponentModel.DefaultValue(default(uint))]
        [ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"coin", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public uint coin
        {
            get { return _coin; }
            set { _coin = value; }
        }
    }

    /// <summary>
    /// Same shape as TreatFinishRequest, a single required fixed64 guid.
    /// </summary>
    [Serializable, ProtoBuf.ProtoContract(Name = @"CuredFinishRequest")]
    public class CuredFinishRequest : ProtoBuf.IExtensible
    {
        private ulong _guid;
        private ProtoBuf.IExtension extensionObject;
        
        public CuredFinishRequest() {}
        
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
                { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        
        [ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"guid", DataFormat = ProtoBuf.DataFormat.FixedSize)]
        public ulong guid
        {
            get { return _guid; }
            set { _guid = value; }
        }
    }

    /// <summary>
    /// Holds only the two required fields, so every reply writes both tags.
    /// </summary>
    [Serializable, ProtoBuf.ProtoContract(Name = @"CuredFinishReply")]
    public class CuredFinishReply : ProtoBuf.IExtensible
    {
        private int _result;
        private ulong _guid;
        private ProtoBuf.IExtension extensionObject;
        
        public CuredFinishReply() {}
        
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
                { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        
        [ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"result", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public int result
        {
            get { return _result; }
            set { _result = value; }
        }
        
        [ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"guid", DataFormat = ProtoBuf.DataFormat.FixedSize)]
        public ulong guid
        {
            get { return _guid; }
            set { _guid = value; }
        }
    }

    [Serializable, ProtoBuf.ProtoContract(Name = @"BuryRequest")]
    public class BuryRequest : ProtoBuf.IExtensible
    {
        private ulong _guid;
        /// <summary>
        /// A new BuryRequest holds 0 here, which matches none of the BuryType members (they start
        /// at 1) until a value is assigned.
        /// </summary>
        private BuryRequest.BuryType _type;
        private ProtoBuf.IExtension extensionObject;
        
        public BuryRequest() {}
        
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
                { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        
        [ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"guid", DataFormat = ProtoBuf.DataFormat.FixedSize)]
        public ulong guid
        {
            get { return _guid; }
            set { _guid = value; }
        }
        
        [ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"type", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public BuryRequest.BuryType type
        {
            get { return _type; }
            set { _type = value; }
        }
        /// <summary>
        /// Values are fixed by the ProtoEnum attributes. Renumbering a member changes what the
        /// other end decodes.
        /// </summary>
        [global::System.Serializable, ProtoBuf.ProtoContract(Name=@"BuryType")]
        public enum BuryType
        {
            
            [ProtoBuf.ProtoEnum(Name=@"BURIED", Value=1)]
            BURIED = 1,
            
            [ProtoBuf.ProtoEnum(Name=@"CREMATED", Value=2)]
            CREMATED = 2,
            
            [ProtoBuf.ProtoEnum(Name=@"DROPED", Value=3)]
            DROPED = 3,
            
            [ProtoBuf.ProtoEnum(Name=@"DROPED_BY_SYSTEM", Value=4)]
            DROPED_BY_SYSTEM = 4
        }
        
    }

    /// <summary>
    /// coin is optional with default 0, so a burial reply with no coin writes only result and guid.
    /// </summary>
    [Serializable, ProtoBuf.ProtoContract(Name = @"BuryReply")]
    public class BuryReply : ProtoBuf.IExtensible
    {
        private int _result;
        private ulong _guid;
        private uint _coin = default(uint);
        private ProtoBuf.IExtension extensionObject;
        
        public BuryReply() {}
        
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
                { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        
        [ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"result", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public int result
        {
            get { return _result; }
            set { _result = value; }
        }
        
        [ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"guid", DataFormat = ProtoBuf.DataFormat.FixedSize)]
        public ulong guid
        {
            get { return _guid; }
            set { _guid = value; }
        }
        
        [global::System.ComponentModel.DefaultValue(default(uint))]
        [ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"coin", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public uint coin
        {
            get { return _coin; }
            set { _coin = value; }
        }
    }

    /// <summary>
    /// Keyed by pos alone, with no guid. SellItemReply echoes the same pos.
    /// </summary>
    [Serializable, ProtoBuf.ProtoContract(Name = @"SellItemRequest")]
    public class SellItemRequest : ProtoBuf.IExtensible
    {
        private int _pos;
        private ProtoBuf.IExtension extensionObject;
        
        public SellItemRequest() {}
        
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
                { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        
        [ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"pos", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public int pos
        {
            get { return _pos; }
            set { _pos = value; }
        }
    }

    [Serializable, ProtoBuf.ProtoContract(Name = @"SellItemReply")]
    public class SellItemReply : ProtoBuf.IExtensible
    {
        private int _result;
        private int _pos;
        /// <summary>
        /// Optional like the other coin fields in this file. 0 is omitted and absence reads as 0.
        /// </summary>
        private uint _coin = default(uint);
        private ProtoBuf.IExtension extensionObject;
        
        public SellItemReply() {}
        
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
                { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        
        [ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"result", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public int result
        {
            get { return _result; }
            set { _result = value; }
        }
        
        [ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"pos", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public int pos
        {
            get { return _pos; }
            set { _pos = value; }
        }
        
        [global::System.ComponentModel.DefaultValue(default(uint))]
        [ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"coin", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public uint coin
        {
            get { return _coin; }
            set { _coin = value; }
        }
    }

    /// <summary>
    /// Same layout as SellItemRequest: one required signed varint pos.
    /// </summary>
    [Serializable, ProtoBuf.ProtoContract(Name = @"UseItemRequest")]
    public class UseItemRequest : ProtoBuf.IExtensible
    {
        private int _pos;
        private ProtoBuf.IExtension extensionObject;
        
        public UseItemRequest() {}
        
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
                { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        
        [ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"pos", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public int pos
        {
            get { return _pos; }
            set { _pos = value; }
        }
    }

    [Serializable, ProtoBuf.ProtoContract(Name = @"UseItemReply")]
    public class UseItemReply : ProtoBuf.IExtensible
    {
        private int _result;
        private int _pos;
        /// <summary>
        /// Getter-only list that the deserializer appends to. An empty depletion list writes no tag
        /// 3.
        /// </summary>
        private readonly global::System.Collections.Generic.List<global::Beltefen.Item> _depletion = new global::System.Collections.Generic.List<global::Beltefen.Item>();
        /// <summary>
        /// Null when field 4 was not sent, matching DefaultValue(null).
        /// </summary>
        private Reward _reward = null;
        private ProtoBuf.IExtension extensionObject;
        
        public UseItemReply() {}
        
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
                { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        
        [ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"result", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public int result
        {
            get { return _result; }
            set { _result = value; }
        }
        
        [ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"pos", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public int pos
        {
            get { return _pos; }
            set { _pos = value; }
        }
        
        [ProtoBuf.ProtoMember(3, Name=@"depletion", DataFormat = ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<global::Beltefen.Item> depletion
        {
            get { return _depletion; }
        }
        
        [global::System.ComponentModel.DefaultValue(null)]
        [ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"reward", DataFormat = ProtoBuf.DataFormat.Default)]
        public Reward reward
        {
            get { return _reward; }
            set { _reward = value; }
        }
    }

    /// <summary>
    /// Unlike the item requests, which use pos only, this one needs both the guid and the pos.
    /// </summary>
    [Serializable, ProtoBuf.ProtoContract(Name = @"DropSkillRequest")]
    public class DropSkillRequest : ProtoBuf.IExtensible
    {
        private ulong _guid;
        private int _pos;
        private ProtoBuf.IExtension extensionObject;
        
        public DropSkillRequest() {}
        
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
                { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        
        [ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"guid", DataFormat = ProtoBuf.DataFormat.FixedSize)]
        public ulong guid
        {
            get { return _guid; }
            set { _guid = value; }
        }
        
        [ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"pos", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public int pos
        {
            get { return _pos; }
            set { _pos = value; }
        }
    }

    /// <summary>
    /// All three fields are required and repeat the request's guid and pos next to result.
    /// </summary>
    [Serializable, ProtoBuf.ProtoContract(Name = @"DropSkillReply")]
    public class DropSkillReply : ProtoBuf.IExtensible
    {
        private int _result;
        private ulong _guid;
        private int _pos;
        private ProtoBuf.IExtension extensionObject;
        
        public DropSkillReply() {}
        
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
                { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        
        [ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"result", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public int result
        {
            get { return _result; }
            set { _result = value; }
        }
        
        [ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"guid", DataFormat = ProtoBuf.DataFormat.FixedSize)]
        public ulong guid
        {
            get { return _guid; }
            set { _guid = value; }
        }
        
        [ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"pos", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public int pos
        {
            get { return _pos; }
            set { _pos = value; }
        }
    }
}
