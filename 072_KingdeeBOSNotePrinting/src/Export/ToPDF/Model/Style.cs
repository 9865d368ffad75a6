/*
 * Describes one text style as the raw strings read from a style definition and turns them into
 * typed values for PDF drawing. Callers fill the string properties first and then call Analysis.
 * Analysis parses each non-blank string into its typed counterpart (thickness, colors, font list,
 * size, weight, alignments, wrapping, decorations); a blank string leaves its typed value as it
 * was. The Set and Add methods write typed values directly. Analysis can overwrite values set that
 * way before it runs, and it always resets IsWrap.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Kingdee.BOS.NotePrinting.Model;
using Kingdee.BOS.NotePrinting.Util;

namespace Kingdee.BOS.NotePrinting.Export.ToPDF.Model
{
    internal class Style
    {
        /// <summary>
        /// 样式Key
        /// </summary>
        public string Key { get; set; }
        /// <summary>
        /// 目标类型
        /// </summary>
        public string TargetType { get; set; }

        /// <summary>
        /// 边框宽度
        /// </summary>
        public string BorderThickness { get; set; }
        /// <summary>
        /// Null when BorderThickness is exactly "0,0,0,0" or does not split into four parts;
        /// otherwise set by Analysis or SetXBorderThickness.
        /// </summary>
        internal Thickness XBorderThickness { get; private set; }

        /// <summary>
        /// 边框颜色
        /// </summary>
        public string BorderBrush { get; set; }
        /// <summary>
        /// Null until Analysis parses BorderBrush or SetBorderColor is called.
        /// </summary>
        internal ARGB? BorderColor { get; private set; }
        /// <summary>
        /// 背景色
        /// </summary>
        public string Background { get; set; }
        /// <summary>
        /// Stays null when Background is blank or equals "#00FFFFFF" in any letter case, because
        /// Analysis skips that value.
        /// </summary>
        internal ARGB? BackgroundColor { get; private set; }

        /// <summary>
        /// 边距
        /// </summary>
        public string Padding { get; set; }
        internal Thickness XPadding { get; private set; }

        /// <summary>
        /// 字体
        /// 多字体，使用,分割
        /// </summary>
        public string FontFamily { get; set; }
        /// <summary>
        /// Holds either the trimmed comma-separated parts of FontFamily or the list built by
        /// SetFontFamily; whichever runs last wins.
        /// </summary>
        public string[] FontFamilies { get; private set; }

        /// <summary>
        /// 字号
        /// </summary>
        public string FontSize { get; set; }
        /// <summary>
        /// Null until Analysis parses FontSize or SetXFontSize is called.
        /// </summary>
        internal float? XFontSize { get; private set; }

        /// <summary>
        /// 字体粗细
        /// </summary>
        public string FontWeight { get; set; }
        internal bool IsBold { get; private set; }
        /// <summary>
        /// 字体样式
        /// </summary>
        public string FontStyle { get; set; }
        internal bool IsItalic { get; private set; }
        /// <summary>
        /// 字体颜色
        /// </summary>
        public string Foreground { get; set; }
        /// <summary>
        /// 字体颜色
        /// </summary>
        public ARGB? FontColor { get; private set; }
        /// <summary>
        /// 文字水平对齐方式
        /// </summary>
        public string TextAlignment { get; set; }
        /// <summary>
        /// Starts as Center from the constructor and keeps that value when TextAlignment is blank
        /// or unrecognised.
        /// </summary>
        public KDTextAlignment PDFTextAlignment { get; private set; }
        /// <summary>
        /// 文字垂直对齐方式
        /// </summary>
        public string VerticalAlignment { get; set; }
        public KDVerticalAlignment PDFVerticalAlignment { get; private set; }
        /// <summary>
        /// 文字是否换行
        /// </summary>
        public string TextWrapping { get; set; }
        /// <summary>
        /// False on a new instance; Analysis sets it to true unless TextWrapping is "NoWrap".
        /// </summary>
        public bool IsWrap { get; private set; }
        /// <summary>
        /// 文字装饰
        /// </summary>
        public string TextDecorations { get; set; }
        /// <summary>
        /// Created once in the constructor and only ever appended to, so entries from repeated
        /// Analysis or AddTextDecorations calls accumulate, duplicates included.
        /// </summary>
        internal List<TextDecorationLocation> TextDecorationLocations { get; private set; }

        public Style()
        {
            PDFTextAlignment = KDTextAlignment.Center;
            PDFVerticalAlignment = KDVerticalAlignment.Center;
            TextDecorationLocations = new List<TextDecorationLocation>();
        }

        internal void SetXBorderThickness(float left, float top, float right, float bottom)
        {
            XBorderThickness = new Thickness(left, top, right, bottom);
        }


        public void SetBorderColor(int alpha, int red, int green, int blue)
        {
            BorderColor = new ARGB(alpha, red, green, blue);
        }

        public void SetBackgroundColor(int alpha, int red, int green, int blue)
        {
            BackgroundColor = new ARGB(alpha, red, green, blue);
        }

        internal void SetXPadding(float left, float top, float right, float bottom)
        {
            XPadding = new Thickness(left, top, right, bottom);
        }

        /// <summary>
        /// Builds the list with the given name first and three fixed fallback font names after it,
        /// replacing any list Analysis produced; a null name is stored as it is.
        /// </summary>
        internal void SetFontFamily(string fontFamilyName)
        {
            FontFamilies = new string[] { fontFamilyName, "SimSun", "Arial", "MS Serif" };
        }

        internal void SetXFontSize(float fontSize)
        {
            XFontSize = fontSize;
        }

        internal void SetFontColor(int alpha, int red, int green, int blue)
        {
            FontColor = new ARGB(alpha, red, green, blue);
        }

        internal void SetBold(bool isBold)
        {
            IsBold = isBold;
        }

        internal void SetItalic(bool isItalic)
        {
            IsItalic = isItalic;
        }

        internal void SetWrap(bool isWrap)
        {
            IsWrap = isWrap;
        }

        /// <summary>
        /// Appends without checking for an existing entry, so the same decoration can appear twice.
        /// </summary>
        internal void AddTextDecorations(TextDecorationLocation textDecoration)
        {
            TextDecorationLocations.Add(textDecoration);
        }

        internal void SetVerticalAlignment(KDVerticalAlignment verticalAlignment)
        {
            PDFVerticalAlignment = verticalAlignment;
        }

        internal void SetTextAlignment(KDTextAlignment textAlignment)
        {
            PDFTextAlignment = textAlignment;
        }
        /// <summary>
        /// Parses every filled string property into its typed counterpart, so the strings must be
        /// set before this call. Numbers are parsed with the invariant culture, so "0.5" means one
        /// half under any locale, and a non-numeric part throws a FormatException.
        /// </summary>
        public void Analysis()
        {
            string[] arrays, arrays2;
            // A blank or null BorderThickness leaves XBorderThickness as it was, for example a
            // value set by SetXBorderThickness.
            if (!string.IsNullOrWhiteSpace(BorderThickness))
            {
                // Only the exact text "0,0,0,0" maps to null. "0, 0, 0, 0" goes on to the split
                // and yields a Thickness whose IsZero is true, because the float parse accepts
                // surrounding spaces.
                if ("0,0,0,0".Equals(BorderThickness))
                {
                    XBorderThickness = null;
                }
                else
                {
                    arrays = BorderThickness.Split(',');
                    // Parts map in order to left, top, right and bottom: "1,2,3,4" gives Left 1,
                    // Top 2, Right 3 and Bottom 4, while "1,2" has two parts and gives null.
                    if(arrays != null && arrays.Length == 4)
                    {
                        XBorderThickness = new Thickness(Convert.ToSingle(arrays[0], CultureInfo.InvariantCulture), Convert.ToSingle(arrays[1], CultureInfo.InvariantCulture), Convert.ToSingle(arrays[2], CultureInfo.InvariantCulture), Convert.ToSingle(arrays[3], CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        XBorderThickness = null;
                    }
                }
            }
            if (!string.IsNullOrWhiteSpace(BorderBrush))
            {
                // Hex2Argb does the conversion, and its result replaces any color set earlier.
                BorderColor = BorderBrush.Hex2Argb();
            }
            if (!string.IsNullOrWhiteSpace(Background) && !Background.Equals("#00FFFFFF", StringComparison.OrdinalIgnoreCase))
            {
                BackgroundColor = Background.Hex2Argb();
            }
            if (!string.IsNullOrWhiteSpace(Padding))
            {
                // Padding follows the same rules as BorderThickness: exact "0,0,0,0" or a part
                // count other than four gives null, and "2,4,2,4" gives Left 2, Top 4, Right 2 and
                // Bottom 4.
                if ("0,0,0,0".Equals(Padding))
                {
                    XPadding = null;
                }
                else
                {
                    arrays = Padding.Split(',');
                    if (arrays != null && arrays.Length == 4)
                    {
                        XPadding = new Thickness(Convert.ToSingle(arrays[0], CultureInfo.InvariantCulture), Convert.ToSingle(arrays[1], CultureInfo.InvariantCulture), Convert.ToSingle(arrays[2], CultureInfo.InvariantCulture), Convert.ToSingle(arrays[3], CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        XPadding = null;
                    }
                }
            }
            if (!string.IsNullOrWhiteSpace(FontFamily))
            {
                // Splitting "SimSun, Arial " gives ["SimSun", "Arial"] after trimming; empty
                // parts, as in "SimSun,,", stay as empty strings in the list.
                arrays2 = FontFamily.Split(',');
                if (arrays2.Length > 0)
                {
                    for (int i = 0; i < arrays2.Length; i++)
                    {
                        arrays2[i] = arrays2[i].Trim();
                    }
                }
                FontFamilies = arrays2;
            }
            if (!string.IsNullOrWhiteSpace(FontSize))
            {
                // For example, "10.5" gives 10.5f, while text such as "10pt" throws.
                XFontSize = Convert.ToSingle(FontSize, CultureInfo.InvariantCulture);
            }
            if (!string.IsNullOrWhiteSpace(Foreground))
            {
                FontColor = Foreground.Hex2Argb();
            }
            // Only "Bold", in any letter case, sets IsBold; other weights such as "Normal" leave
            // the current value, so a true from SetBold or an earlier call stays true.
            if (!string.IsNullOrWhiteSpace(FontWeight))
            {
                if (FontWeight.Equals("Bold", StringComparison.OrdinalIgnoreCase))
                {
                    IsBold = true;
                }
            }
            // Same rule for "Italic": any other style keeps IsItalic unchanged.
            if (!string.IsNullOrWhiteSpace(FontStyle))
            {
                if (FontStyle.Equals("Italic", StringComparison.OrdinalIgnoreCase))
                {
                    IsItalic = true;
                }
            }
            // Accepts Center, Top or Bottom in any letter case; any other value keeps the current
            // alignment, which is Center by default.
            if (!string.IsNullOrWhiteSpace(VerticalAlignment))
            {
                if ("Center".Equals(VerticalAlignment, StringComparison.OrdinalIgnoreCase))
                {
                    PDFVerticalAlignment = KDVerticalAlignment.Center;
                }
                else if ("Top".Equals(VerticalAlignment, StringComparison.OrdinalIgnoreCase))
                {
                    PDFVerticalAlignment = KDVerticalAlignment.Top;
                }
                else if ("Bottom".Equals(VerticalAlignment, StringComparison.OrdinalIgnoreCase))
                {
                    PDFVerticalAlignment = KDVerticalAlignment.Bottom;
                }
            }
            // Five values are recognised case-insensitively: Center, Left, Right, Justify and
            // Distributed; any other value keeps the current alignment.
            if (!string.IsNullOrWhiteSpace(TextAlignment))
            {
                if ("Center".Equals(TextAlignment, StringComparison.OrdinalIgnoreCase))
                {
                    PDFTextAlignment = KDTextAlignment.Center;
                }
                else if ("Left".Equals(TextAlignment, StringComparison.OrdinalIgnoreCase))
                {
                    PDFTextAlignment = KDTextAlignment.Left;
                }
                else if ("Right".Equals(TextAlignment, StringComparison.OrdinalIgnoreCase))
                {
                    PDFTextAlignment = KDTextAlignment.Right;
                }
                else if ("Justify".Equals(TextAlignment, StringComparison.OrdinalIgnoreCase))
                {
                    PDFTextAlignment = KDTextAlignment.Justify;
                }
                else if ("Distributed".Equals(TextAlignment, StringComparison.OrdinalIgnoreCase))
                {
                    PDFTextAlignment = KDTextAlignment.Distributed;
                }
            }


            // 文字换行（默认），超出自动换行
            // 文字不换行
            IsWrap = true;
            // Because IsWrap is reset to true on every call, a value set by SetWrap before
            // Analysis is lost; only "NoWrap", in any letter case, turns wrapping off.
            if (!string.IsNullOrWhiteSpace(TextWrapping))
            {
                if (TextWrapping.Equals("NoWrap", StringComparison.OrdinalIgnoreCase))
                {
                    IsWrap = false;
                }
            }
            if (!string.IsNullOrWhiteSpace(TextDecorations))
            {
                // Unlike FontFamily, these parts are not trimmed and matching is case-sensitive.
                // "Underline, Strikethrough" adds only Underline, since " Strikethrough" has a
                // leading space, and "OverLine" needs its capital L.
                arrays = TextDecorations.Split(',');
                if (arrays != null && arrays.Length > 0)
                {
                    for (int j = 0; j < arrays.Length; j++)
                    {
                        var textTextDecoration = arrays[j];
                        // Parts that match no case fall through the switch and are ignored.
                        switch (textTextDecoration)
                        {
                            case "Underline":
                                TextDecorationLocations.Add(TextDecorationLocation.Underline);
                                break;
                            case "OverLine":
                                TextDecorationLocations.Add(TextDecorationLocation.OverLine);
                                break;
                            case "Strikethrough":
                                TextDecorationLocations.Add(TextDecorationLocation.Strikethrough);
                                break;
                            case "Baseline":
                                TextDecorationLocations.Add(TextDecorationLocation.Baseline);
                                break;
                        }
                    }
                }
            }
        }
    }
}
