/*
 * Defines a protobuf-net reply with two repeated lists: rank, made of nested DamageRank entries,
 * and last_rank, made of plain strings. After them come hp, total_hp, id and three optional boss
 * fields. hp and total_hp are ulong varints, so their encoded size grows with the value. The three
 * optional members have a zero DefaultValue, so zero is skipped when writing and restored as zero
 * when reading.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Beltefen
{
	[Serializable]
	[ProtoContract(Name = @"BossInfoReply")]
	public class BossInfoReply : IExtensible
	{
		/// <summary>
		/// Read-only list that protobuf-net adds to while reading. An empty list writes no tag-1
		/// entries.
		/// </summary>
		private readonly List<BossInfoReply.DamageRank> _rank = new List<BossInfoReply.DamageRank>();

		[ProtoMember(1, Name = @"rank", DataFormat = DataFormat.Default)]
		public List<BossInfoReply.DamageRank> rank
		{
			get { return _rank; }
		}

		/// <summary>
		/// Each string becomes its own length-prefixed tag-2 entry, so three names give three
		/// separate fields, in list order.
		/// </summary>
		private readonly List<string> _last_rank = new List<string>();

		[ProtoMember(2, Name = @"last_rank", DataFormat = DataFormat.Default)]
		public List<string> last_rank
		{
			get { return _last_rank; }
		}

		private ulong _hp;

		/// <summary>
		/// Required varint. Each byte carries seven bits, so an hp of 1,000,000 (20 bits) takes
		/// three bytes after the key.
		/// </summary>
		[ProtoMember(3, IsRequired = true, Name = @"hp", DataFormat = DataFormat.TwosComplement)]
		public ulong hp
		{
			get { return _hp; }
			set { _hp = value; }
		}

		private ulong _total_hp;

		[ProtoMember(4, IsRequired = true, Name = @"total_hp", DataFormat = DataFormat.TwosComplement)]
		public ulong total_hp
		{
			get { return _total_hp; }
			set { _total_hp = value; }
		}

		private uint _id;

		[ProtoMember(5, IsRequired = true, Name = @"id", DataFormat = DataFormat.TwosComplement)]
		public uint id
		{
			get { return _id; }
			set { _id = value; }
		}

		private uint _boss_rank;

		[ProtoMember(6, IsRequired = false, Name = @"boss_rank", DataFormat = DataFormat.TwosComplement)]
		[System.ComponentModel.DefaultValue(default(uint))]
		public uint boss_rank
		{
			get { return _boss_rank; }
			set { _boss_rank = value; }
		}

		private uint _boss_damage;

		[ProtoMember(7, IsRequired = false, Name = @"boss_damage", DataFormat = DataFormat.TwosComplement)]
		[System.ComponentModel.DefaultValue(default(uint))]
		public uint boss_damage
		{
			get { return _boss_damage; }
			set { _boss_damage = value; }
		}

		private int _boss_status;

		/// <summary>
		/// Unlike the required boss_status in ArenaStatisReply.BossStatis, this one is optional, so
		/// a status of 0 is left out. A negative status still costs ten bytes when written.
		/// </summary>
		[ProtoMember(8, IsRequired = false, Name = @"boss_status", DataFormat = DataFormat.TwosComplement)]
		[System.ComponentModel.DefaultValue(default(int))]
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

		/// <summary>
		/// One entry of the rank list. All five members are required, so every entry carries name,
		/// sex, face, level and damage even when they are zero.
		/// </summary>
		[Serializable]
		[ProtoContract(Name = @"DamageRank")]
		public class DamageRank : IExtensible
		{
			private string _name;

			[ProtoMember(1, IsRequired = true, Name = @"name", DataFormat = DataFormat.Default)]
			public string name
			{
				get { return _name; }
				set { _name = value; }
			}

			private uint _sex;

			[ProtoMember(2, IsRequired = true, Name = @"sex", DataFormat = DataFormat.TwosComplement)]
			public uint sex
			{
				get { return _sex; }
				set { _sex = value; }
			}

			private uint _face;

			[ProtoMember(3, IsRequired = true, Name = @"face", DataFormat = DataFormat.TwosComplement)]
			public uint face
			{
				get { return _face; }
				set { _face = value; }
			}

			private uint _level;

			[ProtoMember(4, IsRequired = true, Name = @"level", DataFormat = DataFormat.TwosComplement)]
			public uint level
			{
				get { return _level; }
				set { _level = value; }
			}

			private uint _damage;

			[ProtoMember(5, IsRequired = true, Name = @"damage", DataFormat = DataFormat.TwosComplement)]
			public uint damage
			{
				get { return _damage; }
				set { _damage = value; }
			}

			private IExtension extensionObject;

			IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{
				return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
			}
		}
	}
}
