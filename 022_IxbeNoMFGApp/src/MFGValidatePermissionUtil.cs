/*
 * Decides whether the current user may move a subcontract request order (SUB_SUBREQORDER) or
 * production order (PRD_MO) forward or backward to a given state. ValidatePermission asks
 * AuthOperationPermission for a yes or no. AuthOperationPermission picks a function permission ID
 * from the state code and direction, then checks it through IPermissionService. On a refusal,
 * ValidatePermission marks the shared OperationResult as failed and adds a warning whose state
 * wording comes from GetOperationName. Bills of any other form always pass.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.MFG.App.BizEngine;
using Kingdee.BOS.Contracts;
using IxbeNo.Core.MFG.SUB;


namespace IxbeNo.MFG.App
{
    /// <summary>
    /// 业务引擎验证权限使用的方法
    /// </summary>
    public static class MFGValidatePermissionUtil
    {
        /// <summary>
        /// 验证当前用户对操作的权限
        /// </summary>
        /// <param name="bizStateContext">业务状态上下文</param>
        /// <param name="bIsPotstive">正反操作</param>
        /// <param name="stateCode">待转换状态代码</param>
        /// <returns></returns>
        public static bool ValidatePermission(BizStateContext bizStateContext, bool bIsPotstive, long stateCode)
        {
            // Starts as allowed and becomes false only when the check below fails.
            bool bPermission = true;
            if (!AuthOperationPermission(bizStateContext, bIsPotstive, stateCode))
            {
                // Writes the failure into the OperationResult shared through bizStateContext, so
                // the caller sees it there as well as through the return value. The warning is
                // appended, and earlier entries are kept.
                bizStateContext.OperationResult.IsSuccess = false;
                bizStateContext.OperationResult.OperateResult.Add(new OperateResult()
                {
                    MessageType = MessageType.Warning,
                    Message = string.Format(
                        ResManager.LoadKDString("当前用户没有{0}{1}权限", "015064000018442", SubSystemType.MFGPRD),
                        bIsPotstive ? ResManager.LoadKDString("执行至", "015064000018443", SubSystemType.MFGPRD)
                            : ResManager.LoadKDString("反执行至", "015064000018445", SubSystemType.MFGPRD),
                        GetOperationName(stateCode))
                });
                bPermission = false;
            }
            return bPermission;
        }
        /// <summary>
        /// 验证当前用户对操作的权限
        /// </summary>
        /// <param name="bizStateContext">业务状态上下文</param>
        /// <param name="bIsPotstive">正反操作</param>
        /// <param name="stateCode">待转换状态代码</param>
        /// <returns></returns>
        public static bool AuthOperationPermission(BizStateContext bizStateContext, bool bIsPotstive, long stateCode)
        {
            string strFuncId = string.Empty;

            // Form IDs are compared without regard to case. Any other form returns true before any
            // permission lookup.
            if (!StringUtils.EqualsIgnoreCase(bizStateContext.BusinessInfo.GetForm().Id, "SUB_SUBREQORDER") && !StringUtils.EqualsIgnoreCase(bizStateContext.BusinessInfo.GetForm().Id, "PRD_MO"))
            {
                return true;//当单据并不是委外订单时和生产订单时跳过底下的判断，直接跳过走转换操作
            }
            // Each case first sets the permission ID for a forward move, then replaces it when
            // bIsPotstive is false. Example: stateCode 3 moving backward ends with the second ID
            // in that case.
            switch (stateCode)
            {
                // A forward move to state 1 leaves strFuncId empty, so the empty check further
                // down returns true without a permission lookup.
                case 1://计划
                    if (!bIsPotstive)
                    {
                        strFuncId = "DD30872DFB58469AAB53603CDF081233";
                    }
                    break;
                // Moving backward to state 2 uses the same ID as moving backward to state 1.
                case 2:
                    //2019R4保持反执行权限一致----审核
                    strFuncId = "E7F503423E9D4EE8A1B78BC8F84D36F1";
                    if (!bIsPotstive)
                    {
                        strFuncId = "DD30872DFB58469AAB53603CDF081233";
                    }
                    break;
                case 3://下达
                    strFuncId = "6823DE87-4963-4AFC-8D54-968F9766B002";
                    if (!bIsPotstive)
                    {
                        strFuncId = "5F2C7789-AE4C-46E1-8E78-4D619030616C";
                    }
                    break;
                case 4://开工
                    strFuncId = "FC1CE911-BA3C-4C88-9BCF-4CCE74096C51";
                    if (!bIsPotstive)
                    {
                        strFuncId = "F92A32F0-387F-4397-9EF7-F7B123533DF9";
                        // For the subcontract request order, moving backward from state 4 uses the
                        // same ID as moving backward to state 3.
                        if (StringUtils.EqualsIgnoreCase(bizStateContext.BusinessInfo.GetForm().Id, "SUB_SUBREQORDER"))
                        {
                            strFuncId = "5F2C7789-AE4C-46E1-8E78-4D619030616C";
                        }
                    }
                    break;
                case 5://完工
                    strFuncId = "E3CEA682-0349-4519-AC50-BDADB11CDCC5";
                    if (!bIsPotstive)
                    {
                        strFuncId = "3B811090-49FA-4895-BD4C-CB1FC2686D1A";
                    }
                    break;
                case 6://结案
                    strFuncId = "D8FD14C6-B7A7-45FA-9625-65522603D683";
                    if (!bIsPotstive)
                    {
                        strFuncId = "F999276C-B4ED-449B-A88C-C9062AE35116";
                    }
                    break;
                default:

                    // Any other state code, in either direction, falls back to the ID used for a
                    // forward move to state 2.
                    strFuncId = "E7F503423E9D4EE8A1B78BC8F84D36F1";
                    break;
            }
            if (StringUtils.EqualsIgnoreCase(bizStateContext.BusinessInfo.GetForm().Id, "SUB_SUBREQORDER"))
            {
                // For the subcontract request order, this short-circuit makes the ID chosen in
                // case 4 forward matter only for PRD_MO.
                if (bIsPotstive && stateCode == 4)
                    return true;//如果是委外订单的下达操作，那么权限验证走委外订单的审核权限
            }
            // Reached only when no ID was chosen, which in the switch above happens only for state
            // 1 moving forward.
            if (StringUtils.IsEmpty(strFuncId))
            {
                return true;
            }

            IPermissionService permissionSrv = AppServiceContext.GetService<IPermissionService>();
            // The business object carries only the form ID, so the function permission is checked
            // at form level.
            BusinessObject businessObj = new BusinessObject()
            {
                Id = bizStateContext.BusinessInfo.GetForm().Id
            };
            var permissionAuthResult = permissionSrv.FuncPermissionAuth(bizStateContext.Context,
                businessObj,
                strFuncId);
            // Passed alone decides the result. The failure message is built by ValidatePermission,
            // not here.
            return permissionAuthResult.Passed;
        }
        /// <summary>
        /// 获取操作名称
        /// </summary>
        /// <param name="stateCode"></param>
        /// <returns></returns>
        public static string GetOperationName(long stateCode)
        {
            string operationName = string.Empty;
            // Mirrors the state codes used in AuthOperationPermission, and the default again
            // matches state 2.
            switch (stateCode)
            {
                case 1:
                    operationName = ResManager.LoadKDString("计划", "015064000001249", SubSystemType.MFGPRD);
                    break;
                case 2:
                    operationName = ResManager.LoadKDString("计划确认", "015064000001252", SubSystemType.MFGPRD);
                    break;
                case 3:
                    operationName = ResManager.LoadKDString("下达", "015064000001255", SubSystemType.MFGPRD);
                    break;
                case 4:
                    operationName = ResManager.LoadKDString("开工", "015064000001258", SubSystemType.MFGPRD);
                    break;
                case 5:
                    operationName = ResManager.LoadKDString("完工", "015064000001264", SubSystemType.MFGPRD);
                    break;
                case 6:
                    operationName = ResManager.LoadKDString("结案", "015064000001261", SubSystemType.MFGPRD);
                    break;
                default:
                    operationName = ResManager.LoadKDString("计划确认", "015064000001252", SubSystemType.MFGPRD);
                    break;
            }
            return operationName;
        }
    }
}
