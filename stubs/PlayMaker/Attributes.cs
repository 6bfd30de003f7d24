// Stand-in for PlayMaker (HutongGames.PlayMaker): the editor attributes on actions and their fields (they only keep their arguments).
using System;

namespace HutongGames.PlayMaker
{
    /// <summary>
    /// Only Variable is defined in this stub; PlayMaker's UIHint enum has many more hints.
    /// </summary>
    public enum UIHint
    {
        Variable
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class UIHintAttribute : Attribute
    {
        public UIHintAttribute(UIHint hint)
        {
            Hint = hint;
        }

        public UIHint Hint { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActionCategoryAttribute : Attribute
    {
        public ActionCategoryAttribute(string category)
        {
            Category = category;
        }

        public string Category { get; private set; }
    }
}
