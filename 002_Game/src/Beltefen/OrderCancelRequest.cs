/*
 * Protobuf-net contract for a cancellation request that names an order both by its system number,
 * sent as a fixed64, and by its order id string; here these are fields 1 and 2, not 2 and 3 as in
 * the reply.
 */
using System;
using ProtoBuf;
using ProtoBuf.Meta;

namespace Beltefen
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"OrderCancelRequest")]
    public class OrderCancelRequest : global::ProtoBuf.IExtensible
    {
        private ulong _sysOrderId;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"sysOrderId", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		public ulong sysOrderId
		{
			get { return _sysOrderId; }
			set { _sysOrderId = value; }
		}
		private string _orderId;
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"orderId", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string orderId
		{
			get { return _orderId; }
			set { _orderId = value; }
		}
		/// <summary>
		/// Holds fields that are outside this contract.
		/// </summary>
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
    
}
