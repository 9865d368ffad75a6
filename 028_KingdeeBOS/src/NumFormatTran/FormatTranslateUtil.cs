/*
 * Turns number text into words in the style named by FormatTranslate.Type. The three Chinese
 * styles give the raw text to AmountInWordsTranslate. The English styles first parse a decimal and
 * then call NumMultiLanFormat. Both translators are static and shared by all calls.
 */
using System;
using System.Globalization;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.NumFormatTran
{
    /// <summary>
    /// 按 UpperStyle 把数字文本转成金额大写
    /// </summary>
    public static class FormatTranslateUtil
    {
        private static AmountInWordsTranslate _amountTranslate = new AmountInWordsTranslate();
        private static NumMultiLanFormat _multiLanFormatter = new NumMultiLanFormat();

        /// <summary>
        /// A blank text, an unknown style or (for the English styles) a text that is no number comes back unchanged.
        /// </summary>
        public static string Translate(FormatTranslate translate)
        {
            string resource = translate.Resource;
            UpperStyle style;
            // Enum.TryParse takes a member name, case-sensitively, or integer text; integer text
            // that matches no member still parses but reaches neither switch, so the text is
            // returned unchanged.
            if (string.IsNullOrWhiteSpace(resource) || !Enum.TryParse(translate.Type, out style))
            {
                return resource;
            }
            switch (style)
            {
                case UpperStyle.ChineseRmbStyle:
                    // The three Chinese styles differ only in the two flags: (false, false),
                    // (true, false) and (true, true); the text is not parsed here.
                    return _amountTranslate.transRmb(resource, false, false);
                case UpperStyle.ChineseRmbZhengStyle:
                    return _amountTranslate.transRmb(resource, true, false);
                case UpperStyle.ChineseRmbZhengYuanStyle:
                    return _amountTranslate.transRmb(resource, true, true);
            }
            decimal value;
            // Invariant culture with NumberStyles.Number: "1,234.50" parses as 1234.50, while
            // "abc" fails and is returned unchanged.
            if (!decimal.TryParse(resource, NumberStyles.Number, CultureInfo.InvariantCulture, out value))
            {
                return resource;
            }
            switch (style)
            {
                case UpperStyle.EnglishDollarStyle:
                    // Only this style adds the "SAY USD " prefix; all English styles except
                    // EnglishWithoutStyle end with " ONLY".
                    return "SAY USD " + _multiLanFormatter.formatCurrency(value, "eng", "") + " ONLY";
                case UpperStyle.EnglishWithoutStyle:
                    return _multiLanFormatter.formatCurrency(value, "eng", "");
                case UpperStyle.EnglishUppercaseCentsStyle:
                    return _multiLanFormatter.formatCurrency(value, "ENG_CENTS2", "") + " ONLY";
                case UpperStyle.EnglishUppercaseDollarsStyle:
                    return _multiLanFormatter.formatCurrency(value, "ENG_DOLLARS", "") + " ONLY";
                case UpperStyle.EnglishUppercasePointStyle:
                    return _multiLanFormatter.formatCurrency(value, "ENG_POINT", "") + " ONLY";
                case UpperStyle.EnglishUppercaseFractionStyle:
                    return _multiLanFormatter.formatCurrency(value, "ENG_FRACTION", "") + " ONLY";
            }
            return resource;
        }
    }
}
