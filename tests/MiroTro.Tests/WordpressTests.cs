/*
 * Runs GetPosts of the Wordpress singleton against a local HttpListener that serves four posts in
 * WordPress REST form, checks the titles, content and dates, then calls it again once the server
 * is gone.
 */
using MiroTro.Module.News.Service;
using RestSharp;
using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace MiroTro.Tests
{
    public class WordpressTests
    {
        /// <summary>
        /// The doubled braces are literal JSON braces, and the date is written without a time zone.
        /// </summary>
        private static string Post(int id, DateTime date, string title, string content)
        {
            return string.Format("{{\"id\":{0},\"date\":\"{1:yyyy-MM-ddTHH:mm:ss}\",\"link\":\"https://news.test/?p={0}\",\"title\":{{\"rendered\":\"{2}\"}},\"content\":{{\"rendered\":\"{3}\"}}}}", id, date, title, content);
        }

        [Fact]
        public void GetPostsShortensAndDatesThePostsOfTheNewsServer()
        {
            // Binding to port 0 lets the system pick a free port, which is read back and released
            // for the HttpListener.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            // The four ages cover the expected date texts: an hour ago reads heute, 2.5 days ago
            // reads 3 Tagen, 30 days ago shows day and month, and 400 days ago adds the year.
            DateTime today = DateTime.Now.AddHours(-1);
            DateTime daysAgo = DateTime.Now.AddDays(-2.5);
            DateTime monthAgo = DateTime.Now.AddDays(-30);
            DateTime yearAgo = DateTime.Now.AddDays(-400);
            string longText = new string('a', 100) + " &amp; " + new string('b', 100);
            // In these JSON strings, <\/ decodes to </ and \n to a newline, so the posts carry
            // ordinary HTML.
            string body = "[" + string.Join(",",
                Post(7, today, "Neues &amp; <em>Altes<\\/em>", "<p>" + longText + "<\\/p>\\n<p>Ende<\\/p>"),
                Post(5, daysAgo, "Wartung &#8211; heute", "<p>Kurz<\\/p>\\n"),
                Post(3, monthAgo, "Patch", "<p>Neu<\\/p>"),
                Post(2, yearAgo, "Start", "<p>Willkommen<\\/p>")) + "]";

            using (var server = new HttpListener())
            {
                server.Prefixes.Add("http://127.0.0.1:" + port + "/");
                server.Start();
                // The server answers a single request: the posts for the posts route, and an empty
                // 404 for any other path.
                Task.Run(() =>
                {
                    var context = server.GetContext();
                    bool found = context.Request.Url.AbsolutePath == "/wp-json/wp/v2/posts";
                    byte[] bytes = Encoding.UTF8.GetBytes(found ? body : "");
                    context.Response.StatusCode = found ? 200 : 404;
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                });

                CultureInfo culture = Thread.CurrentThread.CurrentCulture;
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                try
                {
                    // The singleton's private wpClient field is replaced by a client aimed at the
                    // local server.
                    typeof(Wordpress).GetField("wpClient", BindingFlags.NonPublic | BindingFlags.Instance)
                        .SetValue(Wordpress.Instance, new RestClient("http://127.0.0.1:" + port + "/wp-json"));

                    var posts = Wordpress.Instance.GetPosts();

                    Assert.Equal(4, posts.Count);
                    Assert.Equal(7, posts[0].Id);
                    Assert.Equal("Neues & Altes", posts[0].Title);
                    // Tags are stripped and &amp; is decoded, then the text is cut to 160
                    // characters (100 a, the 3 characters " & ", 57 b) and followed by [...].
                    Assert.Equal(new string('a', 100) + " & " + new string('b', 57) + " [...]", posts[0].Content);
                    Assert.Equal("heute", posts[0].Date);
                    Assert.Equal("https://news.test/?p=7", posts[0].Link);

                    Assert.Equal("Wartung \u2013 heute", posts[1].Title);
                    // Short content still ends in [...], and its trailing newline is gone.
                    Assert.Equal("Kurz [...]", posts[1].Content);
                    Assert.Equal("3 Tagen", posts[1].Date);

                    Assert.Equal(monthAgo.ToString("dd. MMM", CultureInfo.InvariantCulture), posts[2].Date);
                    Assert.Equal(2, posts[3].Id);
                    Assert.Equal(yearAgo.ToString("dd. MMM yyyy", CultureInfo.InvariantCulture), posts[3].Date);
                }
                finally
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                }
            }

            // The news server is gone now: no posts, and no exception.
            Assert.Empty(Wordpress.Instance.GetPosts());
        }
    }
}
