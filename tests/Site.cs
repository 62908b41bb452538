using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CydaVik.IXTEREN.Tests
{
    /// <summary>
    /// Asks the running example site (SITE_URL, which ./run.sh test sets) for its pages, as a
    /// browser would.
    /// </summary>
    static class Site
    {
        static readonly string url = Environment.GetEnvironmentVariable("SITE_URL") ?? "http://127.0.0.1:8080";
        static readonly HttpClient client = new HttpClient();

        public static string Get(string path, string userAgent = "xunit")
        {
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url + path);
            request.Headers.UserAgent.ParseAdd(userAgent);
            return client.SendAsync(request).Result.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// Posts the page back with its hidden fields and the given fields, each named by the end
        /// of its name ("$AltText") or by its whole name.
        /// </summary>
        public static string PostBack(string path, string page, params string[] fields)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (Match hidden in Regex.Matches(page, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
            {
                form[hidden.Groups[1].Value] = hidden.Groups[2].Value;
            }
            for (int i = 0; i < fields.Length; i += 2)
            {
                form[Name(page, fields[i])] = fields[i + 1];
            }
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url + path) { Content = new FormUrlEncodedContent(form) };
            request.Headers.UserAgent.ParseAdd("xunit");
            return client.SendAsync(request).Result.Content.ReadAsStringAsync().Result;
        }

        public static string Name(string page, string name)
        {
            return name.StartsWith("__") ? name : Regex.Match(page, "name=\"([^\"]*" + Regex.Escape(name) + ")\"").Groups[1].Value;
        }

        /// <summary>The content of the page's div with this id.</summary>
        public static string Div(string page, string id)
        {
            return Regex.Match(page, "<div id=\"" + id + "\">(.*?)</div>", RegexOptions.Singleline).Groups[1].Value.Trim();
        }

        public static string Search(string query)
        {
            return Get("/search.aspx?q=" + Uri.EscapeDataString(query));
        }
    }
}
