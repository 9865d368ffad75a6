/*
 * Describes how a yes/no field is drawn and shown. It builds the JSON for the form control and its
 * editor, turns a row's stored value into a bool for binding, and renders list cells as the
 * localized Yes or No text. The editor's widget follows ShowStyle. List cells go through one
 * direct method and one per-list delegate, and both apply the same rules for what counts as No.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.FieldElement {

    [Serializable]
    public class CheckBoxFieldAppearance : FieldAppearance {
        public CheckBoxFieldAppearance()
            : this(string.Empty) {
        }

        public CheckBoxFieldAppearance(string key)
            : base(key) {
            ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_CHECKBOXFIELD;
        }

        /// <summary>
        /// Re-declared so its declared default matches the checkbox element type that the
        /// constructor assigns.
        /// </summary>
        [SimpleProperty]
        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_CHECKBOXFIELD)]
        public override int ElementType {
            get {
                return base.ElementType;
            }
            set {
                base.ElementType = value;
            }
        }

        /// <summary>
        /// 显示样式。0：复选框；1：拨动开关
        /// </summary>
        [DefaultValue(0)]
        [SimpleProperty]
        public int ShowStyle { get; set; }

        /// <summary>
        /// 提示信息
        /// </summary>
        [SimpleProperty]
        [DefaultValue(null)]
        public LocaleValue Tips { get; set; }
        /// <summary>
        /// Starts from the base control JSON and adds only the checkbox control style.
        /// </summary>
        public override Kingdee.BOS.JSON.JSONObject CreateControl() {
            JSONObject option = base.CreateControl();
            option.Put("style", ControlStyle.CheckBox);
            return option;
        }

        /// <summary>
        /// Builds the editor from the base JSON, then picks the widget: ShowStyle 1 gives
        /// kdswitchbutton, and 0 or any other value gives kdcheckbox. The caption becomes the box
        /// label, and a tooltip is added only when Tips has non-blank text.
        /// </summary>
        public override JSONObject CreateEditorControl() {
            JSONObject option = base.CreateEditorControl();
            if (ShowStyle == 1) {
                option.Put("xtype", "kdswitchbutton");
            }
            else {
                option.Put("xtype", "kdcheckbox");
            }
            option.Put("boxLabel", Caption.ToString());
            option.Put("hidebatchcheck", HideBatchCheck);
            if (!string.IsNullOrWhiteSpace((string)Tips)) {
                option.Put("tooltip", Tips.ToString());
            }
            return option;
        }
        public override Kingdee.BOS.JSON.JSONObject CreateQuickFilterEditorControl() {
            JSONObject option = base.CreateQuickFilterEditorControl();
            return option;
        }

        /// <summary>
        /// Returns kdcheckbox whatever ShowStyle holds.
        /// </summary>
        public override string GetEditorXType() {
            return "kdcheckbox";
        }

        /// <summary>
        /// Reads the field value from the row and parses its string form with bool.TryParse, so
        /// null or unparsable text leaves false. For example "True" binds true, while an int 1
        /// becomes "1", which does not parse and binds false.
        /// </summary>
        public override JSONObject GetBindValue(ControlBindValueArgs arg) {
            JSONObject option = base.GetBindValue(arg);
            object fvalue = this.Field.GetFieldValue(arg.RowData);

            bool boolValue = false;

            if (fvalue != null) {
                bool.TryParse(fvalue.ToString(), out boolValue);
            }

            option[FS_VALUE] = boolValue;

            return option;
        }

        /// <summary>
        /// Null, DBNull, a false bool, "0", blank text and "false" in any letter case all show as
        /// No; anything else shows as Yes. For example "1" and "N" both give Yes.
        /// </summary>
        public override string FormatListCellValue(object value, IDynamicFormView view, IDataRow dr) {
            if (value == null || value is DBNull) {
                return ResCacheManager.No;
            }
            if (value is bool) {
                if (!Convert.ToBoolean(value)) return ResCacheManager.No;
            }
            if (value.ToString() == "0" || value.ToString().Trim().Length == 0 || value.ToString().Equals("false", StringComparison.OrdinalIgnoreCase)) {
                return ResCacheManager.No;
            }
            else {
                return ResCacheManager.Yes;
            }
        }

        /// <summary>
        /// Returns a delegate that applies the same No/Yes rules as FormatListCellValue to each
        /// cell value; the header, row and view arguments are not used.
        /// </summary>
        public override Func<IDataRow, object, string> GetFormatListCellValueHandle(Kingdee.BOS.Core.List.ListHeader lh, ListRow listRow, IDynamicFormView view) {
            return (dr, value) => {
                if (value == null || value is DBNull) {
                    return ResCacheManager.No;
                }
                if (value is bool) {
                    if (!Convert.ToBoolean(value)) return ResCacheManager.No;
                }
                if (value.ToString() == "0" || value.ToString().Trim().Length == 0 || value.ToString().Equals("false", StringComparison.OrdinalIgnoreCase)) {
                    return ResCacheManager.No;
                }
                else {
                    return ResCacheManager.Yes;
                }
            };
        }

        /// <summary>
        /// Left empty so the base label-width check does not run for this element.
        /// </summary>
        protected override void CheckLabelWidth(AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult) {
            //no check
        }

        /// <summary>
        /// Builds a two-entry list that pairs "1" with Yes and "0" with No.
        /// </summary>
        private JSONArray GetStore() {
            JSONArray store = new JSONArray();
            store.Add(CreateEnumItem("1", ResCacheManager.Yes));
            store.Add(CreateEnumItem("0", ResCacheManager.No));
            return store;
        }

        /// <summary>
        /// Each item is a two-element array: the stored value first, then its display text.
        /// </summary>
        private JSONArray CreateEnumItem(object value, string displayValue) {
            JSONArray item = new JSONArray();
            item.Add(value);
            item.Add(displayValue);

            return item;
        }

    }
}
