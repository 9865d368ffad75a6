/*
 * ApproveRouteInfoObj carries one approval-route record for note printing: the workflow route,
 * activity and action objects plus the print data package. Its InfoDataObj exposes an
 * ApproveRouteInfoDataObj that is created once in the constructor and holds a reference back to
 * its owner. Each property of that adapter reads a fixed "ac_approve_"-prefixed field from the
 * owner's DataObject at the moment it is accessed. Assigning a new DataObject therefore changes
 * what the adapter returns, with no need to rebuild it.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Workflow.Models.Chart;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.NotePrinting.Framework.Object
{
    /// <summary>
    /// 套打审批流信息
    /// </summary>
    public class ApproveRouteInfoObj
    {
        /// <summary>
        /// Created once per instance and never replaced, so InfoDataObj hands out the same adapter
        /// for the whole lifetime of the object.
        /// </summary>
        readonly ApproveRouteInfoDataObj DataObjAdapter;

        public ApproveRouteInfoObj()
        {
            // Passing this, rather than the current DataObject, lets the adapter see later
            // assignments to DataObject.
            DataObjAdapter = new ApproveRouteInfoDataObj(this);
        }

        #region 实体属性

        /// <summary>
        /// 套打审批流信息
        /// </summary>
        [Description("套打审批信息")]
        public ApproveRouteInfo ApproveRouteInfo { get; set; }

        /// <summary>
        /// 节点实例信息
        /// </summary>
        [Description("节点实例信息")]
        public ChartActivityInfo ActivityInfo { get; set; }

        /// <summary>
        /// 审批动作
        /// </summary>
        [Description("审批动作")]
        public ChartActionInfo ActionInfo { get; set; }

        /// <summary>
        /// 数据对象
        /// </summary>
        [Description("套打数据包")]
        public DynamicObject DataObject { get; set; }

        #endregion 实体属性

        /// <summary>
        /// 审批流数据
        /// </summary>
        [Description("套打数据包")]
        public ApproveRouteInfoDataObj InfoDataObj
        {
            get
            {
                // Returns the shared live adapter, not a snapshot, so its values follow whatever
                // DataObject holds now.
                return DataObjAdapter;
            }
        }

    }
    /// <summary>
    /// 审批流信息数据包
    /// </summary>
    public class ApproveRouteInfoDataObj
    {
        /// <summary>
        /// Stores the owner rather than its data package, so DataObject may be set after
        /// construction or swapped between reads.
        /// </summary>
        private readonly ApproveRouteInfoObj InfoObj;

        /// <summary>
        /// Every property below indexes the owner's DataObject by field name and casts the result
        /// to string. DataObject must be set before any property is read. A null field value yields
        /// null, and a value that is not a string makes the cast throw InvalidCastException.
        /// </summary>
        public ApproveRouteInfoDataObj(ApproveRouteInfoObj infoObj)
        {
            InfoObj = infoObj;
        }

        /// <summary>
        /// 节点名称
        /// </summary>
        [Description("节点名称")]
        public string ActivityName { get { return (string)InfoObj.DataObject["ac_approve_FActivityName"]; } }

        /// <summary>
        /// 节点状态
        /// </summary>
        [Description("节点状态")]
        public string ActivityStatu { get { return (string)InfoObj.DataObject["ac_approve_FActivityStatu"]; } }

        /// <summary>
        /// 开始节点
        /// </summary>
        [Description("开始节点")]
        public string StartActivity { get { return (string)InfoObj.DataObject["ac_approve_FStartActivity"]; } }

        /// <summary>
        /// 目的节点
        /// </summary>
        [Description("目的节点")]
        public string TargetActivity { get { return (string)InfoObj.DataObject["ac_approve_FTargetActivity"]; } }

        /// <summary>
        /// 动作主题
        /// </summary>
        [Description("动作主题")]
        public string ActionName { get { return (string)InfoObj.DataObject["ac_approve_FActionName"]; } }

        /// <summary>
        /// 处理人
        /// </summary>
        [Description("处理人")]
        public string ReceiverName { get { return (string)InfoObj.DataObject["ac_approve_FReceiverName"]; } }

        /// <summary>
        /// 处理时间
        /// </summary>
        [Description("处理时间")]
        public string CompletedTime { get { return (string)InfoObj.DataObject["ac_approve_FCompletedTime"]; } }

        /// <summary>
        /// 审批项
        /// </summary>
        [Description("审批项")]
        public string ActionResult { get { return (string)InfoObj.DataObject["ac_approve_FActionResult"]; } }

        /// <summary>
        /// 审批意见
        /// </summary>
        [Description("审批意见")]
        public string Disposition { get { return (string)InfoObj.DataObject["ac_approve_FDisposition"]; } }

        /// <summary>
        /// 委托人
        /// </summary>
        [Description("委托人")]
        public string ConsignNames { get { return (string)InfoObj.DataObject["ac_approve_FConsignNames"]; } }

    }
}
