/*
 * Protobuf-net contract for the reply to an order. Fields 1 to 3 carry the required result, item
 * id and count, and fields 4 to 7 are optional. The System.ComponentModel import supplies the
 * DefaultValue attributes, which tell protobuf-net to leave an optional value off the wire when it
 * equals that default.
 */
using System;
using ProtoBuf;
using System.ComponentModel;
using ProtoBuf.Meta;

namespace Beltefen
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"OrderReply")]
    public class OrderReply : global::ProtoBuf.IExtensible
    {
        private int _result;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int result
		{
			get { return _result; }
			set { _result = value; }
		}
		private int _id;
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int id
		{
			get { return _id; }
			set { _id = value; }
		}
		private int _count;
		[global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int count
		{
			get { return _count; }
			set { _count = value; }
		}
		private ulong _sysOrderId;
		/// <summary>
		/// Optional with a default of zero, so a zero system order number is not written, and an
		/// absent one reads back as zero.
		/// </summary>
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"sysOrderId", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		[global::System.ComponentModel.DefaultValue(default(ulong))]
		public ulong sysOrderId
		{
			get { return _sysOrderId; }
			set { _sysOrderId = value; }
		}
		/// <summary>
		/// Starts as string.Empty so that an unsent field matches its declared default of an empty
		/// string rather than null.
		/// </summary>
		private string _orderId = string.Empty;
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"orderId", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string orderId
		{
			get { return _orderId; }
			set { _orderId = value; }
		}
		private uint _money;
		/// <summary>
		/// A uint with TwosComplement is sent as a plain varint; zero is left out because it equals
		/// the default.
		/// </summary>
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"money", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint money
		{
			get { return _money; }
			set { _money = value; }
		}
		private uint _diamonds;
		[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"diamonds", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint diamonds
		{
			get { return _diamonds; }
			set { _diamonds = value; }
		}
		/// <summary>
		/// Store for unknown fields, created only when needed.
		/// </summary>
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
    
}
