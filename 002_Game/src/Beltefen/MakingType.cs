/*
 * Crafting targets as a protobuf-net enum contract, with -1 invalid and 0 to 7 valid.
 */
namespace Beltefen
{
	[global::ProtoBuf.ProtoContract(Name=@"MakingType")]
	public enum MakingType
	{
		
		/// <summary>
		/// Below 0, so it sits apart from every valid target.
		/// </summary>
		[global::ProtoBuf.ProtoEnum(Name=@"MAKING_TYPE_INVALID", Value=-1)]
		MAKING_TYPE_INVALID = -1,
		[global::ProtoBuf.ProtoEnum(Name=@"MAKING_TYPE_BODY", Value=0)]
		MAKING_TYPE_BODY = 0,
		[global::ProtoBuf.ProtoEnum(Name=@"MAKING_TYPE_HEAD", Value=1)]
		MAKING_TYPE_HEAD = 1,
		[global::ProtoBuf.ProtoEnum(Name=@"MAKING_TYPE_ARM", Value=2)]
		MAKING_TYPE_ARM = 2,
		[global::ProtoBuf.ProtoEnum(Name=@"MAKING_TYPE_LEG", Value=3)]
		MAKING_TYPE_LEG = 3,
		/// <summary>
		/// Among these members, 0 to 3 are the body pieces and 4 to 7 the weapon kinds, so a valid
		/// value of 4 or more is a weapon.
		/// </summary>
		[global::ProtoBuf.ProtoEnum(Name=@"MAKING_TYPE_WEAPON_SPEAR", Value=4)]
		MAKING_TYPE_WEAPON_SPEAR = 4,
		[global::ProtoBuf.ProtoEnum(Name=@"MAKING_TYPE_WEAPON_AXE", Value=5)]
		MAKING_TYPE_WEAPON_AXE = 5,
		[global::ProtoBuf.ProtoEnum(Name=@"MAKING_TYPE_WEAPON_TWOHAND", Value=6)]
		MAKING_TYPE_WEAPON_TWOHAND = 6,
		[global::ProtoBuf.ProtoEnum(Name=@"MAKING_TYPE_WEAPON_SWARD", Value=7)]
		MAKING_TYPE_WEAPON_SWARD = 7
	}
	
}
