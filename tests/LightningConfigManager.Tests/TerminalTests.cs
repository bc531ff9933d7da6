/*
 * Checks what terminals get from the plug-in: notifications of new artifacts, and answers to
 * requests sent as POS-1 through the host's notifications. Each request names a module id, and the
 * host knows only the fixture's TerminalModuleId. Exceptions thrown by the request processors
 * reach the caller of SendRequest.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using Brarovo.Front.Api.LightningConfigManager.Implementation;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Exceptions;
using Brarovo.Front.Api.LightningConfigManager.Web.BackgroundServices;
using Brarovo.Front.Api.LightningConfigManager.Web.Implementations;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace LightningConfigManager.Tests;

[Collection("Plugin")]
public class TerminalTests
{
    private readonly PluginFixture _f;

    public TerminalTests(PluginFixture f)
    {
        _f = f;
        f.Reset();
    }

    /// <summary>
    /// Sends as POS-1 with the fixture's module id unless another is given, and returns the
    /// processor's reply.
    /// </summary>
    private string Request(string name, string body = "", int module = PluginFixture.TerminalModuleId) =>
        _f.Notifications.SendRequest(_f.Pos1.Id, module, name, body);

    [Fact]
    public void New_artifact_is_told_to_each_terminal_whose_name_starts_with_the_prefix()
    {
        _f.ServeLayouts(7);
        using var plugin = _f.Start();
        _f.WaitForJob();

        // Waits for two notifications, then requires exactly these two in this order, so Kitchen-1
        // was not told and no terminal was told twice.
        Assert.True(PluginFixture.WaitUntil(() => _f.Told.Count >= 2, 5));
        Assert.Equal(new[] { (_f.Pos1.Id, "7"), (_f.Pos2.Id, "7") }, _f.Told);
    }

    [Fact]
    public void Terminal_requests_answer_the_revision_the_artifact_a_consumer_report_and_the_health_check()
    {
        _f.ServeLayouts(4);
        using var plugin = _f.Start();
        var guid = _f.WaitForJob().GetProperty("ExternalJobId").GetGuid();

        Assert.Equal("4", Request(PosTerminalRequestProcessor.GetActualRevisionRequestName));
        // The artifact comes back Base64-encoded and must equal the bytes of 4.zip; revision 9 has
        // no job and is refused.
        Assert.Equal(File.ReadAllBytes(Path.Combine(_f.ArtifactsDirectory, "4.zip")),
            Convert.FromBase64String(Request(PosTerminalRequestProcessor.GetArtifactRequestName, "4")));
        Assert.Throws<ConfigurationJobNotFound>(() => Request(PosTerminalRequestProcessor.GetArtifactRequestName, "9"));
        Assert.Equal("Accepted", Request(PosTerminalRequestProcessor.ConsumerReportRequestName,
            "{\"RevisionNumber\":4,\"ReportType\":\"Apply\",\"Message\":\"applied\"}"));
        Assert.Equal("Healthy", Request(HealthCheckRequestProcessor.HealthCheckRequestName));

        // The Apply report appears as the job's only consumer report, from POS-1, with type 4.
        var report = _f.WaitForJob(guid).GetProperty("ConsumerReports").EnumerateArray().Single();
        Assert.Equal(_f.Pos1.Id, report.GetProperty("ConsumerId").GetGuid());
        Assert.Equal(4, report.GetProperty("ConsumerReportType").GetInt32());
    }

    [Fact]
    public void Request_of_a_module_the_host_does_not_know_is_refused_unless_the_policy_only_logs()
    {
        using var plugin = _f.Start();

        Assert.Throws<UnauthorizedAccessException>(() => Request(HealthCheckRequestProcessor.HealthCheckRequestName, module: 55));
        Assert.Throws<UnauthorizedAccessException>(() => Request(PosTerminalRequestProcessor.GetActualRevisionRequestName, module: 55));
        // With ValidationPolicyTypes.OnlyLog the same unknown module 55 passes without an
        // exception.
        new PosTerminalRequestValidator(_f.Operations, NullLogger<PosTerminalRequestValidator>.Instance, ValidationPolicyTypes.OnlyLog)
            .Validate(55);
    }

    [Fact]
    public void A_consumer_report_for_a_revision_no_job_made_is_refused()
    {
        using var plugin = _f.Start();

        Assert.Throws<ConfigurationJobNotFound>(() => Request(PosTerminalRequestProcessor.ConsumerReportRequestName,
            "{\"RevisionNumber\":8,\"ReportType\":\"Load\",\"Message\":\"x\"}"));
        // Both requests name revision 8, yet the numeric type 17 gives
        // ArgumentOutOfRangeException, so the type is refused before the missing job is.
        Assert.Throws<ArgumentOutOfRangeException>(() => Request(PosTerminalRequestProcessor.ConsumerReportRequestName,
            "{\"RevisionNumber\":8,\"ReportType\":17,\"Message\":\"x\"}"));
    }
}
