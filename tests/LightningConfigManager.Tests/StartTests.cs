/*
 * Checks starting and stopping: a started plug-in answers on any route until it is disposed, a
 * disabled one or one with an unknown setting never listens, and the settings reader refuses
 * malformed files with specific exception types.
 */
using System;
using System.IO;
using System.Net.Http;
using Brarovo.Front.Api.BrivoVo;
using Brarovo.Front.Api.BrivoVo.Exceptions;
using Brarovo.Front.Api.LightningConfigManager.Web;
using Xunit;

namespace LightningConfigManager.Tests;

[Collection("Plugin")]
public class StartTests
{
    private readonly PluginFixture _f;

    public StartTests(PluginFixture f)
    {
        _f = f;
        f.Reset();
    }

    [Fact]
    public void Started_plugin_answers_Ping_on_an_unmapped_route_until_it_is_disposed()
    {
        var plugin = _f.Start();
        Assert.Equal("Ping!", _f.Get("/anything"));

        // Disposed by hand rather than with using, so the next check sees the server gone.
        plugin.Dispose();

        Assert.False(_f.Answers("/anything"));
    }

    [Fact]
    public void Disabled_plugin_starts_no_service()
    {
        using var plugin = _f.Start(("PluginEnabled", "false"));

        Assert.False(_f.Answers("/anything"));
        // Reset removed the Artifacts folder, so its absence shows that no service ran.
        Assert.False(Directory.Exists(_f.ArtifactsDirectory));
    }

    [Fact]
    public void A_setting_that_CommonOptions_lacks_fails_the_start_with_its_message_in_the_log()
    {
        // Start still returns here, because it ignores whether the server came up.
        using var plugin = _f.Start(("Colour", "red"));

        Assert.Contains(_f.Log.Messages, m => m.Contains("The parameter 'Colour' is not used in the system."));
        Assert.False(_f.Answers("/anything"));
    }

    /// <summary>
    /// Each case reads section S, whose parameters may have any element name: an unknown name
    /// beside Port, a blank value, a missing name attribute, an absent section and a section given
    /// twice. IsType requires that exact type, not a subclass.
    /// </summary>
    [Theory]
    [InlineData("<Settings><Section name='S'><P name='Port' value='1'/><P name='Colour' value='1'/></Section></Settings>", typeof(InvalidParameter))]
    [InlineData("<Settings><Section name='S'><P name='Port' value=' '/></Section></Settings>", typeof(InvalidElementAttribute))]
    [InlineData("<Settings><Section name='S'><P value='1'/></Section></Settings>", typeof(InvalidElementAttribute))]
    [InlineData("<Settings><Section name='Other'/></Settings>", typeof(ArgumentException))]
    [InlineData("<Settings><Section name='S'/><Section name='S'/></Settings>", typeof(ArgumentException))]
    public void Settings_reader_refuses_a_bad_or_missing_section(string xml, Type error)
    {
        var path = Path.GetTempFileName();
        File.WriteAllText(path, xml);

        var exception = Assert.ThrowsAny<Exception>(() => new BrivoVo(path).GetSection<CommonOptions>("S"));

        Assert.IsType(error, exception);
    }
}
