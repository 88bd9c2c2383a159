/*
 * Head appearance slots as a protobuf-net enum contract: face, hair and beard at 0 to 2, with -1
 * as invalid.
 */
namespace Beltefen
{
	[global::ProtoBuf.ProtoContract(Name=@"HeadShow")]
	public enum HeadShow
	{
		
		[global::ProtoBuf.ProtoEnum(Name=@"HEAD_SHOW_INVALID", Value=-1)]
		HEAD_SHOW_INVALID = -1,
		[global::ProtoBuf.ProtoEnum(Name=@"HEAD_SHOW_FACE", Value=0)]
		HEAD_SHOW_FACE = 0,
		[global::ProtoBuf.ProtoEnum(Name=@"HEAD_SHOW_HAIR", Value=1)]
		HEAD_SHOW_HAIR = 1,
		[global::ProtoBuf.ProtoEnum(Name=@"HEAD_SHOW_BEARD", Value=2)]
		HEAD_SHOW_BEARD = 2
	}
	
}
