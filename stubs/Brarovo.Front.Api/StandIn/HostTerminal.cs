// Stand-in for the POS host: a terminal of its group.
using System;
using Brarovo.Front.Api.Data.Organization;

namespace Brarovo.Front.Api.StandIn
{
    public class HostTerminal : ITerminal
    {
        public HostTerminal(string name)
        {
            Id = Guid.NewGuid();
            Name = name;
        }

        public Guid Id { get; }
        public string Name { get; }
    }
}
