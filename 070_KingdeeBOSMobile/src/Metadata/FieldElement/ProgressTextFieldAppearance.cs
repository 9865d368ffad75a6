/*
 * Supplies the appearance for a ProgressTextField. On creation it sets element type 1062 and
 * default text alignment 2. It names "kdprogresstextfield" as the editor xtype but forces the
 * editor control's xtype to "kdprogresstext". It binds the field's value read from the row, with
 * null sent as 0. Field is re-declared to return ProgressTextField instead of the base type.
 */
using System;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Mobile.Metadata.FieldElement
{
    /// <summary>
    /// 进度条控件文本外观
    /// </summary>
    [Serializable]
    public class ProgressTextFieldAppearance : DecimalFieldAppearance
    {
        public ProgressTextFieldAppearance() :
            this("")
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key">网格字段外观键值</param>
        public ProgressTextFieldAppearance(string key) :
            base(key)
        {
            // Both are set after the base constructor runs, so they replace any defaults it set.
            this.DefaultTextAlign = 2;
            this.ElementType = 1062;
        }

        /// <summary>
        /// 内部控件锁类型
        /// </summary>
        [SimpleProperty]
        [System.ComponentModel.DefaultValue(1062)]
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
        /// 字段
        /// </summary>
        public new ProgressTextField Field
        {
            get
            {
                // A hard cast: if the stored field is not a ProgressTextField the getter throws
                // InvalidCastException, and the setter accepts only ProgressTextField.
                return (ProgressTextField)base.Field;
            }
            set
            {
                base.Field = value;
            }
        }
        public override string GetEditorXType()
        {
            return "kdprogresstextfield";
        }
        public override JSONObject CreateEditorControl()
        {
            JSONObject control = base.CreateEditorControl();
            // Replaces whatever xtype the base editor control set.
            control.Put("xtype", "kdprogresstext");
            return control;
        }

        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            JSONObject Control = base.GetBindValue(arg);
            // Replaces the base value with the field value read from arg.RowData; null becomes 0,
            // e.g. a row with no value shows 0.
            var fieldValue = Field.GetFieldValue(arg.RowData);
            if (fieldValue != null)
            {
                Control["value"] = fieldValue;
            }
            else
            {
                Control["value"] = 0;
            }
            return Control;
        }
    }
}
