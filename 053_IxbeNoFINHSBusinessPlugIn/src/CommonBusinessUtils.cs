/*
 * Builds SQL WHERE-clause fragments and performs small lookups and form updates for
 * inventory-costing business plug-ins. Most public methods take accounting system, organization,
 * policy or range ids plus a grouping-basis code and use string.Format to build a condition string
 * that the caller attaches to a base-data selector or query. Several methods only forward to
 * BaseFunction, CommonServiceHelper or HSPublicServiceHelper. InitTreeNodeList builds a system →
 * organization → policy tree and fills three flat node lists. GetClickNodeFilter later searches
 * those same lists by node id, so both calls must share the lists from one build. Other helpers
 * read system-profile key/value rows, load year and period combo boxes, strip empty rows, and
 * reopen a bill after releasing its edit lock.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Business.PlugIn;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.NetworkCtrl;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    /// <summary>
    /// 描述：存货核算业务插件公共类
    /// </summary>
    public static class CommonBusinessUtils
    {
        #region 常量
        /// <summary>
        /// Field keys for the two material queries below: GetMaterialInvPtyEnabled selects the
        /// first pair and GetMaterialAuxPtyEnabled selects the second pair.
        /// </summary>
        const string FInvPtyId = "FInvPtyId";
        const string FIsEnable = "FIsEnable";
        const string FAuxPropertyId = "FAuxPropertyId";
        const string FIsEnable1 = "FIsEnable1";
        #endregion

        #region 费用项目过滤条件
        /// <summary>
        /// 费用项目过滤条件
        /// </summary>
        public static string GetExpenseItemFilter(List<long> haveSelectedExpItem = null)
        {
            // " 1=1 " matches every row, so a caller with nothing to exclude still gets a valid
            // condition it can append to.
            string filter = @" 1=1 ";
            if (haveSelectedExpItem != null && haveSelectedExpItem.Count > 0)
            {
                // The ids are joined with commas, and the result replaces the 1=1 condition rather
                // than adding to it. For example, ids [5, 8] give " FExpId not in (5,8) ".
                // Duplicate ids simply repeat in the list.
                string strSelectedExpItemIDList = string.Join<Int64>(",", haveSelectedExpItem);
                filter = string.Format(@" FExpId not in ({0}) ", strSelectedExpItemIDList);
            }
            return filter;
        }
        /// <summary>
        /// 获取已选择费用项目列表
        /// </summary>
        public static List<long> GetSelectedExpItemId(IDynamicFormView view, int row, string entityKey, string expenseEntityKey)
        {
            // Gathers the expense item id from every row of the given entity except row index
            // `row`. The current row's own choice is therefore not excluded when its selector is
            // filtered through GetExpenseItemFilter.
            List<long> ids = new List<long>();
            Entity entity = view.Model.BusinessInfo.GetEntity(entityKey);
            DynamicObjectCollection dataObject = view.Model.GetEntityDataObject(entity);
            if (dataObject == null || dataObject.Count == 0)
            {
                // With no rows the list is empty, and GetExpenseItemFilter then falls back to the
                // match-all condition.
                return ids;
            }
            // `i` tracks the zero-based row position so it can be compared with `row`. It is
            // incremented on both paths so that positions stay aligned.
            int i = 0;
            foreach (DynamicObject item in dataObject)
            {
                if (i == row)
                {
                    i++;
                    continue;
                }
                // Rows whose expense field holds no referenced object are skipped, so blank rows
                // add nothing to the exclusion list.
                DynamicObject expItem = item[expenseEntityKey] as DynamicObject;
                if (expItem != null)
                {
                    long expId = Convert.ToInt64(expItem["Id"]);
                    ids.Add(expId);
                }
                i++;
            }
            return ids;
        }

        #endregion

        #region 库存组织过滤条件
        /// <summary>
        /// 存货核算库存组织过滤条件
        /// </summary>
        /// <param name="acctSystemID">核算体系ID</param>
        /// <param name="acctOrgID">核算组织ID</param>
        /// <param name="acctRangeID">会计政策范围ID</param>
        /// <param name="divideBasic">分组依据</param>
        public static string GetInStockOrgFilter(Int64 acctSystemID, Int64 acctOrgID, Int64 acctRangeID, int divideBasic)
        {
            // Filters stock organizations. When a range id is given and the grouping basis is 0 or
            // 3, only organizations that appear as FSTOCKORGID in that range's entry table are
            // kept. Every other case, including range id 0, uses GetInStockOrgPrivateFilter, which
            // returns only the status conditions and ignores both ids.
            StringBuilder stbSql = new StringBuilder();
            if (acctRangeID != 0)
            {
                if (divideBasic == 0 || divideBasic == 3)
                {
                    stbSql.AppendLine(" FDOCUMENTSTATUS = 'C' AND " + " FFORBIDSTATUS = 'A' ");
                    // The correlated EXISTS compares the outer FOrgID with the entry's
                    // FSTOCKORGID. For example, range 7 keeps only organizations listed in range
                    // 7's entries.
                    stbSql.AppendFormat(" and exists ( select 1 from {0} where FSTOCKORGID=FOrgID and FACCTGRANGEID={1} )", "T_HS_ACCTGRANGEENTRY", acctRangeID);
                }
                else
                {
                    stbSql.Append(GetInStockOrgPrivateFilter(acctSystemID, acctOrgID));
                }
            }
            else
            {
                stbSql.Append(GetInStockOrgPrivateFilter(acctSystemID, acctOrgID));
            }
            return stbSql.ToString();
        }
        /// <summary>
        /// 调价出入库单 按存货核算策略分组 物料过滤
        /// </summary>
        public static string GetMaterialFilterForAdjust(Context ctx, Int64 acctSystemID, Int64 acctOrgID, Int64 acctPolicyID, int divideBasic, Int64 stockId, Int64 ownerId, Int64 stockOrgId)
        {
            // These fragments start empty so the final AppendFormat can always insert them. They
            // are filled only when an id is positive and the grouping basis uses that dimension.
            string strWhereStockId = "";
            string strWhereOwnerId = "";
            string strWhereStockOrgId = " ";
            if (stockId > 0)
            {
                // A stock restriction is added only for basis 1 or 4, while an owner restriction
                // is added only for basis 3 or 4. The stock-organization restriction below applies
                // whatever the basis.
                if (divideBasic == 1 || divideBasic == 4)
                {
                    strWhereStockId = string.Format(" and hs2.fstockid={0}", stockId);
                }
            }
            if (ownerId > 0)
            {
                if (divideBasic == 3 || divideBasic == 4)
                {
                    strWhereOwnerId = string.Format(" and hs2.FOwnerId={0}", ownerId);
                }
            }
            if (stockOrgId > 0)
            {
                strWhereStockOrgId = string.Format(" and hs2.fstockOrgid={0}", stockOrgId);
            }
            // The result of IsBaseDataShare for BD_MATERIAL decides both later use-organization
            // conditions. When it is false, a material row's use organization must match the
            // organization being tested.
            var costSplitByGroupIsEndInit = CommonServiceHelper.IsBaseDataShare(ctx, "BD_MATERIAL");
            StringBuilder stbSql = new StringBuilder();
            // Starts from the shared material condition: the document status plus the
            // material-property filter on FERPCLSID.
            stbSql.AppendLine(CommonBusinessUtils.GetMaterialFilter());
            if (divideBasic != 2)
            {
                // For every basis except 2, the material must belong to an active organization
                // whose function list contains the given code. That organization must also be a
                // stock organization of an active range with the same basis, system, organization
                // and policy.
                stbSql.AppendLine(" and exists( select 1 from T_Org_Organizations org where " +
                "FDOCUMENTSTATUS = 'C' AND " +
                " FFORBIDSTATUS = 'A' AND forgfunctions LIKE '%103%' ");
                if (!costSplitByGroupIsEndInit)
                {
                    stbSql.AppendLine($"  and fuseorgid = forgid");
                }
                stbSql.AppendFormat(" and exists ( select 1 from {0} hs1 inner join {1} hs2 ", "T_HS_ACCTGRANGE", "T_HS_ACCTGRANGEENTRY");
                stbSql.AppendFormat(" on hs1.facctgrangeid=hs2.facctgrangeid where hs1.fdividedbasis={0} and hs1.FFORBIDSTATUS = 'A' ", divideBasic);
                stbSql.AppendFormat(" and hs1.facctgsystemid={0} and hs1.facctgorgid={1} AND hs1.Facctpolicyid={2} AND hs1.FDOCUMENTSTATUS='C'",
                    acctSystemID, acctOrgID, acctPolicyID);
                // Correlates the range entry with the outer organization and inserts the optional
                // stock, owner and stock-org fragments. The "))" closes both the inner range
                // EXISTS and the organization EXISTS.
                stbSql.AppendFormat(" and  hs2.fstockorgid=org.forgid {0} {1} {2}))", strWhereStockId, strWhereOwnerId, strWhereStockOrgId);
            }
            else //分组依据是物料的情况，过滤条件 是存货核算系统业务执行组织集合
            {
                // For basis 2 the code's own comment treats the grouping as by material, so the
                // range subquery is skipped. At most a direct use-organization condition is
                // appended, and only when a stock organization is given and material data is not
                // shared.
                strWhereStockOrgId = " ";
                if (stockOrgId > 0 && !costSplitByGroupIsEndInit)
                {
                    strWhereStockOrgId = string.Format(" and fuseorgid = {0}", stockOrgId);
                }
                return stbSql.ToString() + strWhereStockOrgId;
            }
            return stbSql.ToString();
        }
        /// <summary>
        /// 调价出入库单 按存货核算策略分组 入库组织简单过滤
        /// </summary>
        public static string GetInStockOrgFilterForAdjust(Int64 acctSystemID, Int64 acctOrgID, Int64 acctPolicyID, int divideBasic, Int64 stockId, Int64 ownerId)
        {
            // Builds an organization filter for the price-adjustment bill. It uses the same stock
            // and owner fragment rules as GetMaterialFilterForAdjust, but it has no
            // stock-organization fragment and no material conditions.
            string strWhereStockId = "";
            string strWhereOwnerId = "";
            if (stockId > 0)
            {
                if (divideBasic == 1 || divideBasic == 4)
                {
                    strWhereStockId = string.Format(" and hs2.fstockid={0}", stockId);
                }
            }
            if (ownerId > 0)
            {
                if (divideBasic == 3 || divideBasic == 4)
                {
                    strWhereOwnerId = string.Format(" and hs2.FOwnerId={0}", ownerId);
                }
            }
            StringBuilder stbSql = new StringBuilder();
            //分组依据不是物料才进行如下过滤，分组依据是物料时，默认过滤就可以
            stbSql.AppendLine(" FDOCUMENTSTATUS = 'C' AND " +
                " FFORBIDSTATUS = 'A' AND forgfunctions LIKE '%103%' ");
            // For basis 2 only the base conditions are returned. For every other basis the
            // organization must be a stock organization in a matching active range.
            if (divideBasic != 2)
            {

                stbSql.AppendFormat(" and exists ( select 1 from {0} hs1 inner join {1} hs2 ", "T_HS_ACCTGRANGE", "T_HS_ACCTGRANGEENTRY");
                stbSql.AppendFormat(" on hs1.facctgrangeid=hs2.facctgrangeid where hs1.fdividedbasis={0} and hs1.FFORBIDSTATUS = 'A' ", divideBasic);
                stbSql.AppendFormat(" and hs1.facctgsystemid={0} and hs1.facctgorgid={1} AND hs1.Facctpolicyid={2} AND hs1.FDOCUMENTSTATUS='C'",
                    acctSystemID, acctOrgID, acctPolicyID);
                // Only one EXISTS is open here, so a single ")" closes it. The outer forgid is the
                // organization row being filtered.
                stbSql.AppendFormat(" and  hs2.fstockorgid=forgid {0} {1})", strWhereStockId, strWhereOwnerId);
                return stbSql.ToString();
            }
            return stbSql.ToString();
        }
        #endregion

        #region 获取筛选界面的功能过滤条件
        /// <summary>
        /// 获取筛选界面的功能过滤条件
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="view">界面</param>
        /// <param name="acctSystemID">核算体系ID</param>
        /// <param name="bEndInit">是否已结束初始化</param>
        /// <param name="permissionItemIdList">权限项列表</param>
        public static string GetAcctOrgFilter(Context ctx, IDynamicFormView view, long acctSystemID, bool bEndInit = true, List<string> permissionItemIdList = null)
        {
            // Forwards unchanged to BaseFunction. The defaults apply end-of-initialisation
            // checking and no extra permission items.
            return BaseFunction.GetAcctOrgFilter(ctx, view, acctSystemID, bEndInit, permissionItemIdList);
        }

        // 基础资料新权限 用于拥有的过滤条件
        public static bool IsAuthorizePermission(Context ctx, string strSubSystemId, string strFormId, string strPerItmeId, long lOrgID = 0)
        {
            // Forwards to BaseFunction. An lOrgID of 0 is passed through as given.
            return BaseFunction.IsAuthorizePermission(ctx, strSubSystemId, strFormId, strPerItmeId, lOrgID);
        }
        /// <summary>
        /// 取得存货核算会计政策范围
        /// </summary>
        /// <param name="acctSystemID">核算体系ID</param>
        /// <param name="acctOrgID">核算组织</param>
        /// <param name="acctPolicyId">会计政策ID</param>
        public static string GetAcctRangeFilter(Int64 acctSystemID, Int64 acctOrgID, Int64 acctPolicyId)
        {
            // Plain equality on system, organization and policy together with the status
            // conditions. There is no subquery, so it targets the range table's own columns.
            return string.Format(" FDOCUMENTSTATUS = 'C' AND " +
                        " FFORBIDSTATUS = 'A' and FACCTGSYSTEMID={0}  and FACCTGORGID={1} and FACCTPOLICYID={2}", acctSystemID, acctOrgID, acctPolicyId);
        }
        /// <summary>
        /// 根据会计政策范围过滤会计政策（存货核算）
        /// </summary>
        public static string GetAcctPolicyFilterByAcctRange(Context ctx, Int64 acctSystemID, string acctOrgID, bool bEndInit = true)
        {
            return BaseFunction.GetAcctPolicyFilterByAcctRange(ctx, acctSystemID, acctOrgID, bEndInit);
        }
        /// <summary>
        /// 根据会计政策范围过滤会计政策（存货核算）
        /// </summary>
        public static string GetAcctPolicyFilterByAcctRange(Context ctx, Int64 acctSystemID, Int64 acctOrgID, bool bEndInit = true)
        {
            // Converts the numeric organization id to text and calls the string overload, which
            // lets both overloads share one BaseFunction call.
            return GetAcctPolicyFilterByAcctRange(ctx, acctSystemID, acctOrgID.ToString(), bEndInit);
        }
        /// <summary>
        /// 取得存货核算会计政策参数表过滤条件
        /// </summary>
        /// <param name="acctSystemID">核算体系ID</param>
        /// <param name="acctOrgID">核算组织ID</param>
        public static string GetAcctPolicyFilterByStart(Int64 acctSystemID, Int64 acctOrgID)
        {
            // Keeps policies for which the system-profile table has an HS-category row for this
            // system and organization, matched on FACCTPOLICYID.
            StringBuilder stbFilter = new StringBuilder();

            stbFilter.AppendLine(" FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' AND ");
            stbFilter.AppendFormat(" exists (select 1 from {0} profile ", "T_BAS_SYSTEMPROFILE");
            stbFilter.AppendFormat(" where FACCTPOLICYID=profile.FACCTPOLICYID and profile.FACCTSYSTEMID={0} and profile.FORGID={1} and profile.FCATEGORY='HS' )",
                acctSystemID, acctOrgID);

            return stbFilter.ToString();
        }
        /// <summary>
        /// 获取会计政策
        /// </summary>
        public static string GetAcctPolicyFilterByStart(Int64 acctSystemID, List<long> acctOrgIdList)
        {
            StringBuilder stbFilter = new StringBuilder();

            stbFilter.AppendLine(" FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' AND ");
            stbFilter.AppendFormat(" exists (select 1 from {0} profile ", "T_BAS_SYSTEMPROFILE");
            // An empty or null organization list gives "FORGID = 0" instead of an empty IN list.
            // For example, [3, 9] becomes "FORGID in (3,9)".
            if (ListUtils.IsEmpty(acctOrgIdList))
            {
                stbFilter.AppendFormat(" where FACCTPOLICYID=profile.FACCTPOLICYID and profile.FACCTSYSTEMID={0} and profile.FORGID = {1} and profile.FCATEGORY='HS' )",
                    acctSystemID, 0);
            }
            else
            {
                stbFilter.AppendFormat(" where FACCTPOLICYID=profile.FACCTPOLICYID and profile.FACCTSYSTEMID={0} and profile.FORGID in ({1}) and profile.FCATEGORY='HS' )",
                    acctSystemID, string.Join<long>(",", acctOrgIdList));
            }
            return stbFilter.ToString();
        }
        /// <summary>
        /// 按存货核算策略分组 仓库简单过滤
        /// </summary>
        public static string GetStockFilter(Int64 acctSystemID, Int64 acctOrgID, Int64 acctRangeID, int divideBasic)
        {
            // Filters stocks. With a range id and basis 1 or 4, it keeps only stocks listed in
            // that range's entries. Otherwise it falls back to GetStockPrivateFilter, which
            // returns only the status conditions.
            StringBuilder stbSql = new StringBuilder();
            if (acctRangeID != 0)
            {
                if (divideBasic == 1 || divideBasic == 4)
                {
                    stbSql.AppendLine(" FDOCUMENTSTATUS = 'C' AND " + " FFORBIDSTATUS = 'A' ");
                    stbSql.AppendFormat(" and FSTOCKID in ( select a.FSTOCKID from {0} a where a.FACCTGRANGEID={1} )", "T_HS_ACCTGRANGEENTRY", acctRangeID);
                }
                else
                {
                    stbSql.Append(GetStockPrivateFilter(acctSystemID, acctOrgID));
                }
            }
            else
            {
                stbSql.Append(GetStockPrivateFilter(acctSystemID, acctOrgID));
            }
            return stbSql.ToString();
        }
        /// <summary>
        /// 调价出入库单 按存货核算策略分组 仓库简单过滤
        /// </summary>
        public static string GetStockFilterForAdjust(Int64 acctSystemID, Int64 acctOrgID, Int64 acctPolicyID, int divideBasic, Int64 stockOrgId, Int64 ownerId)
        {
            // The stock-organization fragment applies to every basis, while the owner fragment
            // applies only to basis 3 or 4. Both are inserted into the range subqueries in the
            // first two branches below.
            string strWhereStockOrgId = "";
            string strWhereOwnerId = "";
            if (stockOrgId > 0)
            {
                strWhereStockOrgId = string.Format(" and hs2.fstockOrgid={0}", stockOrgId);
            }
            if (ownerId > 0)
            {
                if (divideBasic == 3 || divideBasic == 4)
                {
                    strWhereOwnerId = string.Format(" and hs2.FOwnerId={0}", ownerId);
                }
            }
            StringBuilder stbSql = new StringBuilder();
            // Basis 1 and 4 limit FSTOCKID to the stocks listed by a matching active range, using
            // an IN subquery that returns hs2.fstockid.
            if (divideBasic == 1 || divideBasic == 4)
            {
                stbSql.AppendLine(" FDOCUMENTSTATUS = 'C' AND " +
                 " FFORBIDSTATUS = 'A' ");
                stbSql.AppendFormat(" and FSTOCKID in ( select hs2.fstockid from {0} hs1 inner join {1} hs2 ", "T_HS_ACCTGRANGE", "T_HS_ACCTGRANGEENTRY");
                stbSql.AppendFormat(" on hs1.facctgrangeid=hs2.facctgrangeid where hs1.fdividedbasis={0} and hs1.FFORBIDSTATUS = 'A' ", divideBasic);
                stbSql.AppendFormat(" and hs1.facctgsystemid={0} and hs1.facctgorgid={1} AND hs1.Facctpolicyid={2} AND hs1.FDOCUMENTSTATUS='C'",
                    acctSystemID, acctOrgID, acctPolicyID);
                stbSql.AppendFormat(" {0} {1})", strWhereStockOrgId, strWhereOwnerId);
            }
            else if (divideBasic == 0 || divideBasic == 3)
            {
                stbSql.AppendLine(" FDOCUMENTSTATUS = 'C' AND " +
                " FFORBIDSTATUS = 'A' ");
                stbSql.AppendFormat(" and exists ( select 1 from {0} hs1 inner join {1} hs2 ", "T_HS_ACCTGRANGE", "T_HS_ACCTGRANGEENTRY");
                stbSql.AppendFormat(" on hs1.facctgrangeid=hs2.facctgrangeid where hs1.fdividedbasis={0} and hs1.FFORBIDSTATUS = 'A' ", divideBasic);
                stbSql.AppendFormat(" and hs1.facctgsystemid={0} and hs1.facctgorgid={1} AND hs1.Facctpolicyid={2} AND hs1.FDOCUMENTSTATUS='C'",
                    acctSystemID, acctOrgID, acctPolicyID);
                // Basis 0 and 3 keep stocks whose use organization is a stock organization in a
                // matching range, correlated through FUseOrgId.
                stbSql.AppendFormat(" and  hs2.fstockOrgid=FUseOrgId {0} {1} )", strWhereStockOrgId, strWhereOwnerId);
            }
            else
            {
                // Every other basis, including 2, skips the range tables. It adds at most a
                // use-organization equality, for example " and FUSEORGID =  12 " when stockOrgId
                // is 12.
                string strProp = " ";
                if (stockOrgId > 0)
                {
                    strProp = string.Format(" and FUSEORGID =  {0} ", stockOrgId);
                }
                stbSql.AppendFormat(@" FDocumentStatus = 'C' and FFORBIDSTATUS = 'A' {0}  ", strProp);
            }
            return stbSql.ToString();
        }
        /// <summary>
        /// 按存货核算策略分组 货主简单过滤
        /// </summary>
        public static string GetOwnerFilter(Int64 acctSystemID, Int64 acctOrgID, Int64 acctRangeID, int divideBasic)
        {
            // Filters owners. With a range id and basis 2, 3 or 4, an organization passes when it
            // appears as FOWNERID in that range's entries. Otherwise GetOwnerPrivateFilter
            // applies, which restricts to business organizations attached to the accounting
            // organization.
            StringBuilder stbSql = new StringBuilder();
            if (acctRangeID != 0)
            {
                if (divideBasic == 2 || divideBasic == 3 || divideBasic == 4)
                {
                    stbSql.AppendLine(" FDOCUMENTSTATUS = 'C' AND " + " FFORBIDSTATUS = 'A' ");
                    stbSql.AppendFormat(" and exists ( select 1 from {0} b where FORGID =b.FOWNERID and b.FACCTGRANGEID={1} )", "T_HS_ACCTGRANGEENTRY", acctRangeID);
                }
                else
                {
                    stbSql.Append(GetOwnerPrivateFilter(acctSystemID, acctOrgID));
                }
            }
            else
            {
                stbSql.Append(GetOwnerPrivateFilter(acctSystemID, acctOrgID));
            }
            return stbSql.ToString();
        }
        /// <summary>
        /// 调价出入库单 按存货核算策略分组 货主简单过滤
        /// </summary>
        public static string GetOwnerFilterForAdjust(Int64 acctSystemID, Int64 acctOrgID, Int64 acctPolicyID, int divideBasic, Int64 stockOrgId, Int64 stockId)
        {
            // The stock-organization fragment is added only for basis 3 or 4, and the stock
            // fragment only for basis 4. So basis 3 can filter owners by stock organization but
            // never by stock.
            string strWhereStockOrgId = "";
            string strWhereStockId = "";
            if (stockOrgId > 0)
            {
                if (divideBasic == 3 || divideBasic == 4)
                {
                    strWhereStockOrgId = string.Format(" and hs2.fstockOrgid={0}", stockOrgId);
                }
            }
            if (stockId > 0)
            {
                if (divideBasic == 4)
                {
                    strWhereStockId = string.Format(" and hs2.FStockId={0}", stockId);
                }
            }
            StringBuilder stbSql = new StringBuilder();
            // Basis 4 correlates the range entry owner with the outer FORGID and inserts both
            // optional fragments.
            if (divideBasic == 4)
            {
                stbSql.AppendLine(" FDOCUMENTSTATUS = 'C' AND " +
               " FFORBIDSTATUS = 'A' ");
                stbSql.AppendFormat(" and exists ( select 1 from {0} hs1 inner join {1} hs2 ", "T_HS_ACCTGRANGE", "T_HS_ACCTGRANGEENTRY");
                stbSql.AppendFormat(" on hs1.facctgrangeid=hs2.facctgrangeid where hs1.fdividedbasis={0} and hs1.FFORBIDSTATUS = 'A' ", divideBasic);
                stbSql.AppendFormat(" and hs1.facctgsystemid={0} and hs1.facctgorgid={1} AND hs1.Facctpolicyid={2} AND hs1.FDOCUMENTSTATUS='C'",
                            acctSystemID, acctOrgID, acctPolicyID);
                stbSql.AppendFormat(" and  hs2.FOwnerId=FORGID {0} {1})", strWhereStockOrgId, strWhereStockId);
            }
            else if (divideBasic == 3)
            {
                // Basis 3 uses the same subquery as basis 4 but inserts only the
                // stock-organization fragment.
                stbSql.AppendLine(" FDOCUMENTSTATUS = 'C' AND " +
                " FFORBIDSTATUS = 'A' ");
                stbSql.AppendFormat(" and exists ( select 1 from {0} hs1 inner join {1} hs2 ", "T_HS_ACCTGRANGE", "T_HS_ACCTGRANGEENTRY");
                stbSql.AppendFormat(" on hs1.facctgrangeid=hs2.facctgrangeid where hs1.fdividedbasis={0} and hs1.FFORBIDSTATUS = 'A' ", divideBasic);
                stbSql.AppendFormat(" and hs1.facctgsystemid={0} and hs1.facctgorgid={1} AND hs1.Facctpolicyid={2} AND hs1.FDOCUMENTSTATUS='C'",
                            acctSystemID, acctOrgID, acctPolicyID);
                stbSql.AppendFormat(" and  hs2.FOwnerId=FORGID {0})", strWhereStockOrgId);
            }
            else
            {
                // Every other basis ignores the policy, stock and stock-organization arguments and
                // uses the account-system membership filter instead.
                stbSql.Append(GetOwnerPrivateFilter(acctSystemID, acctOrgID));
            }
            return stbSql.ToString();
        }
        /// <summary>
        /// 取得存货核算物料类别和属性过滤
        /// </summary>
        public static string GetMaterialFilter()
        {
            // Shared material condition: document status equal to DocumentStatus.C, and the
            // property filter that BaseFunction builds for FERPCLSID with an empty table alias.
            StringBuilder stbSql = new StringBuilder();

            stbSql.AppendFormat(" FDOCUMENTSTATUS = '{0}' ", IxbeNo.FIN.Core.DocumentStatus.C);
            stbSql.AppendFormat(" AND {0} ", BaseFunction.GetMaterialPropertyFilter("", "FERPCLSID"));

            return stbSql.ToString();
        }

        /// <summary>
        /// Forwards to the service helper. The returned basis value is the one the filter methods
        /// above branch on.
        /// </summary>
        public static int GetDividBasic(Context ctx, Int64 acctSystemID, Int64 finOrgID, Int64 acctPolicyId)
        {
            return HSPublicServiceHelper.GetDividBasic(ctx, acctSystemID, finOrgID, acctPolicyId);
        }
        /// <summary>
        /// Extension method for a selector on one of three header fields. Unknown keys return an
        /// empty string. When a prerequisite field is still empty it shows a notice and returns "
        /// 1=2 ", which matches no rows.
        /// </summary>
        public static string GetAcctgFilter(this IDynamicFormView view, string barItemKey)
        {
            long acctSystemID = 0;
            StringBuilder stbFilter = new StringBuilder();
            switch (barItemKey)
            {
                case "FACCTGSYSTEMID":
                    stbFilter.Append(" FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' ");
                    break;
                case "FACCTGORGID":
                    // Reads the accounting-system id from the "FAcctgSystemId" field of row 0. A
                    // result of 0 means nothing has been chosen yet.
                    acctSystemID = view.Model.GetBaseDataID("FAcctgSystemId", 0);
                    if (acctSystemID == 0)
                    {
                        view.ShowMessage(ResManager.LoadKDString("请先选择核算体系", "003043000000538", SubSystemType.FIN), MessageBoxType.Notice);
                        return " 1=2 ";
                    }
                    stbFilter.Append(GetAcctOrgFilter(view.Context, view, acctSystemID));
                    break;
                case "FACCTGPOLICYID":
                    // A policy needs both the system and the organization. The system is checked
                    // first, so when both are missing only the system notice is shown.
                    acctSystemID = view.Model.GetBaseDataID("FAcctgSystemId", 0);
                    long acctOrgID = view.Model.GetBaseDataID("FACCTGORGID", 0);
                    if (acctSystemID == 0)
                    {
                        view.ShowMessage(ResManager.LoadKDString("请先选择核算体系", "003043000000538", SubSystemType.FIN), MessageBoxType.Notice);
                        return " 1=2 ";
                    }
                    if (acctOrgID == 0)
                    {
                        view.ShowMessage(ResManager.LoadKDString("请先选择核算组织", "003043000000541", SubSystemType.FIN), MessageBoxType.Notice);
                        return " 1=2 ";
                    }
                    stbFilter.Append(GetAcctPolicyFilterByAcctRange(view.Context, acctSystemID, acctOrgID));
                    break;
            }
            return stbFilter.ToString();
        }
        /// <summary>
        /// 存货核算系统-获取物料过滤条件
        /// </summary>
        /// <param name="acctgSystemId">成本核算体系ID</param>
        /// <param name="acctgOrgId">成本核算组织ID</param>
        public static string GetMaterialFilter(Context ctx, long acctgSystemId, long acctgOrgId)
        {
            #region 核算体系和核算组织没有选择时，过滤条件显示为空
            // Resolves the organizations that belong to the accounting organization. If none are
            // found, " 1=2 " is returned so the material list is empty.
            List<long> ids = CommonServiceHelper.GetOrgIdsdByAccountOrgId(ctx, acctgSystemId, acctgOrgId);
            if (ListUtils.IsEmpty(ids))
            {
                return " 1=2 ";
            }
            #endregion

            StringBuilder stbSql = new StringBuilder();
            #region 过滤条件
            stbSql.AppendFormat(" FDOCUMENTSTATUS = '{0}' ", IxbeNo.FIN.Core.DocumentStatus.C);
            stbSql.AppendFormat(" AND {0} ", BaseFunction.GetMaterialPropertyFilter("", "FERPCLSID"));
            // Keeps only material rows whose use organization equals their creating organization.
            // A material also passes only if some row with the same FMASTERID is used by one of
            // the resolved organizations, for example organizations 4 or 6 for ids [4, 6].
            stbSql.AppendFormat($@" AND FUSEORGID = FCREATEORGID ");
            stbSql.AppendFormat($@" AND EXISTS(SELECT 1 FROM T_BD_MATERIAL U0 WHERE U0.FUSEORGID IN ({string.Join(",",ids)}) AND U0.FMASTERID = FMASTERID) ");
            #endregion
            return stbSql.ToString();
        }
        /// <summary>
        /// 检查是否有可用会计政策选中
        /// </summary>
        /// <param name="acctSystemID">核算体系ID</param>
        /// <param name="acctOrgID">核算组织</param>
        /// <param name="bShowMsg">是否显示提示信息</param>
        public static bool CheckHaveAcctPolicy(Context ctx, Int64 acctSystemID, string acctOrgID, IDynamicFormView view, bool bShowMsg = true)
        {
            // Returns false without a service call when the system id is 0 or the organization
            // string is null or empty. No message is shown in that case.
            bool retVal = false;
            if (acctSystemID == 0 || string.IsNullOrEmpty(acctOrgID))
            {
                return retVal;
            }
            // True when the service returns at least one policy that has finished initialisation
            // for HS. Otherwise a notice is shown, unless bShowMsg is false.
            DynamicObjectCollection acctPolicyInfo = CommonServiceHelper.GetEndInitedPolicy(ctx, acctSystemID, acctOrgID, "HS");
            if (acctPolicyInfo != null && acctPolicyInfo.Count > 0)
            {
                retVal = true;
            }
            if (!retVal)
            {
                if (bShowMsg)
                {
                    view.ShowMessage(ResManager.LoadKDString("没有可用的会计政策！请结束初始化获取会计政策！", "003043000000427", SubSystemType.FIN), MessageBoxType.Notice);
                }
            }
            return retVal;
        }
        /// <summary>
        /// 检查物料是否批号管理
        /// </summary>
        public static bool CheckMaterialBatchEnabled(Context ctx, Int64 materialId)
        {
            // Starts as true, so a material id that matches no row is reported as batch-managed. A
            // found row returns its FIsBatchManage value converted to bool.
            bool retVal = true;
            QueryBuilderParemeter parameter = new QueryBuilderParemeter();
            parameter.FormId = "BD_MATERIAL";
            parameter.SelectItems = SelectorItemInfo.CreateItems("FIsBatchManage");
            parameter.FilterClauseWihtKey = string.Format(" FMATERIALID={0} ", materialId);
            DynamicObjectCollection material = QueryServiceHelper.GetDynamicObjectCollection(ctx, parameter);
            if (material != null && material.Count > 0)
            {
                retVal = Convert.ToBoolean(material[0]["FIsBatchManage"]);
            }
            return retVal;
        }
        /// <summary>
        /// 判断会计核算体系是否有组织ID
        /// </summary>
        public static bool CheckHaveFinOrgIDByAcctSystemID(Context ctx, Int64 acctSystemID, Int64 finOrgID)
        {
            // Queries account-system rows with FAcountType=1 whose main organization is finOrgID.
            // Any matching row makes the result true, and the selected columns are not read.
            bool retVal = false;
            QueryBuilderParemeter parameter = new QueryBuilderParemeter();
            parameter.FormId = "Org_AccountSystem";
            parameter.SelectItems = SelectorItemInfo.CreateItems(new string[] { "FMainOrgID", "FISDefault" });
            parameter.FilterClauseWihtKey = string.Format(" FACCTSYSTEMID={0} AND FAcountType=1 AND {1}={2}", acctSystemID, "FMainOrgID", finOrgID);
            DynamicObjectCollection accountSys = QueryServiceHelper.GetDynamicObjectCollection(ctx, parameter);
            if (accountSys != null && accountSys.Count > 0)
            {
                retVal = true;
            }
            return retVal;
        }
        /// <summary>
        /// 检查业务系统是否启用
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="acctSystemID">核算体系ID</param>
        /// <param name="finOrgID">核算组织ID</param>
        /// <param name="acctSysNumber">核算体系编码</param>
        /// <param name="finOrgNumber">核算组织编码</param>
        /// <param name="retMsg">返回信息</param>
        /// <returns>true:已启用 false:未启用</returns>
        public static bool CheckSystemEnabled(Context ctx, Int64 acctSystemID, Int64 finOrgID, Int64 acctPolicyId, string acctSysNumber, string finOrgNumber, string acctPolicyNumber, out string retMsg)
        {
            // retMsg stays empty when the system is enabled. Otherwise it is the localized message
            // filled with the three numbers in system, organization, policy order.
            retMsg = "";
            bool retVal = CommonServiceHelper.IsSystemEnabled(ctx, acctSystemID, finOrgID, acctPolicyId, "HS");
            if (!retVal)
            {
                retMsg = string.Format(
                    ResManager.LoadKDString("核算体系【{0}】，核算组织【{1}】，会计政策【{2}】未启用存货核算系统，请先启用存货核算系统再进行此操作！", "003043000000430", SubSystemType.FIN, new object[0]),
                    acctSysNumber, finOrgNumber, acctPolicyNumber);
            }
            return retVal;
        }
        /// <summary>
        /// 检查核算组织是否结束初始化
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="acctSystemID">核算体系ID</param>
        /// <param name="finOrgID">核算组织ID</param>
        /// <param name="acctSysNumber">核算体系编码</param>
        /// <param name="finOrgNumber">核算组织编码</param>
        /// <param name="retMsg">返回信息</param>
        /// <returns>true:已结束 false:未结束</returns>
        public static bool CheckIsEndInitial(Context ctx, Int64 acctSystemID, Int64 finOrgID, Int64 acctPolicyId, string acctSysNumber, string finOrgNumber, string acctPolicyNumber, out string retMsg)
        {
            // Note the service argument order: the organization id comes before the system id.
            // This differs from IsSystemEnabled above. retMsg is filled the same way when the
            // check fails.
            retMsg = "";
            bool retVal = CommonServiceHelper.IsEndInit(ctx, finOrgID, acctSystemID, acctPolicyId, "HS");
            if (!retVal)
            {
                retMsg = string.Format(
                    ResManager.LoadKDString("核算体系【{0}】，核算组织【{1}】，会计政策【{2}】未结束初始化，请先结束初始化再进行此操作！", "003043000000433", SubSystemType.FIN, new object[0]),
                    acctSysNumber, finOrgNumber, acctPolicyNumber);
            }
            return retVal;
        }
        public static string GetOrgListByAccountOrgID(Context ctx, long acctSystemID, long finOrgID)
        {
            // Forwards unchanged to BaseFunction.
            return BaseFunction.GetOrgListByAccountOrgID(ctx, acctSystemID, finOrgID);
        }
        public static void UseMutiOrg(Context ctx, long acctSystemID, long finOrgID, BeforeF7SelectEventArgs e, string baseDataKey)
        {
            // Either id equal to 0 leaves the selector arguments untouched.
            if (acctSystemID == 0 || finOrgID == 0)
            {
                return;
            }
            FIN.Business.PlugIn.BaseFunction.UseMutiOrg(ctx, acctSystemID, finOrgID, e, baseDataKey);
        }
        public static void UseMutiOrg(Context ctx, long acctSystemID, List<long> finOrgIDLst, BeforeF7SelectEventArgs e, string baseDataKey)
        {
            // Expects a non-null list. An empty list or a system id of 0 returns without changing
            // the selector arguments.
            if (acctSystemID == 0 || finOrgIDLst.Count == 0)
            {
                return;
            }
            FIN.Business.PlugIn.BaseFunction.UseMutiOrg(ctx, acctSystemID, finOrgIDLst, e, baseDataKey);
        }
        public static void UseMutiOrg(Context ctx, List<long> finOrgIDLst, BeforeF7SelectEventArgs e, string baseDataKey)
        {
            // This overload does not take a system id. It also returns early for a null list.
            if (finOrgIDLst == null || finOrgIDLst.Count == 0)
            {
                return;
            }
            FIN.Business.PlugIn.BaseFunction.UseMutiOrg(ctx, finOrgIDLst, e, baseDataKey);
        }
        public static DynamicObjectCollection GetMaterialInvPtyEnabled(Context ctx, long materialId)
        {
            // Returns the raw query rows for one material, holding the properties and their
            // enabled flags. This may be an empty collection when the id matches nothing.
            QueryBuilderParemeter parameter = new QueryBuilderParemeter();
            parameter.FormId = "BD_MATERIAL";
            parameter.SelectItems = SelectorItemInfo.CreateItems(new string[] { FInvPtyId, FIsEnable });
            parameter.FilterClauseWihtKey = string.Format(" FMATERIALID={0} ", materialId);
            return QueryServiceHelper.GetDynamicObjectCollection(ctx, parameter);
        }
        public static DynamicObjectCollection GetMaterialAuxPtyEnabled(Context ctx, long materialId)
        {
            // Same query shape as GetMaterialInvPtyEnabled, but it selects the auxiliary-property
            // key and its enabled flag.
            QueryBuilderParemeter parameter = new QueryBuilderParemeter();
            parameter.FormId = "BD_MATERIAL";
            parameter.SelectItems = SelectorItemInfo.CreateItems(new string[] { FAuxPropertyId, FIsEnable1 });
            parameter.FilterClauseWihtKey = string.Format(" FMATERIALID={0} ", materialId);
            return QueryServiceHelper.GetDynamicObjectCollection(ctx, parameter);
        }
        /// <summary>
        /// 初始化存货核算系统数节点
        /// </summary>
        /// <param name="nodeAcctSys">返回核算体系节点</param>
        /// <param name="nodeAcctOrg">返回核算组织节点</param>
        /// <param name="nodeAcctPol">返回会计政策节点</param>
        public static void InitTreeNodeList(Context ctx, out List<TreeNode> nodeAcctSys, out List<TreeNode> nodeAcctOrg, out List<TreeNode> nodeAcctPol, IDynamicFormModel model = null)
        {
            // The three out lists are created here and filled as the tree is built. Organization
            // and policy nodes are collected flat by the private builders so GetClickNodeFilter
            // can search them.
            nodeAcctSys = new List<TreeNode>();
            nodeAcctOrg = new List<TreeNode>();
            nodeAcctPol = new List<TreeNode>();
            List<long> ids = null;
            //获取列表过滤界面的会计核算组织，过滤核算体系树形
            if (model != null)
            {
                // With a model, the organizations chosen on the list filter restrict the tree.
                // With a null model, ids stays null and every main organization is included.
                ids = BaseFunction.GetListFilterSelectOrgList(ctx, model, true, false, "CustOrgList");
            }
            DynamicObjectCollection accountSys = QueryServiceHelper.GetDynamicObjectCollection(ctx, new QueryBuilderParemeter()
            {
                FormId = "Org_AccountSystem",
                SelectItems = SelectorItemInfo.CreateItems("FACCTSYSTEMID,FNumber,FName"),
                FilterClauseWihtKey = " FDOCUMENTSTATUS = 'C' and FFORBIDSTATUS = 'A' "
            });
            if (accountSys != null)
            {
                foreach (DynamicObject obj in accountSys)
                {
                    string objId = obj["FACCTSYSTEMID"].ToString();
                    TreeNode node = new TreeNode();
                    node.parentid = "0";
                    // System node ids have the form "<systemId>|AcctSys". GetClickNodeFilter reads
                    // the second segment to choose the handler.
                    node.id = objId + "|" + "AcctSys";
                    node.text = (string.Format("{1}({0})", obj["FNumber"], obj["FName"]));
                    node.xtype = "AccountSystem";
                    node.cls = "leaf";
                    // Building the children also appends organization and policy nodes to the flat
                    // lists. A system with no organization that has a policy is skipped entirely.
                    node.children = GetAcctOrgTreeNodeList(ctx, objId, nodeAcctOrg, nodeAcctPol, ids);//分级 核算组织数据
                    if (ListUtils.IsEmpty(node.children))
                    {
                        continue;
                    }
                    nodeAcctSys.Add(node);
                }
            }
        }
        /// <summary>
        /// 点击节点获取节点过滤条件
        /// </summary>
        /// <param name="nodeId">点击的节点ID</param>
        /// <param name="currentNode">点击节点的节点信息</param>
        public static FilterParameter GetClickNodeFilter(string nodeId, out TreeNode currentNode, List<TreeNode> nodeAcctSys, List<TreeNode> nodeAcctOrg, List<TreeNode> nodeAcctPol)
        {
            // Returns an empty FilterParameter and a null currentNode unless the id's second '|'
            // segment names one of the three node types and a stored node has exactly that id.
            currentNode = null;
            FilterParameter filterParameter = new FilterParameter();
            string strNodeUIType = "";
            Dictionary<string, object> quickFilter = new Dictionary<string, object>();
            filterParameter.QuickFilter = quickFilter;
            filterParameter.SelectedGroupIds = new Dictionary<string, object>();
            // IndexOf > 0 requires a '|' that is not the first character. For example, the root id
            // "0" has no type segment and matches no case.
            if (nodeId.IndexOf("|") > 0)
            {
                strNodeUIType = nodeId.Split('|')[1];
            }
            if (nodeId.Equals("0"))
            {
                currentNode = null;
            }
            switch (strNodeUIType.ToUpperInvariant())
            {
                case "ACCTSYS":
                    // Each branch replaces the parameter created above with the one built by the
                    // helper.
                    filterParameter = GetAcctSysNodeFilter(nodeId, out currentNode, nodeAcctSys);
                    break;
                case "ACCTORG":
                    filterParameter = GetAcctOrgNodeFilter(nodeId, out currentNode, nodeAcctOrg);
                    break;
                case "ACCTPOL":
                    filterParameter = GetAcctPolNodeFilter(nodeId, out currentNode, nodeAcctOrg, nodeAcctPol);
                    break;
            }
            return filterParameter;
        }
        /// <summary>
        /// 获取多选基础资料显示的字符串
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="selectBaseData">待显示的多选基础资料数据包</param>
        /// <param name="key">显示字段名称</param>
        /// <param name="tag">间隔符,默认是分号(;)</param>
        /// <returns>以间隔符连接的名称字符串</returns>
        public static string GetMutiSelectBaseDataName(Context ctx, DynamicObjectCollection selectBaseData, string key, string tag = ";")
        {
            // Builds "tag+name" for each row and then removes the leading tag. For example, names
            // A and B with ";" give ";A;B", which becomes "A;B". Each row must hold a referenced
            // object under `key`.
            if (null == selectBaseData || selectBaseData.Count == 0)
            {
                return "";
            }
            int iCount = selectBaseData.Count;
            string sName = "";
            DynamicObject data = null;
            for (int i = 0; i < iCount; i++)
            {
                data = selectBaseData[i];
                DynamicObject obj = (DynamicObject)data[key];
                sName += tag + obj["Name"];
            }
            return sName.Substring(tag.Length);
        }
        /// <summary>
        /// 获取多选基础资料指定字段值列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="selectBaseData">待显示的多选基础资料数据包</param>
        /// <param name="key">基础资料字段名称</param>
        /// <param name="field">取值字段,默认是编码</param>
        /// <returns>字段值列表</returns>
        public static List<string> GetMutiSelectBaseDataList(Context ctx, DynamicObjectCollection selectBaseData, string key, string field = "Number")
        {
            // Returns null, not an empty list, for a null or empty collection, so callers must
            // check for null.
            if (null == selectBaseData || selectBaseData.Count == 0)
            {
                return null;
            }
            int iCount = selectBaseData.Count;
            List<string> sLst = new List<string>();
            DynamicObject data = null;
            for (int i = 0; i < iCount; i++)
            {
                data = selectBaseData[i];
                DynamicObject obj = (DynamicObject)data[key];
                sLst.Add(obj[field].ToString());
            }
            return sLst;
        }
        /// <summary>
        /// Returns the Id of the referenced object with the smallest Number under string.Compare.
        /// For example, "10" sorts before "9". Ties keep the earlier row, and an empty collection
        /// gives 0.
        /// </summary>
        public static long GetMutiSelectBaseDataDefaultId(Context ctx, DynamicObjectCollection selectBaseData, string key)
        {
            if (null == selectBaseData || selectBaseData.Count == 0)
            {
                return 0;
            }
            int iCount = selectBaseData.Count;
            DynamicObject data = null;
            DynamicObject obj;
            string strNumber = "";
            long retId = 0;
            //获取第一笔数据的状态
            data = selectBaseData[0];
            obj = (DynamicObject)data[key];
            strNumber = obj["Number"].ToString();
            retId = Convert.ToInt64(obj["Id"]);

            for (int i = 0; i < iCount; i++)
            {
                data = selectBaseData[i];
                obj = (DynamicObject)data[key];
                string entryNumber = obj["Number"].ToString();
                //取最小编号作为默认值
                if (string.Compare(entryNumber, strNumber) < 0)
                {
                    strNumber = entryNumber;
                    retId = Convert.ToInt64(obj["Id"]);
                }
            }
            return retId;
        }
        /// <summary>
        /// 获取核算体系起始启用期间信息
        /// </summary>
        public static void GetSystemStartYearPeriod(Context ctx, Int64 acctSystemID, Int64 finOrgID, Int64 acctPolicyId, out int startYear, out int startPeriod)
        {
            // Both outputs stay 0 when the service returns no rows or lacks the keys. When a key
            // repeats, the last row wins.
            startYear = 0;
            startPeriod = 0;
            DynamicObjectCollection dy = CommonServiceHelper.GetSystemEnableInfo(ctx, acctSystemID, finOrgID, acctPolicyId, "HS");
            if (dy == null || dy.Count == 0)
            {
                return;
            }
            foreach (DynamicObject obj in dy)
            {
                //起始年
                if (obj["FKEY"].ToString() == "StartYear")
                {
                    startYear = Convert.ToInt32(obj["FVALUE"]);
                }
                //起始月
                if (obj["FKEY"].ToString() == "StartPeriod")
                {
                    startPeriod = Convert.ToInt32(obj["FVALUE"]);
                }
            }
        }
        /// <summary>
        /// 获取核算体系当前期间信息
        /// </summary>
        public static void GetSystemCurYearPeriod(Context ctx, Int64 acctSystemID, Int64 finOrgID, Int64 acctPolicyId, out int curYear, out int curPeriod)
        {
            // Same scan as GetSystemStartYearPeriod, but for the current year and period keys.
            // Missing keys leave 0, which SetYearNPeriod treats as "do nothing".
            curYear = 0;
            curPeriod = 0;
            DynamicObjectCollection dy = CommonServiceHelper.GetSystemEnableInfo(ctx, acctSystemID, finOrgID, acctPolicyId, "HS");
            if (dy == null || dy.Count == 0)
            {
                return;
            }
            foreach (DynamicObject obj in dy)
            {
                //当前年
                if (obj["FKEY"].ToString() == "CurrentYear")
                {
                    curYear = Convert.ToInt32(obj["FVALUE"]);
                }
                //当前月
                if (obj["FKEY"].ToString() == "CurrentPeriod")
                {
                    curPeriod = Convert.ToInt32(obj["FVALUE"]);
                }
            }
        }
        /// <summary>
        /// 通过会计政策ID获取会计日历ID
        /// </summary>
        /// <param name="acctPolicyId">会计政策ID</param>
        /// <returns>会计日历ID,0-未获取到会计日历ID</returns>
        public static long GetCalendarByAcctPolicyId(Context ctx, long acctPolicyId)
        {
            long retVal = 0;
            QueryBuilderParemeter parameter = new QueryBuilderParemeter();
            parameter.FormId = "BD_ACCTPOLICY";
            parameter.SelectItems = SelectorItemInfo.CreateItems("FACCTCALENDARID");
            // The policy id is passed as an Int64 SQL parameter rather than formatted into the
            // text. The calendar id from the first row is returned, or 0 when no row matches.
            parameter.FilterClauseWihtKey = string.Format(" FACCTPOLICYID=@FACCTPOLICYID ");
            List<SqlParam> sqlParams = new List<SqlParam>();
            sqlParams.Add(new SqlParam("@FACCTPOLICYID", DbType.Int64, acctPolicyId));
            DynamicObjectCollection dy = QueryServiceHelper.GetDynamicObjectCollection(ctx, parameter, sqlParams);
            if (dy != null && dy.Count > 0)
            {
                retVal = Convert.ToInt64(dy[0]["FACCTCALENDARID"]);
            }
            return retVal;
        }
        /// <summary>
        /// 获取财务组织id列表对应的会计政策id列表
        /// </summary>
        public static List<JSONObject> GetFinOrgAcctPolicyIds(Context ctx, long acctSystemId, List<string> finOrgList, List<string> acctPolicyIds)
        {
            List<JSONObject> orgAcctPolicyIds = new List<JSONObject>();
            if (finOrgList == null || finOrgList.Count == 0 || acctPolicyIds == null || acctPolicyIds.Count == 0)
            {
                return orgAcctPolicyIds;
            }
            // Each policy id string is parsed, and any that is not numeric becomes 0 in the IN
            // list. For example, ["5", "x"] gives "5,0".
            string acctPolicyIdList = string.Join(",", acctPolicyIds.Select(id =>
            {
                long policyId;
                return long.TryParse(id, out policyId) ? policyId : 0L;
            }).ToArray());
            QueryBuilderParemeter parameter = new QueryBuilderParemeter();
            parameter.FormId = "HS_ACCTGRANGE";
            parameter.SelectItems = SelectorItemInfo.CreateItems("FACCTPOLICYID");

            // Organization ids must be numeric strings, because Convert.ToInt64 runs on each one.
            // The same parameter object is reused, and its filter is overwritten on every
            // iteration.
            foreach (string orgId in finOrgList)
            {
                var gradedOne = Convert.ToInt64(orgId);
                parameter.FilterClauseWihtKey = string.Format(
                    " {0}={1} AND {2}={3} and {4} in ({5}) ", "FACCTGSYSTEMID",
                    acctSystemId, "FACCTGORGID", gradedOne, "FACCTPOLICYID", acctPolicyIdList);
                DynamicObjectCollection dy = QueryServiceHelper.GetDynamicObjectCollection(ctx, parameter);
                if (dy != null && dy.Count != 0)
                {
                    // One JSON object is added per organization that has matching ranges, holding
                    // that organization's id and its distinct policy ids as strings. Organizations
                    // with no match are omitted.
                    var polIds = dy.Select(a => a["FACCTPOLICYID"].ToString()).ToList();
                    var json = new JSONObject();
                    json.Add("finOrgId", gradedOne);
                    json.Add("acctPolicyIds", polIds.Distinct().ToList());
                    orgAcctPolicyIds.Add(json);

                }
            }
            return orgAcctPolicyIds;
        }
        /// <summary>
        /// 获取导出数据表头
        /// </summary>
        public static List<Kingdee.BOS.Core.Report.ExcelField> GetExportDataHeader(List<ColumnField> columnList)
        {
            // Maps each column to an Excel field in order, with Caption from the column caption
            // and FieldName from the column key.
            List<Kingdee.BOS.Core.Report.ExcelField> expheader = new List<Kingdee.BOS.Core.Report.ExcelField>();
            foreach (ColumnField info in columnList)
            {
                expheader.Add(new Kingdee.BOS.Core.Report.ExcelField()
                {
                    Caption = info.Caption,
                    FieldName = info.Key
                });
            }
            return expheader;
        }
        /// <summary>
        /// 设置单据列表的显示列
        /// </summary>
        public static void SetSimplizationColumns(IDynamicFormView view, string entiryKey, string fieldKey)
        {
            // Forwards unchanged to BaseFunction.
            BaseFunction.SetSimplizationColumns(view, entiryKey, fieldKey);
        }
        /// <summary>
        /// 成本核算会计政策过滤
        /// </summary>
        /// <param name="lAcctSysId">核算体系ID</param>
        /// <param name="lAcctOrgId">核算组织ID</param>
        public static string GetAcctpolicyFilter(long lAcctSysId, long lAcctOrgId)
        {
            // Keeps policies linked to the given accounting organization and system in the
            // policy-organization table. Note the argument order: organization first, then system.
            return string.Format(@"FForbidstatus = 'A' and FDocumentStatus = 'C'
                                        and  exists (select 1 from {0} org where FAcctPolicyId = org.FAcctPolicyID 
                                        and org.FacctOrgId = {1} and org.FAcctSystemID = {2} )",
                "T_FA_ACCTPOLICYORG", lAcctOrgId, lAcctSysId);
        }
        /// <summary>
        /// 根据财务组织ID(反写到帐财务组织)获取业务执行组织ID
        /// </summary>
        public static List<long> GetSettleOrgIdListByFinOrgIds(Context ctx, List<long> orgList, IDynamicFormModel model, string permissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad")
        {
            // An empty or null organization list returns an empty list without calling the
            // service. Otherwise the model's bill form id is passed with the permission item.
            List<long> ids = new List<long>();
            if (orgList == null || orgList.Count == 0)
            {
                return ids;
            }
            string formId = model.BillBusinessInfo.GetForm().Id;
            ids = CommonServiceHelper.GetSettleOrgIdListByFinOrgIds(ctx, orgList, formId, permissionItemId);
            return ids;
        }
        /// <summary>
        /// 获取已结束初始化的会计政策ID列表
        /// </summary>
        public static List<long> GetInitedAcctPolicyIdList(Context ctx, long acctSystemId, string acctOrgIds)
        {
            // Maps every returned row's FAcctPolicyID to long. The service is called with the
            // comma-separated organization string as given.
            var retList = CommonServiceHelper.GetEndInitedPolicy(ctx, acctSystemId, acctOrgIds, "HS");
            return retList.Select(o => Convert.ToInt64(o["FAcctPolicyID"])).ToList();
        }
        /// <summary>
        /// 检查费用项目数据是否录入
        /// </summary>
        public static bool CheckInputData(IDynamicFormView view, DynamicObjectCollection dyObjCol, string expenseEntityKey)
        {
            // Two checks, each of which shows a notice and returns false. The first fails when
            // there are no rows. The second fails when any row's expense field converts to 0, for
            // example one blank row out of three.
            bool retValue = false;
            if (dyObjCol == null || dyObjCol.Count == 0)
            {
                view.ShowMessage(ResManager.LoadKDString("请录入费用项目数据！", "003043000000436", SubSystemType.FIN),
                    MessageBoxType.Notice);
                return retValue;
            }
            var objLst = dyObjCol.Where(p => Convert.ToInt64(p[expenseEntityKey]) == 0).ToList();
            if (objLst != null && objLst.Count > 0)
            {
                view.ShowMessage(ResManager.LoadKDString("费用项目编码必录，请重新录入！", "003043000000439", SubSystemType.FIN),
                    MessageBoxType.Notice);
                return retValue;
            }
            return true;
        }
        /// <summary>
        /// 获取存货评估金额计算属性
        /// </summary>
        public static Dictionary<string, object> BindInStockEstimatePerporty(Context ctx, CalDimension dimension, int year, int period, string billType)
        {
            return HSPublicServiceHelper.BindInStockEstimatePerporty(ctx, dimension, year, period, billType);
        }
        /// <summary>
        /// 获取核算体系会计政策范围的过滤条件
        /// </summary>
        public static string GetAcctgRangeFilterByEndInit()
        {
            // Keeps range rows whose system, organization and policy have an HS profile row with
            // key IsEndInitial set to '1'. It takes no parameters and needs no other filter.
            return string.Format(@"FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A' AND EXISTS(SELECT 1 FROM 
                                        {0} SYSPRO WHERE FACCTGSYSTEMID=SYSPRO.FACCTSYSTEMID AND FACCTGORGID=SYSPRO.FORGID 
                                        AND FACCTPOLICYID=SYSPRO.FACCTPOLICYID AND SYSPRO.FCATEGORY='{1}' AND SYSPRO.FKEY='{2}' AND SYSPRO.FVALUE='1' )",
                                  "T_BAS_SYSTEMPROFILE", "HS", "IsEndInitial");
        }
        /// <summary>
        /// 设置单据年份期间
        /// </summary>
        /// <param name="nextPeriod">下一期间</param>
        public static void SetYearNPeriod(Context ctx, IDynamicFormView view, CalDimension dim, string yearKey, string periodKey, int nextPeriod = 0)
        {
            int curyear = 0;
            int curperiod = 0;
            int startyear = 0;
            int startperiod = 0;
            // Reads the current and start periods and the list of selectable years. Nothing is
            // changed when the current year or period is 0.
            GetSystemCurYearPeriod(ctx, dim.AcctSystemId, dim.AcctOrgId, dim.AcctPolicyId, out curyear, out curperiod);
            GetSystemStartYearPeriod(ctx, dim.AcctSystemId, dim.AcctOrgId, dim.AcctPolicyId, out startyear, out startperiod);
            var years = CommonServiceHelper.GetAcctYear(ctx, dim.AcctSystemId, dim.AcctOrgId, dim.AcctPolicyId, true, "HS");
            int destYear = 0;
            int destPeriod = 0;
            if (curyear != 0 && curperiod != 0)
            {
                // A nextPeriod of 0 targets the current period. Any other value is an offset in
                // periods from it, and may be negative.
                if (nextPeriod == 0)
                {
                    destYear = curyear;
                    destPeriod = curperiod;
                }
                else
                {
                    // Periods are encoded as year*12+period to allow simple arithmetic. For
                    // example, start 5/3 = 63 and current 6/12 = 84. With nextPeriod 1 the target
                    // is 85, which decodes to year 7, period 1. A target below the start is raised
                    // to the start, so current 5/4 with -5 gives 59, which is clamped to 63, or
                    // 5/3.
                    var startMonth = startyear * 12 + startperiod;
                    var currentMonth = curyear * 12 + curperiod;
                    var destMonth = currentMonth + nextPeriod;
                    destMonth = destMonth <= startMonth ? startMonth : destMonth;
                    // An exact multiple of 12 decodes to period 12 of the previous year. For
                    // example, current 6/11 plus 1 gives 84, which becomes year 6, period 12
                    // rather than year 7, period 0.
                    if (destMonth % 12 == 0)
                    {
                        destYear = destMonth / 12 - 1;
                        destPeriod = 12;
                    }
                    else
                    {
                        destYear = destMonth / 12;
                        destPeriod = destMonth % 12;
                    }
                    // If the computed year is not among the available years, the current year and
                    // period are used instead.
                    if (!years.Contains(destYear.ToString()))
                    {
                        destYear = curyear;
                        destPeriod = curperiod;
                    }
                }
                // The period list is loaded for the target year. Both combo boxes are refilled
                // before their values are set, so the new values are among the items.
                var periods = CommonServiceHelper.GetAccountPeriod(ctx, dim.AcctSystemId, dim.AcctOrgId, dim.AcctPolicyId, destYear, true, "HS");
                BindComboxByKey(ctx, view, years, yearKey);
                BindComboxByKey(ctx, view, periods, periodKey);
                view.Model.SetValue(yearKey, 0);
                view.Model.SetValue(yearKey, destYear);
                view.Model.SetValue(periodKey, 0);
                view.Model.SetValue(periodKey, destPeriod);
            }
        }
        /// <summary>
        /// 设置下拉框数据
        /// </summary>
        public static void BindComboxByKey(Context ctx, IDynamicFormView view, List<string> list, string controlKey)
        {
            // Each string is used as the item id, the value and the caption in the user's locale.
            // A null or empty list sets an empty item list on the control.
            List<EnumItem> enumList = new List<EnumItem>();
            if (list != null && list.Count > 0)
            {
                foreach (string val in list)
                {
                    EnumItem item = new EnumItem();
                    item.EnumId = val;
                    item.Value = val;
                    item.Caption = new LocaleValue(val, ctx.UserLocale.LCID);
                    enumList.Add(item);
                }
            }
            ComboFieldEditor editor = view.GetControl<ComboFieldEditor>(controlKey);
            editor.SetComboItems(enumList);
        }
        /// <summary>
        /// 审核、批准、关闭、反关闭、撤销后重新刷新
        /// </summary>
        public static void ReLoadExistsBill(IBillView view, Context context, long pkId, OperationStatus defaultStatus, Dictionary<string, object> custParams = null)
        {
            // Opens the same bill form floating over the current page. A key of "0" opens it as
            // new, and any other key uses defaultStatus.
            BillShowParameter showParam = new BillShowParameter();
            showParam.FormId = view.BillBusinessInfo.GetForm().Id;
            showParam.ParentPageId = view.PageId;
            showParam.OpenStyle.ShowType = ShowType.Floating;
            showParam.PKey = pkId.ToString();
            showParam.Status = showParam.PKey.Equals("0") ? OperationStatus.ADDNEW : defaultStatus;
            if (custParams != null)
            {
                foreach (var item in custParams.Keys)
                {
                    // The indexer overwrites a key that already exists in CustomComplexParams.
                    showParam.CustomComplexParams[item] = custParams[item];
                }
            }
            // When the current view is in edit status, its lock record is committed before the new
            // form is shown.
            if (view.OpenParameter.Status == OperationStatus.EDIT)
            {
                ReleaseCurrNetWorkCtrlRecord(context, view);
            }
            view.ShowForm(showParam);
        }
        /// <summary>
        /// 释放当前对象的网控记录
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="View">当前表单</param>
        public static void ReleaseCurrNetWorkCtrlRecord(Context context, IDynamicFormView View)
        {
            // Only acts when the view is in edit status and exposes a Modify operation. It then
            // looks up the lock-control definition for this form and operation, and commits the
            // result for the current data object's Id.
            if (View.OpenParameter.Status != OperationStatus.EDIT)
            {
                return;
            }
            IFormOperation operation = null;
            if (!View.TryGetFormOperation(FormOperationEnum.Modify, out operation))
            {
                return;
            }
            NetworkCtrlObject networkCtrl = Kingdee.BOS.ServiceHelper.NetworkCtrlServiceHelper.GetNetCtrl(
                 context, View.BillBusinessInfo.GetForm().Id,
                 NetworkCtrlType.LockCtrl, operation.FormOperation.Id);
            // No lock-control definition for this form and operation means there is nothing to
            // release.
            if (null == networkCtrl)
            {
                return;
            }
            var result = IxbeNo.FIN.ServiceHelper.NetControlServiceHelper.GetNetworkCtrlResult(context, networkCtrl.Id,
                View.Model.DataObject["Id"].ToString(), NetworkCtrlType.LockCtrl);
            IxbeNo.FIN.ServiceHelper.NetControlServiceHelper.CommitNetCtrl(context, result);
        }
        /// <summary>
        /// 隐藏进度条
        /// </summary>
        public static void HideProgressBarPanel(IDynamicFormView view, string panelKey, int height = 0)
        {
            // Collapses the panel by setting its height, which defaults to 0. A key with no panel
            // control is ignored.
            Panel panel = view.GetControl<Panel>(panelKey);
            if (panel == null)
            {
                return;
            }
            panel.SetHeight(height);
        }
        /// <summary>
        /// 消除DynamicObjectCollection 空行
        /// </summary>
        public static int RemoveEmptyRowOnDynamicObjs(DynamicObjectCollection dys, string key)
        {
            // Removes rows whose `key` value is an empty primary key and returns how many were
            // removed. A null or empty collection returns 0.
            int nRemove = 0;
            if (ListUtils.IsEmpty(dys)) return nRemove;
            for (int i = 0; i < dys.Count; i++)
            {
                if (ObjectUtils.IsEmptyPrimaryKey(dys[i][key]))
                {
                    dys.RemoveAt(i);
                    nRemove++;
                    // The index steps back after RemoveAt so the row that moved into position i is
                    // also checked. For example, two adjacent empty rows are both removed.
                    i--;
                }
            }
            return nRemove;
        }

        /// <summary>
        /// 设置多选字段的值及可用状态
        /// </summary>
        public static void SetMultiSelectView(IDynamicFormView view, object values, string fieldKey)
        {
            //未选择时
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(values))
            {
                // Null, empty or whitespace values clear the field and leave it enabled.
                view.Model.SetValue(fieldKey, null);
                view.StyleManager.SetEnabled(fieldKey, "MultiSelect", true);
                return;
            }
            int nCount = 0;
            object value = null;
            // A string is not an IEnumerable<object>, so it goes to the single-value branch. A
            // collection of one item yields that item, and larger collections yield null.
            if (values is IEnumerable<object>)
            {
                nCount = (values as IEnumerable<object>).Count();
                value = nCount == 1 ? (values as IEnumerable<object>).First() : null;
            }
            else
            {
                nCount = 1;
                value = values;
            }
            //集合为0时
            if (nCount == 0)
            {
                view.Model.SetValue(fieldKey, value);
                view.StyleManager.SetEnabled(fieldKey, "MultiSelect", true);
                return;
            }
            //只有一个值
            if (nCount == 1)
            {
                view.Model.SetValue(fieldKey, value);
                view.StyleManager.SetEnabled(fieldKey, "MultiSelect", true);
                return;
            }
            // With two or more values, the field is set to null and disabled.
            view.Model.SetValue(fieldKey, value);
            view.StyleManager.SetEnabled(fieldKey, "MultiSelect", false);
        }

        #endregion
        #region 本类私有函数
        /// <summary>
        /// 存货核算货主过滤条件
        /// </summary>
        /// <param name="acctSystemID">当前核算体系ID</param>
        /// <param name="acctOrgID">当前核算组织ID</param>
        private static string GetOwnerPrivateFilter(long acctSystemID, long acctOrgID)
        {
            // Business organizations that appear as a sub-organization in the detail of the given
            // account system's entry whose main organization is acctOrgID. The account system
            // itself must also pass the status checks.
            StringBuilder stbSql = new StringBuilder();

            stbSql.AppendLine(" fdocumentstatus = 'C' AND fforbidstatus = 'A' and FIsBusinessOrg = 1");
            stbSql.AppendLine("  AND EXISTS (SELECT 1 ");
            stbSql.AppendFormat(" \t\tfrom {0} org0", "T_ORG_ACCOUNTSYSTEM");
            stbSql.AppendFormat(" \t\tinner join {0} org1 on org0.FAcctSystemId=org1.FAcctSystemId", "T_ORG_ACCTSYSENTRY");
            stbSql.AppendFormat(" \t\tINNER JOIN {0} org2 ON org1.fentryid = org2.fentryid ", "T_ORG_ACCTSYSDETAIL");
            stbSql.AppendLine(" \t\tWHERE org2.fsuborgid = forgid  and org0.FDOCUMENTSTATUS='C' and org0.FFORBIDSTATUS='A'");
            stbSql.AppendFormat(" \t\tAND org1.fmainorgid ={0} and org0.FAcctSystemId={1}) ", acctOrgID, acctSystemID);

            return stbSql.ToString();
        }
        /// <summary>
        /// 存货核算仓库过滤条件
        /// </summary>
        /// <param name="acctSystemID">当前核算体系ID</param>
        /// <param name="acctOrgID">当前核算组织ID</param>
        private static string GetStockPrivateFilter(Int64 acctSystemID, Int64 acctOrgID)
        {
            // Returns only the status conditions. Both id arguments are ignored.
            StringBuilder stbSql = new StringBuilder();

            stbSql.Append(@"FDOCUMENTSTATUS = 'C' AND " +
                         "FFORBIDSTATUS = 'A' ");

            return stbSql.ToString();
        }
        /// <summary>
        /// 存货核算库存组织过滤条件
        /// </summary>
        /// <param name="acctSystemID">当前核算体系ID</param>
        /// <param name="acctOrgID">当前核算组织ID</param>
        private static string GetInStockOrgPrivateFilter(Int64 acctSystemID, Int64 acctOrgID)
        {
            // Returns only the status conditions. Both id arguments are ignored.
            StringBuilder stbSql = new StringBuilder();

            stbSql.AppendLine(" FDOCUMENTSTATUS = 'C' AND " + " FFORBIDSTATUS = 'A' ");

            return stbSql.ToString();
        }

        /// <summary>
        /// 获取核算体系下机构列表
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <param name="parentNodeId">父节点ID</param>
        /// <param name="nodeAcctOrg">成本核算组织节点数据GROUP</param>
        /// <param name="nodeAcctPol">会计政策节点数据GROUP</param>
        private static List<TreeNode> GetAcctOrgTreeNodeList(Context ctx, string parentNodeId, List<TreeNode> nodeAcctOrg, List<TreeNode> nodeAcctPol, List<long> orgIds = null)
        {
            // Queries the main organizations of one account system and attaches each one's policy
            // nodes. All returned nodes are appended to nodeAcctOrg.
            List<TreeNode> retTreeNode = new List<TreeNode>();
            //只初始化会计核算体系对应的主会计核算组织
            string q = string.Empty;
            if (orgIds != null)
            {
                // An empty id list gets a 0 added so the IN clause is never empty. Note that this
                // changes the caller's list.
                if (orgIds.Count == 0)
                {
                    orgIds.Add(0);
                }
                q = $" and FMAINORGID in ({string.Join(",", orgIds)})";
            }
            DynamicObjectCollection accountOrg = QueryServiceHelper.GetDynamicObjectCollection(ctx, new QueryBuilderParemeter()
            {
                FormId = "Org_AccountSystem",
                SelectItems = SelectorItemInfo.CreateItems("FACCTSYSTEMID,FMAINORGID as FOrgID,FMAINORGID.FNumber as FNumber,FMAINORGID.FName as FName"),
                FilterClauseWihtKey = string.Format("FACCTSYSTEMID={0} {1}", parentNodeId, q)
            });

            if (accountOrg != null)
            {
                //分级设定过滤
                foreach (DynamicObject obj in accountOrg)
                {
                    string objId = obj["FOrgID"].ToString();
                    TreeNode node = new TreeNode();
                    node.parentid = parentNodeId;
                    // Organization node ids have the form "<orgId>|AcctOrg|<systemId>". The parent
                    // id is the system id, which GetAcctOrgNodeFilter uses in its filter.
                    node.id = string.Format("{0}|AcctOrg|{1}", objId, parentNodeId);
                    node.text = string.Format("{1}({0})", obj["FNumber"], obj["FName"]);
                    node.children = GetAcctPolicyTreeNodeList(ctx, objId, parentNodeId, nodeAcctPol);//会计政策
                    node.xtype = "AccountOrg";
                    node.cls = "leaf";
                    // Organizations with no policies are left out of the tree and out of
                    // nodeAcctOrg.
                    if (ListUtils.IsEmpty(node.children))
                    {
                        continue;
                    }
                    retTreeNode.Add(node);
                }
            }
            nodeAcctOrg.AddRange(retTreeNode);
            return retTreeNode;
        }
        /// <summary>
        /// 获取 核算组织下的会计政策树形节点数据
        /// </summary>
        private static List<TreeNode> GetAcctPolicyTreeNodeList(Context ctx, string parentNodeId, string gradeParentNode, List<TreeNode> nodeAcctPol)
        {
            List<TreeNode> retTreeNode = new List<TreeNode>();
            // Selects active policies that have at least one HS range row for this organization
            // and system. The alias T0 refers to the outer policy table in the generated query.
            DynamicObjectCollection accountPol = QueryServiceHelper.GetDynamicObjectCollection(ctx, new QueryBuilderParemeter()
            {
                FormId = "BD_ACCTPOLICY",
                SelectItems = SelectorItemInfo.CreateItems("FACCTPOLICYID,FNUMBER,FNAME"),
                FilterClauseWihtKey = string.Format(@" FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' AND EXISTS(SELECT 1 FROM
                {0} HS WHERE HS.FACCTGORGID={1} AND HS.FACCTGSYSTEMID={2} AND T0.FACCTPOLICYID=HS.FACCTPOLICYID)",
                    "T_HS_ACCTGRANGE", parentNodeId, gradeParentNode)
            });
            if (accountPol != null)
            {
                foreach (DynamicObject obj in accountPol)
                {
                    string objId = obj["FACCTPOLICYID"].ToString();
                    TreeNode node = new TreeNode();
                    node.parentid = parentNodeId;
                    // Policy node ids have the form "<policyId>|AcctPol|<orgId>|<systemId>".
                    // GetAcctPolNodeFilter takes the system from segment 3 and the organization
                    // from parentid.
                    node.id = string.Format("{0}|AcctPol|{1}|{2}", objId, parentNodeId, gradeParentNode);
                    node.text = string.Format("{1}({0})", obj["FNUMBER"], obj["FNAME"]);
                    node.xtype = "AccountPol";
                    node.cls = "leaf";
                    retTreeNode.Add(node);
                }
            }
            nodeAcctPol.AddRange(retTreeNode);
            return retTreeNode;
        }
        /// <summary>
        /// 取得会计核算体系的过滤条件
        /// </summary>
        private static FilterParameter GetAcctSysNodeFilter(string nodeId, out TreeNode currentNode, List<TreeNode> nodeAcctSys)
        {
            // Finds the node whose id matches exactly, records it, and filters on the numeric
            // first segment. For example, "12|AcctSys" gives "T0.FAcctgSystemID = 12".
            currentNode = null;
            FilterParameter filterParameter = new FilterParameter();
            foreach (TreeNode node in nodeAcctSys)
            {
                if (node.id == nodeId)
                {
                    currentNode = node;
                    nodeId = nodeId.Split('|')[0];
                    filterParameter.SelectedGroupIds.Add(nodeId, "FAcctgSystemID");
                    filterParameter.AppendQueryFilter(string.Format("  T0.FAcctgSystemID = {0} ", nodeId));
                    break;
                }
            }
            return filterParameter;
        }
        /// <summary>
        /// 取得会计核算组织的过滤条件
        /// </summary>
        private static FilterParameter GetAcctOrgNodeFilter(string nodeId, out TreeNode currentNode, List<TreeNode> nodeAcctOrg)
        {
            // The parent id of an organization node is its system id, so the filter needs both
            // columns. For example, "8|AcctOrg|12" gives system 12 and organization 8.
            currentNode = null;
            FilterParameter filterParameter = new FilterParameter();
            foreach (TreeNode node in nodeAcctOrg)
            {
                if (node.id == nodeId)
                {
                    currentNode = node;
                    nodeId = nodeId.Split('|')[0];
                    filterParameter.SelectedGroupIds.Add(nodeId, "FAcctgOrgID");
                    filterParameter.AppendQueryFilter(string.Format(@" T0.FAcctgSystemID ={0} And T0.FAcctgOrgID = {1} ",
                        node.parentid, nodeId));
                    break;
                }
            }
            return filterParameter;
        }
        /// <summary>
        /// 取得会计政策的过滤条件
        /// </summary>
        private static FilterParameter GetAcctPolNodeFilter(string nodeId, out TreeNode currentNode, List<TreeNode> nodeAcctOrg, List<TreeNode> nodeAcctPol)
        {
            // For "3|AcctPol|8|12" the filter uses system 12, organization 8 and policy 3.
            currentNode = null;
            FilterParameter filterParameter = new FilterParameter();
            foreach (TreeNode node in nodeAcctPol)
            {
                if (node.id == nodeId)
                {
                    currentNode = node;
                    nodeId = nodeId.Split('|')[0];
                    filterParameter.SelectedGroupIds.Add(nodeId, "FACCTPOLICYID");
                    filterParameter.AppendQueryFilter(string.Format(@" T0.FAcctgSystemID={0} AND T0.FAcctgOrgID={1} AND T0.FACCTPOLICYID={2} ",
                        node.id.Split('|')[3], node.parentid, nodeId));
                    break;
                }
            }
            return filterParameter;
        }
        #endregion
        /// <summary>
        /// 审核、批准、关闭、反关闭、撤销后重新刷新
        /// </summary>
        public static void ReLoadExistsBill(IBillView view, Context context, List<KeyValuePair<string, object>> customComplexParams, string pKeyValue, OperationStatus defaultStatus)
        {
            // Same flow as the other ReLoadExistsBill overload, but it takes the key as a string
            // and the parameters as a list. The list is copied with Add rather than the indexer.
            BillShowParameter showParam = new BillShowParameter();
            showParam.FormId = view.BillBusinessInfo.GetForm().Id;
            showParam.ParentPageId = view.PageId;
            showParam.OpenStyle.ShowType = ShowType.Floating;
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(customComplexParams) && customComplexParams.Count > 0)
            {
                foreach (KeyValuePair<string, object> item in customComplexParams)
                {
                    showParam.CustomComplexParams.Add(item.Key, item.Value);
                }
            }
            showParam.PKey = pKeyValue;
            showParam.Status = showParam.PKey.Equals("0") ? OperationStatus.ADDNEW : defaultStatus;
            if (view.OpenParameter.Status == OperationStatus.EDIT)
            {
                ReleaseCurrNetWorkCtrlRecord(context, view);
            }
            view.ShowForm(showParam);
        }
    }
}
