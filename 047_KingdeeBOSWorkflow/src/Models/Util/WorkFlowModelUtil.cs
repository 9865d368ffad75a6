/*
 * Reduces an array of PermissionResult values to a single yes/no before a workflow submit. Any
 * Nonpermission blocks the submit, any NoTemplate is reported, and results spread over more than
 * one organization block it.
 */
using System.Linq;

namespace Kingdee.BOS.Workflow.Models.Util
{
   public class WorkFlowModelUtil
    {
        /// <summary>
       /// 根据权限检查结果校验是否可以继续提交
        /// </summary>
       public static bool ValidateTemplatePermission(Models.Template.PermissionResult[] wfPermissionResults, ref string errMessage)
       {
           bool permitted = true;
           // A null or empty array counts as permitted; otherwise the first Nonpermission result
           // makes the answer false.
           if (wfPermissionResults == null || wfPermissionResults.Length == 0)
           {
               return permitted;
           }
           foreach (Models.Template.PermissionResult result in wfPermissionResults)
           {
               if (result.ResultType == Models.Template.PermissionResultType.Nonpermission)
               {
                   permitted = false;
                   break;
               }
           }
           return permitted;
       }

       public static bool IsNoTemplate(Models.Template.PermissionResult[] wfPermissionResults)
       {
           bool noTemplate = false;
           // Null or empty input yields false; any NoTemplate entry yields true.
           if (wfPermissionResults == null || wfPermissionResults.Length == 0)
           {
               return noTemplate;
           }
           foreach (Models.Template.PermissionResult result in wfPermissionResults)
           {
               if (result.ResultType == Models.Template.PermissionResultType.NoTemplate)
               {
                   noTemplate = true;
                   break;
               }
           }
           return noTemplate;
       }


      /// <summary>
      /// 判断是否存在相邻的多节点工作流，组织不一致的情况
      /// </summary>
       public static bool CanDoWorkFlowSubmitByOrgCheck(Models.Template.PermissionResult[] _wfTemplatePermissionResults)
       {
           bool sameOrg = true;
           if (_wfTemplatePermissionResults != null)
           {
               // Groups the results by OrganizationId. For example, organizations 100, 100 and 200
               // give two groups, so the result is false, while null or empty input stays true.
               var groupByLst = _wfTemplatePermissionResults.GroupBy(p => p.OrganizationId).ToList();
               if (groupByLst != null && groupByLst.Count > 1)
               {
                   sameOrg = false;
               }
           }
           return sameOrg;
       }

    }
}
