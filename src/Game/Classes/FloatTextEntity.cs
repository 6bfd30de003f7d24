/*
 * A pooled floating text label is invisible from Awake and after release, fully opaque while
 * fetched, and Setup replaces its text.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Utils;
namespace Game.Classes
{
	public class FloatTextEntity : Entity
	{
		private Text textMesh;

		private CanvasGroup canvasGroup;

		public override void Awake()
		{
			base.Awake();
			this.textMesh = base.GetComponentInChildren<Text>();
			this.canvasGroup = base.GetComponent<CanvasGroup>();
			// The label stays hidden until the pool fetches it.
			this.canvasGroup.alpha = 0f;
		}

		public void Setup(string text)
		{
			this.textMesh.text = text;
		}

		public override void OnPoolFetch()
		{
			base.OnPoolFetch();
			this.canvasGroup.alpha = 1f;
		}

		public override void OnPoolRelease()
		{
			base.OnPoolRelease();
			this.canvasGroup.alpha = 0f;
		}
	}
}
