using uFrame.Kernel;

namespace Game.Classes.CharacterActions
{
	/// <summary>
	/// Waits until every worker of the current task's target is waiting or already running.
	/// </summary>
	public class CharacterWaitOthersTask : CharacterTask
	{
		protected override bool Tick()
		{
			Task task = (character as WorkerEntity).GetCurrentTask();
			return task == null || uFrameKernel.Container.Resolve<TaskService>().IsAllWaitingOrRunning(task.target);
		}
	}
}
