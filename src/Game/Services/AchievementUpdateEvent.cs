/*
 * Empty message type for achievement updates; it carries no data.
 */
namespace Game.Services
{
    public class AchievementUpdateEvent
    {
    }
}
