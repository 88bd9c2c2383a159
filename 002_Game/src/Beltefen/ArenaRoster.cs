/*
 * Describes a protobuf-net message with a type, page, index and close_left_time header, plus two
 * repeated lists of nested Roster and RewardItem entries. The wire order follows the ProtoMember
 * tag numbers, not the declaration order, so rosters at tag 2 is written between type at tag 1 and
 * page at tag 3. Each nested class keeps its own extension object, so unknown fields are kept for
 * each entry as well as for the whole message.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Beltefen
{
	[Serializable]
	[ProtoContract(Name = @"ArenaRoster")]
	public class ArenaRoster : IExtensible
	{
		/// <summary>
		/// The list has no setter. While reading, protobuf-net adds one Roster to this same
		/// instance for each tag-2 entry, and an empty list writes nothing for the field.
		/// </summary>
		private readonly List<ArenaRoster.Roster> _rosters = new List<ArenaRoster.Roster>();

		[ProtoMember(2, Name = @"rosters", DataFormat = DataFormat.Default)]
		public List<ArenaRoster.Roster> rosters
		{
			get { return _rosters; }
		}

		private ArenaType _type;

		/// <summary>
		/// Required and varint-encoded, so even a zero type is written as the two bytes 0x08 0x00.
		/// </summary>
		[ProtoMember(1, IsRequired = true, Name = @"type", DataFormat = DataFormat.TwosComplement)]
		public ArenaType type
		{
			get { return _type; }
			set { _type = value; }
		}

		private uint _page;

		[ProtoMember(3, IsRequired = true, Name = @"page", DataFormat = DataFormat.TwosComplement)]
		public uint page
		{
			get { return _page; }
			set { _page = value; }
		}

		private uint _index;

		[ProtoMember(4, IsRequired = true, Name = @"index", DataFormat = DataFormat.TwosComplement)]
		public uint index
		{
			get { return _index; }
			set { _index = value; }
		}

		private uint _close_left_time;

		/// <summary>
		/// Like page and index, this is a varint: a value under 128 takes one byte after its key,
		/// and 300 takes two.
		/// </summary>
		[ProtoMember(5, IsRequired = true, Name = @"close_left_time", DataFormat = DataFormat.TwosComplement)]
		public uint close_left_time
		{
			get { return _close_left_time; }
			set { _close_left_time = value; }
		}

		private readonly List<ArenaRoster.RewardItem> _items = new List<ArenaRoster.RewardItem>();

		[ProtoMember(6, Name = @"items", DataFormat = DataFormat.Default)]
		public List<ArenaRoster.RewardItem> items
		{
			get { return _items; }
		}

		[Serializable]
		[ProtoContract(Name = @"Roster")]
		public class Roster : IExtensible
		{
			private ulong _guid;

			/// <summary>
			/// Here guid is a varint, so its size grows with the value, up to ten bytes for the
			/// largest ulong. ArenaRosterInfoRequest instead sends guid as a fixed eight bytes.
			/// </summary>
			[ProtoMember(1, IsRequired = true, Name = @"guid", DataFormat = DataFormat.TwosComplement)]
			public ulong guid
			{
				get { return _guid; }
				set { _guid = value; }
			}

			private string _name;

			[ProtoMember(2, IsRequired = true, Name = @"name", DataFormat = DataFormat.Default)]
			public string name
			{
				get { return _name; }
				set { _name = value; }
			}

			private uint _rank;

			[ProtoMember(3, IsRequired = true, Name = @"rank", DataFormat = DataFormat.TwosComplement)]
			public uint rank
			{
				get { return _rank; }
				set { _rank = value; }
			}

			private uint _sex;

			[ProtoMember(4, IsRequired = true, Name = @"sex", DataFormat = DataFormat.TwosComplement)]
			public uint sex
			{
				get { return _sex; }
				set { _sex = value; }
			}

			private uint _head;

			[ProtoMember(5, IsRequired = true, Name = @"head", DataFormat = DataFormat.TwosComplement)]
			public uint head
			{
				get { return _head; }
				set { _head = value; }
			}

			private uint _level;

			[ProtoMember(6, IsRequired = true, Name = @"level", DataFormat = DataFormat.TwosComplement)]
			public uint level
			{
				get { return _level; }
				set { _level = value; }
			}

			private IExtension extensionObject;

			IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{
				return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
			}
		}

		/// <summary>
		/// One entry of the items list, pairing an item value with its count. Both are required, so
		/// a count of zero still appears on the wire.
		/// </summary>
		[Serializable]
		[ProtoContract(Name = @"RewardItem")]
		public class RewardItem : IExtensible
		{
			private uint _item;

			[ProtoMember(1, IsRequired = true, Name = @"item", DataFormat = DataFormat.TwosComplement)]
			public uint item
			{
				get { return _item; }
				set { _item = value; }
			}

			private uint _count;

			[ProtoMember(2, IsRequired = true, Name = @"count", DataFormat = DataFormat.TwosComplement)]
			public uint count
			{
				get { return _count; }
				set { _count = value; }
			}

			private IExtension extensionObject;

			IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{
				return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
			}
		}
		/// <summary>
		/// Holds wire fields that match no tag in ArenaRoster. It is created only when
		/// GetExtensionObject is called with createIfMissing true, and otherwise stays null.
		/// </summary>
		private IExtension extensionObject;

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
