using System;

namespace Example
{
    /// <summary>
    /// The program's start: `Example [scene]` (default init). Reads one command per line from standard input
    /// (wait, click, rclick, hover, press, type, key, show, load, quit) and ends at quit or at the end of input.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var player = new Player(Console.Out);
            player.Start(args.Length > 0 ? args[0] : "init");
            string line;
            while ((line = Console.ReadLine()) != null)
                if (!player.Execute(line))
                    break;
            return 0;
        }
    }
}
