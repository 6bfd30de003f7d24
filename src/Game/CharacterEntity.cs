using UnityEngine;
using Game.Classes.CharacterActions;

namespace Game
{
	/// <summary>
	/// A map object that walks with its Mover and acts through the task queue of its brain, which
	/// runs once per update.
	/// </summary>
	public class CharacterEntity : MapEntity
	{
		public Mover mover;
		public CharacterBrain brain;

		public override void Awake()
		{
			base.Awake();
			mover = GetComponent<Mover>();
			brain = new CharacterBrain(this);
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			brain.Update();
		}

		public virtual float GetAnimatorSpeed()
		{
			return 1;
		}

		public virtual float GetCurrentSpeed()
		{
			return mover.speed;
		}

		/// <summary>
		/// Multiplier of the work done per second in an interaction.
		/// </summary>
		public virtual float GetInteractionSpeed()
		{
			return 1;
		}

		public void SetMapLayer(int sortingLayerId)
		{
			foreach (SpriteRenderer spriteRenderer in GetComponentsInChildren<SpriteRenderer>(true))
			{
				spriteRenderer.sortingLayerID = sortingLayerId;
			}
		}
	}
}
