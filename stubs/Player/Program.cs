// Stands in for the Unity player (the host's part): the console program, `dotnet run --project stubs/Player`.
using System;
using System.IO;

namespace Player
{
    public static class Program
    {
        // Frames run when there is no standard input: the start, up to the login view.
        public const int UnattendedFrames = 300;

        public static int Main(string[] args)
        {
            string server = null, account = null;
            bool patch = false, debugRace = false;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--server" when i + 1 < args.Length: server = args[++i]; break;
                    case "--account" when i + 1 < args.Length: account = args[++i]; break;
                    case "--patch": patch = true; break;
                    case "--publisher" when i + 1 < args.Length: Scenes.Publisher = args[++i]; break;
                    case "--debug-race": debugRace = true; break;
                    case "-h":
                    case "--help":
                        Console.WriteLine("usage: Player [--server http://127.0.0.1:PORT] [--account NAME] [--patch] [--publisher NAME] [--debug-race]");
                        Console.WriteLine("  --server   the game server's base address (default: the game's own GlobalConstant.SERVER_LOCAL)");
                        Console.WriteLine("  --account  the identity the sign-in stand-ins (ShareSDK, QQ) hand back");
                        Console.WriteLine("  --patch    run the login scene's patch step (LoginScene.isPatch) against the server's /patch/update.xml");
                        Console.WriteLine("  --publisher  the login scene's publisher (LoginScene.publisher, e.g. QQClient: the QQ hall starts the game");
                        Console.WriteLine("             with the --account as its signed-in open id)");
                        Console.WriteLine("  --debug-race  open the race scene GameDemo with its debug flag (RaceScene.isDebug, RaceSceneDebug): no login");
                        Console.WriteLine("Reads commands from standard input; with none it runs " + UnattendedFrames + " frames and shows the screen.");
                        Console.WriteLine(PlayerHost.Help);
                        return 0;
                    default:
                        Console.Error.WriteLine("unknown option '" + args[i] + "' (--help lists them)");
                        return 2;
                }
            }

            using (var host = new PlayerHost(Console.Out))
            {
                host.Launch(server, account, patch, debugRace);
                bool echo = Console.IsInputRedirected;
                if (echo && Console.In.Peek() < 0)
                {
                    host.Frames(UnattendedFrames);
                    Console.Out.Write(host.Show());
                    host.Quit();
                    return 0;
                }
                if (!echo) Console.WriteLine("'help' lists the commands");
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    if (echo && line.Trim().Length > 0) Console.WriteLine("> " + line.Trim());
                    if (!host.Execute(line)) break;
                    Console.Out.Flush();
                }
                if (!host.QuitRequested) host.Quit();
            }
            return 0;
        }
    }
}
