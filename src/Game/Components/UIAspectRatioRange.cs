/*
 * Keeps an AspectRatioFitter's ratio at the screen's width over height, clamped to min..max, and
 * recomputes it whenever the screen size changes. Without a fitter it disables itself.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.Components
{
	public class UIAspectRatioRange : MonoBehaviour {

		public float min = 1.25f;
		public float max = 1.777f;


		AspectRatioFitter fitter;
		int cachedWidth;
		int cachedHeight;

		public void Awake()
		{
			fitter = GetComponent<AspectRatioFitter>();

			if (fitter == null)
			{
				enabled = false;
			}
		}
		
		public void Update()
		{
			if (cachedWidth != Screen.width || cachedHeight != Screen.height)
			{
				cachedWidth = Screen.width;
				cachedHeight = Screen.height;

				// E.g. 2560x1080 gives about 2.37, clamped to 1.777; 1024x1024 gives 1, clamped to
				// 1.25.
				fitter.aspectRatio = Mathf.Clamp ((float)cachedWidth / cachedHeight, min, max);
			}
		}

	}
}
