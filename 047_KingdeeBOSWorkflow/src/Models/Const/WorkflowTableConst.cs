/*
 * Holds the database table and view names used by the workflow module as string constants, so that
 * SQL and ORM code can refer to them by a shared identifier. Because they are const, each value is
 * compiled into every caller. Changing one means rebuilding every assembly that uses it, not just
 * this one. The names are grouped by area: process definitions, templates, the user workspace,
 * running instances and their test-run copies, node tasks, messages, dynamic co-signing, and
 * monitoring views.
 */
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Workflow.Models.Const
{
    ///<summary>
    ///流程表名称及帮助方法
    ///</summary>
    public class WorkFlowTableConst
    {
        public  const string ProcDef = "t_WF_ProcDef";
        public  const string DefVersion = "t_WF_DefVersion";
        public  const string ProcessType = "t_WF_ProcessType";

        #region  流程模板

        public const string Template = "t_WF_Template";
        public const string TemplateDetail = "t_WF_ProLaunchConfig";

        #endregion

        #region 工作空间

        public  const string Draft = "t_WF_Draft";
        public  const string MyFaverProcess = "t_WF_MyFaverProcess";

        #endregion

        #region 流程实例

        /// <summary>
        /// These four live-instance tables are mirrored one for one by the test tables below. Code
        /// that writes a run to one set must be kept in step with the other.
        /// </summary>
        public  const string ProcessInstance = "t_WF_ProcInst";
        public  const string ProcInstBillMap = "t_WF_PiBiMap";
        public  const string ActivityInstance = "t_WF_ActInst";
        public  const string ActionEventLog = "t_WF_ActionEventLog";

        #region 测试记录
        public const string TestCase = "t_WF_TestCase";
        public const string TestProcessInstance = "t_WF_TestProcInst";
        public const string TestActivityInstance = "t_WF_TestActInst";
        public const string TestActionEventLog = "t_WF_TestActionEventLog";

        #endregion

        #endregion

        #region 节点任务相关

        public const string Assign = "t_WF_Assign";

        public const string Receiver = "t_WF_Receiver";

        public const string ApprovalAssign = "t_WF_ApprovalAssign";

        public const string ApprovalItem = "t_WF_ApprovalItem";

        #endregion

        /// <summary>
        /// This name and the two co-signing names are written in upper case, unlike the others.
        /// Comparisons against them by name should therefore not rely on case.
        /// </summary>
        public const string Message = "T_WF_Message";
        public const string MessageSetting = "t_WF_MessageSetting";
        public const string MessageDel = "t_WF_MessageDel";

        #region 会签动态加签机制新增表
        public const string AddSignReceiver = "T_WF_ADDSIGNRECEIVER";
        public const string AddSignAssign = "T_WF_ADDSIGNASSIGN";
        #endregion

        #region 流程管理监控方面

        /// <summary>
        /// Monitoring names start with V_ and each constant is named after its own value. The _L
        /// variants hold the multilingual columns of the view of the same base name.
        /// </summary>
        public const string V_WF_PROCINSTMG = "V_WF_PROCINSTMG";//流程实例监控信息表
        public const string V_WF_ACTINSTMG = "V_WF_ACTINSTMG";//节点实例监控信息表
        public const string V_WF_ACTINSTMG_L = "V_WF_ACTINSTMG_L";//节点实例监控信息表(多语言)       

        public const string V_WF_ACTINSTMSGMG = "V_WF_ACTINSTMSGMG";//节点当前活动处理人的信息表
        public const string V_WF_ACTIONEVENTLOGMG = "V_WF_ACTIONEVENTLOGMG";//节点处理人活动处理日志
        public const string V_WF_ASSIGNMG = "V_WF_ASSIGNMG";//任务消息表
        public const string V_WF_ASSIGNMG_L = "V_WF_ASSIGNMG_L";//任务消息表(多语言)
        public const string V_WF_RECEIVERMG = "V_WF_RECEIVERMG";//消息接收者表
        public const string V_WF_RECEIVERPOSTMG = "V_WF_RECEIVERPOSTMG";//消息接收者对应的指派岗位
        public const string V_WF_APPROVALASSIGNMG = "V_WF_APPROVALASSIGNMG";//审批消息表
        public const string V_WF_APPROVALASSIGNMG_L = "V_WF_APPROVALASSIGNMG_L";//审批消息表(多语言)
        public const string V_WF_APPROVALITEMMG = "V_WF_APPROVALITEMMG";//审批消息项表
        public const string V_WF_APPROVALITEMMG_L = "V_WF_APPROVALITEMMG_L";//审批消息项表(多语言)
        #endregion
    }
}
