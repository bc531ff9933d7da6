/*
 * Hosts an HTTP server inside the generic host's background-service lifecycle. Its routes queue
 * configuration jobs, and read jobs and reports back as JSON strings. The constructor builds the
 * server and its route table from CommonOptions, and ExecuteAsync starts it with the host's
 * stopping token. The update routes take a GUID from the URL or generate one, pass it to the job
 * queue service and echo it back as plain text. The query and report routes resolve their service
 * from a new DI scope on each request, so scoped services live only for that request, and failures
 * become 404 or 500 responses.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Exceptions;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.ConfigJob.Queries;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.Report.Queries;
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using WatsonWebserver;
using WatsonWebserver.Core;
using WatsonWebserver.Extensions.HostBuilderExtension;
using HostBuilder = WatsonWebserver.Extensions.HostBuilderExtension.HostBuilder;

namespace Brarovo.Front.Api.LightningConfigManager.Web.BackgroundServices
{
    public class WatsonWebService : BackgroundService
    {
        /// <summary>
        /// Built once in the constructor; ExecuteAsync logs its Settings.Prefix and then starts it.
        /// </summary>
        private readonly Webserver _server;
        private readonly ILogger<WatsonWebService> _logger;
        /// <summary>
        /// Held directly, unlike the query handlers and the report push service, which are resolved
        /// per request from scopes made by _serviceScopeFactory.
        /// </summary>
        private readonly IConfigurationJobQueueService _configurationJobQueueService;
        private readonly IServiceScopeFactory _serviceScopeFactory;

        /// <summary>
        /// Generic body for 500 responses on the query routes, so exception text is not returned
        /// there; the report-send routes reply with ex.Message instead.
        /// </summary>
        private const string InternalServerErrorMessage = "Internal server error.";
        private const string ResponseContentType = "application/json";

        public WatsonWebService(
            CommonOptions commonOptions,
            ILogger<WatsonWebService> logger,
            IConfigurationJobQueueService configurationJobQueueService,
            IServiceScopeFactory serviceScopeFactory)
        {
            // Host name, port and the SSL flag are all read from commonOptions, so it is checked
            // first; the logger is checked too, while the last two dependencies are stored
            // unchecked.
            if (commonOptions == null)
            {
                throw new ArgumentNullException(nameof(commonOptions));
            }

            _logger = logger ?? throw new System.ArgumentNullException(nameof(logger));
            _configurationJobQueueService = configurationJobQueueService;
            _serviceScopeFactory = serviceScopeFactory;

            // The debug flags turn on the library's request, response, routing and access-control
            // messages, which reach the application log at Trace level through
            // InternalLoggerEventHandler.
            var settings = new WebserverSettings()
            {
                Hostname = commonOptions.Hostname,
                Port = commonOptions.Port,
                Debug = new WebserverSettings.DebugSettings
                {
                    Requests = true,
                    Responses = true,
                    Routing = true,
                    AccessControl = true
                },
                Ssl = new WebserverSettings.SslSettings
                {
                    Enable = commonOptions.SecureSchemeEnabled
                }
            };
            _logger.LogDebug("Try build server with settings: {@0}", settings);

            // DefaultRoute answers any request that no mapped route matches. The static route
            // matches its exact path, while each parameter route binds {guid} into
            // Url.Parameters["guid"] for its handler to parse.
            _server = new HostBuilder(settings, DefaultRoute)
                .MapStaticRoute(HttpMethod.POST, "/api/update/", ProcessUpdateRequestWithoutGuid)
                .MapParameteRoute(HttpMethod.POST, "/api/update/{guid}", ProcessUpdateRequestWithGuid)
                .MapParameteRoute(HttpMethod.GET, "/api/report/{guid}", GetReportByGuid)
                .MapParameteRoute(HttpMethod.GET, "/api/reports", GetReports)
                .MapParameteRoute(HttpMethod.GET, "/api/ConfigurationJob/{guid}", GetConfigurationJobById)
                .MapParameteRoute(HttpMethod.GET, "/api/ConfigurationJobs", GetConfigurationJobs)
                .MapParameteRoute(HttpMethod.GET, "/api/SendReportTest", SendPingReport) //test feature
                .MapParameteRoute(HttpMethod.POST, "/api/SendReportTest", SendReportTest) //test feature
                .Build();

            // Forwards the server's internal log messages into ILogger.
            _server.Events.Logger += InternalLoggerEventHandler;
        }

        /// <summary>
        /// Reads the whole request body as text and hands it unchanged to the report push service,
        /// replying with fixed text once SendReport completes; any failure gives a 500 carrying the
        /// exception message.
        /// </summary>
        private async Task SendReportTest(HttpContextBase ctx)
        {
            try
            {
                using (StreamReader reader = new StreamReader(ctx.Request.Data))
                {
                    var json = await reader.ReadToEndAsync();

                    _logger.LogInformation("Request Body: {@Body}", json);

                    using (var scope = _serviceScopeFactory.CreateScope())
                    {
                        var reportService = scope.ServiceProvider.GetRequiredService<IReportPushService>();
                        await reportService.SendReport(json);
                        await ctx.Response.Send("Report send started.");
                    }
                }
                
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.Message);
                ctx.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                await ctx.Response.Send(ex.Message);
            }
        }

        /// <summary>
        /// Works like SendReportTest but sends the fixed payload "Ping", so it needs no request
        /// body.
        /// </summary>
        private async Task SendPingReport(HttpContextBase ctx)
        {
            try
            {
                using (var scope = _serviceScopeFactory.CreateScope())
                {
                    var reportService = scope.ServiceProvider.GetRequiredService<IReportPushService>();
                    await reportService.SendReport("Ping");
                    await ctx.Response.Send("Report send started.");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.Message);
                ctx.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                await ctx.Response.Send(ex.Message);
            }
        }

        /// <summary>
        /// Resolves the job-list handler and returns its string result as JSON. There is no
        /// not-found branch, so any exception yields a 500.
        /// </summary>
        private async Task GetConfigurationJobs(HttpContextBase ctx)
        {
            try
            {
                using (var scope = _serviceScopeFactory.CreateScope())
                {
                    var handler = scope.ServiceProvider.GetRequiredService<IMyQueryHandler<GetConfigurationJobsRequest, string>>();
                    var response = handler.Handle(new GetConfigurationJobsRequest());
                    ctx.Response.ContentType = ResponseContentType;
                    await ctx.Response.Send(response);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.Message);
                ctx.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                await ctx.Response.Send(InternalServerErrorMessage);
            }
        }

        private async Task GetConfigurationJobById(HttpContextBase ctx)
        {
            try
            {
                // Parsing sits inside the try block, so a missing or malformed guid throws and
                // ends in the generic 500 branch rather than a 400.
                var guid = new Guid(ctx.Request.Url.Parameters["guid"]);

                using (var scope = _serviceScopeFactory.CreateScope())
                {
                    var handler = scope
                        .ServiceProvider
                        .GetRequiredService<IMyQueryHandler<GetConfigurationJobRequest, string>>();

                    var response = handler.Handle(new GetConfigurationJobRequest(guid));

                    ctx.Response.ContentType = ResponseContentType;
                    ctx.Response.StatusCode = (int)HttpStatusCode.OK;

                    await ctx.Response.Send(response);
                }
            }
            catch (EntityNotFoundException ex)
            {
                _logger.LogWarning(ex.Message);
                ctx.Response.StatusCode = (int)HttpStatusCode.NotFound;
                await ctx.Response.Send("Not found.");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.Message);
                ctx.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                await ctx.Response.Send(InternalServerErrorMessage);
            }
        }

        private async Task GetReports(HttpContextBase ctx)
        {
            try
            {
                using (var scope = _serviceScopeFactory.CreateScope())
                {
                    var handler = scope
                        .ServiceProvider
                        .GetRequiredService<IMyQueryHandler<GetReportsRequest, string>>();

                    var response = handler.Handle(new GetReportsRequest());

                    ctx.Response.ContentType = ResponseContentType;
                    await ctx.Response.Send(response);
                }
            }
            catch (Implementation.Exceptions.EntityNotFoundException ex)
            {
                _logger.LogWarning(ex.Message);
                ctx.Response.StatusCode = (int)HttpStatusCode.NotFound;
                await ctx.Response.Send("Not found.");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.Message);
                ctx.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                await ctx.Response.Send(InternalServerErrorMessage);
            }
        }

        private async Task GetReportByGuid(HttpContextBase ctx)
        {
            try
            {
                var guid = new Guid(ctx.Request.Url.Parameters["guid"]);

                using (var scope = _serviceScopeFactory.CreateScope())
                {
                    var handler = scope
                        .ServiceProvider
                        .GetRequiredService<IMyQueryHandler<GetReportRequest, string>>();

                    // The URL guid is used as ExternalJobId, so reports are looked up by an
                    // external job id rather than by their own key.
                    var response = handler
                        .Handle(new GetReportRequest { ExternalJobId = guid });

                    ctx.Response.ContentType = ResponseContentType;
                    ctx.Response.StatusCode = (int)HttpStatusCode.OK;

                    await ctx.Response.Send(response);
                }
            }
            catch (Implementation.Exceptions.EntityNotFoundException ex)
            {
                _logger.LogWarning(ex.Message);
                ctx.Response.StatusCode = (int)HttpStatusCode.NotFound;
                await ctx.Response.Send("Not found.");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.Message);
                ctx.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                await ctx.Response.Send(InternalServerErrorMessage);
            }
        }

        /// <summary>
        /// Empty or whitespace-only messages from the server are dropped.
        /// </summary>
        private void InternalLoggerEventHandler(string obj)
        {
            if (!string.IsNullOrWhiteSpace(obj))
            {
                this._logger.LogTrace(obj);
            }
        }

        /// <summary>
        /// Passing stoppingToken lets host shutdown reach the server. Returning a completed task
        /// lets host startup continue while the server keeps listening.
        /// </summary>
        protected override Task ExecuteAsync(CancellationToken stoppingToken)
        {
            this._logger.LogInformation("Try to listen: {0}", this._server.Settings.Prefix);

            this._server.Start(stoppingToken);

            this._logger.LogInformation("Web server started.");

            return Task.CompletedTask;
        }

        /// <summary>
        /// Replies 200 "Ping!" to any unmatched method or path, so unknown URLs never receive a
        /// 404.
        /// </summary>
        private async Task DefaultRoute(HttpContextBase ctx)
        {
            this._logger.LogTrace("Default route request. {@0}", ctx);

            ctx.Response.StatusCode = (int)HttpStatusCode.OK;
            await ctx.Response.Send("Ping!");
        }

        /// <summary>
        /// Serves POST /api/update/ without an id: a fresh random GUID becomes the job id and is
        /// returned to the caller.
        /// </summary>
        private async Task ProcessUpdateRequestWithoutGuid(HttpContextBase ctx)
        {
            this._logger.LogInformation("Update request received. {@0}", ctx);

            var guid = Guid.NewGuid();

            _logger.LogInformation("Generated guid: {1}", guid);

            await this.ProcessUpdateRequest(ctx, guid);
        }

        private async Task ProcessUpdateRequestWithGuid(HttpContextBase ctx)
        {
            this._logger.LogInformation("Update request received. {@0}", ctx);

            Guid guid;
            // Unlike the query routes, a missing or malformed guid here gets a 400. Both cases
            // send the same "missing" message.
            try
            {
                guid = new Guid(ctx.Request.Url.Parameters["guid"]);
            }
            catch (Exception ex)
            {
                this._logger.LogError(ex, "GUID is missing in the request.");

                ctx.Response.StatusCode = (int)HttpStatusCode.BadRequest;
                await ctx.Response.Send("Bad Request: GUID is missing.");
                return;
            }

            this._logger.LogInformation("Using provided GUID: {1}", guid);

            await this.ProcessUpdateRequest(ctx, guid);
        }

        /// <summary>
        /// Shared by both update routes. The job is queued before any response is written, so the
        /// caller receives the GUID only after the queue call completes. An exception from
        /// QueueJobAsync propagates out of this method, since nothing here catches it.
        /// </summary>
        private async Task ProcessUpdateRequest(HttpContextBase ctx, Guid guid)
        {
            await _configurationJobQueueService.QueueJobAsync(guid);

            ctx.Response.StatusCode = (int)HttpStatusCode.OK;
            ctx.Response.Headers.Add("Content-Type", "text/plain");

            // The "D" format writes 32 hex digits in five hyphen-separated groups (8-4-4-4-12),
            // the same form the update-with-guid route parses.
            await ctx.Response.Send(guid.ToString("D"));
        }
    }
}
