/*
 * Carries the parameters for checking a partial recovery: the recovery arguments, the task
 * schedule ID, and the rule and form identifiers to validate.
 */
using Kingdee.BOS.Core.Objects.BackData.Args;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Kingdee.BOS.Core.Objects.BackData.Args
{
    /// <summary>
    /// 部分反归档时校验用的参数对象
    /// </summary>
    [Serializable]
    public class CheckPartRecoverParam
    {
        /// <summary>
        /// 部分反归档时的执行参数
        /// </summary>
        public BackDataPartRecoverArgs PartRecovertArgs { get; set; }

        /// <summary>
        /// 自动化任务ID
        /// </summary>
        public string TaskScheduleId { get; set; }

        /// <summary>
        /// 部分反归档执行时所要验证的方案标识
        /// </summary>
        public List<string> BackRuleIds { get; set; }

        /// <summary>
        /// 部分反归档执行时所要验证的单据标识
        /// </summary>
        public List<string> FormIds { get; set; }

        /// <summary>
        /// 构造方法
        /// </summary>
        public CheckPartRecoverParam()
        {
            // Both lists start empty, so they can be added to directly. PartRecovertArgs stays
            // null until it is assigned.
            this.FormIds = new List<string>();
            this.BackRuleIds = new List<string>();
        }
    }
}
