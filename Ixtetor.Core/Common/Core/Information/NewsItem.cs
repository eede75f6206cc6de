/*
 * Declares one news entry with its title, body, link and date.
 */
namespace Ixtetor.Common.Core.Information;

public class NewsItem
{
    public string Title { get; set; }
    public string Content { get; set; }
    public string Url { get; set; }
    public DateTime Date { get; set; }
}
