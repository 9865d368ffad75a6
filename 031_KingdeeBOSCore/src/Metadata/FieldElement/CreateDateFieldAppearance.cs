/*
 * Shows a creation date as read-only: the Locked getter pins the control, and binding and list
 * formatting move the stored system time into the user's time zone before display. Unlike
 * DateFieldAppearance, neither path checks GetIsConvertDate or applies data masking. Null values,
 * values whose text equals the minimum date as yyyy-MM-dd, and dates outside the system range show
 * as empty.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.FieldElement {
    [Serializable]
    public class CreateDateFieldAppearance : DateFieldAppearance {
        public CreateDateFieldAppearance()
            : this(string.Empty) {
        }

        public CreateDateFieldAppearance(string key)
            : base(key) {
            ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_CREATEDATEFIELD;
        }

        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_CREATEDATEFIELD)]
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
        /// Reads always return -1 (locked in every state), whatever value was set, so the creation date cannot
        /// be edited.
        /// </summary>
        public override int Locked {
            get {
                return -1;
            }
            set {
                base.Locked = value;
            }
        }

        /// <summary>
        /// Builds a fresh JSON object rather than starting from the base one. The time-zone
        /// conversion runs whenever both the user and system zones are set on the view's context;
        /// otherwise the stored date is bound unchanged.
        /// </summary>
        public override JSONObject GetBindValue(ControlBindValueArgs arg) {
            JSONObject option = new JSONObject();
            object fvalue = this.Field.GetFieldValue(arg.RowData);
            if (fvalue != null && fvalue.ToString() != KDTimeZone.MinSystemDateTime.ToString("yyyy-MM-dd")) {
                DateTime date = Convert.ToDateTime(fvalue);
                if (date < KDTimeZone.MinSystemDateTime || date > KDTimeZone.MaxSystemDateTime) {
                    option[FS_VALUE] = "";
                }
                else {
                    if (arg.View.Context.CurrentUserTimeZone != null && arg.View.Context.SystemTimeZone != null) {
                        date = arg.View.Context.SystemTimeZone.ConvertTime(date, arg.View.Context.CurrentUserTimeZone);
                    }
                    option[FS_VALUE] = date;
                }
                return option;
            }
            option[FS_VALUE] = "";
            return option;
        }

        /// <summary>
        /// Empty or whitespace input and out-of-range dates give an empty string. Other dates are
        /// moved to the user's zone when both zones are known, then formatted with the context
        /// region.
        /// </summary>
        public override string FormatListCellValue(object value, Context context) {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(value)) {
                return string.Empty;
            }

            DateTime date = Convert.ToDateTime(value);
            if (date < KDTimeZone.MinSystemDateTime || date > KDTimeZone.MaxSystemDateTime) {
                return string.Empty;
            }
            if (context.CurrentUserTimeZone != null && context.SystemTimeZone != null) {
                date = context.SystemTimeZone.ConvertTime(date, context.CurrentUserTimeZone);
            }

            string dateStr = GetFormatString(date, new FormatArgs(context.Region));
            return dateStr;
        }
    }
}
