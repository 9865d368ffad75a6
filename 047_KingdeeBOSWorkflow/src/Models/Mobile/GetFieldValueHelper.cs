/*
 * Turns a field of a form's data into the value a mobile client shows. The GetValue that takes
 * metadata is the entry point. It sends element types 4 and 5 to a date formatter that reads the
 * form layout, and hands every other field to the second GetValue. Any exception becomes a logged
 * error plus a bracketed load-failure text. The second GetValue picks a reader by element type,
 * falling back on the field's class and finally on the model's raw value. Many readers first
 * confirm that the data object has the field's property and return the missing-field text if it
 * does not; some read straight from the data object, others ask the model for row iRow.
 */
using System;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm;


namespace Kingdee.BOS.Workflow.Models.Mobile
{
    /// <summary>
    /// 单据数据处理器
    /// </summary>
    public static partial class GetFieldValueHelper
    {
        /// <summary>
        /// 无此字段
        /// </summary>
        static readonly string _noExistFieldMsg = ResManager.LoadKDString("[字段不存在]", "0025673000004742", SubSystemType.BOS, new object[0]);

        /// <summary>
        /// 加载字段失败
        /// </summary>
        static readonly string FieldLoadFailedMsg = ResManager.LoadKDString("字段加载失败", "002531030031641", SubSystemType.BOS, new object[0]);

