/*
 * Arena kinds as a protobuf-net enum contract; ProtoEnum pins each member's wire name and number,
 * with -1 invalid and 0 to 2 valid.
 */
namespace Beltefen
{
	[global::ProtoBuf.ProtoContract(Name=@"ArenaType")]
	public enum ArenaType
	{
		
		[global::ProtoBuf.ProtoEnum(Name=@"ARENA_TYPE_INVALID", Value=-1)]
		ARENA_TYPE_INVALID = -1,
		[global::ProtoBuf.ProtoEnum(Name=@"ARENA_TYPE_BLACK", Value=0)]
		ARENA_TYPE_BLACK = 0,
		[global::ProtoBuf.ProtoEnum(Name=@"ARENA_TYPE_AREA_OF_DAY", Value=1)]
		ARENA_TYPE_AREA_OF_DAY = 1,
		[global::ProtoBuf.ProtoEnum(Name=@"ARENA_TYPE_BOSS", Value=2)]
		ARENA_TYPE_BOSS = 2
	}
	
}
