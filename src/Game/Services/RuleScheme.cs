/*
 * Matches events against rules defined in XML. A Scheme reads the event layout, one typed field
 * per key, and compiles rule nodes into Rules. For each condition, a Rule holds the field index,
 * the expected value, a comparison type and an invert flag. CheckEvent takes an event's values in
 * the scheme's order. It returns true only when every condition holds after its invert flag is
 * applied, so a rule with no conditions matches any event.
 */
using System;
using System.Xml;
using Game.Utils;

namespace Game.Services
{
    public class Rule
    {
        private int[] m_Indexes;
        private object[] m_Values;
        /// <summary>
        /// The comma-split form of each string value, used by the list comparisons; entries for
        /// values that are not strings stay null.
        /// </summary>
        private object[] m_ValuesArray;
        private bool[] m_InvertFlags;
        private string[] m_ComparsionTypes;

        public Rule(int[] indexes, object[] values, bool[] invertFlags, string[] comparsionTypes, string name)
        {
            m_Indexes = indexes;
            m_Values = values;
            m_InvertFlags = invertFlags;
            m_ComparsionTypes = comparsionTypes;

            m_ValuesArray = new object[m_Values.Length];

            for (int i = 0; i < m_Values.Length; i++)
            {
                if (m_Values[i] is string)
                    m_ValuesArray[i] = ((string)m_Values[i]).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            }

            this.name = name;
        }

        public bool CheckEvent(object[] data)
        {
            for (int i = 0; i < m_Indexes.Length; i++)
            {
                bool success = true;

                // data needs an entry for each index in the scheme; the runtime type of the value
                // chooses the comparison below.
                object obj = data[m_Indexes[i]];

                if (obj is string[])
                {
                    // onlyanyofthis: each element of the event's array must be in the rule's list,
                    // so an empty array passes. With list a,b, [a] passes and [a,c] fails.
                    if (m_ComparsionTypes[i] == "onlyanyofthis")
                    {
                        for (int j = 0; j < ((string[])obj).Length; j++)
                        {
                            if (Array.IndexOf((string[])m_ValuesArray[i], ((string[])obj)[j]) < 0)
                            {
                                success = false;
                                break;
                            }
                        }
                    }
                    else
                    if (m_ComparsionTypes[i] == "onlyarray")
                    {
                        // onlyarray: the event's array must be as long as the list and hold each
                        // listed item, in any order. With list a,b, [b,a] passes and [a,b,c]
                        // fails.
                        string[] expected = (string[])m_ValuesArray[i];
                        if (expected != null && expected.Length == ((string[])obj).Length)
                        {
                            for (int j = 0; j < expected.Length; j++)
                            {
                                if (Array.IndexOf((string[])obj, expected[j]) < 0)
                                {
                                    success = false;
                                    break;
                                }
                            }
                        }
                        else
                            success = false;
                    }
                    else
                    {
                        // By default the whole value string must be one of the array's elements,
                        // with no comma splitting; "only" also requires the array to have exactly
                        // one element.
                        if (Array.IndexOf((string[])obj, (string)m_Values[i]) < 0)
                            success = false;

                        if (success && m_ComparsionTypes[i] == "only")
                        {
                            success = ((string[])obj).Length == 1;
                        }
                    }
                }
                else
                if (obj is string)
                {
                    // Plain strings are compared for equality, ignoring case under the current
                    // culture; the comparison type is not used.
                    success = String.Equals((string)obj, (string)m_Values[i], StringComparison.CurrentCultureIgnoreCase);
                }
                else
                if (obj is int && m_ComparsionTypes[i] == "gte")
                {
                    if ((int)obj < (int)m_Values[i])
                        success = false;
                }
                else
                if (obj is int && m_ComparsionTypes[i] == "lte")
                {
                    if ((int)obj > (int)m_Values[i])
                        success = false;
                }
                else
                if (obj is Array ? Array.IndexOf((Array)obj, m_Values[i]) < 0 : !Object.Equals(obj, m_Values[i]))
                {
                    success = false;
                }

                // invert turns a condition into "must not match"; the first condition that fails
                // ends the check with false.
                if (m_InvertFlags[i])
                {
                    if (success)
                    {
                        return false;
                    }
                }
                else
                {
                    if (!success)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public string name;
    }

    public class Scheme
    {
        private Type[] m_Types;

        private string[] m_Names;

        /// <summary>
        /// Each event child supplies a key and a type name, and its position is the index at which
        /// events must place that field. An unknown type name throws.
        /// </summary>
        public Scheme(XmlNode xmlNode)
        {
            XmlNodeList list = xmlNode.SelectNodes("event");

            m_Types = new Type[list.Count];
            m_Names = new string[list.Count];

            for (int index = 0; index < list.Count; index++)
            {
                var key = XmlExtensions.GetStringAttribute(list[index], "key", string.Empty);
                var type = XmlExtensions.GetStringAttribute(list[index], "type", string.Empty);

                m_Names[index] = key;

                switch (type)
                {
                    case "string[]":
                        m_Types[index] = typeof(string[]);
                        break;
                    case "string":
                        m_Types[index] = typeof(string);
                        break;
                    case "int":
                        m_Types[index] = typeof(int);
                        break;
                    case "int[]":
                        m_Types[index] = typeof(int[]);
                        break;
                    case "bool":
                        m_Types[index] = typeof(bool);
                        break;
                    case "bool[]":
                        m_Types[index] = typeof(bool[]);
                        break;
                    default:
                        throw new Exception(string.Format("Type {0} not found", type));
                }
            }
        }

        public Rule CompileRule(XmlNode node, string ruleName)
        {
            XmlNodeList list = node.SelectNodes("event");

            int[] indexes = new int[list.Count];
            object[] values = new object[list.Count];
            bool[] invertFlags = new bool[list.Count];
            string[] comparsionTypes = new string[list.Count];

            for (int i = 0; i < list.Count; i++)
            {
                var key = XmlExtensions.GetStringAttribute(list[i], "key", string.Empty);
                var val = XmlExtensions.GetStringAttribute(list[i], "value", string.Empty);
                var invert = XmlExtensions.GetBoolAttribute(list[i], "invert", false);
                // The attribute is read under the name comparsionType; when it is missing, the
                // default comparison is used.
                var compType = XmlExtensions.GetStringAttribute(list[i], "comparsionType", string.Empty);

                // An unknown key gives -1, and the m_Types lookup below then throws.
                int index = Array.IndexOf(m_Names, key);

                object value = null;

                // Array types take one element value, so "int[]" with "3" yields 3, which must be in
                // the event's array. A malformed value throws from Convert.ChangeType.
                if (m_Types[index].IsArray)
                    value = Convert.ChangeType(val, m_Types[index].GetElementType());
                else
                    value = Convert.ChangeType(val, m_Types[index]);

                indexes[i] = index;
                values[i] = value;
                invertFlags[i] = invert;
                comparsionTypes[i] = compType;
            }

            return new Rule(indexes, values, invertFlags, comparsionTypes, ruleName);
        }
    }
}
