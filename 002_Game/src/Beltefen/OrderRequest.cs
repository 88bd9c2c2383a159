/*
 * Protobuf-net contract for placing an order: an item id and a count as two's-complement varints,
 * plus an order id string, all of them required. OrderReply carries the same three values again as
 * its fields 2, 3 and 5.
 */
using System;
using ProtoBuf;
using ProtoBuf.Meta;

namespace Beltefen
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"OrderRequest")]
    public class OrderRequest : global::ProtoBuf.IExtensible
    {
        private int _id;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int id
		{
			get { return _id; }
			set { _id = value; }
		}
		private int _count;
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int count
		{
			get { return _count; }
			set { _count = value; }
		}
		private string _orderId;
		[global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"orderId", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string orderId
		{
			get { return _orderId; }
			set { _orderId = value; }
		}
		/// <summary>
		/// Keeps fields outside the contract so they round-trip.
		/// </summary>
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
  
}
