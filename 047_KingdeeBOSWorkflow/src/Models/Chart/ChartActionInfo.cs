using System;

namespace Kingdee.BOS.Workflow.Models.Chart
{
    [Serializable]
    public class ChartActionInfo :IComparable
    {
        /// <summary>
        /// 节点实例Id
        /// </summary>
        [System.ComponentModel.Description("节点实例内码")]
        public String ActInstId { get; set; }

        /// <summary>
        /// 待办名称
        /// </summary>
        [System.ComponentModel.Description("待办任务名称")]
        public String Title { get; set; }

        /// <summary>
        /// 执行人
        /// </summary>
        [System.ComponentModel.Description("接受人")]
        public String Receivers { get; set; }

        /// <summary>
        /// 接收人
        /// </summary>
        [System.ComponentModel.Description("接收人名称")]
        public String ReceiverName { get; set; }

        /// <summary>
        /// 接收时间
        /// </summary>
        [System.ComponentModel.Description("接收时间")]
        public DateTime ReceiveTime { get; set; }

        /// <summary>
        /// 完成时间
        /// </summary>
        [System.ComponentModel.Description("完成时间")]
        public DateTime? CompleteTime { get; set; }

        /// <summary>
        /// 执行动作
        /// </summary>
        [System.ComponentModel.Description("审批项")]
        public String ActionResult { get; set; }

        /// <summary>
        /// 执行动作Id
        /// </summary>
        [System.ComponentModel.Description("审批项内码")]
        public String ActionResultId { get; set; }

        /// <summary>
        /// 审批意见
        /// </summary>
        [System.ComponentModel.Description("审批意见")]
        public String DisPosition { get; set; }

        /// <summary>
        /// 电子签名
        /// </summary>
        [System.ComponentModel.Description("电子签名")]
        public byte[] MobileEsignature { get; set; }

        /// <summary>
        /// 是否完成
        /// </summary>
        [System.ComponentModel.Description("是否完成")]
        public Boolean IsCompleted { get; set; }

        /// <summary>
        /// 委托人名称
        /// </summary>
        [System.ComponentModel.Description("委托人名称")]
        public String ConsignNames { get; set; }

        /// <summary>
        /// 审批任务编号
        /// </summary>
        [System.ComponentModel.Description("审批任务编号")]
        public String ApprovalAssignId { get; set; }

        /// <summary>
        /// 设备号
        /// </summary>
        [System.ComponentModel.Description("设备号")]
        public String DeviceId { get; set; }

        /// <summary>
        /// 客户端类型名称
        /// </summary>
        [System.ComponentModel.Description("客户端类型名称")]
        public String ClientTypeName { get; set; }
        
        /// <summary>
        /// 待办任务编号
        /// </summary>
        [System.ComponentModel.Description("待办任务编号")]
        public String AssignId { get; set; }

        /// <summary>
        /// 审批意见附件数
        /// </summary>
        [System.ComponentModel.Description("审批意见附件数")]
        public Int32 WFAttachCount { get; set; }

        /// <summary>
        /// 审批上显示超时处理失败日志
        /// </summary>
        [System.ComponentModel.Description("审批上显示超时处理失败日志")]
        public Boolean IsActionEventLog { get; set; }

        /// <summary>
        /// Orders by completion time, earliest first; a non-ChartActionInfo always sorts before
        /// this one.
        /// </summary>
        /// <summary>
        /// 没有任何可显示内容（标题、处理人、审批结果、意见都为空）的明细
        /// </summary>
        public bool IsEmpty()
        {
            return string.IsNullOrWhiteSpace(Title) && string.IsNullOrWhiteSpace(Receivers) && string.IsNullOrWhiteSpace(ReceiverName)
                && string.IsNullOrWhiteSpace(ActionResult) && string.IsNullOrWhiteSpace(DisPosition);
        }

        public int CompareTo(object obj)
        {
            if (obj is ChartActionInfo)
            {
                var actionInfo = obj as ChartActionInfo;
                // Null times count as later than any set time.
                if (CompleteTime.HasValue != actionInfo.CompleteTime.HasValue)
                    return CompleteTime.HasValue ? -1 : 1;
                // With lifted nullable comparison, any null CompleteTime makes this false, so null
                // times count as later.
                if (actionInfo.CompleteTime > CompleteTime)
                    return -1;
                // Two null times compare equal here; a null against a value is handled above.
                if (actionInfo.CompleteTime == CompleteTime)
                    return 0;
                return 1;
            }
            else
                return -1;
        }
    }
}
