/*
 * Defines the protobuf-net message named Depletion: three optional unsigned counts (coin, diamonds
 * and slave) as fields 1 to 3, and a repeated list of Item as field 4. Its fields match Reward's
 * first three and its items list, but Reward numbers items as field 7, so the two are not
 * interchangeable on the wire.
 */
namespace Beltefen
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using ProtoBuf;
    
    
    [Serializable, ProtoContract(Name="Depletion")]
    public class Depletion : IExtensible
    {
        private uint _coin;
        private uint _diamonds;
        private uint _slave;
        /// <summary>
        /// Starts null. Extensible.GetExtensionObject creates it on demand, and protobuf-net keeps
        /// fields with unknown numbers here so they survive a read-then-write round trip.
        /// </summary>
        private IExtension extensionObject;
        /// <summary>
        /// Readonly and created up front, so items is never null and needs no setter. When
        /// decoding, protobuf-net appends entries to this same list, and an empty list writes
        /// nothing.
        /// </summary>
        private readonly List<Item> _items = new List<Item>();
        /// <summary>
        /// Varint field 1. Because IsRequired is false and the default is zero, a zero coin is left
        /// off the wire and reads back as zero.
        /// </summary>
        [ProtoMember(1, IsRequired=false, Name="coin", DataFormat=DataFormat.TwosComplement), DefaultValue(0L)]
        public uint coin
        {
            get
            {
                return this._coin;
            }
            set
            {
                this._coin = value;
            }
        }

        [ProtoMember(2, IsRequired=false, Name="diamonds", DataFormat=DataFormat.TwosComplement), DefaultValue(0L)]
        public uint diamonds
        {
            get
            {
                return this._diamonds;
            }
            set
            {
                this._diamonds = value;
            }
        }

        [ProtoMember(3, IsRequired=false, Name="slave", DataFormat=DataFormat.TwosComplement), DefaultValue(0L)]
        public uint slave
        {
            get
            {
                return this._slave;
            }
            set
            {
                this._slave = value;
            }
        }

        [ProtoMember(4, Name="items", DataFormat=DataFormat.Default)]
        public List<Item> items
        {
            get
            {
                return this._items;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
