/*
 * Builds the client editor, filter editor, bind state and displayed values for a field that shows
 * one property of a base data record referenced by another field on the form. Most methods branch
 * on the type of the displayed property's own field (SourceField), and some also read that field's
 * appearance (SourceFieldAppearance), to choose control type, format and value conversion. At run
 * time the referenced record comes from the controlling base data field (ControlField):
 * GetBindValue reads it from the row, and the list methods read it through a property named after
 * the control field's key plus "_Ref". Decimal list values are rounded to a scale taken from the
 * source field, or, for quantity, price and amount fields, from a record that the source field's
 * control key points to.
 */
using System;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.DynamicForm;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.Util;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Resource;
using System.Data;
using System.Drawing;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Cvp.Mk;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Core.WNReport;



namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    [System.Serializable]
    public class BasePropertyFieldAppearance : TextFieldAppearance
    {
        /// <summary>
        /// 默认构造函数
        /// </summary>
        public BasePropertyFieldAppearance()
            : this("")
        {

        }

        /// <summary>
        /// 传入Key的构造函数
        /// </summary>
        /// <param name="key"></param>
        public BasePropertyFieldAppearance(string key)
            : base(key)
        {
            // Both constructors pass through here, so every instance starts locked (-1) with
            // element type 14, which matches the DefaultValue on ElementType below.
            this.Locked = -1;
            this.ElementType = 14;
        }

        #region 通用属性

        /// <summary>
        /// Overridden only to attach DefaultValue(14) and SimpleProperty; getting and setting go
        /// straight to the base value.
        /// </summary>
        [DefaultValue(14)]
        [SimpleProperty]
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

        #endregion


        /// <summary>
        /// Chooses the client editor type from the source field's type, testing in a fixed order so
        /// the first match wins; for example, a text area appearance beats the large text check.
        /// Anything unmatched falls back to the text editor type of the base class.
        /// </summary>
        public override string GetEditorXType()
        {
            if (Field.SourceField != null && Field.SourceField is DecimalField)
            {
                return "numberfield";
            }

            // A DateField marked IsConvertDate gets the date-time editor and an unmarked one the
            // date editor, while the DateTimeField branch below maps the flag the other way round.
            if (Field.SourceField is DateField)
            {
                if (((DateField)Field.SourceField).IsConvertDate)
                {
                    return "datetimefield";
                }
                else
                {
                    return "datefield";
                }
            }

            if (Field.SourceField is DateTimeField)
            {
                if (((DateTimeField)Field.SourceField).IsConvertDate)
                {
                    return "datefield";
                }
                else
                {
                    return "datetimefield";
                }
            }

            // File server images use a URL picture editor inside entry rows (EntryEntity) and a
            // different picture editor on the header.
            if (Field.SourceField is ImageFileServerField)
            {
                if (Field.Entity is EntryEntity)
                {
                    return "kdurlpicfield";
                }
                else
                {
                    return "kdpic2field";
                }
            }

            if (Field.SourceField is ImageField)
            {
                return "kdpicfield";
            }
            // This branch tests the source appearance rather than the source field, so it is
            // checked before the large text field test.
            if (SourceFieldAppearance is TextAreaFieldAppearance)
            {
                return "kdtextarea";
            }
            if (Field.SourceField is LargeTextField)
            {
                return "kdlargetexttips";
            }

            return base.GetEditorXType();
        }

        /// <summary>
        /// <para>当前外观元素绑定控件</para>
        /// </summary>
        /// <returns>
        /// <para>JSONObject</para>
        /// </returns>
        public override JSONObject CreateEditorControl()
        {
            // Starts from the base control and then changes keys for only the first matching
            // branch of the else-if chain; a source field that matches none of them, such as a
            // plain text field, keeps the base control unchanged.
            JSONObject ctlRet = base.CreateEditorControl();

            // Image, picture and attachment controls are all sent with downloading turned off; a
            // DefaultSizeGetType of 1 also turns off automatic height for the two image kinds.
            if (Field.SourceField is ImageFileServerField)
            {
                if (Field.Entity is EntryEntity)
                {
                    ctlRet.Put("xtype", "kdurlpicfield");
                }
                else
                {
                    ctlRet.Put("xtype", "kdpic2field");
                }
                ctlRet.Put("isfileserver", true);
                ctlRet.Put("iscandownland", false);
                if (Field.DefaultSizeGetType == 1)
                { ctlRet.Put("autoheight", false); }
            }
            else if (Field.SourceField is ImageField)
            {
                ctlRet.Put("xtype", "kdpicfield");
                ctlRet.Put("iscandownland", false);
                if (Field.DefaultSizeGetType == 1)
                { ctlRet.Put("autoheight", false); }
            }
            else if (Field.SourceField is PictureField)
            {
                ctlRet.Put("iscandownland", false);
            }
            else if (Field.SourceField is AttachmentsField)
            {
                ctlRet.Put("xtype", "attachmentfield");
                ctlRet.Put("iscandownland", false);
                ctlRet.Put("iscanonlineview", false);
            }
            else if (SourceFieldAppearance is TextAreaFieldAppearance)
            {
                // maxDisplayRow is sent only when positive, so a value of 0 leaves the row limit
                // to the client's default.
                TextAreaFieldAppearance textAreaApperance = SourceFieldAppearance as TextAreaFieldAppearance;
                ctlRet.Put("xtype", "kdtextarea");
                if (textAreaApperance.MaxDisplayRow > 0)
                {
                    ctlRet.Put("maxDisplayRow", textAreaApperance.MaxDisplayRow);
                }
                ctlRet.Put("autoheight", false);
            }
            else if (Field.SourceField is LargeTextField)
            {
                ctlRet.Put("xtype", "kdlargetexttips");
                ctlRet.Put("showEditButton", true);
                ctlRet.Put("autoheight", false);
            }
            else if (Field.SourceField is DecimalField)
            {
                DecimalField fieldInfo = Field.SourceField as DecimalField;
                ctlRet.Put("xtype", "numberfield");
                // decimalScale carries FieldPrecision (total digits) and FS_PRECISION carries
                // FieldScale (digits after the point); with precision 23 and scale 10,
                // decimalIntLength is 23 - 10 = 13 integer digits.
                ctlRet.Put("decimalScale", ((DecimalField)Field.SourceField).FieldPrecision);
                ctlRet.Put(FS_PRECISION, ((DecimalField)Field.SourceField).FieldScale);
                ctlRet.Put("decimalIntLength", ((DecimalField)Field.SourceField).FieldPrecision - ((DecimalField)Field.SourceField).FieldScale);
                ctlRet.Put("isZeroShow", fieldInfo.IsZeroShow());

                if (fieldInfo.DisplayByReallyPrecision)
                {
                    ctlRet.Put("dsplayByReallyPrecision", fieldInfo.DisplayByReallyPrecision);
                }

                if (fieldInfo.ReallyPrecisionTakeFormat)
                {
                    ctlRet.Put("reallyPrecisionTakeFormat", fieldInfo.ReallyPrecisionTakeFormat);
                }
                // Display format and mask are copied only when the source appearance really is a
                // decimal appearance; otherwise the base control's values stay.
                if (SourceFieldAppearance is DecimalFieldAppearance)
                {
                    DecimalFieldAppearance decimalAppearance = SourceFieldAppearance as DecimalFieldAppearance;
                    ctlRet.Put("displayFormatString", decimalAppearance.DisplayFormatString);
                    ctlRet.Put("mask", (decimalAppearance).Mask);
                }

                // Region use is written on every decimal control, true or false, whereas the
                // date-time branch below only ever writes false.
                ctlRet["isuseregion"] = fieldInfo.IsUseRegion;
            }
            else if (Field.SourceField is DateTimeField)
            {
                // The editor type comes from the source appearance, so a date-time source keeps
                // whatever date or date-time editor its own appearance picks.
                DateTimeField dateField = (DateTimeField)Field.SourceField;
                ctlRet.Put("xtype", this.SourceFieldAppearance.GetEditorXType());
                // An empty or blank display format falls back to GetDefaultFormatPattern, for
                // example "yyyy-MM-dd" when the field is IsConvertDate; the same string is sent as
                // both format and displayFormatString.
                string formatStr = string.IsNullOrWhiteSpace(this.SourceFieldAppearance.DisplayFormatString) ? this.GetDefaultFormatPattern(dateField) : this.SourceFieldAppearance.DisplayFormatString;
                ctlRet.Put("format", formatStr);
                ctlRet.Put("displayFormatString", formatStr);
                ctlRet.Put("mask", this.Mask);
                if (!dateField.IsUseRegion)
                {
                    ctlRet["isuseregion"] = false;
                }
            }

            else if (Field.SourceField is MultiLangTextField && ((MultiLangTextField)Field.SourceField).IsMultiInput)
            {
                // Only multi-language fields with IsMultiInput get a text area; other
                // multi-language fields keep the base control.
                ctlRet.Put("xtype", "kdtextarea");
            }

            return ctlRet;
        }
        /// <summary>
        /// 获取默认格式的时间格式模式字符串
        /// </summary>
        /// <param name="field"></param>
        private string GetDefaultFormatPattern(Field field)
        {
            // GetIsConvertDate returns false for anything that is not a DateTimeField, so such
            // fields get the full date and time pattern.
            if (!this.GetIsConvertDate(field))
            {
                return "yyyy-MM-dd HH:mm:ss";
            }
            return "yyyy-MM-dd";
        }
        private bool GetIsConvertDate(Field field)
        {
            DateTimeField dateTimeField = field as DateTimeField;
            return dateTimeField != null && dateTimeField.IsConvertDate;
        }
        /// <summary>
        /// 获取外观元素的绑定值
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public override JSONObject GetBindStateCore(IDynamicFormView view)
        {
            // Adds run-time settings on top of the base bind state; unlike CreateEditorControl
            // these depend on the view's context, such as the user's region.
            JSONObject ctlRet = base.GetBindStateCore(view);

            if (Field.SourceField is DateField)
            {
                // With a region present, a DateField's mask becomes the region's short date
                // pattern; without one the mask from the base state stays.
                if (view.Context.Region != null)
                {
                    ctlRet["mask"] = view.Context.Region.DateTimeFormat.ShortDatePattern;
                }
                if (!string.IsNullOrEmpty(SourceFieldAppearance.DisplayFormatString))
                {
                    // A non-empty display format on the source appearance replaces both format
                    // keys, so it takes priority over the region mask for what is shown.
                    ctlRet["format"] = SourceFieldAppearance.DisplayFormatString;
                    ctlRet["displayFormatString"] = SourceFieldAppearance.DisplayFormatString;
                }
            }
            else if (Field.SourceField is DateTimeField)
            {
                if (view.Context.Region != null)
                {
                    // Date-time fields take the region's full date-time pattern as mask, and their
                    // format keys are left as the base set them.
                    ctlRet["mask"] = view.Context.Region.DateTimeFormat.FullDateTimePattern;
                }
            }
            else if (Field.SourceField is ImageFileServerField)
            {
                // File server images also need the external download URL at bind time.
                ctlRet.Put("exdownloadurl", (Field.SourceField as ImageFileServerField).ExDownLoadUrl);
            }

            return ctlRet;
        }

        /// <summary>
        /// 获取字段绑定值，交换数据给客户端
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            // Gets the value through a chain: control field key, then base data control field,
            // then the referenced record in the row, then the display property. A missing link at
            // any of the first three steps ends with an empty string as value.
            JSONObject ctlRet = base.GetBindValue(arg);

            if (string.IsNullOrEmpty(Field.ControlFieldKey))
            {
                ctlRet[FS_VALUE] = "";
                return ctlRet;
            }

            BaseDataField basedataField = Field.ControlField as BaseDataField;
            if (basedataField == null)
            {
                ctlRet[FS_VALUE] = "";
                return ctlRet;
            }

            DynamicObject basedataDataEntity = basedataField.GetFieldValue(arg.RowData) as DynamicObject;
            if (basedataDataEntity == null)
            {
                ctlRet[FS_VALUE] = "";
                return ctlRet;
            }

            object basedataObject = null;
            // With no SrcDisplayFieldName, basedataObject stays null and the value normally ends
            // as an empty string. Multi-assistant sources use GetRefPropertyValue2, which gives
            // the raw entry collection the branch below needs, while other sources pass this field
            // to GetRefPropertyValue.
            if (Field.SrcDisplayFieldName != null)
            {
                if (this.Field.SourceField is MulAssistantField)
                {
                    basedataObject = basedataField.GetRefPropertyValue2(basedataDataEntity, this.Field.SrcDisplayFieldName);
                }
                else {
                    basedataObject = basedataField.GetRefPropertyValue(basedataDataEntity, this.Field.SrcDisplayFieldName, this.Field);
                }
            }
            // A decimal source is parsed from the value's text into a decimal; decimal.Parse
            // throws FormatException when that text is not a number, and this branch skips the
            // masking checks below.
            if (basedataObject != null && this.Field != null && this.Field.SourceField != null && this.Field.SourceField is DecimalField)
            {
                ctlRet[FS_VALUE] = decimal.Parse(basedataObject.ToString());
            }
            else
            {
                // Date-time sources skip the type-specific conversions here and go straight to
                // masking with the raw value.
                if (!(this.Field.SourceField is DateTimeField))
                {
                    // Combined fields replace the value with the one GetCombinedFieldValue picks,
                    // so SrcDisplayFieldName must hold the key of a field inside the combined
                    // definition.
                    if (this.Field.SourceField is CombinedField)
                    {
                        basedataObject = GetCombinedFieldValue(basedataField, basedataDataEntity);
                    }
                    else if (this.Field.SourceField is MulAssistantField)//处理分录关联辅助资料字段的情况
                    {
                        MulAssistantField masData = this.Field.SourceField as MulAssistantField;
                        if (basedataObject is DynamicObjectCollection)
                        {
                            DynamicObjectCollection dyAssistanDatas = (DynamicObjectCollection)basedataObject;
                            string propertyName = masData.PropertyName;
                            string displayStr = string.Empty;
                            // Each assistant entry whose referenced record has a Name property
                            // adds that name plus ";", so entries named "A" and "B" give "A;B;";
                            // an empty collection gives an empty string.
                            if (dyAssistanDatas != null && dyAssistanDatas.Count > 0)
                            {
                                foreach (DynamicObject assData in dyAssistanDatas)
                                {
                                    DynamicObject dyAssistan = assData[propertyName] as DynamicObject;
                                    if (dyAssistan.DynamicObjectType.Properties.ContainsKey("Name"))
                                    {
                                        displayStr += Convert.ToString(dyAssistan["Name"]) + ";";
                                    }
                                }
                            }
                            ctlRet[FS_VALUE] = displayStr;
                            return ctlRet;
                        }
                    }
                    else if (this.Field.SourceField is MulBaseDataField)
                    {
                        // Multi-select base data values return their joined names at once and are
                        // never masked.
                        ctlRet[FS_VALUE] = GetMulBaseDataFieldDisplayString(basedataObject);
                        return ctlRet;
                    }
                    else if (this.Field.SourceField is ComboField)
                    {
                        ComboField field = (ComboField)Field.SourceField;
                        // An editable combo with an empty value takes the raw property value
                        // through GetRefPropertyValue2, so text typed outside the option list can
                        // still be shown.
                        if (field.IsCanEdit && ObjectUtils.IsNullOrEmptyOrWhiteSpace(basedataObject) && Field.SrcDisplayFieldName != null)
                        {
                            basedataObject = basedataField.GetRefPropertyValue2(basedataDataEntity, Field.SrcDisplayFieldName);
                        }
                    }
                }

                // Masking applies only to text, date-time and decimal sources; all other types
                // send the value or an empty string as it is.
                if (this.Field.SourceField is TextField || this.Field.SourceField is DateTimeField || this.Field.SourceField is DecimalField)//文本、整数、日期
                {
                    // When the caller has not asked for unmasked data and the value needs masking,
                    // the real value is withheld: the flag is set, the masked text goes into
                    // FS_MKVAL and FS_VALUE is empty.
                    if (!arg.ShowMskData && GetIsNeedMk(basedataObject))
                    {
                        dynamic mk = arg.View.GetMkValue(basedataObject, Field.Key, CvpMkShowType.IsMkForm);
                        ctlRet[FS_ISMK] = true;
                        CvpMkSchemeMeta scheme = this.Field.CvpMkScheme;
                        // Mask model is 2 only when the field has a mask scheme whose MkForm is
                        // "1", and 0 in every other case, including no scheme at all.
                        ctlRet[FS_MKMODEL] = scheme != null && scheme.MkForm == "1" ? 2 : 0;
                        ctlRet[FS_MKVAL] = mk;
                        ctlRet[FS_VALUE] = "";
                    }
                    else
                    {
                        ctlRet[FS_VALUE] = basedataObject ?? "";
                    }
                }
                else
                {
                    ctlRet[FS_VALUE] = basedataObject ?? "";
                }
            }

            return ctlRet;
        }

        /// <summary>
        /// 获取基础资料多选字段的显示结果
        /// </summary>
        /// <param name="basedataObject"></param>
        /// <returns></returns>
        private string GetMulBaseDataFieldDisplayString(object basedataObject)
        {
            // Joins the names of the base data records in a multi-select collection with ";" and
            // gives an empty string for null, empty or non-collection input.
            DynamicObjectCollection drObjects = basedataObject as DynamicObjectCollection;
            if (drObjects == null || drObjects.Count == 0)
            {
                return string.Empty;
            }
            MulBaseDataField mulBdField = (MulBaseDataField)this.Field.SourceField;
            StringBuilder displayValueStr = new StringBuilder();//多选分录显示值
            DynamicProperty nameProperty = null;
            foreach (DynamicObject dr in drObjects)
            {
                if (dr != null)
                {
                    DynamicObject basedataItemData = dr[mulBdField.PropertyName] as DynamicObject;
                    if (basedataItemData != null)
                    {
                        // The separator is added before every item after the first non-empty text,
                        // even if this item's name turns out blank, so names "A", "", "B" give
                        // "A;;B".
                        if (!string.IsNullOrEmpty(displayValueStr.ToString()))
                        {
                            displayValueStr.Append(";");
                        }
                        // The name property is found from the first record that is not null and
                        // then reused for the others; if none can be found the whole result is an
                        // empty string, even when names were already added.
                        if (nameProperty == null)
                        {
                            nameProperty = LocaleHelper.GetNameProperty(basedataItemData.DynamicObjectType);
                        }
                        if (nameProperty == null)
                        {
                            return string.Empty;
                        }
                        // Multi-language names are turned into their text form before the blank
                        // check.
                        object objValue = nameProperty.GetValue(basedataItemData);
                        if (objValue is LocaleValue)
                        {
                            objValue = objValue.ToString();
                        }
                        string nameValue = string.Empty;
                        if (objValue != null)
                        {
                            nameValue = objValue.ToString();
                        }
                        if (!string.IsNullOrWhiteSpace(nameValue))
                        {
                            displayValueStr.Append(nameValue);
                        }
                    }
                }
            }
            return displayValueStr.ToString();
        }

        private object GetCombinedFieldValue(BaseDataField basedataField, DynamicObject baseFieldData)
        {
            // The property at SrcDisplayFieldName holds a key naming which field of the combined
            // definition supplies the value; that key looks up both the field and its appearance.
            string propertyName = basedataField.GetRefPropertyValue(baseFieldData, Field.SrcDisplayFieldName) as string;
            CombinedField combinedField = this.Field.SourceField as CombinedField;
            Field rightField = combinedField.CombinedInfo.GetField(propertyName);
            if (rightField is BaseDataField)
            {
                FieldAppearance appearance = combinedField.CombinedInfo.GetAppearance(propertyName) as FieldAppearance;
                BaseDataFieldAppearance basedataAppearance = appearance as BaseDataFieldAppearance;
                DynamicObject dataObj = baseFieldData[rightField.PropertyName] as DynamicObject;
                object displayStr = "";
                // For a base data sub-field, the name or the number of the referenced record is
                // shown, depending on which property key that appearance's SrcDisplayFieldName
                // matches, ignoring case; with no match the result is an empty string.
                if (basedataAppearance.Field.NameProperty != null && StringUtils.EqualsIgnoreCase(basedataAppearance.Field.SrcDisplayFieldName, basedataAppearance.Field.NameProperty.Key))
                {
                    displayStr = GetDisplayString(dataObj, basedataAppearance.Field.NameProperty.PropertyName);
                }
                else if (basedataAppearance.Field.NumberProperty != null && StringUtils.EqualsIgnoreCase(basedataAppearance.Field.SrcDisplayFieldName, basedataAppearance.Field.NumberProperty.Key))
                {
                    displayStr = GetDisplayString(dataObj, basedataAppearance.Field.NumberProperty.PropertyName);
                }
                // GetDisplayString can return a non-string value, which the "as string" cast turns
                // into null.
                return displayStr as string;
            }
            else
            {
                // Non-base-data sub-fields return the stored value as it is, without formatting.
                return baseFieldData[rightField.PropertyName];
            }
        }

        /// <summary>
        /// Reads one property of a record and gives null when the input is not a DynamicObject;
        /// multi-language values come back as their text form.
        /// </summary>
        private object GetDisplayString(object basedataObject, string propertyName)
        {
            DynamicObject displayBasedata = basedataObject as DynamicObject;
            if (displayBasedata == null)
            {
                return null;
            }
            object displayobj = displayBasedata[propertyName];
            if (displayobj is LocaleValue)
            {
                displayobj = displayobj.ToString();
            }
            return displayobj;
        }

        /// <summary>
        /// 锁定属性不能修改
        /// </summary>
        [SimpleProperty]
        public override int Locked
        {
            // The getter always reports -1 whatever was set, so this appearance always reads as
            // locked; the setter still stores the value in the base.
            get
            {
                return -1;
            }
            set
            {
                base.Locked = value;
            }
        }

        #region 显示属性
        /// <summary>
        /// Hides the base Field property with a typed view; reading it casts, so a base field of
        /// another type raises InvalidCastException.
        /// </summary>
        public new BasePropertyField Field
        {
            get
            {
                return (BasePropertyField)base.Field;
            }
            set
            {
                base.Field = value;
            }
        }
        #endregion

        /// <summary>
        /// The appearance of the field whose property is shown here; the editor, bind and list
        /// formatting methods read it to copy its format, editor type and cell formatting.
        /// </summary>
        public FieldAppearance SourceFieldAppearance { get; set; }
        /// <summary>
        /// 格式化列表显示值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public override string FormatListCellValue(object value, IDynamicFormView view, IDataRow dr)
        {
            // In list, WN report, simulation and system report views, cell text is formatted by
            // the source appearance when one is set; every other case uses the base formatter.
            if (view is IListView || view is IWNReportView || view is SimulationView || view is Kingdee.BOS.Core.Report.ISysReportView)
            {
                if (this.SourceFieldAppearance != null)
                {
                    return this.SourceFieldAppearance.FormatListCellValue(value, view, dr);
                }
            }
            return base.FormatListCellValue(value, view, dr);
        }

        public override Func<IDataRow, object, string> GetFormatListCellValueHandle(ListHeader lh, ListRow listRow, IDynamicFormView view)
        {
            // Only list views get the source appearance's per-cell handle; other views, or a null
            // source appearance, use the base handle.
            if (view is IListView && this.SourceFieldAppearance != null)
            {
                return this.SourceFieldAppearance.GetFormatListCellValueHandle(lh, listRow, view);
            }
            return base.GetFormatListCellValueHandle(lh, listRow, view);
        }

        /// <summary>
        /// 构建过滤器用的控件
        /// </summary>
        /// <returns></returns>
        public override JSONObject CreateFilterEditorControl()
        {
            // A filter editor built here needs a base data control field; without one the base
            // filter editor is used unchanged.
            BaseDataField basedataField = Field.ControlField as BaseDataField;
            if (basedataField == null)
            {
                return base.CreateFilterEditorControl();
            }

            //基础资料属性
            if (this.Field.SourceField is BaseDataField)
            {
                // Base data sources get a lookup (F7) editor built from the plain base editor
                // control, so none of the source-specific settings from CreateEditorControl apply.
                JSONObject ctlRet = base.CreateEditorControl();
                ctlRet.Put("xtype", "bosf7field");

                ctlRet.Put("IsLableHyperlink", LableHyperlink); //使F7支持超链接

                ctlRet.Put("istext", true);//控制定位F7需要变文本框分支加上过滤条件
                ctlRet.Put("AllowAutoList", true);//控制支持多选时的自动模糊查询
                // Missing metadata falls back to defaults: an empty form id, "Name" as display
                // property and "Number"/"Name" as number and name properties.
                ctlRet.Put("LookUpObjectFormID", (this.Field.SourceField as BaseDataField).LookUpObject == null ? "" : (this.Field.SourceField as BaseDataField).LookUpObject.FormId);// 弹框显示的业务对象字段
                ctlRet.Put("SrcDisplayFieldName", (this.Field.SourceField as BaseDataField).SrcDisplayFieldName == null ? "Name" : (this.Field.SourceField as BaseDataField).GetRefPropertyNameByKey((this.Field.SourceField as BaseDataField).SrcDisplayFieldName));// 数据显示字段
                ctlRet.Put("NumberPropertyName", (this.Field.SourceField as BaseDataField).NumberProperty == null ? "Number" : (this.Field.SourceField as BaseDataField).NumberProperty.PropertyName);//编码显示字段
                ctlRet.Put("NamePropertyName", (this.Field.SourceField as BaseDataField).NameProperty == null ? "Name" : (this.Field.SourceField as BaseDataField).NameProperty.PropertyName);//名称显示字段

                this.BuildLookupConfig(ctlRet);
                return ctlRet;
            }
            else if (this.Field.SourceField is CheckBoxField)//复选框
            {
                // Check boxes, dates, integers and decimals each get their own filter editor
                // before the property-type checks below are reached.
                JSONObject ctlRet = base.CreateEditorControl();
                ctlRet.Put("xtype", "kdcheckbox");

                return ctlRet;
            }
            else if (this.Field.SourceField is DateTimeField)//日期型
            {
                return GetDateFieldEditor();
            }
            else if (this.Field.SourceField is IntegerField)//整数
            {
                // Integer filters use a number editor with zero decimal places.
                JSONObject ctlRet = base.CreateEditorControl();
                ctlRet.Put("xtype", "numberfield");
                ctlRet.Put(FS_PRECISION, 0);
                return ctlRet;
            }
            else if (this.Field.SourceField is DecimalField)//小数
            {
                // Decimal filters carry the same precision, scale and integer length values as the
                // form editor, without the display format, mask or region settings.
                JSONObject ctlRet = base.CreateEditorControl();
                ctlRet.Put("xtype", "numberfield");
                ctlRet.Put("decimalScale", ((DecimalField)this.Field.SourceField).FieldPrecision);
                ctlRet.Put(FS_PRECISION, ((DecimalField)this.Field.SourceField).FieldScale);
                ctlRet.Put("decimalIntLength", ((DecimalField)this.Field.SourceField).FieldPrecision - ((DecimalField)this.Field.SourceField).FieldScale);

                return ctlRet;
            }

            //FEntryID,FEntity,非基础资料字段
            DynamicProperty prop = basedataField.GetRefPropertyType(this.Field.SrcDisplayFieldName);
            // When the display property cannot be resolved on the base data type, the base filter
            // editor is used.
            if (prop == null)
            {
                return base.CreateFilterEditorControl();
            }

            // Multi-language text properties are not turned into filter editors and fall back to
            // the base one.
            if (prop.PropertyType == typeof(LocaleValue))//暂时不支持多语言文本作为过滤器
            {
                return base.CreateFilterEditorControl();
            }

            //处理枚举
            ValueMapAttribute valueMap = LocaleHelper.GetValueMapAttribute(prop);
            // A property with a value map is treated as an enum and gets a read-only combo whose
            // options come from the map.
            if (valueMap != null)
            {
                JSONObject ctlRet = base.CreateEditorControl();

                ctlRet.Put("lazyRender", true);
                ctlRet.Put("triggerAction", "all");
                ctlRet.Put("typeAhead", true);
                ctlRet.Put("xtype", "kdcombo");
                // editable is overwritten when the base control already has it and added
                // otherwise, so the combo always ends read-only.
                if (ctlRet.ContainsKey("editable"))
                {
                    ctlRet["editable"] = false;
                }
                else
                {
                    ctlRet.Put("editable", false);
                }

                ctlRet.Put("store", valueMap.GetStores());

                return ctlRet;
            }

            return base.CreateFilterEditorControl();
        }

        private void BuildLookupConfig(JSONObject ctlRet)
        {
            // The lookup popup is 400 by 500 and shows two read-only columns, number (FNumber, 150
            // wide) first and name (FName, 200 wide) second, with localized headers.
            JSONObject lookupConfig = new JSONObject();
            ctlRet.Put("lookup", lookupConfig);
            lookupConfig.Put("editable", false);

            JSONArray columns = new JSONArray();
            lookupConfig.Put("columns", columns);
            lookupConfig.Put("width", 400);
            lookupConfig.Put("height", 500);

            JSONObject col = new JSONObject();
            col.Put("dataIndex", "FNumber");
            col.Put("header", ResCacheManager.CODE);
            col.Put("colIndex", 0);
            col.Put("width", 150);
            columns.Add(col);

            col = new JSONObject();
            col.Put("dataIndex", "FName");
            col.Put("colIndex", 1);
            col.Put("header", ResCacheManager.NAME);
            col.Put("width", 200);
            columns.Add(col);
        }

        private JSONObject GetDateFieldEditor()
        {
            // Builds the date filter editor from this appearance's own DisplayFormatString rather
            // than the source's, with defaults chosen by field type.
            JSONObject ctlRet = base.CreateEditorControl();
            ctlRet.Put("xtype", "datefield");
            ctlRet.Put("showEditButton", true);

            // A blank format defaults to full date and time, narrowed to "yyyy-MM-dd" for
            // DateField and "HH:mm:ss" for TimeField.
            string fmt = string.IsNullOrWhiteSpace(this.DisplayFormatString) ? "yyyy-MM-dd HH:mm:ss" : this.DisplayFormatString;
            if (this.Field.SourceField is DateField)
            {
                fmt = string.IsNullOrWhiteSpace(this.DisplayFormatString) ? "yyyy-MM-dd" : this.DisplayFormatString;
            }
            else if (this.Field.SourceField is TimeField)
            {
                fmt = string.IsNullOrWhiteSpace(this.DisplayFormatString) ? "HH:mm:ss" : this.DisplayFormatString;
            }
            ctlRet.Put("format", fmt);

            return ctlRet;
        }

        /// <summary>
        /// Gives the number of decimal places for list values and returns false when no scale
        /// applies, in which case callers show the value unformatted. Only decimal source fields
        /// can give a scale.
        /// </summary>
        private bool GetScale(BaseDataField bdField, DynamicObject bdDataEntity, ref int scale)
        {
            if (bdField == null || bdDataEntity == null)
            {
                return false;
            }

            Field field = this.Field.SourceField;
            string scalePropertyName = string.Empty;

            if (field == null)
            {
                return false;
            }

            if (!(field is DecimalField))
            {
                return false;
            }

            //数量型、单价型、金额型特殊处理
            if (this.IsQtyEtcField(field, ref scalePropertyName))
            {
                // Quantity, price and amount fields read their scale from the record the source
                // field's control key refers to, so a missing key, record or scale property means
                // no scale.
                if (string.IsNullOrWhiteSpace(field.ControlFieldKey))
                {
                    return false;
                }

                DynamicObject qtyDependDef = bdField.GetRefPropertyValue2(bdDataEntity, field.ControlFieldKey) as DynamicObject;
                if (qtyDependDef == null)
                {
                    return false;
                }
                else
                {
                    if (qtyDependDef.DynamicObjectType.Properties.ContainsKey(scalePropertyName))
                    {
                        // For example a quantity field whose referenced record has Precision 2
                        // gets scale 2.
                        scale = Convert.ToInt16(qtyDependDef[scalePropertyName]);
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else
            {
                // Other decimal fields use their own FieldScale.
                scale = (field as DecimalField).FieldScale;
                return true;
            }
        }

        /// <summary>
        /// Maps quantity, price and amount fields to the property that holds their decimal places
        /// on the referenced record; scalePropertyName is left unchanged when it returns false.
        /// </summary>
        private bool IsQtyEtcField(Field field, ref string scalePropertyName)
        {
            if (field is QtyField)
            {
                scalePropertyName = "Precision";
                return true;
            }
            else if (field is PriceField)
            {
                scalePropertyName = "PriceDigits";
                return true;
            }
            else if (field is AmountField)
            {
                scalePropertyName = "AmountDigits";
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads a list cell from the row's loaded reference record; a null control field or a row
        /// without the "_Ref" property gives null, while a missing display value gives an empty
        /// string.
        /// </summary>
        public override object GetListCellValue(DynamicObject dr, string key)
        {
            Field controlField = Field.ControlField;
            if (controlField == null)
            {
                return null;
            }

            //处理引用
            BaseDataField basedataField = controlField as BaseDataField;
            DynamicProperty prop = null;
            // The reference is found by the control field's key plus "_Ref", the name the
            // referenced record is loaded under in list rows.
            if (dr.DynamicObjectType.Properties.TryGetValue(basedataField.Key + "_Ref", out prop))//根据key重新获得新的基础资料对象
            {
                DynamicObject basedataRef = prop.GetValueFast(dr) as DynamicObject;//DynamicObject基础资料的值
                object strValue;
                // Base data sources read through GetRefPropertyValue and others through
                // GetRefPropertyValue2, in line with the choice made in GetListCellValueHandle.
                if (this.Field.SourceField is BaseDataField)
                {
                    strValue = basedataField.GetRefPropertyValue(basedataRef, Field.SrcDisplayFieldName);
                }
                else
                {
                    strValue = basedataField.GetRefPropertyValue2(basedataRef, Field.SrcDisplayFieldName);
                }
                int scale = 0;
                // With a scale, the value is reparsed and rounded to that many places, so 3.14159
                // with scale 2 shows "3.14"; text that fails to parse leaves 0 and shows "0.00".
                if (strValue != null && this.GetScale(basedataField, basedataRef, ref scale))
                {
                    decimal decimalValue = 0;
                    decimal.TryParse(strValue.ToString(), out decimalValue);
                    return string.Format("{0:F" + scale + "}", decimalValue);
                }
                else if (strValue != null)
                {
                    return strValue;
                }
                else
                {
                    return "";
                }
            }
            //没有加载控制字段，返回null
            return null;
        }

        /// <summary>
        /// Builds a reusable per-row reader for a list column: the reference property and value
        /// reader are looked up once on the row type, and the returned delegate applies them to
        /// each row.
        /// </summary>
        internal override Func<DynamicObject, object> GetListCellValueHandle(DynamicObjectType dt, string selectkey)
        {
            Field controlField = Field.ControlField;
            if (controlField == null)
            {
                // Without a control field every row gives null.
                return delegate(DynamicObject o)
                {
                    return null;
                };
            }
            BaseDataField basedataField = controlField as BaseDataField;
            DynamicProperty prop = null;

            if (dt.Properties.TryGetValue(basedataField.Key + "_Ref", out prop))
            {
                IComplexProperty cpro = (IComplexProperty)prop;
                Func<object, object> refValueHandle;
                // The value reader is built for the reference's complex type once, not per row,
                // using the same base data or raw property choice as GetListCellValue.
                if (this.Field.SourceField is BaseDataField)
                {
                    refValueHandle = basedataField.GetRefPropertyValueHandle(cpro.ComplexPropertyType, this.Field.SrcDisplayFieldName, this.Field);
                }
                else
                {
                    refValueHandle = basedataField.GetRefPropertyValue2Handle(cpro.ComplexPropertyType, this.Field.SrcDisplayFieldName);
                }

                return delegate(DynamicObject o)
                {
                    DynamicObject basedataRef = prop.GetValueFast(o) as DynamicObject;
                    // Rows whose reference is null give null here, whereas a found reference with
                    // no display value gives an empty string.
                    if (basedataRef == null)
                    {
                        return null;
                    }
                    int scale = 0;
                    object strValue = refValueHandle(basedataRef);
                    // Scale and rounding work as in GetListCellValue, with the scale looked up
                    // again for every row because it can depend on that row's referenced record.
                    if (strValue != null && this.GetScale(basedataField, basedataRef, ref scale))
                    {
                        decimal decimalValue = 0;
                        decimal.TryParse(strValue.ToString(), out decimalValue);
                        return string.Format("{0:F" + scale + "}", decimalValue);
                    }
                    else if (strValue != null)
                    {
                        return strValue;
                    }
                    else
                    {
                        return "";
                    }
                };
            }
            //没有加载控制字段，返回null
            return delegate(DynamicObject o)
            {
                // A row type without the "_Ref" property yields a delegate that gives null for
                // every row.
                return null;
            };
        }
    }
}
