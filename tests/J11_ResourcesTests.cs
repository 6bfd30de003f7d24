/*
 * Checks level1's resource counts. Both tests read the counts through the ResourceManager service
 * or Count and compare the EventResourcesChanged lines the session records. The first test changes
 * the wood by clicking the oak. The second publishes Pop and Push commands directly and then
 * checks the manager's answers.
 */
using System.Linq;
using Game;
using Game.Services;
using Xunit;
using static Tests.LevelPlay;

namespace Tests
{
    /// <summary>J11: the resource counts of a level, changed by commands, each change published.</summary>
    public class J11_ResourcesTests
    {
        [Fact]
        public void J11_LevelStartsWithItsCounts_HarvestAddsWood()
        {
            using (var s = Start())
            {
                Assert.Contains("event EventResourcesChanged Type=FOOD Count=5", s.Lines);
                Assert.Contains("event EventResourcesChanged Type=WOOD Count=5", s.Lines);
                s.Run("click oak");
                // The level starts with 5 wood, and one oak harvest adds 2, so the test waits for
                // 7.
                s.Until(() => Count(Resource.eType.WOOD) == 7, 15, "the wood brought home");
                Assert.Equal("event EventResourcesChanged Type=WOOD Count=7", s.Events("EventResourcesChanged").Last());
            }
        }

        [Fact]
        public void ResourceManager_PushPopPublishAndAnswer()
        {
            using (var s = new Session("level1"))
            {
                s.Run("wait 1");
                var manager = Service<ResourceManager>();
                Publish(new PopResourcesCmd { resources = new[] { new Resource(Resource.eType.WOOD, 3) } });
                // Taking 3 of the 5 wood leaves WOOD=2. The two one-stone entries show up as a
                // single STONE event with Count=2.
                Publish(new PushResourcesCmd { resources = new[] { new Resource(Resource.eType.STONE, 1), new Resource(Resource.eType.STONE, 1) } });
                // Skip(4) passes over the four change events published before these commands.
                Assert.Equal(new[] { "event EventResourcesChanged Type=WOOD Count=2", "event EventResourcesChanged Type=STONE Count=2" }, s.Events("EventResourcesChanged").Skip(4));
                Assert.Equal(2, manager.GetCount(Resource.eType.WOOD));
                Assert.Equal(5, manager.GetResources()[Resource.eType.FOOD]);
                // Repeated types add up; a type that falls short comes back with what it needs.
                Assert.True(manager.HasResources(new[] { new Resource(Resource.eType.WOOD, 1), new Resource(Resource.eType.WOOD, 1) }));
                // Asking for 2 and then 1 more wood needs 3, but only 2 are left, so this fails.
                Assert.False(manager.HasResources(new[] { new Resource(Resource.eType.WOOD, 2), new Resource(Resource.eType.WOOD, 1) }));
                var missing = manager.GetNotEnoughResources(new[] { new Resource(Resource.eType.WOOD, 5), new Resource(Resource.eType.FOOD, 5) });
                // WOOD reports the 5 asked for, not the shortfall of 3. FOOD is absent because 5
                // are held.
                Assert.Equal("WOOD:5", string.Join(",", missing.Select(r => r.Type + ":" + r.Count)));
            }
        }
    }
}
