using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using Brarovo.Front.Api.LightningConfigManager.Web.BackgroundServices;
using Xunit;

namespace LightningConfigManager.Tests;

[Collection("Plugin")]
public class ReportTests
{
    private readonly PluginFixture _f;

    public ReportTests(PluginFixture f)
    {
        _f = f;
        f.Reset();
    }

    [Fact]
    public void Report_routes_answer_the_readable_job_report_and_404_for_an_unknown_guid()
    {
        using var plugin = _f.Start();
        // With no layouts and no local artifact the initial job fails; its report texts are
        // checked word for word, and /api/reports lists it first.
        var guid = _f.WaitForJob().GetProperty("ExternalJobId").GetGuid();

        var report = JsonDocument.Parse(_f.Get($"/api/report/{guid}")).RootElement;
        Assert.Equal("Инициализационная задача.", report.GetProperty("JobType").GetString());
        Assert.Equal("Завершен с ошибкой", report.GetProperty("Status").GetString());
        Assert.Equal("Файл архива не найден.", report.GetProperty("Error").GetString());
        Assert.StartsWith("Проверьте правильность пути", report.GetProperty("Recommendation").GetString());
        Assert.Equal(guid, JsonDocument.Parse(_f.Get("/api/reports")).RootElement[0].GetProperty("ExternalJobId").GetGuid());
        // An id that no job has gets 404.
        Assert.Equal(HttpStatusCode.NotFound, _f.Send(HttpMethod.Get, $"/api/report/{Guid.NewGuid()}").StatusCode);
    }

    [Fact]
    public void Failed_job_report_is_written_as_CSV_and_pushed_at_once_with_the_token()
    {
        using var plugin = _f.Start();
        var guid = _f.WaitForJob().GetProperty("ExternalJobId").GetGuid();

        Assert.True(PluginFixture.WaitUntil(() => _f.Received.Contains(guid.ToString())));
        // The push goes to ReportPushBaseUrl plus PushReportPath, with the Token as bearer
        // authorization.
        Assert.Contains("POST /push Authorization: Bearer test-token", _f.Received);
        Assert.True(_f.WaitForJob(guid).GetProperty("IsReportSent").GetBoolean());
        var csv = File.ReadAllLines(Directory.GetFiles(_f.ReportsDirectory, $"JobReport_{guid}_*.csv").Single());
        // The header is compared after trimming a leading byte order mark.
        Assert.Equal("\"ExternalJobId\",\"JobType\",\"Status\",\"CreateTime\",\"Error\",\"Recommendation\"", csv[0].TrimStart('\uFEFF'));
        Assert.Contains("Файл архива не найден.", csv[1]);
    }

    [Fact]
    public void Failed_job_report_that_could_not_be_pushed_is_not_marked_sent()
    {
        // A free port that nobody listens on, so the push fails.
        using var plugin = _f.Start(("ReportPushBaseUrl", $"http://127.0.0.1:{PluginFixture.FreePort()}"));
        var guid = _f.WaitForJob().GetProperty("ExternalJobId").GetGuid();

        Assert.True(PluginFixture.WaitUntil(() => _f.PluginLog.Contains("Error occurred while sending report")));
        Assert.False(_f.WaitForJob(guid).GetProperty("IsReportSent").GetBoolean());
    }

    [Fact]
    public void Completed_job_report_is_pushed_once_after_the_wait_with_the_terminals_reports()
    {
        _f.ServeLayouts(5);
        // A wait of 0 minutes lets the completed job's report be pushed without waiting.
        using var plugin = _f.Start(("WaitCreateReportInMinute", "0"));
        var guid = _f.WaitForJob().GetProperty("ExternalJobId").GetGuid();
        // POS-1 confirms loading revision 5, which the initial job made, so the consumer report
        // joins that job.
        _f.Notifications.SendRequest(_f.Pos1.Id, PluginFixture.TerminalModuleId, PosTerminalRequestProcessor.ConsumerReportRequestName,
            "{\"RevisionNumber\":5,\"ReportType\":\"Load\",\"Message\":\"loaded\"}");

        Assert.True(PluginFixture.WaitUntil(() => _f.Received.Contains(guid.ToString())));
        Assert.Contains("\"Message\": \"loaded\"", _f.Received);
        var csv = File.ReadAllText(Directory.GetFiles(_f.ReportsDirectory, "ConsumerReport_5_*.csv").Single());
        Assert.Contains("\"POS-1\",\"Подтверждение загрузки конфигурационных данных\",\"loaded\"", csv);
        Assert.True(_f.WaitForJob(guid).GetProperty("IsReportSent").GetBoolean());
        // After six more seconds, splitting on "POST /push" still gives one part after the first,
        // so there was one push: "a POST /push b" splits into two parts, and one remains after
        // skipping the first.
        Thread.Sleep(TimeSpan.FromSeconds(6));
        Assert.Single(_f.Received.Split("POST /push").Skip(1));
    }

    [Fact]
    public void Completed_job_report_is_not_pushed_before_the_wait_is_over()
    {
        _f.ServeLayouts(5);
        using var plugin = _f.Start(("WaitCreateReportInMinute", "1"));
        var guid = _f.WaitForJob().GetProperty("ExternalJobId").GetGuid();

        // Six seconds is far short of the one-minute wait, so nothing is pushed, not even the
        // initial job's report, the job is not marked sent and no consumer report file exists.
        Thread.Sleep(TimeSpan.FromSeconds(6));

        Assert.Empty(_f.Received);
        Assert.False(_f.WaitForJob(guid).GetProperty("IsReportSent").GetBoolean());
        Assert.Empty(Directory.GetFiles(_f.ReportsDirectory, "ConsumerReport_*"));
    }

    [Fact]
    public void SendReportTest_pushes_Ping_on_GET_and_the_body_on_POST()
    {
        using var plugin = _f.Start();

        // The received log holds the token and the body on separate lines: "Ping" for GET and the
        // request body for POST.
        _f.Get("/api/SendReportTest");
        _f.Send(HttpMethod.Post, "/api/SendReportTest", "{\"hello\":1}");

        Assert.Contains("test-token\nPing\n", _f.Received);
        Assert.Contains("test-token\n{\"hello\":1}\n", _f.Received);
    }
}
