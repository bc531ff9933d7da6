/*
 * At host start puts one initial job into the queue under a fresh random Guid, for the queue
 * handler to run later; stopping needs no work.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;

namespace Brarovo.Front.Api.LightningConfigManager.Web.BackgroundServices
{
    /// <summary>
    /// Queues one initial job at start: it builds an artifact from new cloud data or restores the
    /// last local one.
    /// </summary>
    public class ConfigurationJobInitializer : IHostedService
    {
        private readonly IConfigurationJobQueueService _configurationJobQueueService;
        private readonly ILogger<ConfigurationJobInitializer> _logger;

        public ConfigurationJobInitializer(
            IConfigurationJobQueueService configurationJobQueueService,
            ILogger<ConfigurationJobInitializer> logger)
        {
            _configurationJobQueueService = configurationJobQueueService ?? throw new ArgumentNullException(nameof(configurationJobQueueService));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public async Task StartAsync(CancellationToken cancellationToken)
        {
            // The same Guid is queued and logged, so the log line can be matched to the queued
            // job.
            var guid = Guid.NewGuid();
            // Host start waits for this call, so the job is queued before any hosted service
            // registered after this one starts.
            await _configurationJobQueueService.QueueInitialJobAsync(guid);
            _logger.LogInformation("Initial job {0} queued.", guid);
        }

        public Task StopAsync(CancellationToken cancellationToken)
        {
            return Task.CompletedTask;
        }
    }
}
