/*
 * Prints a currency amount. Executing resolves the amount and a currency code, then formatOutput
 * builds the text. The amount is either the literal oriValue or, when a data source is set, a
 * field read through the data helper, which calls back into this widget's SetFieldValue. The code
 * is the literal code field or a value looked up in its own data source. formatOutput rounds and
 * groups the number and then either splits the digits into comma-separated boxes, or writes
 * figures or words with a start symbol, an end word and barcode text. When a start symbol adds a
 * box, CurrencySplitCount is one more than the format's count.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.Ctrl.Common.Util;
using Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.DigitalStyle;
using Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant;
using Kingdee.BOS.Resource;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget
{
    public class PWCurrency : AbstractPrintWidgetText, IWidgetFieldOutPut
    {
        /// <summary>
        /// Created on first use by getFormatDescription. Copy gives the copy this same object, so
        /// the currency code written onto the output widget's format in Executing is also seen
        /// through the original widget.
        /// </summary>
        private CurrencyFormat _currencyFormat;

        /// <summary>
        /// Holds the bool that SetFieldValueUtil returns through the callbacks in both
        /// SetFieldValue overloads.
        /// </summary>
        private bool getFieldValueNotNull;

        internal int CurrencySplitCount
        {
            get;
            set;
        }

        public CurrencyFormat getFormatDescription()
        {
            if (_currencyFormat == null)
            {
                _currencyFormat = new CurrencyFormat();
            }
            return _currencyFormat;
        }

        public void setFormatDescription(CurrencyFormat desc)
        {
            _currencyFormat = desc;
        }

        public override IPrintWidget Copy()
        {
            IPrintWidget iPrintWidget = base.Copy();
            PWCurrency pWCurrency = (PWCurrency)iPrintWidget;
            pWCurrency.IsShowFirstZero = IsShowFirstZero;
            pWCurrency.setFormatDescription(getFormatDescription());
            pWCurrency.CurrencySplitCount = getFormatDescription().CurrencySplitCount;
            return iPrintWidget;
        }

        protected override void Executing(IWidgetExecuteHelper helper, IPrintWidget outputWidget)
        {
            PWCurrency pWCurrency = (PWCurrency)outputWidget;
            string text;
            // With no data source, oriValue is the amount itself. Otherwise it is the field name
            // passed to the data helper.
            if (string.IsNullOrWhiteSpace(getDatasource()))
            {
                pWCurrency.setOutputValue(pWCurrency.getOriValue());
            }
            else
            {
                text = pWCurrency.getDatasource();
                pWCurrency.setOutputValue(GetDataHelper(helper, text).GetFieldValueHandler(text, pWCurrency.getOriValue(), (IWidgetFieldOutPut)pWCurrency));
            }
            // With no currency code data source, the text of the code field is used directly as
            // the code. If a lookup returns null, the code already on the format is kept.
            if (string.IsNullOrWhiteSpace(getFormatDescription().getCurrencyCodeDatasource()))
            {
                pWCurrency.getFormatDescription().setCurrencyCode(getFormatDescription().getCurrencyCodeField());
            }
            else
            {
                text = pWCurrency.getFormatDescription().getCurrencyCodeDatasource();
                object fieldValue = GetDataHelper(helper, text).GetFieldValue(text, pWCurrency.getFormatDescription().getCurrencyCodeField());
                if (fieldValue != null)
                {
                    if (fieldValue is List<LocaleValue>)
                    {
                        // A multilingual value is reduced to the text for the current culture.
                        string currentValueByLocaleValue = GetCurrentValueByLocaleValue(fieldValue as List<LocaleValue>);
                        pWCurrency.getFormatDescription().setCurrencyCode(currentValueByLocaleValue);
                    }
                    else
                    {
                        pWCurrency.getFormatDescription().setCurrencyCode(fieldValue.ToString());
                    }
                }
            }
            pWCurrency.formatOutput();
        }

        /// <summary>
        /// The loop stops after the first LocaleValue, so the result is either that item's text for
        /// CurrentCulture.LCID or an empty string. An empty list also gives an empty string.
        /// </summary>
        private string GetCurrentValueByLocaleValue(List<LocaleValue> lvObjs)
        {
            List<string> list = new List<string>();
            foreach (LocaleValue lvObj in lvObjs)
            {
                string text = string.Empty;
                lvObj.TryGetValue(CultureInfo.CurrentCulture.LCID, out text);
                if (!string.IsNullOrEmpty(text))
                {
                    list.Add(text);
                }
                break;
            }
            return string.Join(",", list.ToArray());
        }

        public override void formatOutput()
        {
            if (getOutputValue() == null)
            {
                setOutputText("");
            }
            string text = ((getOutputValue() == null) ? "1234.56" : getOutputValue().ToString());
            // An empty amount string prints as blank text and skips all further formatting.
            if (string.IsNullOrEmpty(text))
            {
                setOutputText("");
                return;
            }
            if (!getFormatDescription().IsIgnoreDecimal)
            {
                // For example, a DecimalFormat of "2" gives the pattern "0.00" and "0" gives "0",
                // while a negative number gives "" and no rounding is done.
                string str = FormatDecimal(getFormatDescription().DecimalFormat);
                if (!string.IsNullOrWhiteSpace(str))
                {
                    Format format = Formats.getFormat(str);
                    Variant variant = new Variant(text);
                    FormatResult formatResult = format.format(variant, true, false, false, false);
                    text = formatResult.toString();
                }
            }
            if (getFormatDescription().IsGroupSep)
            {
                // Grouping runs after rounding, so commas are inserted into the rounded text.
                text = SetGroupSep(text);
            }
            // Split mode puts each digit into its own comma-separated box and returns early, so no
            // end word or barcode text is added.
            if (getFormatDescription().IsCurrencySplit && getFormatDescription().CurrencySplitCount > 0)
            {
                if (!IsShowFirstZero && StringUtil.IsLessThan1(text))
                {
                    // When StringUtil.IsLessThan1 reports the amount is below 1 and the leading
                    // zero is not shown, the point and leading zeros are removed. For example,
                    // "0.50" becomes "050" and then "50".
                    string[] array = text.Replace(",", "").Split(new char[1] { '.' });
                    if (array != null && array.Count() == 2)
                    {
                        text = text.Replace(".", "").TrimStart('0');
                    }
                }
                // Separators are removed before splitting, so "1,234.56" becomes "123456".
                string digitsOnly = text.Replace(",", "").Replace(".", "");
                string boxedText = GetCurrencyByLanguage(digitsOnly, getFormatDescription());
                if (getFormatDescription().IsStartSymbol)
                {
                    StringBuilder stringBuilder = new StringBuilder();
                    AddStartSymbol(stringBuilder);
                    // Nothing is added unless AddStartSymbol actually inserted text. When it did,
                    // the symbol becomes one extra box, for example "$,1,2,3", and the split count
                    // grows by one.
                    if (stringBuilder.Length > 0)
                    {
                        stringBuilder.Append(",");
                        stringBuilder.Append(boxedText);
                        boxedText = stringBuilder.ToString();
                        CurrencySplitCount = getFormatDescription().CurrencySplitCount + 1;
                    }
                }
                setOutputText(boxedText);
                return;
            }
            StringBuilder currencyText = new StringBuilder();
            if (getFormatDescription().isLowerNumber())
            {
                currencyText.Append(text);
            }
            else
            {
                // In words mode the whole amount string, including any grouping commas, is passed
                // to LanguageCondition.translate2.
                LanguageCondition languageCondition = getLanguageCondition(getFormatDescription());
                string amountInWords = languageCondition.translate2(text);
                currencyText.Append(amountInWords);
            }
            if (getFormatDescription().IsStartSymbol)
            {
                AddStartSymbol(currencyText);
            }
            // The end word is added only in words mode. Locale 1033 always gets " ONLY". Other
            // locales get the resource word unless IsIgnoreDZ is set and the text already contains
            // either of the two checked characters.
            if (getFormatDescription().IsEndSymbol && !getFormatDescription().isLowerNumber())
            {
                int locale = getFormatDescription().getLanguage().getLocale();
                if (locale == 1033)
                {
                    currencyText.Append(" ONLY");
                }
                else if (!getFormatDescription().IsIgnoreDZ || (getFormatDescription().IsIgnoreDZ && !currencyText.ToString().Contains("角") && !currencyText.ToString().Contains("分")))
                {
                    currencyText.Append(ResManager.LoadKDString("整", "002024030012196", SubSystemType.Print));
                }
            }
            if (!string.IsNullOrEmpty(getPeer().getPreBarCode()))
            {
                // When WhiteSpaceIgnoreBarCode is set, barcode text is added only if the amount
                // text is not blank; otherwise it is always added.
                if (!getPeer().WhiteSpaceIgnoreBarCode || (getPeer().WhiteSpaceIgnoreBarCode && currencyText != null && currencyText.ToString().Trim().Length > 0))
                    currencyText.Insert(0, getPeer().getPreBarCode());
            }
            if (!string.IsNullOrEmpty(getPeer().getSufBarCode()))
            {
                if (!getPeer().WhiteSpaceIgnoreBarCode || (getPeer().WhiteSpaceIgnoreBarCode && currencyText != null && currencyText.ToString().Trim().Length > 0))
                    currencyText.Append(getPeer().getSufBarCode());
            }
            setOutputText(currencyText.ToString());
        }

        /// <summary>
        /// Chooses the words translator. Locale 1033 gives "ENG-" plus the code, or "ENG-Dollar"
        /// when there is no code. Every other locale gives "Dollar" only for USD, compared trimmed
        /// and case-insensitively (so "usd " matches), and "Rmb" for any other or empty code.
        /// </summary>
        private LanguageCondition getLanguageCondition(CurrencyFormat curFormat)
        {
            if (curFormat.getLanguage().getLocale() == 1033)
            {
                if (!string.IsNullOrWhiteSpace(curFormat.getCurrencyCode()))
                {
                    return new LanguageCondition("ENG-" + curFormat.getCurrencyCode());
                }
                return new LanguageCondition("ENG-Dollar");
            }
            string currencyCode = curFormat.getCurrencyCode();
            string currencyName = "Rmb";
            if (!string.IsNullOrWhiteSpace(currencyCode))
            {
                if (currencyCode.Trim().ToUpperInvariant() == "USD")
                {
                    currencyName = "Dollar";
                }
                else
                {
                    currencyName = "Rmb";
                }
            }
            return new LanguageCondition(currencyName);
        }

        /// <summary>
        /// Builds a rounding pattern, for example "3" becomes "0.000". int.TryParse sets num to 0
        /// when parsing fails, so non-numeric or empty input gives "0", which rounds to whole
        /// units. Negative values give "" and leave the amount unrounded.
        /// </summary>
        private string FormatDecimal(string val)
        {
            string text = string.Empty;
            int num = -1;
            int.TryParse(val, out num);
            if (num > 0)
            {
                StringBuilder stringBuilder = new StringBuilder();
                while (num > 0)
                {
                    stringBuilder.Append("0");
                    num--;
                }
                if (stringBuilder.Length > 0)
                    text = $"0.{stringBuilder}";
            }
            else if (num == 0)
            {
                text = "0";
            }
            return text;
        }

        /// <summary>
        /// In figures mode or locale 1033, each character is followed by a comma, so "120" gives
        /// "1,2,0". Otherwise each digit indexes a ten-entry glyph table; locale 2052 selects the
        /// second table. Any non-digit character, such as a minus sign, throws the resource error.
        /// The trailing comma is trimmed at the end.
        /// </summary>
        private string GetCurrencyByLanguage(string currencyStr, CurrencyFormat curFormat)
        {
            StringBuilder stringBuilder = new StringBuilder();
            char[] array;
            int i;
            if (curFormat.isLowerNumber() || curFormat.getLanguage().getLocale() == 1033)
            {
                array = currencyStr.ToCharArray();
                i = 0;
                for (; i < array.Count(); i++)
                {
                    stringBuilder.Append(array[i]);
                    stringBuilder.Append(",");
                }
            }
            else
            {
                string[] digitNames = ((curFormat.getLanguage().getLocale() != 2052) ? new string[10] { "零", "壹", "贰", "叁", "肆", "伍", "陆", "柒", "捌", "玖" } : new string[10] { "〇", "一", "二", "三", "四", "五", "六", "七", "八", "九" });
                array = currencyStr.ToCharArray();
                i = 0;
                for (; i < array.Count(); i++)
                {
                    int num = -1;
                    if (!int.TryParse(array[i].ToString(), out num))
                        num = -1;
                    if (num == -1 || num >= 10)
                    {
                        throw new Exception(ResManager.LoadKDString("金融字段拆分出错", "002425000005259", SubSystemType.Print));
                    }
                    stringBuilder.Append(digitNames[num]);
                    stringBuilder.Append(",");
                }
            }
            return stringBuilder.ToString().TrimEnd(',');
        }

        /// <summary>
        /// Inserts commas from right to left so earlier insert positions stay valid. For example,
        /// "-1234567.89" has its sign removed; the integer part is 7 long, so commas go in at 4 and
        /// then 1, giving "-1,234,567.89". Integer parts of three digits or fewer are left
        /// unchanged.
        /// </summary>
        private string SetGroupSep(string val)
        {
            bool negative = val.IndexOf('-') == 0;
            if (negative)
                val = val.Substring(1);
            int i = val.IndexOf('.');
            if (i < 0)
                i = val.Length;
            if (i > 3)
            {
                StringBuilder stringBuilder = new StringBuilder(val);
                i -= 3;
                for (int num = i; num > 0; num -= 3)
                    stringBuilder.Insert(num, ',');
                val = stringBuilder.ToString();
            }
            if (negative)
                val = '-' + val;
            return val;
        }

        /// <summary>
        /// In figures mode, a code read from a data source (both data source and field set) is
        /// inserted as it is. Otherwise CNY and RMB map to ¥, HKD to HK$, USD to $, and any other
        /// code is inserted raw. In words mode, locales 2052 and 3076 use resource names, 1033 uses
        /// "SAY code ", and other locales or a blank code add nothing.
        /// </summary>
        private void AddStartSymbol(StringBuilder outputText)
        {
            string currencyCode = getFormatDescription().getCurrencyCode();
            if (getFormatDescription().isLowerNumber())
            {
                if (!string.IsNullOrWhiteSpace(getFormatDescription().getCurrencyCodeDatasource()) && !string.IsNullOrWhiteSpace(getFormatDescription().getCurrencyCodeField()))
                {
                    outputText.Insert(0, currencyCode);
                }
                else if (currencyCode == "CNY" || currencyCode == "RMB")
                {
                    outputText.Insert(0, "¥");
                }
                else if (currencyCode == "HKD")
                {
                    outputText.Insert(0, "HK$");
                }
                else if (currencyCode == "USD")
                {
                    outputText.Insert(0, "$");
                }
                else
                {
                    outputText.Insert(0, currencyCode);
                }
            }
            else
            {
                int locale = getFormatDescription().getLanguage().getLocale();
                if (currencyCode == "CNY" || currencyCode == "RMB")
                {
                    if (locale == 2052)
                    {
                        outputText.Insert(0, ResManager.LoadKDString("人民币", "002425030019666", SubSystemType.Print));
                    }
                    else if (locale == 3076)
                    {
                        outputText.Insert(0, ResManager.LoadKDString("人民幣", "002425030019669", SubSystemType.Print));
                    }
                    else if (locale == 1033)
                    {
                        outputText.Insert(0, "SAY RMB ");
                    }
                }
                else if (currencyCode == "HKD")
                {
                    if (locale == 2052)
                    {
                        outputText.Insert(0, ResManager.LoadKDString("港元", "002425030019678", SubSystemType.Print));
                    }
                    else if (locale == 3076)
                    {
                        outputText.Insert(0, ResManager.LoadKDString("港元", "002425030019678", SubSystemType.Print));
                    }
                    else if (locale == 1033)
                    {
                        outputText.Insert(0, "SAY HKD ");
                    }
                }
                else if (currencyCode == "USD")
                {
                    if (locale == 2052)
                    {
                        outputText.Insert(0, ResManager.LoadKDString("美元", "002024030006226", SubSystemType.Print));
                    }
                    else if (locale == 3076)
                    {
                        outputText.Insert(0, ResManager.LoadKDString("美元", "002024030006226", SubSystemType.Print));
                    }
                    else if (locale == 1033)
                    {
                        outputText.Insert(0, "SAY USD ");
                    }
                }
                else if (!string.IsNullOrWhiteSpace(currencyCode))
                {
                    if (locale == 2052)
                    {
                        outputText.Insert(0, currencyCode);
                    }
                    else if (locale == 3076)
                    {
                        outputText.Insert(0, currencyCode);
                    }
                    else if (locale == 1033)
                    {
                        outputText.Insert(0, "SAY " + currencyCode + " ");
                    }
                }
            }
        }
        /// <summary>
        /// During export, NotShowInExport hides the widget even if it is printable; otherwise only
        /// IsPrintable decides.
        /// </summary>
        public override bool CanPrint()
        {
            if (this._executeHelper.GetIsExportRunTime())
                return ((!this.NotShowInExport) && (IsPrintable));
            else
                return this.IsPrintable;
        }

        public bool GetFieldValueNotNull()
        {
            return getFieldValueNotNull;
        }

        public void SetFieldValue(object fieldValue)
        {
            SetFieldValueUtil.WidgetSetFieldValue(this, fieldValue, delegate (bool x)
            {
                getFieldValueNotNull = x;
            });
        }

        public void SetFieldValue(SetFieldValueArg arg)
        {
            SetFieldValueUtil.WidgetSetFieldValue(this, arg, delegate (bool x)
            {
                getFieldValueNotNull = x;
            });
        }
    }
}
