/*
 * Wires the plugin into Microsoft dependency injection and logging. ConfigureServices registers
 * host objects, mappers, CSV report creators, two HTTP clients, command, query and event handlers
 * keyed by request type, and the hosted background services. ConfigureLogging replaces every
 * logging provider with NLog, loaded from nlog.config beside the executing assembly.
 * ConfigureMyOptions maps CommonOptions and the target and report directories onto typed option
 * classes. CommonOptions is captured in lambdas, so its values are read when a client or options
 * object is built rather than at registration.
 */
using System.IO;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using NLog;
using NLog.Config;
using NLog.Extensions.Logging;
using Brarovo.Front.Api.LightningConfigManager.Contracts;
using Brarovo.Front.Api.LightningConfigManager.Entities.Enums;
using Brarovo.Front.Api.LightningConfigManager.Entities.Models;
using Brarovo.Front.Api.LightningConfigManager.Entities.Models.ValueObjects;
using Brarovo.Front.Api.LightningConfigManager.Implementation.Mappers;
using Brarovo.Front.Api.LightningConfigManager.Implementation.Options;
using Brarovo.Front.Api.LightningConfigManager.Implementation.Services;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;
using Brarovo.Front.Api.LightningConfigManager.UseCases;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Factories;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.ConfigJob.Command;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.ConfigJob.Events;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.ConfigJob.Queries;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.ConsumerReport;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.ConsumerReport.Events;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.DailyCommands;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.DailyCommands.DeleteOldArtifact;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.DailyCommands.DeleteOldReports;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.Artifact.Queries;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.PushReport.Command;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.PushReport.Events;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.Report.Command;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.Report.Events;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.Report.Queries;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Options;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.Report;
using Brarovo.Front.Api.LightningConfigManager.Web.BackgroundServices;
using Brarovo.Front.Api.LightningConfigManager.Web.Implementations;

