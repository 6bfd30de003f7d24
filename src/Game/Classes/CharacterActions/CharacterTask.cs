namespace Game.Classes.CharacterActions
{
	/// <summary>
	/// One step of a character's brain. Begin runs on the first update of the task, Tick on every
	/// update from then on until it returns true.
	/// </summary>
	public class CharacterTask
	{
		protected CharacterEntity character;
		private bool started;

		/// <summary>
		/// Called when the task is queued.
		/// </summary>
		public virtual void Attach(CharacterEntity character)
		{
			this.character = character;
		}

		public bool Process()
		{
			if (!started)
			{
				started = true;
				Begin();
			}
			return Tick();
		}

		protected virtual void Begin()
		{
		}

		protected virtual bool Tick()
		{
			return true;
		}

		/// <summary>
		/// Called when the brain is reset while this task runs.
		/// </summary>
		public virtual void Abort()
		{
		}
	}
}
