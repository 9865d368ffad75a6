/*
 * Turns the stored value of one bill field into the value shown for it, such as a name, a label,
 * formatted text or file data. AnalysisContext.GetFieldValue picks an analyst class from the
 * field's type, fills it with the cell value, the whole row and the view as that analyst needs,
 * and returns the result of its getFieldValue. Each analyst reads only the properties set on it
 * just before the call, so a new one is built for every value. The branch order matters: the first
 * branches compare the exact Type, later ones use `is`, and anything that matches no branch is
 * returned raw. TrueText and FalseText on the context replace the check box labels only when both
 * are set.
 */
using Kingdee.BOS.Core.BasedataController.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Linq;

namespace Kingdee.BOS.Business.Bill.Service.FieldTypeAnalysis
{
    /// <summary>
    /// Chooses and drives the analyst for one field value; View and the check box labels are copied
    /// into the analysts it creates.
    /// </summary>
    class AnalysisContext
    {
        /// <summary>
        /// 窗体对象
        /// </summary>
        private IDynamicFormView _view;
        /// <summary>
        /// 是的文字
        /// </summary>
        private string _trueText;
        /// <summary>
        /// 否的文字
        /// </summary>
        private string _falseText;

        /// <summary>
        /// 窗体对象
        /// </summary>
        public IDynamicFormView View
        {
            get { return _view; }
            set { _view = value; }
        }

        /// <summary>
        /// 是的文字
        /// </summary>
        public string TrueText
        {
            get { return _trueText; }
            set { _trueText = value; }
        }

        /// <summary>
        /// 否的文字
        /// </summary>
        public string FalseText
        {
            get { return _falseText; }
            set { _falseText = value; }
        }

        private Context _context;

        public Context Context
        {
            get { return _context; }
            set { _context = value; }
        }

