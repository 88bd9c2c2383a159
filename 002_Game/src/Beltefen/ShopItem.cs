using ProtoBuf;
using System;
using System.ComponentModel;

namespace Beltefen
{
    /// <summary>
    /// Buys count of the shop goods id (an index into ShopReply.goods).
    /// </summary>
    [Serializable, ProtoContract(Name="ShopItemRequest")]
    public class ShopItemRequest : IExtensible
    {
        private int _id;
        private int _count;
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        [ProtoMember(1, IsRequired=true, Name="id", DataFormat=DataFormat.TwosComplement)]
        public int id
        {
            get { return this._id; }
            set { this._id = value; }
        }

        [ProtoMember(2, IsRequired=true, Name="count", DataFormat=DataFormat.TwosComplement)]
        public int count
        {
            get { return this._count; }
            set { this._count = value; }
        }
    }

    /// <summary>
    /// Answers a purchase or a charge. result is unsigned: 0 or ERR_BAG_NOT_ENOUGH carry the price
    /// paid (money, in coin when money_type is 0, otherwise diamonds) and the reward; 58 is a
    /// failed charge.
    /// </summary>
    [Serializable, ProtoContract(Name="ShopItemReply")]
    public class ShopItemReply : IExtensible
    {
        private uint _result;
        private uint _money;
        private uint _money_type;
        private Reward _reward;
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        [ProtoMember(1, IsRequired=true, Name="result", DataFormat=DataFormat.TwosComplement)]
        public uint result
        {
            get { return this._result; }
            set { this._result = value; }
        }

        [ProtoMember(2, IsRequired=false, Name="money", DataFormat=DataFormat.TwosComplement), DefaultValue((long) 0L)]
        public uint money
        {
            get { return this._money; }
            set { this._money = value; }
        }

        [ProtoMember(3, IsRequired=false, Name="money_type", DataFormat=DataFormat.TwosComplement), DefaultValue((long) 0L)]
        public uint money_type
        {
            get { return this._money_type; }
            set { this._money_type = value; }
        }

        [ProtoMember(4, IsRequired=false, Name="reward", DataFormat=DataFormat.Default), DefaultValue((object) null)]
        public Reward reward
        {
            get { return this._reward; }
            set { this._reward = value; }
        }

        /// <summary>
        /// The result codes the shop names; they share the numbers of the other replies (50 coin,
        /// 57 bag full, 59 diamonds).
        /// </summary>
        [ProtoContract(Name="ErrorCode")]
        public enum ErrorCode
        {
            [ProtoEnum(Name="ERR_COIN_NOT_ENOUGH", Value=50)]
            ERR_COIN_NOT_ENOUGH = 50,
            [ProtoEnum(Name="ERR_BAG_NOT_ENOUGH", Value=57)]
            ERR_BAG_NOT_ENOUGH = 57,
            [ProtoEnum(Name="ERR_ORDER_PRICE_NOT_ENOUGH", Value=59)]
            ERR_ORDER_PRICE_NOT_ENOUGH = 59
        }
    }
}
