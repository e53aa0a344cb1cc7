/*
 * Plays the browser for the HTTP tests: every Get and Post goes through Send, which shares one
 * cookie jar so a logon carries over, sends a one-shot Referer and records the final URL after
 * redirects. Fields and Attribute scrape a returned page's inputs so a test can post the form back
 * with its changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Peldadex.Tests.Support
{
    /// <summary>
    /// A browser's part for the HTTP tests: keeps cookies, follows redirects, and posts a page's
    /// form fields back with the changes a user makes.
    /// </summary>
    public class WebSession
    {
        readonly CookieContainer _cookies = new CookieContainer();
        /// <summary>
        /// Walks up from the test binaries' folder to the first settings.env and parses its single
        /// NAME=value line; for a line STUDY_PORT=8080 it skips 11 characters and returns 8080. A
        /// missing line, a repeated line or a non-number throws.
        /// </summary>
        public static int Port(string name)
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "settings.env"))) root = Path.GetDirectoryName(root);
            string line = File.ReadAllLines(Path.Combine(root, "settings.env")).Single(l => l.StartsWith(name + "="));
            return int.Parse(line.Substring(name.Length + 1));
        }

        public string Url { get; private set; }

        /// <summary>The page a link is followed from, sent as the Referer of the next request.</summary>
        public string Referer { get; set; }

        public string Get(string url)
        {
            return Send(url, null);
        }

        public string Post(string url, IEnumerable<KeyValuePair<string, string>> fields)
        {
            // Pairs are joined in their given order and duplicates are kept, which lets Enrol post
            // repeated altId fields.
            string body = string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)));
            return Send(url, body);
        }

        string Send(string url, string body)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.CookieContainer = _cookies;
            request.Referer = Referer;
            // Cleared after use, so a Referer set by a test applies to the next request only.
            Referer = null;
            if (body != null)
            {
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                using (Stream s = request.GetRequestStream()) s.Write(bytes, 0, bytes.Length);
            }
            HttpWebResponse response;
            try { response = (HttpWebResponse)request.GetResponse(); }
            catch (WebException e) when (e.Response != null) { response = (HttpWebResponse)e.Response; }
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                Url = response.ResponseUri.ToString();
                return reader.ReadToEnd();
            }
        }

        /// <summary>The hidden and text fields of a page, as a browser would post them back.</summary>
        public static Dictionary<string, string> Fields(string html)
        {
            var fields = new Dictionary<string, string>();
            foreach (Match input in Regex.Matches(html, "<input[^>]*>"))
            {
                string type = Attribute(input.Value, "type");
                string name = Attribute(input.Value, "name");
                // Only inputs with a name and a hidden or text type count; a later input of the
                // same name overwrites an earlier one, and a missing value becomes empty.
                if (name != null && (type == "hidden" || type == "text"))
                    fields[name] = WebUtility.HtmlDecode(Attribute(input.Value, "value") ?? "");
            }
            return fields;
        }

        public static string Attribute(string tag, string name)
        {
            // The attribute must follow whitespace and have a double-quoted value; otherwise the
            // result is null.
            Match m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
            return m.Success ? m.Groups[1].Value : null;
        }
    }
}
