/*
 * Defines four message contracts for arena traffic as property bags with no logic of their own.
 * ArenaRequest carries a guid and a list of ulong ids. Arena carries a similar id list, full
 * Gladiatus messages in enemies and ext_enemies, an AiType with an opaque ai_data blob, and two
 * optional counters. ArenaOperations wraps a guid and an ordered list of nested Operation records,
 * and ArenaFencyOff repeats part of Arena under different tags. The ProtoMember tag numbers and
 * DataFormat choices decide the bytes on the wire, not the property names or their declaration
 * order.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using System.ComponentModel;

namespace Beltefen
{
    /// <summary>
    /// The guid here is a varint (TwosComplement), while ArenaOperations.guid is FixedSize. The
    /// same id therefore costs different sizes: 300 takes two bytes here (AC 02) and always eight
    /// there.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"ArenaRequest")]
    public class ArenaRequest : global::ProtoBuf.IExtensible
    {
        private ulong _guid;
        /// <summary>
        /// The list is readonly and created at construction, so it is never null. protobuf-net
        /// fills it by adding to this instance, so deserializing into an object that already has
        /// entries appends rather than replaces.
        /// </summary>
        private readonly global::System.Collections.Generic.List<ulong> _gladiatus_guids = new global::System.Collections.Generic.List<ulong>();

        public ArenaRequest() {}

        /// <summary>
        /// With IsRequired = true, protobuf-net writes the guid even when it is 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"guid", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public ulong guid
        {
            get { return _guid; }
            set { _guid = value; }
        }
        /// <summary>
        /// The list is not packed. Each id is written as its own tag-2 key followed by a varint, so
        /// three ids produce three key/value pairs. There is no setter, so callers fill the
        /// returned list.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"gladiatus_guids", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public List<ulong> gladiatus_guids
        {
            get { return _gladiatus_guids; }
        }
        /// <summary>
        /// Holds fields whose tags this contract does not declare, so unknown data survives a read
        /// followed by a rewrite. GetExtensionObject creates the holder only when createIfMissing
        /// is true.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Mixes two forms: gladiatus holds bare ulong ids, while enemies and ext_enemies embed
    /// complete Gladiatus messages as length-delimited sub-messages.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"Arena")]
    public class Arena : global::ProtoBuf.IExtensible
    {

        /// <summary>
        /// Only SIMPLE (0) is mapped. That is also the value of an unset _ai_type, so a new Arena
        /// already reports SIMPLE.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name = @"AiType")]
        public enum AiType
        {

            [global::ProtoBuf.ProtoEnum(Name = @"SIMPLE", Value = 0)]
            SIMPLE = 0,
        }

        private ulong _guid;
        private readonly global::System.Collections.Generic.List<ulong> _gladiatus = new global::System.Collections.Generic.List<ulong>();

        private readonly global::System.Collections.Generic.List<Gladiatus> _enemies = new global::System.Collections.Generic.List<Gladiatus>();

        private AiType _ai_type;
        private byte[] _ai_data;
        /// <summary>
        /// These initializers match the DefaultValue attributes below. An absent field and an
        /// explicit zero therefore both read back as 0.
        /// </summary>
        private uint _pvp_index = default(uint);
        private ulong _boss_hp = default(ulong);
        private readonly global::System.Collections.Generic.List<Gladiatus> _ext_enemies = new global::System.Collections.Generic.List<Gladiatus>();

        public Arena() {}

        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"guid", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public ulong guid
        {
            get { return _guid; }
            set { _guid = value; }
        }
        [global::ProtoBuf.ProtoMember(2, Name = @"gladiatus", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public List<ulong> gladiatus
        {
            get { return _gladiatus; }
        }
        [global::ProtoBuf.ProtoMember(3, Name = @"enemies", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<Gladiatus> enemies
        {
            get { return _enemies; }
        }
        [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name = @"ai_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public AiType ai_type
        {
            get { return _ai_type; }
            set { _ai_type = value; }
        }
        [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name = @"ai_data", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public byte[] ai_data
        {
            get { return _ai_data; }
            set { _ai_data = value; }
        }
        /// <summary>
        /// IsRequired = false together with DefaultValue(0) lets protobuf-net skip the field when
        /// it is 0. For example, pvp_index 0 adds no bytes, while pvp_index 5 adds two: a one-byte
        /// key (6 &lt;&lt; 3 = 48) and the value 5.
        /// </summary>
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"pvp_index", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint pvp_index
        {
            get { return _pvp_index; }
            set { _pvp_index = value; }
        }
        /// <summary>
        /// Follows the same skip-when-zero rule as pvp_index. A nonzero value is a varint, taking
        /// one byte up to 127 and up to ten bytes for the full ulong range.
        /// </summary>
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"boss_hp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(ulong))]
        public ulong boss_hp
        {
            get { return _boss_hp; }
            set { _boss_hp = value; }
        }
        /// <summary>
        /// This repeated Gladiatus field (tag 8) is separate from enemies (tag 3). The two lists
        /// are filled independently, and nothing here merges or deduplicates them.
        /// </summary>
        [global::ProtoBuf.ProtoMember(8, Name = @"ext_enemies", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<Gladiatus> ext_enemies
        {
            get { return _ext_enemies; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }

    }

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"ArenaOperations")]
    public class ArenaOperations : global::ProtoBuf.IExtensible
    {
        private readonly global::System.Collections.Generic.List<Operation> _operations = new global::System.Collections.Generic.List<Operation>();

        /// <summary>
        /// All four members are required, so every operation writes all four tags even when their
        /// values are zero.
        /// </summary>
        [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"Operation")]
        public class Operation : global::ProtoBuf.IExtensible
        {
            private int _op_index;
            private int _target_index;
            private Gladiatus.PartType _part;
            private uint _op_data;

            public Operation() {}

            /// <summary>
            /// op_index and target_index use TwosComplement rather than ZigZag. A negative value
            /// such as -1 is sign-extended to 64 bits and takes ten bytes, while 0 to 127 takes
            /// one.
            /// </summary>
            [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"op_index", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            public int op_index
            {
                get { return _op_index; }
                set { _op_index = value; }
            }
            [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"target_index", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            public int target_index
            {
                get { return _target_index; }
                set { _target_index = value; }
            }
            [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"part", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            public Gladiatus.PartType part
            {
                get { return _part; }
                set { _part = value; }
            }
            [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name = @"op_data", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            public uint op_data
            {
                get { return _op_data; }
                set { _op_data = value; }
            }
            private global::ProtoBuf.IExtension extensionObject;
            global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        }

        private ulong _guid;

        public ArenaOperations() {}

        /// <summary>
        /// FixedSize writes this guid as a fixed64, eight bytes whatever the value, unlike the
        /// varint guids of ArenaRequest and Arena.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"guid", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public ulong guid
        {
            get { return _guid; }
            set { _guid = value; }
        }
        /// <summary>
        /// Operations are written and read back in list order, each one as a length-delimited tag-2
        /// sub-message.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"operations", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<Operation> operations
        {
            get { return _operations; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Carries the same kinds of data as Arena's enemies, ai_type and ai_data, but under tags 1, 2
    /// and 3 instead of 3, 4 and 5. Bytes from one type therefore cannot be read as the other. The
    /// AiType enum is reused from Arena.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"ArenaFencyOff")]
    public class ArenaFencyOff : global::ProtoBuf.IExtensible
    {
        private readonly global::System.Collections.Generic.List<Gladiatus> _enemies = new global::System.Collections.Generic.List<Gladiatus>();

        private Arena.AiType _ai_type;
        private byte[] _ai_data;

        public ArenaFencyOff() {}

        [global::ProtoBuf.ProtoMember(1, Name = @"enemies", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<Gladiatus> enemies
        {
            get { return _enemies; }
        }
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"ai_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public Arena.AiType ai_type
        {
            get { return _ai_type; }
            set { _ai_type = value; }
        }
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"ai_data", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public byte[] ai_data
        {
            get { return _ai_data; }
            set { _ai_data = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
