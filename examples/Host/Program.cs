// The host's start: loads StartScreen, then runs the typed commands (standard input, or a file).
using System;
using System.IO;

namespace Hopetown.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The first argument, if given, names a file of commands; otherwise commands come from
            // standard input.
            TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
            Game.Boot("StartScreen");
            string seed = Environment.GetEnvironmentVariable("HOPETOWN_SEED");
            // When HOPETOWN_SEED is set, the random generator is seeded so runs repeat; a value
            // that is not an integer makes int.Parse throw.
            if (seed != null)
            {
                UnityEngine.Random.InitState(int.Parse(seed));
            }
            string line;
            // Stops at the end of input or once the application has quit; empty results print
            // nothing.
            while (!UnityEngine.Application.HasQuit && (line = input.ReadLine()) != null)
            {
                string printed = Commands.Execute(line);
                if (printed.Length > 0)
                {
                    Console.WriteLine(printed);
                }
            }
            return 0;
        }
    }
}
