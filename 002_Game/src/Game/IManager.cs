namespace Game
{
	/// <summary>
	/// system manager class
	/// </summary>
	internal interface IManager
	{
		/// <summary>
		/// Called once to set up the manager before it is used.
		/// </summary>
		void Init();
	}
}
