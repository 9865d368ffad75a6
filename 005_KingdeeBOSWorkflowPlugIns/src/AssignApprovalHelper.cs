/*
 * Static helpers that the assignment approval form uses to read its open parameters, find the
 * assignment id and the current user's approval item status, and build the popup that opens the
 * form. AssignApprovalParam.Init calls LoadStartAppArgs first. That call takes the id from
 * start-app arguments on the view or on a case page, queries the status, and writes AssignId,
 * Status and AssignStatus back into the open parameters. GetParameterOperationStatus,
 * GetParameterAssignId and GetApprovalItemStatus(view) then read those values. The remaining
 * methods inspect an ApprovalItem's actions or an Activity's approval action to decide
 * reject-return, next-person and result-type behaviour.
 */
using Kingdee.BOS.Authentication;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Models;
using EnumStatus = Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.ApprovalAssignment;
using System;
using System.Linq;
using Kingdee.BOS.Workflow.ActionEvents;

namespace Kingdee.BOS.Workflow.PlugIns
{
    internal static class AssignApprovalHelper
    {
        /// <summary>
        /// Returns the AssignId custom parameter, or falls back to the PkId of the StartAppArgs
        /// parameter when AssignId is blank. Returns null or blank when neither is present.
        /// </summary>
        public static string GetParameterAssignId (IDynamicFormView view)
        {
            string assignId = Convert.ToString (view.OpenParameter.GetCustomParameter ("AssignId"));
            if (string.IsNullOrWhiteSpace (assignId))
            {
                StartAppHomePageArgs args = view.OpenParameter.GetCustomParameter ("StartAppArgs") as StartAppHomePageArgs;
                if (args != null)
                {
                    assignId = args.PkId;
                }
            }
            return assignId;
        }

        /// <summary>
        /// Defaults to VIEW. An explicit OperationStatus parameter wins, and Enum.Parse throws if
        /// it does not name an enum member. Without that parameter, EDIT is chosen only when
        /// AssignStatus is UNCONFIRMED. Since a missing AssignStatus reads as CONFIRM, having
        /// neither parameter gives VIEW.
        /// </summary>
        public static OperationStatus GetParameterOperationStatus (IDynamicFormView view)
        {
            OperationStatus os = OperationStatus.VIEW;
            string osStr = Convert.ToString (view.OpenParameter.GetCustomParameter ("OperationStatus"));
            if (!string.IsNullOrWhiteSpace (osStr))
            {
                os = (OperationStatus) Enum.Parse (typeof (OperationStatus), osStr);
            }
            else
            {
                if (GetApprovalItemStatus (view) == EnumStatus.ApprovalItemStatus.UNCONFIRMED)
                {
                    os = OperationStatus.EDIT;
                }
            }
            return os;
        }

        /// <summary>
        /// Reads AssignStatus from the open parameters. A blank value yields CONFIRM, and a
        /// non-matching name makes Enum.Parse throw.
        /// </summary>
        public static EnumStatus.ApprovalItemStatus GetApprovalItemStatus (IDynamicFormView view)
        {
            EnumStatus.ApprovalItemStatus status = EnumStatus.ApprovalItemStatus.CONFIRM;
            string assignStatus = Convert.ToString (view.OpenParameter.GetCustomParameter ("AssignStatus"));
            if (!string.IsNullOrWhiteSpace (assignStatus))
            {
                status = (EnumStatus.ApprovalItemStatus) Enum.Parse (typeof (EnumStatus.ApprovalItemStatus), assignStatus);
            }
            return status;
        }

