/*
 * Calls an Xtream-style player_api.php with the username and password in the query. Live
 * categories are deserialized into XtreamCategory. The live streams of a category become M3UEntry
 * items whose URLs are built locally from the server, the escaped credentials and stream_id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using belreren.M3U.Models;
using belreren.M3U.Xtream.Entities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace belreren.M3U.Xtream
{
    public class XtreamClient
    {
        private readonly string _server;

        private readonly string _user;

        private readonly string _password;

        public XtreamClient(string server, string user, string password)
        {
            _server = server.TrimEnd('/');
            _user = user;
            _password = password;
        }

        public async Task<List<XtreamCategory>> GetLiveCategoriesAsync()
        {
            return JsonConvert.DeserializeObject<List<XtreamCategory>>(await GetAsync("get_live_categories"));
        }

        public async Task<List<M3UEntry>> GetLiveStreamsAsync(string categoryId)
        {
            JArray streams = JArray.Parse(await GetAsync("get_live_streams&category_id=" + Uri.EscapeDataString(categoryId)));
            return streams.Select(stream => new M3UEntry
            {
                Name = (string)stream["name"],
                Url = _server + "/live/" + Uri.EscapeDataString(_user) + "/" + Uri.EscapeDataString(_password) + "/" + (string)stream["stream_id"] + ".ts"
            }).ToList();
        }

        private async Task<string> GetAsync(string action)
        {
            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
            {
                // action is appended unescaped, so callers pass any extra parameters already
                // encoded, as GetLiveStreamsAsync does with category_id.
                return await client.DownloadStringTaskAsync(_server + "/player_api.php?username=" + Uri.EscapeDataString(_user) + "&password=" + Uri.EscapeDataString(_password) + "&action=" + action);
            }
        }
    }
}
