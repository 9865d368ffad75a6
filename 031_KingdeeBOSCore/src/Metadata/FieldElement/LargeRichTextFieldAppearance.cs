/*
 * Presents a very large rich-text field with the rich editor widget. It inherits the text
 * appearance, sets its own type code, and at construction turns the edit button on and automatic
 * height off. Both the editor JSON and GetEditorXType carry the rich editor widget name.
 */
using System;
using System.ComponentModel;

using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 富文本超大文本字段外观对象
    /// </summary>
    [Serializable]
    public class LargeRichTextFieldAppearance : TextFieldAppearance
    {
        /// <summary>
        /// 构造
        /// </summary>
        public LargeRichTextFieldAppearance() : this("") { }
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="key"></param>
        public LargeRichTextFieldAppearance(string key) : base(key)
        {
            ElementType = 85;
            ShowEditButton = true;
            AutoHeight = false;
        }

        /// <summary>
        /// 标识类型
        /// </summary>
        [Kingdee.BOS.Orm.DataEntity.SimpleProperty, DefaultValue(85)]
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
        /// 创建编辑控件数据对象
        /// </summary>
        /// <returns></returns>
        public override JSONObject CreateEditorControl()
        {
            JSONObject ret = base.CreateEditorControl();

            // Written after the inherited text setup, so this is the widget name this class sends;
            // GetEditorXType reports the same name.
            ret.Put("xtype", "kdrichedittips");

            return ret;
        }

        public override string GetEditorXType()
        {
            return "kdrichedittips";
        }
    }
}
