/*
 * Collects everything the plug-in logs through the host into a concurrent queue that tests can
 * read while the plug-in writes.
 */
using System;
using System.Collections.Concurrent;
using Brarovo.Front.Api;

namespace LightningConfigManager.Tests;

/// <summary>
/// The host's log as the tests read it.
/// </summary>
public class RecordingLog : ILog
{
    public ConcurrentQueue<string> Messages { get; } = new();

    public void Info(string message) => Messages.Enqueue(message);
    public void InfoFormat(string format, params object[] args) => Messages.Enqueue(string.Format(format, args));
    public void Warn(string message) => Messages.Enqueue(message);
    /// <summary>
    /// The exception's message follows after a space; a null exception leaves a trailing space.
    /// </summary>
    public void Error(string message, Exception exception) => Messages.Enqueue(message + " " + exception?.Message);
}
