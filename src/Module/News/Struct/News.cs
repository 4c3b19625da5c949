/*
 * Data shapes for the news module. `WordpressNews` and its helper structs have lowercase property
 * names that match the keys of a WordPress post as deserialized in `Wordpress.GetPosts`. `News` is
 * the reduced form that the view binds to.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MiroTro.Module.News.Struct
{
    /// <summary>
    /// Wraps the `rendered` HTML string that WordPress returns for the title, content, excerpt and
    /// guid.
    /// </summary>
    public struct WordpressRendered
    {
        public string rendered { get; set; }
    }

    /// <summary>
    /// One entry of a post's `_links` map, where each key maps to a list of these.
    /// </summary>
    public struct WordpressLink
    {
        public int id { get; set; }
        public int count { get; set; }
        public string taxonomy { get; set; }
        public bool embeddable { get; set; }
        public string href { get; set; }
        public bool templated { get; set; }
    }

    /// <summary>
    /// Full post record. Only `id`, `date`, `link`, `title` and `content` are read when building
    /// `News`.
    /// </summary>
    public struct WordpressNews
    {
        public int id { get; set; }
        public DateTime date { get; set; }
        public DateTime date_gmt { get; set; }
        public WordpressRendered guid { get; set; }
        public DateTime modified { get; set; }
        public DateTime modified_gmt { get; set; }
        public string slug { get; set; }
        public string status { get; set; }
        public string type { get; set; }
        public string link { get; set; }
        public WordpressRendered title { get; set; }
        public WordpressRendered content { get; set; }
        public WordpressRendered excerpt { get; set; }
        public int author { get; set; }
        public int featured_media { get; set; }
        public string comment_status { get; set; }
        public string ping_status { get; set; }
        public bool sticky { get; set; }
        public string template { get; set; }
        public string format { get; set; }
        public List<object> meta { get; set; }
        public List<int> categories { get; set; }
        public List<int> tags { get; set; }
        public Dictionary<string, List<WordpressLink>> _links { get; set; }
    }

    /// <summary>
    /// Display entry produced by `GetPosts`. `Content` is a truncated plain-text preview and `Date`
    /// is a ready-made label, not a date value.
    /// </summary>
    public struct News
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public string Link { get; set; }
        /// <summary>
        /// Holds text such as "heute", "3 Tagen" or a formatted day and month, never a parseable
        /// date.
        /// </summary>
        public string Date { get; set; }
    }
}
