using System;
using System.Linq;
using Example;
using Game;
using uFrame.Kernel;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Playing level1 as a player does: through the briefing and the start panel, then reading the screen and the services.</summary>
    static class LevelPlay
    {
        /// <summary>The level loaded, the briefing closed and the start panel clicked away: the clocks run, the map takes input.</summary>
        public static Session Start(string saveDir = null, string level = "level1")
        {
            var s = new Session(level, saveDir);
            s.Run("wait 2", "press ui-briefing-panel/window/close", "wait 1", "click 640 360", "wait 0.5");
            return s;
        }

        /// <summary>Runs frames until the condition holds (fails after `seconds` of game time).</summary>
        public static void Until(this Session s, Func<bool> condition, float seconds, string what)
        {
            for (float t = 0; t < seconds && !condition(); t += 0.1f)
                s.Run("wait 0.1");
            Assert.True(condition(), "not within " + seconds + " s: " + what);
        }

        public static T Get<T>(string name)
        {
            return Player.Resolve(name).GetComponent<T>();
        }

        public static T Service<T>()
        {
            return uFrameKernel.Container.Resolve<T>();
        }

        public static int Count(Resource.eType type)
        {
            return Service<ResourceManager>().GetCount(type);
        }

        public static void Publish(object e)
        {
            uFrameKernel.Instance.Publish(e);
        }

        /// <summary>The header of the red hint shown last (a refusal), or null when none was shown.</summary>
        public static string LastRefusal(this Session s)
        {
            var line = s.Events("ShowHintCmd").LastOrDefault(l => l.Contains("click=True"));
            return line == null ? null : line.Contains("overrideHeader=null") ? string.Empty : line.Split('"')[1];
        }
    }
}
