// The start: parses the device options, starts the game and runs typed commands, one a line, from
// standard input or from a file given as argument, until the input ends or the game quits.
using System;
using System.IO;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Reads device options from the arguments, starts the game with Host.Start, then passes each
    /// input line to Host.Execute, echoing the command and printing any answer. The loop ends at
    /// the end of input or once the game asks to quit, and Main returns 0 either way.
    /// </summary>
    public static class Program
    {
        const string Usage = "usage: dotnet run --project example -- [--platform Android|IPhonePlayer|...] [--language English|Japanese|...]"
            + " [--screen WxH] [--no-vibration] [--offline] [--seed N] [--data DIR] [commands-file]";

        public static int Main(string[] args)
        {
            var o = new Options();
            string file = null;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    // An option with a value reads the next argument through ++i, so the loop
                    // skips that argument. A missing value throws.
                    case "--platform": o.Platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[++i]); break;
                    case "--language": o.Language = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), args[++i]); break;
                    case "--screen":
                        // Expects WxH such as 720x1280. A lowercase 'x' is the only separator
                        // accepted.
                        string[] size = args[++i].Split('x');
                        o.Width = int.Parse(size[0]);
                        o.Height = int.Parse(size[1]);
                        break;
                    case "--no-vibration": o.Vibration = false; break;
                    case "--offline": o.Offline = true; break;
                    case "--seed": o.Seed = int.Parse(args[++i]); break;
                    case "--data": o.DataPath = args[++i]; break;
                    case "--help": Console.WriteLine(Usage); return 0;
                    // Any other word is taken as the commands file. If several are given, the last
                    // one wins.
                    default: file = args[i]; break;
                }
            }
            // The file is opened before Start, so a bad path fails before the game runs.
            TextReader input = file == null ? Console.In : new StreamReader(file);
            Host.Start(o);
            Console.WriteLine("started; type commands (wait <s>, tap, hold <s>, key <KeyCode>, pause, resume, press <path> <Method> [arg], show)");
            string line;
            while ((line = input.ReadLine()) != null)
            {
                // Only real commands are echoed, prefixed "> ", so the transcript pairs each
                // command with its answer. Blank and '#' lines pass silently.
                if (line.Trim().Length > 0 && !line.Trim().StartsWith("#")) Console.WriteLine("> " + line.Trim());
                string answer = Host.Execute(line);
                if (answer != null) Console.WriteLine(answer);
                // Checked after every command, so no further line runs once the game has asked to
                // quit.
                if (Application.quitRequested)
                {
                    Console.WriteLine("the game quit");
                    break;
                }
            }
            return 0;
        }
    }
}
