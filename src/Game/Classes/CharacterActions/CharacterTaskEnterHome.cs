/*
 * Calls the worker's EnterHome on its first update and finishes at once.
 */
namespace Game.Classes.CharacterActions
{
	public class CharacterTaskEnterHome : CharacterTask
	{
		protected override bool Tick()
		{
			(character as WorkerEntity).EnterHome();
			return true;
		}
	}
}
