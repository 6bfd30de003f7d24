/*
 * Data-free markers for a level starting, being won or being lost.
 */
namespace Game.Services
{
    public class LevelGameStart
    {
    }

    public class LevelGameWin
    {
    }

    public class LevelGameLose
    {
    }
}
