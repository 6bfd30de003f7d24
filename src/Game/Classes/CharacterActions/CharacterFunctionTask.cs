/*
 * Wraps a callback as a brain task: its first update runs the callback once and finishes.
 */
using System;

namespace Game.Classes.CharacterActions
{
	public class CharacterFunctionTask : CharacterTask
	{
		private Action<CharacterEntity> function;

		public CharacterFunctionTask(Action<CharacterEntity> function)
		{
			this.function = function;
		}

		protected override bool Tick()
		{
			function(character);
			return true;
		}
	}
}
