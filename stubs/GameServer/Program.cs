// Stand-in for the game's server and web portal (not the real server): a console program on 127.0.0.1 only.
//
// Use from code (tests):
//   var host = new GameServer.ServerHost();
//   host.BotDelayMs = 50;                                   // optional, pause before each bot action (default 300)
//   (int tcp, int http) = host.Start(0, 0, 1, null);        // tcpPort, httpPort (0 = free port), seed, wall file or null
//   host.Command("match");                                  // an operator console line, as typed on stdin
//   host.Stop();
//   host.Log is where one short line per received message goes (default Console.Out).
// Command line: --port 9527 --http 9528 --seed N --wall FILE --botdelay MS; then console lines on stdin:
//   subsidy STATE VALUE | match [SECONDS to start, default 600] | chat SEAT TEXT | drop | liang SEAT | zahu | prize | wall FILE | help
// Wall file: tile numbers (whitespace/commas, '#' comments), optional "zhuang SEAT" (default 0 with a file), "bugang SEAT", "left N" (see Table.cs).
//   Order: the zhuang's 14 (last = its first "draw"), 13 for zhuang+1, 13 for zhuang+2, the flipped pizi, then the
//   draws in order; gang replacements come from the end. Missing tiles are appended shuffled.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 9527, http = 9528, seed = Environment.TickCount, delay = 300;
            string wall = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--http": http = int.Parse(args[i + 1]); break;
                    case "--seed": seed = int.Parse(args[i + 1]); break;
                    case "--wall": wall = args[i + 1]; break;
                    case "--botdelay": delay = int.Parse(args[i + 1]); break;
                    default: Console.Error.WriteLine("unknown argument " + args[i]); return 2;
                }
            }
            ServerHost host = new ServerHost();
            host.BotDelayMs = delay;
            (int tcp, int web) = host.Start(port, http, seed, wall);
            Console.WriteLine("server: tcp 127.0.0.1:" + tcp + " http 127.0.0.1:" + web + " seed " + seed);
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) host.Command(line);
            }) { IsBackground = true }.Start();
            host.WaitForShutdown();             // SIGTERM / Ctrl+C (stdin may be closed when started in the background)
            host.Stop();
            return 0;
        }
    }
}
