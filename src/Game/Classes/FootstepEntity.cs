/*
 * A footprint sprite on the map runs through a short fade on Animate. It stays transparent for the
 * given delay, fades in, holds, then fades out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Game.Classes
{
	public class FootstepEntity : MapEntity
	{
		private SpriteRenderer renderer;

		public override void Awake()
		{
			base.Awake();
			this.renderer = base.GetComponent<SpriteRenderer>();
		}

		public void Animate(float delay)
		{
			base.StartCoroutine(this._Animate(delay));
		}

		public IEnumerator _Animate(float delay)
		{
			// The footprint goes transparent at once, so it is hidden during the delay.
			this.renderer.color = new Color(1f, 1f, 1f, 0f);
			while (delay > 0f)
			{
				delay -= Time.deltaTime;
				yield return null;
			}
			float alpha = 0f;
			while (alpha < 1f)
			{
				// At 8 per second the fade-in takes about 0.125 seconds.
				alpha += Time.deltaTime * 8f;
				if (alpha > 1f)
				{
					alpha = 1f;
				}
				this.renderer.color = new Color(1f, 1f, 1f, alpha);
				yield return null;
			}
			// The footprint stays fully opaque for 0.6 seconds.
			yield return new WaitForSeconds(0.6f);
			alpha = 1f;
			while (alpha > 0f)
			{
				// At 4 per second the fade-out takes about 0.25 seconds.
				alpha -= Time.deltaTime * 4f;
				if (alpha < 0f)
				{
					alpha = 0f;
				}
				this.renderer.color = new Color(1f, 1f, 1f, alpha);
				yield return null;
			}
		}
	}
}
