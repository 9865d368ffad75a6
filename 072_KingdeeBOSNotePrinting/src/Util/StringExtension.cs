/*
 * Adds two string extensions: parsing hex colour text into an ARGB value, and testing whether a
 * one-character string is closing punctuation. The static constructor fills a shared set with
 * ASCII and full-width closing marks, and the punctuation test looks up that set. Colour parsing
 * takes two hex digits per channel and turns each digit into a number through a small helper, so
 * the value of a pair is 16 times its first digit plus its second.
 */
using Kingdee.BOS.NotePrinting.Export.ToPDF.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.NotePrinting.Util
{
    /// <summary>
    /// 字符串扩展方法
    /// </summary>
    internal static class StringExtension
    {
        /// <summary>
        /// Lookup set for IsEndSymbol; adding a mark that is already present leaves a single entry.
        /// </summary>
        static HashSet<string> _symbols = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        static StringExtension()
        {
            _symbols.Add(",");
            _symbols.Add(".");
            _symbols.Add("!");
            _symbols.Add(";");
            _symbols.Add(":");
            _symbols.Add("'");
            _symbols.Add("\"");
            _symbols.Add("?");
            _symbols.Add(">");
            _symbols.Add(")");
            _symbols.Add("]");
            _symbols.Add("}");


            // Full-width counterparts of the ASCII marks above.
            _symbols.Add("，");
            _symbols.Add("。");
            _symbols.Add("！");
            _symbols.Add("；");
            _symbols.Add("：");
            _symbols.Add("’");
            _symbols.Add("”");
            _symbols.Add("？");
            _symbols.Add("》");
            _symbols.Add("）");
            _symbols.Add("】");
            _symbols.Add("}");
        }

        public static ARGB Hex2Argb(this string hexColor)
        {
            ARGB argb = new ARGB();

            // Null, empty or whitespace text returns the ARGB as newly constructed, with no
            // channel set.
            if (!string.IsNullOrWhiteSpace(hexColor))
            {
                // Only one leading '#' is removed; the rest is read as digits.
                if (hexColor[0] == '#')
                    hexColor = hexColor.Substring(1, hexColor.Length - 1);

                string strHexRed, strHexGreen, strHexBlue, strHexAlpha;
                // With eight digits, the pairs are read in order into Alpha, Red, Green and Blue.
                // For example, "#80FF0000" gives Alpha 128, Red 255, Green 0 and Blue 0.
                if (hexColor.Length == 8)
                {
                    strHexRed = hexColor.Substring(0, 2);
                    strHexGreen = hexColor.Substring(2, 2);
                    strHexBlue = hexColor.Substring(4, 2);
                    strHexAlpha = hexColor.Substring(6, 2);

                    // Each pair becomes 16 times its high digit plus its low digit; for example,
                    // "1E" is 16*1+14 = 30. The value goes through a string and back to an int.
                    strHexRed = Convert.ToString(16 * GetIntFromHex(strHexRed.Substring(0, 1)) + GetIntFromHex(strHexRed.Substring(1, 1)));
                    strHexGreen = Convert.ToString(16 * GetIntFromHex(strHexGreen.Substring(0, 1)) + GetIntFromHex(strHexGreen.Substring(1, 1)));
                    strHexBlue = Convert.ToString(16 * GetIntFromHex(strHexBlue.Substring(0, 1)) + GetIntFromHex(strHexBlue.Substring(1, 1)));
                    strHexAlpha = Convert.ToString(16 * GetIntFromHex(strHexAlpha.Substring(0, 1)) + GetIntFromHex(strHexAlpha.Substring(1, 1)));

                    argb.Alpha = Convert.ToInt32(strHexRed);
                    argb.Red = Convert.ToInt32(strHexGreen);
                    argb.Green = Convert.ToInt32(strHexBlue);
                    argb.Blue = Convert.ToInt32(strHexAlpha);
                }
                else
                {
                    // Any length other than eight uses the first three pairs as red, green and
                    // blue, ignores extra characters and leaves Alpha unset. For example,
                    // "#1E90FF" gives 30, 144 and 255. Fewer than six digits make Substring throw
                    // ArgumentOutOfRangeException.
                    strHexRed = hexColor.Substring(0, 2);
                    strHexGreen = hexColor.Substring(2, 2);
                    strHexBlue = hexColor.Substring(4, 2);

                    strHexRed = Convert.ToString(16 * GetIntFromHex(strHexRed.Substring(0, 1)) + GetIntFromHex(strHexRed.Substring(1, 1)));
                    strHexGreen = Convert.ToString(16 * GetIntFromHex(strHexGreen.Substring(0, 1)) + GetIntFromHex(strHexGreen.Substring(1, 1)));
                    strHexBlue = Convert.ToString(16 * GetIntFromHex(strHexBlue.Substring(0, 1)) + GetIntFromHex(strHexBlue.Substring(1, 1)));

                    argb.Red = Convert.ToInt32(strHexRed);
                    argb.Green = Convert.ToInt32(strHexGreen);
                    argb.Blue = Convert.ToInt32(strHexBlue);
                }

            }

            return argb;
        }

        /// <summary>
        /// Letters A to F in either case map to 10 to 15; anything else goes to int.Parse, so a
        /// non-hex character throws FormatException.
        /// </summary>
        private static int GetIntFromHex(string strHex)
        {
            switch (strHex.ToUpperInvariant())
            {
                case "A":
                    return 10;
                case "B":
                    return 11;
                case "C":
                    return 12;
                case "D":
                    return 13;
                case "E":
                    return 14;
                case "F":
                    return 15;
                default:
                    return int.Parse(strHex);
            }
        }

        /// <summary>
        /// True only for exactly one character that is in the set. For example, "。" and ")" are
        /// true, while ".." and " " are false.
        /// </summary>
        public static bool IsEndSymbol(this string text)
        {
            if (!string.IsNullOrWhiteSpace(text)
                && text.Length == 1
                && _symbols.Contains(text))
            {
                return true;
            }

            return false;
        }
    }
}
