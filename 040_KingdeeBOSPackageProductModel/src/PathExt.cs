/*
 * Converts between absolute paths and paths relative to a base folder. Subtract climbs from
 * basePath one folder at a time, counting levels, until the target lies inside it, then prefixes
 * one "..\" per level. UnSubtract joins the two parts and normalizes the result.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace Kingdee.BOS.Package.ProductModel
{
    public class PathExt
    {
        /// <summary>
        /// Trailing separators are trimmed from basePath first, so "C:\a\" and "C:\a" give the same
        /// result.
        /// </summary>
        public static string Subtract(string targetPath, string basePath, char pathSplit = '\\')
        {
            return Subtract(targetPath, basePath.TrimEnd(new char[] { pathSplit }), 0, pathSplit);
        }

        /// <summary>
        /// Example: with target "C:\a\b\x.txt" and base "C:\a\d" nothing matches, so the base
        /// becomes "C:\a" with i = 1 and the result is "..\b\x.txt". When no separator is left in
        /// the base, the target is returned unchanged; an exact match yields only the "..\"
        /// prefixes.
        /// </summary>
        private static string Subtract(string targetPath, string basePath, int i, char pathSplit = '\\')
        {
            if (targetPath == basePath)
            {
                StringBuilder builder = new StringBuilder();
                for (int num = 0; num < i; num++)
                {
                    builder.Append(string.Concat("..", pathSplit.ToString()));
                }
                return builder.Append(targetPath.Replace(basePath, "")).ToString();
            }
            // The separator is appended so that base "C:\ab" does not count as containing
            // "C:\abc\x".
            if (targetPath.StartsWith(basePath + pathSplit, StringComparison.Ordinal))
            {
                StringBuilder builder2 = new StringBuilder();
                for (int level = 0; level < i; level++)
                {
                    builder2.Append(string.Concat("..", pathSplit.ToString()));
                }
                return builder2.Append(targetPath.Substring(basePath.Length + 1)).ToString();
            }
            if (basePath.LastIndexOf(pathSplit) <= -1)
            {
                return targetPath;
            }
            string str = basePath.Substring(0, basePath.LastIndexOf(pathSplit));
            return Subtract(targetPath, str, ++i, pathSplit);
        }

        public static string UnSubtract(string baseDir, string componePath)
        {
            return Path.GetFullPath(Path.Combine(baseDir, componePath));
        }
    }
}
