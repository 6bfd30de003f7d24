namespace Game.Classes
{
	/// <summary>
	/// A foe on the map that workers drive away like any task target; with isNeedSword the task is
	/// refused until a worker carries the sword (skin index 1).
	/// </summary>
	public class BaseEnemy : ResourceMapEntity
	{
		public bool isNeedSword;
	}
}
