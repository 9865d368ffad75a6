/*
 * Describes an XML-field appearance whose editor is the kdexpression control with a 100-wide
 * label. The constructor and the ElementType default both carry 53, so a freshly built instance
 * and one restored with default values agree on the element type.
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
    using Kingdee.BOS.Core.CommonFilter;
    using Kingdee.BOS.Core.Metadata.EntityElement;
    using Kingdee.BOS.Core.Const;
    using Kingdee.BOS.Core.DependencyRules;
    using Kingdee.BOS.Resource;
    using Kingdee.BOS.Core.Enums;

    /// <summary>
    /// 函数编辑
    /// </summary>
    [Serializable]
    public class ExpressionFieldAppearance : XMLFieldAppearance
    {
        public ExpressionFieldAppearance()
            : this("")
        {
        }

        public ExpressionFieldAppearance(string key)
            : base(key)
        {
            this.ElementType = 53;
        }

        /// <summary>
        /// 元素类型
        /// </summary>
        [DefaultValue(53)]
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
        /// Starts from the base editor description and then overwrites xtype, so the expression
        /// control replaces whatever type the base chose. GetEditorXType reports the same
        /// kdexpression name.
        /// </summary>
        public override JSONObject CreateEditorControl()
        {
            JSONObject ctlRet = base.CreateEditorControl();
            ctlRet.Put("xtype", "kdexpression");
            ctlRet.Put("labelWidth", 100);
            return ctlRet;
        }

        public override string GetEditorXType()
        {
            return "kdexpression";
        }

    }
}
