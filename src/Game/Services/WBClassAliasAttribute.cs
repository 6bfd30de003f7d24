using System;

namespace Game.Services
{
    /// <summary>
    /// Short name of a service class for the debug console, e.g. "ss" for SpellService.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class WBClassAliasAttribute : Attribute
    {
        public readonly string alias;

        public WBClassAliasAttribute(string alias)
        {
            this.alias = alias;
        }
    }
}
