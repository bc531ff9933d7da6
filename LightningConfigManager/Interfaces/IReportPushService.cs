/*
 * Sends report data, given as a string, asynchronously.
 */
using System.Threading.Tasks;

namespace Brarovo.Front.Api.LightningConfigManager.Interfaces
{
    public interface IReportPushService
    {
        Task SendReport(string data);
    }
}
