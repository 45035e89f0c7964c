using System;
using System.Net;
using System.Text;
using System.Collections.Generic;
using System.Windows;

using Norbezo.Models;

namespace Norbezo.Utils
{
    /// <summary>
    /// Scrapes a translated string out of the HTML of an online translation page; the result
    /// depends entirely on that page's markup.
    /// </summary>
    public static class Translator
    {
        /// <summary>
        /// Enum names lowercased form the language pair, e.g. FR to EN gives "fr|en". Throws if a
        /// marker below is missing, because IndexOf returns -1.
        /// </summary>
        public static string TranslateText(string input, ELanguage from, ELanguage to)
		{
		    // Escapes the text for the query string: spaces, '&', '#', '+' and non-ASCII characters
		    input = Uri.EscapeDataString(input);

            // Create the url string to access google translate
            string url = string.Format("http://www.google.com/translate_t?hl=en&ie=UTF8&text={0}&langpair={1}", input, from.ToString().ToLower() + "|" + to.ToString().ToLower());

		    // Create webclient object to access url
		    using WebClient wc = new WebClient();

		    // A page that names no charset of its own is read as UTF-8
		    wc.Encoding = Encoding.UTF8;

		    // Download the results into this string  
		    string results = wc.DownloadString(url);

		    // Drops everything before the first "<span title=\"".
		    results = results.Substring(results.IndexOf("<span title=\""));
		    string fromDiv = results.Substring(results.IndexOf("</div>"));

		    // new string builder
		    StringBuilder sb = new StringBuilder();

		    // Store the results into string builder
		    sb.Append(results);
		    // Cuts from the first "</div>" onward.
		    sb.Remove(results.IndexOf("</div>"), fromDiv.Length);
		    // Also drops the last 7 characters of what remains.
		    sb.Remove((sb.Length - 7), 7);

		    // Splits the rest into one piece per span
		    string[] spans = sb.ToString().Split(new string[] { "<span title" }, StringSplitOptions.RemoveEmptyEntries);

		    // The translation is built up from the pieces
		    StringBuilder translation = new StringBuilder();

		    for (int i = 0; i < spans.Length; i++)
		    {
		        // Keeps each piece's text between its first '>' and the next '<'.
		        translation.Append(spans[i].Split(new char[] { '>', '<' })[1]);
		    }

		    // return the string
		    return translation.ToString();
		}
    }
}