        public static EnumStatus.ApprovalItemStatus GetApprovalItemStatus (Context ctx, string assignId)
        {
            // A row exists only when the current user is a receiver of this assignment, the
            // assignment status is '0', the activity and process instance statuses are '2', and
            // that receiver's approval item is either absent or has status '0'.
            string sql = @"SELECT  TOP 1 1 FROM T_WF_ASSIGN
 INNER JOIN T_WF_RECEIVER ON T_WF_ASSIGN.FASSIGNID = T_WF_RECEIVER.FASSIGNID
 INNER JOIN T_WF_PROCINST ON T_WF_ASSIGN.FPROCINSTID = T_WF_PROCINST.FPROCINSTID
 INNER JOIN T_WF_ACTINST ON T_WF_ASSIGN.FACTINSTID = T_WF_ACTINST.FACTINSTID
 INNER JOIN T_WF_APPROVALASSIGN ON T_WF_ASSIGN.FASSIGNID = T_WF_APPROVALASSIGN.FASSIGNID
 INNER JOIN T_WF_TEMPLATE ON T_WF_TEMPLATE.FTMPID = T_WF_PROCINST.FTMPID
 LEFT OUTER JOIN T_WF_APPROVALITEM ON (T_WF_APPROVALASSIGN.FAPPROVALASSIGNID = T_WF_APPROVALITEM.FAPPROVALASSIGNID AND
       T_WF_RECEIVER.FRECEIVERID = T_WF_APPROVALITEM.FRECEIVERID)
 LEFT OUTER JOIN T_WF_APPROVALASSIGN PREASSIGNRESULT ON T_WF_ASSIGN.FPREAPPROVALASSIGNID = PREASSIGNRESULT.FAPPROVALASSIGNID
 WHERE T_WF_ASSIGN.FASSIGNID=@FASSIGNID AND T_WF_RECEIVER.FRECEIVERID=@FRECEIVERID AND (((T_WF_ASSIGN.FSTATUS = '0' AND T_WF_ACTINST.FSTATUS = '2') AND
       T_WF_PROCINST.FSTATUS = '2') AND ((T_WF_APPROVALITEM.FAPPROVALITEMID IS NULL) OR T_WF_APPROVALITEM.FSTATUS = '0'))";
            // ExecuteScalar returns the default 0 when no row matches. A match maps to CONFIRM and
            // no match maps to UNCONFIRMED.
            int cnt = DBServiceHelper.ExecuteScalar<int> (ctx, sql, 0, new SqlParam ("FASSIGNID", KDDbType.String, assignId), new SqlParam ("FRECEIVERID", KDDbType.Int64, ctx.UserId));
            if (cnt != 0)
            {
                return EnumStatus.ApprovalItemStatus.CONFIRM;
            }
            return EnumStatus.ApprovalItemStatus.UNCONFIRMED;
        }

        /// <summary>
        /// Returns null when no CasePageId parameter is set. Otherwise it returns whatever the view
        /// resolves for that page id, which callers still check for null.
        /// </summary>
        public static IDynamicFormView GetCasePageView (IDynamicFormView view)
        {
            string casePageId = ObjectUtils.Object2String (view.OpenParameter.GetCustomParameter ("CasePageId"));
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace (casePageId))
            {
                return view.GetView (casePageId);
            }
            return null;
        }

        /// <summary>
        /// Example: page "P1" and assignment "A9" give "P1_WF_AssignApprovalH5_A9". One parent page
        /// therefore gets one distinct id per assignment.
        /// </summary>
        public static string GetAssignApprovalPageId (string billViewPageId, string assignId)
        {
            return billViewPageId + "_WF_AssignApprovalH5_" + assignId;
        }

        public static DynamicFormShowParameter GetShowParameterAssignApproval (IDynamicFormView parentView, string assignId)
        {
            string pageId = GetAssignApprovalPageId (parentView.PageId, assignId);
            DynamicFormShowParameter par = new DynamicFormShowParameter
            {
                FormId = "WF_AssignApprovalH5",
                PageId = pageId,
                Height = 600,
            };
            // PageId and CacheId share the derived id, so opening the same assignment from the
            // same parent page targets the same cached page.
            par.OpenStyle.CacheId = pageId;
            par.OpenStyle.ShowType = ShowType.Popup;
            // The popup reads this value back through GetParameterAssignId.
            par.CustomParams.Add ("AssignId", assignId);
            return par;
        }

