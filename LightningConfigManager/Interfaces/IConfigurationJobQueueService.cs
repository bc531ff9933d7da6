using System;
using System.Threading;
using System.Threading.Tasks;

namespace Brarovo.Front.Api.LightningConfigManager.Interfaces
{
    /// <summary>
    /// Stores new configuration jobs and queues their ids for the job runner, one at a time.
    /// </summary>
    public interface IConfigurationJobQueueService
    {
        Task QueueJobAsync(Guid externalJobId);
        Task QueueInitialJobAsync(Guid externalJobId);
        ValueTask<int> DequeueAsync(CancellationToken cancellationToken);
    }
}
