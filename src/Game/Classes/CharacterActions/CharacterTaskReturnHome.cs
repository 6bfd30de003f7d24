namespace Game.Classes.CharacterActions
{
	/// <summary>
	/// Walks to the home's slot and goes in. A worker that is inside already comes out first, so
	/// the home never counts it twice.
	/// </summary>
	public class CharacterTaskReturnHome : CharacterTask
	{
		protected override void Begin()
		{
			var worker = character as WorkerEntity;
			worker.ExitHome();
			if (worker.home != null)
			{
				character.mover.MoveTo(worker.home.gameObject, worker.homeSlot);
			}
		}

		protected override bool Tick()
		{
			if (character.mover.IsHaveTarget())
			{
				return false;
			}
			(character as WorkerEntity).EnterHome();
			return true;
		}
	}
}
