/*
 * Defines a protobuf-net reply with one required signed result, written as a varint even when
 * zero. Its extension object keeps fields that no tag here matches.
 */
using System;
using ProtoBuf;

namespace Beltefen
{
	[Serializable]
	[ProtoContract(Name = @"QuitArenaReply")]
	public class QuitArenaReply : IExtensible
	{
		private int _result;

		[ProtoMember(1, IsRequired = true, Name = @"result", DataFormat = DataFormat.TwosComplement)]
		public int result
		{
			get { return _result; }
			set { _result = value; }
		}

		private IExtension extensionObject;

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
