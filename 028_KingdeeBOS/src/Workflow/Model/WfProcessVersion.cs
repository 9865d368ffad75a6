using Kingdee.BOS.Workflow.Interface;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.Model
{
    /// <summary>
    /// WfActivityInstance.PreviousLines looks up LineList by LineDefineId; a null LineList makes
    /// that lookup return an empty list.
    /// </summary>
    public class WfProcessVersion : IProcessVersion
    {
        /// <summary> 流程版本内码 </summary>
        public string ProcessVersionId { get; set; }

        /// <summary> 活动定义集 </summary>
        public IEnumerable<IActivityDefine> ActivityList { get; set; }

        /// <summary> 连线定义集 </summary>
        public IEnumerable<ILineDefine> LineList { get; set; }
    }
}
