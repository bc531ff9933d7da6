/*
 * Marker for the events that IEventPublisher and IMyEventHandler accept.
 */
namespace Brarovo.Front.Api.LightningConfigManager.Interfaces
{
    public interface IMyEvent
    {
    }
}
