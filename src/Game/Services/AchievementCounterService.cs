/*
 * Loads achievement definitions from the "achievements" config table and groups them by event
 * name. On each AchievementCounterEvent, it raises the current profile's counter for that event.
 * It then publishes AchievementUnlockedEvent for every achievement whose max that increment
 * reaches or passes. Before each increment, each achievement's count is reloaded from the profile,
 * so the stored profile counter decides progress.
 */
using Game.Classes;
using System;
using System.Collections.Generic;
using uFrame.Kernel;
using UniRx;

namespace Game.Services
{
    public class AchievementCounterService : SystemService
    {
        public class sAchievement
        {
            public string name;

            public string ev;

            public string icon;

            public int maxCount;

            public int currentCount;

            /// <summary>
            /// Returns true only on the call that crosses maxCount. For example, current 4, max 5
            /// and count 2 give true and leave 6; a later call starting at 6 gives false. The count
            /// keeps growing past the max.
            /// </summary>
            public bool Increase(int count = 1)
            {
                bool result = false;

                if (currentCount < maxCount)
                    if (currentCount + count >= maxCount)
                        result = true;

                currentCount += count;

                return result;
            }
        }

        /// <summary>
        /// Keyed by event name. Several achievements can share one event, and one counter event
        /// advances all of them.
        /// </summary>
        public Dictionary<string, List<sAchievement>> achievements = new Dictionary<string, List<sAchievement>>();

        private UserProfile currentProfile;

        public override void Setup()
        {
            base.Setup();
            currentProfile = UserProfileManager.GetInstance().GetCurrentProfile(false);
            IniDataAcessor table = ConfigDatabase.instance.GetTable("achievements");

            foreach (var name in table.GetSectionNames())
            {
                sAchievement achievement = new sAchievement()
                {
                    name = name,
                    ev = table.GetString(name, "event", string.Empty),
                    maxCount = table.GetInt(name, "count", 0),
                    icon = table.GetString(name, "icon", string.Empty),
                    currentCount = currentProfile == null ? 0 : currentProfile.GetCounter(table.GetString(name, "event", string.Empty))
                };

                if (!achievements.ContainsKey(achievement.ev))
                    achievements.Add(achievement.ev, new List<sAchievement>());

                achievements[achievement.ev].Add(achievement);
            }

            // Events that no achievement listens to are dropped here and never counted in the
            // profile.
            this.OnEvent<AchievementCounterEvent>().Subscribe(x => {
                if (achievements.ContainsKey(x.ev))
                {
                    // Before any profile exists (first start) nothing is counted.
                    currentProfile = UserProfileManager.GetInstance().GetCurrentProfile(false);
                    if (currentProfile == null)
                        return;
                    // Each achievement counts on from the current profile's own counter.
                    achievements[x.ev].ForEach(a => a.currentCount = currentProfile.GetCounter(x.ev));
                    currentProfile.IncreaseCounter(x.ev, x.count);
                    // Each achievement adds count to the value read before the profile's own
                    // increase, so the profile counter and the achievement count move together.
                    for (int i = 0; i < achievements[x.ev].Count; i++)
                    {
                        if (achievements[x.ev][i].Increase(x.count))
                        {
                            Publish(new AchievementUnlockedEvent()
                            {
                                achievement = achievements[x.ev][i]
                            });
                        }
                    }
                }
            });
        }

        [Game.Utils.WBCommand("achievetest", "Test achievement", false)]
        public static void Achievetest(object[] args)
        {
        }
    }
}
