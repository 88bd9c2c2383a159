/*
 * Declares the protobuf-net message contracts for shop traffic. An empty ShopRequest is answered
 * by a ShopReply that carries an optional promotion and a repeated list of goods. A
 * PromotionRequest is answered by a PromotionReply with a result code and updated promotion
 * figures. Each class implements IExtensible, so fields with unknown tags met while reading are
 * kept in its extension object and written back out on the next serialize. The classes hold no
 * logic. Wire layout comes from the ProtoMember tag numbers, not from declaration order, so both
 * ends must keep the same tags.
 */
using System;

namespace Beltefen
{
    /// <summary>
    /// ShopRequest declares no members, so it serializes to zero bytes unless unknown fields were
    /// captured from an earlier read.
    /// </summary>
    [Serializable, ProtoBuf.ProtoContract(Name = @"ShopRequest")]
    public class ShopRequest : ProtoBuf.IExtensible
    {
        /// <summary>
        /// Starts null and is filled only when the library asks for it with createIfMissing true,
        /// for example when the reader meets a tag this class does not declare.
        /// </summary>
        private ProtoBuf.IExtension extensionObject;
        
        public ShopRequest() { }
        
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            // The field is passed by ref so the helper can store a newly created extension in it
            // and return that same instance on later calls.
            return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

    [Serializable, ProtoBuf.ProtoContract(Name = @"ShopReply")]
    public class ShopReply : ProtoBuf.IExtensible
    {
        /// <summary>
        /// The null initializer matches DefaultValue(null). A reply without field 1 reads back with
        /// promotion still null, so callers must check it before use.
        /// </summary>
        private ShopReply.Promotion _promotion = null;
        private ProtoBuf.IExtension extensionObject;
        
        public ShopReply() { }
        
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
        
        [global::System.ComponentModel.DefaultValue(null)]
        [ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"promotion", DataFormat = ProtoBuf.DataFormat.Default)]
        public ShopReply.Promotion promotion
        {
            get { return _promotion; }
            set { _promotion = value; }
        }
        
