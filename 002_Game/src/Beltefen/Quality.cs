/*
 * Item quality tiers as a protobuf-net enum contract, numbered from QUALITY_POOR at 0 up to
 * QUALITY_ARTIFACT at 6, with -1 as invalid.
 */
namespace Beltefen
{
	[global::ProtoBuf.ProtoContract(Name=@"Quality")]
	public enum Quality
	{
		
		/// <summary>
		/// Being below 0, it fails any check such as quality &gt;= QUALITY_POOR.
		/// </summary>
		[global::ProtoBuf.ProtoEnum(Name=@"QUALITY_INVALID", Value=-1)]
		QUALITY_INVALID = -1,
		[global::ProtoBuf.ProtoEnum(Name=@"QUALITY_POOR", Value=0)]
		QUALITY_POOR = 0,
		[global::ProtoBuf.ProtoEnum(Name=@"QUALITY_NORMAL", Value=1)]
		QUALITY_NORMAL = 1,
		[global::ProtoBuf.ProtoEnum(Name=@"QUALITY_UNCOMMON", Value=2)]
		QUALITY_UNCOMMON = 2,
		[global::ProtoBuf.ProtoEnum(Name=@"QUALITY_RARE", Value=3)]
		QUALITY_RARE = 3,
		[global::ProtoBuf.ProtoEnum(Name=@"QUALITY_EPIC", Value=4)]
		QUALITY_EPIC = 4,
		[global::ProtoBuf.ProtoEnum(Name=@"QUALITY_LEGENDARY", Value=5)]
		QUALITY_LEGENDARY = 5,
		[global::ProtoBuf.ProtoEnum(Name=@"QUALITY_ARTIFACT", Value=6)]
		QUALITY_ARTIFACT = 6
	}
	
}
