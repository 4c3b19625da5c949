/*
 * Fetches posts from a WordPress REST API and turns them into display-ready `News` entries:
 * plain-text titles, short previews and relative German date labels. A single lazily created
 * instance owns the REST client, and `NewsView` calls `GetPosts` from a background task.
 */
using RestSharp;
using MiroTro.Extensions;
using MiroTro.Module.News.Struct;
using System;
using System.Collections.Generic;
using System.Net;
using System.Web;
using System.Web.Script.Serialization;

namespace MiroTro.Module.News.Service
{
    class Wordpress
    {
        public const string APIUrl = "https://www.news-portal.example/wp-json";

        // API Wrapper
        RestClient wpClient = new RestClient(APIUrl);


        #region Singelton
        private static Wordpress instance;
        /// <summary>
        /// Creates the instance on first access and runs `Initialize` once, right after
        /// construction.
        /// </summary>
        public static Wordpress Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Wordpress();
                    instance.Initialize();
                }
                return instance;
            }
        }

        private Wordpress()
        {
        }

        private void Initialize()
        {
        }
        #endregion

        /// <summary>
        /// Sends a GET to the posts endpoint. Any non-OK status returns an empty list instead of
        /// throwing.
        /// </summary>
        public List<Struct.News> GetPosts()
        {
            var request = new RestRequest(@"/wp/v2/posts");
            var response = wpClient.Get(request);

            var posts = new List<Struct.News>();
            if (response.StatusCode != HttpStatusCode.OK)
            {
                return posts;
            }

            var serializer = new JavaScriptSerializer();
            // A null deserialization result is treated as no posts, so the loop below simply does
            // nothing.
            var result = serializer.Deserialize<List<WordpressNews>>(response.Content) ?? new List<WordpressNews>();

            foreach ( var post in result)
            {
                // Strips tags, decodes entities and turns newlines into spaces, so the preview is
                // one line of plain text.
                var plainContent = HttpUtility.HtmlDecode(post.content.rendered.StripHTML()).Replace('\n', ' ').Trim();
                // Cuts the text to at most 160 characters and always appends " [...]". For
                // example, a 40-character body becomes those 40 characters plus " [...]".
                var contentStr = plainContent.Substring(0, Math.Min(160, plainContent.Length)).Trim() + ' ' + "[...]";

                var splittedPost = new Struct.News
                {
                    Id = post.id,
                    Title = HttpUtility.HtmlDecode(post.title.rendered.StripHTML()),
                    Content = contentStr,
                    Link = post.link,
                };

                // Rounds the age up to whole days. A post 2.3 days old gives 3, which yields "3
                // Tagen". A post dated in the future gives zero or less and falls into "heute".
                var diffDays = Math.Ceiling((DateTime.Now - post.date).TotalDays);
                if (diffDays <= 1)
                {
                    splittedPost.Date = "heute";
                } 
                else if (diffDays <= 5)
                {
                    splittedPost.Date = diffDays.ToString() + " Tagen";
                } 
                else if (diffDays <= 365)
                {
                    // Within a year, only the day and abbreviated month are shown; the format
                    // follows the current culture.
                    splittedPost.Date = post.date.ToString(@"dd. MMM");
                }
                else if (diffDays > 365)
                {
                    splittedPost.Date = post.date.ToString(@"dd. MMM yyyy");
                }

                posts.Add(splittedPost);
            }

            return posts;
        }
    }
}
