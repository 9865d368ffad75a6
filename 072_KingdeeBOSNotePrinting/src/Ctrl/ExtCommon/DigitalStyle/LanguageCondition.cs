/*
 * Converts number text into words or other numerals for a format code such as DBNum1, Rmb, ENG or
 * eng-USD. isLanguageCondition decides which codes are accepted, and the constructor stores an
 * accepted code. translate, translate2 and translate3 each run a chain of checks on the stored
 * code. Each chain sends the text to the English formatter, the amount-in-words translator, or the
 * shared Chinese lowercase or uppercase number translator. The three methods differ in which codes
 * they handle and in how they render the Chinese codes, so the same code can give different text
 * depending on which method is called.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant;
using Kingdee.BOS.Resource;
using Kingdee.BOS.NumFormatTran;

namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.DigitalStyle
{
    /// <summary>
    /// 语言装饰条件，用来在数字按不同语言显示
    /// 如果大小写中外装饰风格均以格式符的方式，
    /// 不以装饰风格的方式
    /// 1：按语言装饰
    /// LanDecorate=(Zh),(ZhD),(EN)
    /// </summary>
    public class LanguageCondition
    {

        #region 格式符
        //中文小写
        private static readonly string S_CHINESE_LOWERCASE = "DBNum1";
        //中文大写         
        private static readonly string S_CHINESE_UPCASE = "DBNum2";
        //中文小写习惯
        private static readonly string S_CHINESE_LOWERCASE2 = "DBNum4";
        //中文大写习惯      
        private static readonly string S_CHINESE_UPCASE2 = "DBNum5";
        //繁体小写
        private static readonly string S_CHINESE_LOWERCASE3 = "DBNum7";
        //繁体大写
        private static readonly string S_CHINESE_UPCASE3 = "DBNum8";
        //英文(普通数字) 
        private static readonly string S_ENGLISH = "DBNum11";

        //英文货币USD            
        private static readonly string S_ENGLISH_USD = "DBNum12";

        //英文货币RMB
        private static readonly string S_ENGLISH_RMB = "DBNum13";
        //自定义
        private static readonly string S_ENGLISHI_DEFINE = "DBNum14";
        #endregion

        #region 英文金额格式
        private static readonly string S_ENGLISH_CENTS2 = "ENG_CENTS2";
        private static readonly string S_ENGLISH_DOLLAR = "ENG_DOLLARS";
        private static readonly string S_ENGLISH_POINT = "ENG_POINT";
        private static readonly string S_ENGLISH_FRACTION = "ENG_FRACTION";
        #endregion
        /// <summary>
        /// Codes matched against the upper-cased text. They go to formatCurrency as the language
        /// with an empty currency code, and " ONLY" is appended.
        /// </summary>
        private static HashSet<string> tranTypeSet = new HashSet<string> { S_ENGLISH_CENTS2, S_ENGLISH_DOLLAR, S_ENGLISH_POINT, S_ENGLISH_FRACTION };
        #region 多语言金额
        /// <summary>
        /// Language codes that can be used alone or before a hyphen and a currency code; the static
        /// constructor copies them into multiLangSet.
        /// </summary>
        private static readonly string[] MultiLanguages = {
            "ENG"
        };
        private static HashSet<string> multiLangSet = new HashSet<string>();
        #endregion
        #region fm装饰条件
        //人民币
        private static readonly string Rmb = "Rmb";
        //人民币不带元字
        private static readonly string RmbDZ = "RmbDZ";

        private static readonly string RmbYDZ = "RmbYDZ";

        //美元
        private static readonly string Dollar = "Dollar";
        #endregion
        /// <summary>
        /// The accepted code in its original case. Lookups in the two sets upper-case it first,
        /// while the branches that use string constants compare without regard to case.
        /// </summary>
        private string _lanType;
        /// <summary>
        /// These translators are static and shared by every instance, so the language-habit flag
        /// that translate sets on them is seen by all callers until it is reset.
        /// </summary>
        private static NumberTranslate _prcNumber = new NumberTranslate(PRCChineseNumberResource.getInstance());
        private static NumberTranslate _prcBigNumber = new NumberTranslate(PRCChineseBigNumberResource.getInstance());
        private static MultiLanFormatter _multiLanFormatter = new MultiLanFormatter();
        private static AmountInWordsTranslate _amountTranslate = new AmountInWordsTranslate();
        /// <summary>
        /// Hands the parsed Variant to the English wording of Kingdee.BOS.NumFormatTran.NumMultiLanFormat;
        /// a text that is no number stays as its plain text.
        /// </summary>
        private class MultiLanFormatter
        {
            private readonly NumMultiLanFormat _format = new NumMultiLanFormat();
            public string formatNumber(Variant.Variant value, string lan)
            {
                return value.getValue() == null ? value.toString() : _format.formatNumber((decimal)value.getValue(), lan);
            }
            public string formatCurrency(Variant.Variant value, string lan, string currencyIsoCode)
            {
                return value.getValue() == null ? value.toString() : _format.formatCurrency((decimal)value.getValue(), lan, currencyIsoCode);
            }
        }
        /// <summary>
        /// Static field initializers run before this body, so MultiLanguages and multiLangSet
        /// already exist here.
        /// </summary>
        static LanguageCondition()
        {
            for (int i = 0; i < MultiLanguages.Length; i++)
            {
                multiLangSet.Add(MultiLanguages[i]);
            }
        }
        /// <summary>
        /// The setter stores any text without passing it through isLanguageCondition; a code that
        /// no branch knows ends in the last else of each translate method.
        /// </summary>
        public string LanType
        {
            set
            {
                this._lanType = value;
            }
            get
            {
                return _lanType;
            }
        }
        /// <summary>
        /// The hyphen form accepts codes such as "eng-USD": the part before the hyphen must be in
        /// multiLangSet and at least one character must follow, so "eng-" is rejected.
        /// </summary>
        public static bool isLanguageCondition(string condition)
        {
            if (condition == null)
                return false;
            var index = condition.IndexOf("-");

            return (S_CHINESE_LOWERCASE.Equals(condition, StringComparison.OrdinalIgnoreCase)
                 || S_CHINESE_UPCASE.Equals(condition, StringComparison.OrdinalIgnoreCase)
                 || S_CHINESE_LOWERCASE2.Equals(condition, StringComparison.OrdinalIgnoreCase)
                 || S_CHINESE_UPCASE2.Equals(condition, StringComparison.OrdinalIgnoreCase)
                 || S_CHINESE_LOWERCASE3.Equals(condition, StringComparison.OrdinalIgnoreCase)
                 || S_CHINESE_UPCASE3.Equals(condition, StringComparison.OrdinalIgnoreCase)
                 || S_ENGLISH.Equals(condition, StringComparison.OrdinalIgnoreCase)
                 || S_ENGLISH_USD.Equals(condition, StringComparison.OrdinalIgnoreCase)
                 || S_ENGLISH_RMB.Equals(condition, StringComparison.OrdinalIgnoreCase)
                 || S_ENGLISHI_DEFINE.Equals(condition, StringComparison.OrdinalIgnoreCase)
                 || Rmb.Equals(condition, StringComparison.OrdinalIgnoreCase)
                 || RmbDZ.Equals(condition, StringComparison.OrdinalIgnoreCase)
                  || RmbYDZ.Equals(condition, StringComparison.OrdinalIgnoreCase)
                 || Dollar.Equals(condition, StringComparison.OrdinalIgnoreCase)
                 || multiLangSet.Contains(condition.ToUpperInvariant())
                 || tranTypeSet.Contains(condition.ToUpperInvariant())
                 || index != -1 && index + 1 < condition.Length && multiLangSet.Contains(condition.Substring(0, index).ToUpperInvariant()));
        }
        public LanguageCondition(string condition)
        {
            // A code that isLanguageCondition rejects raises ArgumentException with a localized
            // message followed by the code.
            if (!applyCondition(condition))
                throw new ArgumentException(ResManager.LoadKDString("不能创建语言条件： ", "002024030006220", SubSystemType.REPORT) + condition);
        }

        private bool applyCondition(string condition)
        {
            if (isLanguageCondition(condition))
            {
                // Stored unchanged, so its case is kept for the text handed to formatNumber in the
                // multi-language branch.
                this._lanType = condition;
                return true;
            }
            return false;
        }
        public string getLanguageType()
        {
            return this._lanType;
        }
        /// <summary>
        /// Unlike translate2, the text goes to the translators as given, with no marker or symbol
        /// removal, and every Chinese code uses toDirect.
        /// </summary>
        public string translate3(string resource)
        {
            if (resource == null || resource.Length <= 0)
                return resource;
            // Splitting at the first hyphen gives the language and currency parts for the
            // "eng-USD" form, while language holds the upper-cased code for set lookups.
            var index = this._lanType.IndexOf("-");
            var language = this._lanType.ToUpperInvariant();
            if (multiLangSet.Contains(language))
            {
                try
                {
                    // A SyntaxErrorException from parsing is swallowed, so text that is no number
                    // comes back unchanged.
                    resource = _multiLanFormatter.formatNumber(Variant.Variant.getBufferedDecimal(resource), this._lanType);
                }
                catch (SyntaxErrorException)
                {
                }
            }
            else if (index != -1 && index + 1 < this._lanType.Length && multiLangSet.Contains(this._lanType.Substring(0, index).ToUpperInvariant()))
            {
                // For "eng-USD", lan is "eng" and ctype is "USD"; they are passed to
                // formatCurrency as language and currency code.
                string lan = this._lanType.Substring(0, index);
                string ctype = this._lanType.Substring(index + 1);
                try
                {
                    resource = _multiLanFormatter.formatCurrency(Variant.Variant.getBufferedDecimal(resource), lan, ctype);
                }
                catch (SyntaxErrorException)
                {
                }
            }
            else if (S_ENGLISH.Equals(this._lanType, StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    resource = _multiLanFormatter.formatNumber(Variant.Variant.getBufferedDecimal(resource), "eng");
                }
                catch (SyntaxErrorException)
                {
                }
            }
            else if (S_ENGLISH_USD.Equals(this._lanType, StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    resource = _multiLanFormatter.formatCurrency(Variant.Variant.getBufferedDecimal(resource), "eng", "");
                    // The words come from an empty currency code and are wrapped as "SAY USD ...
                    // ONLY"; the RMB code below does the same with "SAY RMB".
                    resource = "SAY USD " + resource + " ONLY";
                }
                catch (SyntaxErrorException)
                {
                }
            }
            else if (S_ENGLISH_RMB.Equals(this._lanType, StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    resource = _multiLanFormatter.formatCurrency(Variant.Variant.getBufferedDecimal(resource), "eng", "");
                    resource = "SAY RMB " + resource + " ONLY";
                }
                catch (SyntaxErrorException)
                {
                }
            }
            else if (tranTypeSet.Contains(language))
            {
                // This branch has no catch, so a SyntaxErrorException from getBufferedDecimal
                // reaches the caller.
                resource = _multiLanFormatter.formatCurrency(Variant.Variant.getBufferedDecimal(resource), language, "");
                resource = resource + " ONLY";
            }
            else if (Rmb.Equals(this._lanType, StringComparison.OrdinalIgnoreCase))
            {
                // Rmb, RmbDZ and RmbYDZ differ only in the two flags passed to transRmb:
                // false/false, true/false and true/true.
                resource = _amountTranslate.transRmb(resource, false, false);
            }
            else if (RmbDZ.Equals(this._lanType, StringComparison.OrdinalIgnoreCase))
            {
                resource = _amountTranslate.transRmb(resource, true, false);
            }
            else if (RmbYDZ.Equals(this._lanType, StringComparison.OrdinalIgnoreCase))
            {
                resource = _amountTranslate.transRmb(resource, true, true);
            }
            else if (Dollar.Equals(this._lanType, StringComparison.OrdinalIgnoreCase))
            {
                resource = _amountTranslate.transDollar(resource);
            }
            else if (S_CHINESE_LOWERCASE.Equals(this._lanType, StringComparison.OrdinalIgnoreCase)
                 || S_CHINESE_LOWERCASE2.Equals(this._lanType, StringComparison.OrdinalIgnoreCase)
                 || S_CHINESE_LOWERCASE3.Equals(this._lanType, StringComparison.OrdinalIgnoreCase))
            {
                // DBNum1, DBNum4 and DBNum7 all use the lowercase translator's toDirect here.
                resource = _prcNumber.toDirect(resource);
            }
            else
            {
                // Every other code uses the uppercase translator's toDirect. This includes the
                // uppercase codes and DBNum14, which has no branch in this method.
                resource = _prcBigNumber.toDirect(resource);
            }
            return resource;
        }

        /// <summary>
        /// Cleans the text first, then dispatches like translate3. It adds a DBNum14 branch and
        /// uses toNumber for DBNum1, DBNum2, DBNum4 and DBNum5.
        /// </summary>
        public string translate2(string resource)
        {
            if (resource == null || resource.Length <= 0)
                return resource;
            // A text marked "(负数)" whose number is zero loses the marker, so "0.00(负数)" becomes
            // "0.00"; a nonzero value keeps it. Convert.ToDecimal throws if the rest is not a
            // decimal.
            if (resource.Contains("(负数)"))
            {
                string temp = resource.Replace("(负数)", "");
                decimal value;
                value = Convert.ToDecimal(temp);
                if (value == 0)
                {
                    resource = temp;
                }
            }

            // Grouping commas and other symbol characters are dropped before parsing; for example,
            // "1,234.50" becomes "1234.50".
            resource = resource.Replace(",", "").Replace("!", "").Replace("@", "").Replace("#", "").Replace("$", "").Replace("%", "").
                Replace("^", "").Replace("&", "").Replace("*", "").Replace(":", "").Replace(";", "").Replace("?", "");

            var index = this._lanType.IndexOf("-");

            var language = this._lanType.ToUpperInvariant();
            if (multiLangSet.Contains(language))
            {
                try
                {
                    resource = _multiLanFormatter.formatNumber(Variant.Variant.getBufferedDecimal(resource), this._lanType);
                }
                catch (SyntaxErrorException)
                {
                }
            }
            else if (index != -1 && index + 1 < this._lanType.Length && multiLangSet.Contains(this._lanType.Substring(0, index).ToUpperInvariant()))
            {
                string lan = this._lanType.Substring(0, index);
                string ctype = this._lanType.Substring(index + 1);
                try
                {
                    resource = _multiLanFormatter.formatCurrency(Variant.Variant.getBufferedDecimal(resource), lan, ctype);
                }
                catch (SyntaxErrorException)
                {
                }
            }
            else if (S_ENGLISH.Equals(this._lanType, StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    resource = _multiLanFormatter.formatNumber(Variant.Variant.getBufferedDecimal(resource), "eng");
                }
                catch (SyntaxErrorException)
                {
                }
            }
            else if (S_ENGLISH_USD.Equals(this._lanType, StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    resource = _multiLanFormatter.formatCurrency(Variant.Variant.getBufferedDecimal(resource), "eng", "");
                    resource = "SAY USD " + resource + " ONLY";
                }
                catch (SyntaxErrorException)
                {
                }
            }
            else if (S_ENGLISH_RMB.Equals(this._lanType, StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    resource = _multiLanFormatter.formatCurrency(Variant.Variant.getBufferedDecimal(resource), "eng", "");
                    resource = "SAY RMB " + resource + " ONLY";
                }
                catch (SyntaxErrorException)
                {
                }
            }
            else if (S_ENGLISHI_DEFINE.Equals(this._lanType, StringComparison.OrdinalIgnoreCase))
            {
                // DBNum14 gets English currency words with no prefix or suffix, and this branch
                // has no catch.
                resource = _multiLanFormatter.formatCurrency(Variant.Variant.getBufferedDecimal(resource), "eng", "");
            }
            else if (tranTypeSet.Contains(language))
            {
                resource = _multiLanFormatter.formatCurrency(Variant.Variant.getBufferedDecimal(resource), language, "");
                resource = resource + " ONLY";
            }
            else if (Rmb.Equals(this._lanType, StringComparison.OrdinalIgnoreCase))
            {
                resource = _amountTranslate.transRmb(resource, false, false);
            }
            else if (RmbDZ.Equals(this._lanType, StringComparison.OrdinalIgnoreCase))
            {
                resource = _amountTranslate.transRmb(resource, true, false);
            }
            else if (RmbYDZ.Equals(this._lanType, StringComparison.OrdinalIgnoreCase))
            {
                resource = _amountTranslate.transRmb(resource, true, true);
            }
            else if (Dollar.Equals(this._lanType, StringComparison.OrdinalIgnoreCase))
            {
                resource = _amountTranslate.transDollar(resource);
            }
            else if (S_CHINESE_LOWERCASE.Equals(this._lanType, StringComparison.OrdinalIgnoreCase)
                 || S_CHINESE_LOWERCASE2.Equals(this._lanType, StringComparison.OrdinalIgnoreCase))
             {
                // Unlike translate3, DBNum1 and DBNum4 use toNumber here, while DBNum7 and DBNum8
                // below use toDirect.
                resource = _prcNumber.toNumber(resource);
            }
            else if (S_CHINESE_UPCASE.Equals(this._lanType, StringComparison.OrdinalIgnoreCase)
                 || S_CHINESE_UPCASE2.Equals(this._lanType, StringComparison.OrdinalIgnoreCase))
            {
                resource = _prcBigNumber.toNumber(resource);
            }
            else if (S_CHINESE_LOWERCASE3.Equals(this._lanType, StringComparison.OrdinalIgnoreCase))
            {
                resource = _prcNumber.toDirect(resource);
            }
            else if (S_CHINESE_UPCASE3.Equals(this._lanType, StringComparison.OrdinalIgnoreCase))
            {
                resource = _prcBigNumber.toDirect(resource);
            }
            else
            {
                // Remaining codes, such as an unknown text set through LanType, use the uppercase
                // translator's toDirect.
                resource = _prcBigNumber.toDirect(resource);
            }
            return resource;

        }
        /// <summary>
        /// Handles the English codes like translate3 but has no branches for DBNum14, Rmb, RmbDZ,
        /// RmbYDZ or Dollar. Those codes, together with DBNum2, DBNum7 and DBNum8, reach the last
        /// else and use the uppercase translator's toNumber.
        /// </summary>
        public string translate(string resource)
        {
            if (resource == null || resource.Length <= 0)
                return resource;

            var index = this._lanType.IndexOf("-");

            var language = this._lanType.ToUpperInvariant();

            if (multiLangSet.Contains(language))
            {
                try
                {
                    // The code in its original case, not the upper-cased one, goes to
                    // formatNumber.
                    resource = _multiLanFormatter.formatNumber(Variant.Variant.getBufferedDecimal(resource), this._lanType);
                }
                catch (SyntaxErrorException)
                {
                }
            }
            else if (index != -1 && index + 1 < this._lanType.Length && multiLangSet.Contains(this._lanType.Substring(0, index).ToUpperInvariant()))
            {
                string lan = this._lanType.Substring(0, index);
                string ctype = this._lanType.Substring(index + 1);
                try
                {
                    resource = _multiLanFormatter.formatCurrency(Variant.Variant.getBufferedDecimal(resource), lan, ctype);
                }
                catch (SyntaxErrorException)
                {
                }
            }
            else if (S_ENGLISH.Equals(this._lanType, StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    resource = _multiLanFormatter.formatNumber(Variant.Variant.getBufferedDecimal(resource), "eng");
                }
                catch (SyntaxErrorException)
                {
                }
            }
            else if (S_ENGLISH_USD.Equals(this._lanType, StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    resource = _multiLanFormatter.formatCurrency(Variant.Variant.getBufferedDecimal(resource), "eng", "");
                    resource = "SAY USD " + resource + " ONLY";
                }
                catch (SyntaxErrorException)
                {
                }
            }
            else if (S_ENGLISH_RMB.Equals(this._lanType, StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    resource = _multiLanFormatter.formatCurrency(Variant.Variant.getBufferedDecimal(resource), "eng", "");
                    resource = "SAY RMB " + resource + " ONLY";
                }
                catch (SyntaxErrorException)
                {
                }
            }
            else if (tranTypeSet.Contains(language))
            {
                resource = _multiLanFormatter.formatCurrency(Variant.Variant.getBufferedDecimal(resource), language, "");
                resource = resource + " ONLY";
            }
            else if (S_CHINESE_LOWERCASE2.Equals(this._lanType, StringComparison.OrdinalIgnoreCase))
            {
                // The language-habit flag is set only for this call and cleared afterwards, so the
                // shared translator is back at its default for the next caller; DBNum5 below does
                // the same on the uppercase translator.
                _prcNumber.setLangHabit(true);
                resource = _prcNumber.toNumber(resource);
                _prcNumber.setLangHabit(false);
            }
            else if (S_CHINESE_LOWERCASE.Equals(this._lanType, StringComparison.OrdinalIgnoreCase))
            {
                // DBNum1 clears the flag before use rather than relying on its current state.
                _prcNumber.setLangHabit(false);
                resource = _prcNumber.toNumber(resource);
            }
            else if (S_CHINESE_UPCASE2.Equals(this._lanType, StringComparison.OrdinalIgnoreCase))
            {
                _prcBigNumber.setLangHabit(true);
                resource = _prcBigNumber.toNumber(resource);
                _prcBigNumber.setLangHabit(false);
            }
            else
            {
                // The last else also clears the flag first, so these codes never use the habit
                // form.
                _prcBigNumber.setLangHabit(false);
                resource = _prcBigNumber.toNumber(resource);
            }
            return resource;
        }

        public string toString()
        {
            // Wraps the code as stored in brackets, such as "[DBNum2]", like
            // DigitDecorateCondition.toString.
            return '[' + this._lanType + ']';
        }
    }
}
