/*
 * Holds the state used to pick the next handler of a workflow task (context, assignment, process
 * and activity definitions) and derives capability flags from it. Most setters are protected, so a
 * derived wrapper fills them before the flags are read. ActivityCanReject and
 * ActivityCanSpecifyNext read different settings for ECN processes than for other process types.
 * The default reject target and the user's first posts are looked up lazily and cached.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Common;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Kernel;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.ApprovalAssignment;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using Kingdee.BOS.Workflow.ServiceHelper;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Workflow.ActionEvents;
using Kingdee.BOS.ApprovalFlow.Elements;

namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// 下个处理人业务线相关的插件
    /// </summary>
    internal class NextHandleBaseWrapper
    {

        /// <summary>
        /// Selects the ECN or non-ECN branch in ActivityCanReject and ActivityCanSpecifyNext.
        /// </summary>
        public ProcessType ProcessType { get; protected set; }
        /// <summary>
        /// 上下文
        /// </summary>
        public Context Context { get; protected set; }

        /// <summary>
        /// 当前处理人的任务对象
        /// </summary>
        public ApprovalAssign ApprovalAssign { get; protected set; }

        /// <summary>
        /// 当前处理人的任务ID
        /// </summary>
        public string AssignId { get; protected set; }

        /// <summary>
        /// 流程定义
        /// </summary>
        public Process ProcessDefine { get; protected set; }

        /// <summary>
        /// 当前处理人的环节定义
        /// </summary>
        public Activity ActivityDefine { get; protected set; }

        /// <summary>
        /// 当前处理人的环节ID
        /// </summary>
        public int ActivityID
        {
            get
            {
                if (ActivityDefine == null)
                {
                    // Reading the ID before the activity definition is loaded raises a
                    // WorkflowException with a localized message instead of a null dereference.
                    throw new WorkflowException(ResManager.LoadKDString("节点定义为空！", "002406030017326", SubSystemType.BOS));
                }
                return ActivityDefine.ActivityId;
            }
        }

        /// <summary>
        /// 当前流程实例ID
        /// </summary>
        public string ActivityInstanceID { get; protected set; }

        /// <summary>
        /// Backing field for RejectActivityModel; null means no target chosen yet.
        /// </summary>
        private NextPersonModel m_rejectModel;

        #region 驳回功能相关

        /// <summary>
        /// 驳回相关的对象
        /// </summary>
        public NextPersonModelList RejectPersonModelList { get; set; }

        /// <summary>
        /// 系统驳回列表中的节点对象
        /// </summary>
        public NextPersonModel RejectActivityModel
        {
            get
            {
                // With no explicit choice, the first entry of RejectPersonModelList is used, so
                // that list must be set before the first read; if it is empty the field stays null
                // and the lookup repeats on the next read.
                if (m_rejectModel == null)
                {
                    m_rejectModel = RejectPersonModelList.ModelList.FirstOrDefault();
                }
                return m_rejectModel;
            }
            set
            {
                m_rejectModel = value;
            }
        }

        /// <summary>
        /// 可驳回是指当前节点需要设置[可驳回]选项
        /// </summary>
        public bool ActivityCanReject
        {
            get
            {
                // ECN: approval and manual activities use their own CanReject flag; any other
                // activity cannot reject.
                if (ProcessType == ProcessType.Ecn)
                {
                    if (ActivityDefine is ApprovalActivity)
                    {
                        return (ActivityDefine as ApprovalActivity).CanReject;
                    }
                    else
                    {
                        return (ActivityDefine is ManualOperationActivity) ? (ActivityDefine as ManualOperationActivity).CanReject : false;
                    }
                }
                else
                {
                    if (ActivityDefine is ApprovalActivity)
                    {
                        return (ActivityDefine as ApprovalActivity).CanReject;
                    }
                    else if (ProcessDefine != null && ActivityDefine != null && StringUtils.EqualsIgnoreCase("Workflow", ProcessDefine.ProcessType)
                        && ActivityDefine.ActionEvents != null)
                    {
                        ApprovalAction defAct = ActivityDefine.ActionEvents.FirstOrDefault(i => i is ApprovalAction) as ApprovalAction;
                        if (defAct == null)
                        {
                            return false;
                        }
                        else if (defAct.CanReject == null)
                        {
                            return true;
                        }
                        else
                        {
                            return defAct.CanReject.GetConstValue<bool>();
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
               
            }
        }
        #endregion

        #region 指定下一步相关


        /// <summary>
        /// 可指定下一步处理人的假设环境为：采用参与方同意的动作
        /// </summary>
        public bool ActivityCanSpecifyNext
        {
            get
            {
                if (ProcessType == ProcessType.Ecn)
                {
                    if (ActivityDefine is ApprovalActivity)
                    {
                        return (ActivityDefine as ApprovalActivity).CanSpecifyNext;
                    }
                    else
                    {
                        return (ActivityDefine is ManualOperationActivity) ? (ActivityDefine as ManualOperationActivity).CanReject : false;
                    }
                }
                else
                {
                    // Outside ECN only the loaded assignment's flag counts, and a missing
                    // assignment gives false.
                    return ApprovalAssign != null && ApprovalAssign.CanSpecifyNext;
                }
            }
        }

        /// <summary>
        /// 当前节点是否能另外指定下一步的处理人或环节
        /// </summary>
        public bool CanSpecifyNextHandle { get; protected set; }

        /// <summary>
        /// 下级节点会签环节
        /// <remarks>这里支持下级节点会签（多个环节）</remarks>
        /// </summary>
        public List<int> NextCountersignActivityIds { get; protected set; }

        #endregion
       
        /// <summary>
        /// 当前手工节点是否可以保存
        /// </summary>
        public bool ActivityCanSave
        {
            get
            {
                // Any activity that is not manual, including a null definition, cannot be saved.
                return (ActivityDefine is ManualOperationActivity) ? (ActivityDefine as ManualOperationActivity).CanSave : false;
            }
        }

        private List<KeyValuePair<int, string>> _firstPosts;
        protected List<KeyValuePair<int, string>> GetFirstPost()
        {
            // The current user's first posts are queried once and reused on later calls.
            if (_firstPosts == null)
            {
                _firstPosts = WorkflowParticipantServiceHelper.GetFirstPost(this.Context, this.Context.UserId).ToList();
            }
            return _firstPosts;
        }
    }
}
