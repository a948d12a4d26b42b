/*
 * Parses the command-line options, builds a Game that writes to standard output, and feeds it the
 * script file or standard input line by line until the input ends or the game quits. After each
 * line it writes to standard error any engine errors that appeared since the previous line.
 */
using System;
using System.IO;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// dotnet run --project player -- [--data DIR] [--seed N] [--cloud URL] [--remote-config FILE]
    /// [--screen WxH] [SCRIPT]: plays the commands of SCRIPT, or of standard input, one a line.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Defaults are the player-data folder, seed 1, a 1080x1920 screen, and no cloud URL or
            // remote config.
            string data = "player-data", cloud = null, remoteConfig = null, script = null;
            int seed = 1, width = 1080, height = 1920;
            for (int i = 0; i < args.Length; i++)
            {
                // Each option consumes the next argument. Any other argument is taken as the
                // script path, and the last one wins.
                switch (args[i])
                {
                    case "--data":
                        data = args[++i];
                        break;
                    case "--seed":
                        seed = int.Parse(args[++i]);
                        break;
                    case "--cloud":
                        cloud = args[++i];
                        break;
                    case "--remote-config":
                        // The remote-config path is made absolute here, relative to the working
                        // directory.
                        remoteConfig = Path.GetFullPath(args[++i]);
                        break;
                    case "--screen":
                        // For example, --screen 720x1280 gives width 720 and height 1280.
                        string[] size = args[++i].Split('x');
                        width = int.Parse(size[0]);
                        height = int.Parse(size[1]);
                        break;
                    default:
                        script = args[i];
                        break;
                }
            }
            TextReader input = script == null ? Console.In : new StreamReader(script);
            using (Game game = new Game(Console.Out, data, seed, cloud, remoteConfig, width, height))
            {
                int errors = 0;
                string line;
                while ((line = input.ReadLine()) != null)
                {
                    // Lines read from a script are echoed with a > prefix so the output shows
                    // which command produced it. Typed lines are not echoed, and blank lines never
                    // are.
                    if (script != null && line.Trim().Length > 0)
                    {
                        Console.WriteLine("> " + line.Trim());
                    }
                    bool going = game.Execute(line);
                    // errors counts the Engine.Errors entries already printed, so each entry is
                    // printed once.
                    for (; errors < Engine.Errors.Count; errors++)
                    {
                        Console.Error.WriteLine("error in the game: " + Engine.Errors[errors]);
                    }
                    if (!going)
                    {
                        Console.WriteLine("(the game has quit)");
                        break;
                    }
                }
            }
            // The exit code is 0 however the session ended.
            return 0;
        }
    }
}
