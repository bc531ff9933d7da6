// Stand-in for the POS host: the host's group of terminals.
using System;
using System.Collections.Generic;
using Brarovo.Front.Api.Data.Organization;

namespace Brarovo.Front.Api.StandIn
{
    public class HostTerminalsGroup : ITerminalsGroup
    {
        public HostTerminalsGroup(string name, IReadOnlyList<ITerminal> terminals)
        {
            Id = Guid.NewGuid();
            Name = name;
            Terminals = terminals;
        }

        public Guid Id { get; }
        public string Name { get; }
        public IReadOnlyList<ITerminal> Terminals { get; }
    }
}
