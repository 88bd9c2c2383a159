/*
 * Protobuf-net enum carrying a single constant, MAX_SLOT_COUNT, valued 512.
 */
namespace Beltefen
{
	[global::ProtoBuf.ProtoContract(Name=@"BagConst")]
	public enum BagConst
	{
		
		[global::ProtoBuf.ProtoEnum(Name=@"MAX_SLOT_COUNT", Value=512)]
		MAX_SLOT_COUNT = 512
	}
	
}
