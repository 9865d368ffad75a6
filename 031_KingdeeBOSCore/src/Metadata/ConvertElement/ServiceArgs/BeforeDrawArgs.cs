/*
 * Carries a conversion rule and the target object into the step before the draw, plus a
 * CustomParams dictionary for extra values; every member has a public setter.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs
{
    /// <summary>
    /// 转换拉式禁忌符插入之前的参数对象
    /// </summary>
    [Serializable]
    public class BeforeDrawArgs
    {
        /// <summary>
        /// 转换拉式禁忌符插入之前的参数对象
        /// </summary>
        /// <param name="rule">转换规则</param>
        /// <param name="targetDataObject">下单据对象</param>
        public BeforeDrawArgs(ConvertRuleElement rule, DynamicObject targetDataObject)
        {
            this.ConvertRule = rule;
            this.TargetDataObject = targetDataObject;
            // CustomParams always starts as a new empty dictionary, so callers can add keys right
            // away. Because the class is marked [Serializable], a value in it that is not
            // serializable makes a formatter that honours that attribute fail.
            this.CustomParams = new Dictionary<string, object>();
        }

        /// <summary>
        /// 规则
        /// </summary>
        public ConvertRuleElement ConvertRule { get; set; }

        /// <summary>
        /// 源单单据对象（下游单据对象）
        /// </summary>
        public DynamicObject TargetDataObject { get; set; }

        /// <summary>
        /// 自定义参数
        /// </summary>
        public Dictionary<string, object> CustomParams { get; set; }
    }
}
