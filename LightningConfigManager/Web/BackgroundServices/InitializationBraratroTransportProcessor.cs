/*
 * Holds up host start until the connection signal fires or the configured number of milliseconds
 * passes. A ready connection logs and returns; a timeout builds a timeout exception only to log
 * it, so start still completes; cancellation of the start token throws instead and aborts the
 * start.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Brarovo.Front.Api.LightningConfigManager.Web.Exceptions;
using Brarovo.Front.Api.LightningConfigManager.Web.Implementations;
using Brarovo.Front.Api.LightningConfigManager.Web.Options;

namespace Brarovo.Front.Api.LightningConfigManager.Web.BackgroundServices
{
    /// <summary>
    /// Started first, so the services after it start only once the braratro transport is alive or
    /// the wait is over; a timeout is reported and the start goes on.
    /// </summary>
    public class InitializationBraratroTransportProcessor : IHostedService
    {
        private readonly CloudApiConnectionStatusWaiter _waiter;
        private readonly int _timeout;
        private readonly ILogger<InitializationBraratroTransportProcessor> _logger;

        public InitializationBraratroTransportProcessor(
            CloudApiConnectionStatusWaiter waiter,
            InitializationBraratroTransportProcessorConfiguration configuration,
            ILogger<InitializationBraratroTransportProcessor> logger)
        {
            _waiter = waiter ?? throw new ArgumentNullException(nameof(waiter));
            // The timeout is read once here; a setting of 1500 waits at most 1.5 seconds.
            _timeout = configuration.WaitBraratroDependencyTimeoutInMilliseconds;
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public async Task StartAsync(CancellationToken cancellationToken)
        {
            _logger.LogInformation("Waiting for the braratro dependency up to {0} ms.", _timeout);

            // The waiter returns false both on timeout and on cancellation, so the two cases are
            // told apart next.
            if (await _waiter.WaitAsync(_timeout, cancellationToken))
            {
                _logger.LogInformation("The braratro dependency is ready.");
                return;
            }

            // Only a cancelled start throws here; a plain timeout falls through to the error log.
            cancellationToken.ThrowIfCancellationRequested();
            var timeout = new BraratroDependencyTimeout(_timeout);
            _logger.LogError(timeout, timeout.Message);
        }

        public Task StopAsync(CancellationToken cancellationToken)
        {
            return Task.CompletedTask;
        }
    }
}
