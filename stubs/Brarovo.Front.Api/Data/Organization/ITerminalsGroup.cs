// Stand-in for the Front API: a group of POS terminals.
using System;

namespace Brarovo.Front.Api.Data.Organization
{
    public interface ITerminalsGroup
    {
        Guid Id { get; }
        string Name { get; }
    }
}
