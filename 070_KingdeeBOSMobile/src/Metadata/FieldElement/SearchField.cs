/*
 * Defines the data side of the mobile search box field, with element type 1225. Before a value
 * reaches the base setter, string input is trimmed.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Mobile.Metadata.FieldElement
{
    /// <summary>
    /// 移动搜索框字段
    /// </summary>
    [Serializable]
    public class SearchField : MobileField
    {

        public SearchField() : this(string.Empty) { }

        public SearchField(string key) : base(key)
        {
            this.ElementType = 1225;
        }

        [SimpleProperty]
        [DefaultValue(1225)]
        public override Int32 ElementType { get => base.ElementType; set => base.ElementType = value; }


        protected override void SetMobileFieldValue(IDynamicFormModel model, DynamicObject activeRow, object value)
        {
            object setValue = value;
            // Only strings are trimmed; for example "  abc " is stored as "abc". Null and
            // non-string values pass to the base setter unchanged.
            if (value != null && value is string)
            {
                setValue = Convert.ToString(value).Trim();
            }
            base.SetMobileFieldValue(model, activeRow, setValue);
        }


    }
}
