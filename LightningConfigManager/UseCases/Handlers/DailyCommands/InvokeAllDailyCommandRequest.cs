/*
 * Parameterless event that triggers InvokeAllDailyCommandHandler to run the daily cleanup
 * commands.
 */
using Brarovo.Front.Api.LightningConfigManager.Interfaces;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.DailyCommands;

public class InvokeAllDailyCommandRequest : IMyEvent
{
    public InvokeAllDailyCommandRequest()
    {
    }
}
