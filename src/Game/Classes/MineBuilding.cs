namespace Game.Classes
{
	/// <summary>
	/// A mine: a building that is worked on like any other and never pulses for attention.
	/// </summary>
	public class MineBuilding : BaseBuilding
	{
	}
}
