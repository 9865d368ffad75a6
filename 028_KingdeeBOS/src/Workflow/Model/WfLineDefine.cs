using Kingdee.BOS.Workflow.Interface;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.Model
{
    /// <summary> 连线定义实现 </summary>
    public class WfLineDefine : ILineDefine
    {
        /// <summary> 连线定义内码 </summary>
        public int LineDefineId { get; set; }

        /// <summary> 连线源活动定义内码 </summary>
        public int? SourceActivityId { get; set; }

        /// <summary> 连线目标活动定义内码 </summary>
        public int? TargetActivityId { get; set; }

        /// <summary> 连线名称 </summary>
        public LocaleValue LineName { get; set; }

        /// <summary> 条件表达式列表 </summary>
        public List<ICustomizeCondition> CustomizeConditionList { get; set; }
    }
}
