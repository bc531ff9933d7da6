// Stand-in for the Front API: the host creates a plug-in through its parameterless constructor and
// disposes it when the host stops.
using System;

namespace Brarovo.Front.Api
{
    public interface IFrontPlugin : IDisposable
    {
    }
}
