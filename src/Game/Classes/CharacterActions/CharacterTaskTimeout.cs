using UnityEngine;

namespace Game.Classes.CharacterActions
{
	/// <summary>
	/// Waits the given seconds of game time; zero or less finishes at once.
	/// </summary>
	public class CharacterTaskTimeout : CharacterTask
	{
		private float timeout;
		private float startTime;

		public CharacterTaskTimeout(float timeout)
		{
			this.timeout = timeout;
		}

		protected override void Begin()
		{
			startTime = Time.time;
		}

		protected override bool Tick()
		{
			return Time.time - startTime >= timeout;
		}
	}
}
