using ProtoBuf;
using System;

namespace Beltefen
{
    /// <summary>
    /// Asks the server to credit a paid order: count of goods id, the order's ids as OrderReply
    /// gave them and the money paid. Answered by ChargeReply, or ShopItemReply with the reward.
    /// </summary>
    [Serializable, ProtoContract(Name="ChargeRequest")]
    public class ChargeRequest : IExtensible
    {
        private int _id;
        private int _count;
        private ulong _sysOrderId;
        private string _orderId;
        private uint _money;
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

        /// <summary>
        /// FixedSize, like the order id in the order and charge replies.
        /// </summary>
        [ProtoMember(3, IsRequired=true, Name="sysOrderId", DataFormat=DataFormat.FixedSize)]
        public ulong sysOrderId
        {
            get { return this._sysOrderId; }
            set { this._sysOrderId = value; }
        }

        [ProtoMember(4, IsRequired=true, Name="orderId", DataFormat=DataFormat.Default)]
        public string orderId
        {
            get { return this._orderId; }
            set { this._orderId = value; }
        }

        [ProtoMember(5, IsRequired=true, Name="money", DataFormat=DataFormat.TwosComplement)]
        public uint money
        {
            get { return this._money; }
            set { this._money = value; }
        }
    }
}
