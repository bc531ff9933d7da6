// Stands in for the cloud server's entry point: `CloudServer <folder> [port]` serves until Ctrl+C or kill.
using System;
using System.IO;
using System.Threading;

namespace CloudServer
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("Usage: CloudServer <folder> [port]");
                return 2;
            }
            int port = 5100;
            if (args.Length > 1 && !int.TryParse(args[1], out port))
            {
                Console.Error.WriteLine("Invalid port: " + args[1]);
                return 2;
            }
            if (!Directory.Exists(args[0]))
            {
                Console.Error.WriteLine("Folder not found: " + args[0]);
                return 2;
            }

            using (ManualResetEventSlim stop = new ManualResetEventSlim())
            using (CloudServerStandIn server = new CloudServerStandIn(args[0], port))
            {
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
                server.Start();
                Console.WriteLine("Cloud server stand-in serving " + server.Folder + " at " + server.BaseUrl);
                stop.Wait();
            }
            return 0;
        }
    }
}
