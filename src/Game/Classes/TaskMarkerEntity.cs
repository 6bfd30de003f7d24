namespace Game.Classes
{
	/// <summary>
	/// Pooled marker over a target whose task waits for a worker.
	/// </summary>
	public class TaskMarkerEntity : Entity
	{
		public ITaskTarget target;
	}
}
