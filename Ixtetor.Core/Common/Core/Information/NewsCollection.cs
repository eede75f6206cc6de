namespace Ixtetor.Common.Core.Information;

/// <summary>
/// The news the start screen shows, and when they were fetched.
/// </summary>
public class NewsCollection
{
    public DateTime Timestamp { get; set; }
    public List<NewsItem> News { get; set; } = new List<NewsItem>();
}
