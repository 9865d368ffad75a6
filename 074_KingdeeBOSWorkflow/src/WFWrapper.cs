/*
 * Exposes approval values of the current action event for workflow variables and messages, reading
 * everything from the ActionEventContext passed to the constructor. Most originator, approver,
 * executor and URL members are virtual and return empty strings in this class. The context-based
 * members here supply activity names, the action result and disposition, post data, and the
 * back-tracking through earlier activity instances. The back-tracking helpers parse the activity
 * instance's BackActivityInstanceIds, a comma-separated list of instanceId:activityId pairs, and
 * the protected helpers are building blocks for derived types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Elements.Wrappers;
using Kingdee.BOS.Workflow.Engine;
using Kingdee.BOS.Workflow.Kernel;
using Kingdee.BOS.Workflow.Providers;


namespace Kingdee.BOS.Workflow
{
    /// <summary>
    /// 向审批岗位发送审批单据时，我们需要实现一个将单据自动封装到工作流变量中的对象
    /// </summary>
    /// <remarks>
    /// <para>
    /// WF、BO三者之间虽然在底分离，但在WF和BO消息相互得到对方的强类型的发送消息的参数类型具有一致性。
    /// 与WF中流程实例id对应的表头信息：
    /// </para>
    /// <list type="table">
    /// <listheader>
    /// <term>wf属性</term>
    /// <description>类型</description>
    /// </listheader>
    /// <item>
    /// <term>Originator</term>
    /// <description>人员编码</description>
    /// </item>
    /// <item>
    /// <term>OriginatorPost</term>
    /// <description>审批岗位编码</description>
    /// </item>
    /// <item>
    /// <term>OriginatorOrg</term>
    /// <description>组织编码</description>
    /// </item>
    /// <item>
    /// <term>CurrentApprover</term>
    /// <description>人员编码</description>
    /// </item>
    /// <item>
    /// <term>PreviousApprover</term>
    /// <description>人员编码</description>
    /// </item>
    /// <item>
    /// <term>ApprovalUrl</term>
    /// <description>审批的单据完整URL，该URL将会被嵌入到审批流任务邮件中</description>
    /// </item>
    /// <item>
    /// <term>MulLangApprovalUrl</term>
    /// <description>多语言审批URL(目前多语言处理只对邮件的主题有效)</description>
    /// </item>
    /// </list>
    /// <para>
    /// 与WF中流程实例id对应的表头信息：
    /// </para>
    /// <list type="table">
    /// <listheader>
    /// <term>wf属性</term>
    /// <description>类型</description>
    /// </listheader>
    /// <item>
    /// <term>ActionResult</term>
    /// <description>变量中以string传入</description>
    /// </item>
    /// <item>
    /// <term>PreviousActionResult</term>
    /// <description>变量中以string传入</description>
    /// </item>
    /// <item>
    /// <term>Disposition</term>
    /// <description>变量中以string传入</description>
    /// </item>
    /// </list>
    /// </remarks>
    public class WFWrapper
    {
        /// <summary>
        /// 记忆变量名称
        /// </summary>
        public const string VAR_KEY = "WF";

        /// <summary>
        /// 审批结果名称
        /// </summary>
        public const string KEY_ActionResult = "ActionResult";

        /// <summary>
        /// 审批处理意见
        /// </summary>
        public const string KEY_Disposition = "Disposition";

        /// <summary>
        /// 审批的单据完整URL，该URL将会被嵌入到审批流任务邮件中
        /// </summary>
        public const string KEY_ApprovalUrl = "ApprovalUrl";
        /// <summary>
        /// 多语言审批URL
        /// </summary>
        public const string KEY_MulLangApprovalUrl = "MulLangApprovalUrl";

        /// <summary>
        /// 变量的key: wf.CurrentApprover
        /// </summary>
        public const string KEY_CurrentApprover = "CurrentApprover";
        /// <summary>
        /// 变量的Key:wf.RealApprover
        /// </summary>
        public const string KEY_RealApprover = "RealApprover";
        /// <summary>
        /// 变量的key: wf.PreviousApprover
        /// </summary>
        public const string KEY_PreviousApprover = "PreviousApprover";

        /// <summary>
        /// 是否执行前
        /// </summary>
        protected bool _isPre;

        /// <summary>
        /// 业务上下文
        /// </summary>
        protected ActionEventContext _context;

        /// <summary>
        /// 构造审批流随单据一起发送的信息对象
        /// </summary>
        /// <param name="ctx">业务上下文</param>
        public WFWrapper(ActionEventContext ctx)
            : this(ctx, false)
        { }

        /// <summary>
        /// Written by SetPreExecutePreviousApproverPost and protected so derived types can read it;
        /// this class only writes it.
        /// </summary>
        protected string _previousApproverPost = "";

        /// <summary>
        /// 构造审批流随单据一起发送的信息对象
        /// </summary>
        /// <param name="ctx">业务上下文</param>
        /// <param name="isPreExecute">当前是否执行审批行为保存之前的事件</param>
        public WFWrapper(ActionEventContext ctx, bool isPreExecute)
        {
            _context = ctx;
            // _isPre records whether the wrapper was built before the approval action is saved;
            // the single-argument constructor passes false.
            _isPre = isPreExecute;

        }
        /// <summary>
        /// 当前时间
        /// </summary>
        public string CurrentDate
        {
            get
            {
                // Uses the server's local date in the current culture's long date format, not a
                // value from the workflow context.
                string currentDate = System.DateTime.Now.ToLongDateString();
                return currentDate;
            }
        }

        /// <summary>
        /// 流程名称
        /// </summary>
        /// <remarks>
        /// 运行时不可用
        /// 当前流程实例对应的表头处理器结果中包含
        /// </remarks>
        public virtual string ProcName
        {
            get
            {
                // Asks the WorkflowData service for the name of the process instance held in the
                // context.
                string name = ServiceProvider.WorkflowData.GetProcessName(_context.BOSContext, _context.ProcessInstanceId);
                return name;
            }
        }

        /// <summary>
        /// 当前活动名称
        /// </summary>
        public string CurrentActivityName
        {
            get
            {
                // Display names are localized, and the current user's locale LCID picks the text.
                string returnValue = _context.Activity.Activity.DisplayName[_context.BOSContext.UserLocale.LCID];
                return returnValue;
            }
        }

        /// <summary>
        /// 申请人(当前人员的编码),开始活动
        /// </summary>
        /// <remarks>
        /// 运行时不可用
        /// </remarks>
        public virtual string Originator
        {
            get
            {
                // Originator, originator post and originator org have no source in this class and
                // return empty strings.
                return "";
            }
        }


        /// <summary>
        /// 申请人(当前人员的审批编码),开始活动
        /// </summary>
        /// <remarks>
        /// 运行时不可用
        /// </remarks>
        public virtual string OriginatorPost
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// 申请人所在的组织(当前人员的组织编码),开始活动
        /// </summary>
        /// <remarks>
        /// 运行时不可用
        /// </remarks>
        public virtual string OriginatorOrg
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// 当前审批人(当前人员的编码)
        /// </summary>
        public virtual string CurrentApprover
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// 前一个审批人(当前人员的编码)
        /// </summary>
        public virtual string PreviousApprover
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// 前一个审批人的审批岗位(当前人员的审批编码)
        /// </summary>
        /// <remarks>
        /// 运行时不可用
        /// </remarks>
        public virtual string PreviousApproverPost
        {
            get
            {
                return "";
            }
        }

        public BOSDynamicRow GetPostData(string postNumber)
        {
            // Post data comes from the WorkflowData service, using the given post number and the
            // current BOS context.
            return ServiceProvider.WorkflowData.GetPostData(this._context.BOSContext, postNumber);
        }


        /// <summary>
        /// 执行动作前设置审批岗位值
        /// </summary>
        /// <param name="previousApproverPost">审批岗位</param>
        public virtual void SetPreExecutePreviousApproverPost(string previousApproverPost)
        {
            // This only records the post; PreviousApproverPost in this class still returns an
            // empty string.
            _previousApproverPost = previousApproverPost;
        }

        /// <summary>
        /// 获取活动实例（或活动）的审批执行人
        /// </summary>
        /// <param name="activityId">活动ID</param>
        /// <returns>载入处理过的变量值</returns>
        public virtual string GetApprovalActionExecutor(int activityId)
        {
            return "";
        }

        /// <summary>
        /// 获取活动实例（或活动）的审批执行岗位
        /// </summary>
        /// <param name="activityId">活动ID</param>
        /// <returns>载入处理过的变量值</returns>    
        public virtual string GetApprovalActionExecutorPost(int activityId)
        {
            return "";
        }

        /// <summary>
        /// 获取一个活动实例（或活动）的当前执行者集合（多个人员编码）
        /// </summary>
        /// <param name="activityId">活动ID</param>
        /// <returns>载入处理过的变量值</returns>
        public virtual string GetApprovalActionExecutors(int activityId)
        {
            return "";
        }

        /// <summary>
        /// 获取一个活动实例（或活动）的当前执行岗位集合（多个人员编码）
        /// </summary>
        /// <param name="activityId">活动ID</param>
        /// <returns>载入处理过的变量值</returns>
        public virtual string GetApprovalActionExecutorPosts(int activityId)
        {
            return "";
        }

        /// <summary>
        /// 审批指派类型员工编码
        /// </summary>
        public virtual string Disposition
        {
            get
            {
                object value;
                // TryGetValue leaves value null when the key is missing, so a missing or null
                // disposition yields an empty string.
                _context.TryGetValue(WFWrapper.KEY_Disposition, out value);
                return (value != null) ? value.ToString() : "";
            }
        }

        ///<summary>
        ///审批指派类型
        ///</summary>
        public virtual string AssignResultName
        {
            get
            {
                // In this class it returns the same text as ActionResult.
                return this.ActionResult;
            }
        }

        ///<summary>
        ///审批指派类型id
        ///</summary>
        public virtual string ActionResult
        {
            get
            {
                object value;
                _context.TryGetValue(WFWrapper.KEY_ActionResult, out value);
                // Uses the same lookup as Disposition, keyed by KEY_ActionResult; a value that is
                // not a string is turned into text with ToString.
                return (value != null) ? value.ToString() : "";
            }
        }

        /// <summary>
        /// 前一个岗位的审批指派类型id(当前人员的审批编码)
        /// </summary>
        public virtual string PreviousActionResult
        {
            get
            {
                // This class keeps no separate previous result, so it returns the current
                // ActionResult.
                return this.ActionResult;
            }
        }

        /// <summary>
        /// 获得 指派标识的审批类型名称
        /// </summary>
        /// <param name="assignResultId">标识的审批类型名称的编码</param>
        /// <returns></returns>
        /// <remarks>运行时不可用</remarks>
        public virtual string GetApprovalAssignItem(string assignResultId)
        {
            return "";
        }



        /// <summary>
        /// 获得 活动实例（或活动）的显示名称
        /// </summary>
        /// <param name="activityId">活动ID</param>
        /// <returns>活动实例（或活动）的显示名称</returns>
        public virtual string GetActivityName(int activityId)
        {
            // Another activity is looked up among the process's activities; an unknown id gives an
            // empty string.
            if (activityId != _context.ActivityId)
            {
                ActivityWrap activity = _context.Process.MapStates.OfType<ActivityWrap>().FirstOrDefault(ms => ms.MapStateId == activityId);
                return activity == null ? "" : activity.Activity.DisplayName[_context.BOSContext.UserLocale.LCID];
            }
            // The current activity's name comes straight from the context without searching the
            // process.
            return _context.Activity.Activity.DisplayName[_context.BOSContext.UserLocale.LCID];
        }

        /// <summary>
        /// 根据活动获取活动实例（如果与当前活动相同则直接获取）
        /// </summary>
        /// <param name="activityId">活动ID</param>
        protected string GetBackActInstId(int activityId)
        {
            // The current activity maps directly to the current instance id, without reading the
            // back list.
            if (activityId == _context.ActivityId)
            {
                return _context.ActivityInstanceId;
            }
            // Entries that do not split into exactly two parts are skipped, and the last match
            // wins. For example, "a1:10,a2:20,a3:10" with activityId 10 gives "a3", and activityId
            // 30 gives an empty string.
            string[] backActInstIds = _context.ActivityInstance.BackActivityInstanceIds.Split(',');
            string backActInstId = backActInstIds.Select(backId => backId.Split(':')).Where(temp =>
                    {
                        return temp.Length == 2 && temp[1] == activityId.ToString();
                    }).Select(temp => temp[0]).LastOrDefault();

            return backActInstId ?? "";
        }

        /// <summary>
        /// 根据当前流程实例ID重新生成上一级审批（屏蔽抄送和其他不需要审批的活动）
        /// </summary>
        protected string GetLastInteractiveActInstId(out int previousActId)
        {
            // Whenever no previous interactive instance is found, previousActId stays 0 and the
            // result is empty.
            previousActId = 0;
            string activityInstanceId = string.Empty;
            //如果是同意时候
            if (_context.ActivityInstance.Result == MapStateResult.Completed)
            {
                // The current instance and its map state id are returned as the previous step.
                activityInstanceId = _context.ActivityInstance.StateInstanceId;
                previousActId = _context.ActivityInstance.MapStateId;
                return activityInstanceId;
            }
            //得到可以回退的活动实例
            string backInstIds = _context.ActivityInstance.BackActivityInstanceIds;
            // A blank back list means no earlier step exists, so the result stays empty and
            // previousActId stays 0.
            if (string.IsNullOrWhiteSpace(backInstIds))
            {
                return activityInstanceId;
            }
            //获取交互式活动集合
            HashSet<int> mustBackIds = new HashSet<int>(_context.Activity.Activity.GetInteractiveActivityIds(_context.Process.Process));

            // Scanning from the end finds the most recent instance whose activity is in the
            // interactive set; for example, "a1:10,a2:20" with only activity 10 interactive gives
            // "a1" and previousActId 10.
            string[] instIds = _context.ActivityInstance.BackActivityInstanceIds.Split(',');
            for (int i = instIds.Length - 1; i >= 0; i--)
            {
                string instId = instIds[i];
                string[] singleId = instId.Split(':');
                // Entries without exactly one colon, or with a blank activity part, are skipped.
                if (singleId.Length == 2 && !string.IsNullOrWhiteSpace(singleId[1]))
                {
                    int tempId = Convert.ToInt32(singleId[1]);
                    if (mustBackIds.Contains(tempId))
                    {
                        previousActId = tempId;
                        activityInstanceId = singleId[0];
                        break;
                    }
                }
            }
            return activityInstanceId;
        }

        /// <summary>
        /// 判断一个活动是否有交互性动作
        /// </summary>
        /// <param name="activityId"></param>
        /// <returns></returns>
        protected bool ActivityHasInteractive(int activityId)
        {
            bool returnValue = false;

            // Only activity map states are checked, so an unknown id or a non-activity state gives
            // false; the matching event found by the helper is discarded.
            IMapState tempMapSatete = _context.Process.MapStates.FirstOrDefault(ms => ms.MapStateId == activityId);
            ActionEvent act = null;
            if (tempMapSatete != null && tempMapSatete is ActivityWrap)
            {
                // Delegates to WorkflowAttributeHelper, which inspects the
                // ActionEventTypeAttribute on each action event's class.
                returnValue = WorkflowAttributeHelper.HasInteractiveActionEvent((ActivityWrap)tempMapSatete, out act);
            }

            return returnValue;
        }

        /// <summary>
        /// 审批的单据完整URL
        /// 该URL将会被嵌入到审批流任务邮件中
        /// </summary>
        /// <remarks>运行时不可用</remarks>
        public virtual string ApprovalUrl
        {
            get
            {
                return "";
            }
        }
        /// <summary>
        /// 审批URL
        /// </summary>
        /// <remarks>运行时不可用</remarks>
        /// <param name="lcid"></param>
        /// <returns></returns>
        public virtual string MulLangApprovalUrl(int lcid)
        {
            return "";
        }
    }
}
