/*
 * Describes a multi-line text field shown as a workflow dynamic-text editor. It reuses the
 * text-area editor object, including its optional maxDisplayRow, and changes only the xtype and
 * the element type.
 */
using System;
using Kingdee.BOS.JSON;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    [Serializable]
    public class WorkflowDynamicTextAppearance : TextAreaFieldAppearance
    {
        public WorkflowDynamicTextAppearance() : this("") { }
        /// <summary>
        /// 通过指定的Key创建文本框外观的实例
        /// </summary>
        /// <param name="key">文本框外观的标识</param>
        public WorkflowDynamicTextAppearance(string key) : base(key) {
            this.ElementType = 3205;
        }

        [DefaultValue(3205)]
        [SimpleProperty]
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
        /// 为当前的外观对象创建表单编辑状态下的客户端对象
        /// </summary>
        /// <returns></returns>
        public override JSONObject CreateEditorControl()
        {
            JSONObject jsonObject = base.CreateEditorControl();
            // The base text-area call has already put its own xtype; this later Put for the same
            // key is the last one written.
            jsonObject.Put("xtype", "kddynamictextfield");
            return jsonObject;
        }
    }
}
