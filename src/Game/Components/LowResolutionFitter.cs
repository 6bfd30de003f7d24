/*
 * Switches a CanvasScaler between constant pixel size and scaling to a 1024x768 reference. It
 * checks each frame for a resolution change and reapplies the mode when one happens. Without a
 * CanvasScaler the component disables itself.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.Components
{
    public class LowResolutionFitter : MonoBehaviour {

        CanvasScaler canvasScaler;
        int cachedWidth;
        int cachedHeight;
        
        public void Awake()
        {
            canvasScaler = GetComponent<CanvasScaler>();

            if (canvasScaler == null)
            {
                enabled = false;
            }
        }

        public void Update()
        {
            // The cached sizes start at 0, so the first Update always applies a mode.
            if (cachedWidth != Screen.width || cachedHeight != Screen.height)
            {
                cachedWidth = Screen.width;
                cachedHeight = Screen.height;

            	UpdateScaleMode ();
            }
        }

        public void UpdateScaleMode()
		{
			// One small dimension is enough; e.g. 1280x720 has a height under 768, so it scales to
			// the reference and matches by height (match 1).
			if(cachedWidth < 1024 || cachedHeight < 768)
			{
				canvasScaler.uiScaleMode  = CanvasScaler.ScaleMode.ScaleWithScreenSize;
				canvasScaler.referenceResolution = new Vector2(1024, 768);
				canvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
				canvasScaler.matchWidthOrHeight = 1f;
			}
			else
			{
				canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ConstantPixelSize;
			}
		}
    }

}
