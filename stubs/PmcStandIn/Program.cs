/*
 * Starts the stand-in controller (see StandIn.cs) until Ctrl+C.
 * Options: --ip <advertised address> --port <tcp port> --updater-port <tcp port>
 *          --bind <listen address> --replies <file of "cmd rc [body hex]" lines>
 */
using System;
using System.Net;
using System.Threading;

namespace PmcStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var standIn = new StandIn();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                string value = args[i + 1];
                switch (args[i])
                {
                    case "--ip": standIn.Ip = value; break;
                    case "--port": standIn.TcpPort = int.Parse(value); break;
                    case "--updater-port": standIn.UpdaterTcpPort = int.Parse(value); break;
                    case "--bind": standIn.Bind = IPAddress.Parse(value); break;
                    case "--replies": standIn.LoadReplies(value); break;
                    default: Console.Error.WriteLine("unknown option " + args[i]); return;
                }
            }
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            standIn.Start();
            stop.WaitOne();
            standIn.Dispose();
        }
    }
}
