/*
 * Tests how a scheme of typed event keys compiles rule conditions from XML and how the resulting
 * rule judges events. Compile puts the fixed scheme and a rule body into one document, builds the
 * Scheme from its scheme node and compiles the rule node under the name "rule". Event builds the
 * values as a positional array in the scheme's key order, which CheckEvent receives. The cases
 * cover equality, number bounds, four array comparisons, inversion, an empty rule and refused
 * types or keys.
 */
using System;
using System.Xml;
using Game.Services;
using Xunit;

namespace Tests
{
    /// <summary>J28: level rules compiled from XML event keys and checked against events.</summary>
    public class LevelRulesTests
    {
        /// <summary>
        /// Key order fixes each value's position in Event: tags 0, count 1, name 2, done 3, ids 4.
        /// The attribute spelling comparsionType is what the compiler reads.
        /// </summary>
        const string SchemeXml = "<scheme><event key='tags' type='string[]'/><event key='count' type='int'/><event key='name' type='string'/><event key='done' type='bool'/><event key='ids' type='int[]'/></scheme>";

        static Rule Compile(string conditions)
        {
            var doc = new XmlDocument();
            doc.LoadXml("<root>" + SchemeXml + "<rule>" + conditions + "</rule></root>");
            var scheme = new Scheme(doc.SelectSingleNode("root/scheme"));
            return scheme.CompileRule(doc.SelectSingleNode("root/rule"), "rule");
        }

        /// <summary>
        /// ids defaults to null, so tests that do not check ids leave that slot empty.
        /// </summary>
        static object[] Event(string[] tags, int count, string name, bool done, int[] ids = null)
        {
            return new object[] { tags, count, name, done, ids };
        }

        [Fact]
        public void J28_RuleFromXmlMatchesEventsThatMeetEveryCondition()
        {
            var rule = Compile("<event key='name' value='Bridge'/><event key='count' value='3' comparsionType='gte'/><event key='done' value='true'/>");

            Assert.Equal("rule", rule.name);
            // "Bridge" matches "bridge", so string equality ignores case; 4 meets gte 3.
            Assert.True(rule.CheckEvent(Event(new string[0], 4, "bridge", true)));
            Assert.False(rule.CheckEvent(Event(new string[0], 4, "tree", true)));
            Assert.False(rule.CheckEvent(Event(new string[0], 4, "bridge", false)));
        }

        [Fact]
        public void NumberComparisonsIncludeTheirBound()
        {
            var gte = Compile("<event key='count' value='3' comparsionType='gte'/>");
            var lte = Compile("<event key='count' value='3' comparsionType='lte'/>");

            // Each bound is inclusive: 3 passes both gte 3 and lte 3, while 2 and 4 fall outside.
            Assert.True(gte.CheckEvent(Event(null, 3, null, false)));
            Assert.False(gte.CheckEvent(Event(null, 2, null, false)));
            Assert.True(lte.CheckEvent(Event(null, 3, null, false)));
            Assert.False(lte.CheckEvent(Event(null, 4, null, false)));
        }

        [Fact]
        public void ArrayComparisonTypes()
        {
            // Without a comparison type, an array key passes when the array contains the value.
            var contains = Compile("<event key='tags' value='wood'/>");
            var only = Compile("<event key='tags' value='wood' comparsionType='only'/>");
            // The empty entry between the commas is part of the value; an empty event array
            // passes, and "food" outside the list fails.
            var anyOf = Compile("<event key='tags' value='wood,,stone' comparsionType='onlyanyofthis'/>");
            var exact = Compile("<event key='tags' value='wood,stone' comparsionType='onlyarray'/>");

            Assert.True(contains.CheckEvent(Event(new[] { "stone", "wood" }, 0, null, false)));
            Assert.False(contains.CheckEvent(Event(new[] { "stone" }, 0, null, false)));
            Assert.True(only.CheckEvent(Event(new[] { "wood" }, 0, null, false)));
            Assert.False(only.CheckEvent(Event(new[] { "wood", "stone" }, 0, null, false)));
            Assert.True(anyOf.CheckEvent(Event(new[] { "stone", "wood" }, 0, null, false)));
            Assert.True(anyOf.CheckEvent(Event(new string[0], 0, null, false)));
            Assert.False(anyOf.CheckEvent(Event(new[] { "wood", "food" }, 0, null, false)));
            // onlyarray ignores order but needs the same members, no fewer and no more.
            Assert.True(exact.CheckEvent(Event(new[] { "stone", "wood" }, 0, null, false)));
            Assert.False(exact.CheckEvent(Event(new[] { "wood" }, 0, null, false)));
            Assert.False(exact.CheckEvent(Event(new[] { "wood", "stone", "food" }, 0, null, false)));

            // Int arrays use the same contains test: 3 in {1, 3} passes, {1} fails.
            var id = Compile("<event key='ids' value='3'/>");
            Assert.True(id.CheckEvent(Event(null, 0, null, false, new[] { 1, 3 })));
            Assert.False(id.CheckEvent(Event(null, 0, null, false, new[] { 1 })));
        }

        [Fact]
        public void InvertedConditionFailsTheRuleWhenItMatches()
        {
            var rule = Compile("<event key='name' value='tree' invert='true'/><event key='done' value='true'/>");

            // "Tree" matches "tree" ignoring case, and invert turns that match into a failure of
            // the whole rule.
            Assert.False(rule.CheckEvent(Event(null, 0, "Tree", true)));
            Assert.True(rule.CheckEvent(Event(null, 0, "well", true)));
            Assert.False(rule.CheckEvent(Event(null, 0, "well", false)));
            // A rule with no conditions accepts any event.
            Assert.True(Compile(string.Empty).CheckEvent(Event(null, 0, null, false)));
        }

        [Fact]
        public void UnknownTypeOrKeyIsRefused()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<scheme><event key='x' type='float'/></scheme>");
            // Throws requires exactly Exception for the unsupported float type, while ThrowsAny
            // also accepts a derived exception for the unknown key.
            Assert.Throws<Exception>(() => new Scheme(doc.DocumentElement));
            Assert.ThrowsAny<Exception>(() => Compile("<event key='missing' value='1'/>"));
        }
    }
}
