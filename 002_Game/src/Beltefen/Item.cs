/*
 * Declares the protobuf-net Item message: a fixed-size guid, a signed bag position, a config
 * index, three optional counters and a list of EquipProp type and value pairs. Members are plain
 * properties, so protobuf-net serializes the class by its field numbers alone. ITEM_TYPE carries
 * integer codes and is not a field of the message.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Beltefen
{
    [Serializable, ProtoContract(Name="Item")]
    public class Item : IExtensible
    {
        /// <summary>
        /// readonly and created here, so extend is never null. Deserialization appends decoded
        /// EquipProp entries to this list.
        /// </summary>
        private readonly List<Item.EquipProp> _extend = new List<Item.EquipProp>();

        private ulong _guid;
        private int _bagpos;
        private uint _cfgindex;
        private uint _count;
        private uint _wear;
        private uint _max_wear;
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        /// <summary>
        /// guid is fixed64 on the wire, always 8 bytes.
        /// </summary>
        [ProtoMember(1, IsRequired=true, Name="guid", DataFormat=DataFormat.FixedSize)]
        public ulong guid
        {
            get { return this._guid; }
            set { this._guid = value; }
        }

        /// <summary>
        /// bagpos is a signed int written without zigzag, so a negative position becomes a ten-byte
        /// varint.
        /// </summary>
        [ProtoMember(2, IsRequired=true, Name="bagpos", DataFormat=DataFormat.TwosComplement)]
        public int bagpos
        {
            get { return this._bagpos; }
            set { this._bagpos = value; }
        }

        [ProtoMember(3, IsRequired=true, Name="cfgindex", DataFormat=DataFormat.TwosComplement)]
        public uint cfgindex
        {
            get { return this._cfgindex; }
            set { this._cfgindex = value; }
        }

        /// <summary>
        /// count, wear and max_wear are optional with default 0. Zero is never written, and a
        /// missing field reads back as 0.
        /// </summary>
        [ProtoMember(4, IsRequired=false, Name="count", DataFormat=DataFormat.TwosComplement), DefaultValue((long) 0L)]
        public uint count
        {
            get { return this._count; }
            set { this._count = value; }
        }

        [ProtoMember(5, IsRequired=false, Name="wear", DataFormat=DataFormat.TwosComplement), DefaultValue((long) 0L)]
        public uint wear
        {
            get { return this._wear; }
            set { this._wear = value; }
        }

        [ProtoMember(6, IsRequired=false, Name="max_wear", DataFormat=DataFormat.TwosComplement), DefaultValue((long) 0L)]
        public uint max_wear
        {
            get { return this._max_wear; }
            set { this._max_wear = value; }
        }

        [ProtoMember(7, Name="extend", DataFormat=DataFormat.Default)]
        public List<Item.EquipProp> extend
        {
            get { return this._extend; }
        }

        /// <summary>
        /// One type and value pair. Each element of extend is a separate nested message with two
        /// required fields.
        /// </summary>
        [Serializable, ProtoContract(Name="EquipProp")]
        public class EquipProp : IExtensible
        {
            private GladiatusPropertyType _type;
            private uint _value;
            private IExtension extensionObject;

            IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            {
                return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
            }

            [ProtoMember(1, IsRequired=true, Name="type", DataFormat=DataFormat.TwosComplement)]
            public GladiatusPropertyType type
            {
                get { return this._type; }
                set { this._type = value; }
            }

            [ProtoMember(2, IsRequired=true, Name="value", DataFormat=DataFormat.TwosComplement)]
            public uint value
            {
                get { return this._value; }
                set { this._value = value; }
            }
        }

        /// <summary>
        /// Item codes below MIN_MALL_ITEM are resources, not items (rewards and shop goods use them).
        /// </summary>
        public enum ITEM_TYPE
        {
            /// <summary>
            /// ITEM_TYPE has no ProtoContract and no member of Item is typed with it.
            /// </summary>
            ITEM_TYPE_COIN = 666,
            ITEM_TYPE_SLAVE = 777,
            ITEM_TYPE_DIAMOND = 888,
            MIN_MALL_ITEM = 1000
        }
    }
}
