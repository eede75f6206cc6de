/*
 * Checks that SettingsService writes settings.dat encrypted and reads it back, drops a stored
 * licence flag, and replaces a missing, damaged or wrongly keyed file with fresh settings that it
 * also saves. Each test instance moves the process's working folder to a new empty folder, and
 * Dispose moves it back, so every test starts with no settings.dat.
 */
using Ixtetor.Common.Connectivity.Database;
using Ixtetor.Common.Core.Workflow;
using Ixtetor.Common.Crypto;
using Ixtetor.Common.Utility;
using Ixtetor.Services;

namespace Ixtetor.Tests;

/// <summary>
/// SettingsService keeps settings.dat in the working folder, so each test works in a folder of
/// its own.
/// </summary>
public class SettingsServiceTests : IDisposable
{
    private readonly string m_previousFolder = Directory.GetCurrentDirectory();

    public SettingsServiceTests()
    {
        Directory.SetCurrentDirectory(TestFiles.NewFolder());
    }

    public void Dispose()
    {
        Directory.SetCurrentDirectory(m_previousFolder);
    }

    /// <summary>
    /// A 32-character key built from the default MAC address padded with 'v'. The licence test
    /// shows SettingsService decrypts a file written with this key, because the stored
    /// InstallationId "kept" is read back.
    /// </summary>
    private static string MachineKey => MachineUtils.GetDefaultMacAddress().PadRight(32, 'v');

    [Fact]
    public void SavedSettingsAreReadBackEncrypted()
    {
        var first = new SettingsService();
        var settings = first.GetSettings();
        settings.AddRecentWorkflow(new Workflow { WorkflowName = "Monthly import" }, @"C:\flows\monthly.vrt");
        settings.Connections.Add(new DatabaseConnectorConfiguration
        {
            Id = "c1", Name = "Sales", DatabaseType = DatabaseType.MySQL, ConnectionString = "Server=127.0.0.1",
        });
        first.SaveSettings();

        var read = new SettingsService().GetSettings();

        Assert.Equal(settings.InstallationId, read.InstallationId);
        var recent = Assert.Single(read.RecentWorkflows);
        Assert.Equal((@"C:\flows\monthly.vrt", "Monthly import"), (recent.FileName, recent.WorkflowName));
        var connection = Assert.Single(read.Connections);
        Assert.Equal(("c1", "Sales", DatabaseType.MySQL, "Server=127.0.0.1"),
            (connection.Id, connection.Name, connection.DatabaseType, connection.ConnectionString));
        string onDisk = File.ReadAllText("settings.dat");
        // Neither the id nor any brace appears in the file, which shows the file on disk is not
        // plain JSON.
        Assert.DoesNotContain(settings.InstallationId, onDisk);
        Assert.DoesNotContain("{", onDisk);
    }

    [Fact]
    public void AStoredLicenceIsNeverValid()
    {
        File.WriteAllText("settings.dat", AESProvider.EncryptString(MachineKey,
            "{\"InstallationId\":\"kept\",\"License\":{\"IsValid\":true}}"));

        var settings = new SettingsService().GetSettings();

        Assert.Equal("kept", settings.InstallationId);
        // The file claims a valid licence, yet the settings read from it report the licence as
        // invalid while still keeping the other fields.
        Assert.False(settings.License.IsValid);
    }

    [Theory]
    [InlineData("missing")]
    [InlineData("damaged")]
    [InlineData("other key")]
    public void UnreadableSettingsGiveFreshSavedSettings(string Case)
    {
        const string oldId = "11111111-1111-1111-1111-111111111111";
        if (Case == "damaged")
        {
            File.WriteAllText("settings.dat", "this is not what SettingsService wrote");
        }
        else if (Case == "other key")
        {
            // Valid ciphertext under a different 32-character key, so this file differs from a
            // readable one only in its key.
            File.WriteAllText("settings.dat", AESProvider.EncryptString(new string('k', 32), $"{{\"InstallationId\":\"{oldId}\"}}"));
        }

        var settings = new SettingsService().GetSettings();

        Assert.True(Guid.TryParse(settings.InstallationId, out _));
        // In the other-key case, this shows the id stored in the file was not recovered.
        Assert.NotEqual(oldId, settings.InstallationId);
        Assert.False(settings.License.IsValid);
        Assert.Empty(settings.News.News);
        Assert.Empty(settings.RecentWorkflows);
        Assert.Empty(settings.Connections);
        // A second service reads the same new id, which shows the fresh settings were written to
        // settings.dat.
        Assert.Equal(settings.InstallationId, new SettingsService().GetSettings().InstallationId);
    }
}
