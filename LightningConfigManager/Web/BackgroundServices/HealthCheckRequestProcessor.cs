/*
 * Registers a handler for the health check request name at start and removes it at stop. Each
 * request first has its caller checked by the validator; an exception from that check leaves the
 * handler before Healthy is returned, otherwise the reply is the fixed text Healthy. No state
 * beyond the subscription handle is kept.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Brarovo.Front.Api.LightningConfigManager.Web.Implementations;

namespace Brarovo.Front.Api.LightningConfigManager.Web.BackgroundServices
{
    /// <summary>
    /// Answers the terminals' health check while the plug-in runs.
    /// </summary>
    public class HealthCheckRequestProcessor : IHostedService
    {
        public const string HealthCheckRequestName = "LightningConfigManager.HealthCheck";

        private readonly INotificationService _notificationService;
        private readonly IPosTerminalRequestValidator _validator;
        private readonly ILogger<HealthCheckRequestProcessor> _logger;
        /// <summary>
        /// Holds the registration so StopAsync can dispose it; it stays null until StartAsync runs.
        /// </summary>
        private IDisposable _subscription;

        public HealthCheckRequestProcessor(
            INotificationService notificationService,
            IPosTerminalRequestValidator validator,
            ILogger<HealthCheckRequestProcessor> logger)
        {
            _notificationService = notificationService ?? throw new ArgumentNullException(nameof(notificationService));
            _validator = validator ?? throw new ArgumentNullException(nameof(validator));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public Task StartAsync(CancellationToken cancellationToken)
        {
            _subscription = _notificationService.SubscribeOnRequest(HealthCheckRequestName, request =>
            {
                _validator.Validate(request.CallerPluginModuleId);
                return "Healthy";
            });
            _logger.LogInformation("Health check request processor started.");
            return Task.CompletedTask;
        }

        public Task StopAsync(CancellationToken cancellationToken)
        {
            // The null check lets stop run even if start never did.
            _subscription?.Dispose();
            return Task.CompletedTask;
        }
    }
}
