using UnityEngine;

namespace Game.Utils
{
    public static class ColorExtensions
    {
        /// <summary>
        /// A colour from 0..255 components; the receiver's own value is not used.
        /// </summary>
        public static Color RGB(this Color color, int r, int g, int b)
        {
            return new Color(r / 255f, g / 255f, b / 255f);
        }
    }
}
