// Stand-in for the POS host: hands a named notification to every subscriber; a subscriber's
// exception is written to the host's log, as the host does.
using System;
using System.Collections.Generic;

namespace Brarovo.Front.Api.StandIn
{
    public class ExternalNotificationSubscription : IExternalNotificationSubscription
    {
        private readonly List<Action<string>> _subscribers = new List<Action<string>>();
        private readonly string _name;
        private readonly ILog _log;

        public ExternalNotificationSubscription(string name, ILog log)
        {
            _name = name;
            _log = log;
        }

        public IDisposable Subscribe(Action<string> onMessage)
        {
            lock (_subscribers)
            {
                _subscribers.Add(onMessage);
            }

            return new Unsubscriber(() => { lock (_subscribers) { _subscribers.Remove(onMessage); } });
        }

        public void Publish(string message)
        {
            Action<string>[] subscribers;
            lock (_subscribers)
            {
                subscribers = _subscribers.ToArray();
            }

            foreach (var subscriber in subscribers)
            {
                try
                {
                    subscriber(message);
                }
                catch (Exception e)
                {
                    _log.Error($"Notification '{_name}' handler failed.", e);
                }
            }
        }
    }
}
