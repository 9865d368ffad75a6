/*
 * Returns texts, formatted texts and images for the program. The text methods hand back the
 * caller's own text, filling %n place holders (LoadKDString) or {n} place holders (LoadResFormat);
 * the number, subsystem and culture arguments do not change the result. LoadImage reads files
 * beside the assembly once per key and keeps them in a shared cache.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Globalization;
using System.IO;

namespace Kingdee.BOS.Resource
{
    /// <summary>
    /// Text lookup of the program. Each text is given by its caller together with its number and
    /// subsystem; the given text is the text of the installed language, so it is what is returned.
    /// Arguments replace the place holders %1, %2 ... of the text.
    /// </summary>
    public class ResManager
    {
        /// <summary>
        /// Returns pattern unchanged, with no place holder replaced.
        /// </summary>
        public static string LoadKDString(string pattern, string kdesc)
        {
            return pattern;
        }

        public static string LoadKDString(string pattern, string kdesc, SubSystemType subSysType, params object[] args)
        {
            return FormatPercent(pattern, args);
        }

        /// <summary>
        /// The text with its {0}.. place holders filled by args (string.Format form).
        /// </summary>
        public static string LoadResFormat(string description, string resourceID, SubSystemType type, params object[] args)
        {
            return FormatBraces(description, args);
        }

        public static string LoadResFormat(string description, string resourceID, string cultureName, SubSystemType type, params object[] args)
        {
            return FormatBraces(description, args);
        }

        /// <summary>
        /// Keys compare ignoring case, so "Save" and "save" share one cached image. A key without a
        /// file caches null, so later calls for it do not look at the disk again.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Image> images = new ConcurrentDictionary<string, Image>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Image by key, read from the "Images" folder beside this assembly (png, gif, jpg, bmp, ico);
        /// null when no such file stands there.
        /// </summary>
        public static Image LoadImage(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }
            return images.GetOrAdd(key, k =>
            {
                string dir = Path.Combine(Path.GetDirectoryName(typeof(ResManager).Assembly.Location) ?? ".", "Images");
                // The empty extension comes first, so a key already ending in ".png" is found as
                // given; the extensions are tried in this order, so "x.png" wins over "x.gif".
                foreach (string ext in new[] { "", ".png", ".gif", ".jpg", ".bmp", ".ico" })
                {
                    string file = Path.Combine(dir, k + ext);
                    if (File.Exists(file))
                    {
                        using (FileStream fs = File.OpenRead(file))
                        {
                            // The image is copied into a new Bitmap so that it stays valid after
                            // the file stream is closed.
                            return new Bitmap(Image.FromStream(fs));
                        }
                    }
                }
                return null;
            });
        }

        /// <summary>
        /// Returns pattern untouched when there are no args. For example, "Row %1 of %2" with args
        /// 3 and 7 gives "Row 3 of 7", and a null argument becomes an empty string.
        /// </summary>
        private static string FormatPercent(string pattern, object[] args)
        {
            if (pattern == null || args == null || args.Length == 0)
            {
                return pattern;
            }
            // Highest number first, so "%1" does not eat the front of "%10".
            for (int i = args.Length; i >= 1; i--)
            {
                pattern = pattern.Replace("%" + i.ToString(CultureInfo.InvariantCulture), Convert.ToString(args[i - 1]));
            }
            return pattern;
        }

        private static string FormatBraces(string pattern, object[] args)
        {
            if (pattern == null || args == null || args.Length == 0)
            {
                return pattern;
            }
            // string.Format throws FormatException when the text names an index beyond args, such
            // as "{2}" with two arguments.
            return string.Format(pattern, args);
        }
    }
}
