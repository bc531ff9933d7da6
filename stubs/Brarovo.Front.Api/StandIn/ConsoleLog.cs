// Stand-in for the POS host: its log, written to the console.
using System;

namespace Brarovo.Front.Api.StandIn
{
    public class ConsoleLog : ILog
    {
        public void Info(string message) => Console.WriteLine("[host] INFO " + message);

        public void InfoFormat(string format, params object[] args) => Info(string.Format(format, args));

        public void Warn(string message) => Console.WriteLine("[host] WARN " + message);

        public void Error(string message, Exception exception) =>
            Console.WriteLine("[host] ERROR " + message + " " + exception?.Message);
    }
}
