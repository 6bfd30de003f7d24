/*
 * Checks the path answers built from level1's loaded PathData. Request and Advanced publish a
 * request event and read the result stored on it, so both rely on the event being answered before
 * Publish returns. Positions are compared as Vector2, which ignores z.
 */
using System.Linq;
using Example;
using Game;
using UnityEngine;
using Xunit;
using static Tests.LevelPlay;

namespace Tests
{
    /// <summary>J15: path requests answered from level1's PathData; the bridge blocking the way until its link goes.</summary>
    public class J15_PathsTests
    {
        static Game.Classes.Path.Path Request(object from, object to)
        {
            var request = new PathRequestEvent { from = from, to = to };
            Publish(request);
            return request.result;
        }

        static Vector3 Advanced(string to, int slot)
        {
            var request = new PathAdvancedRequestEvent { from = Player.Resolve("MainBuilding"), to = Player.Resolve(to), slot = slot };
            Publish(request);
            // Only the last walk point is returned, which is where the worker in that slot ends
            // up.
            return request.result.walkPoints.Last();
        }

        [Fact]
        public void J15_PathLoaded_BridgeBlocks_OpenOnceItsLinkIsRemoved()
        {
            using (var s = new Session("level1"))
            {
                s.Run("wait 1");
                Assert.Single(s.Events("EventPathLoaded"));
                var stones = Player.Resolve("stones");
                var path = Request(Player.Resolve("MainBuilding"), stones);
                Assert.True(path.IsValid());
                // The path exists but crosses the bridge, which is reported as its blocker.
                Assert.True(path.IsBlocked());
                Assert.Equal("bridge", path.GetBlockerObject().name);
                // Even while blocked, the path still runs all the way to the stones.
                Assert.Equal((Vector2)stones.transform.position, (Vector2)path.walkPoints.Last());

                var announced = new RequestAnnouncedPointsCmd { target = Player.Resolve("ladder") };
                Publish(announced);
                // The ladder announces two points, one at y -2 and one at y 0.5.
                Assert.Equal(new[] { new Vector2(5, -2), new Vector2(5, 0.5f) }, announced.result.Select(p => (Vector2)p.transform.position));

                var mark = s.Mark();
                Publish(new PathRemoveObjectLinkCmd { target = Player.Resolve("bridge") });
                // Removing the bridge's link publishes EventPathChanged, and the same request is
                // no longer blocked.
                Assert.Contains("event EventPathChanged", s.Since(mark));
                Assert.False(Request(Player.Resolve("MainBuilding"), stones).IsBlocked());
                Assert.Empty(Host.Errors);
            }
        }

        [Fact]
        public void Paths_StartAfterTheStart_EndAtTheTargetOrItsEntryPoint()
        {
            using (var s = new Session("level1"))
            {
                s.Run("wait 1");
                // From the main building's point p0: the walk starts at the next point.
                var oak = Player.Resolve("oak");
                var path = Request(Player.Resolve("MainBuilding"), oak);
                // The path has two points: (-3.5, -2), the point after the main building's p0,
                // then the oak. p0 itself is left out.
                Assert.Equal(new[] { new Vector2(-3.5f, -2), (Vector2)oak.transform.position }, path.walkPoints.Select(p => (Vector2)p));
                Assert.False(path.IsBlocked());
                // The bridge: slot i ends at entry point i; -1 (a lone worker) the nearest one; a house at its entry.
                var bridge = Player.Resolve("bridge");
                Assert.Equal((Vector2)bridge.GetEntryPoint(0), (Vector2)Advanced("bridge", 0));
                Assert.Equal((Vector2)bridge.GetEntryPoint(1), (Vector2)Advanced("bridge", 1));
                // Slot -1 picks the nearer entry point, which from the main building is entry 0.
                Assert.Equal((Vector2)bridge.GetEntryPoint(0), (Vector2)Advanced("bridge", -1));
                Assert.Equal(new Vector2(-3.5f, 0), (Vector2)Advanced("house", 0));
                // For the oak, slot -1 ends at the oak's own position.
                Assert.Equal((Vector2)oak.transform.position, (Vector2)Advanced("oak", -1));
            }
        }
    }
}
