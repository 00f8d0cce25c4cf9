// Starts the loopback servers that stand in for the game's network services: the Photon relay and the
// gift-code web service. Usage: dotnet run --project stubs/Servers -- [--photon PORT] [--web PORT]
using System;
using System.Threading;

namespace Servers
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int photonPort = Option(args, "--photon", 5055), webPort = Option(args, "--web", 8085);
            using (var relay = new PhotonRelay(photonPort))
            using (var web = new WebServices(webPort))
            {
                relay.Start();
                web.Start();
                Console.WriteLine("Photon relay on 127.0.0.1:" + relay.Port + ", web services on 127.0.0.1:" + web.Port);
                var stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                stop.Wait();
            }
        }

        private static int Option(string[] args, string name, int fallback)
        {
            int i = Array.IndexOf(args, name);
            return i >= 0 && i + 1 < args.Length ? int.Parse(args[i + 1]) : fallback;
        }
    }
}
