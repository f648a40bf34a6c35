// Stands in for the game's server: `dotnet run --project stubs/GameServer -- --port N [--seed FILE]` serves 127.0.0.1
// (HTTP on N, TCP on N+1, UDP on N+2) until Ctrl+C or SIGTERM.
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 8080;
            string seedPath = Seed.DefaultPath;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length)
                    port = int.Parse(args[++i]);
                else if (args[i] == "--seed" && i + 1 < args.Length)
                    seedPath = args[++i];
                else
                {
                    Console.Error.WriteLine("usage: GameServer --port N [--seed FILE]");
                    return 2;
                }
            }

            Server server = new Server(Seed.Load(seedPath));
            server.Start(port);
            Console.WriteLine("Game server stand-in on " + server.BaseUrl + " (TCP " + server.TcpPort + ", UDP " + server.UdpPort + ")");

            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; stop.Set(); }))
            {
                stop.WaitOne();
            }
            server.Stop();
            return 0;
        }
    }
}
