/*
 * Helpers for building controls from configuration: reading a margin from a JSON config and
 * loading an image file relative to the application directory.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.WinForm.Ctrl
{
    /// <summary>
    /// 控件配置的公用方法
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// 读取配置中的外边距 "margin"：一个数表示四边相同，四个数依次为左、上、右、下；没有配置时返回 Padding.Empty
        /// </summary>
        public static Padding GetMargin(JSONObject config)
        {
            string margin = config.GetValue<string>("margin", string.Empty);
            if (string.IsNullOrWhiteSpace(margin))
            {
                return Padding.Empty;
            }
            string[] parts = margin.Split(',');
            int left = 0, top = 0, right = 0, bottom = 0;
            // A part that fails to parse leaves 0, so "a" gives Padding(0).
            if (parts.Length == 1)
            {
                int.TryParse(parts[0], out left);
                return new Padding(left);
            }
            if (parts.Length == 4)
            {
                int.TryParse(parts[0], out left);
                int.TryParse(parts[1], out top);
                int.TryParse(parts[2], out right);
                int.TryParse(parts[3], out bottom);
            }
            // Any other count of parts, such as "5,6", falls through with all four sides 0.
            return new Padding(left, top, right, bottom);
        }

        /// <summary>
        /// 按客户端目录下的相对路径（如 "Login\btn_default.png"）读取图片；文件不存在时返回 null
        /// </summary>
        public static Image GetImageByPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            // Backslashes become the platform separator before the path is combined with the
            // application base directory.
            string fullPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path.Replace('\\', Path.DirectorySeparatorChar));
            if (!File.Exists(fullPath))
            {
                return null;
            }
            using (Stream stream = File.OpenRead(fullPath))
            {
                // The image is copied into a new Bitmap before the stream closes, because an image
                // loaded from a stream needs that stream kept open and the copy does not.
                return new Bitmap(Image.FromStream(stream));
            }
        }
    }
}
