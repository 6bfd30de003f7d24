/*
 * Builds the level select map: a menu canvas that carries a UIGlobalMapWindow, a camera, and a
 * scroll view whose 4096-wide content holds one UILevelMapButton per level, the road marker and
 * the fx-icon-loop effect. The edge arrows, the road marker's Animator and the scroll rect are
 * handed to the map window. The Play and Main menu buttons call the window's own methods.
 */
using Assets.Game.Components;
using Game.Components;
using UnityEngine;
using UnityEngine.UI;
using B = Example.Build;

namespace Example
{
    /// <summary>
    /// The level map: a button per level scene, level0…level1 (number text, star1…star3 images) in a scroll view, the road marker,
    /// the selection effect fx-icon-loop, edge arrows and the Play / Main menu buttons.
    /// </summary>
    public static class MapScene
    {
        /// <summary>
        /// The number of level buttons, named level0 and level1.
        /// </summary>
        public const int Levels = 2;

        public static void Build()
        {
            var canvas = B.MenuCanvas();
            // With the MainCamera tag, Camera.main finds this camera.
            B.Go("Main Camera").AddComponent<Camera>().gameObject.tag = "MainCamera";
            var map = B.Add<UIGlobalMapWindow>(canvas);
            var scroll = B.Ui("scroll", canvas.transform, 0, 0, 1280, 720);
            map.scrollRect = scroll.AddComponent<ScrollRect>();
            var content = B.Ui("content", scroll.transform, 0, 0, 4096, 720);
            for (int i = 0; i < Levels; i++)
            {
                // Buttons are created with no click handler. They sit at x = -300 + 300*i, so
                // level0 is at -300 and level1 at 0.
                var button = B.Button("level" + i, content.transform, null, -300 + 300 * i, 0, 100, 100).gameObject;
                B.Text("number", button.transform, string.Empty, 0, 0, 60, 40);
                // The stars' x = -40 + 20*s gives -20, 0 and 20, in a row 60 below the button's
                // centre.
                for (int s = 1; s <= 3; s++)
                    B.Image("star" + s, button.transform, "Sprites/Map/star", -40 + 20 * s, -60, 20, 20);
                B.Add<UILevelMapButton>(button, b =>
                {
                    b.enableSprite = B.Sprite("Sprites/Map/level-enabled");
                    b.disableSprite = B.Sprite("Sprites/Map/level-disabled");
                });
            }
            var roadMarker = B.Image("road-marker", content.transform, "Sprites/Map/road-marker", 0, 0, 40, 40);
            roadMarker.raycastTarget = false;
            // The map window drives the road marker through this Animator; the marker takes no
            // raycasts.
            map.NextLevelRoad = roadMarker.gameObject.AddComponent<Animator>();
            // The effect image is not stored on the map window, and it takes no raycasts.
            B.Image("fx-icon-loop", content.transform, "Sprites/Map/fx-icon-loop", 0, 0, 120, 120).raycastTarget = false;
            map.arrowLeft = B.Image("arrow-left", canvas.transform, "Sprites/Map/arrow-left", -600, 0, 60, 120);
            map.arrowRight = B.Image("arrow-right", canvas.transform, "Sprites/Map/arrow-right", 600, 0, 60, 120);
            B.Label(B.Button("play", canvas.transform, map.Play, 500, -300).transform, "ui.map.play");
            B.Label(B.Button("mainmenu", canvas.transform, map.MainMenu, -500, -300).transform, "ui.map.mainmenu");
        }
    }
}
