using Kingdee.BOS.IBPM.Model.Element;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.IBPM.Model.Runtime
{
    /// <summary>
    /// 活动实例上下文
    /// </summary>
    public class ActInstContext
    {
        /// <summary>
        /// 流程实例
        /// </summary>
        public ProcInstContext ProcInstContext { get; set; }

        /// <summary>
        /// 节点定义
        /// </summary>
        public ActivityInstance ActInst { get; set; }
    }

}
