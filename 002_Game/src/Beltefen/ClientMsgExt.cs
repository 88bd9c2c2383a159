/*
 * Declares protobuf-net message contracts for arena results, job changes, training, crafting and
 * mining. Each is a plain class whose numbered ProtoMember properties map to protobuf fields, and
 * the serializer reads and writes the private backing fields through those properties. Most
 * replies pair an int result with the ulong guid they concern, and most requests carry that guid
 * plus a few parameters. There is no logic beyond storage. Each class keeps unrecognised fields in
 * its own extension object, so a message read and written again does not lose fields this side
 * doesn't declare.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using UnityEngine;
using ProtoBuf;

namespace Beltefen
{
	/// <summary>
	/// The ProtoMember tag numbers below are the wire contract: renaming a property is harmless,
	/// but changing a number or DataFormat changes what the peer decodes. Only result and type are
	/// required here; every other field may be absent.
	/// </summary>
	[Serializable, ProtoContract(Name = @"ArenaResult")]
	public class ArenaResult : IExtensible
	{
		/// <summary>
		/// Required field 1 is always written, even when 0. It is a TwosComplement varint, so a
		/// negative result such as -1 costs ten bytes on the wire rather than one.
		/// </summary>
		private int _result;
		/// <summary>
		/// A null reward means field 2 is not written. DefaultValue(null) matches the initializer,
		/// so an absent field reads back as null.
		/// </summary>
		private Reward _reward = null;
		/// <summary>
		/// The list is readonly and exposed only through a getter, so protobuf-net appends decoded
		/// elements into this instance. Deserializing into an object that already holds entries
		/// adds to them rather than replacing them. An empty list writes nothing.
		/// </summary>
		private readonly List<ulong> _guids = new List<ulong>();
		private readonly List<uint> _treat_times = new List<uint>();
		private readonly List<uint> _liveabilities = new List<uint>();
		/// <summary>
		/// With DefaultValue 0 and IsRequired false, a rank of 0 is never written, and a reader
		/// fills a missing field 6 from this initializer. The initializer and DefaultValue must
		/// agree, or a round trip would change the value.
		/// </summary>
		private int _rank = default(int);
		/// <summary>
		/// No initializer, because type is required and is always written and read explicitly.
		/// </summary>
		private ArenaType _type;
		private int _pve_location = default(int);
		private int _pve_level = default(int);
		private int _pvp_rank = default(int);
		private readonly List<int> _wearLost = new List<int>();
		private readonly List<int> _skillLearn = new List<int>();
		private uint _part_destroy = default(uint);
		/// <summary>
		/// Holds fields whose tags this class does not declare. It stays null until
		/// GetExtensionObject is asked to create it.
		/// </summary>
		private IExtension extensionObject;

		[ProtoMember(1, IsRequired = true, Name="result", DataFormat = DataFormat.TwosComplement)]
		public int result
		{
			get { return _result; }
			set { _result = value; }
		}

		[ProtoMember(2, IsRequired = false, Name="reward", DataFormat = DataFormat.Default)]
		[DefaultValue(null)]
		public Reward reward
		{
			get { return _reward; }
			set { _reward = value; }
		}

		/// <summary>
		/// FixedSize writes each ulong as fixed64, eight bytes whatever its magnitude. The list is
		/// not packed, so every element carries its own one-byte tag: three guids take 3 × (1 + 8)
		/// = 27 bytes.
		/// </summary>
		[ProtoMember(3, Name="guids", DataFormat = DataFormat.FixedSize)]
		public List<ulong> guids
		{
			get { return _guids; }
		}

		/// <summary>
		/// treat_times and liveabilities are separate repeated fields. Nothing in this class ties
		/// their lengths or order to guids.
		/// </summary>
		[ProtoMember(4, Name="treat_times", DataFormat = DataFormat.TwosComplement)]
		public List<uint> treat_times
		{
			get { return _treat_times; }
		}

		[ProtoMember(5, Name="liveabilities", DataFormat = DataFormat.TwosComplement)]
		public List<uint> liveabilities
		{
			get { return _liveabilities; }
		}

		[ProtoMember(6, IsRequired = false, Name="rank", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(default(int))]
		public int rank
		{
			get { return _rank; }
			set { _rank = value; }
		}

		[ProtoMember(7, IsRequired = true, Name="type", DataFormat = DataFormat.TwosComplement)]
		public ArenaType type
		{
			get { return _type; }
			set { _type = value; }
		}

		[ProtoMember(8, IsRequired = false, Name="pve_location", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(default(int))]
		public int pve_location
		{
			get { return _pve_location; }
			set { _pve_location = value; }
		}

		[ProtoMember(9, IsRequired = false, Name="pve_level", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(default(int))]
		public int pve_level
		{
			get { return _pve_level; }
			set { _pve_level = value; }
		}

		[ProtoMember(10, IsRequired = false, Name="pvp_rank", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(default(int))]
		public int pvp_rank
		{
			get { return _pvp_rank; }
			set { _pvp_rank = value; }
		}

		/// <summary>
		/// wearLost and skillLearn hold signed ints. A negative element costs ten bytes, as with
		/// result.
		/// </summary>
		[ProtoMember(11, Name="wearLost", DataFormat = DataFormat.TwosComplement)]
		public List<int> wearLost
		{
			get { return _wearLost; }
		}

		[ProtoMember(12, Name="skillLearn", DataFormat = DataFormat.TwosComplement)]
		public List<int> skillLearn
		{
			get { return _skillLearn; }
		}

		[ProtoMember(13, IsRequired = false, Name="part_destroy", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(default(uint))]
		public uint part_destroy
		{
			get { return _part_destroy; }
			set { _part_destroy = value; }
		}

		/// <summary>
		/// Delegates to protobuf-net, passing the field by ref. With createIfMissing false it
		/// returns whatever is stored, possibly null. With true it allocates an extension, stores
		/// it in extensionObject and returns it, so later calls share one instance.
		/// </summary>
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// The guid list is repeated field 1 and may hold zero or more ids. type is required and always
	/// written.
	/// </summary>
	[Serializable, ProtoContract(Name = @"JobRequest")]
	public class JobRequest : IExtensible
	{
		private readonly List<ulong> _guid = new List<ulong>();
		private Gladiatus.Type _type;
		private IExtension extensionObject;

		[ProtoMember(1, Name="guid", DataFormat = DataFormat.FixedSize)]
		public List<ulong> guid
		{
			get { return _guid; }
		}

		[ProtoMember(2, IsRequired = true, Name="type", DataFormat = DataFormat.TwosComplement)]
		public Gladiatus.Type type
		{
			get { return _type; }
			set { _type = value; }
		}

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[Serializable, ProtoContract(Name = @"JobReply")]
	public class JobReply : IExtensible
	{
		/// <summary>
		/// result and guid are two independent repeated fields. The class does not check that they
		/// have equal lengths or line up by index.
		/// </summary>
		private readonly List<int> _result = new List<int>();
		private readonly List<ulong> _guid = new List<ulong>();
		private Gladiatus.Type _type;
		private IExtension extensionObject;

		[ProtoMember(1, Name="result", DataFormat = DataFormat.TwosComplement)]
		public List<int> result
		{
			get { return _result; }
		}

		[ProtoMember(2, Name="guid", DataFormat = DataFormat.FixedSize)]
		public List<ulong> guid
		{
			get { return _guid; }
		}

		/// <summary>
		/// Here type is optional. A value equal to WARRIOR is not written, and when field 3 is
		/// absent the reader leaves _type at whatever it already holds, which for a new object is
		/// the enum's zero value.
		/// </summary>
		[ProtoMember(3, IsRequired = false, Name="type", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(Gladiatus.Type.WARRIOR)]
		public Gladiatus.Type type
		{
			get { return _type; }
			set { _type = value; }
		}

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	/// <summary>
	/// guid and type are required. trainer is optional and omitted when it is 0.
	/// </summary>
	[Serializable, ProtoContract(Name = @"TrainRequest")]
	public class TrainRequest : IExtensible
	{
		private ulong _guid;
		private TrainType _type;
		/// <summary>
		/// Zero serves as the "no trainer" value: DefaultValue(0) means a 0 is never put on the
		/// wire and reads back as 0.
		/// </summary>
		private ulong _trainer = default(ulong);
		private IExtension extensionObject;

		[ProtoMember(1, IsRequired = true, Name="guid", DataFormat = DataFormat.FixedSize)]
		public ulong guid
		{
			get { return _guid; }
			set { _guid = value; }
		}

		[ProtoMember(2, IsRequired = true, Name="type", DataFormat = DataFormat.TwosComplement)]
		public TrainType type
		{
			get { return _type; }
			set { _type = value; }
		}

		[ProtoMember(3, IsRequired = false, Name="trainer", DataFormat = DataFormat.FixedSize)]
		[DefaultValue(default(ulong))]
		public ulong trainer
		{
			get { return _trainer; }
			set { _trainer = value; }
		}

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
		
	/// <summary>
	/// The reply repeats guid and type from TrainRequest as required fields and adds optional cost,
	/// money, money_type and wear_lost.
	/// </summary>
	[Serializable, ProtoContract(Name = @"TrainReply")]
	public class TrainReply : IExtensible
	{
		private int _result;
		private ulong _guid;
		private TrainType _type;
		private ulong _trainer = default(ulong);
		/// <summary>
		/// These uint fields are varints despite the TwosComplement name; a cost of 300 encodes in
		/// two bytes, and a cost of 0 is skipped entirely.
		/// </summary>
		private uint _cost = default(uint);
		private uint _money = default(uint);
		private uint _money_type = default(uint);
		/// <summary>
		/// Unlike ArenaResult.wearLost, these elements are unsigned and sit under tag 8. The two
		/// lists are separate fields of separate messages.
		/// </summary>
		private readonly List<uint> _wear_lost = new List<uint>();
		private IExtension extensionObject;

		[ProtoMember(1, IsRequired = true, Name="result", DataFormat = DataFormat.TwosComplement)]
		public int result
		{
			get { return _result; }
			set { _result = value; }
		}

		[ProtoMember(2, IsRequired = true, Name="guid", DataFormat = DataFormat.FixedSize)]
		public ulong guid
		{
			get { return _guid; }
			set { _guid = value; }
		}

		[ProtoMember(3, IsRequired = true, Name="type", DataFormat = DataFormat.TwosComplement)]
		public TrainType type
		{
			get { return _type; }
			set { _type = value; }
		}

		[ProtoMember(4, IsRequired = false, Name="trainer", DataFormat = DataFormat.FixedSize)]
		[DefaultValue(default(ulong))]
		public ulong trainer
		{
			get { return _trainer; }
			set { _trainer = value; }
		}

		[ProtoMember(5, IsRequired = false, Name="cost", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(default(uint))]
		public uint cost
		{
			get { return _cost; }
			set { _cost = value; }
		}

		[ProtoMember(6, IsRequired = false, Name="money", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(default(uint))]
		public uint money
		{
			get { return _money; }
			set { _money = value; }
		}

		[ProtoMember(7, IsRequired = false, Name="money_type", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(default(uint))]
		public uint money_type
		{
			get { return _money_type; }
			set { _money_type = value; }
		}
		
		[ProtoMember(8, Name="wear_lost", DataFormat = DataFormat.TwosComplement)]
		public List<uint> wear_lost
		{
			get { return _wear_lost; }
		}

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	/// <summary>
	/// TrainFinishRequest, TrainEndRequest, TrainCancelRequest and the Making*Request classes that
	/// carry only a guid all share one wire layout: a single required fixed64 field 1. Their bytes
	/// alone cannot tell them apart.
	/// </summary>
	[Serializable, ProtoContract(Name = @"TrainFinishRequest")]
	public class TrainFinishRequest : IExtensible
	{
		private ulong _guid;
		private IExtension extensionObject;

		[ProtoMember(1, IsRequired = true, Name="guid", DataFormat = DataFormat.FixedSize)]
		public ulong guid
		{
			get { return _guid; }
			set { _guid = value; }
		}

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	/// <summary>
	/// Shares its layout with TrainFinishRequest; only the contract name differs.
	/// </summary>
	[Serializable, ProtoContract(Name = @"TrainEndRequest")]
	public class TrainEndRequest : IExtensible
	{
		private ulong _guid;
		private IExtension extensionObject;

		[ProtoMember(1, IsRequired = true, Name="guid", DataFormat = DataFormat.FixedSize)]
		public ulong guid
		{
			get { return _guid; }
			set { _guid = value; }
		}

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	/// <summary>
	/// Every field after result and guid is optional, so a reply may carry any mix of trainer,
	/// property change, money and skill data.
	/// </summary>
	[Serializable, ProtoContract(Name = @"TrainFinishReply")]
	public class TrainFinishReply : IExtensible
	{
		private int _result;
		private ulong _guid;
		private ulong _trainer = default(ulong);
		/// <summary>
		/// Initialized to INVALID to match DefaultValue. A reply without field 4 therefore reads as
		/// INVALID, and INVALID itself is never written.
		/// </summary>
		private GladiatusPropertyType _prop = GladiatusPropertyType.INVALID;
		private int _value = default(int);
		private uint _money = default(uint);
		private uint _money_type = default(uint);
		private int _skill = default(int);
		private int _skillLevel = default(int);
		private IExtension extensionObject;

		[ProtoMember(1, IsRequired = true, Name="result", DataFormat = DataFormat.TwosComplement)]
		public int result
		{
			get { return _result; }
			set { _result = value; }
		}

		[ProtoMember(2, IsRequired = true, Name="guid", DataFormat = DataFormat.FixedSize)]
		public ulong guid
		{
			get { return _guid; }
			set { _guid = value; }
		}

		[ProtoMember(3, IsRequired = false, Name="trainer", DataFormat = DataFormat.FixedSize)]
		[DefaultValue(default(ulong))]
		public ulong trainer
		{
			get { return _trainer; }
			set { _trainer = value; }
		}

		[ProtoMember(4, IsRequired = false, Name="prop", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(GladiatusPropertyType.INVALID)]
		public GladiatusPropertyType prop
		{
			get { return _prop; }
			set { _prop = value; }
		}

		/// <summary>
		/// A signed varint: positive deltas are small on the wire, while a negative value costs ten
		/// bytes.
		/// </summary>
		[ProtoMember(5, IsRequired = false, Name="value", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(default(int))]
		public int value
		{
			get { return _value; }
			set { _value = value; }
		}

		[ProtoMember(6, IsRequired = false, Name="money", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(default(uint))]
		public uint money
		{
			get { return _money; }
			set { _money = value; }
		}

		[ProtoMember(7, IsRequired = false, Name="money_type", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(default(uint))]
		public uint money_type
		{
			get { return _money_type; }
			set { _money_type = value; }
		}

		/// <summary>
		/// skill and skillLevel are separate optional ints; 0 for either is omitted and reads back
		/// as 0.
		/// </summary>
		[ProtoMember(8, IsRequired = false, Name="skill", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(default(int))]
		public int skill
		{
			get { return _skill; }
			set { _skill = value; }
		}

		[ProtoMember(9, IsRequired = false, Name="skillLevel", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(default(int))]
		public int skillLevel
		{
			get { return _skillLevel; }
			set { _skillLevel = value; }
		}

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	[Serializable, ProtoContract(Name = @"TrainCancelRequest")]
	public class TrainCancelRequest : IExtensible
	{
		private ulong _guid;
		private IExtension extensionObject;

		[ProtoMember(1, IsRequired = true, Name="guid", DataFormat = DataFormat.FixedSize)]
		public ulong guid
		{
			get { return _guid; }
			set { _guid = value; }
		}

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// Both fields are required, so even a zero result and a zero guid are written.
	/// </summary>
	[Serializable, ProtoContract(Name = @"TrainCancelReply")]
	public class TrainCancelReply : IExtensible
	{
		private int _result;
		private ulong _guid;
		private IExtension extensionObject;

		[ProtoMember(1, IsRequired = true, Name="result", DataFormat = DataFormat.TwosComplement)]
		public int result
		{
			get { return _result; }
			set { _result = value; }
		}

		[ProtoMember(2, IsRequired = true, Name="guid", DataFormat = DataFormat.FixedSize)]
		public ulong guid
		{
			get { return _guid; }
			set { _guid = value; }
		}

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// Both fields are required. cfgidx is a signed varint and always present, even when 0.
	/// </summary>
	[Serializable, ProtoContract(Name = @"MakingRequest")]
	public class MakingRequest : IExtensible
	{
		private ulong _guid;
		private int _cfgidx;
		private IExtension extensionObject;

		[ProtoMember(1, IsRequired = true, Name="guid", DataFormat = DataFormat.FixedSize)]
		public ulong guid
		{
			get { return _guid; }
			set { _guid = value; }
		}

		[ProtoMember(2, IsRequired = true, Name="cfgidx", DataFormat = DataFormat.TwosComplement)]
		public int cfgidx
		{
			get { return _cfgidx; }
			set { _cfgidx = value; }
		}

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// result, guid and cfgidx are required. items, coin, isdiamonds and time are optional extras,
	/// each left out when empty, 0 or false.
	/// </summary>
	[Serializable, ProtoContract(Name = @"MakingReply")]
	public class MakingReply : IExtensible
	{
		private int _result;
		private ulong _guid;
		private int _cfgidx;
		/// <summary>
		/// DataFormat.Default writes each Item as a length-prefixed embedded message under tag 4,
		/// one tag per element. Reading appends to this readonly list.
		/// </summary>
		private readonly List<Item> _items = new List<Item>();
		private uint _coin = default(uint);
		/// <summary>
		/// Written as a varint 0 or 1. Because the default is false, only true ever reaches the
		/// wire.
		/// </summary>
		private bool _isdiamonds = default(bool);
		/// <summary>
		/// Omitted when 0. A value such as 3600 takes two varint bytes.
		/// </summary>
		private uint _time = default(uint);
		private IExtension extensionObject;

		[ProtoMember(1, IsRequired = true, Name="result", DataFormat = DataFormat.TwosComplement)]
		public int result
		{
			get { return _result; }
			set { _result = value; }
		}

		[ProtoMember(2, IsRequired = true, Name="guid", DataFormat = DataFormat.FixedSize)]
		public ulong guid
		{
			get { return _guid; }
			set { _guid = value; }
		}

		[ProtoMember(3, IsRequired = true, Name="cfgidx", DataFormat = DataFormat.TwosComplement)]
		public int cfgidx
		{
			get { return _cfgidx; }
			set { _cfgidx = value; }
		}

		[ProtoMember(4, Name="items", DataFormat = DataFormat.Default)]
		public List<Item> items
		{
			get { return _items; }
		}

		[ProtoMember(5, IsRequired = false, Name="coin", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(default(uint))]
		public uint coin
		{
			get { return _coin; }
			set { _coin = value; }
		}

		[ProtoMember(6, IsRequired = false, Name="isdiamonds", DataFormat = DataFormat.Default)]
		[DefaultValue(default(bool))]
		public bool isdiamonds
		{
			get { return _isdiamonds; }
			set { _isdiamonds = value; }
		}

		[ProtoMember(7, IsRequired = false, Name="time", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(default(uint))]
		public uint time
		{
			get { return _time; }
			set { _time = value; }
		}

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	/// <summary>
	/// Same single-guid layout as the other cancel and finish requests.
	/// </summary>
	[Serializable, ProtoContract(Name = @"MakingCancelRequest")]
	public class MakingCancelRequest : IExtensible
	{
		private ulong _guid;
		private IExtension extensionObject;

		[ProtoMember(1, IsRequired = true, Name="guid", DataFormat = DataFormat.FixedSize)]
		public ulong guid
		{
			get { return _guid; }
			set { _guid = value; }
		}

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
		
	/// <summary>
	/// Both fields are required and always written; there is no payload beyond them.
	/// </summary>
	[Serializable, ProtoContract(Name = @"MakingCancelReply")]
	public class MakingCancelReply : IExtensible
	{
		private int _result;
		private ulong _guid;
		private IExtension extensionObject;

		[ProtoMember(1, IsRequired = true, Name="result", DataFormat = DataFormat.TwosComplement)]
		public int result
		{
			get { return _result; }
			set { _result = value; }
		}

		[ProtoMember(2, IsRequired = true, Name="guid", DataFormat = DataFormat.FixedSize)]
		public ulong guid
		{
			get { return _guid; }
			set { _guid = value; }
		}

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	/// <summary>
	/// Same layout as MakingFinishRequest; only the contract name distinguishes them.
	/// </summary>
	[Serializable, ProtoContract(Name = @"MakingResultRequest")]
	public class MakingResultRequest : IExtensible
	{
		private ulong _guid;
		private IExtension extensionObject;

		[ProtoMember(1, IsRequired = true, Name="guid", DataFormat = DataFormat.FixedSize)]
		public ulong guid
		{
			get { return _guid; }
			set { _guid = value; }
		}

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	[Serializable, ProtoContract(Name = @"MakingFinishRequest")]
	public class MakingFinishRequest : IExtensible
	{
		private ulong _guid;
		private IExtension extensionObject;

		[ProtoMember(1, IsRequired = true, Name="guid", DataFormat = DataFormat.FixedSize)]
		public ulong guid
		{
			get { return _guid; }
			set { _guid = value; }
		}

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// coin and isdiamonds repeat the optional pair from MakingReply, but here they sit under tags
	/// 3 and 4 rather than 5 and 6.
	/// </summary>
	[Serializable, ProtoContract(Name = @"MakingFinishReply")]
	public class MakingFinishReply : IExtensible
	{
		private int _result;
		private ulong _guid;
		private uint _coin = default(uint);
		private bool _isdiamonds = default(bool);
		private IExtension extensionObject;

		[ProtoMember(1, IsRequired = true, Name="result", DataFormat = DataFormat.TwosComplement)]
		public int result
		{
			get { return _result; }
			set { _result = value; }
		}

		[ProtoMember(2, IsRequired = true, Name="guid", DataFormat = DataFormat.FixedSize)]
		public ulong guid
		{
			get { return _guid; }
			set { _guid = value; }
		}

		[ProtoMember(3, IsRequired = false, Name="coin", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(default(uint))]
		public uint coin
		{
			get { return _coin; }
			set { _coin = value; }
		}

		[ProtoMember(4, IsRequired = false, Name="isdiamonds", DataFormat = DataFormat.Default)]
		[DefaultValue(default(bool))]
		public bool isdiamonds
		{
			get { return _isdiamonds; }
			set { _isdiamonds = value; }
		}

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// result and guid are required. equipment, proficiency and exp are optional and omitted at
	/// null or 0.
	/// </summary>
	[Serializable, ProtoContract(Name = @"MakingResultReply")]
	public class MakingResultReply : IExtensible
	{
		private int _result;
		private ulong _guid;
		/// <summary>
		/// An embedded Item message under tag 3. Null means the field is absent, and a reader
		/// leaves it null.
		/// </summary>
		private Item _equipment = null;
		private int _proficiency = default(int);
		private uint _exp = default(uint);
		private IExtension extensionObject;

		[ProtoMember(1, IsRequired = true, Name="result", DataFormat = DataFormat.TwosComplement)]
		public int result
		{
			get { return _result; }
			set { _result = value; }
		}

		[ProtoMember(2, IsRequired = true, Name="guid", DataFormat = DataFormat.FixedSize)]
		public ulong guid
		{
			get { return _guid; }
			set { _guid = value; }
		}

		[ProtoMember(3, IsRequired = false, Name="equipment", DataFormat = DataFormat.Default)]
		[DefaultValue(null)]
		public Item equipment
		{
			get { return _equipment; }
			set { _equipment = value; }
		}

		[ProtoMember(4, IsRequired = false, Name="proficiency", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(default(int))]
		public int proficiency
		{
			get { return _proficiency; }
			set { _proficiency = value; }
		}

		[ProtoMember(5, IsRequired = false, Name="exp", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(default(uint))]
		public uint exp
		{
			get { return _exp; }
			set { _exp = value; }
		}

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// Unlike the other requests this one carries no guid: both point and type are required and
	/// always written.
	/// </summary>
	[Serializable, ProtoContract(Name = @"MiningRequest")]
	public class MiningRequest : IExtensible
	{
		private uint _point;
		private MiningType _type;
		private IExtension extensionObject;

		/// <summary>
		/// An unsigned varint; a point of 5 takes one byte and 200 takes two. It is written even
		/// when 0 because it is required.
		/// </summary>
		[ProtoMember(1, IsRequired = true, Name="point", DataFormat = DataFormat.TwosComplement)]
		public uint point
		{
			get { return _point; }
			set { _point = value; }
		}

		[ProtoMember(2, IsRequired = true, Name="type", DataFormat = DataFormat.TwosComplement)]
		public MiningType type
		{
			get { return _type; }
			set { _type = value; }
		}

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
