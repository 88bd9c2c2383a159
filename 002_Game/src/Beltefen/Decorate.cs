/*
 * Protobuf-net contracts for changing decoration slots. The request lists DecorateItem entries,
 * each pairing a DecorateType slot with an item id. The reply returns a result, the prices paid in
 * both currencies, the decorations bought and the slots as now set.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Beltefen
{
    /// <summary>
    /// The decoration item id put into one decoration slot.
    /// </summary>
    [Serializable, ProtoContract(Name="DecorateItem")]
    public class DecorateItem : IExtensible
    {
        /// <summary>
        /// The enum goes on the wire as its integer value in a varint, so DecorateType values must
        /// match on both ends.
        /// </summary>
        private DecorateType _type;
        private int _item;
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        [ProtoMember(1, IsRequired=true, Name="type", DataFormat=DataFormat.TwosComplement)]
        public DecorateType type
        {
            get { return this._type; }
            set { this._type = value; }
        }

        [ProtoMember(2, IsRequired=true, Name="item", DataFormat=DataFormat.TwosComplement)]
        public int item
        {
            get { return this._item; }
            set { this._item = value; }
        }
    }

    /// <summary>
    /// The slots to change; decorations the player does not own yet are bought.
    /// </summary>
    [Serializable, ProtoContract(Name="DecorateRequest")]
    public class DecorateRequest : IExtensible
    {
        /// <summary>
        /// Read-only with only a getter: protobuf-net adds decoded entries to this existing list,
        /// and callers fill it the same way.
        /// </summary>
        private readonly List<DecorateItem> _items = new List<DecorateItem>();
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        /// <summary>
        /// A repeated field with no IsRequired. An empty list writes nothing and reads back as an
        /// empty list, never null.
        /// </summary>
        [ProtoMember(1, Name="items", DataFormat=DataFormat.Default)]
        public List<DecorateItem> items
        {
            get { return this._items; }
        }
    }

    /// <summary>
    /// On success coin and diamonds are the prices paid, gainitems the decorations bought and
    /// items the slots now set. Errors: 50 coin, 59 diamonds.
    /// </summary>
    [Serializable, ProtoContract(Name="DecorateReply")]
    public class DecorateReply : IExtensible
    {
        private int _result;
        private uint _coin;
        private uint _diamonds;
        /// <summary>
        /// Kept apart from items: gainitems holds only what was bought, while items can also name
        /// slots set with decorations already owned.
        /// </summary>
        private readonly List<Item> _gainitems = new List<Item>();
        private readonly List<DecorateItem> _items = new List<DecorateItem>();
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
        /// 0 equals the default, so it is not written, and a missing coin reads back as 0. The same
        /// holds for diamonds below.
        /// </summary>
        [ProtoMember(2, IsRequired=false, Name="coin", DataFormat=DataFormat.TwosComplement), DefaultValue((long) 0L)]
        public uint coin
        {
            get { return this._coin; }
            set { this._coin = value; }
        }

        [ProtoMember(3, IsRequired=false, Name="diamonds", DataFormat=DataFormat.TwosComplement), DefaultValue((long) 0L)]
        public uint diamonds
        {
            get { return this._diamonds; }
            set { this._diamonds = value; }
        }

        [ProtoMember(4, Name="gainitems", DataFormat=DataFormat.Default)]
        public List<Item> gainitems
        {
            get { return this._gainitems; }
        }

        /// <summary>
        /// Reuses DecorateItem, so the reply's slot list has the same shape as the request's.
        /// </summary>
        [ProtoMember(5, Name="items", DataFormat=DataFormat.Default)]
        public List<DecorateItem> items
        {
            get { return this._items; }
        }
    }
}
