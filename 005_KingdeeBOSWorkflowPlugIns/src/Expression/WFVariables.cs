using System;

using Kingdee.BOS;
using Kingdee.BOS.Core.DependencyRules;

namespace Kingdee.BOS.Workflow.PlugIns.Expression
{
    /// <summary>
    /// 工作流变量
    /// </summary>
    public class WFVariables
    {
        /// <summary>
        /// 当前日期
        /// </summary>
        public string CurrentDate { get; set; }

        /// <summary>
        /// 发起人
        /// </summary>
        public string Originator { get; set; }

        /// <summary>
        /// 发起人岗位
        /// </summary>
        public string OriginatorPost { get; set; }

        /// <summary>
        /// 发起人岗位ID
        /// </summary>
        public int OriginatorPostId { get; set; }

        /// <summary>
        /// 上一审批人
        /// </summary>
        public string PreviousApprover { get; set; }

        /// <summary>
        /// 上一审批人岗位
        /// </summary>
        public string PreviousApproverPost { get; set; }

        /// <summary>
        /// 上一审批人岗位ID
        /// </summary>
        public int PreviousApproverPostId { get; set; }

        /// <summary>
        /// 上一审批人结果
        /// </summary>
        public string PreviousActionResult { get; set; }

        /// <summary>
        /// The delegate properties below are written as null when serialized through
        /// DelegateConvert, so they hold no value after deserialization and must be set again
        /// before use.
        /// </summary>
        public string Disposition { get; set; }

        ///<summary>
        /// 获取用户函数
        /// </summary>
        public Func<int, string> GetApprovalActionExecutor { get; set; }

        ///<summary>
        /// 获取用户岗位函数
        /// </summary>
        public Func<int, string> GetApprovalActionExecutorPost { get; set; }

        ///<summary>
        /// 获取夹签人
        /// </summary>
        public Func<int, string> GetApprovalActionExecutors { get; set; }

        ///<summary>
        /// 获取岗位数据函数
        /// </summary>
        public Func<string, BOSDynamicRow> GetPostData { get; set; }

        ///<summary>
        /// 获取岗位数据函数
        /// </summary>
        public Func<int, BOSDynamicRow> GetPostDataById { get; set; }
    }
}
