namespace Beltefen
{
	/// <summary>
	/// The currency a configured price is paid in; the same values as the cost types in the
	/// player's settings (0 coin, 1 diamonds).
	/// </summary>
	[global::ProtoBuf.ProtoContract(Name=@"CostType")]
	public enum CostType
	{
		
		[global::ProtoBuf.ProtoEnum(Name=@"COIN", Value=0)]
		COIN = 0,
		[global::ProtoBuf.ProtoEnum(Name=@"GOLD", Value=1)]
		GOLD = 1
	}
	
}
