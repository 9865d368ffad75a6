/*
 * Holds a workflow's run settings, which here are only a Cron expression string saying when the
 * flow starts.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.IBPM.Model.Element
{
    /// <summary>
    /// 工作流的执行配置
    /// </summary>
    [Serializable, DataEntityType]
	public class FlowConfig
	{
        /// <summary>
        /// 触发工作流的时间表达式，仅支持Cron
        /// </summary>
		[SimpleProperty]
		public string Cron
		{
			get;
			set;
		}
	}
}
