/*
 * Polls in a loop: waits five seconds, then raises the report processor event stamped with the
 * local time, in a fresh scope. The pause comes before each run, so nothing is processed in the
 * first five seconds after start. Errors from a run are logged and the loop continues; stopping
 * the host during the pause ends the service.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.Report.Events;

namespace Brarovo.Front.Api.LightningConfigManager.Web.BackgroundServices
{
    /// <summary>
    /// Checks every few seconds for completed jobs whose reports are due (ConsumerReportProcessor).
    /// </summary>
    public class ReportPushCommandInvoker : BackgroundService
    {
        /// <summary>
        /// The gap is counted from the end of each run, so with a 2-second run the checks come
        /// about every 7 seconds.
        /// </summary>
        private static readonly TimeSpan CheckInterval = TimeSpan.FromSeconds(5);
        private readonly IServiceScopeFactory _serviceScopeFactory;
        private readonly ILogger<ReportPushCommandInvoker> _logger;

        public ReportPushCommandInvoker(IServiceScopeFactory serviceScopeFactory, ILogger<ReportPushCommandInvoker> logger)
        {
            _serviceScopeFactory = serviceScopeFactory ?? throw new ArgumentNullException(nameof(serviceScopeFactory));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public override Task StartAsync(CancellationToken cancellationToken)
        {
            _logger.LogInformation("Report push command invoker started.");
            return base.StartAsync(cancellationToken);
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            while (!stoppingToken.IsCancellationRequested)
            {
                try
                {
                    await Task.Delay(CheckInterval, stoppingToken);
                }
                catch (OperationCanceledException)
                {
                    return;
                }

                try
                {
                    using var scope = _serviceScopeFactory.CreateScope();
                    scope.ServiceProvider
                        .GetRequiredService<IMyEventHandler<ConsumerReportProcessorEvent>>()
                        .Handle(new ConsumerReportProcessorEvent(DateTime.Now));
                }
                catch (Exception ex)
                {
                    // One failed check does not stop the later ones.
                    _logger.LogError(ex, ex.Message);
                }
            }
        }
    }
}
