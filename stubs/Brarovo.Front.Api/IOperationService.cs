// Stand-in for the Front API: the host's operations that a plug-in calls.
using System;
using System.Collections.Generic;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.UI;

namespace Brarovo.Front.Api
{
    public interface IOperationService
    {
        ITerminalsGroup GetHostTerminalsGroup();
        IReadOnlyList<ITerminal> GetTerminalsGroupTerminals(ITerminalsGroup group);
        ITerminal GetTerminalById(Guid terminalId);
        /// <summary>
        /// Ids of the plug-in modules that the host has loaded on its terminals.
        /// </summary>
        IReadOnlyList<int> GetPluginModuleIds();
        void AddButtonToPluginsMenu(string caption, Action<(IViewManager, IReceiptPrinter)> callback);
        void InvokeExternalNotification(string name, string message);
        IExternalNotificationSubscription GetExternalNotificationSubscription(string name);
    }
}
