/// <summary>
/// Two twist choices; Standard, value zero, is the default.
/// </summary>
public enum TwistMethod
{
	Standard,
	Pivot,
}
