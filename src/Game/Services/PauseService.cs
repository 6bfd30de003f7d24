using uFrame.IOC;
using uFrame.Kernel;

namespace Game.Services
{
    /// <summary>
    /// The game is paused while a UI frame (a window, a panel, a prompt) sits on the input stack,
    /// the same test the level clock and the spell points use.
    /// </summary>
    public class PauseService : SystemServiceMonoBehavior
    {
        [Inject]
        public InputService inputService;

        public bool IsGamePaused()
        {
            return inputService.GetCurrentFrame() != null;
        }
    }
}
