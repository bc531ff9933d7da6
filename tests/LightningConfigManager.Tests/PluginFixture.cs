using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using System.Xml.Linq;
using Brarovo.Front.Api;
using Brarovo.Front.Api.CloudApi.Client;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.LightningConfigManager.Web;
using Brarovo.Front.Api.LightningConfigManager.Web.Implementations;
using Brarovo.Front.Api.StandIn;
using CloudServer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LightningConfigManager.Tests;

/// <summary>
/// Gives every class marked with the "Plugin" collection the same PluginFixture instance.
/// </summary>
[CollectionDefinition("Plugin")]
public class PluginCollection : ICollectionFixture<PluginFixture>
{
}

/// <summary>
/// Does the host's part once for all tests (PluginContext is static), serves the cloud stand-in
/// on 127.0.0.1, and starts the plug-in with settings written beside its assembly.
/// </summary>
public class PluginFixture : IDisposable
{
    /// <summary>
    /// The only module id the host operations accept; TerminalTests use 55 as a module the host
    /// does not know.
    /// </summary>
    public const int TerminalModuleId = 100;
    private const string LayoutsPath = "api/internal/lposmanager/client";

    public PluginFixture()
    {
        // Auto-property initializers such as Log, Notifications and the three terminals have
        // already run, so they can be used here; PluginContext is filled before any plug-in is
        // created in Start.
        Operations = new HostOperations(new HostTerminalsGroup("group", new[] { Pos1, Pos2, Kitchen }), new[] { TerminalModuleId }, Log);
        PluginContext.Log = Log;
        PluginContext.Operations = Operations;
        PluginContext.Notifications = Notifications;
        Notifications.TerminalNotified += (id, message) => Told.Add((id, message));

        Cloud = new CloudServerStandIn(Directory.CreateTempSubdirectory("cloud").FullName, FreePort());
        Cloud.Start();
        Environment.SetEnvironmentVariable(CloudApiClient.BaseUrlVariable, Cloud.BaseUrl);
        // Reports the transport as Alive, so Connected starts set unless a test clears it.
        SendTransportStatus("Alive");
    }

