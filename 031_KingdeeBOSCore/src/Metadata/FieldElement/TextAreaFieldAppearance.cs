/*
 * Describes a multi-line text field. It keeps element type 6 and turns the base text-field editor
 * object into a text-area editor, adding a display-row limit when one is set.
 */
using System;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 多行文本框
    /// </summary>
    [Serializable]
    public class TextAreaFieldAppearance : TextFieldAppearance
    {
        public TextAreaFieldAppearance() : this("") { }

        /// <summary>
        /// 通过指定的Key创建多行文本框外观的实例
        /// </summary>
        /// <param name="key">多行文本框外观的标识</param>
        public TextAreaFieldAppearance(string key) : base(key) { this.ElementType = 6; }

        [SimpleProperty]
        [DefaultValue(6)]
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
        /// 显示最大行数
        /// </summary>
        /// <value>显示最大行数</value>
        [SimpleProperty]
        public int MaxDisplayRow { get; set; }

        /// <summary>
        /// 为当前的外观对象创建表单编辑状态下的客户端对象
        /// </summary>
        /// <returns></returns>
        public override JSONObject CreateEditorControl()
        {
            JSONObject jsonObject = base.CreateEditorControl();
            jsonObject.Put("xtype", "kdtextarea");
            // maxDisplayRow is sent only when positive; the default 0 or a negative value leaves
            // the key out of the object.
            if (this.MaxDisplayRow > 0)
            {
                jsonObject.Put("maxDisplayRow", this.MaxDisplayRow);
            }
            return jsonObject;
        }

        /// <summary>
        /// Callers that ask only for the xtype get the same value that CreateEditorControl writes.
        /// </summary>
        public override string GetEditorXType()
        {
            return "kdtextarea";
        }
    }
}
