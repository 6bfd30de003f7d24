using System.Linq;
using Example;
using Game;
using Game.Classes;
using Game.Components;
using Game.Services;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.LevelPlay;

namespace Tests
{
    /// <summary>J18: level_1's goals (wood 9, fetch the sword) as rows that follow the play and point at their targets.</summary>
    public class J18_GoalsTests
    {
        [Fact]
        public void J18_WoodRowCounts_SwordGoalCompletes_HoverPulsesTargets()
        {
            using (var s = LevelFlow.Open(eGameMode.CHALLENGE).Begin())
            {
                var rows = Player.Resolve("ui-goals").GetComponentsInChildren<UIGoalEntity>();
                Assert.Equal(new[] { TR._("goal.level_1.wood").Replace("{current} of {target}", "5 of 9"), TR._("goal.level_1.sword") }, rows.Select(r => r.transform.Find("Text").GetComponent<Text>().text));
                Assert.DoesNotContain(rows, r => r.GetComponent<Animator>().GetBool("isComplete"));

                // Hovering the wood row pulses what yields wood: the oak flashes.
                var oak = Player.Resolve("oak/grown").GetComponent<SpriteRenderer>();
                Assert.Equal(0f, oak.material.GetFloat("_Flash"));
                s.Run("hover ui-goals/goal(Clone)");
                Assert.True(oak.material.GetFloat("_Flash") > 0.3f);
                s.Run("hover 0 0", "wait 1");

                s.Run("click sword");
                s.Until(() => rows[1].GetComponent<Animator>().GetBool("isComplete"), 15, "the sword goal");
                Assert.Contains(s.Lines, l => l.StartsWith("event PlayFXCmd fxName=\"fx-level-target\""));

                s.Run("click oak");
                s.Until(() => Count(Resource.eType.WOOD) == 7, 20, "wood 7");
                Assert.EndsWith(": 7 of 9", rows[0].transform.Find("Text").GetComponent<Text>().text);
                Assert.False(rows[0].GetComponent<Animator>().GetBool("isComplete"));
                Assert.Empty(s.Events("LevelGameWin"));

                // The sword's finish reported once more (as a reload of a finished object does) leaves its goal done.
                Publish(new GoalEventCmd { ev = "TASK_FINISHED", data = new object[] { "sword" } });
                Publish(new PushResourcesCmd { resources = new[] { new Resource(Resource.eType.WOOD, 2) } });
                Assert.Single(s.Events("LevelGameWin"));
                Assert.Empty(Host.Errors);
            }
        }
    }
}
