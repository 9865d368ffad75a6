using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Workflow.Models.NotePrint;
using System.ComponentModel;

namespace Kingdee.BOS.NotePrinting.Framework.Object
{
    /// <summary>
    /// 流程节点数据
    /// </summary>
    public class ProcessNodeObj
    {
        /// <summary>
        /// 节点内码
        /// </summary>
        [Description("节点内码")]
        public int ActivityId { get { return ActivityAssign.ActivityId; } }

        /// <summary>
        /// 流程实例信息
        /// </summary>
        [Description("流程实例信息")]
        public NotePrintProcessInstance ProcessInstance { get; set; }
        /// <summary>
        /// 节点实例信息
        /// </summary>
        [Description("节点信息")]
        public NotePrintAssign ActivityAssign { get; set; }

        /// <summary>
        /// 套打数据包
        /// </summary>
        [Description("套打数据包")]
        public DynamicObject DataObject { get; set; }
    }
}
