namespace Game.Services
{
	/// <summary>
	/// Adds resources to the player's stock.
	/// </summary>
	public class PushResourcesCmd
	{
		public Resource[] resources;
		public bool isPlayerAchievement;
	}

	/// <summary>
	/// Takes resources from the player's stock.
	/// </summary>
	public class PopResourcesCmd
	{
		public Resource[] resources;
	}
}
