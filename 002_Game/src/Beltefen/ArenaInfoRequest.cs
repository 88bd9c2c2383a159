/*
 * Defines a protobuf-net message that holds an ArenaType value and a page number. Both are marked
 * required, so each is written even when zero. Any fields read from the wire that match no tag
 * here are kept in extensionObject.
 */
using System;
using ProtoBuf;

namespace Beltefen
{
	[Serializable]
	[ProtoContract(Name = @"ArenaInfoRequest")]
	public class ArenaInfoRequest : IExtensible
	{
		private ArenaType _type;

		[ProtoMember(1, IsRequired = true, Name = @"type", DataFormat = DataFormat.TwosComplement)]
		public ArenaType type
		{
			get { return _type; }
			set { _type = value; }
		}

		private uint _page;

		[ProtoMember(2, IsRequired = true, Name = @"page", DataFormat = DataFormat.TwosComplement)]
		public uint page
		{
			get { return _page; }
			set { _page = value; }
		}

		private IExtension extensionObject;

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
