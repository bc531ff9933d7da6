/*
 * Drains the job queue in a long-running loop: each dequeued job id goes to the configuration job
 * command handler, resolved from a fresh scope so scoped services live only for that job. Jobs run
 * one after another, since the next dequeue waits until the previous Handle call returns. A
 * failing job is logged and the loop goes on; cancellation while waiting on the queue ends the
 * service.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.ConfigJob.Command;

namespace Brarovo.Front.Api.LightningConfigManager.Web.BackgroundServices
{
    /// <summary>
    /// Runs the queued jobs one at a time, each in its own scope.
    /// </summary>
    public class CommandQueueHandler : BackgroundService
    {
        private readonly IConfigurationJobQueueService _configurationJobQueueService;
        private readonly IServiceScopeFactory _serviceScopeFactory;
        private readonly ILogger<CommandQueueHandler> _logger;

        public CommandQueueHandler(
            IConfigurationJobQueueService configurationJobQueueService,
            IServiceScopeFactory serviceScopeFactory,
            ILogger<CommandQueueHandler> logger)
        {
            _configurationJobQueueService = configurationJobQueueService ?? throw new ArgumentNullException(nameof(configurationJobQueueService));
            _serviceScopeFactory = serviceScopeFactory ?? throw new ArgumentNullException(nameof(serviceScopeFactory));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public override Task StartAsync(CancellationToken cancellationToken)
        {
            _logger.LogInformation("Command queue handler started.");
            return base.StartAsync(cancellationToken);
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            while (!stoppingToken.IsCancellationRequested)
            {
                int jobId;
                try
                {
                    // Waits for the next id; the stopping token cancels this wait on shutdown.
                    jobId = await _configurationJobQueueService.DequeueAsync(stoppingToken);
                }
                catch (OperationCanceledException)
                {
                    // Shutdown during the wait is a normal end, not an error.
                    return;
                }

                try
                {
                    // Disposing the scope at the end of each iteration releases that job's scoped
                    // services before the next job starts.
                    using var scope = _serviceScopeFactory.CreateScope();
                    scope.ServiceProvider
                        .GetRequiredService<IMyCommandHandler<ConfigurationJobRequest>>()
                        .Handle(new ConfigurationJobRequest { ConfigurationJobId = jobId });
                }
                catch (Exception ex)
                {
                    // Catching every exception keeps one bad job from stopping the queue; the job
                    // id is kept in the log.
                    _logger.LogError(ex, "Job {0} failed: {1}", jobId, ex.Message);
                }
            }
        }
    }
}
