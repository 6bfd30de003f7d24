/*
 * Calls the worker's ExitHome on its first update and finishes at once.
 */
namespace Game.Classes.CharacterActions
{
	public class CharacterTaskExitHome : CharacterTask
	{
		protected override bool Tick()
		{
			(character as WorkerEntity).ExitHome();
			return true;
		}
	}
}
