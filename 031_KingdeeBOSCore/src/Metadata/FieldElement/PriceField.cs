/*
 * Defines a price field: a decimal field with its own precision key and a minimum of zero, which
 * can put a currency symbol before or after the number in list cells.
 * FormatListCellValueByControlField reads a row's symbol settings from the control field's columns
 * and writes them to the instance members needControlSymbol, CSymbol and formatorder.
 * GetFormatString reads these members, so they hold the settings of the most recently processed
 * row. At design time Check adds a warning when no control field is set.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    [Serializable]
    public class PriceField : DecimalField
    {
        /// <summary>
        /// Key returned by GetPrecisionKey as this field's precision key.
        /// </summary>
        private const string FIELDKEY_PRICEPRECISION = "FPriceDigits"; // 价格精度字段标识

        /// <summary>
        /// 构造函数
        /// </summary>
        public PriceField() : this("")
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key">关键字</param>
        public PriceField(string key) : base(key)
        {
            // Matches the DefaultValue attribute on ElementType below, so change both together.
            this.ElementType =Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELE_PRICE;
        }

        /// <summary>
        /// 数据类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELE_PRICE)]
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

        /// <summary>
        /// 获取允许录入的最小值
        /// </summary>
        /// <returns></returns>
        public override string GetMinDataScope()
        {
            // Besides reporting "0" as the lowest allowed value, this also sets the inherited
            // member ss to 0.
            this.ss = 0;
            return "0";
        }
        #region 列表格式化

        /// <summary>
        /// 获取数字精度字段
        /// </summary>
        /// <returns></returns>
        protected override string GetPrecisionKey()
        {
            return FIELDKEY_PRICEPRECISION;
        }

        /// <summary>
        /// 获取数字显示格式
        /// </summary>
        /// <param name="value"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public override string GetFormatString(decimal value, NumberFormatArgs args)
        {
            // Works on a clone, so changing the symbol and digits does not alter the region's
            // shared NumberFormatInfo.
            NumberFormatInfo numberFormat = (args.Region.NumberFormat.Clone() as NumberFormatInfo);
            if (this.needControlSymbol)
            {
                // The control symbol is written back into args, so the caller's args object
                // carries it after the call.
                args.CurrencySymbol = this.CSymbol;
                args.IsCurrency = true;
                if (this.formatorder == 1)
                {
                    numberFormat.CurrencyNegativePattern = 2;
                    numberFormat.CurrencyPositivePattern = 0;
                }
                else if (this.formatorder == 2)
                {
                    numberFormat.CurrencyNegativePattern = 5;
                    numberFormat.CurrencyPositivePattern = 1;
                }
            }
            numberFormat.CurrencySymbol = (string.IsNullOrEmpty(args.CurrencySymbol)) ? "" : args.CurrencySymbol;
            // Decimal digits are overridden only for 1 to 99; a value of 0 still yields the format
            // string N0 below.
            if (args.Digits > 0 && args.Digits <= 99)
            {
                numberFormat.CurrencyDecimalDigits = args.Digits;
                numberFormat.NumberDecimalDigits = args.Digits;
            }
            string fmt = "N" + args.Digits;
            string numberText = value.ToString(fmt, numberFormat);
            // The symbol is attached by concatenation: formatorder 2 puts it after the number, any
            // other value puts it in front. With a comma group separator, 1234.5 with two digits
            // and symbol ¥ gives ¥1,234.50, or 1,234.50¥ for formatorder 2.
            if (this.formatorder == 2)
            {
                return numberText + numberFormat.CurrencySymbol;
            }
            return numberFormat.CurrencySymbol + numberText;
        }

        public override string FormatListCellValueByControlField(decimal value, IDynamicFormModel iListModel, IDataRow dr, Func<int, NumberFormatArgs> createArgsFunc, out int scale)
        {
            if (this.ControlField != null)
            {
                // Row columns are found by the control field key plus a suffix. All of them must
                // be present, and the referenced object's IsShowCSymbol must be true, before a
                // symbol is used.
                string strIsShowCSymbolField = this.ControlFieldKey + "_FIsShowCSymbol";

                if (dr != null
                    && dr.ColumnContains(strIsShowCSymbolField)
                    && dr[strIsShowCSymbolField] != null
                    && dr.ColumnContains(this.ControlFieldKey + "_Ref")
                    && dr[this.ControlFieldKey + "_Ref"] != null
                    && Convert.ToBoolean(((dr[this.ControlFieldKey + "_Ref"] as DynamicObject)["IsShowCSymbol"]).ToString())
                    && dr.ColumnContains(this.ControlFieldKey + "_FSysmbol"))
                {
                    var symbol = dr[this.ControlFieldKey + "_FSysmbol"];
                    // A null symbol value becomes an empty string while needControlSymbol is still
                    // set to true.
                    this.CSymbol = symbol == null ? "" : symbol.ToString();
                    this.needControlSymbol = true;
                    string formatorderKey = this.ControlFieldKey + "_FFormatOrder";
                    // A format order that is absent, null or not numeric falls back to 0, which
                    // puts the symbol in front.
                    if (!dr.ColumnContains(formatorderKey) || dr[formatorderKey] == null || !int.TryParse((dr[formatorderKey]).ToString(), out this.formatorder))
                    {
                        this.formatorder = 0;
                    }
                }
                else
                {
                    // Clearing both members stops a symbol from an earlier row from carrying over
                    // into this one.
                    this.CSymbol = "";
                    this.needControlSymbol = false;
                }
            }
            else
            {
                // Without a control field only the flag is cleared; CSymbol keeps its last value,
                // but GetFormatString does not read it while the flag is false.
                this.needControlSymbol = false;
            }
            return base.FormatListCellValueByControlField(value, iListModel, dr, createArgsFunc, out scale);
        }

        #endregion

        #region 设计期
        /// <summary>
        /// 检查字段是否满足设计期所需要的条件
        /// </summary>
        /// <param name="metadata"></param>
        /// <param name="currentLocaleId">本地化Id,取Context中UserLocal属性，默认为冗余时的LocaleId</param>
        /// <param name="propertys">设计器配置文件定义的属性</param>
        /// <returns></returns>
        public override PropertyCheckResult Check(AbstractBusinessMetadata metadata, int currentLocaleId, List<ElementProperty> propertys,
            ISV isv)
        {
            PropertyCheckResult propertyCheckResult = base.Check(metadata, currentLocaleId, propertys, isv);

            CheckControlField(metadata, propertys, propertyCheckResult);
            return propertyCheckResult;
        }

        /// <summary>
        /// 检查显示控制字段
        /// </summary>
        /// <param name="metadata"></param>
        /// <param name="propertys"></param>
        /// <param name="checkResult"></param>
        private void CheckControlField(AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            string checkPropertyName = "ControlFieldKey";
            ElementProperty property = null;
            // Runs only when the designer configuration defines ControlFieldKey and the metadata
            // is a FormMetadata; a key that resolves to no field gives a warning.
            if (!TryGetPropertyDefine(propertys, checkPropertyName, out property))
            {
                return;
            }
            var formMeta = metadata as FormMetadata;
            if (formMeta == null)
            {
                return;
            }
            Field controlField = formMeta.BusinessInfo.GetField(this.ControlFieldKey);
            if (controlField == null)
            {
                string msg = string.Format(ResManager.LoadKDString("建议设置{0}", "002024030022806", SubSystemType.BASE, new object[0]), property.Name.ToString());
                checkResult.Add(msg, metadata.Id, metadata.Name.ToString(), this.Key, this.Name.ToString(), checkPropertyName, property.Name.ToString(), PropertyCheckResultRow.CheckResultType.Warning);
            }
        }

        #endregion
    }
}
