using UnityEngine;
using Game.Components;
using Game.Services;

namespace Game.Classes.CharacterActions
{
	/// <summary>
	/// Works on the current task's target for its action time, sped up by the character's
	/// interaction speed, reporting progress from 0 to 1 to the target. Plays the target's sound
	/// once, or in a loop until the work ends.
	/// </summary>
	public class CharacterInteractionTask : CharacterTask
	{
		private Task task;
		private float progress;
		private AudioPoolable sound;

		protected override void Begin()
		{
			task = (character as WorkerEntity).GetCurrentTask();
			if (task == null)
			{
				return;
			}

			character.mover.LookAt(task.target.GetPosition());
			character.mover.animator.SetBool("action", true);

			string soundKey = task.target.GetInteractSoundKey();
			if (!string.IsNullOrEmpty(soundKey))
			{
				bool isLoop = task.target.GetInteractSoundMode() == eSoundMode.REPEAT;
				sound = SoundManager.GetInstance().PlaySound(character.transform.position, soundKey, isLoop);
				if (!isLoop)
				{
					sound = null;
				}
			}
		}

		protected override bool Tick()
		{
			// A task cancelled or replaced meanwhile ends the work without completing it.
			if (task == null || (character as WorkerEntity).GetCurrentTask() != task)
			{
				Abort();
				return true;
			}

			float duration = task.target.GetInteractCount();
			progress += Time.deltaTime * character.GetInteractionSpeed();
			task.target.OnTaskProgress(duration > 0 ? Mathf.Clamp01(progress / duration) : 1);

			if (progress >= duration)
			{
				Abort();
				return true;
			}
			return false;
		}

		public override void Abort()
		{
			character.mover.animator.SetBool("action", false);
			if (sound != null)
			{
				sound.GetSource().Stop();
				sound = null;
			}
		}
	}
}
