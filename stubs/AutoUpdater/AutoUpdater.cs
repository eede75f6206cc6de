// Stand-in for AutoUpdaterDotNET (Autoupdater.NET.Official, a Windows package that NuGet here does
// not serve). Start downloads the update information at the address, lets ParseUpdateInfoEvent
// read it, and where the real library shows its update dialog writes to the console whether the
// offered version is newer than the running program's and where to get it. Off Windows only.
using System.Drawing;
using System.Reflection;

namespace AutoUpdaterDotNET;

public delegate void ParseUpdateInfoHandler(ParseUpdateInfoEventArgs args);

public delegate void ApplicationExitEventHandler();

public static class AutoUpdater
{
    public static event ParseUpdateInfoHandler ParseUpdateInfoEvent;

    // Raised by the real library before it installs an update; this stand-in installs none.
    public static event ApplicationExitEventHandler ApplicationExitEvent;

    public static Size? UpdateFormSize { get; set; }

    public static void Start(string AppCast)
    {
        string remoteData;
        using (var client = new HttpClient())
        {
            remoteData = client.GetStringAsync(AppCast).GetAwaiter().GetResult();
        }

        var args = new ParseUpdateInfoEventArgs(remoteData);
        ParseUpdateInfoEvent?.Invoke(args);

        UpdateInfoEventArgs info = args.UpdateInfo;
        if (info == null)
        {
            return;
        }

        Version installed = Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(0, 0);
        if (Version.TryParse(info.CurrentVersion, out Version offered) && offered > installed)
        {
            Console.WriteLine($"Update available: {offered} (installed {installed}), download from {info.DownloadURL}, changes at {info.ChangelogURL}{(info.Mandatory?.Value == true ? ", mandatory" : "")}");
        }
        else
        {
            Console.WriteLine($"No update: {info.CurrentVersion} is not newer than the installed {installed}");
        }
    }
}

public class ParseUpdateInfoEventArgs : EventArgs
{
    public ParseUpdateInfoEventArgs(string RemoteData)
    {
        this.RemoteData = RemoteData;
    }

    public string RemoteData { get; }

    public UpdateInfoEventArgs UpdateInfo { get; set; }
}

public class UpdateInfoEventArgs : EventArgs
{
    public string CurrentVersion { get; set; }
    public string DownloadURL { get; set; }
    public string ChangelogURL { get; set; }
    public Mandatory Mandatory { get; set; }
}

public class Mandatory
{
    public bool Value { get; set; }
    public Mode UpdateMode { get; set; }
}

public enum Mode
{
    Normal,
}