        /// <summary>
        /// fieldType is compared with ==, so a subclass of a listed type does not match its
        /// exact-type branch and falls through to the `is` branches below. The field is passed on
        /// with `as`; for example, a UserField that is not a BaseDataField would reach
        /// BsDtFieldAnalyst as null, which then returns an empty string.
        /// </summary>
        public object GetFieldValue(Field field, Type fieldType, DynamicObject dataRow, string propertyName)
        {
            if (fieldType == typeof(BaseDataField) || fieldType == typeof(OrgField) || fieldType == typeof(UnitField) || fieldType == typeof(AssistantField) || fieldType == typeof(UserField))
            {
                // Only the cell value and view are needed here; the analyst reads the display
                // property from the referenced object held in the cell.
                BsDtFieldAnalyst basedataFieldAnalyst = new BsDtFieldAnalyst()
                {
                    DataValue = dataRow[propertyName],
                    View = this.View
                };
                return basedataFieldAnalyst.getFieldValue(field as BaseDataField);
            }
            else if (fieldType == typeof(BasePropertyField))
            {
                // The whole row is passed because a property column shows data from another
                // column, the base-data field that controls it, not from propertyName.
                BsProFieldAnalyst bsProFieldAnalyst = new BsProFieldAnalyst()
                {
                    DataRow = dataRow
                };
                return bsProFieldAnalyst.getFieldValue(field as BasePropertyField);
            }
            else if (fieldType == typeof(CheckBoxField))
            {
                CheckBoxAnalyst checkBoxAnalyst = new CheckBoxAnalyst()
                {
                    DataValue = dataRow[propertyName]
                };
                // Both labels must be non-empty; if only one is set, the analyst keeps its own
                // localized defaults for both.
                if (!string.IsNullOrEmpty(TrueText) && !string.IsNullOrEmpty(FalseText))
                {
                    checkBoxAnalyst.TrueText = TrueText;
                    checkBoxAnalyst.FalseText = FalseText;
                }
                return checkBoxAnalyst.getFieldValue(field as CheckBoxField);
            }
            else if (field is ComboField)
            {
                // This branch tests the field with `is`, not the exact type, so subclasses enter
                // it as well; ComboFieldAnalyst then takes its multi-select path for a
                // MulComboField.
                ComboFieldAnalyst comboFieldAnalyst = new ComboFieldAnalyst()
                {
                    DataValue = dataRow[propertyName]
                };
                return comboFieldAnalyst.getFieldValue(field as ComboField);
            }
            else if (fieldType == typeof(BillStatusField))
            {
                BillStatusAnalyst billStatusAnalyst = new BillStatusAnalyst()
                {
                    DataValue = dataRow[propertyName]
                };
                return billStatusAnalyst.getFieldValue(field as BillStatusField);
            }
            else if (fieldType == typeof(BillTypeField))
            {
                BillTypeAnalyst billStatusAnalyst = new BillTypeAnalyst()
                {
                    DataValue = dataRow[propertyName]
                };
                return billStatusAnalyst.getFieldValue(field as BillTypeField);
            }
            else if (fieldType == typeof(DecimalField) || fieldType == typeof(IntegerField) || fieldType == typeof(AmountField) || fieldType == typeof(PriceField) || fieldType == typeof(QtyField))
            {
                // Integer, amount, price and quantity fields share this path. DataRow and View are
                // set because a scale driven by a base-data field is formatted through that
                // field's controller, which needs the bill info and the row.
                DecimalAnalyst decimalFieldAnalyst = new DecimalAnalyst()
                {
                    DataValue = dataRow[propertyName],
                    DataRow = dataRow,
                    View = this.View
                };
                return decimalFieldAnalyst.getFieldValue(field as DecimalField);
            }
            else if (fieldType == typeof(RelatedFlexGroupField))
            {
                //点击扩展按钮和不显示拆分的辅助核算在db中的存储格式为: [999999999,EM]#A6,    详见：RelatedFlexGroupField.IsDBItemSpecial
                if (((RelatedFlexGroupField)field).FlexDisplayFormat == FlexType.Format.CODE_WITH_NAME)
                {
                    // The column name carries the flex item after '#': "F1#F2" gives key "F1" and
                    // flexName "F2", while a name without '#' gives flexName as an empty string.
                    string[] arr = propertyName.Split(new[] { '#' });
                    string key = arr[0];
                    string flexName = string.Empty;
                    if (arr.Length > 1)
                    {
                        flexName = arr[1];
                    }
                    // In this display format the analyst only needs the stored value and the item
                    // name; View and DataRow are left unset because that path does not read them.
                    RelatedFlexAnalyst relatedFlexAnalyst = new RelatedFlexAnalyst()
                    {
                        DataValue = dataRow[key],
                        FlexName = flexName
                    };
                    return relatedFlexAnalyst.getFieldValue(field as RelatedFlexGroupField);
                }
                else
                {
                    // The other display format composes text from the related base-data value, so
                    // the row and the view are required.
                    RelatedFlexAnalyst relatedFlexAnalyst = new RelatedFlexAnalyst()
                    {
                        DataValue = dataRow[propertyName],
                        DataRow = dataRow,
                        View = this.View,
                    };
                    return relatedFlexAnalyst.getFieldValue(field as RelatedFlexGroupField);
                }
            }
            else if (fieldType == typeof(DateField))
            {

                DateFieldAnalyst dateFieldAnalyst = new DateFieldAnalyst()
                {
                    DataValue = dataRow[propertyName],
                    View = this.View
                };
                return dateFieldAnalyst.getFieldValue(field as DateField);
            }
            else if (fieldType == typeof(DateTimeField))
            {

                DateTimeFieldAnalyst dateTimeFieldAnalyst = new DateTimeFieldAnalyst()
                {
                    DataValue = dataRow[propertyName],
                    View = this.View
                };
                return dateTimeFieldAnalyst.getFieldValue(field as DateTimeField);
            }
            else if (field is LotField)
            {
                // The propertyName argument is replaced: a lot field shows the text column named
                // by TextPropertyName, returned unformatted.
                propertyName = ((LotField)field).TextPropertyName;
                return dataRow[propertyName];
            }
            else if (field is BaseDataTextField)
            {
                //诸如计费物料名称/批号维度 本身不存在的字段 通过现在的方式 进行处理 生成DynamicField并存储处理器 
                //后因通过界面配置也可以生成只读字段 此处也过滤 取TextPropertyName
                propertyName = ((BaseDataTextField)field).TextPropertyName;

                // As with lot fields, the row's text column is returned as stored, without any
                // analyst.
                return dataRow[propertyName];
            }
            else if (field is ItemClassTypeField)
            {
                ItemClassTypeField itemClassField = field as ItemClassTypeField;
                // This reads the column by the field's own PropertyName, not by the propertyName
                // argument; Convert.ToString turns a null cell into an empty string.
                string itemValue = System.Convert.ToString(dataRow[field.PropertyName]);
                // The stored form id is matched case-insensitively against the lookup list, and
                // that entry's Name is returned; with no match, FirstOrDefault yields null.
                string itemClass = itemClassField.LookUpObjectList.Where(p => StringUtils.EqualsIgnoreCase(p.FormId, itemValue)).Select(p => p.Name).FirstOrDefault();
                return itemClass;
            }
            else if (field is MulBaseDataField)
            {
                // A multi-select base-data cell holds a collection, so it gets its own analyst
                // instead of the single-reference BsDtFieldAnalyst.
                MulBsDtFieldAnalysis mulBasedataFieldAnalyst = new MulBsDtFieldAnalysis()
                {
                    DataValue = dataRow[propertyName],
                    View = this.View
                };
                return mulBasedataFieldAnalyst.getFieldValue(field as MulBaseDataField);
            }
            else if (field is PictureField)
            {
                // The cell stores a file id, and the analyst fetches that file through the view's
                // context.
                EntryEntityPicFieldAnalysis entryEntityPicFieldAnalysis = new EntryEntityPicFieldAnalysis()
                {
                    DataValue = dataRow[propertyName],
                    View = this.View
                };
                return entryEntityPicFieldAnalysis.getFieldValue(field as PictureField);

            }
            else if (field is BaseDataField)
            {
                // Catches base-data subclasses that the exact-type test at the top did not list.
                BsDtFieldAnalyst basedataFieldAnalyst = new BsDtFieldAnalyst()
                {
                    DataValue = dataRow[propertyName],
                    View = this.View
                };
                return basedataFieldAnalyst.getFieldValue(field as BaseDataField);
            }
            else
            {
                // Any other field type gives the raw stored value with no formatting.
                return dataRow[propertyName];
            }
        }
    }

