/*
 * Runs the daily command event once right away and then again after every one-day pause, each time
 * in its own scope. Errors from a run are logged and do not stop the loop; stopping the host
 * during the pause ends the service quietly.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.DailyCommands;

namespace Brarovo.Front.Api.LightningConfigManager.Web.BackgroundServices
{
    /// <summary>
    /// Runs the daily clean-up at start and then once a day.
    /// </summary>
    public class DailyCommandInvoker : BackgroundService
    {
        private readonly IServiceScopeFactory _serviceScopeFactory;
        private readonly ILogger<DailyCommandInvoker> _logger;

        public DailyCommandInvoker(IServiceScopeFactory serviceScopeFactory, ILogger<DailyCommandInvoker> logger)
        {
            _serviceScopeFactory = serviceScopeFactory ?? throw new ArgumentNullException(nameof(serviceScopeFactory));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public override Task StartAsync(CancellationToken cancellationToken)
        {
            _logger.LogInformation("Daily command invoker started.");
            return base.StartAsync(cancellationToken);
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            while (!stoppingToken.IsCancellationRequested)
            {
                try
                {
                    // A new scope per run gives each day's work freshly created scoped services
                    // and disposes them afterwards.
                    using var scope = _serviceScopeFactory.CreateScope();
                    scope.ServiceProvider
                        .GetRequiredService<IMyEventHandler<InvokeAllDailyCommandRequest>>()
                        .Handle(new InvokeAllDailyCommandRequest());
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, ex.Message);
                }

                try
                {
                    // The day is counted from the end of the previous run, so start times drift by
                    // the run's length; for example, a 2-minute run moves the next start 2 minutes
                    // later each day.
                    await Task.Delay(TimeSpan.FromDays(1), stoppingToken);
                }
                catch (OperationCanceledException)
                {
                    return;
                }
            }
        }
    }
}