        /// <summary>
        /// The list is created once and has no setter, so the deserializer appends decoded Goods to
        /// it. Merging into an existing reply adds to its entries rather than replacing them, and
        /// an empty list writes nothing for tag 2.
        /// </summary>
        private readonly global::System.Collections.Generic.List<ShopReply.Goods> _goods = new global::System.Collections.Generic.List<ShopReply.Goods>();
        [ProtoBuf.ProtoMember(2, Name=@"goods", DataFormat = ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<ShopReply.Goods> goods
        {
            get { return _goods; }
        }
        
        /// <summary>
        /// The values of Goods.money_type: TYPE_MONEY_NORMAL (0) is coin; any other type is paid
        /// in diamonds.
        /// </summary>
        [global::System.Serializable, ProtoBuf.ProtoContract(Name=@"Type")]
        public enum Type
        {
            [ProtoBuf.ProtoEnum(Name=@"TYPE_MONEY_NORMAL", Value=0)]
            TYPE_MONEY_NORMAL = 0
        }
        
        /// <summary>
        /// Every field here is marked IsRequired, so each of the eight tags is written even when it
        /// holds its type's default.
        /// </summary>
        [Serializable, ProtoBuf.ProtoContract(Name = @"Promotion")]
        public class Promotion : ProtoBuf.IExtensible
        {
            private int _item;
            private int _money;
            /// <summary>
            /// Inside Promotion the short name Type means the nested enum, which shadows
            /// ShopReply.Type. The full name keeps the two apart.
            /// </summary>
            private ShopReply.Promotion.Type _type;
            private uint _curr_count;
            private uint _max_count;
            private int _left_time;
            private bool _enabled;
            private string _info;
            private ProtoBuf.IExtension extensionObject;
            
            public Promotion() {}
            
            ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            {
                return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
            }
            
            [ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"item", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
            public int item
            {
                get { return _item; }
                set { _item = value; }
            }
            
            [ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"money", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
            public int money
            {
                get { return _money; }
                set { _money = value; }
            }
            
            /// <summary>
            /// Written as a varint of the enum's integer value. PROMOTION_UNSTARTED (-1) is
            /// sign-extended to 64 bits and therefore takes ten bytes, while the other members take
            /// one.
            /// </summary>
            [ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"type", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
            public ShopReply.Promotion.Type type
            {
                get { return _type; }
                set { _type = value; }
            }
            /// <summary>
            /// A freshly constructed Promotion holds 0 in type, which is PROMOTION_LIMIT_TIME
            /// rather than PROMOTION_UNSTARTED.
            /// </summary>
            [global::System.Serializable, ProtoBuf.ProtoContract(Name=@"Type")]
            public enum Type
            {
                
                [ProtoBuf.ProtoEnum(Name=@"PROMOTION_UNSTARTED", Value=-1)]
                PROMOTION_UNSTARTED = -1,
                
                [ProtoBuf.ProtoEnum(Name=@"PROMOTION_LIMIT_TIME", Value=0)]
                PROMOTION_LIMIT_TIME = 0,
                
                [ProtoBuf.ProtoEnum(Name=@"PROMOTION_LIMIT_COUNT", Value=1)]
                PROMOTION_LIMIT_COUNT = 1,
                
                [ProtoBuf.ProtoEnum(Name=@"PROMOTION_GROUP", Value=2)]
                PROMOTION_GROUP = 2
            }
            
            /// <summary>
            /// This count is uint, while PromotionReply.curr_count is int, so copying a reply value
            /// into it needs an explicit conversion.
            /// </summary>
            [ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"curr_count", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
            public uint curr_count
            {
                get { return _curr_count; }
                set { _curr_count = value; }
            }
            
            [ProtoBuf.ProtoMember(5, IsRequired = true, Name=@"max_count", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
            public uint max_count
            {
                get { return _max_count; }
                set { _max_count = value; }
            }
            
            /// <summary>
            /// Signed, so a negative value can be carried, at a cost of ten bytes on the wire.
            /// </summary>
            [ProtoBuf.ProtoMember(6, IsRequired = true, Name=@"left_time", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
            public int left_time
            {
                get { return _left_time; }
                set { _left_time = value; }
            }
            
            [ProtoBuf.ProtoMember(7, IsRequired = true, Name=@"enabled", DataFormat = ProtoBuf.DataFormat.Default)]
            public bool enabled
            {
                get { return _enabled; }
                set { _enabled = value; }
            }
            
            [ProtoBuf.ProtoMember(8, IsRequired = true, Name=@"info", DataFormat = ProtoBuf.DataFormat.Default)]
            public string info
            {
                get { return _info; }
                set { _info = value; }
            }
        }
        
        /// <summary>
        /// All six fields are required, so each entry in ShopReply.goods always writes tags 1 to 6.
        /// </summary>
        [Serializable, ProtoBuf.ProtoContract(Name = @"Goods")]
        public class Goods : ProtoBuf.IExtensible
        {
            private int _id;
            private int _item;
            private int _item_count;
            private int _money;
            private int _money_type;
            private string _info;
            private ProtoBuf.IExtension extensionObject;
            
            public Goods() {}
            
            ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            {
                return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
            }
            
            [ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"id", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
            public int id
            {
                get { return _id; }
                set { _id = value; }
            }
            
            [ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"item", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
            public int item
            {
                get { return _item; }
                set { _item = value; }
            }
            
            [ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"item_count", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
            public int item_count
            {
                get { return _item_count; }
                set { _item_count = value; }
            }
            
            [ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"money", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
            public int money
            {
                get { return _money; }
                set { _money = value; }
            }
            
            /// <summary>
            /// Typed int rather than ShopReply.Type, so any integer round-trips unchanged. To
            /// compare it with the enum, cast it, as in (ShopReply.Type)g.money_type ==
            /// ShopReply.Type.TYPE_MONEY_NORMAL.
            /// </summary>
            [ProtoBuf.ProtoMember(5, IsRequired = true, Name=@"money_type", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
            public int money_type
            {
                get { return _money_type; }
                set { _money_type = value; }
            }
            
            [ProtoBuf.ProtoMember(6, IsRequired = true, Name=@"info", DataFormat = ProtoBuf.DataFormat.Default)]
            public string info
            {
                get { return _info; }
                set { _info = value; }
            }
        }
        
    }

    [Serializable, ProtoBuf.ProtoContract(Name = @"PromotionRequest")]
    public class PromotionRequest : ProtoBuf.IExtensible
    {
        /// <summary>
        /// 0 is both the initial value and the DefaultValue. A request with count 0 writes no bytes
        /// for it and reads back identical to one that never set the field.
        /// </summary>
        private int _count = default(int);
        private ProtoBuf.IExtension extensionObject;
        
        public PromotionRequest() { }
        
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
        
        [global::System.ComponentModel.DefaultValue(default(int))]
        [ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"count", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public int count
        {
            get { return _count; }
            set { _count = value; }
        }
    }

    [Serializable, ProtoBuf.ProtoContract(Name = @"PromotionReply")]
    public class PromotionReply : ProtoBuf.IExtensible
    {
        /// <summary>
        /// result is the only required field, so a reply always carries at least tag 1. Every other
        /// field falls back to its initializer when absent.
        /// </summary>
        private int _result;
        /// <summary>
        /// Null means no reward was sent, matching DefaultValue(null), so readers must test it
        /// before use.
        /// </summary>
        private Reward _reward = null;
        private int _money = default(int);
        private int _money_type = default(int);
        /// <summary>
        /// Declared int here but uint in ShopReply.Promotion, so moving the value between the two
        /// needs a cast.
        /// </summary>
        private int _curr_count = default(int);
        /// <summary>
        /// false is never written. A reader that gets no field 6 sees false, the same as an
        /// explicit false.
        /// </summary>
        private bool _enabled = default(bool);
        private ProtoBuf.IExtension extensionObject;
        
        public PromotionReply() { }
        
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
        
        [ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"result", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public int result
        {
            get { return _result; }
            set { _result = value; }
        }
        
        [global::System.ComponentModel.DefaultValue(null)]
        [ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"reward", DataFormat = ProtoBuf.DataFormat.Default)]
        public Reward reward
        {
            get { return _reward; }
            set { _reward = value; }
        }
        
        [global::System.ComponentModel.DefaultValue(default(int))]
        [ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"money", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public int money
        {
            get { return _money; }
            set { _money = value; }
        }
        
        [global::System.ComponentModel.DefaultValue(default(int))]
        [ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"money_type", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public int money_type
        {
            get { return _money_type; }
            set { _money_type = value; }
        }
        
        [global::System.ComponentModel.DefaultValue(default(int))]
        [ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"curr_count", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public int curr_count
        {
            get { return _curr_count; }
            set { _curr_count = value; }
        }
        
        [global::System.ComponentModel.DefaultValue(default(bool))]
        [ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"enabled", DataFormat = ProtoBuf.DataFormat.Default)]
        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }
    }
}