    /// <summary>
    /// 单据状态字段执行器
    /// </summary>
    class BillStatusAnalyst : BaseAnalyst, IFieldAnalyst<BillStatusField>
    {

        #region IFieldAnalyst 成员

        /// <summary>
        /// The status name comes from the field itself, looked up with the raw stored value.
        /// </summary>
        public object getFieldValue(BillStatusField field)
        {
            return field.GetStatusName(DataValue);
        }

        #endregion
    }

    /// <summary>
    /// 单据类型应用服务
    /// </summary>
    class BillTypeAnalyst : BaseAnalyst, IFieldAnalyst<BillTypeField>
    {
        #region IFieldAnalyst 成员

        public object getFieldValue(BillTypeField field)
        {
            // A null cell gives an empty string, the same result as when the display property is
            // empty.
            if (DataValue != null)
            {
                // SrcDisplayFieldName is mapped to the property name on the referenced bill type
                // object, whose value is returned as text.
                string strName = field.GetRefPropertyNameByKey(field.SrcDisplayFieldName);
                DynamicObject dataValue = DataValue as DynamicObject;
                if ((dataValue[strName] != null))
                {
                    return (dataValue[strName].ToString());
                }
                else
                {
                    return (string.Empty);
                }
            }
            else
            {
                return string.Empty;
            }
        }

        #endregion
    }

    /// <summary>
    /// 基础资料字段执行器
    /// </summary>
    internal class BsDtFieldAnalyst : BaseAnalyst, IFieldAnalyst<BaseDataField>
    {
        #region IFieldAnalyst 成员

