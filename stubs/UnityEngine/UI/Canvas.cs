// Stand-in for UnityEngine (Unity UI part): Canvas and CanvasGroup, in namespace UnityEngine as in Unity.
namespace UnityEngine
{
    /// <summary>A higher sortingOrder puts the canvas's UI above others for the EventSystem's raycast.</summary>
    public sealed class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    /// <summary>blocksRaycasts off hides its subtree from the EventSystem; interactable off disables Selectables in it.</summary>
    public sealed class CanvasGroup : Behaviour
    {
        private float m_Alpha = 1f;

        public bool interactable = true;
        public bool blocksRaycasts = true;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }
    }
}
