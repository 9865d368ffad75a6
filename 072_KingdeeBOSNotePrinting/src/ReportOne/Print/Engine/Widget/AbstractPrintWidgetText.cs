/*
 * Base class for print widgets that show text: it keeps a data source path, an original value, a
 * raw output value and the display text, and setValue turns the raw value into that text through
 * formatOutput. Formatting tries its cases in order: multi-language values, merged lists, delayed
 * variables, then the style's number format. The number format is applied as a background-color
 * marker, a custom amount converter or a digital format, with an optional currency prefix and
 * prefix/suffix codes added last. Formatting can also swap this widget's Style for a red-font
 * copy. Copy passes the data source, original value and divide character count on to the new
 * widget.
 */
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.DigitalStyle;
using Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant;
using Kingdee.BOS.NotePrinting.DataProvider;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Render.R1Print;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using CommonUtil = Kingdee.BOS.NotePrinting.Util.CommonUtil;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget
{
    public abstract class AbstractPrintWidgetText : AbstractPrintWidget, IPrintWidgetText
    {
        #region private member variables

        /// <summary>
        /// Created on first use by getDivideModel; setDivideModel can replace it, including with
        /// null.
        /// </summary>
        private DivideModel _divideModel = null;

        private string _ds;                 //	保存数据源, 如：rptKdf.Bill[0]
        private string _oriValue;           //  保存原有值
        private object _outputValue;        //	保存键值, 如：FName
        private string _outputText;         // 文本，用于显示输出
        /// <summary>
        /// Copied to clones by both Copy overloads together with the data source and original
        /// value.
        /// </summary>
        private int _divideCharNums;

        /// <summary>
        /// Cache for the BOSContext property; once set it is reused for every later conversion.
        /// </summary>
        private Context _bosContext = null;

        private bool _isTextCutOff = false;

        #endregion

        #region interface method

        public virtual void setDatasource(string ds)
        {
            _ds = ds;
        }
        public virtual string getDatasource()
        {
            return _ds;
        }
        public virtual void setOriValue(string value)
        {
            _oriValue = value;
        }
        public virtual string getOriValue()
        {
            return _oriValue;
        }
        public virtual void setOutputValue(object value)
        {
            _outputValue = value;
        }
        public virtual Object getOutputValue()
        {
            return _outputValue;
        }
        public virtual void setOutputText(string text)
        {
            _outputText = text;
        }
        public virtual string getOutputText()
        {
            return _outputText;
        }
        public virtual int GetDivideCharNums()
        {
            return _divideCharNums;
        }
        public virtual void setDivideCharNums(int divideCharNums)
        {
            _divideCharNums = divideCharNums;
        }

        internal void SetIsTextCutOff(bool isTextCutOff)
        {
            _isTextCutOff = isTextCutOff;
        }

        internal bool GetIsTextCutOff()
        {
            return _isTextCutOff;
        }

        #endregion

        #region rewrite superclass method

        /// <summary>
        /// Assumes base.Copy returns an instance of this widget's own type, otherwise the cast
        /// throws; the three fields below are then copied onto the clone.
        /// </summary>
        public override IPrintWidget Copy()
        {
            AbstractPrintWidgetText textCopy = (AbstractPrintWidgetText)base.Copy();

            textCopy.setDatasource(this.getDatasource());
            textCopy.setOriValue(this.getOriValue());
            textCopy.setDivideCharNums(this.GetDivideCharNums());

            return textCopy;
        }

        /// <summary>
        /// Same as Copy(), but the clone comes from base.Copy(targetType), so targetType must
        /// produce an AbstractPrintWidgetText or the cast throws InvalidCastException.
        /// </summary>
        internal override IPrintWidget Copy(Type targetType)
        {
            AbstractPrintWidgetText textCopy = (AbstractPrintWidgetText)base.Copy(targetType);

            textCopy.setDatasource(this.getDatasource());
            textCopy.setOriValue(this.getOriValue());
            textCopy.setDivideCharNums(this.GetDivideCharNums());

            return textCopy;
        }

        #endregion




        //支持DynamicValue
        public override Object getValue()
        {
            if (getOutputValue() != null)
                return getOutputValue();
            return null;
        }

        /// <summary>
        /// Formatting runs at once, so for a non-null non-multi-language value getOutputValue
        /// afterwards returns the normalized string, not the object passed in.
        /// </summary>
        public override void setValue(object value)
        {
            setOutputValue(value);
            formatOutput();
        }

        #region 格式化文本值(子类应该覆盖该方法，以便设置输出text)
        /// <summary>
        /// Entry point for ordinary, unmerged output; subclasses override this to set their own
        /// output text.
        /// </summary>
        public virtual void formatOutput()
        {
            this.formatOutput(false);
        }

        
        #endregion

        protected void formatOutput(bool isUseByMerge)
        {
            // Matches a lone carriage return, one with no newline on either side; "a\rb" becomes
            // "a\r\nb" while "a\r\nb" is left as is.
            string reg = @"(?<!\n)\r(?!\n)";

            // A null value leaves both the output value and the output text as they were.
            if (getOutputValue() == null) return;

            {
                object realOutputValue = getOutputValue();
                //输出值是非字符串类型
                if (realOutputValue is List<LocaleValue>)
                {
                    string value = this.GetOutPutMultiLanguageValue(isUseByMerge);
                    string realValue = Regex.Replace(value, reg, "\r\n");
                    realValue = this.AfterFormat(realValue);
                    setOutputValue(realValue);
                    setOutputText(realValue);
                }
                else
                {
                    List<object> listData = null;
                    // In merge mode a list is joined with commas for display, e.g. [1, 2.5] gives
                    // "1,2.5", while listData keeps the items for per-item formatting below; a
                    // non-list value leaves listData null.
                    if (isUseByMerge && realOutputValue is List<object>)
                    {
                        listData = realOutputValue as List<object>;
                        string realValue = string.Join(",", listData);
                        setOutputValue(realValue);
                        setOutputText(realValue);
                    }
                    String str = getOutputValue().ToString();


                    // The early return skips AfterFormat, so an empty value gets no prefix or
                    // suffix codes.
                    if (string.IsNullOrEmpty(str))
                    {
                        setOutputText("");
                        return;
                    }
                    string formatString = null;
                    string curreny = string.Empty;
                    // GetCurrencySymbol takes formatString by ref and can strip the currency
                    // binding out of it before the format is used.
                    Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Style style = StyleAccess.getStyle(this);
                    if (style != null)
                    {
                        formatString = style.getNumberFormat();
                        curreny = GetCurrencySymbol(ref formatString);
                    }

                    str = Regex.Replace(str, reg, "\r\n");
                    // From here on the output value is the normalized string, so later steps
                    // format text rather than the original object.
                    setOutputValue(str);

                    // For a delayed variable the format string is inserted into the variable text;
                    // no currency or prefix/suffix codes are applied on this path.
                    if (DelayVarProvider.isVar(str))//变量
                    {
                        //将控制字符过滤
                        string strResult = DelayVarProvider.insertFormatString(str, formatString);
                        strResult = Kingdee.BOS.Util.RegexUtil.RemoveControlChars(strResult);
                        setOutputText(strResult);
                    }
                    else
                    {
                        // Without a number format the method ends here, setting neither output
                        // text nor prefix/suffix codes.
                        if (formatString == null) return;
                        string sResult;
                        object sampleValue = getOutputValue();
                        string upperStyleCode = null;
                        // The literal "backgroud" is compared case-insensitively; a value accepted
                        // by IsColorValue, such as "Red", yields "kingdee#color_Red".
                        if (formatString.ToLowerInvariant() == "backgroud"
                            && this.IsColorValue(sampleValue))
                        {
                            sResult = String.Format("kingdee#color_{0}", sampleValue.ToString());
                        }
                        else if (CommonUtil.IsCustomFormatConverter(formatString, out upperStyleCode))
                        { 
                            // In merge mode the item list is passed, so each item is converted
                            // separately and the results are joined with commas.
                            sResult = this.GetCustomFormatValue(upperStyleCode, isUseByMerge ? listData : sampleValue, isUseByMerge);
                        }
                        else
                        {
                            // In merge mode the items are formatted one by one instead of the
                            // joined string.
                            if (isUseByMerge)
                            {
                                sampleValue = listData;
                            }
                            sResult = this.GetFormatValue(formatString, sampleValue, style, isUseByMerge);
                        }
                        // The currency symbol goes before the formatted number, e.g. "$" and
                        // "1,000.00" give "$1,000.00", and the prefix/suffix codes are then added
                        // around that.
                        if (!StringUtils.IsEmpty(curreny))
                        {
                            sResult = String.Format("{0}{1}", curreny, sResult);
                        }
                        sResult = this.AfterFormat(sResult);
                        setOutputText(sResult);
                    }
                }
            }
        }

        /// <summary>
        /// 格式化输出值
        /// </summary>
        /// <param name="formatString"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        private string GetFormatValue(string formatString, object obj, Style style, bool isMerge)
        {
            // Looks up the digital Format for formatString; the ignore-decimal, ignore-zero and
            // not-show-zero flags stay false when there is no style. A single value is formatted
            // once, and a merge list is formatted item by item and joined with commas. In merge
            // mode a value that is not a List<object> returns an empty string.
            string val = string.Empty;
            Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.DigitalStyle.Format fm = Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.DigitalStyle.Formats.getFormat(formatString);
            bool ignoreDecimal = false;
            bool ignoreZero = false;
            bool notShowZero = false;
            if (style != null)
            {
                ignoreDecimal = style.isIgnoreDecimal();
                ignoreZero = style.isIgnoreZero();
                notShowZero = style.isNotShowZero();
            }

            if (!isMerge)
            {
                Variant vobj = new Variant(obj);
                FormatResult result = fm.Execute(vobj, true, ignoreDecimal,
                                                 ignoreZero, notShowZero,
                                                 this.FormatOption);
                val = result.toString();
                //打印时设置红字有无效
                this.SetMinusFontColor(formatString, style, val, obj);
            }
            else
            {
                List<object> listData = obj as List<object>;
                if (listData == null) return val;
                List<string> strs = new List<string>();
                bool isSetMinusFont = false;
                foreach (object data in listData)
                {
                    Variant vobj = new Variant(data);
                    FormatResult result = fm.Execute(vobj, true, ignoreDecimal,
                                       ignoreZero, notShowZero,
                                       this.FormatOption);
                    strs.Add(result.toString());
                    // Only the first item whose result asks for red changes the style; the loop
                    // skips the check for later items.
                    if (!isSetMinusFont)
                        isSetMinusFont = SetMinusFontColor(style, result);
                }
                val = string.Join(",", strs);
            }
            return val;
        }

        /// <summary>
        /// 前缀符号计划键处理
        /// </summary>
        /// <param name="strAfterFormat"></param>
        /// <returns></returns>
        private string AfterFormat(string strAfterFormat)
        {
            // Barcode codes are applied before cell codes, so the cell codes wrap the barcode
            // ones: "100" with barcode codes "*"/"*" and cell codes "["/"]" gives "[*100*]".
            // Control characters are removed last, including any carried in by the codes.
            string sFormat = strAfterFormat;
            string preString = this.getPeer().getPreCellCode();
            string lastString = this.getPeer().getSufCellCode();
            string preBarCode = this.getPeer().getPreBarCode();
            string lastBarCode = this.getPeer().getSufBarCode();

            bool whiteSpaceIgnoreCellCode = this.getPeer().WhiteSpaceIgnoreCellCode;
            bool whiteSpaceIgnoreBarCode = this.getPeer().WhiteSpaceIgnoreBarCode;

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(preBarCode))
            {
                sFormat = this.SetPreCode(sFormat, preBarCode, whiteSpaceIgnoreBarCode);

            }

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(lastBarCode))
            {
                sFormat = this.SetSufCode(sFormat, lastBarCode, whiteSpaceIgnoreBarCode);
            }

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(preString))
            {

                sFormat = this.SetPreCode(sFormat, preString, whiteSpaceIgnoreCellCode);

            }

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(lastString))
            {
                sFormat = this.SetSufCode(sFormat, lastString, whiteSpaceIgnoreCellCode);
            }

            sFormat = RegexUtil.RemoveControlChars(sFormat);

            return sFormat;
        }

        private string SetPreCode(string strAfterFormat, string preCode, bool whiteSpaceIgnoreCode)
        {
            // A null value or a blank code returns the value unchanged. When the ignore flag is
            // set, an empty or whitespace-only value gets no prefix, so " " stays " ".
            if (strAfterFormat == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(preCode))
                return strAfterFormat;
            string sFormat = strAfterFormat;
            if (!whiteSpaceIgnoreCode)
            {
                sFormat = preCode + sFormat;
            }
            else if (sFormat != null && sFormat.Trim().Length > 0)
            {
                sFormat = preCode + sFormat;
            }
            return sFormat;
        }

        private string SetSufCode(string strAfterFormat, string sufCode, bool whiteSpaceIgnoreCode)
        {
            // Mirrors SetPreCode but appends: a null value or blank code returns the value
            // unchanged, and with the ignore flag set a whitespace-only value gets no suffix.
            if (strAfterFormat == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(sufCode))
                return strAfterFormat;
            string sFormat = strAfterFormat;
            if (!whiteSpaceIgnoreCode)
            {
                sFormat = sFormat + sufCode;
            }
            else if (sFormat != null && sFormat.Trim().Length > 0)
            {
                sFormat = sFormat + sufCode;
            }
            return sFormat;
        }

        protected internal string GetOutPutMultiLanguageValue(bool isUseByMerge, object outputValue = null)
        {
            // A null argument falls back to the widget's current output value.
            if (outputValue == null) outputValue = getOutputValue();
            return this.GetMultiLanguageValue(isUseByMerge, outputValue);
        }

        public override object GetFieldValue(string field)
        {
            // Looks the field up under this widget's own data source path.
            return this.getFieldValue(this.getDatasource(), field);
        }

        public override void SetDynamicDecimal(string field)
        {
            var tmp = GetFieldValue(field);
        }

        public virtual DivideModel getDivideModel()
        {
            // Because creation is lazy, after setDivideModel(null) the next call returns a new
            // empty model.
            if (this._divideModel == null)
            {
                _divideModel = new DivideModel();
            }
            return _divideModel;
        }

        public virtual void setDivideModel(DivideModel model)
        {
            this._divideModel = model;
        }

        /// <summary>
        /// A digits-only string such as "255" is never treated as a color. Any other text is passed
        /// to ColorConverter, so names like "Red" or hex like "#FF0000" return true, and a
        /// conversion exception is caught and leaves false.
        /// </summary>
        private bool IsColorValue(object obj)
        {
            bool result = false;
            if (obj != null
                && !string.IsNullOrWhiteSpace(obj.ToString()))
            {
                try
                {
                    string str = obj.ToString();
                    if (!System.Text.RegularExpressions.Regex.IsMatch(str, @"[^0-9]"))
                    {
                        result = false;
                    }
                    else
                    {
                        ColorConverter converter = new ColorConverter();
                        Color color = (Color)converter.ConvertFromString(obj.ToString());
                        result = true;
                    }
                }
                catch
                {
                }
            }

            return result;
        }

        #region 设置打印时有无利显示红字 

        /// <summary>
        /// The single-value path turns the font red only when the original value's text contains
        /// "-" and the lower-cased format contains "[red]", e.g. -5 with "#,##0.00[Red]". The
        /// widget gets a rebuilt Style with a red font.
        /// </summary>
        private void SetMinusFontColor(string formatString, Style style, string val, object orgVlaue)
        {
            if (String.IsNullOrEmpty(formatString))
                return;
            if (style == null)
                return;
            if (String.IsNullOrEmpty(val))
                return;
            formatString = formatString.ToLowerInvariant();
            string strval = ObjectUtils.Object2String(orgVlaue);
            if (!String.IsNullOrEmpty(strval)
                && strval.Contains("-")
                && formatString.Contains("[red]"))
            {
                StyleAttributes sa = Styles.getSA(style);
                sa.setFontColor(Color.Red);
                style = Styles.getStyle(sa);
                this.Style = style;
            }
        }

        /// <summary>
        /// The merge path relies on FormatResult.SetRed rather than the value's sign; it returns
        /// true only when the red style was applied, which lets the caller stop checking.
        /// </summary>
        private bool SetMinusFontColor(Style style, FormatResult result)
        {
            if (result == null || !result.SetRed)
                return false;
            if (style == null || String.IsNullOrEmpty(result.toString()))
                return false;
            StyleAttributes sa = Styles.getSA(style);
            sa.setFontColor(Color.Red);
            style = Styles.getStyle(sa);
            this.Style = style;
            return true;
        }

        #endregion

        #region  获取币别相关信息

        /// <summary>
        /// 根据表达处理金额格式中的币别数据
        /// </summary>
        /// <param name="formatString"></param>
        private string GetCurrencySymbol(ref string formatString)
        {
            // Without an ExecuteHelper or a format string, no currency symbol is produced. When
            // the format binds a currency, the literal ".FSYSMBOL" is appended to the bound field,
            // its value is read through the data helper for that entity, and the binding text is
            // removed from formatString so the rest can be used as a number format.
            string currencySymbol = string.Empty;
            if (this.ExecuteHelper == null
                || StringUtils.IsEmpty(formatString)) return currencySymbol;

            string entity = string.Empty;
            string numerber = string.Empty;
            if (CommonUtil.GetCurrenCyBindData(formatString, ref entity, ref numerber))
            {
                if (StringUtils.IsEmpty(entity) || StringUtils.IsEmpty(numerber))
                    return formatString;
                numerber += ".FSYSMBOL";

                var obj = this.GetDataHelper(this.ExecuteHelper, entity).GetFieldValue(entity, numerber);
                if (obj is List<LocaleValue>)
                {
                    currencySymbol = GetCurrentValueByLocaleValue(obj as List<LocaleValue>);
                }
                else
                {
                    currencySymbol = ObjectUtils.Object2String(obj);
                }
                //去掉数据源
                string cyDS = CommonUtil.GetCurrenCyDSFamlure(formatString);
                if (!StringUtils.IsEmpty(cyDS))
                {
                    formatString = formatString.Replace(cyDS, "");
                }

            }
            return currencySymbol;
        }

        private string GetCurrentValueByLocaleValue(List<LocaleValue> lvObjs)
        {
            // An empty list gives an empty string. Null entries and entries with no text for the
            // current culture's LCID are skipped, and the rest are joined with commas.
            if (ListUtils.IsEmpty<LocaleValue>(lvObjs)) return string.Empty;
            List<string> resultList = new List<string>();

            foreach (LocaleValue lvObj in lvObjs)
            {
                if (lvObj == null) continue;
                string tempValue = string.Empty;
                lvObj.TryGetValue(System.Globalization.CultureInfo.CurrentCulture.LCID, out tempValue);
                if (!StringUtils.IsEmpty(tempValue))
                {
                    resultList.Add(tempValue);
                }
            }
            return string.Join(",", resultList.ToArray());
        }

        #endregion

        #region  自定义金额大写的转换展现

        /// <summary>
        /// Returns an empty string when the converter code is blank, or in merge mode when the
        /// value is not a List&lt;object&gt;. Otherwise each value is converted through
        /// FieldAmountConverterHelper using BOSContext; merged items are converted one by one and
        /// joined with commas.
        /// </summary>
        private string GetCustomFormatValue(string upperStlyeCode, object obj, bool isMerge)
        {
            string val = string.Empty;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(upperStlyeCode)) return val;
            if (isMerge)
            {
                List<object> listData = obj as List<object>;
                if (listData == null) return val;
                List<string> strs = new List<string>();
                foreach (object data in listData)
                {
                    string value = FieldAmountConverterHelper.Convert(BOSContext, upperStlyeCode, ObjectUtils.Object2String(data));
                    strs.Add(value);
                }
                val = string.Join(",", strs);
            }
            else
            {
                val = FieldAmountConverterHelper.Convert(BOSContext, upperStlyeCode,
                                                    ObjectUtils.Object2String(obj));
            }
            return val;
        }

        private Context BOSContext
        {
            get
            {
                // Prefers the format option's context; otherwise it uses the Context of the
                // current runtime model's data provider, but only when that provider is a
                // BaseDataProvider. If neither is available the result stays null and the lookup
                // is retried on the next call.
                if (_bosContext == null)
                {
                    if (this.FormatOption != null
                        && this.FormatOption.FormatCtx != null)
                    {
                        _bosContext = this.FormatOption.FormatCtx;
                    }
                    else if (this.ExecuteHelper != null
                        && this.ExecuteHelper.GetCurPrintEngine() != null
                        && this.ExecuteHelper.GetCurPrintEngine().CurrentRuntimeModel != null
                        && this.ExecuteHelper.GetCurPrintEngine().CurrentRuntimeModel.DataProvider is BaseDataProvider)
                    {
                        Context ctx = (this.ExecuteHelper.GetCurPrintEngine().CurrentRuntimeModel.DataProvider as BaseDataProvider).Context;
                        _bosContext = ctx;
                    }
                }
                return _bosContext;
            }
        }

        #endregion

    }
}
