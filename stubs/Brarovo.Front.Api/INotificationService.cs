// Stand-in for the Front API: messages between a plug-in and the plug-ins on the POS terminals.
using System;

namespace Brarovo.Front.Api
{
    public interface INotificationService
    {
        /// <summary>
        /// Tells the plug-in on a terminal something.
        /// </summary>
        void SendToTerminal(Guid terminalId, string message);

        /// <summary>
        /// Answers the requests of that name that the terminals' plug-ins send; the handler's
        /// exception reaches the caller as the answer's error.
        /// </summary>
        IDisposable SubscribeOnRequest(string requestName, Func<PluginRequest, string> handler);
    }
}
