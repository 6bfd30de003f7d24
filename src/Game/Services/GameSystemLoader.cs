using uFrame.Kernel;

namespace Game.Services
{
    /// <summary>
    /// Sits on the kernel object and creates the services that are plain objects, not components.
    /// </summary>
    public class GameSystemLoader : SystemLoader
    {
        public override void Load()
        {
            base.Load();
            AddService<AchievementCounterService>();
        }
    }
}
