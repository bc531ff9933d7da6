// The example host: does the POS host's part and no more. It sets PluginContext with a terminals
// group, creates the plug-in, then takes typed commands for what the host's screen, the other
// plug-ins and the terminals' plug-ins do, and disposes the plug-in at the end.
using System;
using System.Linq;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.StandIn;
using Brarovo.Front.Api.LightningConfigManager.Web;

namespace ExampleHost
{
    public static class Program
    {
        /// <summary>
        /// The module id given to HostOperations as its only entry; request commands name it as
        /// MODULE.
        /// </summary>
        private const int TerminalPluginModuleId = 100;

        private const string Help = @"Commands:
  status TEXT                        the braratro transport plug-in's status (Alive, Inactive)
  notify NAME TEXT                   another plug-in raises the notification NAME
  menu                               the plug-ins menu
  press N                            press button N of the plug-ins menu
  terminals                          the host's terminals
  request TERMINAL MODULE NAME [BODY] a terminal's plug-in (module id MODULE) sends a request
  quit                               dispose the plug-in and stop";

        public static void Main()
        {
            var log = new ConsoleLog();
            var group = new HostTerminalsGroup("Host group", new ITerminal[]
            {
                new HostTerminal("POS-1"), new HostTerminal("POS-2"), new HostTerminal("Kitchen-1")
            });
            var operations = new HostOperations(group, new[] { TerminalPluginModuleId }, log);
            var notifications = new HostNotifications();
            // Prints each message the plug-in sends to a terminal, under the terminal's name
            // looked up by id.
            notifications.TerminalNotified += (id, message) =>
                Console.WriteLine($"[terminal {operations.GetTerminalById(id).Name}] told: {message}");

            // All three context members are set before the plug-in is created, so they are in
            // place when its constructor runs.
            PluginContext.Log = log;
            PluginContext.Operations = operations;
            PluginContext.Notifications = notifications;

            var plugin = new LightningConfigManagerPlugin();
            Console.WriteLine(Help);

            string line;
            // The loop ends at end of input or at "quit" with surrounding spaces ignored. Either
            // way the plug-in is disposed afterwards.
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                // Splits into at most two parts, the command and the rest of the line; e.g.
                // "notify Foo bar baz" gives "notify" and "Foo bar baz". A blank line gives no
                // parts.
                var words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                var rest = words.Length > 1 ? words[1] : string.Empty;
                try
                {
                    switch (words.FirstOrDefault())
                    {
                        // FirstOrDefault returns null for an empty word array, so blank lines do
                        // nothing.
                        case null:
                            break;
                        case "status":
                            // "status Alive" raises CloudApiConnectionStatus with "Alive" as its
                            // text.
                            operations.InvokeExternalNotification("CloudApiConnectionStatus", rest);
                            break;
                        case "notify":
                            // The first word is the notification name and the rest, spaces
                            // included, is its text. With no text, an empty string is sent.
                            var notification = rest.Split(' ', 2);
                            operations.InvokeExternalNotification(notification[0], notification.Length > 1 ? notification[1] : string.Empty);
                            break;
                        case "menu":
                            for (var i = 0; i < operations.PluginsMenu.Count; i++)
                            {
                                // Items are listed from 1, and press subtracts 1 to get back to
                                // the index.
                                Console.WriteLine($"  {i + 1}. {operations.PluginsMenu[i].Caption}");
                            }
                            break;
                        case "press":
                            // A non-number or out-of-range N throws, and the catch below prints
                            // it.
                            operations.PluginsMenu[int.Parse(rest) - 1].Callback((new ConsoleViewManager(), null));
                            break;
                        case "terminals":
                            group.Terminals.ToList().ForEach(t => Console.WriteLine($"  {t.Name} {t.Id}"));
                            break;
                        case "request":
                            Request(group, notifications, rest.Split(' ', 4));
                            break;
                        default:
                            Console.WriteLine(Help);
                            break;
                    }
                }
                catch (Exception e)
                {
                    // Any failure of a command, from parsing or from the plug-in, is printed, and
                    // the loop reads the next line.
                    Console.WriteLine($"error: {e.GetType().Name}: {e.Message}");
                }
            }

            plugin.Dispose();
            Console.WriteLine("The plug-in is disposed.");
        }

        private static void Request(HostTerminalsGroup group, HostNotifications notifications, string[] args)
        {
            // First throws when no terminal has that name; Main's catch prints it.
            var terminal = group.Terminals.First(t => t.Name == args[0]);
            // Parts are name, module id, request name and body; e.g. "POS-1 100 Ping a b" gives
            // body "a b". Fewer than three parts throws on the index.
            var answer = notifications.SendRequest(terminal.Id, int.Parse(args[1]), args[2], args.Length > 3 ? args[3] : string.Empty);
            // Answers over 120 characters are shortened; a 500-character answer shows its first 60
            // characters and "(500 characters)".
            Console.WriteLine(answer.Length > 120 ? $"answer: {answer[..60]}... ({answer.Length} characters)" : $"answer: {answer}");
        }
    }
}
