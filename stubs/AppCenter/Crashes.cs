// Stand-in for Microsoft.AppCenter.Crashes (crash reporting to a service that cannot be had
// here): TrackError writes the error to standard error. Off Windows only.
namespace Microsoft.AppCenter.Crashes;

public static class Crashes
{
    public static void TrackError(Exception exception)
    {
        Console.Error.WriteLine($"Crashes.TrackError: {exception.GetType().Name}: {exception.Message}");
    }
}
