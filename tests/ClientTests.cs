/*
 * Runs the IPTV server on a free loopback port over channels.m3u and drives both clients against
 * it. The tests check categories, stream names, URLs and MAG paging. They also check that wrong
 * credentials or a missing handshake throw WebException.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using belreren.M3U.Mag;
using belreren.M3U.Xtream;
using Stubs;
using Xunit;

public class ClientTests : IDisposable
{
    private readonly IptvServer _server;

    private readonly string _url;

    public ClientTests()
    {
        // Binding port 0 lets the OS pick a free port; the probe is stopped so the server can take
        // that port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        _server = new IptvServer(port, "channels.m3u", "user", "secret");
        _server.Start();
        _url = "http://127.0.0.1:" + port;
    }

    public void Dispose()
    {
        _server.Dispose();
    }

    [Fact]
    public async Task XtreamGivesCategoriesAndStreams()
    {
        XtreamClient client = new XtreamClient(_url + "/", "user", "secret");
        Assert.Equal(new[] { "News", "Sports", "Movies" }, (await client.GetLiveCategoriesAsync()).Select(category => category.ToString()));
        var streams = await client.GetLiveStreamsAsync("1");
        Assert.Equal(new[] { "News One", "News Two", "News Three" }, streams.Select(entry => entry.Name));
        // The third News channel is the file's fourth entry, and stream ids count over all
        // channels, so its id is 4.
        Assert.Equal(_url + "/live/user/secret/4.ts", streams[2].Url);
        await Assert.ThrowsAsync<WebException>(() => new XtreamClient(_url, "user", "wrong").GetLiveCategoriesAsync());
    }

    [Fact]
    public async Task MagGivesGenresAndAllPagesOfChannels()
    {
        MagClient client = new MagClient(_url, "00:1A:79:00:00:01");
        // Before the handshake no Bearer header is sent, the server answers 401, and WebClient
        // throws.
        await Assert.ThrowsAsync<WebException>(() => client.GetGenresAsync());
        await client.HandshakeAsync();
        var genres = await client.GetGenresAsync();
        Assert.Equal(new[] { "News", "Sports", "Movies" }, genres.Select(genre => genre.ToString()));
        // Three channels at two per page make GetChannelsAsync request a second page.
        var channels = await client.GetChannelsAsync(genres[0].Id);
        Assert.Equal(new[] { "News One", "News Two", "News Three" }, channels.Select(entry => entry.Name));
        // The URL is the last word of the cmd string, which the server builds from the M3U line.
        Assert.Equal("http://streams.example.com/news/three.ts", channels[2].Url);
    }
}
