/*
 * Two enable choices; DoNothing, at zero, is this enum's default value.
 */
namespace AnimationOrTween
{
	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
	}
}
