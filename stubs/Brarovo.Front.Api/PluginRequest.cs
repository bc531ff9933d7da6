// Stand-in for the Front API: a request that a terminal's plug-in sends through the host.
using System;

namespace Brarovo.Front.Api
{
    public class PluginRequest
    {
        public PluginRequest(Guid terminalId, int callerPluginModuleId, string body)
        {
            TerminalId = terminalId;
            CallerPluginModuleId = callerPluginModuleId;
            Body = body;
        }

        public Guid TerminalId { get; }
        public int CallerPluginModuleId { get; }
        public string Body { get; }
    }
}
