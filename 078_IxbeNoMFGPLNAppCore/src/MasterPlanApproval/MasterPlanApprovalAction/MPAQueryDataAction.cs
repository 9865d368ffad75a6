/*
 * Reads master-plan approval data through parameterised SQL: sales-order and forecast demand rows
 * inside a date range, the supply entries reserved against those demands by supply type,
 * capacity-centre entries for the demanded materials, and each centre's scheduled load per day.
 * Each query method builds its SQL text in a StringBuilder and collects matching SqlParam entries
 * in a list, runs both through AppServiceContext.DbUtils.ExecuteDynamicObject, and returns the
 * rows as DynamicObject. ID lists travel as table-valued parameters that are inner-joined on their
 * FID column. The supply queries take reserve-link header IDs, which is the key the demand query
 * returns as FID, and GetDailyLoad takes capacity-centre IDs of the kind GetMaterialCenter returns
 * as FID. The last two methods use platform services rather than SQL to load bills and reserve
 * links for adjustment rows.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.MasterPlanApproval;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.MasterPlanApproval.MasterPlanApprovalAction
{
    /// <summary>
    /// Holds no fields, so instances carry no state between calls and each method depends only on
    /// its arguments and the context passed in.
    /// </summary>
    public class MPAQueryDataAction
    {
        public List<DynamicObject> GetOrderEntryData(Context ctx, MasterPlanApprovalQueryParam queryParam)
        {
            List<DynamicObject> result = new List<DynamicObject>();
            if (ListUtils.IsEmpty(queryParam.OrgIds))
            {
                return result;
            }
            return result;
        }

        /// <summary>
        /// Returns one row per reserve link whose demand is a sales-order or forecast entry dated
        /// within the range, restricted to the given organisations and to the optional customer,
        /// planner, bill-number and material-number filters, with both kinds of demand merged into
        /// one list.
        /// </summary>
        public List<DynamicObject> GetDemandReserveData(Context ctx, MasterPlanApprovalQueryParam queryParam)
        {
            //校验查询条件必录
            if (ListUtils.IsEmpty(queryParam.OrgIds) || ObjectUtils.IsNullOrEmpty(queryParam.BeginDate) || ObjectUtils.IsNullOrEmpty(queryParam.EndDate))
            {
                // Missing organisations or dates give null, not an empty list, so callers must
                // check for null before iterating.
                return null;
            }
            // Duplicates are removed once and the same list is bound twice, once for each branch
            // of the UNION, under different parameter names.
            List<long> tempOrgs = queryParam.OrgIds.Distinct().ToList();
            //需求日期范围
            DateTime beginDate = queryParam.BeginDate;
            DateTime endDate = queryParam.EndDate;
            //参数准备
            List<SqlParam> parames = new List<SqlParam>();
            StringBuilder strSql = new StringBuilder();
            //销售订单需求数据
            strSql.AppendLine("    SELECT ");
            // This column list must stay identical in count and order to the forecast branch
            // below, because UNION ALL matches columns by position.
            strSql.AppendLine(" RK.FID,RK.FDEMANDFORMID,RK.FDEMANDINTERID,RK.FDEMANDENTRYID, ");
            strSql.AppendLine(" RK.FDEMANDBILLNO,RK.FDEMANDORGID,RK.FMATERIALID,TB.FMASTERID, ");
            strSql.AppendLine(" RK.FBASEDEMANDUNITID,RK.FBASEDEMANDQTY,RK.FBOMENTRYID, ");
            strSql.AppendLine(" RK.FDEMANDDATE,TSALE.FSEQ,TSALE.FBOMID,TSALE.FMTONO,  ");
            strSql.AppendLine(" TBP.FPRODUCEUNITID,TB.FMASTERID ");
            strSql.AppendLine(" FROM T_PLN_RESERVELINK  RK ");
            // Each reserve link is matched to its sales-order entry through the header and entry
            // ID pair, so links that point at any other form drop out here.
            strSql.AppendLine(" INNER JOIN T_SAL_ORDERENTRY TSALE ON RK.FDEMANDINTERID=TSALE.FID AND RK.FDEMANDENTRYID=TSALE.FENTRYID ");
            //订单客户进行过滤
            if (!ObjectUtils.IsNullOrEmpty(queryParam.CustId) && queryParam.CustId > 0)
            {
                // The customer filter is checked on the order header, and its parameter is added
                // only when this join is written, which keeps the SQL and the parameter list in
                // step.
                strSql.AppendLine(" INNER JOIN T_SAL_ORDER TSAL ON TSALE.FID=TSAL.FID AND TSAL.FCUSTID=@fCustId  ");
                parames.Add(new SqlParam("@fCustId", KDDbType.Int64, queryParam.CustId));
            }
            // This join and the three after it are inner joins, so a demand is dropped unless its
            // material has document status 'C', forbid status 'A', a plan row with strategy '0'
            // and an order policy other than '3', a produce row, and a base row with FIsProduce
            // '1'.
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TB ON RK.FMATERIALID=TB.FMATERIALID AND TB.FDOCUMENTSTATUS='C' AND TB.FFORBIDSTATUS='A' ");
            strSql.AppendLine(" INNER JOIN T_BD_MATERIALPRODUCE TBP ON TB.FMATERIALID=TBP.FMATERIALID ");
            strSql.AppendLine("  INNER JOIN T_BD_MATERIALPLAN TPLAN ON TB.FMATERIALID = TPLAN.FMATERIALID AND TPLAN.FPLANNINGSTRATEGY = '0' AND TPLAN.FORDERPOLICY<>'3' ");
            strSql.AppendLine("  INNER JOIN t_BD_MaterialBase TMBS ON TB.FMATERIALID = TMBS.FMATERIALID AND TMBS.FIsProduce='1' ");
            //计划员
            if (!ObjectUtils.IsNullOrEmpty(queryParam.PlanerId) && queryParam.PlanerId > 0)
            {
                // The planner filter joins the material plan table a second time under its own
                // alias, so it can be added or left out without touching the TPLAN join above.
                strSql.AppendLine(" INNER JOIN t_BD_MaterialPlan Tmp ON RK.FMATERIALID=tmp.FMATERIALID and Tmp.FPLANERID=@PlanerId ");
                parames.Add(new SqlParam("@PlanerId", KDDbType.Int64, queryParam.PlanerId));
            }
            //权力的字段组装为
            strSql.AppendLine(" INNER JOIN " + StringUtils.GetSqlWithCardinality(tempOrgs.Count()
               , "@OrgIds", 1, true)
               + "TM ON TM.FID=RK.FDEMANDORGID ");
            // Only demands whose demand organisation is in the distinct org list survive this
            // join.
            parames.Add(new SqlParam("@OrgIds", KDDbType.udt_inttable, tempOrgs.ToArray()));
            // Without bill numbers, no bill-number filter applies and every sales order in range
            // is read. With bill numbers, only demands whose FDEMANDBILLNO is in the distinct list
            // are kept.
            if (!ListUtils.IsEmpty(queryParam.SalOrderNumbers))//销售订单
            {
                strSql.AppendLine(" INNER JOIN " + StringUtils.GetSqlWithCardinality(queryParam.SalOrderNumbers.Distinct().Count()
                    , "@salBillNos", 3, true)
                    + "TM1 ON TM1.FID=RK.FDEMANDBILLNO ");
                parames.Add(new SqlParam("@salBillNos", KDDbType.udt_nvarchartable, queryParam.SalOrderNumbers.Distinct().ToArray()));
            }
            // Both date bounds are inclusive and compared exactly as passed, with no rounding to
            // whole days, so an end date at midnight leaves out demands later that same day.
            strSql.AppendLine(" WHERE RK.FDEMANDFORMID ='SAL_SaleOrder' ");
            strSql.AppendLine(" AND RK.FDEMANDDATE <=@endDate  ");
            strSql.AppendLine(" AND RK.FDEMANDDATE >=@beginDate  ");
            parames.Add(new SqlParam("@endDate", KDDbType.DateTime, endDate));
            parames.Add(new SqlParam("@beginDate", KDDbType.DateTime, beginDate));
            // Material numbers are compared as strings. With a range of "A100" to "A200", "A1500"
            // is included because it sorts between the two bounds character by character.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(queryParam.BeginMaterialNumber))//物料范围
            {
                strSql.AppendLine(" AND TB.FNUMBER >=@BeginMaterialNumber  ");
                parames.Add(new SqlParam("@BeginMaterialNumber", KDDbType.String, queryParam.BeginMaterialNumber));
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(queryParam.EndMaterialNumber))//物料范围
            {
                strSql.AppendLine(" AND TB.FNUMBER <=@EndMaterialNumber  ");
                parames.Add(new SqlParam("@EndMaterialNumber", KDDbType.String, queryParam.EndMaterialNumber));
            }
            // Each branch filters on a different FDEMANDFORMID, so a reserve link can come from
            // only one branch and UNION ALL adds no duplicates between them.
            strSql.AppendLine(" UNION ALL ");
            //预测单需求订单
            strSql.AppendLine("    SELECT ");
            strSql.AppendLine(" RK.FID,RK.FDEMANDFORMID,RK.FDEMANDINTERID,RK.FDEMANDENTRYID, ");
            strSql.AppendLine(" RK.FDEMANDBILLNO,RK.FDEMANDORGID,RK.FMATERIALID,TB.FMASTERID, ");
            strSql.AppendLine(" RK.FBASEDEMANDUNITID,RK.FBASEDEMANDQTY,RK.FBOMENTRYID, ");
            strSql.AppendLine(" RK.FDEMANDDATE,TSALE.FSEQ,TSALE.FBOMID,TSALE.FMTONO,  ");
            strSql.AppendLine(" TBP.FPRODUCEUNITID,TB.FMASTERID ");
            strSql.AppendLine(" FROM T_PLN_RESERVELINK  RK ");
            // The forecast entry table takes the TSALE alias so that the shared column list above
            // reads FSEQ, FBOMID and FMTONO from it without change.
            strSql.AppendLine(" INNER JOIN T_PLN_FORECASTENTRY TSALE ON RK.FDEMANDINTERID=TSALE.FID AND RK.FDEMANDENTRYID=TSALE.FENTRYID ");
            //预测订单客户进行过滤
            if (!ObjectUtils.IsNullOrEmpty(queryParam.CustId) && queryParam.CustId > 0)
            {
                // This predicate is added to the ON clause of the forecast entry join and tests
                // the entry's own customer, whereas the sales branch joins the order header. The
                // "1" suffix keeps each placeholder tied to exactly one entry in parames.
                strSql.AppendLine(" AND TSALE.FCUSTID=@fCustId1  ");
                parames.Add(new SqlParam("@fCustId1", KDDbType.Int64, queryParam.CustId));
            }
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TB ON RK.FMATERIALID=TB.FMATERIALID AND TB.FDOCUMENTSTATUS='C' AND TB.FFORBIDSTATUS='A' ");
            strSql.AppendLine(" INNER JOIN T_BD_MATERIALPRODUCE TBP ON TB.FMATERIALID=TBP.FMATERIALID ");
            strSql.AppendLine("  INNER JOIN T_BD_MATERIALPLAN TPLAN ON TB.FMATERIALID = TPLAN.FMATERIALID AND TPLAN.FPLANNINGSTRATEGY = '0' AND TPLAN.FORDERPOLICY<>'3' ");
            strSql.AppendLine("  INNER JOIN t_BD_MaterialBase TMBS ON TB.FMATERIALID = TMBS.FMATERIALID AND TMBS.FIsProduce='1' ");
            //预测单字段计划员
            if (!ObjectUtils.IsNullOrEmpty(queryParam.PlanerId) && queryParam.PlanerId > 0)
            {
                strSql.AppendLine(" INNER JOIN t_BD_MaterialPlan Tmp ON RK.FMATERIALID=tmp.FMATERIALID and Tmp.FPLANERID=@PlanerId1 ");
                parames.Add(new SqlParam("@PlanerId1", KDDbType.Int64, queryParam.PlanerId));
            }
            //权力的字段组装为
            strSql.AppendLine(" INNER JOIN " + StringUtils.GetSqlWithCardinality(tempOrgs.Count()
               , "@OrgIdsfO", 1, true)
               + "TM2 ON TM2.FID=RK.FDEMANDORGID ");
            // The same distinct org array is bound again here because the forecast branch uses its
            // own placeholder name.
            parames.Add(new SqlParam("@OrgIdsfO", KDDbType.udt_inttable, tempOrgs.ToArray()));
            if (!ListUtils.IsEmpty(queryParam.FoOrderNumbers))//预测订单
            {
                strSql.AppendLine(" INNER JOIN " + StringUtils.GetSqlWithCardinality(queryParam.FoOrderNumbers.Distinct().Count()
                    , "@foBillNos", 3, true)
                    + "TM3 ON TM3.FID=RK.FDEMANDBILLNO ");
                parames.Add(new SqlParam("@foBillNos", KDDbType.udt_nvarchartable, queryParam.FoOrderNumbers.Distinct().ToArray()));
            }
            // The forecast branch has the same inclusive date bounds and material-number range as
            // the sales branch, bound again under suffixed names.
            strSql.AppendLine(" WHERE RK.FDEMANDFORMID ='PLN_FORECAST' ");
            strSql.AppendLine(" AND RK.FDEMANDDATE <=@endDatefo  ");
            strSql.AppendLine(" AND RK.FDEMANDDATE >=@beginDatefo  ");
            parames.Add(new SqlParam("@endDatefo", KDDbType.DateTime, endDate));
            parames.Add(new SqlParam("@beginDatefo", KDDbType.DateTime, beginDate));
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(queryParam.BeginMaterialNumber))//物料范围
            {
                strSql.AppendLine(" AND TB.FNUMBER >=@BeginMaterialNumber1  ");
                parames.Add(new SqlParam("@BeginMaterialNumber1", KDDbType.String, queryParam.BeginMaterialNumber));
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(queryParam.EndMaterialNumber))//物料范围
            {
                strSql.AppendLine(" AND TB.FNUMBER <=@EndMaterialNumber1  ");
                parames.Add(new SqlParam("@EndMaterialNumber1", KDDbType.String, queryParam.EndMaterialNumber));
            }
            // A single command runs both branches with every parameter gathered from them,
            // including the optional ones added only when their filters applied.
            return AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, strSql.ToString(), parames.ToArray()).ToList();
        }

        /// <summary>
        /// Returns reserve-link entries for the given headers whose supply is inventory, with the
        /// demand columns of the header attached. An empty or null ID list gives null.
        /// </summary>
        public List<DynamicObject> GetInvSupplyResereLinkData(Context ctx, List<long> reserveLinkIds)
        {
            if (ListUtils.IsEmpty(reserveLinkIds))
            {
                return null;
            }
            List<long> tempIds = reserveLinkIds.Distinct().ToList();
            //参数准备
            List<SqlParam> parames = new List<SqlParam>();
            //参数准备
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("  SELECT RKE.FENTRYID,RKE.FID,RKE.FSUPPLYFORMID,RKE.FSUPPLYINTERID,RKE.FSUPPLYBILLNO, ");
            strSql.AppendLine(" RK.FDEMANDFORMID,RK.FDEMANDINTERID,RK.FDEMANDENTRYID, ");
            strSql.AppendLine(" RK.FDEMANDBILLNO,RK.FDEMANDORGID, ");
            strSql.AppendLine("  RKE.FSUPPLYENTRYID,RKE.FMATERIALID,RKE.FDATE AS FSCHEDULEDATE,RKE.FBASEUNITID,RKE.FBASEQTY,RKE.FSUPPLYORGID, ");
            // Constant zero centre and quantity columns give these rows the same shape as the
            // detailed MO and plan-order rows, so callers can read FCENTERID and FBASEPRDQTY from
            // any supply row.
            strSql.AppendLine("  0 AS FCENTERID,0.0 AS FBASEPRDQTY ");
            strSql.AppendLine("  FROM T_PLN_RESERVELINKENTRY RKE ");
            strSql.AppendLine("  INNER JOIN T_PLN_RESERVELINK  RK ON RKE.FID=RK.FID");
            strSql.AppendLine(" INNER JOIN " + StringUtils.GetSqlWithCardinality(tempIds.Count()
              , "@reserveLinkIdsNew", 1, true)
              + "TM ON TM.FID=RKE.FID ");
            parames.Add(new SqlParam("@reserveLinkIdsNew", KDDbType.udt_inttable, tempIds.ToArray()));
            // Only entries with supply form 'STK_Inventory' are returned. The other supply kinds
            // have their own methods.
            strSql.AppendLine("  WHERE RKE.FSUPPLYFORMID ='STK_Inventory' ");
            return AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, strSql.ToString(), parames.ToArray()).ToList();
        }

        /// <summary>
        /// Works like the inventory query but returns entries whose supply is a subcontract
        /// requisition, a purchase order or a purchase requisition, and uses RKE.FDATE as the
        /// schedule date.
        /// </summary>
        public List<DynamicObject> GetSubSupplyResereLinkData(Context ctx, List<long> reserveLinkIds)
        {
            if (ListUtils.IsEmpty(reserveLinkIds))
            {
                return null;
            }
            List<long> tempIds = reserveLinkIds.Distinct().ToList();
            //参数准备
            List<SqlParam> parames = new List<SqlParam>();
            //参数准备
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("  SELECT RKE.FENTRYID,RKE.FID,RKE.FSUPPLYFORMID,RKE.FSUPPLYINTERID,RKE.FSUPPLYBILLNO, ");
            strSql.AppendLine(" RK.FDEMANDFORMID,RK.FDEMANDINTERID,RK.FDEMANDENTRYID, ");
            strSql.AppendLine(" RK.FDEMANDBILLNO,RK.FDEMANDORGID, ");
            strSql.AppendLine("  RKE.FSUPPLYENTRYID,RKE.FMATERIALID,RKE.FDATE AS FSCHEDULEDATE,RKE.FBASEUNITID,RKE.FBASEQTY,RKE.FSUPPLYORGID, ");
            strSql.AppendLine("  0 AS FCENTERID,0.0 AS FBASEPRDQTY ");
            strSql.AppendLine("  FROM T_PLN_RESERVELINKENTRY RKE ");
            strSql.AppendLine("  INNER JOIN T_PLN_RESERVELINK  RK ON RKE.FID=RK.FID");
            strSql.AppendLine(" INNER JOIN " + StringUtils.GetSqlWithCardinality(tempIds.Count()
              , "@reserveLinkIdsNew", 1, true)
              + "TM ON TM.FID=RKE.FID ");
            parames.Add(new SqlParam("@reserveLinkIdsNew", KDDbType.udt_inttable, tempIds.ToArray()));
            strSql.AppendLine("  WHERE RKE.FSUPPLYFORMID IN('SUB_SUBREQORDER','PUR_PurchaseOrder','PUR_Requisition') ");
            return AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, strSql.ToString(), parames.ToArray()).ToList();
        }

        /// <summary>
        /// Returns reserve-link entries supplied by production orders, using the order entry's
        /// planned start as FSCHEDULEDATE. When isSum is true, only the link, supply and demand
        /// columns are read. When it is false, the matching capacity centre and its per-material
        /// capacity are added as well.
        /// </summary>
        public List<DynamicObject> GetMoSupplyResereLinkData(Context ctx, List<long> reserveLinkIds, bool isSum)
        {
            if (ListUtils.IsEmpty(reserveLinkIds))
            {
                return null;
            }
            List<long> tempIds = reserveLinkIds.Distinct().ToList();
            //参数准备
            List<SqlParam> parames = new List<SqlParam>();
            //参数准备
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("  SELECT RKE.FENTRYID,RKE.FID,RKE.FSUPPLYFORMID,RKE.FSUPPLYINTERID,RKE.FSUPPLYBILLNO, ");
            // In this query the schedule date comes from the production order entry and not from
            // the reserve-link entry's own FDATE.
            strSql.AppendLine("  RKE.FSUPPLYENTRYID,RKE.FMATERIALID,TPL.FPLANSTARTDATE AS FSCHEDULEDATE,RKE.FBASEUNITID,RKE.FBASEQTY,RKE.FSUPPLYORGID, ");
            strSql.AppendLine(" RK.FDEMANDFORMID,RK.FDEMANDINTERID,RK.FDEMANDENTRYID, ");
            strSql.AppendLine(" RK.FDEMANDBILLNO,RK.FDEMANDORGID ");
            // The leading comma belongs here because the capacity columns are optional, and the
            // base column list ends without one.
            if (!isSum)
            {
                strSql.AppendLine("  ,TC.FID AS FCENTERID,TCE.FBASEQTY AS FBASEPRDQTY, ");
                strSql.AppendLine("  TC.FFORBIDSTATUS, TC.FDOCUMENTSTATUS  ");
            }
            strSql.AppendLine("  FROM T_PLN_RESERVELINKENTRY RKE ");
            strSql.AppendLine("  INNER JOIN T_PLN_RESERVELINK  RK ON RKE.FID=RK.FID");
            strSql.AppendLine("  INNER JOIN T_PRD_MOENTRY TPL ON RKE.FSUPPLYINTERID=TPL.FID and RKE.FSUPPLYENTRYID=TPL.FENTRYID ");
            if (!isSum)
            {
                // In detail mode these inner joins drop any order entry whose workshop has no
                // capacity centre with forbid status 'A', or whose material has no centre entry
                // covering the planned start. The window is half-open, so a start equal to
                // FEXPIREDATE falls outside it. An entry that matches several centres comes back
                // once for each centre.
                strSql.AppendLine("  INNER JOIN T_PLN_CAPACITICENTER TC ON TPL.FWORKSHOPID=TC.FWORKSHOPID AND TC.FFORBIDSTATUS='A' ");
                strSql.AppendLine("  INNER JOIN T_PLN_CPCENTERENTRY TCE ON TC.FID=TCE.FID AND TPL.FMATERIALID=TCE.FMATERIALID AND TPL.FPLANSTARTDATE >= TCE.FEFFECTDATE AND TPL.FPLANSTARTDATE<TCE.FEXPIREDATE");
            }
            strSql.AppendLine("  INNER JOIN " + StringUtils.GetSqlWithCardinality(tempIds.Count()
              , "@reserveLinkIdsNewMo", 1, true)
              + "TM ON TM.FID=RKE.FID ");
            // The ID parameter name differs from the other supply queries, although each query
            // runs as its own command.
            parames.Add(new SqlParam("@reserveLinkIdsNewMo", KDDbType.udt_inttable, tempIds.ToArray()));
            strSql.AppendLine("  WHERE RKE.FSUPPLYFORMID ='PRD_MO'  ");
            return AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, strSql.ToString(), parames.ToArray()).ToList();
        }

        /// <summary>
        /// Returns reserve-link entries supplied by plan orders, using the firm start date as
        /// FSCHEDULEDATE and always including the release status. When isSum is false, it also adds
        /// capacity-centre columns and keeps only plan orders with release type '1'.
        /// </summary>
        public List<DynamicObject> GetPlanSupplyResereLinkData(Context ctx, List<long> reserveLinkIds, bool isSum)
        {
            if (ListUtils.IsEmpty(reserveLinkIds))
            {
                return null;
            }
            List<long> tempIds = reserveLinkIds.Distinct().ToList();
            //参数准备
            List<SqlParam> parames = new List<SqlParam>();
            //参数准备
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("  SELECT RKE.FENTRYID,RKE.FID,RKE.FSUPPLYFORMID,RKE.FSUPPLYINTERID,RKE.FSUPPLYBILLNO, ");
            strSql.AppendLine("  RKE.FSUPPLYENTRYID,RKE.FMATERIALID,TPL.FFIRMSTARTDATE AS FSCHEDULEDATE,RKE.FBASEUNITID,RKE.FBASEQTY,RKE.FSUPPLYORGID, ");
            strSql.AppendLine(" RK.FDEMANDFORMID,RK.FDEMANDINTERID,RK.FDEMANDENTRYID, ");
            strSql.AppendLine(" RK.FDEMANDBILLNO,RK.FDEMANDORGID,TPL.FRELEASESTATUS ");
            if (!isSum)
            {
                strSql.AppendLine("  ,TC.FID AS FCENTERID,TCE.FBASEQTY AS FBASEPRDQTY, TC.FWORKSHOPID,");
                strSql.AppendLine("  TC.FFORBIDSTATUS, TC.FDOCUMENTSTATUS  ");
            }
            strSql.AppendLine("  FROM T_PLN_RESERVELINKENTRY RKE ");
            strSql.AppendLine("  INNER JOIN T_PLN_RESERVELINK  RK ON RKE.FID=RK.FID");
            // The plan order is matched on its header ID alone, and the reserve-link entry's
            // FSUPPLYENTRYID is not compared.
            strSql.AppendLine("  INNER JOIN T_PLN_PLANORDER TPL ON RKE.FSUPPLYINTERID=TPL.FID ");
            if (!isSum)
            {
                // The centre is found through the plan order's production department matched
                // against the centre workshop, and the entry through the supply material whose
                // firm start lies in the half-open effective window.
                strSql.AppendLine("  INNER JOIN T_PLN_CAPACITICENTER TC ON TPL.FPRDDEPTID=TC.FWORKSHOPID AND TC.FFORBIDSTATUS='A' ");
                strSql.AppendLine("  INNER JOIN T_PLN_CPCENTERENTRY TCE ON TC.FID=TCE.FID AND TPL.FSUPPLYMATERIALID=TCE.FMATERIALID AND TPL.FFIRMSTARTDATE >= TCE.FEFFECTDATE AND TPL.FFIRMSTARTDATE<TCE.FEXPIREDATE");
            }
            strSql.AppendLine("  INNER JOIN " + StringUtils.GetSqlWithCardinality(tempIds.Count()
              , "@reserveLinkIdsNewPln", 1, true)
              + "TM ON TM.FID=RKE.FID ");
            parames.Add(new SqlParam("@reserveLinkIdsNewPln", KDDbType.udt_inttable, tempIds.ToArray()));
            strSql.AppendLine("  WHERE RKE.FSUPPLYFORMID ='PLN_PLANORDER' ");
            // The release-type filter applies only in detail mode, so the summary call can return
            // plan orders of any release type.
            if (!isSum)
            {
                strSql.AppendLine("  AND TPL.FRELEASETYPE='1' ");
            }
            return AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, strSql.ToString(), parames.ToArray()).ToList();
        }

        /// <summary>
        /// Returns reserve-link entries supplied by requirement orders, in the same column shape as
        /// the inventory and purchase queries.
        /// </summary>
        public List<DynamicObject> GetReqSupplyResereLinkData(Context ctx, List<long> reserveLinkIds)
        {
            if (ListUtils.IsEmpty(reserveLinkIds))
            {
                return null;
            }
            List<long> tempIds = reserveLinkIds.Distinct().ToList();
            //参数准备
            List<SqlParam> parames = new List<SqlParam>();
            //参数准备
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("  SELECT RKE.FENTRYID,RKE.FID,RKE.FSUPPLYFORMID,RKE.FSUPPLYINTERID,RKE.FSUPPLYBILLNO, ");
            strSql.AppendLine(" RK.FDEMANDFORMID,RK.FDEMANDINTERID,RK.FDEMANDENTRYID, ");
            strSql.AppendLine(" RK.FDEMANDBILLNO,RK.FDEMANDORGID, ");
            strSql.AppendLine("  RKE.FSUPPLYENTRYID,RKE.FMATERIALID,RKE.FDATE AS FSCHEDULEDATE,RKE.FBASEUNITID,RKE.FBASEQTY,RKE.FSUPPLYORGID, ");
            strSql.AppendLine("  0 AS FCENTERID,0.0 AS FBASEPRDQTY ");
            strSql.AppendLine("  FROM T_PLN_RESERVELINKENTRY RKE ");
            strSql.AppendLine("  INNER JOIN T_PLN_RESERVELINK  RK ON RKE.FID=RK.FID");
            strSql.AppendLine(" INNER JOIN " + StringUtils.GetSqlWithCardinality(tempIds.Count()
              , "@reserveLinkIdsNew", 1, true)
              + "TM ON TM.FID=RKE.FID ");
            parames.Add(new SqlParam("@reserveLinkIdsNew", KDDbType.udt_inttable, tempIds.ToArray()));
            strSql.AppendLine("  WHERE RKE.FSUPPLYFORMID ='PLN_REQUIREMENTORDER' ");
            return AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, strSql.ToString(), parames.ToArray()).ToList();
        }

        /// <summary>
        /// Returns the capacity-centre entries, with their capacity and effective window, for every
        /// material that shares a master ID with a demanded material used in one of the given
        /// organisations. Null is returned when there are no demand rows or no organisations.
        /// </summary>
        public List<DynamicObject> GetMaterialCenter(Context ctx, MasterPlanApprovalQueryParam queryParam
            , QueryResultDatas resultData)
        {
            if (ListUtils.IsEmpty(resultData.DemandReserveDataResult) || ListUtils.IsEmpty(queryParam.OrgIds))
            {
                return null;
            }
            //需求组织
            List<long> demandMtrlIds = resultData.DemandReserveDataResult.Select(x => x.GetDynamicValue("FMATERIALID", 0L)).Distinct().ToList();
            // Demand materials are gathered from the FMATERIALID column of the demand rows, and a
            // row without that value contributes 0.
            List<long> tempOrgs = queryParam.OrgIds.Distinct().ToList();
            //参数准备
            List<SqlParam> parames = new List<SqlParam>();
            //参数准备
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("  SELECT TCAP.FID,TCPE.FMATERIALID,TB.FMASTERID,TCPE.FBASEQTY,TCPE.FEFFECTDATE,");
            strSql.AppendLine("  TCPE.FEXPIREDATE FROM T_PLN_CAPACITICENTER TCAP ");
            strSql.AppendLine("  INNER JOIN T_PLN_CPCENTERENTRY TCPE ON TCAP.FID=TCPE.FID ");
            strSql.AppendLine("  INNER JOIN T_BD_MATERIAL TB ON TCPE.FMATERIALID=TB.FMATERIALID ");
            // Matching on FMASTERID links a centre entry to the organisation-specific copies of
            // the same material. When two demanded copies share a master, a centre entry comes
            // back once for each copy.
            strSql.AppendLine("  INNER JOIN T_BD_MATERIAL TB1 ON TB.FMASTERID=TB1.FMASTERID ");
            strSql.AppendLine(" INNER JOIN " + StringUtils.GetSqlWithCardinality(demandMtrlIds.Count()
              , "@demandMtrlIds", 1, true)
              + "TM1 ON TM1.FID=TB1.FMATERIALID ");
            parames.Add(new SqlParam("@demandMtrlIds", KDDbType.udt_inttable, demandMtrlIds.ToArray()));
            strSql.AppendLine(" INNER JOIN " + StringUtils.GetSqlWithCardinality(tempOrgs.Count()
              , "@orgIds", 1, true)
              + "TM2 ON TM2.FID=TB1.FUSEORGID ");
            parames.Add(new SqlParam("@orgIds", KDDbType.udt_inttable, tempOrgs.ToArray()));
            // Only entries that expire after the start of the current day are kept. The effective
            // date is not checked, so entries that start later are still returned.
            strSql.AppendLine("  WHERE  @curDate2 <TCPE.FEXPIREDATE");
            strSql.AppendLine("  AND TCAP.FFORBIDSTATUS='A' AND TCAP.FDOCUMENTSTATUS='C'");
            // CurrDate is cut back to the start of its day, so a time of 15:30 becomes 00:00 of
            // the same day, and an entry expiring exactly at that midnight is excluded.
            parames.Add(new SqlParam("@curDate2", KDDbType.DateTime, DateTimeFormatUtils.BeginDateTimeOfDay(queryParam.CurrDate)));
            return AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, strSql.ToString(), parames.ToArray()).ToList();
        }

        /// <summary>
        /// Returns, for each given capacity centre, material and calendar day, the summed open
        /// quantity of released plan orders and production orders that start on or after the
        /// current day. It returns null when there are no centre IDs or the date is not after
        /// DateTime.MinValue.
        /// </summary>
        public List<DynamicObject> GetDailyLoad(Context ctx, DateTime currDate, List<long> centerIds)
        {
            if (ListUtils.IsEmpty(centerIds) || currDate <= DateTime.MinValue)
            {
                return null;
            }
            StringBuilder strSql = new StringBuilder();
            //参数准备
            List<SqlParam> parames = new List<SqlParam>();
            // The outer query sums the scheduled quantity across both branches. Rows with the same
            // centre, day, capacity, change rate, organisation, workshop and material collapse
            // into one.
            strSql.AppendLine("   SELECT T.FUSEORGID,T.FCENTERID ,T.FWORKSHOPID, T.FdateTime,SUM(T.fbaseScheduleQty) AS fbaseScheduleQty,T.FbaseProductQty,T.FMATERIALID,T.FCHANGERATE FROM  ");
            // The start time is turned into text and back into a date, which drops the time of
            // day, so plan orders starting at 08:00 and 14:00 on the same day fall into one group.
            strSql.AppendLine("     ( SELECT TC.FUSEORGID, TC.FID AS FCENTERID,TC.FWORKSHOPID,TO_DATE(TO_CHAR(TPL.FFIRMSTARTDATE,'YYYY-MM-DD')) AS FdateTime,  ");
            // A missing or zero firm quantity counts as 0. A missing or zero change rate becomes
            // 1, so callers can multiply by it without another null check.
            strSql.AppendLine("       case when ISNULL(TPL.FBaseFirmQty, 0)=0 then 0 else TPL.FBaseFirmQty end as fbaseScheduleQty,TCE.FBASEQTY as FbaseProductQty,TCE.FMATERIALID,  case when ISNULL(TCC.FCHANGERATE, 0)=0 then 1 else TCC.FCHANGERATE end as FCHANGERATE ");
            strSql.AppendLine("       FROM T_PLN_CAPACITICENTER TC  ");
            strSql.AppendLine("       INNER JOIN T_PLN_CPCENTERENTRY TCE ON TC.FID=TCE.FID ");
            // A left join keeps centre entries that have no qualifying plan order. Such rows get a
            // null day and a scheduled quantity of 0, and still report the centre's capacity.
            strSql.AppendLine("       LEFT JOIN T_PLN_PLANORDER TPL ON  TPL.FPRDDEPTID=TC.FWORKSHOPID AND TPL.FSUPPLYMATERIALID=TCE.FMATERIALID AND TPL.FRELEASESTATUS IN('0','1','2') AND TPL.FRELEASETYPE='1'  ");
            strSql.AppendLine("       AND TPL.FFIRMSTARTDATE >= TCE.FEFFECTDATE AND TPL.FFIRMSTARTDATE<TCE.FEXPIREDATE AND TPL.FFIRMSTARTDATE>=@dateTime1 ");
            strSql.AppendLine("       LEFT JOIN T_PLN_RESERVELINKENTRY RKE ON RKE.FSUPPLYINTERID=TPL.FID AND RKE.FSUPPLYFORMID='PLN_PLANORDER' AND (RKE.FSUPPLYENTRYID=' ' OR  RKE.FSUPPLYENTRYID IS NULL) ");
            strSql.AppendLine("       INNER JOIN " + StringUtils.GetSqlWithCardinality(centerIds.Distinct().Count()
              , "@centerIds1", 1, true)
              + "TML ON TML.FID = TC.FID ");
            strSql.AppendLine("       LEFT JOIN T_PLN_CPCHANGEENTRY TCC ON TCC.FID=TC.FID AND TCC.FCHANGEDATE=TPL.FFIRMSTARTDATE  ");

            // Only centres with forbid status 'A' and document status 'C' are counted, and the
            // same filter applies in the production-order branch.
            strSql.AppendLine("       WHERE TC.FFORBIDSTATUS='A' AND TC.FDOCUMENTSTATUS='C'");
            strSql.AppendLine("   UNION ALL ");
            strSql.AppendLine("       SELECT TC.FUSEORGID, TC.FID AS FCENTERID,TC.FWORKSHOPID,TO_DATE(TO_CHAR(TPL.FPLANSTARTDATE,'YYYY-MM-DD')) AS FdateTime,  ");
            // The open quantity is the unit quantity less qualified, failed, scrapped and remade
            // stock-in, plus restocked quantity. For example, 100 − 30 − 5 − 0 − 0 + 10 gives 75.
            // If any term is null, the result is 0.
            strSql.AppendLine("       case when ISNULL(TPL.FBASEUNITQTY-TPLA.FSTOCKINQUAQTY-TPLA.FSTOCKINFAILQTY-TPLA.FBASESTOCKINSCRAPQTY-TPLQ.FBASESTOCKINREMADEQTY+TPLQ.FBASERESTKQTY, 0)=0 then 0 else ");
            strSql.AppendLine("       TPL.FBASEUNITQTY-TPLA.FSTOCKINQUAQTY-TPLA.FSTOCKINFAILQTY-TPLA.FBASESTOCKINSCRAPQTY-TPLQ.FBASESTOCKINREMADEQTY+TPLQ.FBASERESTKQTY end  as fbaseScheduleQty, ");
            strSql.AppendLine("       TCE.FBASEQTY as FbaseProductQty,TCE.FMATERIALID, case when ISNULL(TCC.FCHANGERATE, 0)=0 then 1 else TCC.FCHANGERATE end as FCHANGERATE ");
            strSql.AppendLine("       FROM   ");
            strSql.AppendLine("       T_PLN_CAPACITICENTER TC  ");
            strSql.AppendLine("       INNER JOIN T_PLN_CPCENTERENTRY TCE ON TC.FID=TCE.FID  ");
            strSql.AppendLine("       LEFT JOIN T_PRD_MOENTRY TPL ON TPL.FWORKSHOPID=TC.FWORKSHOPID AND TPL.FMATERIALID=TCE.FMATERIALID AND TPL.FPRODUCTTYPE='1'  ");
            strSql.AppendLine("       AND TPL.FPLANSTARTDATE >= TCE.FEFFECTDATE AND TPL.FPLANSTARTDATE<TCE.FEXPIREDATE AND TPL.FPLANSTARTDATE>=@dateTime2 ");
            // Production orders count only when their header has cancel status 'A' and their
            // product type is '1'.
            strSql.AppendLine("       AND EXISTS (SELECT 1 FROM T_PRD_MO TPM0 WHERE TPM0.FID=TPL.FID AND TPM0.FCANCELSTATUS='A') ");
            // Because only statuses '2', '3' and '4' join here, an entry with any other status
            // leaves TPLA null. That makes the open-quantity expression null, so the entry
            // contributes 0.
            strSql.AppendLine("       LEFT JOIN T_PRD_MOENTRY_A TPLA ON TPL.FENTRYID=TPLA.FENTRYID AND  TPLA.FSTATUS IN('2','3','4') ");
            strSql.AppendLine("       LEFT JOIN T_PRD_MOENTRY_Q TPLQ ON TPL.FENTRYID=TPLQ.FENTRYID ");
            strSql.AppendLine("       LEFT JOIN T_PRD_MO TPM ON TPM.FID=TPLA.FID  AND TPM.FCANCELSTATUS='A' ");
            strSql.AppendLine("       LEFT JOIN T_PLN_RESERVELINKENTRY RKE ON RKE.FSUPPLYINTERID=TPL.FID AND RKE.FSUPPLYFORMID='PRD_MO' AND RKE.FSUPPLYENTRYID=TPL.FENTRYID  ");
            strSql.AppendLine("       INNER JOIN " + StringUtils.GetSqlWithCardinality(centerIds.Distinct().Count()
              , "@centerIds2", 1, true)
              + "TML ON TML.FID = TC.FID ");
            strSql.AppendLine("       LEFT JOIN T_PLN_CPCHANGEENTRY TCC ON TCC.FID=TC.FID AND TCC.FCHANGEDATE=TPL.FPLANSTARTDATE ");
            strSql.AppendLine("       WHERE TC.FFORBIDSTATUS='A' AND TC.FDOCUMENTSTATUS='C'");
            strSql.AppendLine("    )T ");
            // The capacity figure and change rate are grouping keys and are not aggregated, so
            // they pass through unchanged beside the summed schedule.
            strSql.AppendLine("    GROUP BY T.FCENTERID , T.FdateTime,T.FbaseProductQty,T.FCHANGERATE,T.FUSEORGID,T.FWORKSHOPID,T.FMATERIALID ");

            // The same start-of-day date and the same distinct centre array are bound once for
            // each branch under different names. The SQL refers to parameters by name, so adding
            // them after the text is built is fine.
            parames.Add(new SqlParam("@dateTime1", KDDbType.DateTime, DateTimeFormatUtils.BeginDateTimeOfDay(currDate)));
            parames.Add(new SqlParam("@centerIds1", KDDbType.udt_inttable, centerIds.Distinct().ToArray()));
            parames.Add(new SqlParam("@dateTime2", KDDbType.DateTime, DateTimeFormatUtils.BeginDateTimeOfDay(currDate)));
            parames.Add(new SqlParam("@centerIds2", KDDbType.udt_inttable, centerIds.Distinct().ToArray()));
            return AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, strSql.ToString(), parames.ToArray()).ToList();
        }
        /// <summary>
        /// Loads the full bill objects referenced by the adjustment rows, using the dynamic object
        /// type from the given form metadata. The rows list must not be null, because foreach would
        /// throw on it.
        /// </summary>
        public List<DynamicObject> GetBillData(
           List<AdjustObjectView> lstAjdRows, Context ctx, FormMetadata metaData)
        {
            List<DynamicObject> result = new List<DynamicObject>();
            List<object> lstRelation = new List<object>();
            foreach (AdjustObjectView row in lstAjdRows)
            {
                // The relation ID is turned into its string form, and blank values are skipped.
                // The Contains check keeps each ID only once, so a bill is requested only once.
                string billNo = row.FARelationInterId.ToString();
                if (!String.IsNullOrWhiteSpace(billNo))
                {
                    if (!lstRelation.Contains(billNo))
                    {
                        lstRelation.Add(billNo);
                    }
                }
            }
            // The distinct IDs are loaded in one call, and the returned objects are copied into a
            // new list.
            result = AppServiceContext.ViewService.Load(ctx, lstRelation.ToArray()
                , metaData.BusinessInfo.GetDynamicObjectType()).ToList();
            return result;
        }

        /// <summary>
        /// Finds every reserve link related to the demand entries of the adjustment rows and
        /// returns them keyed by link ID. An empty or null row list gives an empty dictionary, not
        /// null.
        /// </summary>
        public Dictionary<long, ReserveLinkView> GetAllReserveLink(
            List<AdjustObjectView> lstAjdRows, Context ctx)
        {
            Dictionary<long, ReserveLinkView> dictInfo = new Dictionary<long, ReserveLinkView>();
            if (ListUtils.IsEmpty(lstAjdRows))
            {
                return dictInfo;
            }
            // Grouping on demand bill ID and entry ID joined by an underscore gives one key per
            // demand entry. Rows (100, 5), (100, 5) and (100, 6) become the two keys "100_5" and
            // "100_6".
            List<IGrouping<string, AdjustObjectView>> tmpGroup = lstAjdRows.GroupBy(x => x.FDemandBillId + "_" + x.FDemandBillEntryId).ToList();
            List<OriBillInfo> lstOriBIll = new List<OriBillInfo>();
            foreach (IGrouping<string, AdjustObjectView> info in tmpGroup)
            {
                // Splitting the key back apart relies on neither ID containing an underscore.
                // Otherwise strID[1] would hold only part of the entry ID.
                string[] strID = info.Key.Split('_');
                OriBillInfo tmp = new OriBillInfo();
                // The form ID is taken from the group's first row, on the assumption that all rows
                // for one demand entry name the same form.
                tmp.FormID = info.FirstOrDefault().FDemandBillFormId;
                tmp.InterID = strID[0];
                tmp.EntryID = strID[1];
                lstOriBIll.Add(tmp);
            }
            if (ListUtils.IsEmpty(lstOriBIll))
            {
                return dictInfo;
            }
            // All demand entries go to the reserve-link query service in a single call.
            var lstReserveData = AppServiceContext.GetService<IReserveLinkQueryService>().GetAllRelationLink(ctx, lstOriBIll);
            foreach (DynamicObject info in lstReserveData)
            {
                ReserveLinkView tmp = (ReserveLinkView)info;
                long entryId = tmp.Id;
                // Each result is cast to ReserveLinkView and stored under its Id. If the same Id
                // comes back twice, the later object replaces the earlier one.
                dictInfo[entryId] = tmp;
            }
            return dictInfo;
        }
    }
}
