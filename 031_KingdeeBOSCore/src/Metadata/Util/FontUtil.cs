/*
 * Converts a Font to and from a small JSON text holding fontName, fontStyle as the integer
 * FontStyle flags, and fontSize. ConvertTo writes the same three keys that ConvertFrom reads.
 * Parsing falls back to a default font, which is the system default font when the caller gives
 * none.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Drawing;

namespace Kingdee.BOS.Core.Metadata.Util
{
    /// <summary>
    /// FontConverter类
    /// </summary>
    public class FontUtil : FontConverter
    {
        /// <summary>
        /// 根据字体字符串生成字体类型（系统默认字体返回）
        /// </summary>
        /// <param name="sFont"></param>
        /// <returns></returns>
        public static Font ConvertFrom(string sFont)
        {
            return ConvertFrom(sFont, SystemFonts.DefaultFont);
        }

        /// <summary>
        /// 根据字体字符串生成字体类型
        /// </summary>
        /// <param name="sFont"></param>
        /// <param name="defaultFont"></param>
        /// <returns></returns>
        public static Font ConvertFrom(string sFont, Font defaultFont)
        {
            // Parsing and the casts sit outside the try, so only a failure in the Font constructor
            // falls back to the default, such as a size of zero or less.
            Font result = defaultFont;
            if (string.IsNullOrEmpty(sFont))
            {
                return result;
            }
            JSONObject jsFont = sFont.ToJSONObject();
            string fontName = (string)jsFont.Get("fontName");
            FontStyle fontStyle = (FontStyle)jsFont.Get("fontStyle");
            float fontSize = Convert.ToSingle(jsFont.Get("fontSize"));
            try
            {
                result = new Font(fontName, fontSize, fontStyle);
            }
            catch
            {
            }
            return result;
        }
        /// <summary>
        /// 根据字体类型生成字符串
        /// </summary>
        /// <param name="font"></param>
        /// <returns></returns>
        public static string ConvertTo(Font font)
        {
            // Example: a bold 9-point Arial font stores fontName Arial, fontStyle 1
            // (FontStyle.Bold) and fontSize 9. The font's Unit is not stored, and ConvertFrom
            // rebuilds with the constructor's default unit, points.
            string fontName = font.FontFamily.Name;
            int fontStyle = (int)font.Style;
            float fontSize = font.Size;
            JSONObject jsFont = new JSONObject();
            jsFont.Put("fontName", fontName);
            jsFont.Put("fontStyle", fontStyle);
            jsFont.Put("fontSize", fontSize);
            return jsFont.ToJSONString();
        }
    }

}
