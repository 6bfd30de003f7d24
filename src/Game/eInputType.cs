namespace Game
{
	/// <summary>
	/// Values are mouse button numbers.
	/// </summary>
	public enum eInputType
	{
		NORMAL = 0,
		ALTERNATE = 1
	}
}
