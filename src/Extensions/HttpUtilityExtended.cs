/*
 * Two helpers: StripHTML deletes tags from a string, and SizeSuffix formats a byte count using
 * 1024-based units.
 */
using System;

namespace MiroTro.Extensions
{
    using System.Text.RegularExpressions;

    public static class HttpUtilityExtended
    {
        private static readonly string[] SizeSuffixes = { "bytes", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB" };

        public static string StripHTML(this string htmlString)
        {
            // The lazy match removes each span from < to the nearest >, and (.|\n) lets a tag span
            // several lines.
            string pattern = @"<(.|\n)*?>";
            return Regex.Replace(htmlString, pattern, string.Empty);
        }
        
        public static string SizeSuffix(this long value, int decimalPlaces = 1)
        {
            if (value < 0) { return "-" + SizeSuffix(-value, decimalPlaces); }

            int i = 0;
            decimal dValue = value;
            // Example: 1536 rounds to at least 1000, so it is divided once to 1.5 and prints 1.5
            // KB. A value of exactly 1000 becomes 1.0 KB.
            while (Math.Round(dValue, decimalPlaces) >= 1000)
            {
                dValue /= 1024;
                i++;
            }

            return string.Format("{0:n" + decimalPlaces + "} {1}", dValue, SizeSuffixes[i]);
        }
    }

}
