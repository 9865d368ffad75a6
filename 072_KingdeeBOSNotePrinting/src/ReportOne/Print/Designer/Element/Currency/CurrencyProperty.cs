/*
 * Holds the settings of an amount element: upper/lower mode, symbol and decimal flags, split
 * printing, grouping, and the binding of the currency code field. The defaults set here matter:
 * lower case, end symbol on, decimals ignored. The language, code data source and code bind field
 * are created on first read, so their getters never return null. getCodeFieldName combines the
 * bound field with the mode and the language to name the sub-field that the element reads.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Currency
{
    /// <summary>
    /// 大小写的相关字段信息存储
	/// </summary>
    public class CurrencyProperty
    {
        /// <summary>
        /// getCodeFieldName tests for these two values only; any other stored value leaves its
        /// cached result unchanged.
        /// </summary>
        public const int LOWERCASE = 0;
        public const int UPPERCASE = 1;
        private int _upperLower = LOWERCASE;  // 大小写

        private bool _isEndSymbol = true;   // 尾部结尾符号
        private bool _isIgnoreDecimal = true;   // 忽略小数部分
        private bool _isIgnoreDZ = false;    // 不打印整字
        private bool _isStartSymbol;     // 头部系统符号
        private bool _isNoteType = false; // 是否打印写数样式

        /// <summary>
        /// Read through getLanguage, which falls back to zh_CN when nothing was set or null was
        /// passed to setLanguage.
        /// </summary>
        private Language _readLanguage; // 用户传入的语言
        private IBindDataSource _codeBindDs; // 绑定的数据源
        private IBindField _codeBindField = null; // 绑定的字段
        /// <summary>
        /// Cached result of getCodeFieldName; it keeps its last value when the binding later has no
        /// usable field.
        /// </summary>
        private string _CodeFieldName;  // 字段名，用于查找相关数据源的字段

        private string _codeConstant = null; // 制码
        private string _decimalFormat;   // 小数格式化

        private bool _isCurrencySplit;  //分段打印
        private int _CurrencySplitCount;    //分段打印段数

        private bool _isGroupSep; //格式化


        public int getUpperLower()
        {
            return _upperLower;
        }

        public void setUpperLower(int upperLower)
        {
            _upperLower = upperLower;
        }

        public Language getLanguage()
        {
            if (_readLanguage == null)
            {
                _readLanguage = Language.zh_CN;
            }
            return _readLanguage;
        }

        public void setLanguage(Language readLanguage)
        {
            _readLanguage = readLanguage;
        }

        public IBindDataSource getCodeDataSource()
        {
            if (_codeBindDs == null)
            {
                _codeBindDs = new R1PrintBindDataSource();
            }
            return _codeBindDs;
        }

        public IBindField getCodeBindField()
        {
            if (_codeBindField == null)
            {
                _codeBindField = new BindField();
            }
            return _codeBindField;
        }

        public void updateFieldInfo(IR1DataManager dm)
        {
        }

        public bool isCodeBindDs()
        {
            // True when the code data source has a non-empty id; calling this creates an
            // R1PrintBindDataSource if none exists yet.
            return !string.IsNullOrEmpty(getCodeDataSource().GetDs());
        }

        public void setCodeConstant(string code)
        {
            this._codeConstant = code;
        }

        public string getCodeConstant()
        {
            return _codeConstant;
        }

        public bool IsStartSymbol
        {
            get { return _isStartSymbol; }
            set { _isStartSymbol = value; }
        }

        public bool IsEndSymbol
        {
            get { return _isEndSymbol; }
            set { _isEndSymbol = value; }
        }

        public bool IsIgnoreDZ
        {
            get { return _isIgnoreDZ; }
            set { _isIgnoreDZ = value; }
        }

        public bool IsIgnoreDecimal
        {
            get { return _isIgnoreDecimal; }
            set { _isIgnoreDecimal = value; }
        }

        public string getCodeFieldName()
        {
            // Reads the field directly rather than through getCodeBindField, so a missing binding
            // returns the cached name (null at first) instead of creating an empty binding.
            if (_codeBindField != null)
            {
                Field field = _codeBindField.GetField();
                if (field != null && !string.IsNullOrWhiteSpace(field.Name))
                {
                    // Example: for a bound field FCurrency, lower case gives FCurrency.FSYSMBOL,
                    // upper case with locale 1033 gives FCurrency.FCODE, and upper case in any
                    // other language gives FCurrency.FName. The 1033 test has to come before the
                    // plain upper-case branch, or it would never be reached.
                    if (_upperLower == CurrencyProperty.LOWERCASE)
                    {
                        _CodeFieldName = field.Name + ".FSYSMBOL";
                    }
                    else if (_upperLower == CurrencyProperty.UPPERCASE && getLanguage().getLocale() == 1033)
                    {
                        // 大写且语言为英文时，取编码字段
                        _CodeFieldName = field.Name + ".FCODE";
                    }
                    else if (_upperLower == CurrencyProperty.UPPERCASE)
                    {
                        _CodeFieldName = field.Name + ".FName";
                    }
                }
            }
            return _CodeFieldName;
        }

        public string DecimalFormat
        {
            get { return _decimalFormat; }
            set { _decimalFormat = value; }
        }

        public bool IsCurrencySplit
        {
            get { return _isCurrencySplit; }
            set { _isCurrencySplit = value; }
        }

        public int CurrencySplitCount
        {
            get { return _CurrencySplitCount; }
            set { _CurrencySplitCount = value; }
        }

        public bool IsGroupSep
        {
            get { return _isGroupSep; }
            set { _isGroupSep = value; }
        }
        public bool isNoteType()
        {
            return this._isNoteType;
        }

        public void setNoteType(bool bNote)
        {
            this._isNoteType = bNote;
        }
    }
}
