/*
 * Reacts to a new artifact event by sending its revision number, as text, to each terminal the
 * provider lists, and logs one line per terminal.
 */
using System;
using Microsoft.Extensions.Logging;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.ConfigJob.Events;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases;

/// <summary>
/// Tells each POS terminal of the host's group the revision of the new artifact.
/// </summary>
public class PosTerminalNotifier : IMyEventHandler<NewArtifactCreated>
{
    private readonly ITerminalProvider _terminalProvider;
    private readonly INotificationService _notificationService;
    private readonly ILogger<PosTerminalNotifier> _logger;

    public PosTerminalNotifier(
        ITerminalProvider terminalProvider,
        INotificationService notificationService,
        ILogger<PosTerminalNotifier> logger)
    {
        _terminalProvider = terminalProvider ?? throw new ArgumentNullException(nameof(terminalProvider));
        _notificationService = notificationService ?? throw new ArgumentNullException(nameof(notificationService));
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    public void Handle(NewArtifactCreated e)
    {
        // The revision is turned into a string once and reused for every terminal.
        var revision = e.CreatedArtifact.Revision.ToString();
        // With no terminals nothing is sent or logged; if a send throws, the loop stops and the
        // later terminals are not told.
        foreach (var terminal in _terminalProvider.GetTerminals())
        {
            _notificationService.SendToTerminal(terminal.Id, revision);
            _logger.LogInformation("Terminal {0} was told of the revision {1}.", terminal.Name, revision);
        }
    }
}
