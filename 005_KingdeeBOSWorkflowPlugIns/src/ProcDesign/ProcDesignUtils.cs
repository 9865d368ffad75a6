/*
 * Shared helpers for the process designer pages. SetActions fills the FActions grid from an
 * approval action's result list, or from three built-in defaults, and marks the default row.
 * GetActions reads the grid back into a new Actions argument and a DefaultResult, mapping the save
 * flag so that the two calls round-trip. ShowParticipantWithSchemeForm passes participant data to
 * a modal configuration form through the parent session. GetFilterVariables trims the variables
 * offered for a given field key.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.ActionEvents;
using Kingdee.BOS.Workflow.Extends.Elements;

namespace Kingdee.BOS.Workflow.PlugIns.ProcDesign
{
    internal class ProcDesignUtils
    {
        /// <summary>
        /// Rebuilds the FActions grid from approvalInfo. Each operation lookup matches a
        /// FormOperation's key case-insensitively, and a result with no match leaves that row's
        /// operation columns empty.
        /// </summary>
        public static void SetActions(IDynamicFormView view, ApprovalAction approvalInfo, List<FormOperation> operations)
        {
            // 清除之前的动作分录行
            var rowCount = view.Model.GetEntryRowCount("FActions");
            // Rows are deleted from last to first, so each deletion leaves the indexes of the
            // remaining rows unchanged.
            for (int i = rowCount - 1; i >= 0; i--)
            {
                view.Model.DeleteEntryRow("FActions", i);
            }

            IEnumerable<AssignResult> actions = null;
            if (approvalInfo.Actions != null) 
            {
                actions = approvalInfo.Actions.GetConstValue<IEnumerable<AssignResult>>();
            }
            // With no stored actions, the grid shows the three built-in defaults instead of
            // starting empty.
            if (actions.IsEmpty())
            {
                actions = GetDefaultActions();
            }


            // The grid was cleared above, so the row just appended by CreateNewEntryRow is at this
            // running index.
            var index = 0;
            foreach (var result in actions)
            {
                view.Model.CreateNewEntryRow("FActions");
                view.Model.SetItemValueByID("FCode", result.Id, index);
                view.Model.SetItemValueByID("FName", result.Name, index);
                // The checkbox is the inverse of bSave: bSave 0 shows as checked, and any other
                // value shows as unchecked. GetActions applies the reverse mapping.
                view.Model.SetValue("FChkSave", result.bSave == 0 ? true : false, index);
                // With no DefaultResult, or a blank one, only the first row is marked as default.
                // Otherwise the row whose Id equals DefaultResult is marked. For example,
                // DefaultResult "Reject" with the defaults marks row 1.
                if ((index == 0 && (approvalInfo.DefaultResult == null || approvalInfo.DefaultResult.GetConstValue<string>().IsNullOrEmptyOrWhiteSpace())) || ((approvalInfo.DefaultResult != null) && (approvalInfo.DefaultResult.GetConstValue<string>() == result.Id)))
                {
                    view.Model.SetItemValueByID("FDefault", ResManager.LoadKDString("是", "002406030022974", SubSystemType.BOS),
                        index);
                }
                var operation = operations.FirstOrDefault(t => t.Operation.EqualsIgnoreCase(result.OperationKey));
                if (operation != null)
                {
                    view.Model.SetItemValueByID("FOperationName", operation.OperationName.ToString(), index);
                    view.Model.SetItemValueByID("FOperationKey", operation.Operation, index);
                }

                view.Model.SetValue("FApprovalType", (int)result.ApprovalType, index);
                view.Model.SetValue("FAllowRejectReturn", result.AllowRejectReturn, index);
                view.Model.SetValue("FAllowCancel", result.AllowCancel, index);

                // The cancel operation is looked up separately by CancelOperationKey and fills its
                // own pair of columns.
                var op = operations.FirstOrDefault(t => t.Operation.EqualsIgnoreCase(result.CancelOperationKey));
                if (op != null)
                {
                    view.Model.SetItemValueByID("FCancelOperationName", op.OperationName.ToString(), index);
                    view.Model.SetItemValueByID("FCancelOperationKey", op.Operation, index);
                }

                index++;
            }
        }


        /// <summary>
        /// Replaces approvalInfo.Actions with the grid contents. Rows with both name and code blank
        /// are skipped. The FChkSave, FAllowCancel and FAllowRejectReturn values are cast straight
        /// to bool, so they must not be null.
        /// </summary>
        public static void GetActions(IDynamicFormView view, ApprovalAction approvalInfo)
        {
            List<AssignResult> lstActions = new List<AssignResult>();
            var rowCount = view.Model.GetEntryRowCount("FActions");
            for (int i = 0; i < rowCount; i++)
            {
                var code = view.Model.GetValue("FCode", i);
                var name = view.Model.GetValue("FName", i);
                var defval = view.Model.GetValue("FDefault", i);
                var opkey = view.Model.GetValue("FOperationKey", i);
                var save = view.Model.GetValue("FChkSave", i);
                var allowCancel = view.Model.GetValue("FAllowCancel", i);
                var allowRejectReturn = view.Model.GetValue("FAllowRejectReturn", i);
                var cancelOpKey = view.Model.GetValue("FCancelOperationKey", i);
                //获取动作类型
                var approvalTypeObj = view.Model.GetValue("FApprovalType", i);
                AssignResultApprovalType approvalType = default(AssignResultApprovalType);
                // A blank or missing approval type leaves the enum's default value.
                if (approvalTypeObj != null && !string.IsNullOrWhiteSpace(approvalTypeObj.ToString()))
                {
                    approvalType = (AssignResultApprovalType)Convert.ToInt32(approvalTypeObj);
                }
                if ((name != null && !string.IsNullOrWhiteSpace(name.ToString())) || (code != null && !string.IsNullOrWhiteSpace(code.ToString())))
                {
                    var idd = code != null ? code.ToString() : "";
                    var apiResult = new AssignResult
                    {
                        Id = idd,
                        Name = name as LocaleValue,
                        OperationKey = opkey as string,
                        bSave = (bool)save ? 0 : 1,
                        AllowCancel = (bool)allowCancel,
                        AllowRejectReturn = (bool)allowRejectReturn,
                        CancelOperationKey = cancelOpKey as string,
                        Version = 2,
                        ApprovalType = approvalType,
                    };
                    lstActions.Add(apiResult);
                    // Each row flagged with the localised "是" overwrites DefaultResult, so the
                    // last flagged row wins. If no row is flagged, the existing DefaultResult is
                    // left unchanged.
                    if (defval != null && defval.ToString() == ResManager.LoadKDString("是", "002406030022974", SubSystemType.BOS))
                    {
                        approvalInfo.DefaultResult = new InArgument<string>();
                        approvalInfo.DefaultResult.SetConstValue<string>(idd);
                    }
                }
            }

            // 存储 actions
            approvalInfo.Actions = new InArgument<IEnumerable<AssignResult>>();
            // A new argument is stored even when no rows qualified. An empty list then makes
            // SetActions fall back to the defaults next time.
            approvalInfo.Actions.SetConstValue<IEnumerable<AssignResult>>(lstActions);
        }

        /// <summary>
        /// Builds a fresh list on each call, so callers never share instances. The list holds
        /// Consent, Reject and Dissent with locale-tagged names and matching approval and result
        /// types. Only Dissent carries an operation key.
        /// </summary>
        private static List<AssignResult> GetDefaultActions()
        {
            #region 默认动作
            var defaultActions = new List<AssignResult>()
            {
                new AssignResult() { Id = "Consent", Name = LocaleValue.Parse("/2052/审核通过/1033/Approval Successful/3076/審核通過"), ApprovalType = AssignResultApprovalType.Agree, ResultType = ApprovalAssignResult.Consent},
                new AssignResult() { Id = "Reject", Name = LocaleValue.Parse("/2052/驳回重审/1033/Reject/3076/駁回重審"), ApprovalType = AssignResultApprovalType.Reject, ResultType = ApprovalAssignResult.Reject},
                new AssignResult() { Id = "Dissent",
                    Name = LocaleValue.Parse("/2052/终止流程/1033/Terminate Flow/3076/終止流程"), ApprovalType = AssignResultApprovalType.Terminate, ResultType = ApprovalAssignResult.RejectTerminate, OperationKey = "AbortWithUnAuditProcInst" }
            };
            #endregion

            return defaultActions;
        }


        /// <summary>
        /// The target form gets only FormID as a custom parameter. The participant list and design
        /// context travel through the parent session keys, which are set before ShowForm.
        /// </summary>
        public static void ShowParticipantWithSchemeForm(IDynamicFormView parentView, string billFormId, List<ActionParticipant> participants, PlugInHelper.FlowDesignContextData flowDesignContext)
        {
            parentView.Session["_WF_Participants"] = participants;
            parentView.Session["_WF_FlowDesignContextData"] = flowDesignContext;

            DynamicFormShowParameter formShowParameter = new DynamicFormShowParameter();
            formShowParameter.FormId = "WF_D_ParticipantConfig";
            formShowParameter.CustomParams.Add("FormID", billFormId);
            formShowParameter.OpenStyle.ShowType = ShowType.Modal;
            parentView.ShowForm(formShowParameter);
        }


        /// <summary>
        /// A blank key or an empty list returns the input instance unchanged, and so does an
        /// unknown key. Matched keys get a new filtered list. Matching is case-insensitive through
        /// ToUpperInvariant.
        /// </summary>
        public static List<VariableView> GetFilterVariables(List<VariableView> lstvar, string fieldKey)
        {
            if (fieldKey.IsNullOrEmptyOrWhiteSpace() || lstvar.IsEmpty())
            {
                return lstvar;
            }

            switch (fieldKey.ToUpperInvariant())
            {
                // Form-id style fields keep FormId and TargetFormId. They drop ActionResult,
                // FormName, TargetFormName and both key-value variables. FSOURCEFORMID,
                // FTARGETFORMID and FFORMID use the same set.
                case "FBILLTYPE":
                    {
                        return lstvar.Where(x => x.VarName != "ActionResult" && x.VarName != "FormName" && x.VarName != "KeyValue" && x.VarName != "TargetKeyValue" && x.VarName != "TargetFormName").ToList();
                    }
                // Key-value style fields keep KeyValue and TargetKeyValue. They drop ActionResult,
                // FormName, TargetFormName and both form-id variables. FFSOURCEKEYVALUE,
                // FTARGETKEYVALUE and FKEYVALUE use the same set.
                case "FBILLID":
                    {
                        return lstvar.Where(x => x.VarName != "ActionResult" && x.VarName != "FormName" && x.VarName != "FormId" && x.VarName != "TargetFormId" && x.VarName != "TargetFormName").ToList();
                    }
                case "FSOURCEFORMID":
                    {
                        return lstvar.Where(x => x.VarName != "ActionResult" && x.VarName != "FormName" && x.VarName != "KeyValue" && x.VarName != "TargetKeyValue" && x.VarName != "TargetFormName").ToList();
                    }
                case "FFSOURCEKEYVALUE":
                    {
                        return lstvar.Where(x => x.VarName != "ActionResult" && x.VarName != "FormName" && x.VarName != "FormId" && x.VarName != "TargetFormId" && x.VarName != "TargetFormName").ToList();
                    }
                case "FTARGETFORMID":
                    {
                        return lstvar.Where(x => x.VarName != "ActionResult" && x.VarName != "FormName" && x.VarName != "KeyValue" && x.VarName != "TargetKeyValue" && x.VarName != "TargetFormName").ToList();
                    }
                case "FTARGETKEYVALUE":
                    {
                        return lstvar.Where(x => x.VarName != "ActionResult" && x.VarName != "FormName" && x.VarName != "FormId" && x.VarName != "TargetFormId" && x.VarName != "TargetFormName").ToList();
                    }
                // The assign-result field keeps ActionResult. It drops all form-id, form-name and
                // key-value variables.
                case "FASSIGNRESULT":
                    {
                        //下拉动态赋值回调中的赋值结果可根据条件匹配选项动态赋值，去掉该限制（ActionResult变量）
                        return lstvar.Where(x => x.VarName != "FormId" && x.VarName != "FormName" && x.VarName != "KeyValue" && x.VarName != "TargetFormId" && x.VarName != "TargetFormName" && x.VarName != "TargetKeyValue").ToList();
                    }
                case "FFORMID":
                    {
                        return lstvar.Where(x => x.VarName != "ActionResult" && x.VarName != "FormName" && x.VarName != "KeyValue" && x.VarName != "TargetKeyValue" && x.VarName != "TargetFormName").ToList();
                    }
                case "FKEYVALUE":
                    {
                        return lstvar.Where(x => x.VarName != "ActionResult" && x.VarName != "FormName" && x.VarName != "FormId" && x.VarName != "TargetFormId" && x.VarName != "TargetFormName").ToList();
                    }
            }
            return lstvar;
        }

    }
}
