// Stand-in for the POS host: carries messages to the terminals' plug-ins (raised as
// TerminalNotified) and their requests, with their plug-in module ids, to the plug-in that answers
// them.
using System;
using System.Collections.Concurrent;

namespace Brarovo.Front.Api.StandIn
{
    public class HostNotifications : INotificationService
    {
        private readonly ConcurrentDictionary<string, Func<PluginRequest, string>> _handlers = new();

        public event Action<Guid, string> TerminalNotified;

        public void SendToTerminal(Guid terminalId, string message) => TerminalNotified?.Invoke(terminalId, message);

        public IDisposable SubscribeOnRequest(string requestName, Func<PluginRequest, string> handler)
        {
            _handlers[requestName] = handler;
            return new Unsubscriber(() => _handlers.TryRemove(requestName, out _));
        }

        /// <summary>
        /// What a terminal's plug-in calls; the answering plug-in's exception reaches the caller.
        /// </summary>
        public string SendRequest(Guid terminalId, int callerPluginModuleId, string requestName, string body)
        {
            if (!_handlers.TryGetValue(requestName, out var handler))
            {
                throw new InvalidOperationException($"No plug-in answers the request '{requestName}'.");
            }

            return handler(new PluginRequest(terminalId, callerPluginModuleId, body));
        }
    }
}
