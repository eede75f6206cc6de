namespace Ixtetor.Services;

/// <summary>
/// Where the news and update server is: the IXTETOR_SERVER_URL environment variable, else the
/// program's own address.
/// </summary>
public static class ServerSettings
{
    public static string BaseAddress =>
        Environment.GetEnvironmentVariable("IXTETOR_SERVER_URL")?.TrimEnd('/') ?? "https://api.example";
}
