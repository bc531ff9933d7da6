/*
 * Checks the plug-in's host-facing services against the shared PluginFixture: the wait for the
 * transport dependency and the CloudApiConnectionStatus notifications, the daily deletion of old
 * reports and artifacts, and the developer buttons in the host's plug-ins menu. Each constructor
 * calls Reset, so folders, logs, the cloud's received log and the menu start empty.
 * CloudApiConnectionStatus.Connected is static state shared by all tests, so the tests that read
 * it clear it first.
 */
using System;
using System.IO;
using System.Linq;
using Brarovo.Front.Api.LightningConfigManager.Web.Implementations;
using Xunit;

namespace LightningConfigManager.Tests;

[Collection("Plugin")]
public class HostServicesTests
{
    private readonly PluginFixture _f;

    public HostServicesTests(PluginFixture f)
    {
        _f = f;
        f.Reset();
    }

    [Fact]
    public void Without_Alive_the_start_reports_BraratroDependencyTimeout_and_Alive_sets_Connected()
    {
        // Cleared first because the fixture's constructor sent "Alive" and left it set; WaitOne(0)
        // later only samples it without waiting.
        CloudApiConnectionStatus.Connected.Reset();
        // The 300 ms timeout goes into its own settings section, and the log file is read while
        // the plug-in is still alive.
        using (_f.Start(("WaitBraratroDependencyTimeoutInMilliseconds", "300")))
        {
            Assert.Contains("braratro dependency is not ready within the timeout period of 300 milliseconds.", _f.PluginLog);
        }

        // The plug-in is disposed by now, yet "Inactive" still leaves Connected unset and logs the
        // failure, and "Alive" still sets it.
        _f.SendTransportStatus("Inactive");
        Assert.False(CloudApiConnectionStatus.Connected.WaitOne(0));
        Assert.Contains(_f.Log.Messages, m => m.Contains("Failed to establish connection with braratro dependency."));
        _f.SendTransportStatus("Alive");
        Assert.True(CloudApiConnectionStatus.Connected.WaitOne(0));
    }

    [Fact]
    public void Daily_cleanup_deletes_reports_and_artifacts_older_than_their_day_counts()
    {
        var files = new[] { _f.ReportsDirectory, _f.ArtifactsDirectory }
            .SelectMany(d => new[] { Path.Combine(Directory.CreateDirectory(d).FullName, "old.bin"), Path.Combine(d, "new.bin") }).ToList();
        files.ForEach(f => File.WriteAllText(f, "x"));
        // Only old.bin files are dated three days back, past the two-day limits set below; new.bin
        // files keep today's time and must survive.
        files.Where(f => f.EndsWith("old.bin")).ToList().ForEach(f => File.SetCreationTime(f, DateTime.Now.AddDays(-3)));

        using var plugin = _f.Start(("DeleteReportsOlderThanDays", "2"), ("DeleteArtifactOlderThanDays", "2"));

        // Polls for up to five seconds until two of the four files remain; the next line checks
        // that these are the new ones.
        Assert.True(PluginFixture.WaitUntil(() => files.Count(File.Exists) == 2, 5));
        Assert.All(files.Where(File.Exists), f => Assert.EndsWith("new.bin", f));
    }

    [Fact]
    public void DevTools_buttons_generate_unobserved_exceptions_and_raise_the_transport_notification()
    {
        using var plugin = _f.Start();
        // Maps captions to callbacks; a callback takes a tuple of the view manager to talk through
        // and a second value, passed as null here.
        var menu = _f.Operations.PluginsMenu.ToDictionary(b => b.Caption, b => b.Callback);

        // The number dialog answers 3, so the log shows the third generated exception and no
        // fourth, and the web server still answers Ping afterwards.
        var exceptions = new ScriptedViewManager(true, number: 3);
        menu["LCM: GenerateUnobservedException"]((exceptions, null));
        Assert.Contains("Unobserved Exception generated! 3", _f.Log.Messages);
        Assert.DoesNotContain("Unobserved Exception generated! 4", _f.Log.Messages);
        Assert.Equal("Success!", exceptions.Shown.Last());
        Assert.Equal("Ping!", _f.Get("/"));

        CloudApiConnectionStatus.Connected.Reset();
        var simulate = menu["LCM: Simulate braratroTransport notification"];
        // A cancelled run records one dialog title, and neither it nor a blank status typed after
        // confirming sets Connected; only a typed "Alive" does.
        var cancelled = new ScriptedViewManager(false, "Alive");
        simulate((cancelled, null));
        simulate((new ScriptedViewManager(true, " "), null));
        Assert.Single(cancelled.Shown);
        Assert.False(CloudApiConnectionStatus.Connected.WaitOne(0));
        simulate((new ScriptedViewManager(true, "Alive"), null));
        Assert.True(CloudApiConnectionStatus.Connected.WaitOne(0));
    }

    [Fact]
    public void Without_DevToolsEnabled_the_plugins_menu_gets_no_buttons()
    {
        using var plugin = _f.Start(("DevToolsEnabled", "false"));

        // Reset cleared the menu before this start, so the empty menu comes from this start alone.
        Assert.Empty(_f.Operations.PluginsMenu);
    }
}
