/*
 * Protobuf-net contract for the reply to a charge, carrying a result code, a system order number,
 * an order id string and a notice string; all four fields are marked required, so protobuf-net
 * writes each one even when it holds its default value.
 */
using System;
using ProtoBuf;
using ProtoBuf.Meta;

namespace Beltefen
{ 
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ChargeReply")]
    public class ChargeReply : global::ProtoBuf.IExtensible
    {
        private int _result;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int result
		{
			get { return _result; }
			set { _result = value; }
		}
		private ulong _sysOrederId;
		/// <summary>
		/// FixedSize encodes this ulong as an eight-byte fixed64 rather than as a varint.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"sysOrederId", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		public ulong sysOrederId
		{
			get { return _sysOrederId; }
			set { _sysOrederId = value; }
		}
		private string _orderId;
		[global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"orderId", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string orderId
		{
			get { return _orderId; }
			set { _orderId = value; }
		}
		private string _notice;
		[global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"notice", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string notice
		{
			get { return _notice; }
			set { _notice = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		/// <summary>
		/// Protobuf-net keeps fields that are not part of this contract in this object, so they
		/// survive a round trip.
		/// </summary>
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
    
}
