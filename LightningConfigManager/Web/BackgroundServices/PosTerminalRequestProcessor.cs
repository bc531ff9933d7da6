/*
 * Registers three named request handlers with the notification service at start and disposes them
 * at stop. Every handler goes through Subscribe, which validates the caller, opens a fresh scope
 * and resolves the use-case handler from it, so scoped services last for one request only. Each
 * handler turns the request body into a query or command and returns a string: the revision as
 * decimal text, the artifact bytes as Base64, or the fixed text Accepted.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Brarovo.Front.Api.LightningConfigManager.Contracts;
using Brarovo.Front.Api.LightningConfigManager.Entities.Enums;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.Artifact.Queries;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.ConsumerReport;
using Brarovo.Front.Api.LightningConfigManager.Web.Implementations;

namespace Brarovo.Front.Api.LightningConfigManager.Web.BackgroundServices
{
    /// <summary>
    /// Answers the POS terminals' requests that the host hands on: the current revision, the
    /// artifact of a revision (its zip as Base64) and a consumer report. Each caller is validated
    /// first.
    /// </summary>
    public class PosTerminalRequestProcessor : IHostedService
    {
        public const string GetActualRevisionRequestName = "LightningConfigManager.GetActualRevision";
        public const string GetArtifactRequestName = "LightningConfigManager.GetArtifact";
        public const string ConsumerReportRequestName = "LightningConfigManager.ConsumerReport";

        /// <summary>
        /// Lets enum fields in report bodies be given by member name; the converter also accepts
        /// numbers by default.
        /// </summary>
        private static readonly JsonSerializerOptions JsonOptions = new() { Converters = { new JsonStringEnumConverter() } };
        private readonly INotificationService _notificationService;
        private readonly IPosTerminalRequestValidator _validator;
        private readonly IServiceScopeFactory _serviceScopeFactory;
        private readonly ILogger<PosTerminalRequestProcessor> _logger;
        /// <summary>
        /// Every registration is kept so StopAsync can dispose all of them.
        /// </summary>
        private readonly List<IDisposable> _subscriptions = new();

        public PosTerminalRequestProcessor(
            INotificationService notificationService,
            IPosTerminalRequestValidator validator,
            IServiceScopeFactory serviceScopeFactory,
            ILogger<PosTerminalRequestProcessor> logger)
        {
            _notificationService = notificationService ?? throw new ArgumentNullException(nameof(notificationService));
            _validator = validator ?? throw new ArgumentNullException(nameof(validator));
            _serviceScopeFactory = serviceScopeFactory ?? throw new ArgumentNullException(nameof(serviceScopeFactory));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public Task StartAsync(CancellationToken cancellationToken)
        {
            Subscribe(GetActualRevisionRequestName, GetActualRevision);
            Subscribe(GetArtifactRequestName, GetArtifact);
            Subscribe(ConsumerReportRequestName, AddConsumerReport);
            _logger.LogInformation("POS terminal request processor started.");
            return Task.CompletedTask;
        }

        public Task StopAsync(CancellationToken cancellationToken)
        {
            // Disposing then clearing means a second stop disposes nothing more.
            _subscriptions.ForEach(s => s.Dispose());
            _subscriptions.Clear();
            return Task.CompletedTask;
        }

        private void Subscribe(string requestName, Func<IServiceProvider, PluginRequest, string> handler)
        {
            _subscriptions.Add(_notificationService.SubscribeOnRequest(requestName, request =>
            {
                // Validation runs before the scope is made, so a refused caller causes no service
                // resolution.
                _validator.Validate(request.CallerPluginModuleId);
                // The scope is disposed once the handler has returned its string.
                using var scope = _serviceScopeFactory.CreateScope();
                return handler(scope.ServiceProvider, request);
            }));
        }

        private static string GetActualRevision(IServiceProvider services, PluginRequest request)
        {
            return services.GetRequiredService<IMyQueryHandler<GetActualRevisionNumberRequest, int>>()
                .Handle(new GetActualRevisionNumberRequest())
                .ToString();
        }

        private static string GetArtifact(IServiceProvider services, PluginRequest request)
        {
            // The body must be the revision as decimal text; for example "12" asks for revision
            // 12, and a non-number makes int.Parse throw before the query runs.
            var artifact = services.GetRequiredService<IMyQueryHandler<GetArtifactRequest, byte[]>>()
                .Handle(new GetArtifactRequest { RevisionNumber = int.Parse(request.Body) });
            return Convert.ToBase64String(artifact);
        }

        private static string AddConsumerReport(IServiceProvider services, PluginRequest request)
        {
            // The body is JSON for a ConsumerReportRequestDto; its report type is mapped from the
            // transfer enum to the domain enum before the command is built.
            var report = JsonSerializer.Deserialize<ConsumerReportRequestDto>(request.Body, JsonOptions);
            var reportType = services.GetRequiredService<IMyMapper<ConsumerReportTypeDto, ConsumerReportType>>()
                .MapTo(report.ReportType);
            services.GetRequiredService<IMyCommandHandler<ConsumerReportRequest>>()
                .Handle(new ConsumerReportRequest(request.TerminalId, report.RevisionNumber, reportType, report.Message));
            return "Accepted";
        }
    }
}
