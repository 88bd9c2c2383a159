/*
 * Protobuf-net contract for the reply to an order cancellation: a two's-complement varint result
 * code, the system order number as an eight-byte fixed64, and the order id string, each marked
 * required and so written even at its default value.
 */
using System;
using ProtoBuf;
using ProtoBuf.Meta;

namespace Beltefen
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"OrderCancelReply")]
    public class OrderCancelReply : global::ProtoBuf.IExtensible
    {
        private int _result;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int result
		{
			get { return _result; }
			set { _result = value; }
		}
		private ulong _sysOrderId;
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"sysOrderId", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		public ulong sysOrderId
		{
			get { return _sysOrderId; }
			set { _sysOrderId = value; }
		}
		private string _orderId;
		[global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"orderId", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string orderId
		{
			get { return _orderId; }
			set { _orderId = value; }
		}
		/// <summary>
		/// Extensible.GetExtensionObject creates this only when createIfMissing is true, and it
		/// holds incoming fields that are not part of the contract.
		/// </summary>
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
    
}
