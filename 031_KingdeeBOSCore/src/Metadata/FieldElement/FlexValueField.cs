/*
 * Defines a base-data field whose lookup opens the BOS_FLEXVALUE_SELECT list instead of the
 * generic list. GetLookUpListParameter builds a 400 by 300 lookup list parameter filtered by the
 * configured LookUpObjectID. When a control field is set and the model is not a common-filter
 * model, it also filters by the parent value read from the active row. Every value placed in that
 * filter text passes through EscapeSqlValue, and the display field name is fixed to FName.
 */
namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using Kingdee.BOS;
    using Kingdee.BOS.JSON;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Util;
    using Kingdee.BOS.Orm.Metadata.DataEntity;
    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Core.CommonFilter;
    using Kingdee.BOS.Core.List;
    using Kingdee.BOS.Core.Const;
    using Kingdee.BOS.Core.Metadata.EntityElement;
    using Kingdee.BOS.Core.DependencyRules;
    using Kingdee.BOS.Resource;

    /// <summary>
    /// 辅助资料字段
    /// </summary>
    [Serializable]
    public class FlexValueField : BaseDataField
    {

        public FlexValueField()
            : this("")
        {
        }

        public FlexValueField(string key)
            : base(key)
        {
            // The lookup type is set to flex value before the element type, so every instance,
            // including one from the parameterless constructor, looks up this kind of data.
            this.LookUpType = LookUpObject.LookUpType_FlexValue;
            this.ElementType = 49;
        }

        /// <summary>
        /// 元素类型
        /// </summary>
        [DefaultValue(49)]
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
        /// 获取列表F7参数，覆盖基类的值，加上辅助资料类别的条件
        /// </summary>
        /// <param name="model"></param>
        /// <param name="activeRow"></param>
        /// <returns></returns>
        public override DynamicFormShowParameter GetLookUpListParameter(IDynamicFormModel model, DynamicObject activeRow)
        {
            DynamicFormShowParameter result = null;
            string noF7Msg = ResManager.LoadKDString("没有正确配置引用的基础资料，无法进行检索！请到BOS设计器中配置。", "002022030011770", SubSystemType.BOS);
            // A field with no lookup object configured cannot build a list, so the localized
            // message is raised as a plain Exception before any parameter is created.
            if (this.LookUpObject == null)
            {
                throw new Exception(noF7Msg);
            }
            result = new ListShowParameter();
            ((ListShowParameter)result).IsLookUp = true;
            result.FormId = "BOS_FLEXVALUE_SELECT";
            result.Height = 300;
            result.Width = 400;

            // 增加默认过滤
            string filter = string.Format("FId = '{0}'", EscapeSqlValue(LookUpObjectID));
            // 如果是树形列表，应该防止有什么特殊情况，所以加上父ID为指定ID的值
            if (!string.IsNullOrEmpty(this.ControlFieldKey) && !(model is ICommonFilterModel))
            {
                BOSDynamicRow source = this.GetDynamicRow(model, activeRow);
                filter = string.Format("{0} AND FParentId = '{1}'", filter, EscapeSqlValue(source.GetFieldValue(this.ControlFieldKey)));
            }
            ((ListShowParameter)result).ListFilterParameter.Filter = filter;

            return result;
        }

        public override string SrcDisplayFieldName
        {
            // Returns FName whatever was assigned; the setter still hands the value to the base
            // property.
            get
            {
                return "FName";
            }

            set
            {
                base.SrcDisplayFieldName = value;
            }
        }

        /// <summary>
        /// 转义SQL文本中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSqlValue(object value)
        {
            // Convert.ToString on a null object gives an empty string, so null becomes an empty
            // literal. Every single quote is doubled, so it's becomes it''s.
            string text = Convert.ToString(value);
            return text == null ? string.Empty : text.Replace("'", "''");
        }
    }
}
