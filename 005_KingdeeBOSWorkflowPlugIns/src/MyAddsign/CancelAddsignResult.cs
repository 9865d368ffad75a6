/*
 * Plain data holders with no logic: CancelAddsignResult reports a success flag, a failure message
 * and an assignment id, and holds an array of AddsignItem entries, each giving an add-sign task
 * id, its receiver, a type string and whether it belongs to the original approver.
 */
namespace Kingdee.BOS.Workflow.PlugIns.MyAddsign
{
    public class CancelAddsignResult
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsSuccess { get; set; }

        public string AssignId { get; set; }

        /// <summary>
        /// 表示失败的原因
        /// </summary>
        public string Message { get; set; }

        public AddsignItem[] Addsigns { get; set; }
    }

    public class AddsignItem
    {
        /// <summary>
        /// 加签任务ID
        /// </summary>
        public string AddsignAssignId { get; set; }

        /// <summary>
        /// 是否原审批人加签任务
        /// </summary>
        public bool IsOrigin { get; set; }

        /// <summary>
        /// 处理人
        /// </summary>
        public string ReceiverId { get; set; }

        public string AddsignType { get; set; }
    }
}