        public object getFieldValue(BaseDataField field)
        {
            // A cell that is not a DynamicObject, or has no type or properties, or a null field,
            // gives an empty string instead of failing.
            DynamicObject dataValue = this.DataValue as DynamicObject;
            if (dataValue == null || dataValue.DynamicObjectType == null || dataValue.DynamicObjectType.Properties == null || field == null)
            {
                return string.Empty;
            }
            string strName = field.GetRefPropertyNameByKey(field.SrcDisplayFieldName);
            // The property is looked up on the referenced object's own type first, so a display
            // property that object does not carry gives an empty string.
            if (dataValue.DynamicObjectType.Properties.ContainsKey(strName))
            {
                object stringValue = dataValue[strName];
                if (stringValue != null)
                {
                    return stringValue.ToString();
                }
            }
            return string.Empty;
        }

        #endregion
    }

    /// <summary>
    /// 基础资料属性列字段执行器
    /// </summary>
    class BsProFieldAnalyst : BaseAnalyst, IFieldAnalyst<BasePropertyField>
    {

        #region IFieldAnalyst 成员

        public object getFieldValue(BasePropertyField field)
        {
            // A property column shows an attribute of the base-data field that controls it; if the
            // controlling field is not base data there is nothing to read, so the result is empty.
            BaseDataField baseDataField = field.ControlField as BaseDataField;
            if (baseDataField == null)
            {
                return string.Empty;
            }
            // The referenced object is read from the controlling field's column in DataRow, not
            // from DataValue; a null result becomes an empty string.
            object fieldTextValue = baseDataField.GetRefPropertyValue(DataRow[baseDataField.PropertyName] as DynamicObject, field.SrcDisplayFieldName);
            if (fieldTextValue != null)
            {
                return fieldTextValue;
            }
            return string.Empty;
        }

        #endregion
    }

    /// <summary>
    /// 复选框字段执行器
    /// </summary>
    class CheckBoxAnalyst : BaseAnalyst, IFieldAnalyst<CheckBoxField>
    {
        /// <summary>
        /// 是
        /// </summary>
        private string _trueText = ResManager.LoadKDString("是", "002012030011992", SubSystemType.FORM);
        /// <summary>
        /// 否
        /// </summary>
        private string _falseText = ResManager.LoadKDString("否", "002012030011995", SubSystemType.FORM);

        /// <summary>
        /// 选中值标识
        /// </summary>
        public string TrueText
        {
            // Defaults to the localized "yes" text loaded when the analyst is created;
            // AnalysisContext may overwrite it.
            get { return _trueText; }
            set { _trueText = value; }
        }

        /// <summary>
        /// 非选中值标识
        /// </summary>
        public virtual string FalseText
        {
            get { return _falseText; }
            set { _falseText = value; }
        }

        #region IFieldAnalyst 成员
        /// <summary>
        /// 获取字段值
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        public object getFieldValue(CheckBoxField field)
        {
            if (DataValue != null)
            {
                // Convert.ToBoolean decides the label: false or 0 gives FalseText, and true or any
                // non-zero number gives TrueText. A null cell was already turned into an empty
                // string.
                if (Convert.ToBoolean(DataValue) == false)
                {
                    return this.FalseText;
                }
                return this.TrueText;
            }
            return string.Empty;
        }
        #endregion
    }

    /// <summary>
    /// 下拉列表字段执行器
    /// </summary>
    class ComboFieldAnalyst : BaseAnalyst, IFieldAnalyst<ComboField>
    {
        #region IFieldAnalyst 成员

        public object getFieldValue(ComboField field)
        {
            // Multi-select combos turn the stored value into several item names; all other combos
            // return a single enum item name.
            if (field is MulComboField)
            {
                return (field as MulComboField).GetMulEnumItemName(DataValue);
            }
            return field.GetEnumItemName(DataValue);
        }

        #endregion
    }

    /// <summary>
    /// 日期类型字段执行器
    /// </summary>
    class DateFieldAnalyst : BaseAnalyst, IFieldAnalyst<DateField>
    {
        #region IFieldAnalyst 成员

        public object getFieldValue(DateField field)
        {
            string stringValue = string.Empty;

            // An empty format, which comes back when there is no view, layout or appearance, falls
            // back to "yyyy-MM-dd".
            string formatString = GetFormatString(field);
            if (string.IsNullOrEmpty(formatString))
            {
                formatString = "yyyy-MM-dd";
            }

