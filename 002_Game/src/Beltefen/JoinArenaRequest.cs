/*
 * Declares a protobuf-net request carrying a required ArenaType value, a required location string
 * and a repeated list of ulong gladiators. Unknown fields are kept in the extension object.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Beltefen
{
	[Serializable]
	[ProtoContract(Name = @"JoinArenaRequest")]
	public class JoinArenaRequest : IExtensible
	{
		private ArenaType _type;

		[ProtoMember(1, IsRequired = true, Name = @"type", DataFormat = DataFormat.TwosComplement)]
		public ArenaType type
		{
			get { return _type; }
			set { _type = value; }
		}

		private string _location;

		[ProtoMember(2, IsRequired = true, Name = @"location", DataFormat = DataFormat.Default)]
		public string location
		{
			get { return _location; }
			set { _location = value; }
		}

		/// <summary>
		/// Read-only list filled in place. It is not packed, so each id is written as its own tag-3
		/// varint: two ids give two separately keyed entries.
		/// </summary>
		private readonly List<ulong> _gladiators = new List<ulong>();

		[ProtoMember(3, Name = @"gladiators", DataFormat = DataFormat.TwosComplement)]
		public List<ulong> gladiators
		{
			get { return _gladiators; }
		}

		private IExtension extensionObject;

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
