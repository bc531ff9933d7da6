/*
 * Calls a cloud API route through CloudApiClient with a fixed revision argument of 0, retrying
 * both on exceptions and on empty responses. The attempt count and the pause between attempts come
 * from options read once in the constructor. A non-empty response is returned as is, because the
 * parser handed to the client returns its input unchanged. Once the last attempt fails, the last
 * caught exception, or a new InvalidOperationException when no attempt threw, is logged and
 * thrown.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Brarovo.Front.Api.CloudApi.Client;
using Brarovo.Front.Api.LightningConfigManager.Implementation.Options;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;
using System;
using System.Threading;

namespace Brarovo.Front.Api.LightningConfigManager.Implementation.Services
{
    public class CloudApiService : ICloudApiService
    {
        private readonly CloudApiClient _client;
        private readonly ILogger<CloudApiService> _logger;
        private readonly int _retryCount;
        private readonly int _retryTimeout;
        
        public CloudApiService(
            ILogger<CloudApiService> logger,
            IOptions<CloudApiServiceOptions> options)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _retryCount = options.Value.LayoutRequestRetryCount;
            _retryTimeout = options.Value.RequestTimeoutInMilliseconds;
            _client = new CloudApiClient();
        }

        private const int Revision = 0;
        
        public string CallWeb(string apiRoute)
        {
            Exception exception = null;
            
            // Trying request
            for (var attempt = 1; attempt <= _retryCount; attempt++)
            {
                // With a retry count of zero or less the loop body never runs, and the method
                // throws InvalidOperationException without calling the API.
                try
                {
                    var result = _client.CallWeb<object, string>(apiRoute, new { gettingRevision = Revision }, null, Parser);
                    
                    if (!string.IsNullOrEmpty(result))
                    {
                        return result; // success
                    }

                    _logger.LogWarning(
                        $"Attempt {attempt}/{_retryCount}: The method returned an empty response for route '{apiRoute}'.");
                }
                catch (Exception exc)
                {
                    exception = exc;
                    _logger.LogWarning(exc,
                        $"Attempt {attempt}/{_retryCount}: An error occurred while calling the API.");
                }

                if (attempt < _retryCount)
                {
                    // No pause follows the final attempt; with 3 attempts and 500 ms, a fully
                    // failing call waits 1 second in total before throwing.
                    Thread.Sleep(TimeSpan.FromMilliseconds(_retryTimeout));
                }
            }

            // The variable is still null only if no attempt threw, that is, every response was
            // null or empty.
            if (exception is null)
            {
                exception = new InvalidOperationException("The method returned an empty response after all retries.");
            }

            // if this failed after all tries
            _logger.LogError(exception, $"Failed to fetch data from API after {_retryCount} attempts.");
            throw exception;
        }

        static string Parser(string value) => value;
    }
}
