/*
 * Link-entity policy element. Besides the base rule data, it holds a list of field mappings and a
 * control entity key. It names its handler class through ConvertPolicyTypeName and reports OrderNo
 * 1, the lowest of the policy elements shown.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.ObjectModel;
namespace Kingdee.BOS.Core.Metadata.ConvertElement
{
    /// <summary>
    /// 单据转换类-单据转换类+想要转换为目标单据类;
    /// 只能作为转换规则的隐式转换策略。
    /// 该类定义了在当前转换规则下多分录关联关系，即拆单/并单规则。
    /// </summary>
    [Serializable, DataEntityType]
    public class LinkEntityPolicyElement : ConvertPolicyElement
    {

        /// <summary>
        /// The field initializer creates this list, so every constructor leaves it empty, while
        /// ControlEntityKey stays null until set. The setter accepts any collection, including
        /// null.
        /// </summary>
        private Collection<FieldMapElement> _fieldMaps = new Collection<FieldMapElement>();

        /// <summary>
        /// 构造LinkEntityPolicyElement对象。
        /// </summary>
        public LinkEntityPolicyElement() { }

        /// <param name="key">转换规则标识</param>
        public LinkEntityPolicyElement(string key) : base(key) { }

        ///<param name="rule">转换规则Element</param>
        public LinkEntityPolicyElement(ConvertRuleElement rule) : base(rule) { }

        /// <summary>
        /// 字段映射列表
        /// </summary>
        [CollectionProperty]
        public Collection<FieldMapElement> FieldMaps
        {
            get { return this._fieldMaps; }
            set { _fieldMaps = value; }
        }

        /// <summary>
        /// 策略处理的全限定类名。
        /// </summary>
        public override string ConvertPolicyTypeName
        {
            get
            {
                return "Kingdee.BOS.App.Core.Convertible.LinkEntityPolicy,Kingdee.BOS.App.Core";
            }
        }



        /// <summary>
        /// 控制实体标识
        /// </summary>
        [SimpleProperty]
        public string ControlEntityKey { get; set; }

        /// <summary>
        /// 执行层级顺序号
        /// </summary>
        public override int OrderNo
        {
            get { return 1; }
        }
    }
}
