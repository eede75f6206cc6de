/*
 * Declares the asynchronous source of the program's news collection.
 */
using Ixtetor.Common.Core.Information;

namespace Ixtetor.Services.News;

public interface INewsService
{
    Task<NewsCollection> GetNews();
}
