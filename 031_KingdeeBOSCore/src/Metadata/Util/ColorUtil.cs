/*
 * Converts between System.Drawing.Color and an "R,G,B" text form, and parsing falls back to a
 * default color on unusable input. Alpha is neither written nor read, so a round trip always
 * yields a fully opaque color.
 */
using Kingdee.BOS.Util;
using System;
using System.Drawing;

namespace Kingdee.BOS.Core.Metadata.Util
{
    /// <summary>
    /// Color颜色类
    /// </summary>
    public class ColorUtil : ColorConverter
    {
        /// <summary>
        /// 根据颜色字符串生成颜色对象
        /// </summary>
        /// <param name="sRGB"></param>
        /// <returns></returns>
        public static Color ConvertFrom(string sRGB)
        {
            return ConvertFrom(sRGB, Color.Empty);
        }

        /// <summary>
        /// 根据颜色字符串生成颜色对象
        /// </summary>
        /// <param name="sRGB">颜色参数字符串</param>
        /// <param name="defaultColor">缺省颜色</param>
        /// <returns>颜色对象</returns>
        public static Color ConvertFrom(string sRGB, Color defaultColor)
        {
            // Example: "10, 20,30,99" splits into four parts and only the first three are used,
            // giving R 10, G 20, B 30. Empty parts are dropped, so "10,,20,30" reads the same. Two
            // parts, as in "10,20", return the default.
            if (string.IsNullOrEmpty(sRGB)) return defaultColor;
            string[] rgb = sRGB.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (rgb.Length > 2)
            {
                // Non-numeric parts, and components outside 0 to 255, which make Color.FromArgb
                // throw, are caught here and end in the default color.
                try
                {
                    var vR = Convert.ToInt32(rgb[0]);
                    var vG = Convert.ToInt32(rgb[1]);
                    var vB = Convert.ToInt32(rgb[2]);

                        return Color.FromArgb(vR,vG,vB);
                }
                catch { }
            }
            return defaultColor;
        }

        /// <summary>
        /// 将颜色对象转换为颜色字符串(抛弃透明度)
        /// </summary>
        /// <param name="color">颜色对象</param>
        /// <returns>颜色字符串</returns>
        public static string ConvertTo(Color color)
        {
            return string.Format("{0},{1},{2}", color.R, color.G, color.B);
        }
    }
}
