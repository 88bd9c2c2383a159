/*
 * Friend record states as a protobuf-net enum contract, numbered 0 to 5 with no invalid member, so
 * a C# default of zero reads as FS_INFO.
 */
namespace Beltefen
{
	[global::ProtoBuf.ProtoContract(Name=@"FriendState")]
	public enum FriendState
	{
		
		[global::ProtoBuf.ProtoEnum(Name=@"FS_INFO", Value=0)]
		FS_INFO = 0,
		[global::ProtoBuf.ProtoEnum(Name=@"FS_REQUEST", Value=1)]
		FS_REQUEST = 1,
		[global::ProtoBuf.ProtoEnum(Name=@"FS_REQUESTED", Value=2)]
		FS_REQUESTED = 2,
		[global::ProtoBuf.ProtoEnum(Name=@"FS_CONSTRUCT", Value=3)]
		FS_CONSTRUCT = 3,
		[global::ProtoBuf.ProtoEnum(Name=@"FS_UPDATE", Value=4)]
		FS_UPDATE = 4,
		[global::ProtoBuf.ProtoEnum(Name=@"FS_DELETE", Value=5)]
		FS_DELETE = 5
	}
	
}
