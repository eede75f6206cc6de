/*
 * Fetches the news list over HTTP from the server's news endpoint and wraps it in a NewsCollection
 * stamped with the local time of the fetch.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Ixtetor.Common.Core.Information;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;

namespace Ixtetor.Services.News
{
    public class NewsService : INewsService
    {
        public async Task<NewsCollection> GetNews()
        {
            // Retrieve the news
            using HttpClient client = new()
            {
                DefaultRequestHeaders =
                {
                    { "x-functions-key", "YOUR_FUNCTION_KEY" }
                }
            };

            string content;
            // The body is read in full before the response is disposed and is parsed afterwards,
            // whatever the status code.
            using (var response = await client.GetAsync($"{ServerSettings.BaseAddress}/api/news?code=YOUR_FUNCTION_KEY"))
            {
                content = await response.Content.ReadAsStringAsync();
            }

            NewsCollection collection = new NewsCollection
            {
                Timestamp = DateTime.Now,
            };

            // A JSON body of null gives a null News list rather than an empty one.
            collection.News = JsonConvert.DeserializeObject<List<NewsItem>>(content);

            return collection;
        }

        public NewsService()
        {

        }
    }
}
