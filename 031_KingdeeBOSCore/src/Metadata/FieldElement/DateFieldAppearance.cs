/*
 * Renders date fields on forms and in lists. The editor JSON, bind state and list text all choose
 * a date-only or a date-time shape from GetIsConvertDate. Date-only uses yyyy-MM-dd, the datefield
 * editor and the region's short pattern; date-time uses yyyy-MM-dd HH:mm:ss, the datetimefield
 * editor and the region's full pattern. Binding yields an empty string or a date, converts from
 * system to user time only for date-time fields, and may swap in a masked value supplied by the
 * view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Core.Cvp.Mk;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.FieldElement {

    [Serializable]
    public class DateFieldAppearance : DateTimeFieldAppearance {
        public DateFieldAppearance()
            : this(string.Empty) {
        }

        /// <summary>
        /// The drop-down picker is on by default, and the property's declared default of true
        /// matches this.
        /// </summary>
        public DateFieldAppearance(string key)
            : base(key) {
            ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_DATEFIELD;
            IsShowDropDown = true;
        }

        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_DATEFIELD)]
        [SimpleProperty]
        public override int ElementType {
            get {
                return base.ElementType;
            }
            set {
                base.ElementType = value;
            }
        }

        /// <summary>
        /// 是否显示下拉
        /// </summary>
        [SimpleProperty]
        [DefaultValue(true)]
        public bool IsShowDropDown { get; set; }

        /// <summary>
        /// A missing Field throws a localized exception before any JSON is built, because later
        /// steps read Field.DataScope.
        /// </summary>
        public override JSONObject CreateEditorControl() {
            if (this.Field == null) {
                throw new KDException("存在异常", string.Format(ResManager.LoadKDString("标识为“{0}”的字段存在异常，请检查当前业务对象的扩展对象，以及父级对象（包含父级的扩展对象）中是否存在标识为“{0}”的重名字段。",
                    "002024000004026", SubSystemType.BOS), Key));
            }

            JSONObject option = base.CreateEditorControl();

            option.Put("xtype", GetEditorXType());

            // A blank DisplayFormatString falls back to the default pattern, and the same text is
            // sent as both format and displayFormatString.
            string format = string.IsNullOrWhiteSpace(this.DisplayFormatString) ? GetDefaultFormatPattern() : this.DisplayFormatString;
            option.Put("format", format);

            option.Put("displayFormatString", format);
            option.Put("mask", Mask);

            option.Put("isShowDropDown", IsShowDropDown);

            // Bounds start at the system minimum and maximum dates. DataScope is read as
            // "min,max": it is used only when it splits into exactly two parts, and a blank side
            // keeps its default. For example "2000-01-01," sets the minimum to 2000-01-01 and
            // leaves the system maximum; a side that is not a date makes Convert.ToDateTime throw.
            DateTime maxValue = KDTimeZone.MaxSystemDateTime;
            DateTime minValue = KDTimeZone.MinSystemDateTime;
            if (!string.IsNullOrWhiteSpace(this.Field.DataScope)) {
                var datas = this.Field.DataScope.Split(',');
                if (datas.Length == 2) {
                    minValue = string.IsNullOrWhiteSpace(datas[0]) ? minValue : Convert.ToDateTime(datas[0]);
                    maxValue = string.IsNullOrWhiteSpace(datas[1]) ? maxValue : Convert.ToDateTime(datas[1]);
                }
            }
            option.Put("maxValue", maxValue);
            option.Put("minValue", minValue);
            // isuseregion false is sent only for a DateTimeField that opts out of region formats;
            // otherwise the key is not written here.
            DateTimeField dateTimeField = this.Field as DateTimeField;
            if (dateTimeField != null && !dateTimeField.IsUseRegion) {
                option["isuseregion"] = false;
            }
            return option;
        }

        protected override string GetRegionFormatPattern(Context ctx) {
            if (!GetIsConvertDate()) {
                return ctx.Region.DateTimeFormat.ShortDatePattern;
            }
            else {
                return ctx.Region.DateTimeFormat.FullDateTimePattern;
            }
        }

        protected override string GetDefaultFormatPattern() {
            if (!GetIsConvertDate()) {
                return "yyyy-MM-dd";
            }
            else {
                return "yyyy-MM-dd HH:mm:ss";
            }
        }

        public override string GetEditorXType() {
            if (!GetIsConvertDate()) {
                return "datefield";
            }
            else {
                return "datetimefield";
            }
        }

        /// <summary>
        /// With a region and a field that uses region formats, the region pattern fills mask and
        /// displayFormatString. Otherwise mask comes from Mask, else from the region pattern, and
        /// format and displayFormatString come from DisplayFormatString, else the mask, else the
        /// default pattern.
        /// </summary>
        public override JSONObject GetBindStateCore(BOS.Core.DynamicForm.IDynamicFormView view) {
            JSONObject state = base.GetBindStateCore(view);
            DateTimeField dateTimeField = this.Field as DateTimeField;
            if (view.Context.Region != null && dateTimeField != null && dateTimeField.IsUseRegion) {
                state["mask"] = GetRegionFormatPattern(view.Context);
                state["displayFormatString"] = GetRegionFormatPattern(view.Context);
            }
            else {
                if (!string.IsNullOrEmpty(Mask)) {
                    state["mask"] = Mask;
                }
                else if (view.Context.Region != null) {
                    state["mask"] = GetRegionFormatPattern(view.Context);
                }
                if (!string.IsNullOrEmpty(DisplayFormatString)) {
                    state["format"] = DisplayFormatString;
                    state["displayFormatString"] = DisplayFormatString;
                }
                else if (!string.IsNullOrEmpty(state["mask"].ToString())) {
                    state["format"] = state["mask"].ToString();
                    state["displayFormatString"] = state["mask"].ToString();
                }
                else {
                    state["format"] = GetDefaultFormatPattern();
                    state["displayFormatString"] = GetDefaultFormatPattern();
                }
            }

            return state;
        }

        /// <summary>
        /// Same missing-Field guard as CreateEditorControl.
        /// </summary>
        public override JSONObject GetBindValue(ControlBindValueArgs arg) {

            if (this.Field == null) {
                throw new KDException("存在异常", string.Format(ResManager.LoadKDString("标识为“{0}”的字段存在异常，请检查当前业务对象的扩展对象，以及父级对象（包含父级的扩展对象）中是否存在标识为“{0}”的重名字段。",
                    "002024000004026", SubSystemType.BOS), Key));
            }

            JSONObject option = new JSONObject();
            // When the caller asks to show masking data, the mask model is set to 1 up front.
            if (arg.ShowMskData) {
                option[FS_MKMODEL] = 1;
            }

            object fvalue = this.Field.GetFieldValue(arg.RowData);
            // A null value, or one whose text equals the system minimum date as yyyy-MM-dd, counts
            // as no date and binds as an empty string.
            if (fvalue == null || fvalue.ToString() == KDTimeZone.MinSystemDateTime.ToString("yyyy-MM-dd")) {
                option[FS_VALUE] = "";
                return option;
            }

            // Dates outside the system range also bind as empty.
            DateTime date = Convert.ToDateTime(fvalue);
            if (date < KDTimeZone.MinSystemDateTime || date > KDTimeZone.MaxSystemDateTime) {
                option[FS_VALUE] = "";
                return option;
            }

            // Only date-time fields move from the system zone to the user's zone, and only when
            // the view, its context and both zones exist.
            if (GetIsConvertDate() && arg.View != null && arg.View.Context != null && arg.View.Context.CurrentUserTimeZone != null && arg.View.Context.SystemTimeZone != null) {
                date = arg.View.Context.SystemTimeZone.ConvertTime(date, arg.View.Context.CurrentUserTimeZone);
            }

            // Three outcomes. If masking data is not shown and the value needs masking, the view
            // supplies a masked value and the mask flag is set; the model is Simple for mask type
            // "1" and Complex otherwise, and rows outside head and sub-head entities get an empty
            // value. If masking data is shown, not ignored and of type "1", the value is empty.
            // Otherwise the converted date is bound.
            if (!arg.ShowMskData && GetIsNeedMk(fvalue)) {//未开启脱敏，要脱敏
                object mkvalue = arg.View.GetMkValue(date, this.Field.Key, Cvp.Mk.CvpMkShowType.IsMkForm);
                option[FS_ISMK] = true;
                if (!(this.Field.Entity is Metadata.EntityElement.HeadEntity) && !(this.Field.Entity is Metadata.EntityElement.SubHeadEntity)) {
                    option[FS_VALUE] = "";
                }
                var metadataId = this.Field.CvpMkScheme;
                option[FS_MKMODEL] = IsSameMkType("1") ? (int)CvpMkModelEnum.Simple : (int)CvpMkModelEnum.Complex;
                option[FS_MKVAL] = mkvalue;
            }
            else if (arg.ShowMskData && !arg.IgnoreMsking && IsSameMkType("1")) {
                option[FS_VALUE] = "";
            }
            else {
                option[FS_VALUE] = date;
            }

            return option;
        }

        /// <summary>
        /// Hands off to the context-based overload using the view's context; the row is not used.
        /// </summary>
        public override string FormatListCellValue(object value, BOS.Core.DynamicForm.IDynamicFormView view, IDataRow dr) {
            return FormatListCellValue(value, view.Context);
        }

        /// <summary>
        /// Each list cell is formatted through the view-based overload, so every list path shares
        /// one set of rules.
        /// </summary>
        public override Func<IDataRow, object, string> GetFormatListCellValueHandle(Kingdee.BOS.Core.List.ListHeader lh, ListRow listRow, BOS.Core.DynamicForm.IDynamicFormView view) {
            return (dr, value) => {
                return FormatListCellValue(value, view, dr);
            };
        }

        /// <summary>
        /// Blank input and out-of-range dates give an empty string. Date-time values move to the
        /// user's zone when both zones are known, then every value is formatted.
        /// </summary>
        public override string FormatListCellValue(object value, Context context) {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(value)) {
                return "";
            }

            DateTime date = Convert.ToDateTime(value);
            if (date < KDTimeZone.MinSystemDateTime || date > KDTimeZone.MaxSystemDateTime) {
                return "";
            }

            if (GetIsConvertDate() && context.CurrentUserTimeZone != null && context.SystemTimeZone != null) {
                date = context.SystemTimeZone.ConvertTime(date, context.CurrentUserTimeZone);
            }
            string dateStr = GetFormatString(date, new FormatArgs(context.Region));
            return dateStr;
        }

        /// <summary>
        /// A DateTimeField that does not use region formats is formatted with DisplayFormatString,
        /// else Mask, else the default pattern. Any other field, including one that is not a
        /// DateTimeField, goes through the shared formatter for date-time or date according to
        /// GetIsConvertDate.
        /// </summary>
        public override string GetFormatString(DateTime value, FormatArgs args) {

            DateTimeField member = this.Field as DateTimeField;
            if (member != null && !member.IsUseRegion) {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.DisplayFormatString)) {
                    return DateTimeFormatUtils.ToString(value, this.DisplayFormatString);
                }
                else if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.Mask)) {
                    return DateTimeFormatUtils.ToString(value, this.Mask);
                }
                return DateTimeFormatUtils.ToString(value, this.GetDefaultFormatPattern());
            }

            if (GetIsConvertDate()) {
                return Core.Util.FieldFormatterUtil.GetDateTimeFormatString(value, args);
            }
            else {
                return Core.Util.FieldFormatterUtil.GetDateFormatString(value, args);
            }
        }
    }
}
