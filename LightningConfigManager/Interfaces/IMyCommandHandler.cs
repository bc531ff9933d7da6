/*
 * Carries out a command request with no result, as CreateReportHandler does.
 */
namespace Brarovo.Front.Api.LightningConfigManager.Interfaces
{
    public interface IMyCommandHandler<in TRequest>
    {
        void Handle(TRequest request);
    }
}
