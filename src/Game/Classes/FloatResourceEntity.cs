/*
 * A pooled floating label shows a resource count and its icon. It stays invisible, with alpha 0,
 * until fetched from the pool, and Setup fills in the text and sprite.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Game.Utils;
namespace Game.Classes
{
	public class FloatResourceEntity : Entity
	{
		private Text textMesh;

		private Image sprite;

		private CanvasGroup canvasGroup;

		public override void Awake()
		{
			base.Awake();
			this.textMesh = base.GetComponentInChildren<Text>();
			this.sprite = base.transform.FindChild("Image").GetComponentInChildren<Image>();
			this.canvasGroup = base.GetComponent<CanvasGroup>();
			this.canvasGroup.alpha = 0f;
		}

		public void Setup(Resource resource)
		{
			this.textMesh.text = resource.Count.ToString();
			// The icon path is the lowercased type name. Example: a type named Wood loads
			// "Icons/SimpleResources/wood".
			this.sprite.sprite = SpriteDatabase.GetSprite("Icons/SimpleResources/" + resource.Type.ToString().ToLower());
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
