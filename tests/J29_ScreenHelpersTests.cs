/*
 * Plays level1 on a 1280x720 screen with the mouse hovered at 1280 720, then reads what the screen
 * helpers set on the camera, the UI canvas scaler and aspect fitter, the parallax background and
 * the tree. It then resizes the screen to 1024x768 and checks that the camera, scaler and fitter
 * follow within a tenth of a second. The finally block puts the static screen size back so later
 * tests start at 1280x720.
 */
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>J29: the screen helpers of the kernel and level1 scenes and what they compute.</summary>
    public class J29_ScreenHelpersTests
    {
        /// <summary>
        /// Matched as substrings against each host error at the end, so an error naming any helper
        /// fails the test.
        /// </summary>
        static readonly string[] Helpers = { "CameraAutoSize", "LowResolutionFitter", "UIAspectRatioRange", "ParallaxImage", "Components.Tree" };

        [Fact]
        public void J29_ScreenHelpers_FollowScreenMouseAndTime()
        {
            try
            {
                using (var s = new Session("level1"))
                {
                    s.Run("hover 1280 720", "wait 2");
                    var scaler = Player.Resolve("Kernel/UICanvas").GetComponent<CanvasScaler>();
                    var fitter = Player.Resolve("Kernel/UICanvas/ui-frame").GetComponent<AspectRatioFitter>();
                    // Both expected sizes equal screen height divided by 200: 720 gives 3.6 here,
                    // 768 gives 3.84 later.
                    Assert.Equal(3.6f, Camera.main.orthographicSize, 3);
                    Assert.Equal(CanvasScaler.ScaleMode.ScaleWithScreenSize, scaler.uiScaleMode);
                    Assert.Equal(new Vector2(1024, 768), scaler.referenceResolution);
                    // 1280 / 720 ≈ 1.777; after the resize, 1024 / 768 ≈ 1.333.
                    Assert.Equal(1.777f, fitter.aspectRatio, 3);

                    // The mouse at the top right corner draws the background 20 units down and left.
                    var background = (RectTransform)Player.Resolve("Background/image").transform;
                    Assert.InRange(background.offsetMin.x, -20f, -19f);
                    Assert.InRange(background.offsetMin.y, -20f, -19f);

                    var tree = Player.Resolve("Tree").GetComponent<SpriteRenderer>();
                    // The expected skew is computed from the same real-time clock when the
                    // assertion runs, to 4 decimals.
                    Assert.Equal(Mathf.Sin(Time.realtimeSinceStartup) * 0.25f, tree.material.GetFloat("_Skew"), 4);
                    Assert.InRange(Mathf.Abs(tree.transform.localScale.x), 1.4f, 1.6f);

                    Screen.width = 1024;
                    Screen.height = 768;
                    s.Run("wait 0.1");
                    Assert.Equal(3.84f, Camera.main.orthographicSize, 3);
                    // At 1024x768, which equals the reference resolution, the scaler is expected
                    // in constant pixel size mode.
                    Assert.Equal(CanvasScaler.ScaleMode.ConstantPixelSize, scaler.uiScaleMode);
                    Assert.Equal(1.333f, fitter.aspectRatio, 3);
                    Assert.DoesNotContain(Host.Errors, e => Helpers.Any(e.Contains));
                }
            }
            finally
            {
                // Screen size is static state shared by every test, so it is reset even when an
                // assertion throws.
                Screen.width = 1280;
                Screen.height = 720;
            }
        }
    }
}
