// Stand-in for the Front API: a POS terminal.
using System;

namespace Brarovo.Front.Api.Data.Organization
{
    public interface ITerminal
    {
        Guid Id { get; }
        string Name { get; }
    }
}
