using System;
using UnityEngine;

/// <summary>
/// Fades its CanvasGroup toward TargetAlpha (0 hidden, 1 shown) in half a second. Unscaled time,
/// because the tutorial stops the game clock (timeScale 0) while the screen is shown.
/// </summary>
public class TutorialBlackScreen : MonoBehaviour
{
    private const float FadeSpeed = 2f;

    public float TargetAlpha { get; set; }

    private CanvasGroup group;

    void Awake()
    {
        group = GetComponent<CanvasGroup>();
        TargetAlpha = group.alpha;
    }

    void Update()
    {
        float step = Time.unscaledDeltaTime * FadeSpeed;
        float alpha = group.alpha;
        group.alpha = alpha < TargetAlpha ? Math.Min(alpha + step, TargetAlpha) : Math.Max(alpha - step, TargetAlpha);
    }
}
