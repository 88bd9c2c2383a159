namespace Game
{
	/// <summary>
	/// An equipment slot as the bag filters it. Each EquipType is the slot's item-id segment times
	/// 10000: bagUiHandler.ShowContent shows the items whose id / 10000 equals value / 10000, and
	/// the segments are 0 weapon, 1 body, 2 head, 3 arm, 4 leg (BagManager.GetGroup).
	/// </summary>
	public static class Slot
	{
		public enum EquipType
		{
			Weapon = 0,
			Body = 10000,
			Helmet = 20000,
			Bracers = 30000,
			Legguards = 40000
		}
	}
}
