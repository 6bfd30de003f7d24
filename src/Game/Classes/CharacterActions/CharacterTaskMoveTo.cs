using UnityEngine;

namespace Game.Classes.CharacterActions
{
	/// <summary>
	/// Walks the path to the target (slot -1: the nearest entry point) and finishes when the mover
	/// has arrived.
	/// </summary>
	public class CharacterTaskMoveTo : CharacterTask
	{
		private GameObject target;
		private int slot;

		public CharacterTaskMoveTo(GameObject target, int slot)
		{
			this.target = target;
			this.slot = slot;
		}

		protected override void Begin()
		{
			character.mover.MoveTo(target, slot);
		}

		protected override bool Tick()
		{
			return !character.mover.IsHaveTarget();
		}
	}
}
