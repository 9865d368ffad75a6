/*
 * Turns a workflow's chart activity list into a flat list of approval rows for the mobile client,
 * and serializes the whole result with Json.NET. The constructor runs BuildPathData once, so Data
 * is fixed at creation and only Message and Result can be changed afterwards. Each row is either
 * one row for a whole idle node or one row per handled action.
 */
using Kingdee.BOS.Workflow.Kernel;
using Kingdee.BOS.Workflow.Models.Chart;
using Kingdee.BOS.Workflow.Models.Mobile;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Workflow.Models
{
    /// <summary>
    /// Result envelope for the document path query; ConvertDataToJson writes its Message, Result
    /// and Data properties as JSON.
    /// </summary>
    public class DealDocumentPathModel : IMobileJsonConvert
    {
        /// <summary>
        /// 消息
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 返回结果
        /// </summary>
        public int Result { get; set; }

        /// <summary>
        /// One entry per node or per action, kept in the order of the incoming router list.
        /// </summary>
        public List<ApprovalDetail> Data { get; set; }

        /// <summary>
        /// routerList must not be null, because BuildPathData enumerates it directly.
        /// </summary>
        public DealDocumentPathModel(string msg, int result, List<ChartActivityInfo> routerList)
        {
            this.Message = msg;
            this.Result = result;
            this.Data = BuildPathData(routerList);
        }

        /// <summary>
        /// An idle node where no action is complete yields one row whose DealPerson and
        /// DealPersonID join every receiver with commas; for receivers A and B that is "A,B". Other
        /// nodes yield one row per action.
        /// </summary>
        private List<ApprovalDetail> BuildPathData(List<ChartActivityInfo> routers)
        {
            List<ApprovalDetail> details = new List<ApprovalDetail>();
            foreach (ChartActivityInfo chart in routers)
            {
                //任务节点如果没有任何处理人信息，也不是发起节点，那么不报错，数据为空即可
                if (chart.ActivityStateType == MapStateResult.Idled && !chart.ActionDetails.Any(t => t.IsCompleted))
                {
                    // This row carries only node and receivers; date, action and comment stay
                    // null.
                    ApprovalDetail detail = new ApprovalDetail();
                    detail.NodeName = chart.ActivityName;
                    detail.DealPerson = string.Join(",", chart.ActionDetails.Select(t => t.ReceiverName));
                    detail.DealPersonID = string.Join(",", chart.ActionDetails.Select(t => t.Receivers));

                    details.Add(detail);
                    continue;
                }
                // An idle node that reaches this loop has at least one completed action, so all of
                // its actions are listed, including pending ones. Any other node lists only its
                // completed actions.
                foreach (ChartActionInfo action in chart.ActionDetails)
                {
                    if (chart.ActivityStateType == MapStateResult.Idled || action.IsCompleted)
                    {
                        ApprovalDetail detail = new ApprovalDetail();
                        detail.NodeName = chart.ActivityName;
                        detail.DealPerson = action.ReceiverName;
                        detail.DealPersonID = action.Receivers;
                        // The date uses 24-hour time; an action with no completion time leaves
                        // DealDate null.
                        detail.DealDate = action.CompleteTime.HasValue ? action.CompleteTime.Value.ToString("yyyy-MM-dd HH:mm:ss") : default(string);
                        detail.DealName = action.ActionResult;
                        detail.DealComment = action.DisPosition;

                        details.Add(detail);
                    }
                }
            }
            return details;
        }
        /// <summary>
        /// 转换为Json字符串
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public string ConvertDataToJson(BillMobileDataConfig config)
        {
            // The config argument is not read here.
            return JsonConvert.SerializeObject(this);
        }
    }

    public class ApprovalDetail
    {
        /// <summary>
        /// 处理节点
        /// </summary>
        public string NodeName { get; set; }
        /// <summary>
        /// 处理人
        /// </summary>
        public string DealPerson { get; set; }
        /// <summary>
        /// 处理人ID
        /// </summary>
        public string DealPersonID { get; set; }
        /// <summary>
        /// 处理时间
        /// </summary>
        public string DealDate { get; set; }
        /// <summary>
        /// 处理动作
        /// </summary>
        public string DealName { get; set; }
        /// <summary>
        /// 处理意见
        /// </summary>
        public string DealComment { get; set; }
    }
}
