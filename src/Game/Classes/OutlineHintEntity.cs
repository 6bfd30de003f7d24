using Game.Services;
using UnityEngine;
namespace Game.Classes
{
	/// <summary>
	/// Pooled outline over a hovered target, drawn with availableSprite while the target's work
	/// can be taken and with unavailableSprite otherwise.
	/// </summary>
	public class OutlineHintEntity : Entity
	{
		public IOutlineHintable target;

		public Sprite availableSprite;

		public Sprite unavailableSprite;

		public void SetTarget(IOutlineHintable target)
		{
			this.target = target;
			this.UpdateSprite();
		}

		public void UpdateSprite()
		{
			base.GetComponent<SpriteRenderer>().sprite = this.target.IsOutlineAvailable() ? this.availableSprite : this.unavailableSprite;
		}
	}
}
