using UnityEngine;
using uFrame.Kernel;
using Game.Services;

namespace Game.Classes
{
	/// <summary>
	/// A roof that LevelRuleController fades out: after waitTimeout seconds its sprite's _CutOff
	/// goes from 1 to 0 over timeout seconds, then the object is hidden.
	/// </summary>
	public class RoofEntity : MonoBehaviour
	{
		public float waitTimeout = 0f;
		public float timeout = 1f;

		public void Remove()
		{
			SpriteRenderer spriteRenderer = GetComponentInChildren<SpriteRenderer>();
			if (spriteRenderer == null)
			{
				gameObject.SetActive(false);
				return;
			}
			uFrameKernel.Container.Resolve<LevelRuleController>().RemoveRoof(gameObject, spriteRenderer, waitTimeout, timeout);
		}
	}
}
