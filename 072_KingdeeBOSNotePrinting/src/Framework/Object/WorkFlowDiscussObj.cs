using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Workflow.Models.Msg;
using System.ComponentModel;

namespace Kingdee.BOS.NotePrinting.Framework.Object
{
    /// <summary>
    /// 流程讨论记录对象
    /// </summary>
    public class WorkFlowDiscussObj
    {
        /// <summary>
        /// 讨论记录
        /// </summary>
        [Description("讨论记录")]
        public WfDiscuss Discuss { get; set; }

        /// <summary>
        /// 套打数据包
        /// </summary>
        [Description("套打数据包")]
        public DynamicObject DataObject { get; set; }
    }
}
