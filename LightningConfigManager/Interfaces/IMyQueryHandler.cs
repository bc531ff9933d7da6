/*
 * Answers a query request with a result of type TResult.
 */
namespace Brarovo.Front.Api.LightningConfigManager.Interfaces
{
    public interface IMyQueryHandler<in TRequest, out TResult>
    {
        TResult Handle(TRequest request);
    }
}
