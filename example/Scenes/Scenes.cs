namespace Example
{
    /// <summary>Registers every scene the code loads by name with the engine stand-in.</summary>
    public static partial class Scenes
    {
        public static void Register()
        {
        }
    }
}
