/*
 * Runs a local HTTP server that serves a page holding a version marker. It checks that the scraper
 * returns the text after the marker and parses it into major, minor and patch numbers. Malformed
 * version text is expected to throw FormatException or a subtype.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using GreatPlayer.Models;
using Xunit;

namespace GreatPlayer.Tests
{
    public class VersionCheckTests
    {
        private static int FreePort()
        {
            // Port 0 lets the system choose a free port, which is read back and released so
            // HttpListener can bind it.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        [Fact]
        public void VersionTextAfterTheMarkerIsReadFromThePage()
        {
            string url = $"http://127.0.0.1:{FreePort()}/";
            using var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            var served = Task.Run(async () =>
            {
                // Exactly two requests are answered, one for each GetVersionInfoString call below.
                for (int i = 0; i < 2; i++)
                {
                    var ctx = await listener.GetContextAsync();
                    byte[] page = Encoding.UTF8.GetBytes("<html><body><p>最新版 GreatPlayerPRO=1.52.3</p></body></html>");
                    ctx.Response.ContentType = "text/html; charset=utf-8";
                    ctx.Response.OutputStream.Write(page, 0, page.Length);
                    ctx.Response.Close();
                }
            });

            // The text after the marker stops before the closing tag, giving 1.52.3; a marker
            // absent from the page gives an empty string.
            string text = new スクレイピング().GetVersionInfoString(url + "99_blank.html", "GreatPlayerPRO=");
            Assert.Equal("1.52.3", text);
            Assert.Equal("", new スクレイピング().GetVersionInfoString(url, "OtherKey="));
            // Confirms both requests reached the server within five seconds.
            Assert.True(served.Wait(5000));

            var v = new スクレイピング().getVersionInfo(text);
            Assert.Equal((1, 52, 3), (v.Major, v.Minor, v.Patch));
        }

        [Fact]
        public void MalformedVersionTextThrows()
        {
            // Two parts, a non-numeric part and empty text all fail.
            Assert.ThrowsAny<FormatException>(() => new スクレイピング().getVersionInfo("1.52"));
            Assert.ThrowsAny<FormatException>(() => new スクレイピング().getVersionInfo("1.x.3"));
            Assert.ThrowsAny<FormatException>(() => new スクレイピング().getVersionInfo(""));
        }
    }
}