            // A null cell, or one whose text equals the minimum system date written in the same
            // format, shows blank, so placeholder minimum dates do not appear as real dates.
            if (DataValue == null || DataValue.ToString() == KDTimeZone.MinSystemDateTime.ToString(formatString))
            {
                stringValue = "";
                return stringValue;
            }
            System.DateTime dateTime = Convert.ToDateTime(DataValue);

            // Dates outside the system range are clamped: one before the minimum shows the minimum
            // date's text, and one after the maximum shows the maximum's.
            if (dateTime < KDTimeZone.MinSystemDateTime)
            {
                stringValue = KDTimeZone.MinSystemDateTime.ToString(formatString);
            }
            else if (dateTime > KDTimeZone.MaxSystemDateTime)
            {
                stringValue = KDTimeZone.MaxSystemDateTime.ToString(formatString);
            }
            else
            {
                string strDateTime = dateTime.ToString(formatString);
                stringValue = strDateTime;
            }

            return stringValue;
        }

        /// <summary>
        /// The format is chosen in this order: the region's short date pattern when the field uses
        /// the region, then the appearance mask, then the region's pattern, then "yyyy-MM-dd". The
        /// result stays empty when no view, layout or appearance exists.
        /// </summary>
        private string GetFormatString(Field field)
        {
            string str = string.Empty;
            if (this.View == null)
            {
                return str;
            }
            LayoutInfo layoutInfo = this.View.LayoutInfo;
            if (!ObjectUtils.IsNullOrEmpty(layoutInfo))
            {
                FieldAppearance fieldAppearance = layoutInfo.GetFieldAppearance(field.Key);
                if (!ObjectUtils.IsNullOrEmpty(fieldAppearance))
                {
                    if (this.View.Context.Region != null && ((DateTimeField)fieldAppearance.Field).IsUseRegion)
                    {
                        str = this.View.Context.Region.DateTimeFormat.ShortDatePattern;
                    }
                    else if (!string.IsNullOrEmpty(fieldAppearance.Mask))
                    {
                        str = fieldAppearance.Mask;
                    }
                    else if (this.View.Context.Region != null)
                    {
                        str = this.View.Context.Region.DateTimeFormat.ShortDatePattern;
                    }
                    else
                    {
                        str = "yyyy-MM-dd";
                    }
                }
            }
            return str;
        }
        #endregion
    }

    /// <summary>
    /// 日期时间类型字段执行器
    /// </summary>
    class DateTimeFieldAnalyst : BaseAnalyst, IFieldAnalyst<DateTimeField>
    {
        #region IFieldAnalyst 成员

        public object getFieldValue(DateTimeField field)
        {
            string stringValue = string.Empty;
            // Works like the date analyst, but uses the full date-time pattern, with "yyyy-MM-dd
            // HH:mm:ss" as the fallback.
            string formatString = GetFormatString(field);
            if (string.IsNullOrEmpty(formatString))
            {
                formatString = "yyyy-MM-dd HH:mm:ss";
            }

            // A null cell, or one whose text equals the minimum system date in this format, is
            // shown blank.
            if (DataValue == null || DataValue.ToString() == KDTimeZone.MinSystemDateTime.ToString(formatString))
            {
                stringValue = "";
                return stringValue;
            }
            DateTime dateTime = Convert.ToDateTime(DataValue);

            // Values outside the system range are clamped to the minimum or maximum date-time
            // text.
            if (dateTime < KDTimeZone.MinSystemDateTime)
            {
                stringValue = KDTimeZone.MinSystemDateTime.ToString(formatString);
            }
            else if (dateTime > KDTimeZone.MaxSystemDateTime)
            {
                stringValue = KDTimeZone.MaxSystemDateTime.ToString(formatString);
            }
            else
            {
                string strDateTime = dateTime.ToString(formatString);
                stringValue = strDateTime;
            }

