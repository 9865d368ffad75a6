/*
 * Describes how a price field is shown in the client. The editor control is marked with numeric
 * type C. The per-row number format sent to the client holds the region's separators and patterns,
 * plus a currency symbol taken from the object referenced by the control field. Symbol placement
 * follows the same format-order rule as the price field's list formatting, expressed here as
 * currency pattern values.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.ComponentModel;
using System.Globalization;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission;
namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    [Serializable]
    public class PriceFieldAppearance : DecimalFieldAppearance
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public PriceFieldAppearance() : this("")
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key">关键字</param>
        public PriceFieldAppearance(string key) : base(key)
        {
            this.ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELE_PRICE;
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
        /// 创建编辑态控件元数据，客户端动态生成用的
        /// </summary>
        /// <returns></returns>
        public override JSONObject CreateEditorControl()
        {
            JSONObject info = base.CreateEditorControl();
            // precisionIndex is added only when the base has already written a precisionField
            // entry.
            if (info.ContainsKey("precisionField"))
            {
                info.Put("precisionIndex", 2);
            }
            info["numtype"] = "C";
            return info;
        }

        protected override void SetNumberFormatInfo(IDynamicFormView view, JSONObject state, int rowIndex)
        {
            // Without a region nothing is written to state, not even the base format.
            if (view.Context.Region == null)
            {
                return;
            }

            JSONObject numberFormat = new JSONObject();
            numberFormat.Put("NumType", "C");
            NumberFormatInfo numberFormatInfo = view.Context.Region.NumberFormat;
            numberFormat.Put("NDSeparator", numberFormatInfo.NumberDecimalSeparator);
            numberFormat.Put("NGSeparator", numberFormatInfo.NumberGroupSeparator);
            numberFormat.Put("NNPattern", numberFormatInfo.NumberNegativePattern);
            numberFormat.Put("CNPattern", numberFormatInfo.CurrencyNegativePattern);
            numberFormat.Put("CPPattern", numberFormatInfo.CurrencyPositivePattern);
            numberFormat.Put("NSign", numberFormatInfo.NegativeSign);
            string csymbol = "";
            // When the field has no control field, the format is sent with an empty symbol.
            Field csymbolfield = this.Field.ControlField;
            if (csymbolfield != null)
            {
                object csymbolrowvalue = view.Model.GetValue(csymbolfield.Key, rowIndex);
                // A null row value hands the whole job to the base and skips the price-specific
                // format.
                if (csymbolrowvalue == null)
                {
                    base.SetNumberFormatInfo(view, state, rowIndex);
                    return;
                }
                DynamicObject csymbolRefDynamicObject = csymbolrowvalue as DynamicObject;
                bool isshowcsymbol;
                // The symbol is used only when IsShowCSymbol exists, is not null and parses as
                // true; text such as True or true qualifies.
                if (csymbolRefDynamicObject != null && csymbolRefDynamicObject.DynamicObjectType.Properties.ContainsKey("IsShowCSymbol") && csymbolRefDynamicObject["IsShowCSymbol"] != null && bool.TryParse((csymbolRefDynamicObject["IsShowCSymbol"]).ToString(), out isshowcsymbol))
                {
                    if (isshowcsymbol && csymbolRefDynamicObject.DynamicObjectType.Properties.ContainsKey("Sysmbol") && csymbolRefDynamicObject["Sysmbol"] != null)
                    {
                        csymbol = (csymbolRefDynamicObject["Sysmbol"]).ToString();   
                        int formatOrder = 0;
                        if (csymbolRefDynamicObject.DynamicObjectType.Properties.ContainsKey("FormatOrder") && csymbolRefDynamicObject["FormatOrder"] != null && int.TryParse((csymbolRefDynamicObject["FormatOrder"]).ToString(), out formatOrder))
                        {
                            // Format order 1 sets patterns 2 and 0, putting the symbol in front of
                            // the sign and number. Order 2 sets 5 and 1, putting the symbol after
                            // the number. Any other value keeps the region's patterns.
                            if (formatOrder == 1)
                            {
                                numberFormat["CNPattern"] = 2;
                                numberFormat["CPPattern"] = 0;
                            }
                            else if (formatOrder == 2)
                            {
                                numberFormat["CNPattern"] = 5;
                                numberFormat["CPPattern"] = 1;
                            }
                        } 
                    }
                }
            }
            numberFormat.Put("CSymbol", csymbol);
            state.Put(FS_NUMFMTINFO, numberFormat.ToJSONString());
        }

    }
}
