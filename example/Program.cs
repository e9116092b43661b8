// Starts the game through the host and reads one command a line from standard input.
using System;

namespace CloudBall.Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int seed = args.Length > 1 && args[0] == "--seed" ? int.Parse(args[1]) : Environment.TickCount;
            var host = Host.Start(seed);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string output = host.Run(line);
                if (output == null) break;
                Console.Write(output);
            }
            host.Quit();
        }
    }
}
