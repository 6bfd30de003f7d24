/*
 * Reads optional XML attributes, falling back to the given default when the node has no such
 * attribute.
 */
using System.Xml;

namespace Game.Utils
{
    public static class XmlExtensions
    {
        public static string GetStringAttribute(this XmlNode node, string name, string defaultValue)
        {
            XmlAttribute attribute = node.Attributes != null ? node.Attributes[name] : null;
            return attribute != null ? attribute.Value : defaultValue;
        }

        public static bool GetBoolAttribute(this XmlNode node, string name, bool defaultValue)
        {
            bool result;
            // A value that bool.TryParse rejects, such as "1" or "yes", also yields the default.
            return bool.TryParse(GetStringAttribute(node, name, null), out result) ? result : defaultValue;
        }
    }
}
