/*
 * Declares a protobuf-net request holding one required boss_id varint, written even when zero. Its
 * extension object keeps any unrecognised fields read from the wire.
 */
using System;
using ProtoBuf;

namespace Beltefen
{
	[Serializable]
	[ProtoContract(Name = @"BossInfoRequest")]
	public class BossInfoRequest : IExtensible
	{
		private uint _boss_id;

		[ProtoMember(1, IsRequired = true, Name = @"boss_id", DataFormat = DataFormat.TwosComplement)]
		public uint boss_id
		{
			get { return _boss_id; }
			set { _boss_id = value; }
		}

		private IExtension extensionObject;

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
