// Stand-in for the POS host: its operations, over one terminals group and the plug-in modules
// loaded on its terminals; the plug-ins menu keeps the buttons for the host's screen to press.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.UI;

namespace Brarovo.Front.Api.StandIn
{
    public class HostOperations : IOperationService
    {
        private readonly HostTerminalsGroup _group;
        private readonly IReadOnlyList<int> _pluginModuleIds;
        private readonly ILog _log;
        private readonly ConcurrentDictionary<string, ExternalNotificationSubscription> _notifications = new();

        public HostOperations(HostTerminalsGroup group, IReadOnlyList<int> pluginModuleIds, ILog log)
        {
            _group = group;
            _pluginModuleIds = pluginModuleIds;
            _log = log;
        }

        public List<(string Caption, Action<(IViewManager, IReceiptPrinter)> Callback)> PluginsMenu { get; } = new();

        public ITerminalsGroup GetHostTerminalsGroup() => _group;

        public IReadOnlyList<ITerminal> GetTerminalsGroupTerminals(ITerminalsGroup group) =>
            group.Id == _group.Id ? _group.Terminals : Array.Empty<ITerminal>();

        public ITerminal GetTerminalById(Guid terminalId) =>
            _group.Terminals.FirstOrDefault(t => t.Id == terminalId)
            ?? throw new KeyNotFoundException($"Terminal {terminalId} is unknown to the host.");

        public IReadOnlyList<int> GetPluginModuleIds() => _pluginModuleIds;

        public void AddButtonToPluginsMenu(string caption, Action<(IViewManager, IReceiptPrinter)> callback)
        {
            lock (PluginsMenu)
            {
                PluginsMenu.Add((caption, callback));
            }
        }

        public void InvokeExternalNotification(string name, string message) => Subscription(name).Publish(message);

        public IExternalNotificationSubscription GetExternalNotificationSubscription(string name) => Subscription(name);

        private ExternalNotificationSubscription Subscription(string name) =>
            _notifications.GetOrAdd(name, n => new ExternalNotificationSubscription(n, _log));
    }
}
