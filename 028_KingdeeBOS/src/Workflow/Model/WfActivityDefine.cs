using Kingdee.BOS.Workflow.Interface;

namespace Kingdee.BOS.Workflow.Model
{
    /// <summary> 活动定义实现 </summary>
    public class WfActivityDefine : IActivityDefine
    {
        /// <summary> 活动定义内码 </summary>
        public int ActivityDefineId { get; set; }
        /// <summary> 活动名称 </summary>
        public LocaleValue ActivityName { get; set; }
    }
}
