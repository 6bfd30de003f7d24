/*
 * Builds the credits screen in code. It puts a scroll area on the menu canvas, a taller content
 * panel inside it, and inside that the row with two empty text fields. WBTitlePlayer goes on the
 * canvas and gets that row as its block source and a ScrollRect on the scroll area.
 */
using UnityEngine;
using UnityEngine.UI;
using WBTitles;
using B = Example.Build;

namespace Example
{
    /// <summary>The credits: WBTitlePlayer with its scroll view and the row template `row` (Texts `left` and `right`).</summary>
    public static class TitlesScene
    {
        public static void Build()
        {
            var canvas = B.MenuCanvas();
            var scroll = B.Ui("scroll", canvas.transform, 0, 0, 1280, 720);
            // The content panel is sized 2000 tall against the 720 of the scroll area.
            var content = B.Ui("content", scroll.transform, 0, 0, 1280, 2000);
            var row = B.Ui("row", content.transform, 0, 0, 1000, 60);
            B.Text("left", row.transform, string.Empty, -250, 0, 480, 60);
            B.Text("right", row.transform, string.Empty, 250, 0, 480, 60);
            B.Add<WBTitlePlayer>(canvas, p =>
            {
                p.blockSource = row;
                // The ScrollRect is created on the scroll object itself, and the player keeps the
                // reference.
                p.scrollRect = scroll.AddComponent<ScrollRect>();
            });
        }
    }
}
