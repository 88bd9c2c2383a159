/*
 * Declares a protobuf-net request carrying an ArenaType value and a guid, both required. Because
 * guid uses FixedSize, it always takes eight bytes: a guid of 5 costs eight bytes, where a varint
 * would take one.
 */
using System;
using ProtoBuf;

namespace Beltefen
{
	[Serializable]
	[ProtoContract(Name = @"ArenaRosterInfoRequest")]
	public class ArenaRosterInfoRequest : IExtensible
	{
		private ArenaType _type;

		[ProtoMember(1, IsRequired = true, Name = @"type", DataFormat = DataFormat.TwosComplement)]
		public ArenaType type
		{
			get { return _type; }
			set { _type = value; }
		}

		private ulong _guid;

		[ProtoMember(2, IsRequired = true, Name = @"guid", DataFormat = DataFormat.FixedSize)]
		public ulong guid
		{
			get { return _guid; }
			set { _guid = value; }
		}

		private IExtension extensionObject;

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