        /// <summary>
        /// 获取字段的文本值
        /// </summary>
        /// <param name="meta">单据元数据</param>
        /// <param name="model">单据数据</param>
        /// <param name="info">单据主业务信息对象</param>
        /// <param name="field">字段</param>
        /// <param name="dataObejct">单据主数据包</param>
        /// <param name="iRow">行号</param>
        /// <param name="view">视图对象</param>
        public static object GetValue(FormMetadata meta, IDynamicFormModel model, BusinessInfo info, Kingdee.BOS.Core.Metadata.FieldElement.Field field, DynamicObject dataObejct, int iRow = 0, IDynamicFormView view = null)
        {
            // The type switch and both reader paths sit inside the try, so a failing reader yields
            // text instead of an exception for the caller.
            try
            {
                int fieldType = field.ElementType;
                switch (fieldType)
                {
                    // Element types 4 and 5 take the layout-aware date reader; if the field is not
                    // a DateTimeField, the cast gives null and that reader returns the
                    // missing-field text.
                    case 4:
                    case 5:
                        //日期、时间字段读格式在界面显示
                        return GetDateField(model, field as DateTimeField, dataObejct, meta);
                    // All other types go through the general dispatcher, which has no exception
                    // handling of its own, so its errors land in the catch below.
                    default:
                        return GetValue(model, info, field, dataObejct, iRow, view);
                }
            }
            catch (Exception ex)
            {
                // Builds a label for the log from the name and key, e.g. name Amount and key
                // FAmount give Amount[FAmount]; a blank part is left out, and a null field gives
                // an empty label.
                string fieldName = string.Empty;
                if (field != null)
                {
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(field.Name))
                    {
                        fieldName = field.Name.ToString();
                    }
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(field.Key))
                    {
                        fieldName += string.Format("[{0}]", field.Key);
                    }
                }
                string msg = "GetFieldValueHelper.GetValue {0} error: {1}";
                string message = string.Format(msg, fieldName, ex.Message);
                // Logs under the mobile category with the exception attached, then returns the
                // failure text wrapped in brackets instead of rethrowing.
                Logger.Error("BOS MOBILE", message, ex);
                return string.Format("[{0}]", FieldLoadFailedMsg);
            }
        }
        /// <summary>
        /// 按字段类型获取字段的文本值（日期、时间字段以外的一般路径）
        /// </summary>
        /// <param name="model">单据数据</param>
        /// <param name="info">单据主业务信息对象</param>
        /// <param name="field">字段</param>
        /// <param name="dataObject">单据主数据包</param>
        /// <param name="iRow">行号</param>
        /// <param name="view">视图对象</param>
        public static object GetValue(IDynamicFormModel model, BusinessInfo info, Kingdee.BOS.Core.Metadata.FieldElement.Field field, DynamicObject dataObject, int iRow = 0, IDynamicFormView view = null)
        {
            // Picks a reader by element type; several types share one reader, e.g. warehouse,
            // stock, lot-tracking and unit-conversion fields all read as base data.
            switch (field.ElementType)
            {
                case BOSEnums.Enu_FormFieldType.BaseData:
                case BOSEnums.Enu_FormFieldType.Entry:
                case BOSEnums.Enu_FormFieldType.Warehouse:
                case BOSEnums.Enu_FormFieldType.Location:
                case BOSEnums.Enu_FormFieldType.Project:
                case BOSEnums.Enu_FormFieldType.TrackNo:
                case BOSEnums.Enu_FormFieldType.Stock:
                case BOSEnums.Enu_FormFieldType.StockLocation:
                case BOSEnums.Enu_FormFieldType.StockStatusGroup:
                case BOSEnums.Enu_FormFieldType.StockTime:
                case BOSEnums.Enu_FormFieldType.UnitConvert:
                    return GetBaseDataField(field as BaseDataField, dataObject);
                case BOSEnums.Enu_FormFieldType.BaseProperty:
                    return GetBasePropertyField(field as BasePropertyField, dataObject);
                case BOSEnums.Enu_FormFieldType.ItemClassType:
                    return GetItemClassTypeField(field as ItemClassTypeField, dataObject);
                case BOSEnums.Enu_FormFieldType.Combo:
                case BOSEnums.Enu_FormFieldType.BillType:
                case BOSEnums.Enu_FormFieldType.EntryCombo:
                    return GetComboField(field as ComboField, dataObject);
                case BOSEnums.Enu_FormFieldType.BillStatus:
                    return GetBillStatusField(field as BillStatusField, dataObject);
                case BOSEnums.Enu_FormFieldType.Date:
                    return GetDateField(field as DateField, dataObject);
                case BOSEnums.Enu_FormFieldType.Time:
                    return GetTimeField(field as TimeField, dataObject);
                case BOSEnums.Enu_FormFieldType.QtyField:
                    return GetQtyField(model, info, field as QtyField, dataObject, iRow);
                case BOSEnums.Enu_FormFieldType.PriceField:
                    return GetPriceField(model, info, field as PriceField, dataObject, iRow);
                case BOSEnums.Enu_FormFieldType.AmountField:
                    return GetAmountField(model, info, field as AmountField, dataObject, iRow);
                case BOSEnums.Enu_FormFieldType.CheckBoxField:
                    return GetCheckBoxField(model, info, field as CheckBoxField, dataObject, iRow);
                case BOSEnums.Enu_FormFieldType.DecimalField:
                    return GetDecimalField(model, info, field as DecimalField, dataObject, iRow);
                case BOSEnums.Enu_FormFieldType.MulCombAssistant:
                case BOSEnums.Enu_FormFieldType.MulGroup:
                    // Multi-select assistant and group fields read the row's collection from the
                    // model and join the referenced names.
                    return GetMulDataField(model, field as BaseDataField, dataObject, iRow);
                case BOSEnums.Enu_FormFieldType.Lot:
                    // The lot reader fetches the row of the field's own entity from the model
                    // instead of using dataObject.
                    return GetLotField(model, field as LotField, iRow);
                case BOSEnums.Enu_FormFieldType.RelatedFlexGroup:
                    return GetRelatedFlexGroupField(model, info, field as RelatedFlexGroupField, iRow, view);
                case BOSEnums.Enu_FormFieldType.SrcBillTypId:
                    return GetSourceBillTypeName(model, field as SourceBillTypeField, dataObject, iRow);
                // Unlisted types fall back on the field's class: any BaseDataField subclass reads
                // as base data, multi-select combos join their enum names, and anything else
                // returns the model's raw value at iRow.
                default:
                    if (field is BaseDataField)
                    {
                        return GetBaseDataField(field as BaseDataField, dataObject);
                    }
                    if (field is MulComboField)
                    {
                        return GetMulComboField(field as MulComboField, dataObject);
                    }
                    return GetFieldValue(model, field, dataObject, iRow);
            }
        }
        /// <summary>
        /// 检查字段对应的属性是否存在于单据的数据对象中
        /// </summary>
        /// <param name="dataObejct">单据数据对象</param>
        /// <param name="field">字段</param>
        /// <returns></returns>
        private static bool IsExitsPropertieInDataObject(DynamicObject dataObejct, Kingdee.BOS.Core.Metadata.FieldElement.Field field)
        {
            // False when the field, the data object, its type or its property list is null or
            // empty, so callers treat null input the same as a missing field.
            bool isExits = field != null && dataObejct != null
                && dataObejct.DynamicObjectType != null
                && dataObejct.DynamicObjectType.Properties != null && dataObejct.DynamicObjectType.Properties.Count > 0;
            if (!isExits)
            {
                return false;
            }
            // Lot fields are matched on their text property, because that is what GetLotField
            // reads, not on PropertyName.
            if (field is LotField)
            {
                var lotField = field as LotField;
                isExits = dataObejct.DynamicObjectType.Properties.Contains(lotField.TextDynamicProperty);
                return isExits;
            }
            isExits = dataObejct.DynamicObjectType.Properties.Contains(field.PropertyName);
            return isExits;
        }

        /// <summary>
        /// 获取基础资料字段的文本值
        /// </summary>
        /// <param name="baseField"></param>
        /// <param name="dataObject"></param>
        /// <returns></returns>
        private static object GetBaseDataField(BaseDataField baseField, DynamicObject dataObject)
        {
            return MobileFieldValueUitils.GetBaseDataField(baseField, dataObject);
        }

        /// <summary>
        /// 获取基础资料属性字段的文本值
        /// </summary>
        /// <param name="propertyField"></param>
        /// <param name="dataObject"></param>
        /// <returns></returns>
        private static object GetBasePropertyField(BasePropertyField propertyField, DynamicObject dataObject)
        {
            // An empty string is the result when there is no base data control field, or when no
            // matching reference property or no referenced object is found.
            object fieldValue = "";
            if (propertyField == null || propertyField.ControlField == null)
            {
                return fieldValue;
            }
            var baseField = propertyField.ControlField as BaseDataField;
            if (baseField == null)
            {
                return fieldValue;
            }
            // Existence is checked for the controlling base data field, because the value is read
            // through that field's reference and not from a property of its own.
            var exit = IsExitsPropertieInDataObject(dataObject, baseField);
            if (!exit)
            {
                return _noExistFieldMsg;
            }
            string fieldName = propertyField.SrcDisplayFieldName;
            //取数源基础资料的数据
            var refProperty = baseField.RefProperties.FirstOrDefault(p => !ObjectUtils.IsNullOrEmpty(p.Key) && StringUtils.EqualsIgnoreCase(p.Key, fieldName));
            // The referenced base data object stored under the control field; the shown value is
            // then read from it by the reference property's key.
            var refData = baseField.DynamicProperty.GetValue<DynamicObject>(dataObject);
            if (refProperty != null && refData != null)
            {
                fieldValue = baseField.GetRefPropertyValue(refData, refProperty.Key);
            }
            return fieldValue;
        }

        /// <summary>
        /// 获取字段的值
        /// </summary>
        /// <param name="model"></param>
        /// <param name="field"></param>
        /// <param name="dataObject"></param>
        /// <param name="iRow"></param>
        /// <returns></returns>
        private static object GetFieldValue(IDynamicFormModel model, Kingdee.BOS.Core.Metadata.FieldElement.Field field, DynamicObject dataObject, int iRow = 0)
        {
            // Raw value the model holds for this field at row iRow, with no formatting applied.
            return model.GetValue(field, iRow);
        }

        /// <summary>
        /// 获取类别字段的文本值
        /// </summary>
        /// <param name="field"></param>
        /// <param name="dataObject"></param>
        /// <returns></returns>
        private static object GetItemClassTypeField(ItemClassTypeField field, DynamicObject dataObject)
        {
            var exit = IsExitsPropertieInDataObject(dataObject, field);
            if (!exit)
            {
                return _noExistFieldMsg;
            }
            // The stored value is treated as a form id and converted to a string, so null becomes
            // an empty string.
            string itemValue = Convert.ToString(dataObject[field.PropertyName]);
            string value = string.Empty;
            // The lookup entry whose FormId matches (ignoring case) is only a fallback: the
            // referenced base data's caption wins when it is not blank, and an empty string
            // results when neither is found.
            var lookUpObj = field.LookUpObjectList.FirstOrDefault(p =>
                   StringUtils.EqualsIgnoreCase(p.FormId, itemValue));
            var itemRef = field.GetRefBaseData(itemValue);
            if (itemRef != null && itemRef.Caption != null && !string.IsNullOrWhiteSpace(itemRef.Caption.ToString()))
            {
                value = (string)itemRef.Caption;
            }
            else if (lookUpObj != null)
            {
                value = (string)lookUpObj.Caption;
            }
            return value;
        }

        /// <summary>
        /// 获取下拉字段的文本值
        /// </summary>
        /// <param name="field"></param>
        /// <param name="dataObject"></param>
        /// <returns></returns>
        private static object GetComboField(ComboField field, DynamicObject dataObject)
        {
            var exit = IsExitsPropertieInDataObject(dataObject, field);
            if (!exit)
            {
                return _noExistFieldMsg;
            }
            var value = dataObject[field.PropertyName];
            string enumText = field.GetEnumItemName(value);
            // For element type 9 with an enum object, a non-null value and an editable field, a
            // value with no matching item name is shown as the raw value's string instead of
            // blank.
            if (field.ElementType == 9 && field.EnumObject != null && value != null && field.IsCanEdit && ObjectUtils.IsNullOrEmptyOrWhiteSpace(enumText))
            {
                enumText = Convert.ToString(value);
            }
            return enumText;
        }

        /// <summary>
        /// 获取多选下拉字段的文本值
        /// </summary>
        /// <param name="field"></param>
        /// <param name="dataObject"></param>
        /// <returns></returns>
        private static object GetMulComboField(MulComboField field, DynamicObject dataObject)
        {
            var exit = IsExitsPropertieInDataObject(dataObject, field);
            if (!exit)
            {
                return _noExistFieldMsg;
            }
            var value = dataObject[field.PropertyName];
            // Turns the stored multi-select value into its item names through the field.
            return field.GetMulEnumItemName(value);
        }

        /// <summary>
        /// 获取单据状态字段的文本值
        /// </summary>
        /// <param name="field"></param>
        /// <param name="dataObject"></param>
        /// <returns></returns>
        private static object GetBillStatusField(BillStatusField field, DynamicObject dataObject)
        {
            var exit = IsExitsPropertieInDataObject(dataObject, field);
            if (!exit)
            {
                return _noExistFieldMsg;
            }
            var value = dataObject[field.PropertyName];
            // Maps the stored status code to its display name through the field.
            return field.GetStatusName(value);
        }

        /// <summary>
        /// 获取日期字段的文本值
        /// </summary>
        /// <param name="field"></param>
        /// <param name="dataObject"></param>
        /// <returns></returns>
        private static object GetDateField(DateField field, DynamicObject dataObject)
        {
            var exit = IsExitsPropertieInDataObject(dataObject, field);
            if (!exit)
            {
                return _noExistFieldMsg;
            }
            // A null value gives an empty string; otherwise only the date part is shown, always as
            // year-month-day whatever the region.
            var value = field.DynamicProperty.GetValue(dataObject);
            if (value != null)
            {
                return ((DateTime)value).ToString("yyyy-MM-dd"); //移动端没有格式描述，只能写死了
            }
            return "";
        }

        /// <summary>
        /// 获取日期字段的文本值
        /// </summary>
        /// <param name="model"></param>
        /// <param name="field"></param>
        /// <param name="dataObject"></param>
        /// <param name="meta"></param>
        /// <returns></returns>
        private static object GetDateField(IDynamicFormModel model, DateTimeField field, DynamicObject dataObject, FormMetadata meta = null)
        {
            var exit = IsExitsPropertieInDataObject(dataObject, field);
            if (!exit)
            {
                return _noExistFieldMsg;
            }
            var value = field.DynamicProperty.GetValue(dataObject);
            if (value != null)
            {
                // With metadata, the layout's appearance for this field key decides the format,
                // using the region of the model's context; a field whose appearance is not a
                // date-time appearance yields an empty string, not the raw date.
                if (meta != null)
                {
                    var layoutInfo = meta.GetLayoutInfo();
                    var fieldAppearance = layoutInfo.GetFieldAppearance(field.Key);
                    if (!(fieldAppearance is DateTimeFieldAppearance))
                    {
                        return string.Empty;
                    }
                    var dateTimeFieldAppearance = fieldAppearance as DateTimeFieldAppearance;
                    var fm = new FormatArgs(model.Context.Region);
                    var text = dateTimeFieldAppearance.GetFormatString((DateTime)value, fm);
                    return text;
                }
                // Without metadata the fixed year-month-day form is used, as in the simpler date
                // reader.
                return ((DateTime)value).ToString("yyyy-MM-dd");
            }
            return "";
        }

        /// <summary>
        /// 获取时间字段的文本值
        /// </summary>
        /// <param name="field"></param>
        /// <param name="dataObject"></param>
        /// <returns></returns>
        private static object GetTimeField(TimeField field, DynamicObject dataObject)
        {
            var exit = IsExitsPropertieInDataObject(dataObject, field);
            if (!exit)
            {
                return _noExistFieldMsg;
            }
            var value = field.DynamicProperty.GetValue(dataObject);
            if (value != null)
            {
                // Shows a 24-hour clock with seconds; the date part of the stored value is
                // dropped.
                return ((DateTime)value).ToString("HH:mm:ss");
            }
            return "";
        }
        /// <summary>
        /// 获取数量字段的文本值
        /// </summary>
        /// <param name="model"></param>
        /// <param name="info"></param>
        /// <param name="field"></param>
        /// <param name="dataObject"></param>
        /// <param name="iRow"></param>
        /// <returns></returns>
        private static object GetQtyField(IDynamicFormModel model, BusinessInfo info, QtyField field, DynamicObject dataObject, int iRow = 0)
        {
            var exit = IsExitsPropertieInDataObject(dataObject, field);
            if (!exit)
            {
                return _noExistFieldMsg;
            }
            var value = field.DynamicProperty.GetValue(dataObject);//原始数量

            // The control field, looked up by key in the business info, is the unit of measure,
            // and its row value supplies the rounding precision.
            var controllField = info.GetField(field.ControlFieldKey);
            if (controllField != null && model != null)
            {
                //计量单位数据
                var unitObj = model.GetValue(controllField, iRow) as DynamicObject;
                // Rounds only when a unit with a non-zero Id is set, e.g. unit precision 2 turns
                // 3.14159 into 3.14; with no unit, no control field or no model, the stored
                // quantity is kept as is.
                if (unitObj != null && Convert.ToInt64(unitObj["Id"]) != 0)
                {
                    int unitPrecision = Convert.ToInt32(unitObj["Precision"]);
                    value = Math.Round((decimal)value, unitPrecision);
                }
            }
            // When the field asks for real precision, the value is converted to a string and
            // passed through GetNoZeroString; otherwise the number itself is returned.
            if (field.DisplayByReallyPrecision)
            {
                return FieldFormatterUtil.GetNoZeroString(Convert.ToString(value));
            }
            return value;
        }
        /// <summary>
        /// 获取金额字段的文本值
        /// </summary>
        /// <param name="model"></param>
        /// <param name="info"></param>
        /// <param name="field"></param>
        /// <param name="dataObject"></param>
        /// <param name="iRow"></param>
        /// <returns></returns>
        private static object GetAmountField(IDynamicFormModel model, BusinessInfo info, AmountField field, DynamicObject dataObject, int iRow = 0)
        {
            var exit = IsExitsPropertieInDataObject(dataObject, field);
            if (!exit)
            {
                return _noExistFieldMsg;
            }
            //币别字段
            var ctrlField = info.GetField(field.ControlFieldKey);
            var value = field.DynamicProperty.GetValue(dataObject);//原始金额
            string returnVal = GetAmountByCurr(model, iRow, ctrlField, value);
            // Returns the currency-formatted string unless real-precision display is set, in which
            // case it goes through GetNoZeroString first.
            if (!field.DisplayByReallyPrecision)
            {
                return returnVal;
            }
            return FieldFormatterUtil.GetNoZeroString(returnVal);
        }
        /// <summary>
        /// 获取价格字段的文本值
        /// </summary>
        /// <param name="model"></param>
        /// <param name="info"></param>
        /// <param name="field"></param>
        /// <param name="dataObject"></param>
        /// <param name="iRow"></param>
        /// <returns></returns>
        private static object GetPriceField(IDynamicFormModel model, BusinessInfo info, PriceField field, DynamicObject dataObject, int iRow = 0)
        {
            var exit = IsExitsPropertieInDataObject(dataObject, field);
            if (!exit)
            {
                return _noExistFieldMsg;
            }
            //币别字段
            var ctrlField = info.GetField(field.ControlFieldKey);
            var value = field.DynamicProperty.GetValue(dataObject);//原始金额
            string returnVal = GetAmountByCurr(model, iRow, ctrlField, value, true);
            if (!field.DisplayByReallyPrecision)
            {
                return returnVal;
            }
            return FieldFormatterUtil.GetNoZeroString(returnVal);
        }

        /// <summary>
        /// 根据币别获取金额、价格保留小数位
        /// </summary>
        /// <param name="model"></param>
        /// <param name="iRow"></param>
        /// <param name="controField"></param>
        /// <param name="value"></param>
        /// <param name="blnPrice"></param>
        /// <returns></returns>
        private static string GetAmountByCurr(IDynamicFormModel model, int iRow, Kingdee.BOS.Core.Metadata.FieldElement.Field controField, object value, bool blnPrice = false)
        {
            // Decimal zero with scale 2; every path that reaches the final format overwrites it.
            decimal currencyValue = new decimal(0, 0, 0, false, (byte)2);
            string formatStr = "{0:N}"; //默认格式化千分位2位小数
            // Without a control field or model, or without a currency row that has a non-zero Id,
            // the value is returned as a plain decimal string with no grouping or rounding.
            if (controField != null && model != null)
            {
                var currObj = model.GetValue(controField, iRow) as DynamicObject;//币别数据
                if (currObj != null && Convert.ToInt64(currObj["Id"]) != 0)
                {
                    // Price mode reads PriceDigits and amount mode reads AmountDigits; if the
                    // currency lacks that property, the unrounded value keeps the default N
                    // format, which uses the culture's default number of decimal places.
                    bool isContains = blnPrice ? DynamicObjectUtils.Contains(currObj, "PriceDigits") : DynamicObjectUtils.Contains(currObj, "AmountDigits");
                    if (!isContains)
                    {
                        currencyValue = Convert.ToDecimal(value);
                    }
                    else
                    {
                        // Rounds to the currency's digits and formats with group separators, e.g.
                        // AmountDigits 2 and 1234.567 give 1,234.57 under a culture that groups
                        // with commas.
                        int priceDig = blnPrice ? Convert.ToInt32(currObj["PriceDigits"]) : Convert.ToInt32(currObj["AmountDigits"]);
                        currencyValue = Math.Round((decimal)value, priceDig);
                        formatStr = "{0:N" + priceDig + "}"; //千分位后保留小数位
                    }
                }
                else
                {
                    currencyValue = Convert.ToDecimal(value);
                    return Convert.ToString(currencyValue);
                }
            }
            else
            {
                currencyValue = Convert.ToDecimal(value);
                return Convert.ToString(currencyValue);
            }

            return string.Format(formatStr, currencyValue);
        }

        /// <summary>
        /// 获取浮点型的文本值
        /// </summary>
        /// <param name="model"></param>
        /// <param name="info"></param>
        /// <param name="field"></param>
        /// <param name="dataObejct"></param>
        /// <param name="iRow"></param>
        /// <returns></returns>
        private static object GetDecimalField(IDynamicFormModel model, BusinessInfo info, DecimalField field, DynamicObject dataObejct, int iRow)
        {
            var value = model.GetValue(field, iRow); //获取
            // The value comes from the model at row iRow; a positive FieldScale rounds it, e.g.
            // scale 3 turns 2.71828 into 2.718, while scale 0 or less leaves it unrounded.
            if (field.FieldScale > 0)
            {
                value = Math.Round((decimal)value, field.FieldScale);
            }
            // Real-precision display returns the string through GetNoZeroString; otherwise the
            // number is returned.
            if (field.DisplayByReallyPrecision)
            {
                return FieldFormatterUtil.GetNoZeroString(Convert.ToString(value));
            }
            return value;
        }

        /// <summary>
        /// 获取关联辅助资料组字段的文本值
        /// </summary>
        /// <returns></returns>
        private static object GetRelatedFlexGroupField(IDynamicFormModel model, BusinessInfo info, RelatedFlexGroupField field, int iRow = 0, IDynamicFormView view = null)
        {
            // The flex group is paired with the base data field named by
            // RelatedBaseDataFlexGroupField; if that key resolves to no base data field, the
            // result is an empty string.
            var baseDataField = info.GetField(field.RelatedBaseDataFlexGroupField) as BaseDataField;
            if (baseDataField == null)
            {
                return string.Empty;//获取不到相应的基础资料字段
            }
            // The flex group value and the related base data value are both read from the model at
            // the same row, and the field then builds the display name from them and the view.
            var flexData = model.GetValue(field.Key, iRow) as DynamicObject;//flex组值
            var baseData = model.GetValue(baseDataField.Key, iRow) as DynamicObject;//基础资料值
            return field.GetDisplayName(view, flexData, baseDataField, baseData);
        }

        /// <summary>
        /// 获取复选框字段的值
        /// </summary>
        /// <param name="model"></param>
        /// <param name="info"></param>
        /// <param name="field"></param>
        /// <param name="dataObejct"></param>
        /// <param name="iRow"></param>
        /// <returns></returns>
        private static object GetCheckBoxField(IDynamicFormModel model, BusinessInfo info, CheckBoxField field, DynamicObject dataObejct, int iRow = 0)
        {
            var checkBoxValue = model.GetValue(field, iRow);//复选框值
            // Compares the value's text ignoring case, so only a value whose string form is true
            // gives the localized yes; anything else, such as 1 or False, gives no.
            if (checkBoxValue.ToString().ToUpperInvariant() == "TRUE")
            {
                return ResManager.LoadKDString("是", "002531030021120", SubSystemType.BOS, new object[0]);
            }
            //false
            return ResManager.LoadKDString("否", "002531030021121", SubSystemType.BOS, new object[0]);
        }

        /// <summary>
        /// 获取批号字段的文本值
        /// </summary>
        /// <param name="model"></param>
        /// <param name="field"></param>
        /// <param name="iRow"></param>
        /// <returns></returns>
        private static object GetLotField(IDynamicFormModel model, LotField field, int iRow = 0)
        {
            // A null field or a null value property returns null rather than the missing-field
            // text.
            if (field == null || field.DynamicProperty == null)
            {
                return null;
            }
            // The row object is fetched from the model for the field's entity at iRow, and its
            // existence check uses the lot text property.
            var dataObject = model.GetEntityDataObject(field.Entity, iRow);
            var exit = IsExitsPropertieInDataObject(dataObject, field);
            if (!exit)
            {
                return _noExistFieldMsg;
            }
            var lotText = field.TextDynamicProperty.GetValueFast(dataObject);//批号文本
            return lotText;
        }
        /// <summary>
        /// 获取多选基础资料字段的文本值
        /// </summary>
        /// <param name="model"></param>
        /// <param name="field"></param>
        /// <param name="dataObject"></param>
        /// <param name="iRow"></param>
        /// <returns></returns>
        private static object GetMulDataField(IDynamicFormModel model, BaseDataField field, DynamicObject dataObject, int iRow)
        {
            // The model holds multi-select base data as a collection of link rows; a value that is
            // not such a collection returns null.
            var mulRefText = model.GetValue(field, iRow) as DynamicObjectCollection;
            if (mulRefText == null)
                return null;
            var returnText = new StringBuilder();
            foreach (var o in mulRefText)
            {
                // Any link row that lacks the field's property aborts the whole result with the
                // missing-field text, discarding names already joined.
                var exit = IsExitsPropertieInDataObject(o, field);
                if (!exit)
                {
                    return _noExistFieldMsg;
                }
                // Rows with no referenced object add nothing, not even a separator.
                var refItem = field.DynamicProperty.GetValueFast(o) as DynamicObject;
                if (refItem != null)
                {
                    // A separator goes in before each referenced item once some text exists, even
                    // when that item's name turns out blank; e.g. names A, blank, B join as A;;B,
                    // while a blank first item adds nothing.
                    if (!string.IsNullOrEmpty(returnText.ToString()))
                    {
                        returnText.Append(";");
                    }
                    // Shows the number when SrcDisplayFieldName is the number property's key, and
                    // the name otherwise; a missing property gives an empty string, and localized
                    // values become their ToString text.
                    string propName = field.NumberProperty != null && field.SrcDisplayFieldName == field.NumberProperty.Key ? field.NumberProperty.PropertyName : field.NameProperty.PropertyName;
                    var value = DynamicObjectUtils.Contains(refItem, propName) ? refItem[propName] : string.Empty;
                    if (value is LocaleValue)
                    {
                        value = value.ToString();
                    }
                    string valueStr = string.Empty;
                    if (value != null)
                    {
                        valueStr = value.ToString();
                    }
                    if (!string.IsNullOrWhiteSpace(valueStr))
                    {
                        returnText.Append(valueStr);
                    }
                }
            }
            return returnText.ToString();
        }


        #region 公共方法

        /// <summary>
        /// 从单据编号中找到单据编号
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        internal static string GetDocNo(string number)
        {
            // Cuts at the last underscore, e.g. SO001_12_3 gives SO001_12; a number with no
            // underscore, or with one only at the start, gives an empty string.
            int index = number.LastIndexOf('_');
            //kingdee中间有下划线(如：B-2018_1001)时返回截取字段

            if (index > 0)
            {
                return number.Substring(0, index);
            }
            return "";
        }

        /// <summary>
        /// 获取单据类型名称
        /// </summary>
        /// <param name="model"></param>
        /// <param name="field"></param>
        /// <param name="dataObject"></param>
        /// <param name="iRow"></param>
        /// <returns></returns>
        private static object GetSourceBillTypeName(IDynamicFormModel model, SourceBillTypeField field, DynamicObject dataObject, int iRow = 0)
        {
            // Any null input gives an empty string.
            if (model == null || field == null || dataObject == null)
            {
                return string.Empty;
            }
            // The raw value from the model is returned as is when there is no bill item list or no
            // match in it.
            object value = GetFieldValue(model, field, dataObject, iRow);
            if (field.ListBillItem == null || field.ListBillItem.Count < 0)
            {
                return value;
            }
            // String.Equals on an object is true only for a string with the same content; the
            // matched element's name replaces the value when that name is not null.
            ConvertBillElement conbill = field.ListBillItem.FirstOrDefault(item => item.FormID.Equals(value));
            if (conbill == null)
            {
                return value;
            }
            value = conbill.Name == null ? value : conbill.Name.ToString();
            return value;
        }

        #endregion
    }
}
