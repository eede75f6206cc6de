/*
 * Runs NewsService and VersionService against a local StubServer that serves the shipped answers
 * from stubs/server. The services are pointed at it through the process-wide IXTETOR_SERVER_URL
 * variable. xUnit builds a new instance for each test, so each test gets its own server: the
 * constructor starts it, and Dispose clears the variable and stops it. One test swaps in a second
 * server whose news answer is HTML.
 */
using AutoUpdaterDotNET;
using Ixtetor.Services;
using Ixtetor.Services.News;
using Newtonsoft.Json;

namespace Ixtetor.Tests;

/// <summary>
/// NewsService and VersionService against the server's answers in stubs/server, served on this
/// machine; IXTETOR_SERVER_URL points the services at it.
/// </summary>
public class ServerServicesTests : IDisposable
{
    private readonly StubServer m_server = new StubServer(StubServer.ShippedAnswers());

    public ServerServicesTests()
    {
        Environment.SetEnvironmentVariable("IXTETOR_SERVER_URL", m_server.BaseAddress);
    }

    public void Dispose()
    {
        // The variable belongs to the whole process, so it is cleared before the server goes away
        // and later code does not pick up a dead address.
        Environment.SetEnvironmentVariable("IXTETOR_SERVER_URL", null);
        m_server.Dispose();
    }

    [Fact]
    public async Task GetNewsReturnsTheServersItems()
    {
        var before = DateTime.Now;

        var news = await new NewsService().GetNews();

        Assert.Equal(new[] { "Ixtetor 1.2 released", "Database input", "Tips: filtering records" }, news.News.Select(n => n.Title));
        Assert.Equal(new DateTime(2026, 11, 20, 9, 0, 0), news.News[1].Date);
        // The timestamp falls between the two clock reads, which shows it is stamped while GetNews
        // runs.
        Assert.InRange(news.Timestamp, before, DateTime.Now);
    }

    [Fact]
    public async Task NewsThatIsNotJsonFails()
    {
        string folder = TestFiles.NewFolder();
        Directory.CreateDirectory(Path.Combine(folder, "api"));
        File.WriteAllText(Path.Combine(folder, "api", "news"), "<html>Service unavailable</html>");
        using var broken = new StubServer(folder);
        // Overrides the address the constructor set. Dispose later clears the variable but stops
        // only the shipped server, and this broken one is stopped by its using.
        Environment.SetEnvironmentVariable("IXTETOR_SERVER_URL", broken.BaseAddress);

        await Assert.ThrowsAnyAsync<JsonException>(() => new NewsService().GetNews());
    }

    [Fact]
    public void CheckForUpgradeFillsTheUpdateInfo()
    {
        var service = new VersionService();
        UpdateInfoEventArgs info = null;
        // The handler only captures the parsed info, and the asserts below rely on it having run
        // before CheckForUpgrade returns.
        ParseUpdateInfoHandler read = args => info = args.UpdateInfo;
        AutoUpdater.ParseUpdateInfoEvent += read;
        try
        {
            service.CheckForUpgrade();
        }
        finally
        {
            // The event is static, so the handler is removed even when the check throws, which
            // keeps it out of later tests.
            AutoUpdater.ParseUpdateInfoEvent -= read;
        }

        Assert.Equal("99.1.0", info.CurrentVersion);
        Assert.Equal("http://127.0.0.1/downloads/Ixtetor-99.1.0.msi", info.DownloadURL);
        Assert.Equal("http://127.0.0.1/changelog/99.1.0", info.ChangelogURL);
        Assert.True(info.Mandatory.Value);
        Assert.Equal(Mode.Normal, info.Mandatory.UpdateMode);
    }
}
