using System;
using System.IO;
using System.Text;

namespace PathHelper
{
    /// <summary>
    /// Path and text helpers shared by the catalog, the validator and the assignment rules.
    /// </summary>
    internal static class PathUtil
    {
        /// <summary>
        /// Replaces every occurrence of find, ignoring case. An empty find leaves the text as it is.
        /// </summary>
        public static string SubstString(string text, string find, string replacement)
        {
            if (string.IsNullOrEmpty(find))
            {
                return text;
            }
            StringBuilder result = new StringBuilder();
            int start = 0;
            int found;
            while ((found = text.IndexOf(find, start, StringComparison.OrdinalIgnoreCase)) >= 0)
            {
                result.Append(text, start, found - start).Append(replacement);
                start = found + find.Length;
            }
            return result.Append(text, start, text.Length - start).ToString();
        }

        /// <summary>
        /// The path with one trailing directory separator.
        /// </summary>
        public static string EnsureTrailingSeparator(string path)
        {
            return path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// The last part of the path with its leading separator.
        /// </summary>
        public static string GetLastPartWithSeparator(string path)
        {
            return Path.DirectorySeparatorChar + Path.GetFileName(path);
        }
    }
}
