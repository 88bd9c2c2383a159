/*
 * Decoration categories as a protobuf-net enum contract, numbered 0 to 4, plus -1 for all of them
 * and 5 as their count.
 */
namespace Beltefen
{
	[global::ProtoBuf.ProtoContract(Name=@"DecorateType")]
	public enum DecorateType
	{
		
		[global::ProtoBuf.ProtoEnum(Name=@"DECORATE_ALL", Value=-1)]
		DECORATE_ALL = -1,
		[global::ProtoBuf.ProtoEnum(Name=@"DECORATE_RAILING", Value=0)]
		DECORATE_RAILING = 0,
		[global::ProtoBuf.ProtoEnum(Name=@"DECORATE_WALL", Value=1)]
		DECORATE_WALL = 1,
		[global::ProtoBuf.ProtoEnum(Name=@"DECORATE_DOOR", Value=2)]
		DECORATE_DOOR = 2,
		[global::ProtoBuf.ProtoEnum(Name=@"DECORATE_SLAVE", Value=3)]
		DECORATE_SLAVE = 3,
		[global::ProtoBuf.ProtoEnum(Name=@"DECORATE_ORNAMENT", Value=4)]
		DECORATE_ORNAMENT = 4,
		/// <summary>
		/// Equals the number of categories 0 through 4; adding a category means raising it.
		/// </summary>
		[global::ProtoBuf.ProtoEnum(Name=@"DECORATE_COUNT", Value=5)]
		DECORATE_COUNT = 5
	}
	
}
