/*
 * Wraps workflow services for bills. It finds bills whose process instances are not finished, gets
 * a bill's process instance ids, collects the assignments to remove when submission is cancelled,
 * cancels multi-level approval, and loads a form's enabled templates, optionally limited to given
 * orgs. Most methods delegate to a single service helper; GetTemplateModel builds its own filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using Kingdee.BOS.Workflow.Models.Template;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Workflow.Model;

namespace Kingdee.BOS.Business.Bill.Operation.Workflow
{
    /// <summary>
    /// 工作流帮助类
    /// </summary>
    internal static class WorkflowHelper
    {
        #region CheckInProc
        /// <summary>
        /// 一次性检查多单据状态，是否有没办结的流程
        /// </summary>
        /// <param name="ids">单据内码</param>
        /// <returns>返回没有办结的单据编号</returns>
        public static List<object> GetIdsWithUnCompletedProc(Context ctx, string formId, object[] ids)
        {
            var unCompleteIds = ProcManageServiceHelper.GetUnCompletePrcInstIds(ctx, formId, ids);
            // Null or empty service results become an empty list, so callers never receive null.
            if (unCompleteIds == null || unCompleteIds.Length == 0)
            {
                return new List<object>();
            }
            return unCompleteIds.ToList();
        }

        /// <summary>
        /// 检查单据状态，是否有没办结的流程
        /// </summary>
        /// <param name="id">单据内码</param>
        /// <returns>true 单据已经提交了但是流程没办结，false 单据没有提交过，或者流程已经办结</returns>
        public static bool CheckUnCompletePrcInstExsit(Context ctx, string formId, string id)
        {
            // A blank id returns false without calling the service.
            if (string.IsNullOrWhiteSpace(Convert.ToString(id)))
            {
                return false;
            }
            return ProcManageServiceHelper.CheckUnCompletePrcInstExsit(ctx, formId, id);
        }
        #endregion


        #region CheckVar
        /// <summary>
        /// 获取取消提交的审批要删除的变量
        /// </summary>
        public static void GetCancelAssigns(Context ctx, GetCancelAssignsArgs procInstWaitCancel)
        {
            AssignmentServiceHelper.GetCancelAssigns(ctx, procInstWaitCancel);
        }
        #endregion

        /// <summary>
        /// 获取某个业务单据的可用模版
        /// </summary>
        /// <param name="formId">单据FormID</param>
        /// <param name="orgIds">组织Ids，为空则不按组织过滤</param>
        public static WorkFlowTemplateModel[] GetTemplateModel(Context ctx, string formId, long[] orgIds)
        {
            var orgsWhere = "";
            // Org ids are joined into an IN list; for example, {100, 200} gives " AND FORGID IN
            // (100,200) ". Null or empty ids add no org filter.
            if (orgIds != null && orgIds.Length > 0)
            {
                orgsWhere = string.Format(" AND FORGID IN ({0}) ", string.Join(",",orgIds));
            }

            QueryBuilderParemeter para = new QueryBuilderParemeter();
            para.FormId = WFBillConst.Template;
            // 禁用状态可用
            para.FilterClauseWihtKey = string.Format("FFORBIDSTATUS = '{0}' {1} AND FFORMID = '{2}'",
                (char)BOSEnums.Enu_ForbidStatus.KdNormal, orgsWhere, formId == null ? null : formId.Replace("'", "''"));

            var templates = BusinessDataServiceHelper.Load(ctx, WorkFlowTemplateModel.WorkFlowTemplateModelType, para);
            // Each loaded data row is wrapped in a WorkFlowTemplateModel.
            var templateResult = templates.Select(p => new WorkFlowTemplateModel(p)).ToArray();
            return templateResult;
        }

        /// <summary>
        /// 获取某个单据的流程实例ID
        /// </summary>
        /// <param name="formId">单据FormID</param>
        /// <param name="billId">单据内码</param>
        public static List<string> GetProcInstId(Context ctx,string formId,string billId)
        {
            return ProcManageServiceHelper.GetPrcInstIdsByBillId(ctx, formId, billId);
        }

        /// <summary>
        /// 取消多级审批
        /// </summary>
        public static void UnAuditMultiApproval(Context ctx, string formId, List<object> pkIds)
        {
            BOSWorkflowServiceHelper.UnAuditMultiApproval(ctx, formId, pkIds);
        }
    }
}
