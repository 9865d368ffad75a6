/*
 * Describes a multi-select organization picker built on the multi-select combo chain.
 * CreateEditorControl runs the full combo and multi-select setup, then sets the organization
 * selector widget and passes SelModle as selmodel. The Field property is redeclared to expose the
 * field as a MulSelOrgListField.
 */
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 多选组织控件
    /// </summary>
    [System.Serializable]
    public class MulSelOrgListFieldAppearance : MulComboFieldAppearance
    {
        /// <summary>
        /// 构造
        /// </summary>
        public MulSelOrgListFieldAppearance()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="key"></param>
        public MulSelOrgListFieldAppearance(string key)
            : base(key)
        {
            this.ElementType = 58;
            // SelModle starts at 0, matching its declared default.
            this.SelModle = 0;
        }

        /// <summary>
        /// 标识类型
        /// </summary>
        [SimpleProperty, DefaultValue(58)]
        public override int ElementType
        {
            get
            {
                // Fixed at 58, whatever the constructor or deserialization assigns.
                return 58;
            }
            set
            {
                base.ElementType = value;
            }
        }

        /// <summary>
        /// 高级查询组织树种类
        /// </summary>
        [SimpleProperty, DefaultValue(0)]
        public int SelModle { get; set; }

        /// <summary>
        /// 字段定义
        /// </summary>
        public new MulSelOrgListField Field
        {
            // Hides the base Field with a typed view. The getter's cast throws when the stored
            // field is some other type, and the setter accepts only a MulSelOrgListField.
            get { return (MulSelOrgListField)base.Field; }
            set { base.Field = value; }
        }

        /// <summary>
        /// 创建编辑控件层数据对象
        /// </summary>
        /// <returns></returns>
        public override JSONObject CreateEditorControl()
        {
            JSONObject ret = base.CreateEditorControl();
            ret.Put("xtype", "kdmultiselorg");
            ret.Put("selmodel", this.SelModle);

            return ret;
        }
    }
}
