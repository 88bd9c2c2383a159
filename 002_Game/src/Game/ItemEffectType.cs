namespace Game
{
	/// <summary>
	/// X offsets for equipInfoPanel.ShowItem. STRIP puts the info panel beside the equip-slot strip,
	/// where the arena prepare screen also puts it (-114).
	/// </summary>
	public static class ItemEffectType
	{
		public const int STRIP = -114;
	}
}
