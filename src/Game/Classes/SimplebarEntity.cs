using Game.Interfaces;
using UnityEngine;
using UnityEngine.UI;
namespace Game.Classes
{
	/// <summary>
	/// Pooled progress bar; fill is the Image whose fill amount shows progress from 0 to 1.
	/// </summary>
	public class SimplebarEntity : Entity
	{
		public IHintable target;

		public Image fill;

		public void SetTarget(IHintable target)
		{
			this.target = target;
			this.UpdateProgress(0f);
		}

		public void UpdateProgress(float progress)
		{
			this.fill.fillAmount = Mathf.Clamp01(progress);
		}
	}
}
