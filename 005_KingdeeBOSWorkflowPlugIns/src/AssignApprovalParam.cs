/*
 * Gathers what the approval form needs about one assignment. This covers the id and statuses from
 * the open parameters, the assignment and approval item records, the process type and instance,
 * add-sign state, element controls and bill metadata. Init must be called after construction,
 * because every property holds its default until then. If no approval assignment is found for the
 * id, Init keeps only the parameter-derived values and leaves the rest at their defaults.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Models;
using EnumStatus = Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.Template.Config;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;

namespace Kingdee.BOS.Workflow.PlugIns
{
    public class AssignApprovalParam
    {
        private IDynamicFormView _view;
        /// <summary>
        /// A new GUID is made per instance, so each form instance exposes its own attachment
        /// session id through AttachSessionId.
        /// </summary>
        private string _attachSessionId = Guid.NewGuid().ToString();

        public AssignApprovalParam(IDynamicFormView view)
        {
            _view = view;
        }

        public void Init()
        {
            // This must come first because it writes AssignId and AssignStatus into the open
            // parameters, and the next calls read them.
            IsOpenBySSO = AssignApprovalHelper.LoadStartAppArgs(_view);
            OperationStatus = AssignApprovalHelper.GetParameterOperationStatus(_view);
            AssignId = AssignApprovalHelper.GetParameterAssignId(_view);
            BillPageId = ObjectUtils.Object2String(_view.OpenParameter.GetCustomParameter("BillPageId"));
            ApprovalItemStatus = AssignApprovalHelper.GetApprovalItemStatus(_view);
            ApprovalAssign = AssignmentServiceHelper.GetApprovalAssignByAssignId(_view.Context, AssignId);
            if (ApprovalAssign != null)
            {
                // Looks up the assignment in both the live and the history tables, tagging each
                // row with FISHISTORY 0 or 1. It then joins the process definition to get the
                // process type.
                string sql = @"SELECT TT0.FASSIGNID,TT0.FPROCINSTID,TT0.FISHISTORY,TT1.FPROCESSTYPE FROM (
SELECT T0.FASSIGNID,T0.FPROCINSTID,0 AS FISHISTORY,T1.FPROCDEFID FROM T_WF_ASSIGN T0 INNER JOIN T_WF_PROCINST T1 ON T0.FPROCINSTID=T1.FPROCINSTID WHERE T0.FASSIGNID=@FASSIGNID1
UNION ALL
SELECT T0.FASSIGNID,T0.FPROCINSTID,1 AS FISHISTORY,T1.FPROCDEFID FROM T_WF_ASSIGNHIS T0 INNER JOIN T_WF_PROCINSTHIS T1 ON T0.FPROCINSTID=T1.FPROCINSTID WHERE T0.FASSIGNID=@FASSIGNID2)TT0
INNER JOIN T_WF_PROCDEF TT1 ON TT0.FPROCDEFID=TT1.FPROCDEFID";
                DynamicObjectCollection col = DBServiceHelper.ExecuteDynamicObject(_view.Context, sql, null, null, System.Data.CommandType.Text, new SqlParam("FASSIGNID1", KDDbType.String, AssignId), new SqlParam("FASSIGNID2", KDDbType.String, AssignId));
                if (!ListUtils.IsEmpty(col))
                {
                    // Only the first row is used. A process type of 310 maps to Approvalflow and
                    // any other value maps to Workflow.
                    ProcessType = ObjectUtils.Object2Int(col[0]["FPROCESSTYPE"], 300) == 310 ? EnumStatus.ProcessType.Approvalflow : EnumStatus.ProcessType.Workflow;
                    ProcInstId = ObjectUtils.Object2String(col[0]["FPROCINSTID"]);
                    IsHistory = ObjectUtils.Object2Int(col[0]["FISHISTORY"], 0) == 1;
                }
                else
                {
                    // When the assignment is in neither the live nor the history tables, Init
                    // throws a localized WorkflowException.
                    throw new WorkflowException(ResManager.LoadKDString("初始化任务处理参数失败。", "00215573030038506", SubSystemType.WORKFLOW));
                }
                ProcessType = AssignmentServiceHelper.GetProcessTypeByAssginId(_view.Context, AssignId);
                ProcInstId = AssignmentServiceHelper.GetPrcInstByAssignId(_view.Context, AssignId, ApprovalItemStatus);
                // The last argument is true when the form is in VIEW mode. The id returned by
                // OpenApprovalItem is then used to load the ApprovalItem.
                ApprovalItemId = AssignmentServiceHelper.OpenApprovalItem(_view.Context, _view.Context.UserId, AssignId, OperationStatus == OperationStatus.VIEW);
                ApprovalItem = AssignmentServiceHelper.GetApprovalItemById(_view.Context, ApprovalItemId);
                BillFormMetaData = FormMetaDataCache.GetCachedFormMetaData(_view.Context, ApprovalAssign.ObjectTypeId);
                // The add-sign check for the current user runs only when the assignment has
                // add-signs, so otherwise ReceiverIsAddsign stays false.
                if (ApprovalAssign.HasAddsign)
                {
                    ReceiverIsAddsign = AssignmentServiceHelper.CheckReceiverIsAddsign(_view.Context, AssignId, _view.Context.UserId);
                }
                ElementControl = WorkflowTemplateServiceHelper.GetActivityControlByAssignId(_view.Context, AssignId);
            }
        }

        public bool IsOpenBySSO { get; private set; }
        public OperationStatus OperationStatus { get; private set; }
        public EnumStatus.ApprovalItemStatus ApprovalItemStatus { get; private set; }
        public string AssignId { get; private set; }
        public string BillPageId { get; private set; }
        public EnumStatus.ProcessType ProcessType { get; private set; }
        public ApprovalAssign ApprovalAssign { get; private set; }
        public string ApprovalItemId { get; private set; }
        /// <summary>
        /// This is the only property with a public setter, so callers can replace the approval item
        /// after Init.
        /// </summary>
        public ApprovalItem ApprovalItem { get; set; }
        public bool ReceiverIsAddsign { get; private set; }
        public ElementControlCollection ElementControl { get; private set; }
        public FormMetadata BillFormMetaData { get; private set; }
        public string ProcInstId { get; private set; }
        public bool IsHistory { get; private set; }
        public string AttachSessionId { get { return _attachSessionId; } }
    }
}
