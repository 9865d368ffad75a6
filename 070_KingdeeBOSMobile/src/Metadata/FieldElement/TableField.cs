/*
 * Defines the data side of the mobile table field, with element type 1216. Before a value reaches
 * the base setter, a JSON object is turned into text, so the field stores a string instead of the
 * object itself.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Mobile.Metadata.FieldElement
{
    /// <summary>
    /// 列表字段
    /// </summary>
    [Serializable]
    public class TableField : MobileField
    {

        public TableField() : this("") { }

        public TableField(string key) : base(key)
        {
            this.ElementType = 1216;
        }

        [SimpleProperty]
        [DefaultValue(1216)]
        public override Int32 ElementType { get => base.ElementType; set => base.ElementType = value; }

        protected override void SetMobileFieldValue(IDynamicFormModel model, DynamicObject activeRow, object value)
        {
            object setValue = value;
            // JSONObject input is replaced by its ToString text. Null and values of any other type
            // go to the base setter unchanged.
            if (value is JSONObject)
            {
                setValue = value.ToString();
            }
            base.SetMobileFieldValue(model, activeRow, setValue);
        }
    }
}
