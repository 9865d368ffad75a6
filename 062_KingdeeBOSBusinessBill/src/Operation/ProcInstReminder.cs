/*
 * Opens the workflow reminder form for the pending assignments tied to the selected list rows or
 * to the open bill. ExecuteOperation calls ShowReminders only when rows are selected.
 * ShowReminders gathers key values and runs two database queries whose shape depends on whether
 * the form is the assignment history bill. It groups the resulting assignment ids by process
 * instance id into a dictionary that is passed to the reminder form as a complex parameter. One
 * pending assignment opens the single reminder form, and more than one opens the batch form.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS.Core;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 流程催办
    /// </summary>
    public class ProcInstReminder : AbstractDynamicFormOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new ProcInstReminder();
        }

        protected override IOperationResult ExecuteOperation()
        {            
            IOperationResult result = new OperationResult();
            // With no selected rows a fresh result with default values is returned and no form is
            // shown.
            if (ListUtils.IsEmpty(SelectedRows)) return result;
            ShowReminders();
            return result;
        }

        /// <summary>
        /// 显示催办单
        /// </summary>
        public void ShowReminders()
        {
            List<string> keyValues = new List<string>();
            if (this.View is IListView)
            {
                ListSelectedRowCollection listSelectedRowCollection = (this.View as IListView).SelectedRowsInfo;
                if (listSelectedRowCollection == null || listSelectedRowCollection.Count == 0) return;
                // Distinct is applied because several selected rows can carry the same primary
                // key.
                keyValues = listSelectedRowCollection.Select(r => r.PrimaryKeyValue).Distinct().ToList();
            }
            else
            {
                // Outside a list the current bill's Id is the only key, and only when the data
                // object has a non-null Id field.
                if (DynamicObjectUtils.Contains(this.View.Model.DataObject, "Id") && this.View.Model.DataObject["Id"] != null)
                    keyValues = new List<string>() { this.View.Model.DataObject["Id"].ToString() };
            }
            if (ListUtils.IsEmpty(keyValues))
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("没有待处理的流程。", "00215177000005727", Kingdee.BOS.Resource.SubSystemType.PROD), "", MessageBoxOptions.OK, null, MessageBoxType.Advise);
                return;
            }
            Context ctx = this.View.Context;
            // 催办表单参数
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.ParentPageId = this.View.PageId;
            Dictionary<string, List<string>> procInsts = new Dictionary<string, List<string>>();//key 流程实例id， value:待办活动实例id
            var formId = this.View.BillBusinessInfo.GetForm().Id;
            string sql = string.Empty;
            string strSql = string.Empty;
            var parameters = new List<SqlParam>();
            // In the assignment history bill the keys are assignment ids. The first query maps
            // them to process instances in status 2. The second query returns every status-0
            // assignment of those instances, not only the selected ones.
            if (StringUtils.EqualsIgnoreCase(formId, "WF_AssignmentHisBill"))
            {
                // The generated SQL is used as an EXISTS subquery correlated on b.FID. The id
                // array is bound as a Udt parameter rather than written into the text.
                sql = StringUtils.GetSqlWithCardinality(keyValues.Count, "@ASSIGNIDS", 2);
                strSql = $@"select T_WF_ASSIGN.FPROCINSTID from T_WF_ASSIGN 
                            join T_WF_PROCINST on T_WF_ASSIGN.FPROCINSTID = T_WF_PROCINST.FPROCINSTID
                            WHERE T_WF_PROCINST.FSTATUS = 2 AND EXISTS({sql} WHERE b.FID = T_WF_ASSIGN.FASSIGNID)"; 
                parameters = new List<SqlParam>();
                parameters.Add(new SqlParam("@ASSIGNIDS", KDDbType.Udt, keyValues.ToArray()));
                var procInstIds = DBServiceHelper.ExecuteDynamicObject(ctx, strSql, null, null, CommandType.Text, parameters.ToArray()).Select(dyo => dyo["FPROCINSTID"].ToString()).Distinct().ToList();
                if(ListUtils.IsEmpty(procInstIds))
                {
                    View.ShowWarnningMessage(ResManager.LoadKDString("没有待处理的流程。", "00215177000005727", Kingdee.BOS.Resource.SubSystemType.PROD), "", MessageBoxOptions.OK, null, MessageBoxType.Advise);
                    return;
                }
                sql = StringUtils.GetSqlWithCardinality(procInstIds.Count, "@FPROCINSTIDS", 2);
                strSql = $@"select ASSIGN.FASSIGNID, ASSIGN.FPROCINSTID from T_WF_ASSIGN ASSIGN
                            WHERE ASSIGN.FSTATUS = 0 AND EXISTS({sql} WHERE b.FID = ASSIGN.FPROCINSTID)";
                parameters = new List<SqlParam>();
                parameters.Add(new SqlParam("@FPROCINSTIDS", KDDbType.Udt, procInstIds.Select(r=>r.ToString()).ToArray()));
            }
            else
            {
                // For any other form the keys are bill primary keys. T_WF_PIBIMAP, filtered by
                // this form's id, links them to process instances, and only status-0 assignments
                // in status-2 instances are kept.
                sql = StringUtils.GetSqlWithCardinality(keyValues.Count, "@FKEYVALUES", 2);
                strSql = $@"select T_WF_ASSIGN.FASSIGNID from T_WF_ASSIGN 
                            join T_WF_PROCINST on T_WF_ASSIGN.FPROCINSTID = T_WF_PROCINST.FPROCINSTID
                            join T_WF_PIBIMAP on T_WF_ASSIGN.FPROCINSTID = T_WF_PIBIMAP.FPROCINSTID
                            where T_WF_PIBIMAP.FOBJECTTYPEID = @FORMID AND EXISTS({sql} WHERE b.FID = T_WF_PIBIMAP.FKEYVALUE) 
                            and T_WF_PROCINST.FSTATUS = 2 and T_WF_ASSIGN.FSTATUS = 0";
                parameters = new List<SqlParam>();
                parameters.Add(new SqlParam("@FORMID", KDDbType.String, formId));
                parameters.Add(new SqlParam("@FKEYVALUES", KDDbType.Udt, keyValues.ToArray()));
                var assignIds = DBServiceHelper.ExecuteDynamicObject(ctx, strSql, null, null, CommandType.Text, parameters.ToArray()).Select(dyo => dyo["FASSIGNID"].ToString()).Distinct().ToList();
                if (ListUtils.IsEmpty(assignIds))
                {
                    View.ShowWarnningMessage(ResManager.LoadKDString("没有待处理的流程。", "00215177000005727", Kingdee.BOS.Resource.SubSystemType.PROD), "", MessageBoxOptions.OK, null, MessageBoxType.Advise);
                    return;
                }
                // The second query re-reads the same assignments to pair each one with its process
                // instance id, which the first query did not return.
                sql = StringUtils.GetSqlWithCardinality(assignIds.Count, "@ASSIGNIDS", 2);
                strSql = $@"select ASSIGN.FASSIGNID, ASSIGN.FPROCINSTID from T_WF_ASSIGN ASSIGN
                            WHERE ASSIGN.FSTATUS = 0 AND EXISTS({sql} WHERE b.FID = ASSIGN.FASSIGNID)";
                parameters = new List<SqlParam>();
                parameters.Add(new SqlParam("@ASSIGNIDS", KDDbType.Udt, assignIds.Select(r => r.ToString()).ToArray()));
            }
            // Both branches leave strSql and parameters set for this shared query, whose rows
            // carry FASSIGNID and FPROCINSTID. Rows are grouped by instance, and each assignment
            // id is added once per instance. For example, rows (A1,P1), (A2,P1), (A1,P1) give P1
            // -> [A1, A2].
            DBServiceHelper.ExecuteDynamicObject(ctx, strSql.ToString(), null, null, CommandType.Text, parameters.ToArray()).ToList().ForEach(dyo =>
            {
                var procInstId = dyo["FPROCINSTID"].ToString();
                var assignId = dyo["FASSIGNID"].ToString();
                if (!procInsts.ContainsKey(procInstId))
                {
                    procInsts[procInstId] = new List<string>();
                }
                if (!procInsts[procInstId].Contains(assignId))
                {
                    procInsts[procInstId].Add(assignId);
                }
            });
            // The dictionary is added before the count check, but the form is shown only when at
            // least one id was grouped.
            showParameter.CustomComplexParams.Add("ProcInstIds", procInsts);
            // This counts assignment ids, not instances. One instance with two pending assignments
            // already counts 2 and opens the batch form.
            int count = procInsts.SelectMany(r => r.Value).Count();
            if (count == 0)
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("没有待处理的流程。", "00215177000005727", SubSystemType.PROD), "", MessageBoxOptions.OK, null, MessageBoxType.Advise);
                return;
            }
            if (count > 1)
            {
                showParameter.FormId = "WF_MyProcInstBatchReminders";
                showParameter.CustomComplexParams.Add("IsBatchReminder", "true");
            }
            else
            {
                showParameter.FormId = "WF_MyProcInstReminders";
                showParameter.CustomComplexParams.Add("IsBatchReminder", "false");
            }
            this.View.ShowForm(showParameter);
        }
    }
}
