/*
 * Posts report text as a JSON body to one endpoint built from options, using an injected
 * HttpClient. The constructor rejects missing options, base URL or path, so a constructed instance
 * always has a target. SendReport logs the outgoing data and the response body.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Options;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Brarovo.Front.Api.LightningConfigManager.Implementation.Services
{
    public class ReportPushService : IReportPushService
    {
        private const string MediaType = "application/json";
        private readonly ILogger<ReportPushService> _logger;
        private readonly HttpClient _httpClient;
        private readonly string _fullPath;

        public ReportPushService(
            HttpClient httpClient,
            ILogger<ReportPushService> logger,
            IOptions<ReportPushServiceOptions> options)
        {
            _httpClient = httpClient ?? throw new ArgumentNullException(nameof(httpClient));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));

            if (options == null)
            {
                throw new ArgumentNullException(nameof(options));
            }

            if (string.IsNullOrEmpty(options.Value.ReportPushBaseUrl))
            {
                throw new ArgumentNullException(nameof(options.Value.ReportPushBaseUrl));
            }

            if (string.IsNullOrEmpty(options.Value.ReportPushPath))
            {
                throw new ArgumentNullException(nameof(options.Value.ReportPushPath));
            }

            // Base and path are joined as they are, with no separator added, so the slash between
            // them must come from one of the two values.
            _fullPath = $"{options.Value.ReportPushBaseUrl}{options.Value.ReportPushPath}";
        }

        /// <summary>
        /// Errors, a non-success status included, are logged and rethrown, so callers learn that
        /// delivery failed.
        /// </summary>
        public async Task SendReport(string data)
        {
            try
            {
                _logger.LogInformation("Sending report to {Url} with data: {Data}", _fullPath, data);

                // The text is sent unchanged with a JSON content type; nothing here serialises or
                // validates it.
                var content = new StringContent(data, Encoding.UTF8, MediaType);

                // The response is disposed when the method ends; the HttpClient is not, since it
                // is supplied from outside.
                using var response = await _httpClient.PostAsync(_fullPath, content);

                // The body is read and logged before the status check, so error responses are
                // recorded too.
                var responseString = await response.Content.ReadAsStringAsync();
                _logger.LogInformation("Received response: {Response}", responseString);
                // A non-success status raises HttpRequestException, which the catch below logs and
                // rethrows.
                response.EnsureSuccessStatusCode();
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error occurred while sending report: {Message}", e.Message);
                throw;
            }
        }
    }
}
