/*
 * Turns the stored values of a dynamic form model into display strings for a mobile client. The
 * public GetValue looks the field up on the model's business info and sends date and date-time
 * fields to a layout-aware date formatter. Every other field goes to a private dispatcher that
 * picks a reader by element type, and decimal-backed results are then formatted again with scale,
 * layout format, control-field precision and currency symbol. Most readers first check that the
 * data object's type holds the field's property and return a shared marker text if it does not.
 * Some readers read through the model at the given row instead of the data object. Any exception
 * is caught at the top, logged with the field's name and key, and replaced by a bracketed
 * load-failed text, so callers always get a value rather than an error.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using static Kingdee.BOS.Core.Metadata.FlexType;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
namespace Kingdee.BOS.Core.Util
{
    public static class MobileFieldValueUitils
    {
        /// <summary>
        /// Returned by the per-type readers instead of a value when the data object's type lacks
        /// the field's property, so the screen shows a marker rather than failing.
        /// </summary>
        private static readonly string _noExistFieldMsg = ResManager.LoadKDString("[字段不存在]", "0025673000004742", SubSystemType.BASE);

        /// <summary>
        /// Only used by the public GetValue, which wraps it in square brackets after any exception.
        /// </summary>
        private static readonly string FieldLoadFailedMsg = ResManager.LoadKDString("字段加载失败", "002531030031641", SubSystemType.BASE);
        /// <summary>
        /// 获取动态表单模型当前字段值
        /// </summary>
        /// <param name="meta"></param>
        /// <param name="model"></param>
        /// <param name="fieldKey"></param>
        /// <param name="dataObejct"></param>
        /// <param name="iRow"></param>
        /// <param name="view"></param>
        /// <returns></returns>
        public static object GetValue(FormMetadata meta, IDynamicFormModel model, string fieldKey, DynamicObject dataObejct, int iRow = 0, IDynamicFormView view = null)
        {
            // Declared outside the try block so the catch can still name the field in the log; it
            // stays null when the failure happens before the lookup.
            Field field = null;
            try
            {
                // Missing metadata, model or business info gives an empty string, not an
                // exception. The metadata is required here even though only the date and decimal
                // paths below use it.
                if (meta == null || model == null || model.BusinessInfo == null)
                {
                    return string.Empty;
                }
                field = model.BusinessInfo.GetField(fieldKey);
                if (field == null)
                {
                    return string.Empty;
                }
                object result;
                // Date and DateTime element types are caught here and sent, with the metadata, to
                // the overload that formats by layout appearance, so the dispatcher's own Date
                // case is not reached through this method.
                switch (field.ElementType)
                {
                    case BOSEnums.Enu_FormFieldType.DateTime:
                    case BOSEnums.Enu_FormFieldType.Date:
                        result = GetDateField(model, field as DateTimeField, dataObejct, meta);
                        break;
                    default:
                        result = GetValue(model, field, dataObejct, iRow, view);
                        break;
                }
                // Decimal fields are formatted a second time from the string form of the reader's
                // result. For example, a quantity rounded to 2.35 becomes "2.35" and is then given
                // grouping, the field scale or control precision, and a currency symbol if one
                // applies.
                if (field is DecimalField && result != null)
                {
                    DecimalField decimalField = field as DecimalField;
                    DecimalFieldAppearance appearance = null;
                    if (meta != null)
                    {
                        // The appearance carries an optional display format string; it stays null
                        // when the layout has no appearance for this key.
                        appearance = GetFieldAppearance(meta, field) as DecimalFieldAppearance;
                    }
                    // This call's row index is passed, so entry-level control fields are read for
                    // the requested row.
                    result = GetDecimalFormatString(model, decimalField, Convert.ToString(result), iRow, appearance);
                }
                else if (result != null && field is BasePropertyField && ((BasePropertyField)field).SourceField is DecimalField)
                {
                    // A base-property field whose source is a decimal field gets region-based
                    // decimal formatting only when the reader returned a real decimal; any other
                    // result type is just turned into a string.
                    result = ((result is decimal) ? FieldFormatterUtil.GetBasePropertyFieldDecimalFormatString(model.Context.Region, (decimal)result) : Convert.ToString(result));
                }
                return result;
            }
            catch (Exception ex)
            {
                // Builds "Name[Key]" for the log, for example "Qty[FQty]". Either part is left out
                // when it is blank, and both are left out when the field was never found.
                string fieldNameAndKey = string.Empty;
                if (field != null)
                {
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(field.Name))
                    {
                        fieldNameAndKey = field.Name.ToString();
                    }
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(field.Key))
                    {
                        fieldNameAndKey += string.Format("[{0}]", field.Key);
                    }
                }
                string format = "GetFieldValueHelper.GetValue {0} error: {1}";
                string message = string.Format(format, fieldNameAndKey, ex.Message);
                // The full exception is logged against the model's context under the "BOS MOBILE"
                // category, and only its message is put into the text.
                LoggerWithContext.Error(model.Context, "BOS MOBILE", message, ex);
                // The caller receives "[" plus the load-failed text plus "]" in place of a value,
                // so one broken field does not stop the other fields from being shown.
                return string.Format("[{0}]", FieldLoadFailedMsg);
            }
        }
        /// <summary>
        /// 按字段类型获取字段值
        /// </summary>
        /// <param name="model"></param>
        /// <param name="field"></param>
        /// <param name="dataObject"></param>
        /// <param name="iRow"></param>
        /// <param name="view"></param>
        /// <returns></returns>
        private static object GetValue(IDynamicFormModel model, Field field, DynamicObject dataObject, int iRow = 0, IDynamicFormView view = null)
        {
            
            // Picks a reader by element type. The readers for base data, combo, status, date and
            // time use the given data object directly. The decimal, check box, multi-select, lot,
            // flex and source bill type readers ask the model for the value at iRow. The quantity,
            // price and amount readers take the value from the data object and their precision
            // from a control field read at iRow. The "as" casts assume the element type matches
            // the field class.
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
                    // Warehouse, stock, project, tracking and unit-conversion types are all shown
                    // the same way as base data: the text of the referenced object's configured
                    // display property.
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
                    // Quantity, price and amount keep their own rounding here, because their
                    // precision comes from a unit or currency object found through the field's
                    // control field key at the same row.
                    return GetQtyField(model, model.BusinessInfo, field as QtyField, dataObject, iRow);
                case BOSEnums.Enu_FormFieldType.PriceField:
                    return GetPriceField(model, model.BusinessInfo, field as PriceField, dataObject, iRow);
                case BOSEnums.Enu_FormFieldType.AmountField:
                    return GetAmountField(model, model.BusinessInfo, field as AmountField, dataObject, iRow);
                case BOSEnums.Enu_FormFieldType.CheckBoxField:
                    return GetCheckBoxField(model, model.BusinessInfo, field as CheckBoxField, dataObject, iRow);
                case BOSEnums.Enu_FormFieldType.DecimalField:
                    return GetDecimalField(model, model.BusinessInfo, field as DecimalField, dataObject, iRow);
                case BOSEnums.Enu_FormFieldType.MulCombAssistant:
                    return GetMulDataField(model, field as MulAssistantField, dataObject, iRow);
                case BOSEnums.Enu_FormFieldType.MulGroup:
                    return GetMulDataField(model, field as MulBaseDataField, dataObject, iRow);
                case BOSEnums.Enu_FormFieldType.Lot:
                    return GetLotField(model, field as LotField, iRow);
                case BOSEnums.Enu_FormFieldType.RelatedFlexGroup:
                    return GetRelatedFlexGroupField(model, model.BusinessInfo, field as RelatedFlexGroupField, iRow, view);
                case BOSEnums.Enu_FormFieldType.SrcBillTypId:
                    return GetSourceBillTypeName(model, field as SourceBillTypeField, dataObject, iRow);
                // Fields whose element type is not listed fall back on their runtime class:
                // base-data subclasses, then multi-select combos, and last the plain model value
                // at iRow with no formatting.
                default:
                    {
                        if (field is BaseDataField)
                        {
                            return GetBaseDataField(field as BaseDataField, dataObject);
                        }
                        if (field is MulComboField)
                        {
                            return GetMulComboField((field as MulComboField), dataObject);
                        }
                        return GetFieldValue(model, field, dataObject, iRow);
                    }
            }
        }
        /// <summary>
        /// 获取动态表单字段的显示属性
        /// </summary>
        /// <param name="metadata"></param>
        /// <param name="field"></param>
        /// <returns></returns>
        public static Appearance GetFieldAppearance(FormMetadata metadata, Field field)
        {
            // Returns null when the metadata or field is null, when the metadata has no layout, or
            // when the layout has no appearance for the field's key.
            if (metadata == null || field == null)
            {
                return null;
            }
            Appearance result = null;
            LayoutInfo layoutInfo = metadata.GetLayoutInfo();
            if (layoutInfo != null)
            {
                result = layoutInfo.GetAppearance(field.Key);
            }
            return result;
        }
        /// <summary>
        /// Formats a value that was already read. Empty or whitespace text is returned unchanged.
        /// Decimal fields go to the private overload, which is chosen over this one because the
        /// argument's static type is DecimalField. Base-property fields sourced from a decimal
        /// field use region formatting only when the text parses as a decimal. Every other field
        /// comes back unchanged.
        /// </summary>
        public static string GetDecimalFormatString(IDynamicFormModel model, Field field, string fieldValue, int row, DecimalFieldAppearance appearance)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldValue))
            {
                return fieldValue;
            }
            DecimalField decimalField = field as DecimalField;
            if (decimalField != null)
            {
                fieldValue = GetDecimalFormatString(model, decimalField, fieldValue, row, appearance);
            }
            else if (field is BasePropertyField)
            {
                BasePropertyField basePropertyField = (BasePropertyField)field;
                DecimalField sourceDecimalField = basePropertyField.SourceField as DecimalField;
                decimal value;
                if (sourceDecimalField == null || !decimal.TryParse(fieldValue, out value))
                {
                    return fieldValue;
                }
                fieldValue = FieldFormatterUtil.GetBasePropertyFieldDecimalFormatString(model.Context.Region, value);
            }
            return fieldValue;
        }
        /// <summary>
        /// Chooses the digits and symbol, then formats. It takes the layout format unless the field
        /// uses region formatting, returns an empty string for a hidden zero, and reads the control
        /// object (currency or unit). It then overrides the digits from AmountDigits, PriceDigits
        /// or Precision and adds the currency symbol when the object asks for it. When there is no
        /// model, the text is not a number, or there is no control object, only the field's own
        /// scale is used.
        /// </summary>
        private static string GetDecimalFormatString(IDynamicFormModel model, DecimalField decimalField, string fieldValue, int row, DecimalFieldAppearance appearance)
        {
            if (decimalField == null)
            {
                return fieldValue;
            }
            // Integer fields always have their text passed through GetNoZeroString, just like
            // fields flagged to display by real precision.
            bool displayByReallyPrecision = decimalField is IntegerField || decimalField.DisplayByReallyPrecision;
            string displayFormatString = string.Empty;
            // An explicit layout format is ignored for fields that use region formatting, so those
            // fields are formatted by region and digits alone.
            if (appearance != null && !decimalField.IsUseRegion && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(appearance.DisplayFormatString))
            {
                displayFormatString = appearance.DisplayFormatString;
            }
            decimal decVal;
            if (model == null  || !decimal.TryParse(fieldValue, out decVal))
            {
                return GetDecimalFormatString(fieldValue, decimalField.FieldScale, displayFormatString, displayByReallyPrecision);
            }
            // When the field is set not to show zero, a zero value becomes an empty string, so a
            // zero amount shows as blank rather than "0.00".
            if (!decimalField.IsZeroShow() && decVal == 0m)
            {
                return string.Empty;
            }
            if (decimalField.ControlField == null || decimalField.ControlField.Entity == null)
            {
                return GetDecimalFormatString(model, decimalField, fieldValue, displayFormatString, displayByReallyPrecision, decVal);
            }
            DynamicObject dynamicObject;
            // A control field on the header or sub-header is read without a row, so one header
            // currency applies to every entry row. A control field on an entry is read at the
            // requested row.
            if (decimalField.ControlField.Entity is HeadEntity || decimalField.ControlField.Entity is SubHeadEntity)
            {
                dynamicObject = (model.GetValue(decimalField.ControlField) as DynamicObject);
            }
            else
            {
                dynamicObject = (model.GetValue(decimalField.ControlField, row) as DynamicObject);
            }
            if (dynamicObject == null)
            {
                return GetDecimalFormatString(model, decimalField, fieldValue, displayFormatString, displayByReallyPrecision, decVal);
            }
            // The digits start at the field scale and only the first matching branch below
            // overrides them. Because int.TryParse sets its output to 0 when it fails, a
            // non-numeric digits value means no decimals. For example, an amount field whose
            // currency has AmountDigits 2 and the value "1234.5" becomes "1,234.50" with "{0:N2}"
            // under a culture that uses comma grouping.
            int num = decimalField.FieldScale;
            if (decimalField is AmountField && DynamicObjectUtils.Contains(dynamicObject, "AmountDigits"))
            {
                int.TryParse(Convert.ToString(dynamicObject["AmountDigits"]), out num);
            }
            else if (decimalField is PriceField && DynamicObjectUtils.Contains(dynamicObject, "PriceDigits"))
            {
                int.TryParse(Convert.ToString(dynamicObject["PriceDigits"]), out num);
            }
            else if (decimalField.ControlField is UnitField && DynamicObjectUtils.Contains(dynamicObject, "Precision"))
            {
                int.TryParse(Convert.ToString(dynamicObject["Precision"]), out num);
            }
            string text = string.Empty;
            bool flag = false;
            string formatOrder = string.Empty;
            // The symbol is used only when the control object has both the "Sysmbol" and
            // "IsShowCSymbol" properties and the flag equals a boxed true. FormatOrder is read
            // only in that case.
            if (DynamicObjectUtils.Contains(dynamicObject, "Sysmbol") && DynamicObjectUtils.Contains(dynamicObject, "IsShowCSymbol") && dynamicObject["IsShowCSymbol"].Equals(true))
            {
                text = Convert.ToString(dynamicObject["Sysmbol"]);
                flag = true;
                if (DynamicObjectUtils.Contains(dynamicObject, "FormatOrder"))
                {
                    bool hasFormatOrder = dynamicObject["FormatOrder"] != null;
                    if (hasFormatOrder)
                    {
                        formatOrder = dynamicObject["FormatOrder"].ToString();
                    }
                }
            }
            // Region formatting uses the model's context and the chosen digits. Otherwise the text
            // is formatted with "N" and the digits, then with the layout format if there is one.
            fieldValue = (decimalField.IsUseRegion ? GetDecimalFormatString(decVal, model.Context, num, displayByReallyPrecision) : GetDecimalFormatString(fieldValue, num, displayFormatString, displayByReallyPrecision));
            // The symbol is skipped when it was not requested, when it is blank, or when a layout
            // display format is set, because that format decides the whole text.
            if (!(flag && !string.IsNullOrWhiteSpace(text) && ObjectUtils.IsNullOrEmptyOrWhiteSpace(displayFormatString)))
            {
                return fieldValue;
            }
            // FormatOrder "2" puts the symbol after the number. Any other value, including an
            // empty or missing one, puts it in front.
            if (formatOrder == "2")
            {
                fieldValue += text;
            }
            else
            {
                fieldValue = text + fieldValue;
            }
            return fieldValue;
        }
        /// <summary>
        /// Used when there is no control object to supply digits, so the field's own scale decides
        /// them.
        /// </summary>
        private static string GetDecimalFormatString(IDynamicFormModel model, DecimalField decimalField, string fieldValue, string displayFormatString, bool displayByReallyPrecision, decimal decVal)
        {
            if (!decimalField.IsUseRegion)
            {
                return GetDecimalFormatString(fieldValue, decimalField.FieldScale, displayFormatString, displayByReallyPrecision);
            }
            return GetDecimalFormatString(decVal, model.Context, decimalField.FieldScale, displayByReallyPrecision);
        }
        /// <summary>
        /// Formats by region through NumberFormatArgs when a context is present. With a null
        /// context it falls back to decimal.ToString under the current culture. The result is
        /// passed through GetNoZeroString when display by real precision is requested.
        /// </summary>
        private static string GetDecimalFormatString(decimal decVal, Context context, int digits, bool displayByReallyPrecision)
        {
            string text;
            if (context != null)
            {
                NumberFormatArgs formatArgs = new NumberFormatArgs(context.Region, digits);
                text = FieldFormatterUtil.GetDecimalFormatString(decVal, formatArgs);
            }
            else
            {
                text = decVal.ToString();
            }
            if (displayByReallyPrecision)
            {
                text = FieldFormatterUtil.GetNoZeroString(text);
            }
            return text;
        }
        /// <summary>
        /// Text that is not a number is returned as it is. A scale of zero or less gives "N10", not
        /// zero decimals. For example, "3.14159" with scale 2 gives "3.14", and with the display
        /// format "0.000" the rounded "3.14" is parsed again and becomes "3.140". GetNoZeroString
        /// is applied only when no display format is set.
        /// </summary>
        private static string GetDecimalFormatString(string fieldValue, int fieldScale = 10, string displayFormart = "", bool displayByReallyPrecision = false)
        {
            decimal num;
            if (!decimal.TryParse(fieldValue, out num))
            {
                return fieldValue;
            }
            string format = "{0:N10}";
            if (fieldScale > 0)
            {
                format = "{0:N" + fieldScale + "}";
            }
            fieldValue = string.Format(format, num);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(displayFormart))
            {
                // The grouped "N" text is parsed again with decimal.TryParse, whose default number
                // style accepts group separators. If that parse fails, the "N" text is kept
                // without the display format.
                if (decimal.TryParse(fieldValue, out num))
                {
                    fieldValue = num.ToString(displayFormart);
                }
            }
            else if (displayByReallyPrecision)
            {
                fieldValue = FieldFormatterUtil.GetNoZeroString(fieldValue);
            }
            return fieldValue;
        }

        /// <summary>
        /// Returns false for a null field or data object, or for a type with no properties. Lot
        /// fields are looked up by their text property, because that is the property the lot reader
        /// reads; every other field is looked up by its property name.
        /// </summary>
        private static bool IsExitsPropertieInDataObject(DynamicObject dataObejct, Field field)
        {
            bool result = field != null && dataObejct != null && dataObejct.DynamicObjectType != null && dataObejct.DynamicObjectType.Properties != null && dataObejct.DynamicObjectType.Properties.Count > 0;
            if (!result)
            {
                return false;
            }
            if (field is LotField)
            {
                LotField lotField = field as LotField;
                result = dataObejct.DynamicObjectType.Properties.Contains(lotField.TextDynamicProperty);
            }
            else
            {
                result = dataObejct.DynamicObjectType.Properties.Contains(field.PropertyName);
            }
            return result;
        }
        /// <summary>
        /// Throws KDBusinessException when the name property is missing, or when the number
        /// property is missing on a field that is not a business flow field; the public GetValue
        /// catches and logs it. This reader does not use the existence check. A missing property, a
        /// null reference or a blank display value all give an empty string.
        /// </summary>
        public static object GetBaseDataField(BaseDataField baseField, DynamicObject dataObject)
        {
            object result = "";
            if ((!(baseField is BusinessFlowField) && baseField.NumberProperty == null) || baseField.NameProperty == null)
            {
                throw new KDBusinessException("计算", string.Format(ResManager.LoadKDString("基础资料字段{0}的编码属性和名称属性不能为空！", "002531030017275", SubSystemType.BASE), baseField.Name));
            }
            DynamicProperty dynamicProperty;
            dataObject.DynamicObjectType.Properties.TryGetValue(baseField.PropertyName, out dynamicProperty);
            if (dynamicProperty != null)
            {
                DynamicObject obj = (DynamicObject)dataObject[baseField.PropertyName];
                // The form display key is preferred over the source display field name. When that
                // key equals the name or number property's key (ignoring case), the matching
                // property name is used; otherwise the key itself is read as a property name.
                string text = (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(baseField.SrcFormDisplayFieldKey)) ? baseField.SrcFormDisplayFieldKey : baseField.SrcDisplayFieldName;
                string displayPropertyName = text;
                if (StringUtils.EqualsIgnoreCase(text, baseField.NameProperty.Key))
                {
                    displayPropertyName = baseField.NameProperty.PropertyName;
                }
                else if (baseField.NumberProperty != null && StringUtils.EqualsIgnoreCase(text, baseField.NumberProperty.Key))
                {
                    displayPropertyName = baseField.NumberProperty.PropertyName;
                }
                if (obj != null)
                {
                    object value;
                    obj.TryGetValue(displayPropertyName, out value);
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
                    {
                        result = value.ToString();
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Gives an empty string when there is no base-data control field, and the marker text when
        /// the control field's property is missing from the data object. Otherwise it finds the
        /// reference property whose key matches the source display name (ignoring case) and reads
        /// it from the referenced object. The value may be a decimal, which the public GetValue
        /// then formats by region.
        /// </summary>
        private static object GetBasePropertyField(BasePropertyField propertyField, DynamicObject dataObject)
        {
            object result = "";
            if (propertyField == null || propertyField.ControlField == null)
            {
                return result;
            }
            BaseDataField baseDataField = propertyField.ControlField as BaseDataField;
            if (baseDataField == null)
            {
                return result;
            }
            if (!IsExitsPropertieInDataObject(dataObject, baseDataField))
            {
                return _noExistFieldMsg;
            }
            string fieldName = propertyField.SrcDisplayFieldName;
            BaseDataFieldRefProperty baseDataFieldRefProperty = (from p in baseDataField.RefProperties
                                                                 where !ObjectUtils.IsNullOrEmpty(p.Key) && StringUtils.EqualsIgnoreCase(p.Key, fieldName)
                                                                 select p).FirstOrDefault<BaseDataFieldRefProperty>();
            DynamicObject dataEntity = baseDataField.DynamicProperty.GetValue<DynamicObject>(dataObject);
            if (baseDataFieldRefProperty != null && dataEntity != null)
            {
                result = baseDataField.GetRefPropertyValue(dataEntity, baseDataFieldRefProperty.Key);
            }
            return result;
        }
        /// <summary>
        /// The data object is ignored; the model's value at the given row is returned unformatted.
        /// </summary>
        private static object GetFieldValue(IDynamicFormModel model, Field field, DynamicObject dataObject, int iRow = 0)
        {
            return model.GetValue(field, iRow);
        }
        /// <summary>
        /// The stored value is a form id. The caption of the referenced base data is preferred when
        /// it is not blank; otherwise the caption of the look-up object whose FormId matches
        /// (ignoring case) is used. When neither is found the result is empty.
        /// </summary>
        private static object GetItemClassTypeField(ItemClassTypeField field, DynamicObject dataObject)
        {
            if (!IsExitsPropertieInDataObject(dataObject, field))
            {
                return _noExistFieldMsg;
            }
            string itemValue = Convert.ToString(dataObject[field.PropertyName]);
            string result = string.Empty;
            LookUpObject lookUpObject = (from p in field.LookUpObjectList
                                         where StringUtils.EqualsIgnoreCase(p.FormId, itemValue)
                                         select p).FirstOrDefault<LookUpObject>();
            ItemClassTypeRefBaseData refBaseData = field.GetRefBaseData(itemValue);
            if (refBaseData != null && refBaseData.Caption != null && !string.IsNullOrWhiteSpace(refBaseData.Caption.ToString()))
            {
                result = (string)refBaseData.Caption;
            }
            else if (lookUpObject != null)
            {
                result = (string)lookUpObject.Caption;
            }
            return result;
        }
        private static object GetComboField(ComboField field, DynamicObject dataObject)
        {
            if (!IsExitsPropertieInDataObject(dataObject, field))
            {
                return _noExistFieldMsg;
            }
            object value = dataObject[field.PropertyName];
            // For bill type fields that are editable and have an enum object, the raw stored value
            // is shown when it has no enum item name, so a value outside the list still shows as
            // its code.
            string text = field.GetEnumItemName(value);
            if (field.ElementType == BOSEnums.Enu_FormFieldType.BillType && field.EnumObject != null && value != null && field.IsCanEdit && ObjectUtils.IsNullOrEmptyOrWhiteSpace(text))
            {
                text = Convert.ToString(value);
            }
            return text;
        }
        private static object GetMulComboField(MulComboField field, DynamicObject dataObject)
        {
            if (!IsExitsPropertieInDataObject(dataObject, field))
            {
                return _noExistFieldMsg;
            }
            object value = dataObject[field.PropertyName];
            // The multi-select value is passed as it is to GetMulEnumItemName, which builds the
            // display text.
            return field.GetMulEnumItemName(value);
        }
        private static object GetBillStatusField(BillStatusField field, DynamicObject dataObject)
        {
            if (!IsExitsPropertieInDataObject(dataObject, field))
            {
                return _noExistFieldMsg;
            }
            object value = dataObject[field.PropertyName];
            // The stored status value is turned into its display name by the field itself.
            return field.GetStatusName(value);
        }
        private static object GetDateField(DateField field, DynamicObject dataObject)
        {
            if (!IsExitsPropertieInDataObject(dataObject, field))
            {
                return _noExistFieldMsg;
            }
            object value = field.DynamicProperty.GetValue(dataObject);
            if (value != null)
            {
                // The value must be a boxed DateTime. A null value gives an empty string rather
                // than the marker text.
                return ((DateTime)value).ToString("yyyy-MM-dd");
            }
            return "";
        }
        /// <summary>
        /// The public GetValue always passes non-null metadata, so on that path the value is
        /// formatted by the field's layout appearance and the context's region. When the appearance
        /// is not a date-time appearance, the result is empty even though a value exists. Without
        /// metadata the result is "yyyy-MM-dd".
        /// </summary>
        private static object GetDateField(IDynamicFormModel model, DateTimeField field, DynamicObject dataObject, FormMetadata meta = null)
        {
            if (!IsExitsPropertieInDataObject(dataObject, field))
            {
                return _noExistFieldMsg;
            }
            object value = field.DynamicProperty.GetValue(dataObject);
            if (value != null)
            {
                if (meta != null)
                {
                    FieldAppearance fieldAppearance = meta.GetLayoutInfo().GetFieldAppearance(field.Key);
                    if (!(fieldAppearance is DateTimeFieldAppearance))
                    {
                        return string.Empty;
                    }
                    string result = ((DateTimeFieldAppearance)fieldAppearance).GetFormatString((DateTime)value, new FormatArgs(model.Context.Region));
                    return result;
                }
                else
                {
                    return ((DateTime)value).ToString("yyyy-MM-dd");
                }                   
            }
            return "";
        }
        private static object GetTimeField(TimeField field, DynamicObject dataObject)
        {
            if (!IsExitsPropertieInDataObject(dataObject, field))
            {
                return _noExistFieldMsg;
            }
            object value = field.DynamicProperty.GetValue(dataObject);
            if (value != null)
            {
                // Uses a 24-hour "HH:mm:ss" pattern, so the date part of the stored DateTime is
                // dropped.
                return ((DateTime)value).ToString("HH:mm:ss");
            }
            return "";
        }
        private static object GetQtyField(IDynamicFormModel model, BusinessInfo info, QtyField field, DynamicObject dataObject, int iRow = 0)
        {
            if (!IsExitsPropertieInDataObject(dataObject, field))
            {
                return _noExistFieldMsg;
            }
            // The quantity is read from the data object, but the unit comes from the model at
            // iRow. When the unit's Id is not zero, the quantity is rounded to the unit's
            // Precision, for example 2.3456 with precision 2 becomes 2.35. Id zero means no unit
            // is chosen and the value stays unrounded. The value must be a boxed decimal for the
            // cast.
            object obj = field.DynamicProperty.GetValue(dataObject);
            Field controlField = info.GetField(field.ControlFieldKey);
            if (controlField != null && model != null)
            {
                DynamicObject dynamicObject = model.GetValue(controlField, iRow) as DynamicObject;
                if (dynamicObject != null && Convert.ToInt64(dynamicObject["Id"]) != 0L)
                {
                    int precision = Convert.ToInt32(dynamicObject["Precision"]);
                    obj = Math.Round((decimal)obj, precision);
                }
            }
            if (field.DisplayByReallyPrecision)
            {
                return FieldFormatterUtil.GetNoZeroString(Convert.ToString(obj));
            }
            return obj;
        }
        private static object GetAmountField(IDynamicFormModel model, BusinessInfo info, AmountField field, DynamicObject dataObject, int iRow = 0)
        {
            if (!IsExitsPropertieInDataObject(dataObject, field))
            {
                return _noExistFieldMsg;
            }
            Field controField = info.GetField(field.ControlFieldKey);
            object value = field.DynamicProperty.GetValue(dataObject);
            // Amounts take their digits from the currency's AmountDigits through the shared
            // helper; GetNoZeroString is applied afterwards when requested.
            string text = GetAmountByCurr(model, iRow, controField, value, false);
            if (field.DisplayByReallyPrecision)
            {
                return FieldFormatterUtil.GetNoZeroString(text);
            }
            return text;
        }
        private static object GetPriceField(IDynamicFormModel model, BusinessInfo info, PriceField field, DynamicObject dataObject, int iRow = 0)
        {
            if (!IsExitsPropertieInDataObject(dataObject, field))
            {
                return _noExistFieldMsg;
            }
            Field controField = info.GetField(field.ControlFieldKey);
            object value = field.DynamicProperty.GetValue(dataObject);
            // Prices share the amount helper but ask it for PriceDigits instead of AmountDigits.
            string text = GetAmountByCurr(model, iRow, controField, value, true);
            if (field.DisplayByReallyPrecision)
            {
                return FieldFormatterUtil.GetNoZeroString(text);
            }
            return text;
        }
        /// <summary>
        /// Has three outcomes. With no control field, no model, or a currency Id of zero, the
        /// result is the plain decimal string with no grouping. When the currency lacks the digits
        /// property, "{0:N}" uses the culture's default decimals. When the digits are present, the
        /// value is rounded and formatted with them, for example AmountDigits 2 and 1234.567 give
        /// "1,234.57" in a culture that uses comma grouping.
        /// </summary>
        private static string GetAmountByCurr(IDynamicFormModel model, int iRow, Field controField, object value, bool blnPrice = false)
        {
            decimal d = new decimal(0);
            string format = "{0:N}";
            if (controField != null && model != null)
            {
                DynamicObject dynamicObject = model.GetValue(controField, iRow) as DynamicObject;
                if (dynamicObject != null && Convert.ToInt64(dynamicObject["Id"]) != 0L)
                {
                    bool @in = blnPrice ? DynamicObjectUtils.Contains(dynamicObject, "PriceDigits") : DynamicObjectUtils.Contains(dynamicObject, "AmountDigits");
                    if (!@in)
                    {
                        d = Convert.ToDecimal(value);
                    }
                    else
                    {
                        int num = blnPrice ? Convert.ToInt32(dynamicObject["PriceDigits"]) : Convert.ToInt32(dynamicObject["AmountDigits"]);
                        d = Math.Round((decimal)value, num);
                        format = "{0:N" + num + "}";
                    }
                }
                else
                {
                    d = Convert.ToDecimal(value);
                    return Convert.ToString(d);
                }
            }
            else
            {
                d = Convert.ToDecimal(value);
                return Convert.ToString(d);
            }
            return string.Format(format, d);
        }
        private static object GetDecimalField(IDynamicFormModel model, BusinessInfo info, DecimalField field, DynamicObject dataObejct, int iRow)
        {
            // Reads the model at the row, not the data object, and rounds only when the scale is
            // positive. The cast needs a boxed decimal. The public GetValue formats the result
            // again afterwards.
            object obj = model.GetValue(field, iRow);
            if (field.FieldScale > 0)
            {
                obj = Math.Round((decimal)obj, field.FieldScale);
            }
            if (field.DisplayByReallyPrecision)
            {
                return FieldFormatterUtil.GetNoZeroString(Convert.ToString(obj));
            }
            return obj;
        }
        private static object GetRelatedFlexGroupField(IDynamicFormModel model, BusinessInfo info, RelatedFlexGroupField field, int iRow = 0, IDynamicFormView view = null)
        {
            // The related base-data field supplies the context for the flex value. When it is not
            // a base-data field the result is empty; otherwise both values are read at the same
            // row and shown as code and name through the view.
            BaseDataField baseDataField = info.GetField(field.RelatedBaseDataFlexGroupField) as BaseDataField;
            if (baseDataField == null)
            {
                return string.Empty;
            }
            DynamicObject flexValue = model.GetValue(field.Key, iRow) as DynamicObject;
            DynamicObject baseDatavalue = model.GetValue(baseDataField.Key, iRow) as DynamicObject;
            return field.GetDisplayName(view, flexValue, baseDataField, baseDatavalue, EnumDisplayNameSpecies.CODEANDNAME, null, null);
        }
        private static object GetCheckBoxField(IDynamicFormModel model, BusinessInfo info, CheckBoxField field, DynamicObject dataObejct, int iRow = 0)
        {
            object obj = model.GetValue(field, iRow);
            // Compares the text form without case against "TRUE", so "True" gives the localized
            // yes text and anything else, including "False", gives the localized no text. A null
            // value is not handled here and ends up in the public catch.
            if (obj.ToString().ToUpperInvariant() == "TRUE")
            {
                return ResManager.LoadKDString("是", "002531030021120", SubSystemType.BASE);
            }
            return ResManager.LoadKDString("否", "002531030021121", SubSystemType.BASE);
        }
        private static object GetLotField(IDynamicFormModel model, LotField field, int iRow = 0)
        {
            if (field == null || field.DynamicProperty == null)
            {
                return null;
            }
            // The row object of the lot field's own entity is taken from the model, so the passed
            // data object plays no part. The existence check uses the lot's text property, which
            // is the one read below.
            DynamicObject entityDataObject = model.GetEntityDataObject(field.Entity, iRow);
            if (!IsExitsPropertieInDataObject(entityDataObject, field))
            {
                return _noExistFieldMsg;
            }
            object value = field.TextDynamicProperty.GetValueFast(entityDataObject);
            return value;
        }
        private static object GetMulDataField(IDynamicFormModel model, BaseDataField field, DynamicObject dataObject, int iRow)
        {
            // Gives null when the model's value at the row is not a collection. One item missing
            // the property turns the whole result into the marker text.
            DynamicObjectCollection dynamicObjectCollection = model.GetValue(field, iRow) as DynamicObjectCollection;
            if (dynamicObjectCollection == null)
            {
                return null;
            }
            StringBuilder stringBuilder = new StringBuilder();
            foreach (DynamicObject dynamicObject in dynamicObjectCollection)
            {
                if (!IsExitsPropertieInDataObject(dynamicObject, field))
                {
                    return _noExistFieldMsg;
                }
                DynamicObject refObject = (DynamicObject)field.DynamicProperty.GetValueFast(dynamicObject);
                if (refObject != null)
                {
                    // A ";" goes in front of each non-null reference once some text exists, so two
                    // references A and B give "A;B".
                    if (!string.IsNullOrEmpty(stringBuilder.ToString()))
                    {
                        stringBuilder.Append(";");
                    }
                    // Shows the number property only when the source display name equals the
                    // number key exactly (with case). Otherwise it shows the name property, and a
                    // LocaleValue is turned into its text first.
                    string text = (field.NumberProperty != null && field.SrcDisplayFieldName == field.NumberProperty.Key) ? field.NumberProperty.PropertyName : field.NameProperty.PropertyName;
                    object obj = DynamicObjectUtils.Contains(refObject, text) ? refObject[text] : string.Empty;
                    if (obj is LocaleValue)
                    {
                        obj = obj.ToString();
                    }
                    string refText = string.Empty;
                    if (obj != null)
                    {
                        refText = obj.ToString();
                    }
                    if (!string.IsNullOrWhiteSpace(refText))
                    {
                        stringBuilder.Append(refText);
                    }
                }
            }
            return stringBuilder.ToString();
        }
        internal static string GetDocNo(string number)
        {
            // Returns the text before the last underscore, for example "PO001_2" gives "PO001" and
            // "A_B_C" gives "A_B". It gives an empty string when there is no underscore or the
            // underscore comes first.
            int num = number.LastIndexOf('_');
            if (num <= 0)
            {
                return "";
            }
            return number.Substring(0, num);
        }
        /// <summary>
        /// 返回源单类型(交易流程)
        /// </summary>
        /// <param name="model"></param>
        /// <param name="field"></param>
        /// <param name="dataObject"></param>
        /// <param name="iRow"></param>
        /// <returns></returns>
        private static object GetSourceBillTypeName(IDynamicFormModel model, SourceBillTypeField field, DynamicObject dataObject, int iRow = 0)
        {
            // Gives an empty string when the model, field or data object is null. Otherwise it
            // reads the stored value at the row from the model, which is a form id, and replaces
            // it with the name of the bill item whose FormID matches. When no item matches, or the
            // matching item has no name, the raw value is returned.
            if (model == null || field == null || dataObject == null)
            {
                return string.Empty;
            }
            var billTypeName = GetFieldValue(model, field, dataObject, iRow);
            if (field.ListBillItem == null || field.ListBillItem.Count < 0)
            {
                return billTypeName;
            }
            ConvertBillElement item = field.ListBillItem.FirstOrDefault(delegate (ConvertBillElement i)
            {
                // String Equals with an object argument is true only for a string with the same
                // value, so a null or non-string stored value matches no item and is returned
                // unchanged.
                return ((i.FormID.Equals(billTypeName) ? true : false));
            });
            if (item == null)
            {
                return billTypeName;
            }
            billTypeName = item.Name == null ? billTypeName : item.Name.ToString();
            return billTypeName;
        }

    }
}
