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
            using (var request = await client.GetAsync($"{ServerSettings.BaseAddress}/api/news?code=YOUR_FUNCTION_KEY"))
            {
                content = await request.Content.ReadAsStringAsync();
            }

            NewsCollection collection = new NewsCollection
            {
                Timestamp = DateTime.Now,
            };

            var news = JsonConvert.DeserializeObject<List<NewsItem>>(content);

            collection.News = news;

            return collection;
        }

        public NewsService()
        {

        }
    }
}
