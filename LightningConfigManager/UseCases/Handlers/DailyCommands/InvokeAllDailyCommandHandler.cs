/*
 * Event handler for the daily cleanup. It builds a reports-deletion request and an
 * artifact-deletion request from the bound options and dispatches each one to its command handler,
 * which is resolved from a new DI scope. Reports are dispatched before artifacts. Each dispatch
 * has its own try, so a failure while resolving or running the first handler still lets the second
 * run.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.DailyCommands.DeleteOldArtifact;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.DailyCommands.DeleteOldReports;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Options;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.DailyCommands;

public class InvokeAllDailyCommandHandler: IMyEventHandler<InvokeAllDailyCommandRequest>
{
    /// <summary>
    /// A scope is created per dispatch, so scoped dependencies resolved for a command handler are
    /// disposed when that one call ends.
    /// </summary>
    private readonly IServiceScopeFactory _serviceScopeFactory;
    private readonly ILogger<InvokeAllDailyCommandHandler> _logger;
    private readonly IOptions<DeleteOldReportsHandlerOptions> _deleteOldReportOptions;
    private readonly IOptions<DeleteOldArtifactHandlerOptions> _deleteOldArtifactOptions;

    public InvokeAllDailyCommandHandler(ILogger<InvokeAllDailyCommandHandler> logger, IOptions<DeleteOldReportsHandlerOptions> deleteOldReportOptions, IServiceScopeFactory serviceScopeFactory, IOptions<DeleteOldArtifactHandlerOptions> deleteOldArtifactOptions)
    {
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        _deleteOldReportOptions = deleteOldReportOptions ?? throw new ArgumentNullException(nameof(deleteOldReportOptions));
        _serviceScopeFactory = serviceScopeFactory ?? throw new ArgumentNullException(nameof(serviceScopeFactory));
        _deleteOldArtifactOptions = deleteOldArtifactOptions ?? throw new ArgumentNullException(nameof(deleteOldArtifactOptions));
    }

    public void Handle(InvokeAllDailyCommandRequest request)
    {
        // Options are read outside the per-dispatch try, so an exception here (for example, a null
        // TargetDirectory) escapes Handle and the artifact step does not run.
        var deleteOldReportsRequest = new DeleteOldReportsRequest(_deleteOldReportOptions.Value.DeleteReportsOlderThanDays, _deleteOldReportOptions.Value.TargetDirectory.FullName);
        Handle(deleteOldReportsRequest);
        
        var deleteOldArtifactRequest = new DeleteOldArtifactRequest(_deleteOldArtifactOptions.Value.DeleteArtifactOlderThanDays, _deleteOldArtifactOptions.Value.TargetDirectory.FullName);
        Handle(deleteOldArtifactRequest);
    }
    
    /// <summary>
    /// The handler is chosen by the static request type; for example, DeleteOldReportsRequest
    /// resolves IMyCommandHandler&lt;DeleteOldReportsRequest&gt;. GetRequiredService throws when no
    /// handler is registered, and that exception is caught and logged like a handler failure.
    /// </summary>
    private void Handle<TCommandRequest>(TCommandRequest e) where TCommandRequest : IMyCommandRequest
    {
        try
        {
            using var scope = _serviceScopeFactory.CreateScope();
            var handler = scope.ServiceProvider.GetRequiredService<IMyCommandHandler<TCommandRequest>>();
            handler.Handle(e);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error handling event of type " + typeof(TCommandRequest).Name + ": " + ex.Message);
        }
    }
}
