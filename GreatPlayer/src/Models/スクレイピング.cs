using System.Linq;
using System.Net;
using HtmlAgilityPack;

namespace GreatPlayer.Models
{
    /// <summary>
    /// A version number, major.minor.patch.
    /// </summary>
    public class VersionInfo
    {
        public int Major { get; set; }
        public int Minor { get; set; }
        public int Patch { get; set; }
    }

    /// <summary>
    /// Reads the newest version from a web page.
    /// </summary>
    public class スクレイピング
    {
        /// <summary>
        /// Downloads the page and returns the version text (digits and dots) that follows key in
        /// its text; "" when the key is not there.
        /// </summary>
        public string GetVersionInfoString(string url, string key)
        {
            HtmlDocument doc = new HtmlDocument();
            using (WebClient client = new WebClient())
            {
                client.Encoding = System.Text.Encoding.UTF8;
                doc.LoadHtml(client.DownloadString(url));
            }
            string text = HtmlEntity.DeEntitize(doc.DocumentNode.InnerText);
            int start = text.IndexOf(key);
            if (start < 0)
            {
                return "";
            }
            return new string(text.Substring(start + key.Length).TakeWhile(c => char.IsDigit(c) || c == '.').ToArray());
        }

        /// <summary>
        /// Parses "major.minor.patch"; throws when the text is not of that form.
        /// </summary>
        public VersionInfo getVersionInfo(string text)
        {
            string[] parts = text.Split('.');
            if (parts.Length != 3)
            {
                throw new System.FormatException("Not a major.minor.patch version: " + text);
            }
            return new VersionInfo() { Major = int.Parse(parts[0]), Minor = int.Parse(parts[1]), Patch = int.Parse(parts[2]) };
        }
    }
}
