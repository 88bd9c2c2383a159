/*
 * Defines a protobuf-net reply with an optional pvp_rank and a repeated list of nested BossStatis
 * entries, each keyed by a required schedule_id. The optional members have a DefaultValue of zero,
 * so a zero value is left off the wire and reads back as zero. A reader therefore cannot tell an
 * absent field from one that was zero.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Beltefen
{
	[Serializable]
	[ProtoContract(Name = @"ArenaStatisReply")]
	public class ArenaStatisReply : IExtensible
	{
		private uint _pvp_rank;

		[ProtoMember(1, IsRequired = false, Name = @"pvp_rank", DataFormat = DataFormat.TwosComplement)]
		[System.ComponentModel.DefaultValue(default(uint))]
		public uint pvp_rank
		{
			get { return _pvp_rank; }
			set { _pvp_rank = value; }
		}

		/// <summary>
		/// Read-only list filled in place during deserialization, with each BossStatis taking one
		/// tag-2 entry.
		/// </summary>
		private readonly List<ArenaStatisReply.BossStatis> _bosses = new List<ArenaStatisReply.BossStatis>();

		[ProtoMember(2, Name = @"bosses", DataFormat = DataFormat.Default)]
		public List<ArenaStatisReply.BossStatis> bosses
		{
			get { return _bosses; }
		}

		[Serializable]
		[ProtoContract(Name = @"BossStatis")]
		public class BossStatis : IExtensible
		{
			private uint _schedule_id;

			[ProtoMember(1, IsRequired = true, Name = @"schedule_id", DataFormat = DataFormat.TwosComplement)]
			public uint schedule_id
			{
				get { return _schedule_id; }
				set { _schedule_id = value; }
			}

			private uint _boss_rank;

			/// <summary>
			/// Optional with a zero default: a boss_rank of 0 is not written, but any other value
			/// is.
			/// </summary>
			[ProtoMember(2, IsRequired = false, Name = @"boss_rank", DataFormat = DataFormat.TwosComplement)]
			[System.ComponentModel.DefaultValue(default(uint))]
			public uint boss_rank
			{
				get { return _boss_rank; }
				set { _boss_rank = value; }
			}

			private uint _boss_damage;

			[ProtoMember(3, IsRequired = false, Name = @"boss_damage", DataFormat = DataFormat.TwosComplement)]
			[System.ComponentModel.DefaultValue(default(uint))]
			public uint boss_damage
			{
				get { return _boss_damage; }
				set { _boss_damage = value; }
			}

			/// <summary>
			/// A signed int sent as a plain varint, so a negative status such as -1 costs ten bytes
			/// rather than one.
			/// </summary>
			private int _boss_status;

			[ProtoMember(4, IsRequired = true, Name = @"boss_status", DataFormat = DataFormat.TwosComplement)]
			public int boss_status
			{
				get { return _boss_status; }
				set { _boss_status = value; }
			}

			private IExtension extensionObject;

			IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{
				return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
			}
		}

		private IExtension extensionObject;

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
