/*
 * Publishes an event to its handlers; CompositeEventHandler implements it.
 */
namespace Brarovo.Front.Api.LightningConfigManager.Interfaces
{
    public interface IEventPublisher<in TEvent> where TEvent : IMyEvent
    {
        void Publish(TEvent e);
    }
}
