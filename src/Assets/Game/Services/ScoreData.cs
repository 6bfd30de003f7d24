using System;

namespace Assets.Game.Services
{
    /// <summary>
    /// One level result: published by the win panel, numbered and stored by ScoreService
    /// (the profile keeps them as ScoreData[] per level and mode). time is in whole seconds.
    /// </summary>
    [Serializable]
    public class ScoreData
    {
        public int levelNum;
        public int pointsCount;
        public int record;
        public int starsCount;
        public int time;
    }
}
