/*
 * Builds and runs parameterized SQL that picks the demand documents an MRP run draws on: forecast
 * entries, sales order entries, requirement orders and plan orders. It also reads the demand ids
 * already recorded in reserve links and the org-level work calendars. Each Get...ByFilter method
 * reads the selected DSOption rows of one form type to get bill type ids, then adds optional joins
 * to split-function tables for write-off result ids, bill types and organizations. In write-off
 * mode the ids come from WriteOffService.GetWriteOffResult for the given scheme rather than from
 * bill types. The class holds no state; each call builds its own StringBuilder and parameter list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.MFG.App;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.PlanSchemaDataView;
using IxbeNo.MFG.Contracts.PLN;

namespace IxbeNo.MFG.PLN.App.Core
{
    /// <summary>
    /// MRP向导服务实现类
    /// </summary>
    public class MrpWizardService : IMrpWizardService
    {
        /// <summary>
        /// Returns forecast entry ids (fentryid) from approved ('C'), non-cancelled ('A') forecasts
        /// whose entries are open ('A') and end on or after today. In write-off mode the entries
        /// come from the write-off result of writeOffSchemeId and the bill type selection is
        /// ignored; otherwise they come from the selected forecast bill types. Example: two
        /// selected options both with bill type X put X into the split table once, since Distinct
        /// removes the repeat.
        /// </summary>
        public DynamicObjectCollection GetFoEntryIdByFilter(Context ctx, List<object> dsOptionList,
            List<long> orgs, bool isOnlyMpsMaterial, bool isFromWriteOff, bool isEnableMultiOrgWriteOff, long writeOffSchemeId)
        {
            // An option counts only when it is selected and its FormType equals the FORECAST enum
            // value written as a decimal string; every item of dsOptionList is cast to DSOption,
            // so the list must hold only DSOption objects.
            var foFormBillTypeIds = dsOptionList.Where(c => ((DSOption)c).IsSelect && ((DSOption)c).FormType == ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType.FORECAST).ToString())
                .Select(c => ((DSOption)c).BillTypeId_Id);
            var sqlParams = new List<SqlParam>();
            var foSql = new StringBuilder();
            foSql.AppendLine("select t2.fentryid from t_pln_forecast t1");
            foSql.AppendLine("inner join t_pln_forecastentry t2 on t1.fid=t2.fid");
            foSql.AppendLine("inner join t_bd_materialPlan t3 on t2.fmaterialid=t3.fmaterialid");
            var hasRefFoItems = false;

            // 核销单核销生成的计划对账结果需要过滤对账结果明细
            if (isFromWriteOff)
            {
                WriteOffService service = new WriteOffService();
                // The write-off result decides which entries are eligible; its FuncResult is read
                // as a list of DynamicObject rows.
                IOperationResult operationResult = service.GetWriteOffResult(ctx,
                    isEnableMultiOrgWriteOff, writeOffSchemeId);
                List<DynamicObject> filterResult = (List<DynamicObject>)operationResult.FuncResult;
                List<long> foEntryIds;
                // With multi-org write-off the result rows may come from several source forms, so
                // only rows whose RelationFormId_Id is PLN_FORECAST are kept and RelationEntryId
                // gives the entry id; otherwise each row carries the forecast entry directly in
                // FoEntryId.
                if (isEnableMultiOrgWriteOff)
                {
                    foEntryIds = filterResult.Where(c => c["RelationFormId_Id"].ToString() == "PLN_FORECAST")
                        .Select(c => Convert.ToInt64(c["RelationEntryId"])).ToList();
                }
                else
                {
                    foEntryIds = filterResult.Select(c => Convert.ToInt64(c["FoEntryId"])).ToList();
                }
                // The inner join to the split table keeps only the listed entries; hasRefFoItems
                // records whether it was added so the where clause below can react to an empty
                // result.
                if (foEntryIds != null && foEntryIds.Count > 0)
                {
                    hasRefFoItems = true;
                    foSql.AppendLine("inner join TABLE(fn_StrSplit(@FID,',',1)) t4 on t2.fentryid=t4.FID");
                    sqlParams.Add(new SqlParam("@FID", KDDbType.udt_inttable, foEntryIds.Distinct().ToArray()));
                }
            }
            else if (!ListUtils.IsEmpty(foFormBillTypeIds))
            {
                // Bill type ids are strings, so a varchar table is used; with no selected forecast
                // types this join is skipped and the where clause keeps the result empty.
                foSql.AppendLine("inner join TABLE(fn_StrSplit(@FBILLTYPEID,',',2)) t5 on t1.FBILLTYPEID=t5.FID");
                sqlParams.Add(new SqlParam("@FBILLTYPEID", KDDbType.udt_varchartable, foFormBillTypeIds.Distinct().ToArray()));
            }
            // Both this join and the '-1' condition further down depend on this count, so orgs
            // must not be null.
            if (orgs.Count > 0)
            {
                foSql.AppendLine("inner join TABLE(fn_StrSplit(@FFOREORGID,',',1)) t6 on t1.FFOREORGID=t6.FID");
                sqlParams.Add(new SqlParam("@FFOREORGID", KDDbType.udt_inttable, orgs.Distinct().ToArray()));
            }
            foSql.AppendLine("where 1=1 ");
            // Write-off mode without matching entries adds fentryid = 0 instead of leaving the
            // query unrestricted by entry. Outside write-off mode with no selected bill types, the
            // empty status test cannot hold together with the later FDOCUMENTSTATUS = 'C'
            // condition, so no row can pass.
            if(isFromWriteOff && !hasRefFoItems)
            {
                foSql.AppendLine(" AND t2.fentryid =0 ");
            }
            else if (!isFromWriteOff && ListUtils.IsEmpty(foFormBillTypeIds))
            {
                foSql.AppendLine(" and t1.FDOCUMENTSTATUS = '' ");
            }
            foSql.AppendLine("AND t1.FDOCUMENTSTATUS = 'C'");
            foSql.AppendLine("AND t1.FCANCELSTATUS = 'A'");
            foSql.AppendLine("AND t2.FCLOSESTATUS='A' ");
            // An empty organization list matches organization id -1 instead of every organization.
            if (orgs.Count <= 0)
            {
                foSql.AppendLine(" AND t1.FFOREORGID in (-1) ");
            }
            // Only the date part of the server's system date is formatted into the ODBC timestamp
            // literal, so entries whose end date falls on today still pass the >= test.
            foSql.AppendLine(" AND t2.FEndDate >= {ts'" + AppServiceContext.GetSysDate(ctx).ToString("yyyy-MM-dd") + "'}");
            // When isOnlyMpsMaterial is set, only materials whose plan record has planning
            // strategy '0' are returned; the same test appears in each filter method.
            if (isOnlyMpsMaterial)
            {
                foSql.AppendLine(" AND t3.FPlanningStrategy='0' ");
            }
            return AppServiceContext.DBService.ExecuteDynamicObject(ctx,
                foSql.ToString(), null, null, CommandType.Text, sqlParams.ToArray());
        }

        /// <summary>
        /// Keeps the older signature and forwards with multi-org write-off off and scheme id 0, so
        /// write-off results are read the single-org way through FoEntryId.
        /// </summary>
        [Obsolete("此方法已废弃，建议使用新的同名方法")]
        public DynamicObjectCollection GetFoEntryIdByFilter(Context ctx, List<object> dsOptionList,
            List<long> orgs, bool isOnlyMpsMaterial, bool isFromWriteOff = false)
        {
            return this.GetFoEntryIdByFilter(ctx, dsOptionList,
                orgs, isOnlyMpsMaterial, isFromWriteOff, false, 0);
        }

        /// <summary>
        /// Returns sales order entry ids from orders that are open and not cancelled (both 'A'),
        /// within the sales organizations in orgs. Outside write-off mode each selected sales order
        /// bill type is filtered by its own approval rule; in write-off mode only the write-off
        /// result entries limit the rows, with no bill type or document status test.
        /// </summary>
        public DynamicObjectCollection GetSoEntryIdByFilter(Context ctx, List<object> dsOptionList, List<long> orgs,
            List<long> supplyOrgs, bool isOnlyMpsMaterial, bool isFromWriteOff, bool isEnableMultiOrgWriteOff, long writeOffSchemeId)
        {
            // Each selected option is paired with its CsdNoApprove flag: bill types with the flag
            // set accept any document status except 'Z', the others require status 'C'. Example:
            // options (A, true) and (B, false) give the lists [A] and [B].
            var soBillTypeIdsAndApproveStatus = dsOptionList
                .Where(c => ((DSOption)c).IsSelect && ((DSOption)c).FormType == ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType.SALEORDER).ToString())
                .Select(c => new { ((DSOption)c).BillTypeId_Id, ((DSOption)c).CsdNoApprove });
            var soNoApproveBillTypeIds = soBillTypeIdsAndApproveStatus.Where(p => p.CsdNoApprove == true).Select(p => p.BillTypeId_Id).ToList();
            var soApproveBillTypeIds = soBillTypeIdsAndApproveStatus.Where(p => p.CsdNoApprove == false).Select(p => p.BillTypeId_Id).ToList();
            var sqlParams = new List<SqlParam>();
            var soSql = new StringBuilder();
            soSql.AppendLine("select t2.fentryid from t_sal_order t1");
            soSql.AppendLine("inner join t_sal_orderentry t2 on t1.fid=t2.fid");
            soSql.AppendLine("inner join t_bd_materialPlan t3 on t2.fmaterialid=t3.fmaterialid");
            var hasRefSoItems = false;

            // 核销单核销生成的计划对账结果需要过滤对账结果明细
            if (isFromWriteOff)
            {
                WriteOffService service = new WriteOffService();
                IOperationResult operationResult = service.GetWriteOffResult(ctx,
                    isEnableMultiOrgWriteOff, writeOffSchemeId);
                List<DynamicObject> filterResult = (List<DynamicObject>)operationResult.FuncResult;
                List<long> soEntryIds;
                // As for forecasts, multi-org results are narrowed to SAL_SaleOrder rows and read
                // through RelationEntryId, while single-org results carry SoEntryId.
                if (isEnableMultiOrgWriteOff)
                {
                    soEntryIds = filterResult.Where(c => c["RelationFormId_Id"].ToString() == "SAL_SaleOrder")
                        .Select(c => Convert.ToInt64(c["RelationEntryId"])).ToList();
                }
                else
                {
                    soEntryIds = filterResult.Select(c => Convert.ToInt64(c["SoEntryId"])).ToList();
                }
                if (soEntryIds != null && soEntryIds.Count > 0)
                {
                    hasRefSoItems = true;
                    soSql.AppendLine("inner join TABLE(fn_StrSplit(@FENTRYID,',',1)) t4 on t2.fentryid=t4.FID");
                    sqlParams.Add(new SqlParam("@FENTRYID", KDDbType.udt_inttable, soEntryIds.Distinct().ToArray()));
                }
            }
            if (orgs.Count > 0)
            {
                soSql.AppendLine("inner join TABLE(fn_StrSplit(@FSALEORGID,',',1)) t7 on t1.FSALEORGID=t7.FID");
                sqlParams.Add(new SqlParam("@FSALEORGID", KDDbType.udt_inttable, orgs.Distinct().ToArray()));
            }
            soSql.AppendLine("where 1=1 ");
            // In write-off mode an empty write-off result restricts the query to entry id 0.
            if (isFromWriteOff)
            {
                if (!hasRefSoItems)
                {
                    soSql.AppendLine(" AND t2.fentryid =0 ");
                }
            }
            else
            {
                // With no selected sales order options the query is limited to rows with an empty
                // document status instead of to bill types.
                if (soBillTypeIdsAndApproveStatus == null || soBillTypeIdsAndApproveStatus.ToList().Count == 0)
                {
                    soSql.AppendLine(" and t1.FDOCUMENTSTATUS = '' ");
                }
                else
                {
                    // Builds one bracketed group and writes OR only when both lists are present.
                    // Example: [A] and [B] give AND ((type in A and status<>'Z') OR (type in B and
                    // status='C')); with only [B] the group holds just the 'C' test with no
                    // leading OR.
                    soSql.Append("AND (");
                    if (!ListUtils.IsEmpty(soNoApproveBillTypeIds))
                    {
                        soSql.Append("(t1.FBILLTYPEID in (select FID from TABLE(fn_StrSplit(@FNOAPPROVEBILLTYPEID,',',2))) and t1.FDOCUMENTSTATUS<>'Z') ");
                        sqlParams.Add(new SqlParam("@FNOAPPROVEBILLTYPEID", KDDbType.udt_varchartable, soNoApproveBillTypeIds.Distinct().ToArray()));
                    }
                    if (!ListUtils.IsEmpty(soApproveBillTypeIds))
                    {
                        soSql.AppendFormat(" {0} (t1.FBILLTYPEID in (select FID from TABLE(fn_StrSplit(@FAPPROVEBILLTYPEID,',',2))) and t1.FDOCUMENTSTATUS='C') ",
                            ListUtils.IsEmpty(soNoApproveBillTypeIds) ? "" : "OR");
                        sqlParams.Add(new SqlParam("@FAPPROVEBILLTYPEID", KDDbType.udt_varchartable, soApproveBillTypeIds.Distinct().ToArray()));
                    }
                    soSql.AppendLine(")");
                }
            }
            // The open and not-cancelled conditions apply in both write-off and normal mode.
            soSql.AppendLine(" AND t1.FCLOSESTATUS='A' AND t1.FCANCELSTATUS = 'A' ");
            // As for forecasts, an empty organization list matches sales organization -1.
            if (orgs.Count <= 0)
            {
                soSql.AppendLine(" AND t1.FSALEORGID in (-1) ");
            }
            if (isOnlyMpsMaterial)
            {
                soSql.AppendLine(" AND t3.FPlanningStrategy='0' ");
            }
            return AppServiceContext.DBService.ExecuteDynamicObject(ctx,
                soSql.ToString(), null, null, CommandType.Text, sqlParams.ToArray());
        }

        /// <summary>
        /// Keeps the older signature and forwards with multi-org write-off off and scheme id 0.
        /// </summary>
        [Obsolete("此方法已废弃，建议使用新的同名方法")]
        public DynamicObjectCollection GetSoEntryIdByFilter(Context ctx, List<object> dsOptionList, List<long> orgs,
            List<long> supplyOrgs, bool isOnlyMpsMaterial, bool isFromWriteOff = false)
        {
            return this.GetSoEntryIdByFilter(ctx, dsOptionList, orgs,
                supplyOrgs, isOnlyMpsMaterial, isFromWriteOff, false, 0);
        }

        public DynamicObjectCollection GetRoEntryIdByFilter(Context ctx, List<object> dsOptionList, List<long> orgs,
            bool isOnlyMpsMaterial, bool isFromWriteOff, bool isEnableMultiOrgWriteOff, long writeOffSchemeId)
        {
            var roBillTypeIdsAndApproveStatus = dsOptionList
                .Where(c => ((DSOption)c).IsSelect && ((DSOption)c).FormType == ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType.REQORDER).ToString())
                .Select(c => new { ((DSOption)c).BillTypeId_Id, ((DSOption)c).CsdNoApprove });
            var roNoApproveBillTypeIds = roBillTypeIdsAndApproveStatus.Where(p => p.CsdNoApprove == true).Select(p => p.BillTypeId_Id).ToList();
            var roApproveBillTypeIds = roBillTypeIdsAndApproveStatus.Where(p => p.CsdNoApprove == false).Select(p => p.BillTypeId_Id).ToList();
            var sqlParams = new List<SqlParam>();
            var roSql = new StringBuilder();
            roSql.AppendLine("select t1.fid from T_PLN_REQUIREMENTORDER t1");
            roSql.AppendLine("inner join t_bd_materialPlan t3 on t1.fmaterialid=t3.fmaterialid");
            var hasRefRoItems = false;

            // 核销单核销生成的计划对账结果需要过滤对账结果明细
            if (isFromWriteOff)
            {
                WriteOffService service = new WriteOffService();
                IOperationResult operationResult = service.GetWriteOffResult(ctx,
                    isEnableMultiOrgWriteOff, writeOffSchemeId);
                List<DynamicObject> filterResult = (List<DynamicObject>)operationResult.FuncResult;
                List<long> roIds;

                // Multi-org results are narrowed to PLN_REQUIREMENTORDER rows, and RelationInterId
                // gives the order id.
                if (isEnableMultiOrgWriteOff)
                {
                    roIds = filterResult.Where(c => c["RelationFormId_Id"].ToString() == "PLN_REQUIREMENTORDER")
                        .Select(c => Convert.ToInt64(c["RelationInterId"])).ToList();
                }
                else
                {
                    return null;
                }
                if (roIds != null && roIds.Count > 0)
                {
                    hasRefRoItems = true;
                    roSql.AppendLine("inner join TABLE(fn_StrSplit(@FID,',',1)) t4 on t1.fid=t4.FID");
                    sqlParams.Add(new SqlParam("@FID", KDDbType.udt_inttable, roIds.Distinct().ToArray()));
                }
            }
            else
            {
                // These are left joins, and the where clause requires a match in either list, like
                // the OR used for sales orders.
                if (!ListUtils.IsEmpty(roNoApproveBillTypeIds))
                {
                    // The status test sits in the ON clause, so an order of a listed bill type but
                    // the wrong status keeps a null t5.FID and is dropped by the where clause.
                    // Because each split table holds distinct bill types, an order matches at most
                    // one row in t5 and one in t6, so these left joins do not repeat orders.
                    roSql.AppendLine("left join TABLE(fn_StrSplit(@FNOAPPROVEBILLTYPEID,',',2)) t5 on t1.FBILLTYPEID=t5.FID and t1.FDOCUMENTSTATUS<>'Z'");
                    sqlParams.Add(new SqlParam("@FNOAPPROVEBILLTYPEID", KDDbType.udt_varchartable, roNoApproveBillTypeIds.Distinct().ToArray()));
                }
                if (!ListUtils.IsEmpty(roApproveBillTypeIds))
                {
                    roSql.AppendLine("left join TABLE(fn_StrSplit(@FAPPROVEBILLTYPEID,',',2)) t6 on t1.FBILLTYPEID=t6.FID and t1.FDOCUMENTSTATUS ='C'");
                    sqlParams.Add(new SqlParam("@FAPPROVEBILLTYPEID", KDDbType.udt_varchartable, roApproveBillTypeIds.Distinct().ToArray()));
                }
            }
            if (orgs.Count > 0)
            {
                roSql.AppendLine("inner join TABLE(fn_StrSplit(@FDEMANDORGID,',',1)) t7 on t1.FSUPPLYORGID=t7.FID");
                sqlParams.Add(new SqlParam("@FDEMANDORGID", KDDbType.udt_inttable, orgs.Distinct().ToArray()));
            }
            roSql.AppendLine("where 1=1 ");
            if (isFromWriteOff)
            {
                if (!hasRefRoItems)
                {
                    roSql.AppendLine(" AND t1.fid =0 ");
                }
            }
            else if (roBillTypeIdsAndApproveStatus == null || roBillTypeIdsAndApproveStatus.ToList().Count == 0)
            {
                roSql.AppendLine(" and t1.FDOCUMENTSTATUS = '' ");
            }
            else
            {
                // Picks the null test from the lists present: only status-C bill types test t6,
                // only no-approve bill types test t5, both accept either. Example: lists [A] and
                // [] give ' AND t5.FID IS NOT NULL '.
                roSql.AppendLine(ListUtils.IsEmpty(roNoApproveBillTypeIds) ? " AND t6.FID IS NOT NULL "
                    : ListUtils.IsEmpty(roApproveBillTypeIds) ? " AND t5.FID IS NOT NULL "
                    : " AND (t5.FID IS NOT NULL OR t6.FID IS NOT NULL) ");
            }
            // An empty organization list matches supply organization -1.
            if (orgs.Count <= 0)
            {
                roSql.AppendLine(" AND t1.FSUPPLYORGID in (-1) ");
            }
            if (isOnlyMpsMaterial)
            {
                roSql.AppendLine(" AND t3.FPlanningStrategy='0' ");
            }
            return AppServiceContext.DBService.ExecuteDynamicObject(ctx,
                roSql.ToString(), null, null, CommandType.Text, sqlParams.ToArray());
        }

        /// <summary>
        /// Returns plan order ids within the demand organizations in orgs, excluding orders with
        /// document status 'Z'. Bill types whose option has CsdNoApprove accept release status '0',
        /// '1' or '2'; the others accept only '1' or '2'. The left joins and null tests follow the
        /// requirement order pattern, and there is no write-off mode.
        /// </summary>
        public DynamicObjectCollection GetPlIdByFilter(Context ctx, List<object> dsOptionList, List<long> orgs, bool isOnlyMpsMaterial)
        {
            var plBillTypeIdsAndApproveStatus = dsOptionList
                .Where(c => ((DSOption)c).IsSelect && ((DSOption)c).FormType == ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType.PLANORDER).ToString())
                .Select(c => new { ((DSOption)c).BillTypeId_Id, ((DSOption)c).CsdNoApprove });
            var plNoApproveBillTypeIds = plBillTypeIdsAndApproveStatus.Where(p => p.CsdNoApprove == true).Select(p => p.BillTypeId_Id).ToList();
            var plApproveBillTypeIds = plBillTypeIdsAndApproveStatus.Where(p => p.CsdNoApprove == false).Select(p => p.BillTypeId_Id).ToList();
            var sqlParams = new List<SqlParam>();
            var plSql = new StringBuilder();
            plSql.AppendLine("select t1.fid from t_pln_planorder t1");
            plSql.AppendLine("inner join t_bd_materialPlan t2 on t1.fmaterialid=t2.fmaterialid");
            // As for requirement orders these are left joins, and the where clause requires a
            // match in either list.
            if (!ListUtils.IsEmpty(plNoApproveBillTypeIds))
            {
                plSql.AppendLine("left join TABLE(fn_StrSplit(@FNOAPPROVEBILLTYPEID,',',2)) t3 on t1.FBILLTYPEID=t3.FID and t1.FRELEASESTATUS in ('0','1','2')");
                sqlParams.Add(new SqlParam("@FNOAPPROVEBILLTYPEID", KDDbType.udt_varchartable, plNoApproveBillTypeIds.Distinct().ToArray()));
            }
            if (!ListUtils.IsEmpty(plApproveBillTypeIds))
            {
                plSql.AppendLine("left join TABLE(fn_StrSplit(@FAPPROVEBILLTYPEID,',',2)) t4 on t1.FBILLTYPEID=t4.FID and t1.FRELEASESTATUS in ('1','2')");
                sqlParams.Add(new SqlParam("@FAPPROVEBILLTYPEID", KDDbType.udt_varchartable, plApproveBillTypeIds.Distinct().ToArray()));
            }
            if (orgs.Count > 0)
            {
                plSql.AppendLine("inner join TABLE(fn_StrSplit(@FDEMANDORGID,',',1)) t5 on t1.FDEMANDORGID=t5.FID");
                sqlParams.Add(new SqlParam("@FDEMANDORGID", KDDbType.udt_inttable, orgs.Distinct().ToArray()));
            }
            plSql.AppendLine("where 1=1 ");
            // With no selected plan order options the query filters on an empty release status
            // instead of on bill types.
            if (plBillTypeIdsAndApproveStatus == null || plBillTypeIdsAndApproveStatus.ToList().Count <= 0)
            {
                plSql.AppendLine("and t1.FRELEASESTATUS = '' ");
            }
            else
            {
                plSql.AppendLine(ListUtils.IsEmpty(plNoApproveBillTypeIds) ? " AND t4.FID IS NOT NULL "
                    : ListUtils.IsEmpty(plApproveBillTypeIds) ? " AND t3.FID IS NOT NULL "
                    : " AND (t3.FID IS NOT NULL OR t4.FID IS NOT NULL) ");
            }
            // Unlike the release status tests inside the joins, this exclusion of status 'Z' holds
            // for every plan order type.
            plSql.AppendLine(" AND t1.FDOCUMENTSTATUS<>'Z' ");
            if (orgs.Count <= 0)
            {
                plSql.AppendLine(" AND t1.FDEMANDORGID in (-1) ");
            }
            if (isOnlyMpsMaterial)
            {
                plSql.AppendLine(" AND t2.FPlanningStrategy='0' ");
            }
            return AppServiceContext.DBService.ExecuteDynamicObject(ctx,
                plSql.ToString(), null, null, CommandType.Text, sqlParams.ToArray());
        }

        /// <summary>
        /// Same query as GetPlIdByFilter, except that organizations are matched on FSUPPLYORGID
        /// instead of FDEMANDORGID, both in the join and in the '-1' fallback.
        /// </summary>
        public DynamicObjectCollection GetPlIdByFilter4List(Context ctx, List<object> dsOptionList, List<long> orgs, bool isOnlyMpsMaterial)
        {
            var plBillTypeIdsAndApproveStatus = dsOptionList
                .Where(c => ((DSOption)c).IsSelect && ((DSOption)c).FormType == ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType.PLANORDER).ToString())
                .Select(c => new { ((DSOption)c).BillTypeId_Id, ((DSOption)c).CsdNoApprove });
            var plNoApproveBillTypeIds = plBillTypeIdsAndApproveStatus.Where(p => p.CsdNoApprove == true).Select(p => p.BillTypeId_Id).ToList();
            var plApproveBillTypeIds = plBillTypeIdsAndApproveStatus.Where(p => p.CsdNoApprove == false).Select(p => p.BillTypeId_Id).ToList();
            var sqlParams = new List<SqlParam>();
            var plSql = new StringBuilder();
            plSql.AppendLine("select t1.fid from t_pln_planorder t1");
            plSql.AppendLine("inner join t_bd_materialPlan t2 on t1.fmaterialid=t2.fmaterialid");
            if (!ListUtils.IsEmpty(plNoApproveBillTypeIds))
            {
                plSql.AppendLine("left join TABLE(fn_StrSplit(@FNOAPPROVEBILLTYPEID,',',2)) t3 on t1.FBILLTYPEID=t3.FID and t1.FRELEASESTATUS in ('0','1','2')");
                sqlParams.Add(new SqlParam("@FNOAPPROVEBILLTYPEID", KDDbType.udt_varchartable, plNoApproveBillTypeIds.Distinct().ToArray()));
            }
            if (!ListUtils.IsEmpty(plApproveBillTypeIds))
            {
                plSql.AppendLine("left join TABLE(fn_StrSplit(@FAPPROVEBILLTYPEID,',',2)) t4 on t1.FBILLTYPEID=t4.FID and t1.FRELEASESTATUS in ('1','2')");
                sqlParams.Add(new SqlParam("@FAPPROVEBILLTYPEID", KDDbType.udt_varchartable, plApproveBillTypeIds.Distinct().ToArray()));
            }
            if (orgs.Count > 0)
            {
                plSql.AppendLine("inner join TABLE(fn_StrSplit(@FDEMANDORGID,',',1)) t5 on t1.FSUPPLYORGID=t5.FID");
                sqlParams.Add(new SqlParam("@FDEMANDORGID", KDDbType.udt_inttable, orgs.Distinct().ToArray()));
            }
            plSql.AppendLine("where 1=1 ");
            if (plBillTypeIdsAndApproveStatus == null || plBillTypeIdsAndApproveStatus.ToList().Count <= 0)
            {
                plSql.AppendLine("and t1.FRELEASESTATUS = '' ");
            }
            else
            {
                plSql.AppendLine(ListUtils.IsEmpty(plNoApproveBillTypeIds) ? " AND t4.FID IS NOT NULL "
                    : ListUtils.IsEmpty(plApproveBillTypeIds) ? " AND t3.FID IS NOT NULL "
                    : " AND (t3.FID IS NOT NULL OR t4.FID IS NOT NULL) ");
            }
            plSql.AppendLine(" AND t1.FDOCUMENTSTATUS<>'Z' ");
            if (orgs.Count <= 0)
            {
                plSql.AppendLine(" AND t1.FSUPPLYORGID in (-1) ");
            }
            if (isOnlyMpsMaterial)
            {
                plSql.AppendLine(" AND t2.FPlanningStrategy='0' ");
            }
            return AppServiceContext.DBService.ExecuteDynamicObject(ctx,
                plSql.ToString(), null, null, CommandType.Text, sqlParams.ToArray());
        }

        /// <summary>
        /// Returns every demand entry id that T_PLN_RESERVELINK records for sales orders, repeats
        /// included, and an empty list rather than null when there are none.
        /// </summary>
        public List<long> GetHasCalcSoEntryids(Context ctx)
        {
            var demandEntryIds = new List<long>();
            var linksDy = AppServiceContext.DBService.ExecuteDynamicObject(ctx,
                "select FDEMANDENTRYID from T_PLN_RESERVELINK where FDEMANDFORMID =" + "'SAL_SaleOrder'", null, null, CommandType.Text, new SqlParam[0]);
            if (linksDy != null && linksDy.Count > 0)
            {
                demandEntryIds = linksDy.Select(c => Convert.ToInt64(c["FDEMANDENTRYID"])).ToList();
            }
            return demandEntryIds;
        }
        /// <summary>
        /// Generalizes GetHasCalcSoEntryids to any demand form: formId is bound as a parameter,
        /// while idField is written into the SQL text and then used as the column key on each row,
        /// so it must be a column name that reads back under the same name. Returns an empty list
        /// when nothing matches.
        /// </summary>
        public List<long> GetHasCalcIds(Context ctx, string idField, string formId)
        {
            var ids = new List<long>();
            var linksDy = AppServiceContext.DBService.ExecuteDynamicObject(ctx,
                string.Format("select {0} from T_PLN_RESERVELINK where FDEMANDFORMID =@FDEMANDFORMID", idField), null, null, CommandType.Text,
                new SqlParam[] { new SqlParam("@FDEMANDFORMID", KDDbType.String, formId) });
            if (linksDy != null && linksDy.Count > 0)
            {
                ids = linksDy.Select(c => Convert.ToInt64(c[idField])).ToList();
            }
            return ids;
        }

        #region 日历
        /// <summary>
        /// Returns FORGID and FCALID pairs of work calendars mapped at organization level, meaning
        /// mappings whose department, work center, resource and device are all null or 0. Returns
        /// null, not an empty collection, when ListUtils reports orgIds empty.
        /// </summary>
        public DynamicObjectCollection GetCalInfoByOrgIds(Context ctx, List<long> orgIds)
        {
            if (ListUtils.IsEmpty(orgIds))
                return null;
            StringBuilder sql = new StringBuilder();
            sql.AppendLine(" SELECT ");
            sql.AppendLine(" CAL.FORGID, CAL.FCALID ");
            sql.AppendLine(" FROM T_ENG_WORKCALMAP CAL ");
            // The distinct organization count passed to GetSqlWithCardinality matches the distinct
            // array bound to @FID below.
            sql.AppendLine(" INNER JOIN" + StringUtils.GetSqlWithCardinality(orgIds.Distinct().Count(), "@FID", 1, true) + "T ON T.FID=CAL.FORGID ");
            sql.AppendLine(" WHERE ISNULL(CAL.FDEPTID,0)=0 AND ISNULL(CAL.FWORKCENTERID,0)=0 AND ISNULL(CAL.FRESID,0)=0 AND ISNULL(CAL.FDEVICEID,0) = 0 ");
            List<SqlParam> parameters = new List<SqlParam>();
            parameters.Add(new SqlParam("@FID", KDDbType.udt_inttable, orgIds.Distinct().ToArray()));
            return AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sql.ToString(), parameters.ToArray());
        }
        #endregion
    }
}
