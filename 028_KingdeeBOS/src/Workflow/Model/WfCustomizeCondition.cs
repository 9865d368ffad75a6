/*
 * Base row for customizable conditions: optional brackets, a Logic value that joins the row to the
 * next one, and the filter's key and name. Clone gives a shallow copy of the same runtime type.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Workflow.Enumeration;
using Kingdee.BOS.Workflow.Interface;

namespace Kingdee.BOS.Workflow.Model
{
    /// <summary>
    /// 自定义条件基类
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class WfCustomizeCondition : ICustomizeCondition, ICloneable
    {
        /// <summary>
        /// 左括号
        /// </summary>
        [SimpleProperty]
        public string LeftBracket { get; set; }

        /// <summary>
        /// 右括号
        /// </summary>
        [SimpleProperty]
        public string RightBracket { get; set; }

        /// <summary>
        /// Defaults to And, so a row whose Logic is never set is joined to the row after it with
        /// AND.
        /// </summary>
        private ConditionLogic _logic = ConditionLogic.And;
        /// <summary>
        /// 判断逻辑
        /// </summary>
        [SimpleProperty]
        public ConditionLogic Logic
        {
            get { return _logic; }
            set { _logic = value; }
        }

        /// <summary>
        /// 条件过滤器标识
        /// </summary>
        [SimpleProperty]
        public string ConditionKey { get; set; }

        /// <summary>
        /// 条件过滤器名称
        /// </summary>
        [SimpleProperty]
        public string ConditionName { get; set; }

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        public WfCustomizeCondition Clone()
        {
            // MemberwiseClone keeps the runtime type, so cloning a CustomizeConditionRow yields a
            // CustomizeConditionRow.
            return (WfCustomizeCondition)this.MemberwiseClone();
        }
    }
}
