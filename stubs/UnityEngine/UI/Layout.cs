// Stand-in for UnityEngine.UI (Unity UI): scrolling, scaling, fitting and effects keep their settings; no layout is computed.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        private float m_Horizontal;
        private float m_Vertical;

        /// <summary>0 (left) to 1 (right).</summary>
        public float horizontalNormalizedPosition
        {
            get { return m_Horizontal; }
            set { m_Horizontal = Mathf.Clamp01(value); }
        }

        /// <summary>0 (bottom) to 1 (top).</summary>
        public float verticalNormalizedPosition
        {
            get { return m_Vertical; }
            set { m_Vertical = Mathf.Clamp01(value); }
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize,
            ScaleWithScreenSize
        }

        public enum ScreenMatchMode
        {
            MatchWidthOrHeight
        }

        public ScaleMode uiScaleMode = ScaleMode.ConstantPixelSize;
        public ScreenMatchMode screenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
        public Vector2 referenceResolution = new Vector2(800, 600);
        public float matchWidthOrHeight;
    }

    public class AspectRatioFitter : UIBehaviour
    {
        public float aspectRatio = 1f;
    }

    /// <summary>A drawing effect; only its enabled state matters here.</summary>
    public class Shadow : UIBehaviour
    {
    }

    public class Outline : Shadow
    {
    }
}