namespace Brarovo.Front.Api.LightningConfigManager.Web
{
    internal static class HostingExtension
    {
        /// <summary>
        /// Lifetimes differ on purpose: singletons such as the job queue and ConfigurationJob
        /// repository are shared by every scope, scoped handlers and services are created once per
        /// scope, and transient mappers and creators on each resolution.
        /// </summary>
        public static void ConfigureServices(
            this IServiceCollection sc,
            CommonOptions commonOptions
        )
        {
            // Registers the existing PluginContext objects themselves, so injected code works with
            // the host's own notification and operation services.
            sc.AddSingleton(PluginContext.Notifications);
            sc.AddSingleton(PluginContext.Operations);
            sc.AddSingleton<IConfigurationJobQueueService, ConfigurationJobQueueService>();
            sc.AddSingleton<IRepository<ConfigurationJob>, MemoryRepository<ConfigurationJob>>();
            sc.AddSingleton<IPosTerminalRequestValidator, PosTerminalRequestValidator>();
            sc.AddTransient<
                IMyMapper<ConsumerReportTypeDto, ConsumerReportType>,
                ConsumerReportTypeMapper
            >();
            sc.AddTransient<IMyMapper<ConfigurationJob, JobReportDto>, ConsumerReportMapper>();
            sc.AddTransient<
                IMyMapper<ConsumerReportInfo, ConsumerReportInfoDto>,
                ConsumerReportInfoMapper
            >();
            sc.AddTransient<IMyMapper<Api.Data.Organization.ITerminal, Entities.Models.ValueObjects.Terminal>, TerminalMapper>();
            sc.AddTransient<IConfigurationJobFactory, ConfigurationJobFactory>();
            sc.AddTransient<IConfigurationDataParser, ConfigurationDataParser>();
            sc.AddTransient<IReportCreator<JobReportDto>, CsvReportCreator<JobReportDto>>();
            sc.AddTransient<
                IReportCreator<ConsumerReportInfoDto>,
                CsvReportCreator<ConsumerReportInfoDto>
            >();
            sc.AddTransient<CloudApiConnectionStatusWaiter>();
            // The configure delegate runs whenever a ReportClient is created, adding an
            // Authorization header of "Bearer " followed by commonOptions.Token as read at that
            // moment.
            sc.AddHttpClient<IReportPushService, ReportPushService>(
                HttpClientNaming.ReportClient,
                client =>
                {
                    client.DefaultRequestHeaders.Add(
                        "Authorization",
                        "Bearer " + commonOptions.Token
                    );
                }
            );
            // The image client is registered without default headers, so it does not send the
            // report token.
            sc.AddHttpClient<IImageDownloadService, ImageDownloadService>(HttpClientNaming.ImageClient);

            // Each handler is resolved through its closed generic interface, so every request type
            // maps to one handler; a second registration for the same interface would win on
            // single resolution.
            sc.AddScoped(
                typeof(IMyCommandHandler<ConfigurationJobRequest>),
                typeof(ConfigurationJobHandler)
            );
            sc.AddScoped(typeof(IMyCommandHandler<CreateReportRequest>), typeof(CreateReportHandler));
            sc.AddScoped(typeof(IMyCommandHandler<ConsumerReportRequest>), typeof(ConsumerReportHandler));
            sc.AddScoped(typeof(IMyCommandHandler<DeleteOldReportsRequest>), typeof(DeleteOldReportsHandler));
            sc.AddScoped(typeof(IMyCommandHandler<DeleteOldArtifactRequest>), typeof(DeleteOldArtifactHandler));

            // Query handlers pair a request with its result type: most return string, the revision
            // query returns int and the artifact query raw bytes.
            sc.AddScoped(typeof(IMyQueryHandler<GetReportRequest, string>), typeof(GetReportHandler));
            sc.AddScoped(
                typeof(IMyQueryHandler<GetActualRevisionNumberRequest, int>),
                typeof(GetActualHandler)
            );
            sc.AddScoped(typeof(IMyQueryHandler<GetReportsRequest, string>), typeof(GetReportsHandler));
            sc.AddScoped(typeof(IMyQueryHandler<GetArtifactRequest, byte[]>), typeof(GetArtifactHandler));
            sc.AddScoped(typeof(IMyQueryHandler<GetConfigurationJobRequest, string>), typeof(GetConfigurationJobHandler));
            sc.AddScoped(typeof(IMyQueryHandler<GetConfigurationJobsRequest, string>), typeof(GetConfigurationJobsHandler));

            // NewArtifactCreated is published through CompositeEventHandler, while
            // PosTerminalNotifier is registered as that event's IMyEventHandler below.
            sc.AddScoped(typeof(IEventPublisher<NewArtifactCreated>), typeof(CompositeEventHandler<NewArtifactCreated>));
            sc.AddScoped(typeof(IMyEventHandler<InvokeAllDailyCommandRequest>), typeof(InvokeAllDailyCommandHandler));
            sc.AddScoped(typeof(IMyEventHandler<NewArtifactCreated>), typeof(PosTerminalNotifier));
            sc.AddScoped(typeof(IMyEventHandler<ConfigurationJobProcessed>), typeof(ReportInvoker));
            sc.AddScoped(typeof(IMyEventHandler<InvokeAllConsumerReportReadyProcessed>), typeof(CreateConsumerReportHandler));
            sc.AddScoped(typeof(IMyEventHandler<ReportPushProcessed>), typeof(ReportPushHandler));
            sc.AddScoped(typeof(IMyEventHandler<ErrorReportPushProcessed>), typeof(ErrorReportPushHandler));
            sc.AddScoped(typeof(IMyEventHandler<ConsumerReportProcessorEvent>), typeof(ConsumerReportProcessor));

            sc.AddScoped<IArtifactService, ArtifactService>();
            sc.AddScoped<ICloudApiService, CloudApiService>();
            sc.AddScoped<ICloudDataService, CloudDataService>();
            sc.AddScoped<IFileService, FileService>();
            sc.AddScoped<ITerminalProvider, PosTerminalProvider>();

            // The generic host starts hosted services in this registration order and stops them in
            // reverse order.
            sc.AddHostedService<InitializationBraratroTransportProcessor>();
            sc.AddHostedService<PosTerminalRequestProcessor>();
            sc.AddHostedService<ConfigurationJobInitializer>();
            sc.AddHostedService<HealthCheckRequestProcessor>();
            sc.AddHostedService<CommandQueueHandler>();
            sc.AddHostedService<WatsonWebService>();
            sc.AddHostedService<DailyCommandInvoker>();
            sc.AddHostedService<ReportPushCommandInvoker>();

        }

        /// <summary>
        /// Assigning LogManager.Configuration sets NLog's configuration for the whole process, not
        /// only for loggers created through this builder.
        /// </summary>
        public static void ConfigureLogging(this ILoggingBuilder loggingBuilder)
        {
            LogManager.Configuration = new XmlLoggingConfiguration(
                Path.Combine(
                    BrivoVo.ConfigurationHelpers.GetExecuteAssemblyDirectory(),
                    "nlog.config"
                )
            );

            // Providers must be cleared before AddNLog; the other order would remove NLog as well,
            // leaving no output.
            loggingBuilder.ClearProviders();
            loggingBuilder.AddNLog();
        }

