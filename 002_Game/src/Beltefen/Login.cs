/*
 * Defines the protobuf-net message contracts for the login exchange: a login request and reply, a
 * relogin request and reply, a kick notice, and a player creation request and reply. Each class
 * holds plain values whose public properties are bound to numbered protobuf fields, and the
 * serializer reads and writes them through the getters and setters. Field numbers, not property
 * names, identify values on the wire, so renumbering or reusing a number breaks compatibility with
 * any peer that uses the same schema. Every class also keeps an extension object, so unknown
 * fields survive a read and rewrite.
 */
using System;
using System.ComponentModel;
using ProtoBuf;
namespace Beltefen
{
	/// <summary>
	/// Sent to start a login. Fields 1 to 3 and 13 are marked required, so protobuf-net writes them
	/// even when they hold default values. Fields 4 to 12 are optional and begin at their declared
	/// defaults.
	/// </summary>
	[global::System.Serializable, ProtoContract(Name="LoginRequest")]
	public class LoginRequest : global::ProtoBuf.IExtensible
	{
		public LoginRequest() {}
		
		/// <summary>
		/// Unlike the optional fields below, the required fields have no initializer and stay null
		/// until assigned.
		/// </summary>
		private string _version;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"version", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string version
		{
			get { return _version; }
			set { _version = value; }
		}
		private string _account;
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"account", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string account
		{
			get { return _account; }
			set { _account = value; }
		}
		private string _password;
		[global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"password", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string password
		{
			get { return _password; }
			set { _password = value; }
		}
		/// <summary>
		/// Optional strings start empty and carry DefaultValue(""), so protobuf-net leaves them out
		/// of the output while they stay empty. A reader that finds no such field keeps the empty
		/// string.
		/// </summary>
		private string _modle = string.Empty;
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"modle", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[DefaultValue("")]
		public string modle
		{
			get { return _modle; }
			set { _modle = value; }
		}
		private string _type = string.Empty;
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"type", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[DefaultValue("")]
		public string type
		{
			get { return _type; }
			set { _type = value; }
		}
		private string _pixel = string.Empty;
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"pixel", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[DefaultValue("")]
		public string pixel
		{
			get { return _pixel; }
			set { _pixel = value; }
		}
		private string _graphics = string.Empty;
		[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"graphics", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[DefaultValue("")]
		public string graphics
		{
			get { return _graphics; }
			set { _graphics = value; }
		}
		private string _os = string.Empty;
		[global::ProtoBuf.ProtoMember(8, IsRequired = false, Name = @"os", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[DefaultValue("")]
		public string os
		{
			get { return _os; }
			set { _os = value; }
		}
		private string _chip = string.Empty;
		[global::ProtoBuf.ProtoMember(9, IsRequired = false, Name = @"chip", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[DefaultValue("")]
		public string chip
		{
			get { return _chip; }
			set { _chip = value; }
		}
		private string _device = string.Empty;
		[global::ProtoBuf.ProtoMember(10, IsRequired = false, Name = @"device", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[DefaultValue("")]
		public string device
		{
			get { return _device; }
			set { _device = value; }
		}
		/// <summary>
		/// TwosComplement writes the int as a varint: small non-negative values take one or two
		/// bytes, while any negative value takes ten. Left at 0, it matches its DefaultValue and is
		/// not written at all.
		/// </summary>
		private int _posx = default(int);
		[global::ProtoBuf.ProtoMember(11, IsRequired = false, Name = @"posx", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[DefaultValue(default(int))]
		public int posx
		{
			get { return _posx; }
			set { _posx = value; }
		}
		private int _posy = default(int);
		[global::ProtoBuf.ProtoMember(12, IsRequired = false, Name = @"posy", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[DefaultValue(default(int))]
		public int posy
		{
			get { return _posy; }
			set { _posy = value; }
		}
		private string _channel;
		[global::ProtoBuf.ProtoMember(13, IsRequired = true, Name = @"channel", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string channel
		{
			get { return _channel; }
			set { _channel = value; }
		}
		/// <summary>
		/// Holds data for field numbers this class does not declare. Extensible.GetExtensionObject
		/// creates it only when createIfMissing is true, so a message with no unknown fields keeps
		/// it null.
		/// </summary>
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	/// <summary>
	/// Answer to LoginRequest: a required result code plus an optional 64-bit public key.
	/// </summary>
	[global::System.Serializable, ProtoContract(Name="LoginReply")]
	public class LoginReply : global::ProtoBuf.IExtensible
	{
		public LoginReply() {}
		
		private int _result;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int result
		{
			get { return _result; }
			set { _result = value; }
		}
		/// <summary>
		/// FixedSize encodes the ulong as a fixed 8-byte value whatever its size. At 0 it equals
		/// the default and is left out, so a reader cannot tell an absent key from a key of 0.
		/// </summary>
		private ulong _publickey = default(ulong);
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"publickey", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		[DefaultValue(default(ulong))]
		public ulong publickey
		{
			get { return _publickey; }
			set { _publickey = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	/// <summary>
	/// Declares no fields, so its serialized body is empty; only the extension slot can hold data.
	/// </summary>
	[global::System.Serializable, ProtoContract(Name="KickNotify")]
	public class KickNotify : global::ProtoBuf.IExtensible
	{
		public KickNotify() {}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	/// <summary>
	/// Request to resume a session. All four fields are required, so each is written even at its
	/// default, including a public key of 0 or a serial of 0.
	/// </summary>
	[global::System.Serializable, ProtoContract(Name="ReloginRequest")]
	public class ReloginRequest : global::ProtoBuf.IExtensible
	{
		public ReloginRequest() {}
		
		private string _account;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"account", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string account
		{
			get { return _account; }
			set { _account = value; }
		}
		private string _device;
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"device", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string device
		{
			get { return _device; }
			set { _device = value; }
		}
		private ulong _publickey;
		[global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"publickey", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		public ulong publickey
		{
			get { return _publickey; }
			set { _publickey = value; }
		}
		/// <summary>
		/// Unsigned, but TwosComplement still sends it as a plain varint: values 0 to 127 fit in
		/// one byte, while 300 takes two.
		/// </summary>
		private uint _serial;
		[global::ProtoBuf.ProtoMember(4, IsRequired = true, Name = @"serial", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public uint serial
		{
			get { return _serial; }
			set { _serial = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	/// <summary>
	/// Answer to ReloginRequest; alongside the required result, it may return a public key and a
	/// rerequest flag.
	/// </summary>
	[global::System.Serializable, ProtoContract(Name="ReloginReply")]
	public class ReloginReply : global::ProtoBuf.IExtensible
	{
		public ReloginReply() {}
		
		private int _result;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int result
		{
			get { return _result; }
			set { _result = value; }
		}
		private ulong _publickey = default(ulong);
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"publickey", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		[DefaultValue(default(ulong))]
		public ulong publickey
		{
			get { return _publickey; }
			set { _publickey = value; }
		}
		/// <summary>
		/// A bool is written as a one-byte varint. False matches the default and is skipped, so
		/// only true reaches the wire.
		/// </summary>
		private bool _rerequest = default(bool);
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"rerequest", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[DefaultValue(default(bool))]
		public bool rerequest
		{
			get { return _rerequest; }
			set { _rerequest = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	/// <summary>
	/// Request to create a player character from a name and two integer choices, all required.
	/// </summary>
	[global::System.Serializable, ProtoContract(Name="PlayerCreateRequest")]
	public class PlayerCreateRequest : global::ProtoBuf.IExtensible
	{
		public PlayerCreateRequest() {}
		
		private string _name;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string name
		{
			get { return _name; }
			set { _name = value; }
		}
		private int _gender;
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"gender", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int gender
		{
			get { return _gender; }
			set { _gender = value; }
		}
		private int _head;
		[global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"head", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int head
		{
			get { return _head; }
			set { _head = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	/// <summary>
	/// Answer to PlayerCreateRequest, holding only a required result code.
	/// </summary>
	[global::System.Serializable, ProtoContract(Name="PlayerCreateReply")]
	public class PlayerCreateReply : global::ProtoBuf.IExtensible
	{
		public PlayerCreateReply() {}
		
		private int _result;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int result
		{
			get { return _result; }
			set { _result = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
