/*
 * Describes the editor for an XML multi-language field. It builds on MultiLangTextFieldAppearance,
 * then replaces the language text editor type with multixmlfield, sets a 100-wide label and turns
 * editing off. Options the parent adds, such as fireUpdate and maxDisplayRow, stay in place.
 */
namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    using System;
    using System.ComponentModel;
    using Kingdee.BOS;
    using Kingdee.BOS.JSON;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Util;
    using Kingdee.BOS.Orm.Metadata.DataEntity;
    using Kingdee.BOS.Core.DynamicForm;

    using Kingdee.BOS.Core.Metadata.EntityElement;
    using Kingdee.BOS.Core.Const;

    [Serializable]
    public class MultiXMLFieldAppearance : MultiLangTextFieldAppearance
    {

        public MultiXMLFieldAppearance()
            : this("")
        {
        }

        public MultiXMLFieldAppearance(string key)
            : base(key)
        {
            this.ElementType = 11;
        }

        /// <summary>
        /// 元素类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(11)]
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
        /// 获取控件类型
        /// </summary>
        /// <returns></returns>
        public override JSONObject CreateEditorControl()
        {
            JSONObject ctlRet = base.CreateEditorControl();
            // Overwrites the kdlangtextfield or kdlangtextarea type chosen by the parent;
            // GetEditorXType reports the same multixmlfield name.
            ctlRet.Put("xtype", "multixmlfield");
            ctlRet.Put("labelWidth", 100);

            // 必须设置可编辑，否则click监听无效
            if (ctlRet.ContainsKey("editable"))
            {
                ctlRet["editable"] = false;
            }
            else
            {
                ctlRet.Put("editable", false);
            }

            return ctlRet;
        }

        public override string GetEditorXType()
        {
            return "multixmlfield";
        }

    }
}