    public RecordingLog Log { get; } = new();
    public HostOperations Operations { get; }
    public HostNotifications Notifications { get; } = new();
    public List<(Guid TerminalId, string Message)> Told { get; } = new();
    /// <summary>
    /// The names differ in case: with PrefixTerminal "pos", TerminalTests expect POS-1 and pos-2 to
    /// be told of a new artifact, and Kitchen-1 not.
    /// </summary>
    public ITerminal Pos1 { get; } = new HostTerminal("POS-1");
    public ITerminal Pos2 { get; } = new HostTerminal("pos-2");
    public ITerminal Kitchen { get; } = new HostTerminal("Kitchen-1");
    public CloudServerStandIn Cloud { get; }
    public HttpClient Http { get; } = new(new HttpClientHandler { UseProxy = false });
    public int Port { get; private set; }
    public string ArtifactsDirectory => Path.Combine(AppContext.BaseDirectory, "Artifacts");
    public string ReportsDirectory => Path.Combine(AppContext.BaseDirectory, "Reports");
    public string PluginLog => File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "logs", "LightningConfigManager.log"));
    /// <summary>
    /// An empty string until the cloud has received something, so tests can poll it before the
    /// first push.
    /// </summary>
    public string Received => File.Exists(Cloud.ReceivedLogPath) ? File.ReadAllText(Cloud.ReceivedLogPath) : string.Empty;

    public void SendTransportStatus(string status)
    {
        // Reading Connected forces CloudApiConnectionStatus's static initialization before the
        // notification goes out.
        _ = CloudApiConnectionStatus.Connected;
        Operations.InvokeExternalNotification("CloudApiConnectionStatus", status);
    }

    /// <summary>
    /// Empties the plug-in's folders, its log, what the cloud received and the plug-ins menu, and
    /// serves no layouts.
    /// </summary>
    public void Reset()
    {
        // Removes what earlier tests left, so an initial job finds no local artifact unless the
        // current test made one.
        foreach (var folder in new[] { ArtifactsDirectory, ReportsDirectory, Path.Combine(AppContext.BaseDirectory, "logs") })
        {
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }
        StopServingLayouts();
        // File.Delete does nothing when the file is missing, so this also works before any push.
        File.Delete(Cloud.ReceivedLogPath);
        Told.Clear();
        // Cleared so that a test sees only the buttons of its own start.
        Operations.PluginsMenu.Clear();
    }

    public void StopServingLayouts()
    {
        var folder = Path.Combine(Cloud.Folder, LayoutsPath);
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
    }

    /// <summary>
    /// Serves the three layouts with these revisions; the buttons name one image by its URL.
    /// </summary>
    public void ServeLayouts(int revision, int? codesRevision = null, string imageUrlPath = "images/a.png")
    {
        var folder = Directory.CreateDirectory(Path.Combine(Cloud.Folder, LayoutsPath)).FullName;
        File.WriteAllText(Path.Combine(folder, "buttons"),
            $"<Layout revision=\"{revision}\"><Button><Normal><Bitmap>a.png</Bitmap><Filepath>{Cloud.BaseUrl}{imageUrlPath}</Filepath></Normal></Button></Layout>");
        // codesRevision lets the codes layout differ: ServeLayouts(2, 3) serves buttons and
        // screens at revision 2 and codes at revision 3.
        File.WriteAllText(Path.Combine(folder, "codes"), $"<Layout revision=\"{codesRevision ?? revision}\" />");
        File.WriteAllText(Path.Combine(folder, "screens"), $"<Layout revision=\"{revision}\" />");
        Directory.CreateDirectory(Path.Combine(Cloud.Folder, "images"));
        File.WriteAllBytes(Path.Combine(Cloud.Folder, "images", "a.png"), new byte[] { 1, 2, 3 });
    }

    public void WriteSettings(params (string Name, string Value)[] changes)
    {
        Port = FreePort();
        var settings = new Dictionary<string, string>
        {
            ["PluginEnabled"] = "true", ["Hostname"] = "127.0.0.1", ["Port"] = Port.ToString(),
            ["WaitCreateReportInMinute"] = "1", ["PrefixTerminal"] = "pos", ["Token"] = "test-token",
            ["ReportPushBaseUrl"] = Cloud.BaseUrl.TrimEnd('/'), ["PushReportPath"] = "/push",
            ["DeleteReportsOlderThanDays"] = "30", ["DeleteArtifactOlderThanDays"] = "30", ["DevToolsEnabled"] = "true",
            ["LayoutRequestRetryCount"] = "1", ["RequestTimeoutInMilliseconds"] = "10"
        };
        // The dependency timeout lives in another section, so it is split off from the other
        // changes; it defaults to 2000 ms.
        var timeout = "2000";
        foreach (var (name, value) in changes)
        {
            // Any other name overrides or adds a CommonOptions parameter, even one the plug-in
            // does not know, as StartTests do with Colour.
            if (name == "WaitBraratroDependencyTimeoutInMilliseconds") timeout = value;
            else settings[name] = value;
        }

        new XDocument(new XElement("Settings",
            new XElement("Section", new XAttribute("name", "CommonOptions"),
                settings.Select(s => new XElement("Parameter", new XAttribute("name", s.Key), new XAttribute("value", s.Value)))),
            new XElement("Section", new XAttribute("name", "InitializationBraratroTransportProcessorConfiguration"),
                new XElement("Parameter", new XAttribute("name", "WaitBraratroDependencyTimeoutInMilliseconds"), new XAttribute("value", timeout)))))
            .Save(Path.Combine(AppContext.BaseDirectory, LightningConfigManagerPlugin.SettingsFileName));
    }

    /// <summary>
    /// Creates the plug-in as the host does and waits until its services have started and its web
    /// server listens (for a few seconds at most, as a plug-in that does not start never will).
    /// </summary>
    public LightningConfigManagerPlugin Start(params (string Name, string Value)[] changes)
    {
        WriteSettings(changes);
        var plugin = new LightningConfigManagerPlugin();
        // WaitUntil's result is ignored, so a plug-in that never listens, because it is disabled
        // or failed, still comes back after about three seconds, and tests then check Answers
        // themselves.
        plugin.Started.Wait();
        WaitUntil(() => Answers("/"), 3);
        return plugin;
    }

    public bool Answers(string path)
    {
        try
        {
            // Any HTTP status counts as an answer; only a connection failure, raised as
            // HttpRequestException, counts as none.
            Get(path);
            return true;
        }
        catch (HttpRequestException)
        {
            return false;
        }
    }

    /// <summary>
    /// Goes to the port of the last WriteSettings; the body is sent even with GET.
    /// </summary>
    public HttpResponseMessage Send(HttpMethod method, string path, string body = "") =>
        Http.Send(new HttpRequestMessage(method, $"http://127.0.0.1:{Port}{path}") { Content = new StringContent(body) });

    /// <summary>
    /// Blocks for the body and ignores the status code, so a 404 still returns its body text.
    /// </summary>
    public string Get(string path) => Send(HttpMethod.Get, path).Content.ReadAsStringAsync().Result;

    public string Post(string path) => Send(HttpMethod.Post, path).Content.ReadAsStringAsync().Result;

    /// <summary>
    /// Waits until the job with this external id (or the first job) has ended, and answers its JSON.
    /// </summary>
    public JsonElement WaitForJob(Guid? externalJobId = null)
    {
        // Up to 100 polls 100 ms apart, about ten seconds. JobStatus 2 or above counts as ended
        // (tests see 2 for done and 3 for failed), and the last matching entry is answered.
        for (var attempt = 0; attempt < 100; attempt++)
        {
            var jobs = JsonDocument.Parse(Get("/api/ConfigurationJobs")).RootElement.EnumerateArray()
                .Where(j => externalJobId == null || j.GetProperty("ExternalJobId").GetGuid() == externalJobId).ToList();
            if (jobs.Count > 0 && jobs[^1].GetProperty("Status").GetProperty("JobStatus").GetInt32() >= 2) return jobs[^1];
            Thread.Sleep(100);
        }
        throw new TimeoutException("The job did not end.");
    }

    public Guid QueueUpdate()
    {
        return Guid.Parse(Post("/api/update/"));
    }

    public static bool WaitUntil(Func<bool> condition, int seconds = 15)
    {
        // Checks every 100 ms for up to seconds × 10 tries, then returns one last check: with
        // seconds 3 that is at most 30 sleeps, about three seconds.
        for (var i = 0; i < seconds * 10 && !condition(); i++) Thread.Sleep(100);
        return condition();
    }

    public static int FreePort()
    {
        // Port 0 lets the system pick a free loopback port; it is released at once, so it is free
        // only when chosen; ReportTests also use one as an address nobody listens on.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public void Dispose()
    {
        Cloud.Dispose();
        Http.Dispose();
    }
}
