/*
 * Mining durations as a protobuf-net enum contract; the number is an index 0 to 4, not the hours,
 * so MINING_12H is 4.
 */
namespace Beltefen
{
	[global::ProtoBuf.ProtoContract(Name=@"MiningType")]
	public enum MiningType
	{
		
		[global::ProtoBuf.ProtoEnum(Name=@"MINING_2H", Value=0)]
		MINING_2H = 0,
		[global::ProtoBuf.ProtoEnum(Name=@"MINING_4H", Value=1)]
		MINING_4H = 1,
		[global::ProtoBuf.ProtoEnum(Name=@"MINING_6H", Value=2)]
		MINING_6H = 2,
		[global::ProtoBuf.ProtoEnum(Name=@"MINING_8H", Value=3)]
		MINING_8H = 3,
		[global::ProtoBuf.ProtoEnum(Name=@"MINING_12H", Value=4)]
		MINING_12H = 4
	}
	
}
