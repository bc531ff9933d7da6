// Stand-in for the Front API: notifications that plug-ins raise by name for each other.
using System;

namespace Brarovo.Front.Api
{
    public interface IExternalNotificationSubscription
    {
        IDisposable Subscribe(Action<string> onMessage);
    }
}
