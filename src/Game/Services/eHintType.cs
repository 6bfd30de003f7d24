namespace Game.Services
{
	/// <summary>
	/// Outline hint of a map object; NONE shows none.
	/// </summary>
	public enum eHintType
	{
		NONE,
		OUTLINE
	}
}
