/*
 * Defines a protobuf-net reply with a required signed result and an ArenaType value, both varints.
 * Because result is an int, a negative value is written as ten bytes, while a non-negative value
 * under 128 takes one.
 */
using System;
using ProtoBuf;

namespace Beltefen
{
	[Serializable]
	[ProtoContract(Name = @"JoinArenaReply")]
	public class JoinArenaReply : IExtensible
	{
		private int _result;

		[ProtoMember(1, IsRequired = true, Name = @"result", DataFormat = DataFormat.TwosComplement)]
		public int result
		{
			get { return _result; }
			set { _result = value; }
		}

		private ArenaType _type;

		[ProtoMember(2, IsRequired = true, Name = @"type", DataFormat = DataFormat.TwosComplement)]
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
