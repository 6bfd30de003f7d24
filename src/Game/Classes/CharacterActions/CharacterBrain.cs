using System.Collections.Generic;

namespace Game.Classes.CharacterActions
{
	/// <summary>
	/// Runs a character's tasks one after another. A task that finishes hands over to the next one
	/// in the same update, so instant tasks chain without losing frames.
	/// </summary>
	public class CharacterBrain
	{
		private CharacterEntity character;
		private Queue<CharacterTask> tasks = new Queue<CharacterTask>();
		private CharacterTask currentTask;

		public CharacterBrain(CharacterEntity character)
		{
			this.character = character;
		}

		public void PushTask(CharacterTask task)
		{
			task.Attach(character);
			tasks.Enqueue(task);
		}

		public void Reset()
		{
			CharacterTask task = currentTask;
			currentTask = null;
			tasks.Clear();
			if (task != null)
			{
				task.Abort();
			}
		}

		public CharacterTask GetCurrentTask()
		{
			return currentTask;
		}

		public void Update()
		{
			while (true)
			{
				if (currentTask == null)
				{
					if (tasks.Count == 0)
					{
						return;
					}
					currentTask = tasks.Dequeue();
				}

				CharacterTask task = currentTask;
				if (!task.Process())
				{
					return;
				}

				// A task may have reset the brain while it ran; then the new queue goes on.
				if (currentTask == task)
				{
					currentTask = null;
				}
			}
		}
	}
}
