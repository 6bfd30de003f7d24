using System.Collections.Generic;

namespace Game.Utils
{
    public static class Template
    {
        /// <summary>
        /// Replaces every {key} of the template with its value, e.g. "{current}/{target}".
        /// </summary>
        public static string _(string template, Dictionary<string, string> values)
        {
            if (template == null)
            {
                return null;
            }

            foreach (KeyValuePair<string, string> pair in values)
            {
                template = template.Replace("{" + pair.Key + "}", pair.Value);
            }

            return template;
        }
    }
}