        /// <summary>
        /// Only a null commonOptions is rejected immediately; the string checks below sit inside
        /// Configure delegates and run when each options type is first resolved.
        /// </summary>
        public static void ConfigureMyOptions(
            this IServiceCollection serviceCollection,
            CommonOptions commonOptions
        )
        {
            if (commonOptions == null)
            {
                throw new System.ArgumentNullException(nameof(commonOptions));
            }

            // Both paths are computed once and shared: reportDirectory feeds report creation and
            // old-report deletion, targetDirectory feeds artifacts and old-artifact deletion, so
            // cleanup works on the folders the writers use.
            var targetDirectory = DirectoryHelpers.GetTargetDirectory();
            var reportDirectory = DirectoryHelpers.GetReportDirectory();

            // Registering the validator and calling AddOptionsWithValidateOnStart makes these
            // options be checked when the host starts, so a failure stops startup instead of the
            // first job.
            serviceCollection
                .AddSingleton<
                    IValidateOptions<ConfigurationJobHandlerOptions>,
                    ConfigurationJobHandlerOptionsValidation
                >()
                .AddOptionsWithValidateOnStart<ConfigurationJobHandlerOptions>()
                .Configure(opt =>
                {
                    // CreateDirectory returns a DirectoryInfo for the temp path and does not fail
                    // when the folder already exists.
                    opt.TempDirectory = Directory.CreateDirectory(Path.GetTempPath());
                    opt.ImageSubDirectory = "Assets/ProductAssets";
                });
             serviceCollection
                .AddSingleton<
                    IValidateOptions<CreateReportHandlerOptions>,
                    CreateReportHandlerOptionsValidation
                >()
                .AddOptionsWithValidateOnStart<CreateReportHandlerOptions>()
                .Configure(opt =>
                {
                    opt.TargetDirectory = reportDirectory;
                });
            // This and the following option types have no validator registered here, so their
            // values are copied without startup checks.
            serviceCollection
                .AddOptions<ArtifactsServiceOptions>()
                .Configure(opt =>
                {
                    opt.ArtifactsDirectory = targetDirectory;
                });
            serviceCollection
                .AddOptions<ConsumerReportProcessorOptions>()
                .Configure(opt =>
                {
                    // Copied unchanged, so a setting of 15 gives ReportWaitTime 15.
                    opt.ReportWaitTime = commonOptions.WaitCreateReportInMinute;
                });
            serviceCollection
                .AddOptions<TerminalServiceOptions>()
                .Configure(opt =>
                {
                    // Null or empty PrefixTerminal throws ArgumentException when
                    // TerminalServiceOptions is first built; the message is the property name
                    // only.
                    if (string.IsNullOrEmpty(commonOptions.PrefixTerminal))
                    {
                        throw new System.ArgumentException(nameof(commonOptions.PrefixTerminal));
                    }
                    opt.PrefixTerminal = commonOptions.PrefixTerminal;

                });
            serviceCollection
                .AddOptions<ReportPushServiceOptions>()
                .Configure(opt =>
                {
                    // The base URL is checked first, so when both values are empty only the
                    // base-URL exception is raised; neither is checked for URL format.
                    if (string.IsNullOrEmpty(commonOptions.ReportPushBaseUrl))
                    {
                        throw new System.ArgumentException(nameof(commonOptions.ReportPushBaseUrl));
                    }
                    opt.ReportPushBaseUrl = commonOptions.ReportPushBaseUrl;
                    if (string.IsNullOrEmpty(commonOptions.PushReportPath))
                    {
                        throw new System.ArgumentException(nameof(commonOptions.PushReportPath));
                    }
                    opt.ReportPushPath = commonOptions.PushReportPath;
                });
            serviceCollection
                .AddOptions<DeleteOldReportsHandlerOptions>()
                .Configure(opt =>
                {
                    // Day counts are copied as given; zero or negative values are not rejected
                    // here.
                    opt.DeleteReportsOlderThanDays = commonOptions.DeleteReportsOlderThanDays;
                    opt.TargetDirectory = reportDirectory;
                });
             serviceCollection
                .AddOptions<DeleteOldArtifactHandlerOptions>()
                .Configure(opt =>
                {
                    opt.DeleteArtifactOlderThanDays = commonOptions.DeleteArtifactOlderThanDays;
                    opt.TargetDirectory = targetDirectory;
                });
             serviceCollection
                .AddOptions<CloudApiServiceOptions>()
                .Configure(opt =>
                {
                    // Retry count and timeout are passed through unchanged, with no range check in
                    // this method.
                    opt.LayoutRequestRetryCount = commonOptions.LayoutRequestRetryCount;
                    opt.RequestTimeoutInMilliseconds = commonOptions.RequestTimeoutInMilliseconds;
                });
        }
    }
}
