/*
 * Protobuf-net enum carrying a single constant, MAX_PROP_COUNT, valued 16.
 */
namespace Beltefen
{
	[global::ProtoBuf.ProtoContract(Name=@"EquipmentPropConst")]
	public enum EquipmentPropConst
	{
		
		[global::ProtoBuf.ProtoEnum(Name=@"MAX_PROP_COUNT", Value=16)]
		MAX_PROP_COUNT = 16
	}
	
}
