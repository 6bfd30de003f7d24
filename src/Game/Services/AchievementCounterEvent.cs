/*
 * Message types for achievements: one reports an unlocked achievement, the other adds count to an
 * event's counter.
 */
namespace Game.Services
{
    public class AchievementUnlockedEvent
    {
        public AchievementCounterService.sAchievement achievement;
    }

    public class AchievementCounterEvent
    {
        public string ev;
        public int count = 1;
    }
}
