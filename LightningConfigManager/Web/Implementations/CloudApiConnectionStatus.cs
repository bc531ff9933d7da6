/*
 * Exposes a process-wide wait handle that becomes signaled once the external notification
 * subscription reports "Alive". The static constructor creates the handle unsignaled and then
 * subscribes, so later notifications drive its state.
 */
using Brarovo.Front.Api;
using System;
using System.Threading;

namespace Brarovo.Front.Api.LightningConfigManager.Web.Implementations
{
    public static class CloudApiConnectionStatus
    {
        #region Static fields and constants

        private const string CloudApiConnectionStatusNotificationSubscriptionName = "CloudApiConnectionStatus";

        #endregion

        #region Static fields

        /// <summary>
        /// Manual reset: after Set, every current and later wait returns at once until something
        /// resets it.
        /// </summary>
        public static readonly EventWaitHandle Connected;

        #endregion

        #region Constructor

        static CloudApiConnectionStatus()
        {
            // Created before subscribing so the callback never finds Connected null, even if a
            // message arrives during Subscribe.
            Connected = new EventWaitHandle(false, EventResetMode.ManualReset);
            PluginContext.Operations.GetExternalNotificationSubscription(CloudApiConnectionStatusNotificationSubscriptionName)
                .Subscribe(OnExternalNotificationSubscription);
        }

        #endregion

        #region Private static methods

        private static void OnExternalNotificationSubscription(string message)
        {
            switch (message)
            {
                case "Alive":
                    Connected.Set();
                    return;
                case "Inactive":
                default:
                    // "Inactive", null and any unrecognized message land here and throw inside the
                    // callback, leaving Connected unchanged.
                    throw new Exception("Failed to establish connection with braratro dependency.");
            }
        }

        #endregion
    }
}
