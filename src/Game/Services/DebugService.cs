namespace Game.Services
{
    public static class DebugService
    {
        /// <summary>
        /// Debug switch: every level of the map is unlocked.
        /// </summary>
        public static bool openmap = false;
    }
}
