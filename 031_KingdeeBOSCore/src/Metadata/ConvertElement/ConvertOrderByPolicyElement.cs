/*
 * A serializable convert-rule policy element that records a single field to sort by. It names the
 * runtime type that carries out the policy as an assembly-qualified string and reports a fixed
 * order number. The constructors just pass through to the base policy element.
 */
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.Metadata.ConvertElement
{
    /// <summary>
    /// 转换算法--按字段排序定制项 
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class ConvertOrderByPolicyElement : ConvertPolicyElement
    {
        public ConvertOrderByPolicyElement() : base()
        {
        }

        public ConvertOrderByPolicyElement(string key) : base(key)
        { }

        public ConvertOrderByPolicyElement(ConvertRuleElement rule): base(rule)
        { }

        /// <summary>
        /// 排序字段
        /// </summary>
        [SimpleProperty]
        public string OrderByField { get; set; }

        public override string ConvertPolicyTypeName
        {
            // The string is in "type name, assembly name" form; the type itself is not referenced
            // here.
            get { return "Kingdee.BOS.App.Core.Convertible.ConvertOrderByPolicy,Kingdee.BOS.App.Core"; }
        }

        /// <summary>
        /// 优先级次序。
        /// 按照优先级次序依次执行。数字越小越先处理。
        /// </summary>
        public override int OrderNo
        {
            // Fixed at 5 with no setter, so every instance takes the same place in the policy
            // order.
            get { return 5; }
        }
    }
}