        /// <summary>
        /// Returns false when no start-app arguments can be found on the view or its case page, or
        /// when no assignment id can be taken from them. On success it stores AssignId, Status and
        /// AssignStatus into this view's open parameters for later readers.
        /// </summary>
        public static bool LoadStartAppArgs (IDynamicFormView view)
        {
            StartAppHomePageArgs args = view.OpenParameter.GetCustomParameter ("StartAppArgs") as StartAppHomePageArgs;
            if (args == null)
            {
                //门户打开(关联工作按钮)
                IDynamicFormView casePageView = GetCasePageView (view);
                if (casePageView == null)
                {
                    return false;
                }

                args = casePageView.OpenParameter.GetCustomParameter ("StartAppArgs") as StartAppHomePageArgs;
                if (args == null)
                {
                    return false;
                }
            }
            // 从消息中心打开，弹出框参数有：工作流任务ID | 多维导航数据ID
            // 从门户资料中心打开，弹出框参数为作流任务ID
            string assignId = GetSSOAssignId (args.CustomArgs);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace (assignId))
            {
                assignId = args.PkId;
            }
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace (assignId))
            {
                return false;
            }
            view.OpenParameter.SetCustomParameter ("AssignId", assignId);
            // The status comes from the database query for the current user, not from any
            // passed-in parameter.
            EnumStatus.ApprovalItemStatus newStatus = AssignApprovalHelper.GetApprovalItemStatus (view.Context, assignId);
            view.OpenParameter.SetCustomParameter ("Status", newStatus.ToString ());
            view.OpenParameter.SetCustomParameter ("AssignStatus", newStatus.ToString ());
            return true;
        }

        /// <summary>
        /// Handles two formats. In the first, text starting with '|' or wrapped in braces is parsed
        /// as JSON after stripping leading pipes, and its AssignId key is read. In the second,
        /// plain text is split on '|' and the first segment is taken. Example: "A1|N9" gives "A1",
        /// and "|{\"AssignId\":\"A1\"}" gives "A1". Blank input yields an empty string.
        /// </summary>
        private static string GetSSOAssignId (string customArgs)
        {
            string retValue = string.Empty;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace (customArgs))
            {
                return retValue;
            }
            if (customArgs.Trim ().StartsWith ("|") || (customArgs.Trim ().StartsWith ("{") && customArgs.Trim ().EndsWith ("}")))
            {
                JSONObject obj = KDObjectConverter.DeserializeObject<JSONObject> (customArgs.TrimStart ('|'));
                if (obj != null && obj.ContainsKey ("AssignId"))
                {
                    retValue = ObjectUtils.GetString (obj["AssignId"]);
                }
            }
            else
            {
                retValue = customArgs.Split ('|').FirstOrDefault ();
            }
            return retValue;
        }

        /// <summary>
        /// Uses the first action whose Id equals actionResult. The result is true only when that
        /// action exists and has AllowRejectReturn set. A null item, null actions or no match all
        /// give false.
        /// </summary>
        public static bool GetAllowRejectReturn (ApprovalItem approvalItem, string actionResult)
        {
            bool allowRejectReturn = false;
            if (approvalItem != null && approvalItem.Actions != null)
            {
                AssignResult actionResultEntry = approvalItem.Actions.FirstOrDefault (i => i.Id == actionResult);
                if (actionResultEntry != null && actionResultEntry.AllowRejectReturn)
                {
                    allowRejectReturn = true;
                }
            }
            return allowRejectReturn;
        }

        /// <summary>
        /// Only a constant expression counts. Its stored value is turned into a string and compared
        /// to "true" ignoring case, so any computed expression or missing part yields false.
        /// </summary>
        public static bool GetCanSpecifyNext (Activity activity)
        {
            bool canSpecifyNext = false;
            if (activity == null || activity.ActionEvents == null)
            {
                return canSpecifyNext;
            }
            ApprovalAction approvalAction = activity.ActionEvents.FirstOrDefault (i => i is ApprovalAction) as ApprovalAction;
            if (approvalAction == null || approvalAction.CanSpecifyNext == null)
            {
                return canSpecifyNext;
            }
            ConstExpression expr = approvalAction.CanSpecifyNext.Expression as ConstExpression;
            if (expr == null || expr.ConstStorage == null)
            {
                return canSpecifyNext;
            }
            string val = ObjectUtils.Object2String (expr.ConstStorage.GetValue ());
            return StringUtils.EqualsIgnoreCase ("true", val);
        }

        /// <summary>
        /// The result type comes from the first action matching actionResult, and it is Normal when
        /// there is no match.
        /// </summary>
        public static EnumStatus.AssignResultApprovalType GetAssignResultType (ApprovalItem approvalItem, string actionResult, Activity checkStartActivity = null)
        {
            EnumStatus.AssignResultApprovalType type = EnumStatus.AssignResultApprovalType.Normal;
            if (approvalItem != null && approvalItem.Actions != null)
            {
                AssignResult actionResultEntry = approvalItem.Actions.FirstOrDefault(i => i.Id == actionResult);
                type = actionResultEntry != null ? actionResultEntry.ApprovalType : EnumStatus.AssignResultApprovalType.Normal;
                // BackNode is turned back into Normal when a start activity is supplied and either
                // that activity is an approval-flow start activity or the matched action's
                // operation key is "Submit", compared ignoring case.
                if (type == EnumStatus.AssignResultApprovalType.BackNode && checkStartActivity != null)
                {
                    if (checkStartActivity is Kingdee.BOS.ApprovalFlow.Elements.ApprovalStartActivity || (actionResultEntry != null && string.Equals(actionResultEntry.OperationKey, "Submit", StringComparison.OrdinalIgnoreCase)))
                    {
                        type = EnumStatus.AssignResultApprovalType.Normal;
                    }
                }
            }
            return type;
        }

        /// <summary>
        /// Treats a null list the same as a list whose ModelList has no entries.
        /// </summary>
        public static bool IsEmpty(this NextPersonModelList lst)
        {
            return lst == null || lst.ModelList.Count == 0;
        }
    }
}
