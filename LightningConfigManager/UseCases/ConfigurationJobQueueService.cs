/*
 * QueueJobAsync and QueueInitialJobAsync have the factory build an update or an initial job, add
 * it to the repository, then write its repository id into an unbounded channel. A reader awaits
 * DequeueAsync for the next id and ids come out in the order they were written.
 */
using System;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Brarovo.Front.Api.LightningConfigManager.Entities.Models;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases;

/// <summary>
/// Stores each new job in the repository and queues its id; the queue is read in order.
/// </summary>
public class ConfigurationJobQueueService : IConfigurationJobQueueService
{
    /// <summary>
    /// Unbounded, so writes do not wait for the reader.
    /// </summary>
    private readonly Channel<int> _queue = Channel.CreateUnbounded<int>();
    private readonly IConfigurationJobFactory _factory;
    private readonly IRepository<ConfigurationJob> _repository;

    public ConfigurationJobQueueService(IConfigurationJobFactory factory, IRepository<ConfigurationJob> repository)
    {
        _factory = factory ?? throw new ArgumentNullException(nameof(factory));
        _repository = repository ?? throw new ArgumentNullException(nameof(repository));
    }

    public Task QueueJobAsync(Guid externalJobId)
    {
        return QueueAsync(_factory.CreateUpdateJob(externalJobId));
    }

    public Task QueueInitialJobAsync(Guid externalJobId)
    {
        return QueueAsync(_factory.CreateInitialJob(externalJobId));
    }

    public ValueTask<int> DequeueAsync(CancellationToken cancellationToken)
    {
        // Waits until an id is available; cancelling the token ends the wait with an
        // OperationCanceledException.
        return _queue.Reader.ReadAsync(cancellationToken);
    }

    private async Task QueueAsync(ConfigurationJob job)
    {
        // Add must come first, because the id written next is read from the job after Add and must
        // already find the job in the repository when a reader takes it.
        _repository.Add(job);
        await _queue.Writer.WriteAsync(job.Id);
    }
}
