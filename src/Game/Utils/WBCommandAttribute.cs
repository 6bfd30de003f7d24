using System;

namespace Game.Utils
{
    /// <summary>
    /// Marks a static method as a debug console command; the console itself is not part of the game.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class WBCommandAttribute : Attribute
    {
        public readonly string name;
        public readonly string description;
        public readonly bool flag;

        public WBCommandAttribute(string name, string description, bool flag)
        {
            this.name = name;
            this.description = description;
            this.flag = flag;
        }
    }
}
