/*
 * Helpers for finance list and form plug-ins that limit which organizations a user can see, pick
 * or open. Organization id lists come from permission lookups, from the list filter screen, or
 * from accounting-system services. They are turned either into SQL filter fragments joined onto
 * FilterArgs, or into comma-separated strings set on F7 list show parameters. Most public
 * overloads wrap a single id into a list or fill in defaults and then delegate, so each family's
 * real logic sits in its list-based or fullest overload. Other helpers open a bill by primary key
 * in a new main tab, build CalDimension records for each financial organization and accounting
 * policy, and read the tax-combination system parameter; no state is kept between calls.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.FIN.Business.PlugIn
{
    /// <summary>
    /// 基础功能函数
    /// </summary>
    public static partial class BaseFunction
    {
        /// <summary>
        /// 取消关联调整转换规则
        /// </summary>
        /// <param name="e"></param>
        /// <param name="firsformID"></param>
        /// <param name="secondFormID"></param>
        /// <param name="isHide"></param>
        public static void RemoveConverRule(ShowConvertOpFormEventArgs e, string firsformID, string secondFormID, bool isHide = false)
        {
            // isHide defaults to false, so callers must pass true explicitly for any rule
            // filtering to happen; otherwise e.Bills is left exactly as supplied.
            if (!isHide)
            {
                return;
            }
            // Only push conversions are narrowed; for any other convert operation the offered
            // rules stay untouched.
            if (e.ConvertOperation == FormOperationEnum.Push)
            {
                // The "as" cast yields null when e.Bills is not a List<ConvertBillElement>, and in
                // that case the rules are left unchanged, just as with an empty list.
                List<ConvertBillElement> SelReserveRules = e.Bills as List<ConvertBillElement>;
                if (SelReserveRules != null && SelReserveRules.Count > 0)
                {
                    // Keeps only the rules whose target FormID matches either given form id,
                    // compared case-insensitively; for example, with ids "A" and "B", rules for
                    // "a", "B" and "C" reduce to the first two.
                    e.Bills = SelReserveRules.Where(f => f.FormID.Equals(firsformID, StringComparison.OrdinalIgnoreCase) || f.FormID.Equals(secondFormID, StringComparison.OrdinalIgnoreCase)).ToList();
                }
            }
        }

        /// <summary>
        /// 是否启用税组合
        /// </summary>
        /// <param name="contxt"></param>
        /// <returns></returns>
        public static bool IsUseTaxCombination(Context contxt)
        {
            bool result = false;
            // Reads the parameter at the -1/-1 organization and accounting scope with 0 as the
            // default value, so a missing setting comes back as a value that converts to false.
            object usetax = SystemParameterServiceHelper.GetParamter(contxt, -1, -1, "TM_SystemParameter", "ENABLEDTAXMIX", 0);
            // A null result keeps the preset false rather than passing null to Convert.ToBoolean.
            if (usetax != null)
            {
                result = Convert.ToBoolean(usetax);
            }
            return result;
        }

        /// <summary>
        /// 获取以当前界面对象为准，当前用户拥有权限的组织id列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="view"></param>
        /// <param name="permissionItemId">权限点id</param>
        /// <returns></returns>
        public static List<long> GetPermissionOrgIdList(Context ctx, IDynamicFormView view, string permissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad")
        {
            List<long> permissionOrgIDList = new List<long>();
            // With no view there is no form id to check against, so an empty list is returned;
            // when fed to GetFilterForBillListByAuthOrgs this becomes the " 1=2 " filter and no
            // rows show.
            if (view == null)
            {
                return permissionOrgIDList;
            }
            BusinessInfo info = view.BillBusinessInfo;
            permissionOrgIDList = GetPermissionOrgIdList(ctx, info, permissionItemId);
            return permissionOrgIDList;
        }

        /// <summary>
        /// 获取以当前界面对象为准，当前用户拥有权限的组织id列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info"></param>
        /// <param name="permissionItemId"></param>
        /// <returns></returns>
        public static List<long> GetPermissionOrgIdList(Context ctx, BusinessInfo info, string permissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad")
        {
            // Permissions are checked against the form id of the business info, so the same user
            // can get different organization lists on different forms.
            string sFormID = info.GetForm().Id;
            return CommonServiceHelper.GetPermissionOrgIdList(ctx, sFormID, permissionItemId);
        }

        /// <summary>
        /// 单据列表，根据当前用户拥有权限的组织来确定可见组织范围
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="model"></param>
        /// <param name="e"></param>
        /// <param name="orgFieldKey"></param>
        /// <param name="bBaseDataList"></param>
        /// <param name="isForceShowOrgList">是否强制显示组织范围</param>
        /// <param name="OrgListFieldKey">强制显示的组织范围值所在的列名 CustOrgList</param>
        /// <returns></returns>
        public static string GetFilterForBillListByAuthOrgs(Context ctx, IDynamicFormModel model, FilterArgs e, string orgFieldKey, bool bBaseDataList = false, bool isForceShowOrgList = false, string OrgListFieldKey = "CustOrgList")
        {
            //在多组织环境下，如果不是基础资料列表，则按照列表过滤界面选择的组织来确定可见组织范围；否则按当前用户拥有权限的组织来确定可见组织范围
            List<long> orgList = new List<long>();
            //先获取查询组织 
            orgList = GetListFilterSelectOrgList(ctx, model, bBaseDataList, isForceShowOrgList, OrgListFieldKey);
            // The organization list is chosen first and then merged into e.FilterString by the
            // list-based overload, which also returns the combined string.
            return GetFilterForBillListByAuthOrgs(e, orgFieldKey, orgList);
        }

        /// <summary>
        /// 单据列表，根据指定组织列表来确定可见组织范围
        /// </summary>
        /// <param name="e"></param>
        /// <param name="orgFieldKey"></param>
        /// <param name="orgList"></param>
        /// <returns></returns>
        public static string GetFilterForBillListByAuthOrgs(FilterArgs e, string orgFieldKey, List<long> orgList)
        {
            // " 1=2 " is a predicate that is always false, so a null or empty organization list
            // makes the list show nothing instead of dropping the organization restriction.
            string sFilterString = " 1=2 ";
            if (orgList != null && orgList.Count > 0)
            {
                string sOrgIDs = string.Join(",", orgList);
                // Example: orgFieldKey "FOrgId" with ids 100 and 200 gives " FOrgId in (100,200)
                // "; the ids are longs, so the joined text contains only digits and commas.
                sFilterString = $" {orgFieldKey} in ({sOrgIDs}) ";
            }
            if (string.IsNullOrEmpty(e.FilterString))
            {
                e.FilterString = sFilterString;
            }
            else
            {
                // The existing filter is bracketed, so a top-level OR in it cannot bind the
                // organization condition to its last term only.
                e.FilterString = "(" + e.FilterString + ") AND " + sFilterString;
            }
            // The result is both written back to e.FilterString and returned, so callers may use
            // either one.
            return e.FilterString;
        }

        /// <summary>
        /// 获取列表查询界面界面查询组织列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="model"></param>
        /// <param name="bBaseDataList"></param>
        /// <param name="isForceShowOrgList">是否强制显示组织范围下的值</param>
        /// <param name="OrgListFieldKey">强制显示的组织范围值所在的列名 CustOrgList</param>
        /// <returns></returns>
        public static List<long> GetListFilterSelectOrgList(Context ctx, IDynamicFormModel model, bool bBaseDataList = false, bool isForceShowOrgList = false, string OrgListFieldKey = "CustOrgList")
        {
            List<long> orgList = new List<long>();
            // Base data lists and single-organization environments use the orgs the user has
            // permission for; only multi-org bill lists take orgs from the filter screen.
            if (bBaseDataList || !ctx.IsMultiOrg)
            {
                // The permission item id is passed literally here rather than through a parameter,
                // so this path always checks the default permission item.
                orgList = GetPermissionOrgIdList(ctx, model.BillBusinessInfo, "6e44119a58cb4a8e86f6c385e14a17ad");
            }
            else
            {
                orgList = GetOrgListForListFilterReturn(ctx, model, isForceShowOrgList, OrgListFieldKey);
            }
            return orgList;
        }

        private static List<long> GetOrgListForListFilterReturn(Context ctx, IDynamicFormModel model, bool isForceShowOrgList = false, string OrgListFieldKey = "CustOrgList")
        {
            List<long> orgList = new List<long>();
            if (isForceShowOrgList)
            {
                // The model must be an IListModel, otherwise the cast throws InvalidCastException;
                // the value comes from the filter's custom fields under the given key.
                object sCustOrgList = ((IListModel)model).FilterParameter.CustomFilter[OrgListFieldKey];
                if (sCustOrgList != null && !String.IsNullOrWhiteSpace(sCustOrgList.ToString()))
                {
                    // The stored value is a comma-separated id string, e.g. "100,200" becomes
                    // [100, 200]; an empty or non-numeric piece makes Convert.ToInt64 throw.
                    string[] aryTemp = sCustOrgList.ToString().Split(',');
                    orgList = aryTemp.Select(p => Convert.ToInt64(p)).ToList();
                }
            }
            else
            {
                // Without forced display, the isolation organizations chosen on the list filter
                // screen decide the scope.
                orgList = ((IListModel)model).FilterParameter.IsolationOrgList;
            }
            // Falling back to the current organization means a multi-org bill list filtered
            // through this path is never narrowed to " 1=2 ".
            if (orgList.Count == 0)
            {
                orgList.Add(ctx.CurrentOrganizationInfo.ID);
            }
            return orgList;
        }

        /// <summary>
        /// 单据主键加载
        /// </summary>
        /// <param name="view"></param>
        /// <param name="formId"></param>
        /// <param name="billId"></param>
        public static void ShowBill(IDynamicFormView view, String formId, long billId)
        {
            // Opens the bill read-only in a new main tab with navigation disabled; unlike the
            // string overload, no bill type or accounting dimension is passed along.
            BillShowParameter redBillShowParameter = new BillShowParameter();
            redBillShowParameter.PKey = billId.ToString();
            redBillShowParameter.FormId = formId;
            redBillShowParameter.AllowNavigation = false;
            redBillShowParameter.Status = OperationStatus.VIEW;
            redBillShowParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
            view.ShowForm(redBillShowParameter);
        }

        /// <summary>
        /// 单据主键加载
        /// </summary>
        /// <param name="view"></param>
        /// <param name="formId"></param>
        /// <param name="billId"></param>
        /// <param name="dimension">维度</param>
        /// <param name="billTypeId">单据类型</param>
        /// <param name="status">查看或编辑</param>
        /// <param name="ctx">上下文</param>
        public static void ShowBill(IDynamicFormView view, String formId, string billId, CalDimension dimension, string billTypeId = "", Context ctx = null, OperationStatus status = OperationStatus.VIEW)
        {
            // Both ids must be non-blank, otherwise the user gets an advisory message and no form
            // opens.
            if (!string.IsNullOrWhiteSpace(formId) && !string.IsNullOrWhiteSpace(billId))
            {
                // Initial balance bills are refused with a message before any lookup happens.
                if (IxbeNo.FIN.Core.PublicFunction.IsIniBalanceBill(formId))
                {
                    view.ShowMessage(ResManager.LoadKDString("初始化余额单据不支持联查！", "003192000009361", SubSystemType.FIN), MessageBoxType.Advise);
                    return;
                }
                // When no bill type is given, it is looked up from the dimension's accounting
                // system and organization, so dimension must be non-null on this path and again
                // for the custom params below.
                if (string.IsNullOrWhiteSpace(billTypeId))
                {
                    billTypeId = OutInStockIndexServiceHelper.GetBillTypeIdValue(view.Context, dimension.AcctSystemId, dimension.AcctOrgId, formId, billId);
                }
                BillShowParameter showParameter = new BillShowParameter();
                showParameter.PKey = billId;
                showParameter.FormId = formId;
                showParameter.AllowNavigation = false;
                showParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
                showParameter.DefaultBillTypeId = billTypeId;
                // The dimension ids travel to the opened form as string custom parameters under
                // these three keys.
                showParameter.CustomParams.Add("FACCTSYSTEMID", dimension.AcctSystemId.ToString());
                showParameter.CustomParams.Add("FACCTORGID", dimension.AcctOrgId.ToString());
                showParameter.CustomParams.Add("FACCTPOLICYID", dimension.AcctPolicyId.ToString());
                // status defaults to VIEW; passing EDIT opens the bill for editing instead.
                showParameter.Status = status;
                view.ShowForm(showParameter);
            }
            else
            {
                view.ShowMessage(ResManager.LoadKDString("请先选择有效单据！", "003192000009362", SubSystemType.FIN), MessageBoxType.Advise);
            }
        }

        /// <summary>
        /// 获取单据类型单据的凭证单据视图
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sFormID"></param>
        /// <returns></returns>
        public static string GetVoucherBillViewByFormId(Context ctx, string sFormID)
        {
            // Thin pass-through to CommonServiceHelper with the form id.
            return CommonServiceHelper.GetVoucherBillViewByFormId(ctx, sFormID);
        }

        /// <summary>
        /// 单据主键加载
        /// </summary>
        /// <param name="view">当前视图</param>
        /// <param name="formId">业务流水账</param>
        /// <param name="billId">单据id</param>
        /// <param name="dimension">计算核算维度</param>
        public static void ShowBill(Context ctx, IDynamicFormView view, String formId, string billId, CalDimension dimension)
        {
            // An empty billId returns silently here, while a whitespace-only id gets past this
            // check and then triggers the "select a valid bill" message in the overload called
            // below.
            if (string.IsNullOrEmpty(billId))
            {
                return;
            }
            string billTypeId = "";
            #region 业务类型启用，单据类型赋值
            // The bill type is always looked up with the given ctx; if this returns an empty
            // value, the called overload looks it up again with view.Context.
            billTypeId = OutInStockIndexServiceHelper.GetBillTypeIdValue(ctx, dimension.AcctSystemId, dimension.AcctOrgId, formId, billId);
            #endregion
            ShowBill(view, formId, billId, dimension, billTypeId);
        }

        /// <summary>
        /// 获取财务组织设置中采用会计直辖下、已结账的会计政策
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="acctSystemId"></param>
        /// <param name="finOrgList"></param>
        /// <param name="acctPolicyIds">会计直辖下的会计政策id</param>
        /// <param name="category"></param>
        /// <returns></returns>
        public static List<CalDimension> GetFinOrgAcctPolicyIds(Context ctx, long acctSystemId, List<long> finOrgList, List<long> acctPolicyIds, string category = "HS")
        {
            List<CalDimension> returnObj = new List<CalDimension>();
            // Without any organizations or any wanted policy ids there is nothing to match, so an
            // empty list comes back with no service calls.
            if (finOrgList == null || finOrgList.Count == 0 || acctPolicyIds == null || acctPolicyIds.Count == 0)
            {
                return returnObj;
            }
            foreach (long finOrgId in finOrgList)
            {
                // Fetches the policies already past initialization for this organization and
                // category; organizations with none are skipped.
                DynamicObjectCollection policyList = CommonServiceHelper.GetEndInitedPolicy(ctx, acctSystemId, finOrgId, category);
                List<long> policies = null;
                if (policyList != null && policyList.Count > 0)
                {
                    policies = policyList.Select(o => Convert.ToInt64(o["FAcctPolicyID"])).ToList();
                }
                if (policies == null || policies.Count == 0)
                {
                    continue;
                }
                //当前财务组织下采用会计直辖下的会计政策
                List<long> policyMallsIds = new List<long>();
                // Keeps only policies that also appear in acctPolicyIds, in the order the service
                // returned them. Example: acctPolicyIds {1, 2} and organization 10 with policies
                // {2, 3} gives one dimension (system, 10, 2).
                foreach (long policyId in policies)
                {
                    if (acctPolicyIds.Any(r => r == policyId))
                    {
                        policyMallsIds.Add(policyId);
                    }
                }
                if (policyMallsIds == null || policyMallsIds.Count == 0)
                {
                    continue;
                }
                // Appends one CalDimension per matched policy to returnObj, so results from all
                // organizations gather in a single list.
                GetDimensionList(ctx, acctSystemId, finOrgId, policyMallsIds, ref returnObj);
            }
            return returnObj;
        }

        /// <summary>
        /// 获取维度字符串
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="acctSystemId">账簿</param>
        /// <param name="finOrgId">财务组织</param>
        /// <param name="policyList">会计政策列表</param>
        /// <param name="lstReturn"></param>
        private static void GetDimensionList(Context ctx, long acctSystemId, long finOrgId, List<long> policyList, ref List<CalDimension> lstReturn)
        {
            // The dimension data is fetched once per call and shared by every CalDimension built
            // in the loop.
            DynamicObjectCollection objColl = CommonServiceHelper.GetCalDimensionsData(ctx);
            foreach (long policyId in policyList)
            {
                // Each dimension is built from the shared data and then stamped with its
                // accounting system, organization and policy id.
                CalDimension dimension = new CalDimension(objColl);
                dimension.AcctSystemId = acctSystemId;
                dimension.AcctOrgId = finOrgId;
                dimension.AcctPolicyId = policyId;
                lstReturn.Add(dimension);
            }
        }

        /// <summary>
        /// 通过账簿及账簿下的组织过滤可用组织
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="acctSystemID"></param>
        /// <param name="finOrgID"></param>
        /// <param name="e"></param>
        /// <param name="baseDataKey"></param>
        public static void UseMutiOrg(Context ctx, long acctSystemID, long finOrgID, BeforeF7SelectEventArgs e, string baseDataKey)
        {
            // Wraps the single organization in a list so the list-based overload holds the rule.
            List<long> orgIDList = new List<long>();
            orgIDList.Add(finOrgID);
            UseMutiOrg(ctx, acctSystemID, orgIDList, e, baseDataKey);
        }
        public static void UseMutiOrg(Context ctx, long acctSystemID, List<long> finOrgIDList, BeforeF7SelectEventArgs e, string baseDataKey)
        {
            // A zero accounting system or no organizations leaves the F7 parameters untouched, so
            // the picker keeps its default organization scope.
            if (acctSystemID == 0 || finOrgIDList == null || finOrgIDList.Count == 0)
            {
                return;
            }
            // The field key is compared case-insensitively, so only the F7 of the named base data
            // field is changed. The show parameter must be a ListShowParameter or the cast throws;
            // UseOrgId is set to 0 and the multi-organization list takes over.
            if (e.FieldKey.ToUpperInvariant() == baseDataKey.ToUpperInvariant())
            {
                ((ListShowParameter)e.DynamicFormShowParameter).UseOrgId = 0;
                ((ListShowParameter)e.DynamicFormShowParameter).MutilListUseOrgId = GetOrgListByAccountOrgID(ctx, acctSystemID, finOrgIDList);
            }
        }

        /// <summary>
        /// 通过账簿及账簿下的组织过滤可用组织
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgIDList"></param>
        /// <param name="e"></param>
        /// <param name="baseDataKey"></param>
        public static void UseMutiOrg(Context ctx, List<long> orgIDList, BeforeF7SelectEventArgs e, string baseDataKey)
        {
            // With no organizations given, every organization is queried whose document status
            // equals DocumentStatus.C and whose forbid status equals ForbidStatus.A; this query
            // runs even when the field key does not match.
            if (orgIDList == null || orgIDList.Count == 0)
            {
                QueryBuilderParemeter builder = new QueryBuilderParemeter();
                builder.FormId = "ORG_Organizations";
                builder.SelectItems = new List<SelectorItemInfo>() { new SelectorItemInfo("FOrgId") };
                builder.FilterClauseWihtKey = $" FDOCUMENTSTATUS='{DocumentStatus.C}' and FFORBIDSTATUS='{ForbidStatus.A}' ";
                DynamicObjectCollection rows = QueryServiceHelper.GetDynamicObjectCollection(ctx, builder);
                // If the query finds no organizations, the method returns and the F7 stays
                // unchanged.
                if (rows == null || rows.Count() == 0)
                {
                    return;
                }
                orgIDList = rows.Select(p => Convert.ToInt64(p["FOrgId"])).ToList();
            }
            // Same case-insensitive key check and cast as the accounting-system overload, but the
            // ids are joined directly without any accounting-system lookup.
            if (e.FieldKey.ToUpperInvariant() == baseDataKey.ToUpperInvariant())
            {
                ((ListShowParameter)e.DynamicFormShowParameter).UseOrgId = 0;
                ((ListShowParameter)e.DynamicFormShowParameter).MutilListUseOrgId = string.Join(",", orgIDList);
            }
        }

        /// <summary>
        /// 增加多组织过滤条件，只过滤财务组织已经分配禁用状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="acctSystemID"></param>
        /// <param name="finOrgID"></param>
        /// <param name="e"></param>
        /// <param name="baseDataKey"></param>
        public static void UseMutiOrgWithForbidStatus(Context ctx, long acctSystemID, long finOrgID, BeforeF7SelectEventArgs e, string baseDataKey)
        {
            // Wraps the single organization in a list and delegates to the list-based overload.
            List<long> orgIDList = new List<long>();
            orgIDList.Add(finOrgID);
            UseMutiOrgWithForbidStatus(ctx, acctSystemID, orgIDList, e, baseDataKey);
        }

        /// <summary>
        /// 增加多组织过滤条件，只过滤财务组织已经分配禁用状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="acctSystemID"></param>
        /// <param name="finOrgIDList"></param>
        /// <param name="e"></param>
        /// <param name="baseDataKey"></param>
        public static void UseMutiOrgWithForbidStatus(Context ctx, long acctSystemID, List<long> finOrgIDList, BeforeF7SelectEventArgs e, string baseDataKey)
        {
            // Same guards and key check as UseMutiOrg, but the ids come from the WithForbidStatus
            // organization lookup.
            if (acctSystemID == 0 || finOrgIDList == null || finOrgIDList.Count == 0)
            {
                return;
            }
            if (e.FieldKey.ToUpperInvariant() == baseDataKey.ToUpperInvariant())
            {
                ((ListShowParameter)e.DynamicFormShowParameter).UseOrgId = 0;
                ((ListShowParameter)e.DynamicFormShowParameter).MutilListUseOrgId = GetOrgListByAccountOrgIDWithForbidStatus(ctx, acctSystemID, finOrgIDList);
            }
        }

        /// <summary>
        /// 获取账簿下，组织的所有组织列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="acctSystemID"></param>
        /// <param name="finOrgID"></param>
        /// <returns></returns>
        public static string GetOrgListByAccountOrgID(Context ctx, long acctSystemID, long finOrgID)
        {
            // Single-organization wrapper around the list-based overload below.
            string lstOrgidIDS = "";
            List<long> lstFinOrg = new List<long>();
            lstFinOrg.Add(finOrgID);
            lstOrgidIDS = GetOrgListByAccountOrgID(ctx, acctSystemID, lstFinOrg);
            return lstOrgidIDS;
        }

        /// <summary>
        /// 获取账簿下，组织的所有组织列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="acctSystemID"></param>
        /// <param name="finOrgIDList"></param>
        /// <returns></returns>
        public static string GetOrgListByAccountOrgID(Context ctx, long acctSystemID, List<long> finOrgIDList)
        {
            string lstOrgidIDS = "";
            // An empty or null list returns the empty string, which callers may then set as the F7
            // organization list.
            if (finOrgIDList == null || finOrgIDList.Count == 0)
            {
                return lstOrgidIDS;
            }
            List<long> allOrgids = new List<long>();
            // Results for each financial organization are concatenated without removing
            // duplicates, e.g. organizations returning {1, 2} and {2, 3} give "1,2,2,3".
            foreach (long finID in finOrgIDList)
            {
                List<long> lstOrgidIDTemp = CommonServiceHelper.GetOrgIdsdByAccountOrgId(ctx, acctSystemID, finID);
                allOrgids.AddRange(lstOrgidIDTemp);
            }
            lstOrgidIDS = string.Join(",", allOrgids);
            return lstOrgidIDS;
        }

        /// <summary>
        /// 获取账簿下，组织的所有组织列表，只过滤财务组织已经分配禁用状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="acctSystemID"></param>
        /// <param name="finOrgID"></param>
        /// <returns></returns>
        public static string GetOrgListByAccountOrgIDWithForbidStatus(Context ctx, long acctSystemID, long finOrgID)
        {
            // Single-organization wrapper around the list-based overload below.
            string lstOrgidIDS = "";
            List<long> lstFinOrg = new List<long>();
            lstFinOrg.Add(finOrgID);
            lstOrgidIDS = GetOrgListByAccountOrgIDWithForbidStatus(ctx, acctSystemID, lstFinOrg);
            return lstOrgidIDS;
        }

        /// <summary>
        /// 获取账簿下，组织的所有组织列表，只过滤财务组织已经分配禁用状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="acctSystemID"></param>
        /// <param name="finOrgIDList"></param>
        /// <returns></returns>
        public static string GetOrgListByAccountOrgIDWithForbidStatus(Context ctx, long acctSystemID, List<long> finOrgIDList)
        {
            string lstOrgidIDS = "";
            if (finOrgIDList == null || finOrgIDList.Count == 0)
            {
                return lstOrgidIDS;
            }
            // Same concatenation as GetOrgListByAccountOrgID, with each organization's ids coming
            // from the WithForbidStatus service call.
            List<long> allOrgids = new List<long>();
            foreach (long finID in finOrgIDList)
            {
                List<long> lstOrgidIDTemp = CommonServiceHelper.GetOrgIdsdByAccountOrgIdWithForbidStatus(ctx, acctSystemID, finID);
                allOrgids.AddRange(lstOrgidIDTemp);
            }
            lstOrgidIDS = string.Join(",", allOrgids);
            return lstOrgidIDS;
        }

        /// <summary>
        /// 按账簿过滤组织
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="view"></param>
        /// <param name="acctSystemID"></param>
        /// <param name="permissionItemIdList"></param>
        /// <returns></returns>
        public static string GetAcctOrgFilterByAcctSys(Context ctx, IDynamicFormView view, long acctSystemID, List<string> permissionItemIdList = null)
        {
            // Passing five arguments picks the five-parameter overload below over the one that
            // needs a default filled in; that overload adds checkPermission true.
            return GetAcctOrgFilterByAcctSys(ctx, view, acctSystemID, permissionItemIdList, null);
        }

        /// <summary>
        /// 按账簿过滤组织
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="view"></param>
        /// <param name="acctSystemID"></param>
        /// <param name="permissionItemIdList"></param>
        /// <param name="endInit">是否启用已结账筛选</param>
        /// <returns></returns>
        public static string GetAcctOrgFilterByAcctSysForCB(Context ctx, IDynamicFormView view, long acctSystemID, List<string> permissionItemIdList = null, bool endInit = true)
        {
            // A missing or invalid accounting system returns an always-false filter at once.
            if (acctSystemID <= 0)
            {
                return " 1=2 ";
            }
            // The base filter here goes through the chain that ends in
            // GetAcctOrgFilterByAcctSysWithForbidStatus with its last flag false, unlike the CA,
            // ACA and ContainForbid variants, which pass true.
            string sReturn = BaseFunction.GetAcctOrgFilterByAcctSys(ctx, view, acctSystemID, permissionItemIdList, null);
            DynamicObjectCollection orgList = null;
            if (endInit)
            {
                // With endInit, organizations come from policies already past initialization in
                // category "CB", with 0 as the organization; otherwise from the enabled accounting
                // organizations in that category.
                orgList = CommonServiceHelper.GetEndInitedPolicy(ctx, acctSystemID, 0, "CB");
            }
            else
            {
                orgList = CommonServiceHelper.GetEnabledAcctOrg(ctx, acctSystemID, "CB");
            }
            if (orgList == null || orgList.Count == 0)
            {
                return " 1=2";
            }
            StringBuilder strFilter = new StringBuilder();
            // Each row must carry a "forgid" column; the ids restrict the base filter further.
            List<long> orgids = orgList.Select(p => Convert.ToInt64(p["forgid"])).ToList();
            strFilter.AppendLine(sReturn);
            // AppendLine puts a newline between the base filter and this clause. Example: base "X"
            // with orgs 10 and 20 gives "X", a newline, then " and FOrgID in (10,20) ".
            strFilter.AppendFormat(" and FOrgID in ({0}) ", string.Join(",", orgids));
            return strFilter.ToString();
        }

        /// <summary>
        /// 按账簿过滤组织-用于核算成本
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="view"></param>
        /// <param name="acctSystemID"></param>
        /// <param name="permissionItemIdList"></param>
        /// <param name="endInit">是否启用已结账筛选</param>
        /// <returns></returns>
        public static string GetAcctOrgFilterByAcctSysForCA(Context ctx, IDynamicFormView view, long acctSystemID, List<string> permissionItemIdList = null, bool endInit = true)
        {
            if (acctSystemID <= 0)
            {
                return " 1=2 ";
            }
            // Builds the base filter with both trailing flags true, then narrows it with
            // organizations in category "HS".
            string sReturn = BaseFunction.GetAcctOrgFilterByAcctSysWithForbidStatus(ctx, view, acctSystemID, permissionItemIdList, null, true, true);
            DynamicObjectCollection orgList = null;
            if (endInit)
            {
                // Same endInit choice as the CB variant, but for category "HS".
                orgList = CommonServiceHelper.GetEndInitedPolicy(ctx, acctSystemID, 0, "HS");
            }
            else
            {
                orgList = CommonServiceHelper.GetEnabledAcctOrg(ctx, acctSystemID, "HS");
            }
            if (orgList == null || orgList.Count == 0)
            {
                return " 1=2";
            }
            StringBuilder strFilter = new StringBuilder();
            List<long> orgids = orgList.Select(p => Convert.ToInt64(p["forgid"])).ToList();
            strFilter.AppendLine(sReturn);
            strFilter.AppendFormat(" and FOrgID in ({0}) ", string.Join(",", orgids));
            return strFilter.ToString();
        }

        /// <summary>
        /// 按账簿过滤组织-用于核算成本
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="view"></param>
        /// <param name="acctSystemID"></param>
        /// <param name="permissionItemIdList"></param>
        /// <param name="endInit">是否启用已结账筛选</param>
        /// <returns></returns>
        public static string GetAcctOrgFilterByAcctSysForACA(Context ctx, IDynamicFormView view, long acctSystemID, List<string> permissionItemIdList = null, bool endInit = true)
        {
            if (acctSystemID <= 0)
            {
                return " 1=2 ";
            }
            // Same base filter as the CA variant.
            string sReturn = BaseFunction.GetAcctOrgFilterByAcctSysWithForbidStatus(ctx, view, acctSystemID, permissionItemIdList, null, true, true);
            DynamicObjectCollection orgList = null;
            // Organizations always come from the enabled cost library accounting organizations in
            // category "HS", whatever endInit is set to.
            orgList = CommonServiceHelper.GetEnabledCostLibraryAcctOrg(ctx, acctSystemID, "HS");
            if (orgList == null || orgList.Count == 0)
            {
                return " 1=2";
            }
            StringBuilder strFilter = new StringBuilder();
            List<long> orgids = orgList.Select(p => Convert.ToInt64(p["forgid"])).ToList();
            strFilter.AppendLine(sReturn);
            strFilter.AppendFormat(" and FOrgID in ({0}) ", string.Join(",", orgids));
            return strFilter.ToString();
        }

        /// <summary>
        /// 按账簿过滤组织
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="view"></param>
        /// <param name="acctSystemID"></param>
        /// <param name="permissionItemIdList"></param>
        /// <param name="endInitedFinOrgList"></param>
        /// <returns></returns>
        public static string GetAcctOrgFilterByAcctSys(Context ctx, IDynamicFormView view, long acctSystemID, List<string> permissionItemIdList = null, List<long> endInitedFinOrgList = null)
        {
            // Fills in checkPermission true, so permission filtering is on unless a caller uses
            // the six-parameter overload directly.
            return BaseFunction.GetAcctOrgFilterByAcctSys(ctx, view, acctSystemID, permissionItemIdList, endInitedFinOrgList, true);
        }

        /// <summary>
        /// 按账簿过滤组织
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="view"></param>
        /// <param name="acctSystemID"></param>
        /// <param name="permissionItemIdList"></param>
        /// <param name="endInitedFinOrgList"></param>
        /// <param name="checkPermission">是否需要进行用户有权限的组织筛选，和其他筛选不同</param>
        /// <returns></returns>
        public static string GetAcctOrgFilterByAcctSys(Context ctx, IDynamicFormView view, long acctSystemID, List<string> permissionItemIdList = null, List<long> endInitedFinOrgList = null, bool checkPermission = true)
        {
            // Every filter built through this overload chain passes false as the last flag;
            // callers that want true call GetAcctOrgFilterByAcctSysWithForbidStatus directly.
            return GetAcctOrgFilterByAcctSysWithForbidStatus(ctx, view, acctSystemID, permissionItemIdList,
                endInitedFinOrgList, checkPermission, false);
        }

        /// <summary>
        /// 按照账簿和权限过滤组织 不过滤财务组织下已经分配的行业类别并且已经被禁用的组织
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="view"></param>
        /// <param name="acctSystemID"></param>
        /// <param name="permissionItemIdList"></param>
        /// <param name="endInit"></param>
        /// <returns></returns>
        public static string GetAcctOrgFilterByAcctSysContainForbid(Context ctx, IDynamicFormView view, long acctSystemID, List<string> permissionItemIdList = null, bool endInit = true)
        {
            if (acctSystemID <= 0)
            {
                return " 1=2 ";
            }
            // Unlike the CB variant, the base filter passes true for both trailing flags; the
            // organization narrowing below is the same as CB's.
            string sReturn = BaseFunction.GetAcctOrgFilterByAcctSysWithForbidStatus(ctx, view, acctSystemID, permissionItemIdList, null, true, true);
            DynamicObjectCollection orgList = null;
            if (endInit)
            {
                // endInit chooses between post-initialization policies and enabled accounting
                // organizations, both in category "CB".
                orgList = CommonServiceHelper.GetEndInitedPolicy(ctx, acctSystemID, 0, "CB");
            }
            else
            {
                orgList = CommonServiceHelper.GetEnabledAcctOrg(ctx, acctSystemID, "CB");
            }
            if (orgList == null || orgList.Count == 0)
            {
                return " 1=2";
            }
            StringBuilder strFilter = new StringBuilder();
            // The same "forgid" column and FOrgID in clause as the other accounting-system
            // filters.
            List<long> orgids = orgList.Select(p => Convert.ToInt64(p["forgid"])).ToList();
            strFilter.AppendLine(sReturn);
            strFilter.AppendFormat(" and FOrgID in ({0}) ", string.Join(",", orgids));
            return strFilter.ToString();
        }
    }
}
