using System.Linq;

namespace Game.Classes.CharacterActions
{
	/// <summary>
	/// Carries the produce of the target the worker works on when this task is queued: fills the
	/// bag, walks home and drops the bag there.
	/// </summary>
	public class CharacterReturnResourcesTask : CharacterTask
	{
		private Resource[] resources = new Resource[0];

		public override void Attach(CharacterEntity character)
		{
			base.Attach(character);
			Task task = (character as WorkerEntity).GetCurrentTask();
			if (task != null && task.target.GetProduce() != null)
			{
				resources = task.target.GetProduce().Select(x => x.Clone()).ToArray();
			}
		}

		protected override void Begin()
		{
			var worker = character as WorkerEntity;
			worker.SetCarrying(resources);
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
			(character as WorkerEntity).DropBag();
			return true;
		}
	}
}
