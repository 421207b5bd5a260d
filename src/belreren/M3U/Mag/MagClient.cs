/*
 * Talks to a portal's portal.php JSON API, sending a mac cookie on every request and a Bearer
 * token once HandshakeAsync has stored one. Genres are deserialized into MagGenre objects.
 * Channels of a genre are fetched page by page into M3UEntry items. Each response is unwrapped to
 * its js member before use.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using belreren.M3U.Models;
using Newtonsoft.Json.Linq;

namespace belreren.M3U.Mag
{
    public class MagClient
    {
        private readonly string _portal;

        private readonly string _mac;

        private string _token;

        public MagClient(string portal, string mac)
        {
            // Trailing slashes are trimmed so the portal joins cleanly with /portal.php.
            _portal = portal.TrimEnd('/');
            _mac = mac;
        }

        public async Task HandshakeAsync()
        {
            _token = (string)(await GetAsync("type=stb&action=handshake"))["token"];
        }

        public async Task<List<MagGenre>> GetGenresAsync()
        {
            return (await GetAsync("type=itv&action=get_genres")).ToObject<List<MagGenre>>();
        }

        public async Task<List<M3UEntry>> GetChannelsAsync(string genreId)
        {
            List<M3UEntry> entries = new List<M3UEntry>();
            for (int page = 1; ; page++)
            {
                JToken js = await GetAsync("type=itv&action=get_ordered_list&genre=" + Uri.EscapeDataString(genreId) + "&p=" + page);
                JArray data = (JArray)js["data"];
                foreach (JToken channel in data)
                {
                    string[] cmd = ((string)channel["cmd"]).Split(' ');
                    entries.Add(new M3UEntry
                    {
                        Name = (string)channel["name"],
                        Url = cmd[cmd.Length - 1],
                        Epg = (string)channel["cur_playing"]
                    });
                }
                // Stops on an empty page or once the collected count reaches total_items: with 3
                // items at 2 per page, page 1 gives 2, page 2 brings it to 3 and ends the loop.
                if (data.Count == 0 || entries.Count >= (int)js["total_items"])
                {
                    return entries;
                }
            }
        }

        private async Task<JToken> GetAsync(string query)
        {
            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
            {
                client.Headers[HttpRequestHeader.Cookie] = "mac=" + _mac;
                if (_token != null)
                {
                    client.Headers[HttpRequestHeader.Authorization] = "Bearer " + _token;
                }
                // A non-success status makes DownloadStringTaskAsync throw WebException, which the
                // tests rely on for unauthorized calls.
                return JObject.Parse(await client.DownloadStringTaskAsync(_portal + "/portal.php?" + query + "&JsHttpRequest=1-xml"))["js"];
            }
        }
    }
}