            return stringValue;
        }
        /// <summary>
        /// Same order as the date version: a region that the field uses, then the mask, then the
        /// region, then the fixed pattern, but with FullDateTimePattern.
        /// </summary>
        private string GetFormatString(Field field)
        {
            string str = string.Empty;
            if (this.View == null)
            {
                return str;
            }
            LayoutInfo layoutInfo = this.View.LayoutInfo;
            if (!ObjectUtils.IsNullOrEmpty(layoutInfo))
            {
                FieldAppearance fieldAppearance = layoutInfo.GetFieldAppearance(field.Key);
                if (!ObjectUtils.IsNullOrEmpty(fieldAppearance))
                {
                    if (this.View.Context.Region != null && ((DateTimeField)fieldAppearance.Field).IsUseRegion)
                    {
                        str = this.View.Context.Region.DateTimeFormat.FullDateTimePattern;
                    }
                    else if (!string.IsNullOrEmpty(fieldAppearance.Mask))
                    {
                        str = fieldAppearance.Mask;
                    }
                    else if (this.View.Context.Region != null)
                    {
                        str = this.View.Context.Region.DateTimeFormat.FullDateTimePattern;
                    }
                    else
                    {
                        str = "yyyy-MM-dd HH:mm:ss";
                    }
                }
            }
            return str;
        }
        #endregion
    }

    /// <summary>
    /// 数值类型字段执行器
    /// </summary>
    class DecimalAnalyst : BaseAnalyst, IFieldAnalyst<DecimalField>
    {
        #region IFieldAnalyst 成员

        public object getFieldValue(DecimalField field)
        {
            //发布列表页时，需要注意数值为0时要配置成空，不然列表页会将0显示出来,数据库中查出来的结果就是0，需要特殊处理，传递到客户端的数据的是string.Empty
            if (DataValue.ToString() == "0")
            {
                if (!field.IsZeroShow())
                {
                    return string.Empty;
                }
                return DataValue;
            }

            BaseDataField baseDataField = field.ControlField as BaseDataField;
            //基础资料字段 小数位数根据基础资料小数位数显示
            if (baseDataField != null)
            {
                // When a base-data field controls this value, its controller formats the value
                // using the bill info, the model's data object and this row, and the result
                // replaces DataValue.
                FormatChildValueArgs args = new FormatChildValueArgs(View.BillBusinessInfo, View.Model.DataObject, field, DataValue);
                args.DataEntity = DataRow;
                baseDataField.Controller.FormatChildStoreValue(args);

                DataValue = args.Value;
            }
            else
            {
                // decimal.Round with no mode rounds halves to even, so with FieldScale 2, 2.345
                // becomes 2.34 and 2.355 becomes 2.36.
                int fieldScale = field.FieldScale;
                //最多支持位数
                DataValue = decimal.Round(Convert.ToDecimal(DataValue), fieldScale);
            }

            ////支持不隐藏小数位字段
            if (field.DisplayByReallyPrecision)
            {
                // DataValue on the analyst is overwritten at each step, so the returned value has
                // been through every step above; here the result becomes whatever
                // FieldFormatterUtil.GetNoZeroString returns for the text.
                DataValue = FieldFormatterUtil.GetNoZeroString(DataValue.ToString());
            }

            return DataValue;
        }

        #endregion
    }
    /// <summary>
    /// 明细图片处理器
    /// </summary>
    public class EntryEntityPicFieldAnalysis : BaseAnalyst, IFieldAnalyst<PictureField>
    {
        public object getFieldValue(PictureField field)
        {
            // A null or blank file id gives null, not the empty string the other analysts return.
            if (DataValue == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(DataValue))
            {
                return null;
            }
            else
            {
                // Any exception from the file service is swallowed and gives null, so a file that
                // cannot be read shows no picture instead of failing the whole call.
                try
                {
                    return new Kingdee.BOS.FileServer.ProxyService.UpDownloadService().GetFileData(
                        new FileServer.Core.Object.TFileInfo() { FileId = DataValue.ToString(), CTX = View.Context });
                }
                catch
                {
                    return null;
                }
            }
        }
    }
    /// <summary>
    /// 多选基础资料功能点
    /// </summary>
    public class MulBsDtFieldAnalysis : BaseAnalyst, IFieldAnalyst<MulBaseDataField>
    {
        public object getFieldValue(MulBaseDataField field)
        {
            //1.获取处理器的数值   2.根据数值处理 获取并返回实际需要的值
            if (DataValue == null) { return string.Empty; }
            // The display property name is worked out once and used for every selected item.
            string strName = field.GetRefPropertyNameByKey(field.SrcDisplayFieldName);

