/*
 * Forwards each event to every handler given to the constructor, in their enumeration order and
 * synchronously on the caller's thread. Exceptions are caught per handler, so a handler's failure
 * never escapes Publish.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases;

/// <summary>
/// Hands a published event to every registered handler of it; one handler's failure is logged
/// and the others still run.
/// </summary>
public class CompositeEventHandler<TEvent> : IEventPublisher<TEvent> where TEvent : IMyEvent
{
    /// <summary>
    /// Enumerated anew on each Publish; an empty sequence makes Publish do nothing.
    /// </summary>
    private readonly IEnumerable<IMyEventHandler<TEvent>> _handlers;
    private readonly ILogger<CompositeEventHandler<TEvent>> _logger;

    public CompositeEventHandler(IEnumerable<IMyEventHandler<TEvent>> handlers, ILogger<CompositeEventHandler<TEvent>> logger)
    {
        _handlers = handlers ?? throw new ArgumentNullException(nameof(handlers));
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    public void Publish(TEvent e)
    {
        foreach (var handler in _handlers)
        {
            try
            {
                handler.Handle(e);
            }
            catch (Exception ex)
            {
                // The exception is logged with the handler's type and the event type's name, then
                // the loop moves on.
                _logger.LogError(ex, "Handler {0} failed on {1}.", handler.GetType().Name, typeof(TEvent).Name);
            }
        }
    }
}
