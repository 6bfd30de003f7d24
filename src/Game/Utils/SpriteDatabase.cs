/*
 * Loads a sprite by path from a Resources folder, giving null when no sprite matches.
 */
using UnityEngine;

namespace Game.Utils
{
    public static class SpriteDatabase
    {
        public static Sprite GetSprite(string path)
        {
            return Resources.Load(path, typeof(Sprite)) as Sprite;
        }
    }
}
