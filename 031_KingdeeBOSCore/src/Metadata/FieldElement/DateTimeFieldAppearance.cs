/*
 * Renders a date or date-time field for the client: it picks the editor type, format pattern and
 * input mask, sends range limits, and turns stored values into bound or list text. The deciding
 * switch is whether the underlying DateTimeField is date-only (IsConvertDate). That switch chooses
 * between date and date-time patterns and editor types, and it decides whether time-zone
 * conversion runs. IsUseRegion decides whether the user's region patterns take precedence over the
 * configured Mask and DisplayFormatString. CreateEditorControl writes a default into Mask when it
 * is blank, so GetMask and GetBindStateCore called afterwards return that default instead of
 * falling back to the region pattern.
 */
using System;
using System.Web.UI;
using Newtonsoft.Json;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Cvp.Mk;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Bill;
using System.ComponentModel;


namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 时间字段外观
    /// </summary>
    [Serializable]
    public class DateTimeFieldAppearance : FieldAppearance, ISupportFormat<DateTime, FormatArgs>
    {

        #region Constuctors
        public DateTimeFieldAppearance()
            : this("")
        {
        }

        public DateTimeFieldAppearance(string key)
            : base(key)
        {
            // These are the same values declared as DefaultValue on the ElementType and
            // ShowEditButton overrides below, so a freshly built appearance matches its
            // serialization defaults.
            ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_DATETIMEFIELD;
            //跟随平台设置
            this.ShowEditButton = true;
        }
        #endregion

        #region Properties

        /// <summary>
        /// 日期字段单元类型，用于表单和列表，用来区分界面控件类型(kdtextbox、kddatetimefield、kddatefield、kddatetimeiterator、kddateiterator)
        /// </summary>
        [SimpleProperty]
        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_DATETIMEFIELD)]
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
        /// Placeholder text, sent to the client as the empty tip only when it is not null, empty or
        /// whitespace.
        /// </summary>
        [SimpleProperty]
        public LocaleValue EmptyText { get; set; }

        [SimpleProperty]
        [DefaultValue(true)]
        public override bool ShowEditButton { get; set; }  
        #endregion
        #region Provider

        /// <summary>
        /// True only when the bound field is a DateTimeField with IsConvertDate set; any other
        /// field type counts as a full date-time field.
        /// </summary>
        protected bool GetIsConvertDate()
        {
            DateTimeField field = this.Field as DateTimeField;
            return field != null && field.IsConvertDate;
        }
        /// <summary>
        /// Returns the region's full date-time pattern for date-time fields and its short date
        /// pattern for date-only fields; every caller in this class checks that the region is not
        /// null first.
        /// </summary>
        protected virtual string GetRegionFormatPattern(Context ctx)
        {
            if (!this.GetIsConvertDate())
            {
                return ctx.Region.DateTimeFormat.FullDateTimePattern;
            }
            return ctx.Region.DateTimeFormat.ShortDatePattern;
        }
        /// <summary>
        /// Precedence: a region-enabled field with a region gets the region pattern; otherwise a
        /// non-empty Mask; otherwise the region pattern if a region exists; otherwise Mask as it
        /// stands, which may be null or empty. Example: IsUseRegion false, Mask "yyyy/MM/dd" and a
        /// region set gives "yyyy/MM/dd".
        /// </summary>
        public virtual string GetMask(Context ctx)
        {
            DateTimeField f = this.Field as DateTimeField;
            if (ctx.Region != null && f != null && f.IsUseRegion)
            {
                return this.GetRegionFormatPattern(ctx);
            }
            else if (!string.IsNullOrEmpty(this.Mask))
            {
                return this.Mask;
            }
            else if (ctx.Region != null)
            {
                return this.GetRegionFormatPattern(ctx);
            }
            else
            {
                return this.Mask;
            }
        }
        /// <summary>
        /// Fallback patterns used when neither a mask nor a display format is configured; date-only
        /// fields drop the time part.
        /// </summary>
        protected virtual string GetDefaultFormatPattern()
        {
            if (!this.GetIsConvertDate())
            {
                return "yyyy-MM-dd HH:mm:ss";
            }
            return "yyyy-MM-dd";
        }
        /// <summary>
        /// Date-only fields get the date editor and all others the date-time editor, following the
        /// same switch as the patterns.
        /// </summary>
        public override string GetEditorXType()
        {
            if (!this.GetIsConvertDate())
            {
                return "datetimefield";
            }
            return "datefield";
        }
        public override string GetCompareType()
        {
            return "3";
        }

        #endregion
        #region Client

        ///<summary>
        ///创建编辑器
        /// </summary>
        public override JSONObject CreateEditorControl()
        {
            // Starts from the base editor JSON and overrides xtype so that the client widget
            // matches date-only or date-time mode.
            JSONObject baseJO = base.CreateEditorControl();
            baseJO.Put("xtype", this.GetEditorXType());

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.EmptyText))
            {
                baseJO.Put(KeyConst.EMPTYTIP, this.EmptyText.ToString());
            }

            // A blank DisplayFormatString falls back to the default pattern, and the same text is
            // sent under both the format and displayFormatString keys.
            string displayFormat = string.IsNullOrWhiteSpace(this.DisplayFormatString) ? this.GetDefaultFormatPattern() : this.DisplayFormatString;
            //由于移动端的格式掩码与pc端的格式掩码写法不同，因此需要在cblmodel加一个格式掩码属性
            baseJO.Put("format", displayFormat);
            baseJO.Put("displayFormatString", displayFormat);
            // This assignment persists on the appearance: after the first call Mask is never
            // blank, so later mask lookups return it ahead of the region pattern for fields
            // without IsUseRegion.
            this.Mask = string.IsNullOrWhiteSpace(this.Mask) ? this.GetDefaultFormatPattern() : this.Mask;
            baseJO.Put("mask", this.Mask);
            
            //按数据范围设置最大最小值
            DateTime maxValue = KDTimeZone.MaxSystemDateTime;
            // DataScope is read as "min,max", and either side may be blank to keep the system
            // limit. Example: ",2030-12-31" keeps KDTimeZone.MinSystemDateTime as the minimum and
            // sets the maximum to 2030-12-31. A value that does not split into exactly two parts
            // keeps both system limits. Text that Convert.ToDateTime cannot parse throws
            // FormatException.
            DateTime minValue = KDTimeZone.MinSystemDateTime;
            if (!string.IsNullOrWhiteSpace(this.Field.DataScope))
            {
                string[] values = this.Field.DataScope.Split(',');
                if (values.Length == 2)
                {
                    minValue = string.IsNullOrWhiteSpace(values[0]) ? minValue : Convert.ToDateTime(values[0]);
                    maxValue = string.IsNullOrWhiteSpace(values[1]) ? maxValue : Convert.ToDateTime(values[1]);
                }
            }
            baseJO.Put("maxValue", maxValue);
            baseJO.Put("minValue", minValue);
            //不走区域化时通知客户端
            DateTimeField field = this.Field as DateTimeField;
            // The flag is written only when it is false, so for region-enabled fields or fields
            // that are not a DateTimeField the key is simply absent.
            if(field !=null && field.IsUseRegion==false)
                baseJO["isuseregion"]=false;
            return baseJO; 
        }
        public override JSONObject CreateQuickFilterEditorControl()
        {
            JSONObject retJO = base.CreateQuickFilterEditorControl();
            return retJO;
        }

        #endregion
        #region BindState
        /// <summary>
        /// 获取绑定状态
        /// </summary>      
        public override JSONObject GetBindStateCore(IDynamicFormView view)
        {
            // A region-enabled field with a region uses the region pattern for both mask and
            // display. Otherwise the mask comes from Mask, or else from the region pattern. The
            // display format comes from DisplayFormatString, else from Mask when a mask entry was
            // written, else from the default pattern.
            JSONObject retJO = base.GetBindStateCore(view);
            DateTimeField field = this.Field as DateTimeField;
            if (view.Context.Region != null && field != null && field.IsUseRegion)
            {
                retJO["mask"] = this.GetRegionFormatPattern(view.Context);
                retJO["displayFormatString"] = this.GetRegionFormatPattern(view.Context);
            }
            else
            {
                if (!string.IsNullOrEmpty(this.Mask))
                {
                    retJO["mask"] = this.Mask;
                }
                else if (view.Context.Region != null)
                {
                    retJO["mask"] = this.GetRegionFormatPattern(view.Context);
                }

                if (!string.IsNullOrEmpty(this.DisplayFormatString))
                {
                    retJO["format"] = this.DisplayFormatString;
                    retJO["displayFormatString"] = this.DisplayFormatString;
                }
                else
                {
                    if (!string.IsNullOrEmpty(retJO["mask"].ToString()))
                    {
                        retJO["format"] = this.Mask;
                        retJO["displayFormatString"] = this.Mask;
                    }
                    else
                    {
                        retJO["format"] = this.GetDefaultFormatPattern();
                        retJO["displayFormatString"] = this.GetDefaultFormatPattern();
                    }
                }
            }
            return retJO;
        }
        /// <summary>
        /// 获取绑定值
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            JSONObject retJO = base.GetBindValue(arg);
            object value = this.Field.GetFieldValue(arg.RowData);
            // Null, or a value whose text equals the minimum system date written as yyyy-MM-dd,
            // binds as empty text; any other value is cast straight to DateTime.
            if (value != null && value.ToString() != KDTimeZone.MinSystemDateTime.ToString("yyyy-MM-dd"))
            {
                DateTime timeValue = (DateTime)value;
                // Dates outside the system range also bind as empty text rather than being
                // clamped.
                if (timeValue < KDTimeZone.MinSystemDateTime || timeValue > KDTimeZone.MaxSystemDateTime)
                {
                    retJO[FS_VALUE] = string.Empty;
                }
                else
                {
                    //时间值从系统时间转为当前用户时间
                    if (!this.GetIsConvertDate() && arg.View.Context.CurrentUserTimeZone != null && arg.View.Context.SystemTimeZone != null)
                    {
                        // Only full date-time values are converted, and only when both the system
                        // and the user time zone are known; date-only values are sent as stored.
                        timeValue = arg.View.Context.SystemTimeZone.ConvertTime(timeValue, arg.View.Context.CurrentUserTimeZone);
                    }
                    DateTimeField timeField = this.Field as DateTimeField;
                    // When the value needs masking and unmasked display was not requested, the
                    // client gets the mask flag and a masked value computed from the original,
                    // unconverted value. The real value is blanked except for head and sub-head
                    // entity fields, and MkModel is 2 when the scheme's MkForm is "1", otherwise
                    // 0. When masked data is shown without IgnoreMsking and the mask type is "1",
                    // the value is cleared instead.
                    if (timeField != null && !arg.ShowMskData && this.GetIsNeedMk(value))
                    {
                        object mkValue = arg.View.GetMkValue(value, this.Field.Key, CvpMkShowType.IsMkForm);
                        retJO[FS_ISMK] = true;
                        if(!(this.Field.Entity is HeadEntity || this.Field.Entity is SubHeadEntity)) retJO[FS_VALUE] = string.Empty;
                        CvpMkSchemeMeta scheme = this.Field.CvpMkScheme;
                        retJO[FS_MKMODEL] = scheme!=null && scheme.MkForm == "1" ? 2 : 0;
                        retJO[FS_MKVAL] = mkValue;
                    }
                    //是否打印脱敏
                    else if (arg.ShowMskData && !arg.IgnoreMsking && IsSameMkType("1"))
                    {
                        //固定掩码
                        retJO[FS_VALUE] = string.Empty;
                    }
                    else
                    {
                        retJO[FS_VALUE] = timeValue;
                    }
                }
            }
            else
            {
                retJO[FS_VALUE] = string.Empty;
            }
            // Whenever ShowMskData is set, MkModel is forced to 1, overriding anything written in
            // the masking branch above.
            if (arg.ShowMskData) retJO[FS_MKMODEL] = 1;
            return retJO;
        }

        public override string FormatListCellValue(object value, IDynamicFormView view, IDataRow dr)
        {
            return this.FormatListCellValue(value, view.Context);
        }

        /// <summary>
        /// The returned delegate ignores lh and listRow and formats each cell through the
        /// context-based overload.
        /// </summary>
        public override Func<IDataRow, object, string> GetFormatListCellValueHandle(ListHeader lh, ListRow listRow, IDynamicFormView view)
        {
            return delegate (Kingdee.BOS.IDataRow dr, object value)
            {
                return FormatListCellValue(value, view, dr);
            };
        }
        /// <summary>
        /// Blank values and out-of-range dates give empty text. Full date-time values are shifted
        /// from the system to the user time zone in the same way as GetBindValue, then formatted
        /// with the context's region.
        /// </summary>
        public virtual string FormatListCellValue(object value, Context context)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
            {
                return string.Empty;
            }
            DateTime dateTime = Convert.ToDateTime(value);
            if (dateTime < KDTimeZone.MinSystemDateTime || dateTime > KDTimeZone.MaxSystemDateTime)
            {
                return string.Empty;
            }
            if (!this.GetIsConvertDate() && context.CurrentUserTimeZone != null && context.SystemTimeZone != null)
            {
                dateTime = context.SystemTimeZone.ConvertTime(dateTime, context.CurrentUserTimeZone);
            }
            string text = this.GetFormatString(dateTime, new FormatArgs(context.Region));
            return text;
        }
        /// <summary>
        /// A DateTimeField with IsUseRegion false formats with DisplayFormatString, else Mask, else
        /// the default pattern. Everything else, including a field that is not a DateTimeField (the
        /// null-conditional yields null, which is not false), goes through the region-aware
        /// helpers, choosing the date or the date-time variant.
        /// </summary>
        public virtual string GetFormatString(DateTime value, FormatArgs args)
        {
            DateTimeField f =  this.Field as DateTimeField;
            if(f?.IsUseRegion == false)
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.DisplayFormatString))
                {
                    return DateTimeFormatUtils.ToString(value, this.DisplayFormatString);
                }
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.Mask))
                {
                    return DateTimeFormatUtils.ToString(value, this.Mask);
                }

                return DateTimeFormatUtils.ToString(value, this.GetDefaultFormatPattern());
            }

            if (this.GetIsConvertDate())
            {
                return FieldFormatterUtil.GetDateFormatString(value, args);
            }
            return FieldFormatterUtil.GetDateTimeFormatString(value, args);
        }
        #endregion





    }
}