            DynamicObjectCollection baseDataList = DataValue as DynamicObjectCollection;
            // Anything that is not a non-empty DynamicObjectCollection gives an empty string.
            if (baseDataList == null || baseDataList.Count == 0) { return string.Empty; }

            System.Text.StringBuilder sbMulBaseData = new System.Text.StringBuilder();

            foreach (DynamicObject baseData in baseDataList)
            {
                // Each collection row links to one referenced object, stored under the field's
                // Key; rows whose object is null or lacks the display property are skipped.
                DynamicObject dataValue = baseData[field.Key] as DynamicObject;
                if (dataValue != null && dataValue.DynamicObjectType.Properties.Contains(strName))
                {
                    // Every item ends with ';', so names "A" and "B" give "A;B;", and a null name
                    // adds an empty slot: "A;;".
                    sbMulBaseData.AppendFormat("{0};", dataValue[strName] ?? string.Empty);
                }
            }
            return sbMulBaseData.ToString();
        }
    }
    /// <summary>
    /// 关联辅助资料数据执行器
    /// </summary>
    class RelatedFlexAnalyst : BaseAnalyst, IFieldAnalyst<RelatedFlexGroupField>
    {
        #region IFieldAnalyst 成员
        /// <summary>
        /// The flex item's property name, taken from the text after '#' in the column name; it is
        /// only used in CODE_WITH_NAME mode.
        /// </summary>
        public string FlexName
        {
            get;
            set;
        }
        public object getFieldValue(RelatedFlexGroupField field)
        {
            if (DataValue != null)
            {
                //将字段计算值独立存储为辅助资料单据体，字段值存储格式： 辅助资料项编码,分录全局GUID
                if (field.FlexDisplayFormat == FlexType.Format.CODE_WITH_NAME)
                {
                    // The flex item is found by case-insensitive PropertyName in the related flex
                    // business info; when nothing matches, the result is empty.
                    var propertyField = field.RelateFlexBusinessInfo.GetFieldList().FirstOrDefault(p => StringUtils.EqualsIgnoreCase(p.PropertyName, this.FlexName));
                    if (propertyField == null)
                    {
                        return string.Empty;
                    }
                    // The item keyed "FOpCode" always gives an empty string.
                    if (StringUtils.EqualsIgnoreCase(propertyField.Key, "FOpCode"))
                    {
                        return string.Empty;
                    }
                    // A base-data item shows its referenced object's name property; any other item
                    // returns its stored property value unchanged.
                    var baseDataField = propertyField as BaseDataField;
                    if (baseDataField != null)
                    {
                        var propertyValue1 = baseDataField.DynamicProperty.GetValue(DataValue as DynamicObject);
                        var propertyValue2 = propertyValue1 as DynamicObject;
                        if (propertyValue2 == null)
                        {
                            return string.Empty;
                        }
                        if (baseDataField.NameProperty != null)
                        {
                            return propertyValue2[baseDataField.NameProperty.PropertyName];
                        }
                        return string.Empty;
                    }
                    else
                    {
                        return propertyField.DynamicProperty.GetValue(DataValue as DynamicObject);
                    }
                }
                ///显示成：[“SH-FHD”][“金螺丝2.5CM”][“1200”][“1级”][“急件”][“2022-02-23”]
                else
                {
                    // Looks up the base-data field named by RelatedBaseDataFlexGroupField in the
                    // bill, reads its value from the row, and lets the field compose the display
                    // name using its layout appearance.
                    BaseDataField baseDataField = this.View.BillBusinessInfo.GetField(field.RelatedBaseDataFlexGroupField) as BaseDataField;
                    DynamicObject baseDataValue = this.DataRow[baseDataField.PropertyName] as DynamicObject;
                    return field.GetDisplayName(this.View, DataValue as DynamicObject, baseDataField, baseDataValue, FlexType.EnumDisplayNameSpecies.FlexDisplayName, this.View.LayoutInfo.GetAppearance(field.Key) as RelatedFlexGroupFieldAppearance);

                }
            }
            // A null stored value gives an empty string in both display formats.
            return string.Empty;
        }

        #endregion
    }
}
