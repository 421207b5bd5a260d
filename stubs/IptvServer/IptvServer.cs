// Replacement IPTV server: stands in for the provider's Xtream panel and MAG portal, serving the
// live categories (genres) and channels of one M3U file on this machine.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Stubs
{
    public class IptvServer : IDisposable
    {
        private const int PageSize = 2;

        private readonly HttpListener _listener = new HttpListener();

        private readonly List<string> _groups = new List<string>();

        private readonly List<string[]> _channels = new List<string[]>();

        private readonly HashSet<string> _tokens = new HashSet<string>();

        private readonly string _user;

        private readonly string _password;

        public IptvServer(int port, string m3uFile, string user, string password)
        {
            _user = user;
            _password = password;
            Match info = Match.Empty;
            foreach (string line in File.ReadAllLines(m3uFile).Select(line => line.Trim()))
            {
                if (line.StartsWith("#EXTINF"))
                {
                    info = Regex.Match(line, "group-title=\"([^\"]*)\".*?,(.*)$");
                }
                else if (line.Length > 0 && !line.StartsWith("#") && info.Success)
                {
                    if (!_groups.Contains(info.Groups[1].Value))
                    {
                        _groups.Add(info.Groups[1].Value);
                    }
                    _channels.Add(new[] { (_groups.IndexOf(info.Groups[1].Value) + 1).ToString(), info.Groups[2].Value, line });
                    info = Match.Empty;
                }
            }
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public static void Main(string[] args)
        {
            using (IptvServer server = new IptvServer(int.Parse(args[0]), args[1], args[2], args[3]))
            {
                server.Start();
                Console.WriteLine("Serving " + args[1] + " on http://127.0.0.1:" + args[0] + "/");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Start()
        {
            _listener.Start();
            Task.Run(async () =>
            {
                while (_listener.IsListening)
                {
                    Handle(await _listener.GetContextAsync());
                }
            });
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
                Match live = Regex.Match(path, @"^/live/([^/]+)/([^/]+)/(\d+)\.ts$");
                object body = null;
                if (path == "/player_api.php")
                {
                    body = Xtream(context.Request.QueryString);
                }
                else if (path == "/portal.php")
                {
                    body = Mag(context.Request);
                }
                else if (live.Success && live.Groups[1].Value == _user && live.Groups[2].Value == _password)
                {
                    response.Redirect(_channels[int.Parse(live.Groups[3].Value) - 1][2]);
                    return;
                }
                if (body == null)
                {
                    response.StatusCode = 401;
                    return;
                }
                byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body));
                response.ContentType = "application/json; charset=utf-8";
                response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            catch (Exception)
            {
                response.StatusCode = 500;
            }
            finally
            {
                response.Close();
            }
        }

        private object Xtream(NameValueCollection query)
        {
            if (query["username"] != _user || query["password"] != _password)
            {
                return null;
            }
            if (query["action"] == "get_live_categories")
            {
                return _groups.Select((group, index) => new { category_id = (index + 1).ToString(), category_name = group, parent_id = 0 });
            }
            return Channels(query["category_id"]).Select(channel => new { num = channel.Key, name = channel.Value[1], stream_id = channel.Key, category_id = channel.Value[0] });
        }

        private object Mag(HttpListenerRequest request)
        {
            NameValueCollection query = request.QueryString;
            if (query["action"] == "handshake")
            {
                if ((request.Headers["Cookie"] ?? "").IndexOf("mac=", StringComparison.Ordinal) < 0)
                {
                    return null;
                }
                string token = Guid.NewGuid().ToString("N");
                _tokens.Add(token);
                return new { js = new { token } };
            }
            string authorization = request.Headers["Authorization"] ?? "";
            if (!authorization.StartsWith("Bearer ") || !_tokens.Contains(authorization.Substring(7)))
            {
                return null;
            }
            if (query["action"] == "get_genres")
            {
                return new { js = _groups.Select((group, index) => new { id = (index + 1).ToString(), title = group }) };
            }
            List<KeyValuePair<int, string[]>> channels = Channels(query["genre"]).ToList();
            int page = int.Parse(query["p"] ?? "1");
            return new
            {
                js = new
                {
                    total_items = channels.Count,
                    max_page_items = PageSize,
                    data = channels.Skip((page - 1) * PageSize).Take(PageSize).Select(channel => new { name = channel.Value[1], cmd = "ffmpeg " + channel.Value[2], cur_playing = "" })
                }
            };
        }

        private IEnumerable<KeyValuePair<int, string[]>> Channels(string group)
        {
            return _channels.Select((channel, index) => new KeyValuePair<int, string[]>(index + 1, channel)).Where(channel => channel.Value[0] == group);
        }
    }
}
