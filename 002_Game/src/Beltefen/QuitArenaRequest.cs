/*
 * Declares a protobuf-net request holding only a required ArenaType value at tag 1, which is
 * always written. Its extension object keeps unrecognised fields read from the wire.
 */
using System;
using ProtoBuf;

namespace Beltefen
{
	[Serializable]
	[ProtoContract(Name = @"QuitArenaRequest")]
	public class QuitArenaRequest : IExtensible
	{
		private ArenaType _type;

		[ProtoMember(1, IsRequired = true, Name = @"type", DataFormat = DataFormat.TwosComplement)]
		public ArenaType type
		{
			get { return _type; }
			set { _type = value; }
		}

		private IExtension extensionObject;

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
