// Stand-in for the POS host: undoes a subscription when disposed.
using System;

namespace Brarovo.Front.Api.StandIn
{
    public class Unsubscriber : IDisposable
    {
        private readonly Action _undo;

        public Unsubscriber(Action undo)
        {
            _undo = undo;
        }

        public void Dispose() => _undo();
    }
}
