/*
 * Describes a decimal form field: its scale, precision and display settings, a value range parsed
 * from DataScope, and the rules for formatting, storing and comparing its values. The range text
 * is split by the base class into upper and lower parts, parsed here into decimal bounds and
 * cached in sr and ss until DataScope changes; the CheckScope methods and validators use these
 * bounds. List cell formatting builds delegates that take the decimal places from precision
 * columns of the controlling base data field, when those columns are selected, and otherwise from
 * FieldScale. SetFieldValue rounds or lets the controlling field format a value before storing it,
 * and Check adds design-time warnings for out-of-range scale and precision.
 */
using Kingdee.BOS.Core.BasedataController.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormValidationElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core.WNReport;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
	/// <summary>
	/// Decimal field element; the constructor seeds the same defaults that the DefaultValue
	/// attributes declare, so a fresh instance matches what serialization treats as unchanged.
	/// </summary>
	[Serializable]
	public class DecimalField : Field, ISupportFormat<decimal, NumberFormatArgs>
	{
		public DecimalField() : this("") { }
		/// <summary>
		/// Every default is set here, after the base constructor has run, so these values override
		/// whatever the base assigned.
		/// </summary>
		public DecimalField(String key) : base(key)
		{
			ElementType = 2;
			FieldType = 106;
			DisplayByReallyPrecision = false;
			ConditionType = "1";
			DefaultCondition = "76";
			IsUseRegion = true;
			this.SummaryType = -1;
		}

		[DefaultValue(true)]
		[SimpleProperty]
		public virtual bool IsUseRegion { get; set; }

		/// <summary>
		/// This override and the next three only pass through to the base; they exist so that the
		/// serialization attributes, with this field's own default values, can be attached to the
		/// properties.
		/// </summary>
		[SimpleProperty]
		[DefaultValue("76")]
		public override string DefaultCondition
		{
			get
			{
				return base.DefaultCondition;
			}
			set
			{
				base.DefaultCondition = value;
			}
		}

		[SimpleProperty]
		public override string ConditionType { get => base.ConditionType; set => base.ConditionType = value; }

		[SimpleProperty]
		[DefaultValue(2)]
		public override int ElementType
		{
			get
			{
				return base.ElementType;
			}
			set
			{
				base.ElementType = value;
			}
		}
        [SimpleProperty]
		[DefaultValue(106)]
		public override int FieldType
		{
			get
			{
				return base.FieldType;
			}
			set
			{
				base.FieldType = value;
			}
		}
		#region 业务属性
		[SimpleProperty]
		public override string DataScope
		{
			get
			{
				return base.DataScope;
			}
			set
			{
				// The cached bounds belong to the old range text, so they are cleared only when
				// the text really changes; the next GetMaxDataScope or GetMinDataScope call parses
				// the new text again.
				if (base.DataScope != value)
				{
					sr = new decimal?();
					ss = new decimal?();
				}
				base.DataScope = value;
			}
		}
		
        /// <summary>
        /// 小数点位数
        /// </summary>
        [SimpleProperty]
        public int FieldScale { get; set; }

		/// <summary>
		/// 小数精度，有些莫名其妙的长度
		/// </summary>
		[SimpleProperty]
		public int FieldPrecision { get; set; }

        /// <summary>
        /// 根据实际填写精度展示(为了实现金额、单价、数量等差异化展示，在其他字段展示属性(精度)设 置的基础上，增加“按实际精度展示”的属性开关)
        /// </summary>
        [SimpleProperty]
        [DefaultValue(false)]
        public bool DisplayByReallyPrecision { get; set; }

        /// <summary>
        /// 实际精度填写时考虑显示需要进行格式化。
        /// </summary>
        [SimpleProperty]
        [DefaultValue(false)]
        public bool ReallyPrecisionTakeFormat { get; set; }

        /// <summary>
        /// 值为0是否显示
        /// </summary>
        [SimpleProperty]
        public int ZeroShow { get; set; }

        /// <summary>
        /// 是否对0进行显示，与参数ZECShow结合使用。
        /// </summary>
        /// <returns></returns>
        public bool IsZeroShow()
        {
            return this.ZeroShow != 0;
        }

        /// <summary>
        /// 汇总方式，0:求和，1:平均值
        /// </summary>
        [SimpleProperty]
        [DefaultValue(-1)]
        public int SummaryType { get; set; }

        /// <summary>
        /// 用于在多汇率情况下，指定能进行汇总出来的本位币字段的属性标识
        /// </summary>
        [SimpleProperty]
        public string SummaryLinkField { get; set; }
		/// <summary>
		/// Values of this field are always held as Decimal.
		/// </summary>
		public override Type GetPropertyType()
		{
			return typeof(Decimal);
		}
		
        /// <summary>
        /// Cached upper bound, filled lazily by GetMaxDataScope and cleared by the DataScope
        /// setter.
        /// </summary>
        protected decimal? sr;
        /// <summary>
        /// Cached lower bound, filled lazily by GetMinDataScope and cleared by the DataScope
        /// setter.
        /// </summary>
        protected decimal? ss;

        /// <summary>
        /// Returns true when the value is out of range, not when it is valid. The bounds come from
        /// the cache, which is filled on first use.
        /// </summary>
        public override bool CheckScope(object value)
        {
            decimal maxValue = 0;
            decimal minValue = 0;
            // These calls are made for their side effect of filling the cache; the strings they
            // return are ignored here.
            if (!sr.HasValue)
            {
                GetMaxDataScope();
            }
            if (!ss.HasValue)
            {
                GetMinDataScope();
            }
            // When no range is set, the parsed bounds become decimal.MaxValue and
            // decimal.MinValue, so every value passes the check.
            if (sr.HasValue)
            {
                maxValue = sr.Value;
            }
            if (ss.HasValue)
            {
                minValue = ss.Value;
            }

            return CheckScope(value, minValue, maxValue);
        }

        /// <summary>
        /// Parses the given range text each time and neither reads nor writes the cached bounds;
        /// the bounds go through a string round trip back to decimal.
        /// </summary>
        public override bool CheckScopeWithoutCache(object value, string dataScope)
        {
            decimal maxValue = Convert.ToDecimal(GetMaxDataScopeWithoutCache(dataScope));
            decimal minValue = Convert.ToDecimal(GetMinDataScopeWithoutCache(dataScope));
            return CheckScope(value, minValue, maxValue);
        }

        /// <summary>
        /// 检点数值是否逾量。
        /// </summary>
        /// <param name="value"></param>
        /// <param name="minValue"></param>
        /// <param name="maxValue"></param>
        /// <returns></returns>
        private bool CheckScope(object value, decimal minValue, decimal maxValue)
        {
            // If both bounds are exactly 0, the check is skipped and any value is reported as in
            // range, including nonzero values.
            if (maxValue == 0 && minValue == 0)
            {
                return false;
            }
            decimal dvalue = 0;
            // A null value is checked as 0. Any other value must be a boxed decimal, or the
            // unboxing cast throws.
            if (value != null)
            {
                dvalue = (decimal)value;
            }
            // Both ends are inclusive at this point, whatever bracket the range text used. For
            // example, with the bounds 0 and 100, the value 100 passes and 150 returns true.
            if ((dvalue >= minValue && dvalue <= maxValue))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds the controlling field's key as a DynamicObject property before the base registers
        /// its own, and only when the key is set and not yet present, so the same key is never
        /// registered twice.
        /// </summary>
        public override void RegisterNoteDynamicProperty(DynamicObjectType dt)
        {
            //判断控制字段是否为空和重复
            if (!string.IsNullOrWhiteSpace(ControlFieldKey) &&
                !dt.Properties.Contains(ControlFieldKey))
            {
                dt.RegisterSimpleProperty(this.ControlFieldKey,
                                          typeof(DynamicObject),
                                          null,
                                          false,
                                          new SimplePropertyAttribute() { Alias = this.ControlFieldKey });
            }
            base.RegisterNoteDynamicProperty(dt);
        }

        public override void AddNoteSelectedItem(List<SelectorItemInfo> selectedItems)
        {
            // The duplicate test ignores case, so a selector that differs only in case is not
            // added again.
            if (!string.IsNullOrWhiteSpace(ControlFieldKey) &&
                !selectedItems.Exists(p => p.Key.Equals(ControlFieldKey, StringComparison.OrdinalIgnoreCase)))
            {
                selectedItems.Add(new SelectorItemInfo(ControlFieldKey));
            }
            base.AddNoteSelectedItem(selectedItems);
        }

        /// <summary>
        /// Returns the cached upper bound as text; on first use it parses the base's upper range
        /// text and stores the result.
        /// </summary>
        public override string GetMaxDataScope()
        {
            if (sr.HasValue)
                return sr.ToString();

            string maxDataScope = base.GetMaxDataScope();
            sr = GetMaxDataScopeValue(maxDataScope);
            return sr.ToString();
        }

        /// <summary>
        /// Same parsing as GetMaxDataScope, but on the given range text, with no caching.
        /// </summary>
        public override string GetMaxDataScopeWithoutCache(string dataScope)
        {
            string maxDataScope = base.GetMaxDataScopeWithoutCache(dataScope);
            return this.GetMaxDataScopeValue(maxDataScope).ToString();
        }

        /// <summary>
        /// 可填的最大值。
        /// </summary>
        /// <param name="maxDataScope"></param>
        /// <returns></returns>
        private decimal GetMaxDataScopeValue(string maxDataScope)
        {
            // Trims the text so that a trailing bracket preceded by spaces is still found and
            // removed.
            if (maxDataScope != null)
                maxDataScope = maxDataScope.Trim();

            // Empty text or the DATASCOPE_MAX marker means no upper limit, which is returned as
            // decimal.MaxValue.
            if (string.IsNullOrWhiteSpace(maxDataScope)
                || StringUtils.EqualsIgnoreCase(maxDataScope, Field.DATASCOPE_MAX))
            {
                return decimal.MaxValue;
            }

            // Drops one closing ")" or "]". For example, "100]" becomes "100" and parses to 100.
            // Whether the bound is open or closed is reported separately by GetMaxDataScopeMark.
            if (maxDataScope.EndsWith(")") || maxDataScope.EndsWith("]"))
            {
                maxDataScope = maxDataScope.Substring(0, maxDataScope.Length - 1);
            }
            decimal result;
            // Text that still does not parse is treated as having no upper limit, rather than
            // raising an error.
            if (decimal.TryParse(maxDataScope, out result))
            {
                return result;
            }
            else
            {
                return decimal.MaxValue;
            }
        }

        /// <summary>
        /// Returns the closing bracket of the upper range text, ")" or "]", so callers can tell an
        /// open bound from a closed one. It returns empty when there is no bracket or no limit.
        /// </summary>
        public virtual string GetMaxDataScopeMark()
        {
            string maxDataScope = base.GetMaxDataScope();
            if (string.IsNullOrWhiteSpace(maxDataScope)
                || StringUtils.EqualsIgnoreCase(maxDataScope, Field.DATASCOPE_MAX))
            {
                return String.Empty;
            }

            // For example, "100)" gives ")".
            if (maxDataScope.EndsWith(")") || maxDataScope.EndsWith("]"))
            {
                return maxDataScope.Substring(maxDataScope.Length - 1, 1);
            }
            else
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Returns the cached lower bound as text; on first use it parses the base's lower range
        /// text. With no limit this is the text of decimal.MinValue, not an empty string.
        /// </summary>
        public override string GetMinDataScope()
        {
            if (ss.HasValue)
                return ss.ToString();
            string minDataScope = base.GetMinDataScope();
            ss = GetMinDataScopeValue(minDataScope);
            return ss.ToString();
        }

        /// <summary>
        /// Same parsing as GetMinDataScope, but on the given range text, with no caching.
        /// </summary>
        public override string GetMinDataScopeWithoutCache(string dataScope)
        {
            string minDataScope = base.GetMinDataScopeWithoutCache(dataScope);
            return this.GetMinDataScopeValue(minDataScope).ToString();
        }

        /// <summary>
        /// 可填的最小值.
        /// </summary>
        /// <param name="minDataScope"></param>
        /// <returns></returns>
        private decimal GetMinDataScopeValue(string minDataScope)
        {
            // Empty text or the DATASCOPE_MIN marker means no lower limit, which is returned as
            // decimal.MinValue.
            if (string.IsNullOrWhiteSpace(minDataScope)
                || StringUtils.EqualsIgnoreCase(minDataScope, Field.DATASCOPE_MIN))
            {
                return decimal.MinValue;
            }

            // Drops one leading "(" or "[". For example, "[0" becomes "0" and parses to 0.
            if (minDataScope.StartsWith("(") || minDataScope.StartsWith("["))
            {
                minDataScope = minDataScope.Substring(1, minDataScope.Length - 1);
            }
            decimal result;
            if (decimal.TryParse(minDataScope, out result))
            {
                return result;
            }
            else
            {
                return decimal.MinValue;
            }
        }

        /// <summary>
        /// Returns the opening bracket of the lower range text, "(" or "[", or empty when the text
        /// has no bracket.
        /// </summary>
        public virtual string GetMinDataScopeMark()
        {
            string minDataScope = base.GetMinDataScope();
            if (string.IsNullOrWhiteSpace(minDataScope)
                || StringUtils.EqualsIgnoreCase(minDataScope, Field.DATASCOPE_MAX))
            {
                return String.Empty;
            }

            // For example, "(5" gives "(".
            if (minDataScope.StartsWith("(") || minDataScope.StartsWith("["))
            {
                return minDataScope.Substring(0, 1);
            }
            else
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// 子类实现，返回精度值的Key
        /// </summary>
        /// <returns></returns>
        protected virtual string GetPrecisionKey()
        {
            // An empty key switches off the precision lookup in every list formatting method, so
            // those methods fall back to FieldScale. Subclasses return the key of the precision
            // column on the controlling base data.
            return string.Empty;
        }

        public bool IsShowCSymbol { get; set; }//是否显示币符
        
        /// <summary>
        /// Name of the column on the controlling base data that says whether to show the currency
        /// symbol; it is combined with the control field key in
        /// GetFormatListCellValueByControlFieldHandle1.
        /// </summary>
        protected virtual string GetIsShowCSymbol()
        {
            return FIELDKEY_FISSHOWCSYMBOL;
        }

        /// <summary>
        /// Written by the formatting delegate just before each GetFormatString call, so it holds
        /// the symbol of the last row that was formatted.
        /// </summary>
        protected string CSymbol { get; set; }//币符

        protected virtual string GetSymbol()
        {
            return FIELDKEY_SYMBOL;
        }

        /// <summary>
        /// These column names become "&lt;control key&gt;_&lt;name&gt;" or "&lt;control
        /// key&gt;.&lt;name&gt;" when the currency columns are looked up.
        /// </summary>
        private const string FIELDKEY_FISSHOWCSYMBOL = "FIsShowCSymbol";//是否显示币符
        private const string FIELDKEY_SYMBOL = "FSysmbol";//币符

        private const string FIELDKEY_FORMATORDER = "FFormatOrder";
        /// <summary>
        /// Amount format order taken from the last formatted row that showed a symbol. Blank text
        /// becomes 0.
        /// </summary>
        protected int formatorder;

        protected virtual string GetFormatOrder()
        {
            return FIELDKEY_FORMATORDER;
        }
        /// <summary>
        /// Set per row by the formatting delegate: true when that row's show-symbol column equals
        /// ResCacheManager.Yes. It is instance state shared by every row formatted through this
        /// field.
        /// </summary>
        protected bool needControlSymbol;

        /// <summary>
        /// Builds a per-row formatter. First it looks for a selected column named "&lt;control
        /// key&gt;_&lt;precision key&gt;". Failing that, it looks for the query select field keyed
        /// "&lt;control key&gt;.&lt;precision key&gt;" (an exact, case-sensitive match) and uses
        /// its FieldName. If neither exists, it formats with FieldScale. The returned delegates
        /// ignore the IDataRow argument and read the precision from listRow.DynamicObject at call
        /// time, so listRow must already be on the row being formatted.
        /// </summary>
        public virtual Func<IDataRow, decimal, string> GetFormatListCellValueByControlFieldHandle(ListHeader lh, ListRow listRow, IDynamicFormModel iListModel, Func<int, NumberFormatArgs> createArgsFunc)
        {
            // Precision can only come from a control field that is base data and whose controller
            // exposes its selected column keys.
            BaseDataField b = this.ControlField as BaseDataField;
            if (b != null && b.Controller.SelectControlFieldKeys != null)
            {
                string precisionKey = GetPrecisionKey();
                if (!ObjectUtils.IsNullOrEmpty(precisionKey))
                {
                    string precisionFieldName = b.Key + "_" + precisionKey;
                    if (b.Controller.SelectControlFieldKeys.Contains(precisionFieldName))
                    {
                        Func<decimal, string> formatHandle = GetFormatReturnValueHandle(lh, listRow, createArgsFunc, precisionFieldName);
                        return (dr, dvalue) => { return (IsZeroShow() || dvalue != 0) ? formatHandle(dvalue) : ""; };
                    }

                    string precisionKey0 = b.Key + "." + precisionKey;
                    SelectField selField = iListModel.BillBusinessInfo.GetQueryInfo().SelectFields.Where(f => f.Key == precisionKey0).FirstOrDefault();
                    if (selField != null && b.Controller.SelectControlFieldKeys.Contains(selField.FieldName))
                    {
                        Func<decimal, string> formatHandle = GetFormatReturnValueHandle(lh, listRow, createArgsFunc, selField.FieldName);
                        return (dr, dvalue) => { return (IsZeroShow() || dvalue != 0) ? formatHandle(dvalue) : ""; };

                    }
                }
            }
            // Fallback: FieldScale decimal places, and zero is shown as empty text unless
            // IsZeroShow is true.
            return (dr, dvalue) =>
            {
                if (!IsZeroShow() && dvalue == 0) return "";
                var args = createArgsFunc(FieldScale);
                return GetFormatString(dvalue, args);
            };
        }

        /// <summary>
        /// Formats a single cell directly. scale reports the decimal places used: -1 when a control
        /// field exists but no precision column was found, FieldScale when there is no control
        /// field, and otherwise the digits read from the row.
        /// </summary>
        public virtual string FormatListCellValueByControlField(decimal dvalue, IDynamicFormModel iListModel, IDataRow dr, Func<int, NumberFormatArgs> createArgsFunc, out int scale)
        {
            scale = -1;
            // The FieldScale result is computed up front so that every control-field branch that
            // finds no precision column still returns something.
            var result = GetFormatString(dvalue, createArgsFunc(FieldScale));
            if (this.ControlField != null)
            {
                // With a control field but no row, the FieldScale text is returned as is, without
                // the zero suppression and real-precision trimming applied below.
                if (dr == null)
                {
                    return result;
                }

                BaseDataField b = this.ControlField as BaseDataField;
                if (b != null && b.Controller.SelectControlFieldKeys != null)
                {
                    string precisionKey = GetPrecisionKey();
                    if (!ObjectUtils.IsNullOrEmpty(precisionKey))
                    {
                        string precisionFieldName = b.Key + "_" + precisionKey;
                        if (b.Controller.SelectControlFieldKeys.Contains(precisionFieldName))
                        {
                            result = GetFormatReturnValue(dvalue, iListModel, dr, createArgsFunc, precisionFieldName, out scale);

                        }
                        else
                        {
                            string precisionKey0 = b.Key + "." + precisionKey;
                            SelectField selField = iListModel.BillBusinessInfo.GetQueryInfo().SelectFields.Where(f => f.Key == precisionKey0).FirstOrDefault();
                            if (selField != null && b.Controller.SelectControlFieldKeys.Contains(selField.FieldName))
                            {

                                result = GetFormatReturnValue(dvalue, iListModel, dr, createArgsFunc, selField.FieldName, out scale);

                            }
                        }
                    }
                }

            }
            else
            {
                NumberFormatArgs args = createArgsFunc(FieldScale);
                result = GetFormatString(dvalue, args);
                scale = FieldScale;
            }
            // Zero suppression runs after formatting, so scale is still set even when empty text
            // is returned.
            if (!IsZeroShow() && dvalue == 0)
                return "";
            // Parses the formatted text back and rewrites it with only the digits it needs, at
            // most ten decimals. For example, "12.3400" becomes "12.34", and "1,234.50" becomes
            // "1234.5". If the text does not parse as a decimal, it is kept unchanged.
            if (DisplayByReallyPrecision)
            {
                decimal tmp = 0;
                if (decimal.TryParse(result, out tmp))
                {
                    result = tmp.ToString("#0.##########");
                }
            }
            return result;
        }

        /// <summary>
        /// Resolves the column accessor once, so that each call of the returned delegate only reads
        /// a value.
        /// </summary>
        private Func<decimal, string> GetFormatReturnValueHandle(ListHeader lh, ListRow listRow, Func<int, NumberFormatArgs> createArgsFunc, string precisionFieldName)
        {

            Func<DynamicObject, object> getValueHandle = listRow.GetValueHandle(lh, precisionFieldName);
            // FieldScale is captured now; changing it later does not affect delegates that were
            // already built.
            int digitsField = FieldScale;
            return (dvalue) =>
            {
                int digits = digitsField;
                object precisionVal = getValueHandle(listRow.DynamicObject);
                if (precisionVal != null)
                {
                    // If parsing fails, TryParse sets digits to 0, so a non-numeric precision
                    // value formats with no decimals instead of FieldScale. Only a null value
                    // keeps FieldScale.
                    Int32.TryParse(precisionVal.ToString(), out digits);
                }
                var args = createArgsFunc(digits);
                return GetFormatString(dvalue, args);
            };
        }
        /// <summary>
        /// Reads the precision from the given row. It defaults to FieldScale when the column is
        /// absent and also returns the digits it used through scale.
        /// </summary>
        private string GetFormatReturnValue(decimal dvalue, IDynamicFormModel iListModel, IDataRow dr, Func<int, NumberFormatArgs> createArgsFunc, string precisionFieldName, out int scale)
        {
            int digits = FieldScale;

            if (dr.ColumnContains(precisionFieldName))
            {
                object precisionVal = dr[precisionFieldName];
                // A blank precision in a report model of the Bill type keeps FieldScale. A blank
                // but non-null value in any other model goes to the parse below and becomes 0.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(precisionVal) && iListModel is IWNReportModel)
                {
                    WNReportOpenParameter wnReportOpenParameter = ((IWNReportModel)iListModel).OpenParameter as WNReportOpenParameter;
                    if (wnReportOpenParameter != null && wnReportOpenParameter.ReporType == BOSEnums.Enu_DevReportType.Bill)
                    {
                        digits = this.FieldScale;
                    }
                }
                else if (precisionVal != null)
                {
                    // As in GetFormatReturnValueHandle, text that does not parse sets digits to 0.
                    Int32.TryParse(dr[precisionFieldName].ToString(), out digits);
                }
            }
            // scale reports the digits actually used, which may be FieldScale or a value read from
            // the row.
            scale = digits;
            var args = createArgsFunc(digits);
            return GetFormatString(dvalue, args);
        }

        /// <summary>
        /// Same as the overload with a view, called without one, so the price and amount exception
        /// never applies.
        /// </summary>
        public virtual Func<IDataRow, decimal, string> GetFormatListCellValueByControlFieldHandle1(ListHeader lh, ListRow listRow, IDynamicFormModel iListModel, Func<int, NumberFormatArgs> createArgsFunc)
        {
            return GetFormatListCellValueByControlFieldHandle1(null, lh, listRow, iListModel, createArgsFunc);
        }
        /// <summary>
        /// Like GetFormatListCellValueByControlFieldHandle, but it also reads the currency symbol
        /// settings (show-symbol flag, symbol and format order) from the control field's columns,
        /// and it writes them into this field's instance state before formatting.
        /// </summary>
        public virtual Func<IDataRow, decimal, string> GetFormatListCellValueByControlFieldHandle1(IDynamicFormView view, ListHeader lh, ListRow listRow, IDynamicFormModel iListModel, Func<int, NumberFormatArgs> createArgsFunc)
        {
            //付款计划的金额单价不去读取精度字段
            bool isFormatPir = true;
            // The exception applies only in a list view, and only when the column is a
            // BasePropertyField whose source field is a PriceField or an AmountField; such columns
            // go straight to the FieldScale fallback.
            if (view != null
               && view is IListView
               && lh.FieldAppearance != null
               && lh.FieldAppearance.Field != null
               && lh.FieldAppearance.Field is BasePropertyField
               && (((BasePropertyField)lh.FieldAppearance.Field).SourceField is PriceField || ((BasePropertyField)lh.FieldAppearance.Field).SourceField is AmountField))
            {
                isFormatPir = false;
            }
            if (isFormatPir
                && this.ControlField != null)
            {
                BaseDataField b = this.ControlField as BaseDataField;
                if (b != null && b.Controller.SelectControlFieldKeys != null)
                {
                    string precisionKey = GetPrecisionKey();
                    string isShowCSymbolKey = GetIsShowCSymbol();
                    string symbolKey = GetSymbol();
                    string formatOrderKey = GetFormatOrder();
                    // All four column keys must be non-empty. With the default empty precision
                    // key, the currency lookup is skipped entirely.
                    if (!ObjectUtils.IsNullOrEmpty(precisionKey)
                        && !ObjectUtils.IsNullOrEmpty(isShowCSymbolKey)
                        && !ObjectUtils.IsNullOrEmpty(symbolKey)
                        && !ObjectUtils.IsNullOrEmpty(formatOrderKey))
                    {
                        string precisionFieldName = b.Key + "_" + precisionKey;
                        string isShowCSymbolFieldName = b.Key + "_" + isShowCSymbolKey;
                        string symbolFieldName = b.Key + "_" + symbolKey;
                        string formatOrderFieldName = b.Key + "_" + formatOrderKey;
                        // The underscore column names are used only when all four are selected;
                        // otherwise the dotted select-field lookup below is tried.
                        if (b.Controller.SelectControlFieldKeys.Contains(precisionFieldName) &&
                            b.Controller.SelectControlFieldKeys.Contains(isShowCSymbolFieldName) &&
                            b.Controller.SelectControlFieldKeys.Contains(symbolFieldName) &&
                            b.Controller.SelectControlFieldKeys.Contains(formatOrderFieldName))
                        {
                            Func<decimal, string> formatHandle = GetFormatReturnValueHandle1(lh, listRow, createArgsFunc, precisionFieldName, isShowCSymbolFieldName, symbolFieldName, formatOrderFieldName);
                            return (dr, dvalue) => { return (IsZeroShow() || dvalue != 0) ? formatHandle(dvalue) : ""; };
                        }
                        else
                        {
                            string precisionKey0 = b.Key + "." + precisionKey;
                            string isShowCSymbolKey0 = b.Key + "." + isShowCSymbolKey;
                            string symbolKey0 = b.Key + "." + symbolKey;
                            string formatOrderKey0 = b.Key + "." + formatOrderKey;

                            // These lookups ignore case. Each setting that is not found or not
                            // selected becomes an empty name, and any one match is enough to build
                            // the handle.
                            List<SelectField> selFields = iListModel.BillBusinessInfo.GetQueryInfo().SelectFields;
                            SelectField selPrecField = selFields.FirstOrDefault(f => StringUtils.EqualsIgnoreCase(f.Key, precisionKey0));
                            SelectField selCSymbField = selFields.FirstOrDefault(f => StringUtils.EqualsIgnoreCase(f.Key, isShowCSymbolKey0));
                            SelectField selSymbField = selFields.FirstOrDefault(f => StringUtils.EqualsIgnoreCase(f.Key, symbolKey0));
                            SelectField selFormatField = selFields.FirstOrDefault(f => StringUtils.EqualsIgnoreCase(f.Key, formatOrderKey0));


                            string precFieldName = selPrecField != null && b.Controller.SelectControlFieldKeys.Contains(selPrecField.FieldName) ? selPrecField.FieldName : string.Empty;
                            string csymFieldName = selCSymbField != null && b.Controller.SelectControlFieldKeys.Contains(selCSymbField.FieldName) ? selCSymbField.FieldName : string.Empty;
                            string symFieldName = selSymbField != null && b.Controller.SelectControlFieldKeys.Contains(selSymbField.FieldName) ? selSymbField.FieldName : string.Empty;
                            string formFieldName = selFormatField != null && b.Controller.SelectControlFieldKeys.Contains(selFormatField.FieldName) ? selFormatField.FieldName : string.Empty;

                            if (!string.IsNullOrEmpty(precFieldName) || !string.IsNullOrEmpty(csymFieldName) || !string.IsNullOrEmpty(symFieldName) || !string.IsNullOrEmpty(formFieldName))
                            {
                                Func<decimal, string> formatHandle = GetFormatReturnValueHandle1(lh, listRow, createArgsFunc, precFieldName, csymFieldName, symFieldName, formFieldName);
                                return (dr, dvalue) => { return (IsZeroShow() || dvalue != 0) ? formatHandle(dvalue) : ""; };
                            }
                        }
                    }
                }
            }
            // Fallback: FieldScale decimal places and zero suppression, with no currency settings
            // read.
            return (dr, dvalue) =>
            {
                if (!IsZeroShow() && dvalue == 0) return "";
                var args = createArgsFunc(FieldScale);
                return GetFormatString(dvalue, args);
            };
        }

        /// <summary>
        /// Builds a delegate that, for the current listRow, reads the precision and currency
        /// settings, stores the symbol settings on this instance and then formats the value. Column
        /// accessors are resolved once, when the delegate is built.
        /// </summary>
        private Func<decimal, string> GetFormatReturnValueHandle1(ListHeader lh, ListRow listRow, Func<int, NumberFormatArgs> createArgsFunc, string precision, string isShowCSym, string symbol, string formatOrder)
        {

            Func<DynamicObject, object> getPrecisionHandle = listRow.GetValueHandle(lh, precision);
            int digitsField = FieldScale;

            Func<DynamicObject, object> getIsShowCSymbolHandle = listRow.GetValueHandle(lh, isShowCSym);
            Func<DynamicObject, object> getSymbolHandle = listRow.GetValueHandle(lh, symbol);
            Func<DynamicObject, object> getFormatOrderHandle = listRow.GetValueHandle(lh, formatOrder);

            return (dvalue) =>
            {
                int digits = digitsField;
                object precisionVal = getPrecisionHandle(listRow.DynamicObject);
                if (precisionVal != null)
                {
                    // As in GetFormatReturnValueHandle: a null value keeps FieldScale, and
                    // non-numeric text gives 0.
                    Int32.TryParse(precisionVal.ToString(), out digits);
                }

                //是否需要单位幣
                object obj = getIsShowCSymbolHandle(listRow.DynamicObject);
                // The symbol and format order are read only when the row asks for the symbol;
                // otherwise they are reset, so the previous row's symbol does not carry over.
                bool iscsym = GetIsShowCSymbol(obj);
                if (iscsym)
                {
                    needControlSymbol = true;
                    this.CSymbol = Convert.ToString(getSymbolHandle(listRow.DynamicObject));
                    //获取金额格式值，0:1000 , 1:100 ,2:没有
                    object formatOrderValue = getFormatOrderHandle(listRow.DynamicObject);
                    string str = Convert.ToString(formatOrderValue);
                    // Blank text gives 0. Any other value must be integer text, or Convert.ToInt32
                    // throws.
                    formatorder = string.IsNullOrEmpty(str.Trim()) ? 0 : Convert.ToInt32(str);
                }
                else
                {
                    needControlSymbol = false;
                    this.CSymbol = "";
                }


                var args = createArgsFunc(digits);
                return GetFormatString(dvalue, args);
            };
        }

        /// <summary>
        /// True only when the value's text equals ResCacheManager.Yes exactly; null or any other
        /// value gives false.
        /// </summary>
        private bool GetIsShowCSymbol(Object obj)
        {
            bool result = false;
            if (obj != null)
            {
                string symbol = obj.ToString();
                if (symbol == ResCacheManager.Yes)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Every formatting path in this class ends here; subclasses can override it to change the
        /// output.
        /// </summary>
        public virtual string GetFormatString(decimal value, NumberFormatArgs args)
        {
            return FieldFormatterUtil.GetDecimalFormatString(value, args);
        }

        /// <summary>
        /// Gives "precision,scale"; for example, FieldPrecision 18 and FieldScale 2 give "18,2".
        /// </summary>
        public override string GetFieldLengthDescription()
        {
            return string.Format("{0},{1}", this.FieldPrecision, this.FieldScale);
        }

        /// <summary>
        /// Adds a decimal range validator to the base validators only when DataScope is set.
        /// </summary>
        public override List<AbstractValidator> GetValidators()
        {
            List<AbstractValidator> getValidators = base.GetValidators();
            if (!ObjectUtils.IsNullOrEmpty(this.DataScope))
            {
                DecimalScopeValidation decimalScopeValidation = new DecimalScopeValidation
                {
                    FieldKey = this.Key,
                    DisplayToFieldKey = new LocaleValue(this.Key)
                };
                AbstractValidator abstractValidator = decimalScopeValidation.CreateValidator();
                // Uses this.Entity.Key, so the field must already belong to an entity before
                // validators are requested.
                abstractValidator.EntityKey = this.Entity.Key;
                getValidators.Add(abstractValidator);
            }
            return getValidators;
        }

        /// <summary>
        /// Normalizes the value before storing it. It is rounded, or formatted by the control
        /// field, unless this is a QtyField with IsControlPrecision off. Anything that does not
        /// then parse as a decimal is stored as null.
        /// </summary>
        internal override void SetFieldValue(IDynamicFormModel model, DynamicObject activeRow, object value)
        {
            object valueToSet = value;
            bool withCheck = true;
            if (this is QtyField)
            {
                withCheck = (this as QtyField).IsControlPrecision;
            }
            if (withCheck)
            {
                // A base data control field formats the value through its controller, so the
                // decimal places follow the control data and not FieldScale.
                BaseDataField bdField = this.ControlField as BaseDataField;
                if (bdField != null)
                {
                    FormatChildValueArgs args = new FormatChildValueArgs(model.BillBusinessInfo, model.DataObject, this, value);
                    args.DataEntity = activeRow;
                    bdField.Controller.FormatChildStoreValue(args);
                    valueToSet = args.Value;
                }
                else
                {
                    // Without such a control field, the value is rounded to FieldScale; for
                    // example, 1.23456 with FieldScale 2 is stored as 1.23. Text that does not
                    // parse becomes null here.
                    valueToSet = RoundValue(valueToSet);
                }
            }

            decimal stored;
            // The same null rule applies when no check was made, so unparsable input is never
            // stored.
            if (valueToSet != null && decimal.TryParse(valueToSet.ToString(), out stored))
            {
                base.SetFieldValue(model, activeRow, valueToSet);
            }
            else
            {
                base.SetFieldValue(model, activeRow, null);
            }
        }

        /// <summary>
        /// Raises the default value up to the lower bound of the range. The lower bound and the
        /// default are both read as int, so a fractional or unlimited bound parses to 0 and changes
        /// nothing.
        /// </summary>
        private void SetDefaultValueByScope()
        {
            string strMinDataScope = GetMinDataScope();
            int iMinDataScope;
            int.TryParse(strMinDataScope, out iMinDataScope);
            // For example, a lower bound of "5" with no default creates a default of "5", and an
            // existing default of "2" is raised to "5". A non-positive bound never creates a
            // default.
            if (!string.IsNullOrEmpty(strMinDataScope))
            {
                if (this.DefValue == null)
                {
                    if (iMinDataScope > 0)
                    {
                        DefValue = new DefaultValue();
                        DefValue.Value = strMinDataScope;
                    }
                }
                else
                {
                    int iDefValue;
                    int.TryParse(DefValue.Value, out iDefValue);
                    // A default that does not parse as int counts as 0 and is overwritten by any
                    // positive lower bound.
                    if (iMinDataScope > iDefValue)
                    {
                        DefValue.Value = strMinDataScope;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Values are converted with the value-type converter instead of the base class's choice.
        /// </summary>
        protected override Type GetPropertyConverterType()
        {
            return typeof(Core.Metadata.FieldConverter.ValueTypeConverter);
        }

        #region 小数精度
        /// <summary>
        /// Returns null for null or unparsable input; otherwise it returns the decimal rounded to
        /// FieldScale places with RoundMode.Round.
        /// </summary>
        protected virtual object RoundValue(object value)
        {
            decimal dvalue = 0;
            if (value == null || !Decimal.TryParse(value.ToString(), out dvalue))
            {
                return null;
            }
            decimal rdvalue = MathUtil.Round(dvalue, FieldScale, RoundMode.Round);

            return rdvalue;
        }

        #endregion

        #region IValueEqual 成员

        /// <summary>
        /// Reports whether a new value matches the stored one, and returns the stored value through
        /// oldValue.
        /// </summary>
        public override bool ValueEqual(object newValue, DynamicObject activeRow, out object oldValue)
        {
            oldValue = DynamicProperty.GetValue(activeRow);

            // If either side is null, the values count as different, even when both are null.
            if (null != newValue && null != oldValue)
            {
                decimal dc;
                if (!Decimal.TryParse(newValue.ToString(), out dc))
                {
                    return false;
                }

                // Uses boxed decimal equality, which compares numeric values, so 1.0 equals 1. A
                // stored value that is not a decimal never matches.
                return oldValue.Equals(dc);
            }

            // Reached when either value is null.
            return false;
        }
        #endregion
        #region IElementCheck
        /// <summary>
        /// Runs the base checks first, then appends warnings for scale and precision to the same
        /// result.
        /// </summary>
        public override PropertyCheckResult Check(AbstractBusinessMetadata metadata, int currentLocaleId, List<ElementProperty> propertys, ISV isv)
        {
            PropertyCheckResult result = base.Check(metadata, currentLocaleId, propertys, isv);
            CheckFieldScale(metadata, propertys, result);
            CheckFieldPrecision(metadata, propertys, result);
            return result;
        }

        private void CheckFieldScale(AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            string propertyName = "FieldScale";
            ElementProperty prop = null;
            // The check runs only when the property list defines this property.
            if (!TryGetPropertyDefine(propertys, propertyName, out prop))
            {
                return;
            }
            // Scale outside 0 to 10 adds a warning, not an error.
            if (FieldScale < 0 || FieldScale > 10)
            {
                string text = string.Format(ResManager.LoadKDString("{0}请设置为0到10", "002024030022816", SubSystemType.BOS), prop.Name.ToString());
                checkResult.Add(text, metadata.Id, metadata.Name.ToString(), base.Key, Name.ToString(), propertyName, prop.Name.ToString(), PropertyCheckResultRow.CheckResultType.Warning);
            }
        }

        private void CheckFieldPrecision(AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            string propertyName = "FieldPrecision";
            ElementProperty prop = null;
            if (!TryGetPropertyDefine(propertys, propertyName, out prop))
            {
                return;
            }
            // Precision outside 0 to 23 adds a warning.
            if (FieldPrecision < 0 || FieldPrecision > 23)
            {
                string text = string.Format(ResManager.LoadKDString("{0}请设置为0到23", "002024030022817", SubSystemType.BOS), prop.Name.ToString());
                checkResult.Add(text, metadata.Id, metadata.Name.ToString(), base.Key, Name.ToString(), propertyName, prop.Name.ToString(), PropertyCheckResultRow.CheckResultType.Warning);
            }
            string propertyName2 = "FieldScale";
            ElementProperty prop2 = null;
            // Precision must exceed scale; for example, precision 10 with scale 10 gives a
            // warning, while 11 with scale 10 passes.
            if (TryGetPropertyDefine(propertys, propertyName2, out prop2) && FieldPrecision < FieldScale + 1)
            {
                string text = string.Format(ResManager.LoadKDString("{0}必须大于{1}", "002024030022818", SubSystemType.BOS), prop.Name.ToString(), prop2.Name.ToString());
                checkResult.Add(text, metadata.Id, metadata.Name.ToString(), base.Key, Name.ToString(), propertyName, prop.Name.ToString(), PropertyCheckResultRow.CheckResultType.Warning);
            }
        }
        #endregion
    }
}
