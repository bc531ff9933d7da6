/*
 * Builds and starts the plug-in's service host from a settings file beside the assembly. The
 * constructor reads the common options, stops early when the plug-in is disabled, and otherwise
 * builds the host with scope and build-time validation and launches its start without waiting; any
 * failure along the way is logged, not thrown. Dispose cancels a start still in progress, waits
 * for it, then stops and disposes the host if one was built.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Brarovo.Front.Api.LightningConfigManager.Web.Options;

namespace Brarovo.Front.Api.LightningConfigManager.Web
{
    /// <summary>
    /// The plug-in that the host creates: reads its settings beside the assembly and, when
    /// enabled, starts the service host in the background; Dispose stops it.
    /// </summary>
    public class LightningConfigManagerPlugin : IFrontPlugin
    {
        public const string SettingsFileName = "LightningConfigManager.config.xml";

        private readonly CancellationTokenSource _startCancellation = new();
        private readonly IHost _host;
        /// <summary>
        /// Starts as a completed task, so Started and Dispose work even when the host was never
        /// started.
        /// </summary>
        private readonly Task _start = Task.CompletedTask;

        public LightningConfigManagerPlugin()
        {
            try
            {
                var settings = new BrivoVo.BrivoVo(Path.Combine(BrivoVo.ConfigurationHelpers.GetExecuteAssemblyDirectory(), SettingsFileName));
                var commonOptions = settings.GetSection<CommonOptions>(nameof(CommonOptions));
                if (!commonOptions.PluginEnabled)
                {
                    PluginContext.Log.Info("LightningConfigManager is disabled in its settings.");
                    return;
                }

                var transportConfiguration = settings.GetSection<InitializationBraratroTransportProcessorConfiguration>(
                    nameof(InitializationBraratroTransportProcessorConfiguration));

                _host = new HostBuilder()
                    .UseDefaultServiceProvider(o =>
                    {
                        o.ValidateScopes = true;
                        // ValidateOnBuild makes Build fail when a registered service cannot be
                        // created, and the catch below logs that failure.
                        o.ValidateOnBuild = true;
                    })
                    .ConfigureLogging(loggingBuilder => loggingBuilder.ConfigureLogging())
                    .ConfigureServices(sc =>
                    {
                        sc.AddSingleton(commonOptions);
                        sc.AddSingleton(transportConfiguration);
                        sc.ConfigureMyOptions(commonOptions);
                        sc.ConfigureServices(commonOptions);
                    })
                    .Build();

                if (commonOptions.DevToolsEnabled)
                {
                    DevTools.SafeRegisterCommands();
                }

                // The task is stored, not awaited, so the constructor returns while hosted
                // services are still starting.
                _start = StartAsync();
            }
            catch (Exception e)
            {
                PluginContext.Log.Error("LightningConfigManager failed to start: " + e.Message, e);
            }
        }

        /// <summary>
        /// Ends when every hosted service has started, or the start failed.
        /// </summary>
        public Task Started => _start;

        public void Dispose()
        {
            _startCancellation.Cancel();
            // Waiting after Cancel lets a pending start finish or give up before StopAsync runs;
            // StartAsync catches its own exceptions, so this Wait does not throw from a failed
            // start.
            _start.Wait();
            if (_host != null)
            {
                _host.StopAsync().Wait();
                _host.Dispose();
            }
        }

        private async Task StartAsync()
        {
            try
            {
                await _host.StartAsync(_startCancellation.Token);
                PluginContext.Log.Info("LightningConfigManager started.");
            }
            catch (Exception e)
            {
                PluginContext.Log.Error("LightningConfigManager failed to start: " + e.Message, e);
            }
        }
    }
}
