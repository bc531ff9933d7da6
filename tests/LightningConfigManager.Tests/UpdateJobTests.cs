/*
 * Checks update jobs: the route that queues them, the artifact a successful job packs, the errors
 * that end a failed one, and what the initial job does with a local artifact. Most tests first
 * serve revision 1 and wait for the initial job, which leaves 1.zip in Artifacts, then change what
 * the cloud serves and queue an update.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using Brarovo.Front.Api.LightningConfigManager.Implementation.Services;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Options;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using Xunit;

namespace LightningConfigManager.Tests;

[Collection("Plugin")]
public class UpdateJobTests
{
    private readonly PluginFixture _f;

    public UpdateJobTests(PluginFixture f)
    {
        _f = f;
        f.Reset();
    }

    [Fact]
    public void Update_route_answers_a_new_guid_or_the_given_one_and_400_for_a_bad_guid()
    {
        using var plugin = _f.Start();
        var given = Guid.NewGuid();

        Assert.NotEqual(Guid.Empty, _f.QueueUpdate());
        // A given guid is echoed in its hyphenated D form; text that is not a guid gets 400.
        Assert.Equal(given.ToString("D"), _f.Post($"/api/update/{given}"));
        Assert.Equal(HttpStatusCode.BadRequest, _f.Send(HttpMethod.Post, "/api/update/not-a-guid").StatusCode);
    }

    [Fact]
    public void Update_job_with_a_higher_revision_packs_layouts_and_images_into_an_artifact()
    {
        _f.ServeLayouts(1);
        using var plugin = _f.Start();
        _f.WaitForJob();
        // The cloud now serves revision 2, higher than the artifact's revision 1.
        _f.ServeLayouts(2);

        var guid = _f.QueueUpdate();
        _f.WaitForJob(guid);

        var job = JsonDocument.Parse(_f.Get($"/api/ConfigurationJob/{guid}")).RootElement;
        Assert.Equal(2, job.GetProperty("Status").GetProperty("JobStatus").GetInt32());
        Assert.Equal(2, job.GetProperty("ArtifactInfo").GetProperty("Revision").GetInt32());
        using var zip = ZipFile.OpenRead(Path.Combine(_f.ArtifactsDirectory, "2.zip"));
        // Layouts are stored as ButtonsProduct.xml, Codes.xml and ScreenProduct.xml, and the image
        // under Assets/ProductAssets; names are sorted ordinally so the order is fixed.
        Assert.Equal(
            new[] { "Assets/ProductAssets/a.png", "ButtonsProduct.xml", "Codes.xml", "ScreenProduct.xml" },
            zip.Entries.Select(e => e.FullName).OrderBy(n => n, StringComparer.Ordinal));
        // The job's working folder in the temp directory is gone once the job ends.
        Assert.False(Directory.Exists(Path.Combine(Path.GetTempPath(), $"ConfigurationJobHandler_{guid:N}")));
        Assert.Equal(HttpStatusCode.NotFound, _f.Send(HttpMethod.Get, $"/api/ConfigurationJob/{Guid.NewGuid()}").StatusCode);
    }

    [Fact]
    public void Created_artifact_answers_the_length_of_the_finished_zip()
    {
        // Uses ArtifactService without the plug-in, with a single Codes.xml at revision 7 as the
        // source.
        var source = Directory.CreateTempSubdirectory("source");
        File.WriteAllText(Path.Combine(source.FullName, "Codes.xml"), "<Layout revision=\"7\" />");
        var service = new ArtifactService(NullLogger<ArtifactService>.Instance,
            Options.Create(new ArtifactsServiceOptions { ArtifactsDirectory = Directory.CreateTempSubdirectory("artifacts") }));

        var artifact = service.CreateArtifactFromSource(source, 7);

        // The artifact's reported Length must equal the length a fresh FileInfo reads from disk.
        Assert.Equal(new FileInfo(artifact.FullName).Length, artifact.Length);
    }

    /// <summary>
    /// Against the artifact of revision 1: serving 1 again matches it, 0 is lower, codes at 3
    /// beside buttons and screens at 2 disagree, no layouts are served at all, or the image URL has
    /// no file behind it.
    /// </summary>
    [Theory]
    [InlineData(1, null, "images/a.png", "RevisionAlreadyMatchesException")]
    [InlineData(0, null, "images/a.png", "RevisionMismatchException")]
    [InlineData(2, 3, "images/a.png", "ConfigurationDataNotFoundException")]
    [InlineData(null, null, null, "ConfigurationDataNotFoundException")]
    [InlineData(2, null, "images/missing.png", "ImageDownloadException")]
    public void Update_job_ends_with_the_error_the_handler_names_and_makes_no_artifact(
        int? revision, int? codesRevision, string imageUrlPath, string error)
    {
        _f.ServeLayouts(1);
        using var plugin = _f.Start();
        _f.WaitForJob();
        if (revision is null) _f.StopServingLayouts();
        else _f.ServeLayouts(revision.Value, codesRevision, imageUrlPath);

        var guid = _f.QueueUpdate();
        _f.WaitForJob(guid);

        // A failed job is still found, with status 200.
        Assert.Equal(HttpStatusCode.OK, _f.Send(HttpMethod.Get, $"/api/ConfigurationJob/{guid}").StatusCode);
        var job = JsonDocument.Parse(_f.Get($"/api/ConfigurationJob/{guid}")).RootElement;
        Assert.Equal(3, job.GetProperty("Status").GetProperty("JobStatus").GetInt32());
        Assert.Equal(error, job.GetProperty("ErrorInfo").GetProperty("ErrorType").GetString());
        // Only the initial job's 1.zip remains, so a failed update leaves no artifact behind.
        Assert.Equal(new[] { "1.zip" }, Directory.GetFiles(_f.ArtifactsDirectory).Select(Path.GetFileName));
    }

    [Fact]
    public void Initial_job_restores_the_last_local_artifact_when_the_cloud_has_nothing_new()
    {
        _f.ServeLayouts(3);
        // The first start makes 3.zip; Reset is not called again, so the Artifacts folder survives
        // into the second start.
        using (_f.Start())
        {
            _f.WaitForJob();
        }
        _f.StopServingLayouts();

        using var plugin = _f.Start();
        var job = _f.WaitForJob();

        // JobType 0 marks the initial job, which completes (status 2) with the local revision 3.
        Assert.Equal(0, job.GetProperty("JobType").GetInt32());
        Assert.Equal(2, job.GetProperty("Status").GetProperty("JobStatus").GetInt32());
        Assert.Equal(3, job.GetProperty("ArtifactInfo").GetProperty("Revision").GetInt32());
    }

    [Fact]
    public void Initial_job_without_cloud_data_or_artifact_ends_with_ArtifactNotFoundException()
    {
        // Reset removed every artifact and no layouts are served, so the initial job has nothing
        // to use.
        using var plugin = _f.Start();

        var job = _f.WaitForJob();

        Assert.Equal(3, job.GetProperty("Status").GetProperty("JobStatus").GetInt32());
        Assert.Equal("ArtifactNotFoundException", job.GetProperty("ErrorInfo").GetProperty("ErrorType").GetString());
    }
}
