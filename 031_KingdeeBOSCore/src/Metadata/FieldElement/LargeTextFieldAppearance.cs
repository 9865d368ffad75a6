/*
 * Designer appearance for the large text field: it fixes the element type, turns on the edit
 * button, and makes the client editor use the "kdlargetexttips" control type.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 大文本字段界面设计Appearance类
    /// 和字段对象对应
    /// 由多行文本演化而来，
    /// 增加了编辑按钮的属性
    /// </summary>
    [Serializable]
    public class LargeTextFieldAppearance : TextFieldAppearance
    {
        public LargeTextFieldAppearance() : this("")
        {
         
        }

        public LargeTextFieldAppearance(String key)
            :base(key)
        {
            this.ElementType = 45;
            // The edit button is on by default for this appearance.
            ShowEditButton = true;
        }

        /// <summary>
        /// Overridden only so the DefaultValue(45) attribute matches the value the constructor
        /// sets.
        /// </summary>
        [System.ComponentModel.DefaultValue(45), SimpleProperty]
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

        public override Kingdee.BOS.JSON.JSONObject CreateEditorControl()
        {
            JSONObject editorInfo = base.CreateEditorControl();
            // Replaces any xtype the base editor info set, and must stay equal to the string
            // GetEditorXType returns.
            editorInfo.Put("xtype", "kdlargetexttips");
            return editorInfo;
        }

        public override string GetEditorXType()
        {
            return "kdlargetexttips";
        }
    }
}
