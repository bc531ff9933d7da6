/*
 * Handles one event type; CompositeEventHandler runs every registered handler for it.
 */
namespace Brarovo.Front.Api.LightningConfigManager.Interfaces
{
    public interface IMyEventHandler<in TEvent> where TEvent : IMyEvent
    {
        void Handle(TEvent e);
    }
}
