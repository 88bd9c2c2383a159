/*
 * Gladiator property identifiers as a protobuf-net enum contract, with ProtoEnum pinning each
 * member's wire name and number. Values run without gaps from 0 to 25, with -1 as INVALID: single
 * stats first, then indexed part groups. Renumbering a member changes what that number means on
 * the wire, so a new member needs a fresh number.
 */
namespace Beltefen
{
	[global::ProtoBuf.ProtoContract(Name=@"GladiatusPropertyType")]
	public enum GladiatusPropertyType
	{
		
		/// <summary>
		/// Lies outside the 0 to 25 range held by every other member.
		/// </summary>
		[global::ProtoBuf.ProtoEnum(Name=@"INVALID", Value=-1)]
		INVALID = -1,
		[global::ProtoBuf.ProtoEnum(Name=@"SKILL", Value=0)]
		SKILL = 0,
		[global::ProtoBuf.ProtoEnum(Name=@"ATTACK", Value=1)]
		ATTACK = 1,
		[global::ProtoBuf.ProtoEnum(Name=@"DEFENCE", Value=2)]
		DEFENCE = 2,
		[global::ProtoBuf.ProtoEnum(Name=@"DODGE", Value=3)]
		DODGE = 3,
		[global::ProtoBuf.ProtoEnum(Name=@"HIT", Value=4)]
		HIT = 4,
		[global::ProtoBuf.ProtoEnum(Name=@"BLOCK", Value=5)]
		BLOCK = 5,
		[global::ProtoBuf.ProtoEnum(Name=@"BLOCK_RATE", Value=6)]
		BLOCK_RATE = 6,
		[global::ProtoBuf.ProtoEnum(Name=@"CRIT", Value=7)]
		CRIT = 7,
		[global::ProtoBuf.ProtoEnum(Name=@"CRIT_RATE", Value=8)]
		CRIT_RATE = 8,
		[global::ProtoBuf.ProtoEnum(Name=@"PARRY", Value=9)]
		PARRY = 9,
		[global::ProtoBuf.ProtoEnum(Name=@"PARRY_RATE", Value=10)]
		PARRY_RATE = 10,
		[global::ProtoBuf.ProtoEnum(Name=@"SPEED", Value=11)]
		SPEED = 11,
		/// <summary>
		/// Four PART_HP entries, indices 0 to 3, occupy 12 to 15, so PART_HP_n equals 12 + n.
		/// </summary>
		[global::ProtoBuf.ProtoEnum(Name=@"PART_HP_0", Value=12)]
		PART_HP_0 = 12,
		[global::ProtoBuf.ProtoEnum(Name=@"PART_HP_1", Value=13)]
		PART_HP_1 = 13,
		[global::ProtoBuf.ProtoEnum(Name=@"PART_HP_2", Value=14)]
		PART_HP_2 = 14,
		[global::ProtoBuf.ProtoEnum(Name=@"PART_HP_3", Value=15)]
		PART_HP_3 = 15,
		/// <summary>
		/// Five armor entries, indices 0 to 4, occupy 16 to 20: PART_ARMOR_HP_n is 16 + n, so index
		/// 2 gives 18.
		/// </summary>
		[global::ProtoBuf.ProtoEnum(Name=@"PART_ARMOR_HP_0", Value=16)]
		PART_ARMOR_HP_0 = 16,
		[global::ProtoBuf.ProtoEnum(Name=@"PART_ARMOR_HP_1", Value=17)]
		PART_ARMOR_HP_1 = 17,
		[global::ProtoBuf.ProtoEnum(Name=@"PART_ARMOR_HP_2", Value=18)]
		PART_ARMOR_HP_2 = 18,
		[global::ProtoBuf.ProtoEnum(Name=@"PART_ARMOR_HP_3", Value=19)]
		PART_ARMOR_HP_3 = 19,
		[global::ProtoBuf.ProtoEnum(Name=@"PART_ARMOR_HP_4", Value=20)]
		PART_ARMOR_HP_4 = 20,
		/// <summary>
		/// Five show entries occupy 21 to 25: PART_SHOW_n is 21 + n.
		/// </summary>
		[global::ProtoBuf.ProtoEnum(Name=@"PART_SHOW_0", Value=21)]
		PART_SHOW_0 = 21,
		[global::ProtoBuf.ProtoEnum(Name=@"PART_SHOW_1", Value=22)]
		PART_SHOW_1 = 22,
		[global::ProtoBuf.ProtoEnum(Name=@"PART_SHOW_2", Value=23)]
		PART_SHOW_2 = 23,
		[global::ProtoBuf.ProtoEnum(Name=@"PART_SHOW_3", Value=24)]
		PART_SHOW_3 = 24,
		[global::ProtoBuf.ProtoEnum(Name=@"PART_SHOW_4", Value=25)]
		PART_SHOW_4 = 25
	}
	
}
