/*
 * Builds the first comics scene: the menu canvas with a full-screen page image and a caption text.
 * A ComicsPlayer on the canvas is given both objects, three pages and level0 as the scene that
 * follows.
 */
using Game.Components;
using UnityEngine;
using B = Example.Build;

namespace Example
{
    /// <summary>The first comics: ComicsPlayer with three pages (sprite, delay, text key, zoom) and then the tutorial level.</summary>
    public static class ComicsScene
    {
        public static void Build()
        {
            var canvas = B.MenuCanvas();
            var page = B.Image("page", canvas.transform, null, 0, 0, 1280, 720);
            var text = B.Text("text", canvas.transform, string.Empty, 0, -300, 1000, 80);
            B.Add<ComicsPlayer>(canvas, c =>
            {
                c.nextScene = "level0";
                c.sprites = new[] { B.Sprite("Comics/comics1/page1"), B.Sprite("Comics/comics1/page2"), B.Sprite("Comics/comics1/page3") };
                c.delays = new[] { 4f, 4f, 4f };
                c.texts = new[] { "comics1.page1", "comics1.page2", "comics1.page3" };
                c.useScaleAnimation = new[] { true, false, true };
                c.container = page;
                c.text = text;
            });
        }
    }
}
