// Stand-in for the Front API: the host's log that a plug-in writes to.
using System;

namespace Brarovo.Front.Api
{
    public interface ILog
    {
        void Info(string message);
        void InfoFormat(string format, params object[] args);
        void Warn(string message);
        void Error(string message, Exception exception);
    }
}
