/*
 * Answers the purchasing mobile client's queries and updates, almost all as parameterised SQL run
 * through DBUtils. The two organisation lookups that take a filter or no arguments first ask
 * GetUserOrg for the user's organisations through the permission service, and only return
 * organisations among those ids. The home-page counters and amounts each take an organisation and
 * a start and end time, and query the half-open window from the start date's midnight to the
 * midnight after the end date. Several of them also read the server's current date through
 * ITimeService. Favourite materials and suppliers share T_PUR_MOBFAV and are told apart by
 * FFAVTYPE. Search history and per-user settings are replaced by deleting any old row before
 * inserting the new one. The class holds no fields, so each call works only from its arguments and
 * the Context.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM;
using IxbeNo.Core.SCM.Mobile;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Transactions;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.App;
using Kingdee.BOS.Core.Permission;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory; // the one of the three ServiceFactory classes this file calls

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 采购移动端服务
    /// </summary>
    public class PurMobileService : IPurMobileService
    {
        /// <summary>
        /// 获取当前用户有使用权的业务组织列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private static List<long> GetUserOrg(Context ctx)
        {
            // Collected from the permission service's Organization list; the two SQL lookups below
            // join against these ids.
            List<long> orgIDs = new List<long>();

            // The service is acquired per call and released in the finally block, so it is closed
            // even when GetUserOrg throws.
            IPermissionService service = ServiceFactory.GetPermissionService(ctx);
            try
            {
                List<Organization> organizations = service.GetUserOrg(ctx);
                // Only the Id of each organisation is kept; names and other data are read again
                // from the database by the callers.
                organizations.ForEach(p => { orgIDs.Add(p.Id); });
                return orgIDs;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取用户所拥有所有的组织
        /// </summary> 
        public DynamicObjectCollection GetUserOrgs(Context ctx)
        {          
            // Lists every organisation the user may use, localised to the user's LCID, with no
            // further filter.
            StringBuilder strSql = new StringBuilder();
            List<SqlParam> paramList = new List<SqlParam>();
            List<long> orgIDs = GetUserOrg(ctx);

            // With no usable organisation the method returns null rather than an empty collection,
            // so callers must check for null.
            if (orgIDs == null || orgIDs.Count <= 0)
            {
                return null;
            }
              
            // The locale id and the distinct id count are formatted into the SQL text as numbers.
            // The id list itself goes in through @ORGIDS, and the join on fn_StrSplit keeps only
            // organisations whose FORGID is in that list. The count fills the cardinality hint
            // inside the SQL comment.
            strSql.AppendFormat(@" SELECT TORG.FORGID AS FORGID,TORGL.FNAME AS FNAME,FNUMBER,FORGFUNCTIONS AS FFUNCTIONSID,FACCTORGTYPE
                                  FROM T_ORG_ORGANIZATIONS TORG 
                                  INNER JOIN T_ORG_ORGANIZATIONS_L TORGL ON TORGL.FORGID = TORG.FORGID AND TORGL.FLOCALEID = {0} 
                                  INNER JOIN  (select /*+ cardinality(b {1})*/ fid from TABLE(fn_StrSplit(@ORGIDS, ',', 1)) b) D ON D.FID = TORG.FORGID ", ctx.UserLocale.LCID, orgIDs.Distinct().Count());
            // Duplicates are removed before binding, so the hint count and the bound array
            // describe the same set of ids.
            paramList.Add(new SqlParam("@ORGIDS", KDDbType.udt_inttable, orgIDs.Distinct().ToArray()));

            return DBUtils.ExecuteDynamicObject(ctx, strSql.ToString(), null, null, CommandType.Text, paramList.ToArray());          
        }

        /// <summary>
        /// 获取对应的组织数据（查询权限）
        /// </summary> 
        public DynamicObjectCollection GetOrganizations(Context ctx, string filter, List<long> orgList, BOSEnums.Enu_OrgFuncs orgFunctions = BOSEnums.Enu_OrgFuncs.PurchaseOrg)
        {
            // Same organisation query as GetUserOrgs, narrowed by an optional id list, an optional
            // name-or-number text and an organisation function.
            StringBuilder strSql = new StringBuilder();
            List<SqlParam> paramList = new List<SqlParam>();
            List<long> orgIDs = GetUserOrg(ctx);

            // Null for a user with no organisations, before any SQL is built.
            if (orgIDs == null || orgIDs.Count <= 0)
            {
                return null;
            }
              
            strSql.AppendFormat(@" SELECT TORG.FORGID AS FORGID,TORGL.FNAME AS FNAME,FNUMBER,FORGFUNCTIONS AS FFUNCTIONSID,FACCTORGTYPE
                                  FROM T_ORG_ORGANIZATIONS TORG 
                                  INNER JOIN T_ORG_ORGANIZATIONS_L TORGL ON TORGL.FORGID = TORG.FORGID AND TORGL.FLOCALEID = {0} 
                                  INNER JOIN  (select /*+ cardinality(b {1})*/ fid from TABLE(fn_StrSplit(@ORGIDS, ',', 1)) b) D ON D.FID = TORG.FORGID ", ctx.UserLocale.LCID, orgIDs.Distinct().Count());
            // The permission join is always present, so a row must belong to the user's
            // organisations before any other filter applies.
            paramList.Add(new SqlParam("@ORGIDS", KDDbType.udt_inttable, orgIDs.Distinct().ToArray()));
            // A second join on @ORGLIST intersects the caller's list with the permitted ids. An id
            // in orgList that the user cannot use is dropped, and a null or empty list adds no
            // restriction.
            if (orgList != null && orgList.Count > 0)
            {
                // Joins must precede the WHERE clause, so this is appended before "WHERE 1=1".
                strSql.AppendLine(" INNER JOIN TABLE(fn_StrSplit(@ORGLIST, ',', 1)) C ON C.FID = TORG.FORGID ");
                paramList.Add( new SqlParam("@ORGLIST", KDDbType.udt_inttable, orgList.Distinct().ToArray()));
            }
            // "1=1" lets each optional condition below begin with AND, whether or not an earlier
            // one was added.
            strSql.AppendLine("WHERE 1=1");
            if (!string.IsNullOrWhiteSpace(filter))
            {
                // The same text is bound twice under two names, once for the name and once for the
                // number, both wrapped in % for a contains match.
                strSql.AppendLine(" AND (TORGL.FNAME LIKE @FILTERINFO1 OR FNUMBER LIKE @FILTERINFO2)");
                paramList.Add(new SqlParam("@FILTERINFO1", KDDbType.String, string.Format("%{0}%", filter)));
                paramList.Add(new SqlParam("@FILTERINFO2", KDDbType.String, string.Format("%{0}%", filter)));
            }

            // Casting 0 to the enum and passing it turns off the function filter; the default
            // limits results to purchase organisations.
            if (orgFunctions != 0)
            {  
                // The enum's integer value is written into the SQL as a contains pattern, so a row
                // matches when that number appears anywhere in its FORGFUNCTIONS text.
                strSql.AppendFormat(" AND FORGFUNCTIONS LIKE '%{0}%'", (int)orgFunctions);
            }

            return DBUtils.ExecuteDynamicObject(ctx, strSql.ToString(), null, null, CommandType.Text, paramList.ToArray());
        }


        /// <summary>
        /// 获取对应的组织数据（查询权限）
        /// </summary> 
        public DynamicObjectCollection GetOrganizations(Context ctx, OrgField orgField, Kingdee.BOS.Core.Metadata.BusinessInfo business, long lngRefOrgId, string strPermissionItemId = "fce8b1aca2144beeb3c6655eaf78bc34")
        {
            // Overload that lets the platform's organisation service decide which organisations
            // the field may show for the given business info, reference organisation and
            // permission item, then reads their localised names.
            List<SqlParam> paramList = new List<SqlParam>();
            IOrganizationService orgService = ServiceFactory.GetService<IOrganizationService>(ctx);
            // The permission item id defaults to a fixed value in the signature; callers may pass
            // a different item.
            DynamicObject[] dys = orgService.GetOrgs(ctx, orgField, business,
                lngRefOrgId, strPermissionItemId);
            // With no organisation returned the method falls through to null, as the other lookups
            // do.
            if (dys.Any())
            {

                // Only id, name and number are selected here; the function columns from the other
                // overloads are not part of this result.
                string sql = string.Format(
@"SELECT TORG.FORGID AS FORGID,TORGL.FNAME AS FNAME,FNUMBER FROM T_ORG_ORGANIZATIONS TORG 
                INNER JOIN T_ORG_ORGANIZATIONS_L TORGL ON TORGL.FORGID = TORG.FORGID AND TORGL.FLOCALEID = {0} 
                INNER JOIN  (select /*+ cardinality(b {1})*/ fid from TABLE(fn_StrSplit(@ORGIDS, ',', 1)) b) D ON D.FID = TORG.FORGID ", ctx.UserLocale.LCID, dys.Distinct().Count());
                paramList.Add(new SqlParam("@ORGIDS", KDDbType.udt_inttable, dys.Distinct().Select(x =>
                {
                    // Each returned object's "Id" is converted to Int64 and deduplicated before
                    // binding to @ORGIDS.
                    return Convert.ToInt64(x["Id"]);
                }).Distinct().ToArray()));

                return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, paramList.ToArray());
            }

            return null;
        }

        /// <summary>
        /// 获取首页待办未下请购申请数量
        /// </summary>
        public string GetRemainReq(Context ctx, long orgId, DateTime startTime, DateTime endTime)
        {
            // Counts requisitions that still have quantity not yet ordered, for one applying
            // organisation and date window.
            StringBuilder strSql = new StringBuilder();
            List<SqlParam> pars = new List<SqlParam>();
            // The inner query groups by header FID, so a requisition with several qualifying
            // entries is counted once. For example, a bill with three entries, two of them with
            // FORDERJNBASEQTY below FBASEUNITQTY, adds 1 to the count.
            strSql.AppendFormat(@"SELECT COUNT(K.FID) FROM (SELECT T1.FID FROM T_PUR_REQUISITION T1 
INNER JOIN T_PUR_REQENTRY T2 ON T1.FID = T2.FID
INNER JOIN T_PUR_REQENTRY_R T3 ON T2.FENTRYID = T3.FENTRYID
INNER JOIN T_PUR_REQUISITIONMOB T4 ON T4.FID = T1.FID
WHERE FDOCUMENTSTATUS = 'C' AND FMRPCLOSESTATUS = 'A' AND FCANCELSTATUS = 'A' AND FCLOSESTATUS ='A' 
AND ( FISMOBBILL = '0' OR ( FISMOBBILL = '1' AND FDocumentStatus <> 'Z') )
AND FORDERJNBASEQTY < FBASEUNITQTY AND FAPPLICATIONORGID = @ORGID AND FAPPLICATIONDATE >= @SDATE AND FAPPLICATIONDATE < @EDATE
GROUP BY T1.FID) K");
            pars.Add(new SqlParam("@ORGID", KDDbType.Int64, orgId));
            // Only the date part of startTime is used, so the window opens at that day's midnight.
            pars.Add(new SqlParam("@SDATE", KDDbType.DateTime, startTime.Date));
            // Adding a day and truncating makes the upper bound exclusive yet covers the whole end
            // day. With endTime at 15:30 on day D, @EDATE is 00:00 on day D+1, and "< @EDATE"
            // keeps every time on day D.
            pars.Add(new SqlParam("@EDATE", KDDbType.DateTime, endTime.AddDays(1).Date));
            // The count comes back as a string, with "0" passed as ExecuteScalar's default value.
            return DBUtils.ExecuteScalar(ctx, strSql.ToString(), "0", pars.ToArray());
        }

        /// <summary>
        /// 获取待办供应商未审核数量
        /// </summary>
        public string GetUnAuditSupplier(Context ctx, DateTime startTime, DateTime endTime)
        {
            // Counts supplier registrations in the three listed document statuses that are not
            // forbidden and have the single-space supplier number. No organisation id is taken, so
            // all organisations are counted.
            StringBuilder strSql = new StringBuilder();
            List<SqlParam> pars = new List<SqlParam>();
            strSql.AppendFormat(@"SELECT COUNT(1) FROM T_SCP_SUPREG T1
WHERE (FDOCUMENTSTATUS = 'B' OR FDOCUMENTSTATUS = 'D' OR FDOCUMENTSTATUS = 'A')
AND FSUPPLIERNUMBER = ' ' AND FFORBIDSTATUS = 'A' AND FCREATEDATE >= @SDATE AND FCREATEDATE < @EDATE");
            pars.Add(new SqlParam("@SDATE", KDDbType.DateTime, startTime.Date));
            pars.Add(new SqlParam("@EDATE", KDDbType.DateTime, endTime.AddDays(1).Date));
            return DBUtils.ExecuteScalar(ctx, strSql.ToString(), "0", pars.ToArray());
        }

        /// <summary>
        /// 首页报表入库金额
        /// </summary>
        public string GetInstockAllAmount(Context ctx, long orgId, DateTime startTime, DateTime endTime)
        {
            // Sums the local-currency amount of in-stock bills for the stock organisation in the
            // window.
            StringBuilder strSql = new StringBuilder();
            List<SqlParam> pars = new List<SqlParam>();
            // SUM over no matching rows yields NULL in SQL, which is why a "0" default is passed
            // to ExecuteScalar.
            strSql.AppendFormat(@"SELECT SUM(FBILLAMOUNT_LC) FROM T_STK_INSTOCK T1
INNER JOIN T_STK_INSTOCKFIN T2 ON T1.FID = T2.FID WHERE T1.FDOCUMENTSTATUS = 'C' 
AND FSTOCKORGID = @ORGID AND FDATE >= @SDATE AND FDATE < @EDATE");
            pars.Add(new SqlParam("@ORGID", KDDbType.Int64, orgId));
            pars.Add(new SqlParam("@SDATE", KDDbType.DateTime, startTime.Date));
            pars.Add(new SqlParam("@EDATE", KDDbType.DateTime, endTime.AddDays(1).Date));
            return DBUtils.ExecuteScalar(ctx, strSql.ToString(), "0", pars.ToArray());
        }

        /// <summary>
        /// 今日到货数量
        /// </summary>
        public string GetPdtReceive(Context ctx, long orgId, DateTime startTime, DateTime endTime)
        {
            // The current day is taken from the server through ITimeService, not from the client's
            // clock.
            var service = Kingdee.BOS.App.ServiceHelper.GetService<ITimeService>();
            var currentTime = service.GetSystemDateTime(ctx);

            StringBuilder strSql = new StringBuilder();
            List<SqlParam> pars = new List<SqlParam>();
            // An order counts when a delivery entry falls on today (both sides compared as
            // YYYY-MM-DD text) and also inside the caller's window. If today lies outside the
            // window, the result is 0. Grouping by FID counts each order once, however many
            // entries deliver today.
            strSql.AppendFormat(@"SELECT COUNT(K.FID) FROM(SELECT T1.FID FROM T_PUR_POORDER T1
INNER JOIN T_PUR_POORDERENTRY T2 ON T1.FID = T2.FID 
INNER JOIN T_PUR_POORDERENTRY_D T3 ON T3.FENTRYID = T2.FENTRYID
WHERE FDOCUMENTSTATUS = 'C' AND (FMRPCLOSESTATUS='A' AND FMRPTERMINATESTATUS='A' AND FMRPFREEZESTATUS = 'A' AND FCLOSESTATUS='A' AND FCANCELSTATUS='A') 
AND TO_CHAR(FDeliveryDate,'YYYY-MM-DD') = TO_CHAR(@TODAY,'YYYY-MM-DD')
AND FPURCHASEORGID = @ORGID AND T3.FDELIVERYDATE >= @SDATE AND  T3.FDELIVERYDATE < @EDATE
GROUP BY T1.FID) K");
            // Only the date part is bound; the TO_CHAR comparison ignores the time of day anyway.
            pars.Add(new SqlParam("@TODAY", KDDbType.DateTime, currentTime.Date));
            pars.Add(new SqlParam("@ORGID", KDDbType.Int64, orgId));
            pars.Add(new SqlParam("@SDATE", KDDbType.DateTime, startTime.Date));
            pars.Add(new SqlParam("@EDATE", KDDbType.DateTime, endTime.AddDays(1).Date));
            return DBUtils.ExecuteScalar(ctx, strSql.ToString(), "0", pars.ToArray());
        }

        /// <summary>
        /// 今日到期订单数量
        /// </summary>
        public string GetOverDueOrder(Context ctx, long orgId, DateTime startTime, DateTime endTime)
        {
            // Server time again, so "today" is the same for every client.
            var service = Kingdee.BOS.App.ServiceHelper.GetService<ITimeService>();
            var currentTime = service.GetSystemDateTime(ctx);

            StringBuilder strSql = new StringBuilder();
            List<SqlParam> pars = new List<SqlParam>();
            // An order counts when any delivery date is before today's midnight, while the window
            // here filters on the order date T1.FDATE and not on the delivery date.
            strSql.AppendFormat(@"SELECT COUNT(K.FID) FROM(SELECT T1.FID FROM T_PUR_POORDER T1
INNER JOIN T_PUR_POORDERENTRY T2 ON T1.FID = T2.FID
INNER JOIN T_PUR_POORDERENTRY_D T3 ON T3.FENTRYID = T2.FENTRYID
WHERE FDOCUMENTSTATUS = 'C' AND (FMRPCLOSESTATUS='A' AND FMRPTERMINATESTATUS='A' AND FMRPFREEZESTATUS = 'A' AND FCLOSESTATUS='A' AND FCANCELSTATUS='A') 
AND T3.FDELIVERYDATE < @TODAY AND FPURCHASEORGID = @ORGID AND T1.FDATE >= @SDATE AND T1.FDATE < @EDATE
GROUP BY T1.FID) K");
            // Binding the truncated date makes "< @TODAY" exclude every delivery due today; those
            // are counted by GetPdtReceive instead.
            pars.Add(new SqlParam("@TODAY", KDDbType.DateTime, currentTime.Date));
            pars.Add(new SqlParam("@ORGID", KDDbType.Int64, orgId));
            pars.Add(new SqlParam("@SDATE", KDDbType.DateTime, startTime.Date));
            pars.Add(new SqlParam("@EDATE", KDDbType.DateTime, endTime.AddDays(1).Date));
            return DBUtils.ExecuteScalar(ctx, strSql.ToString(), "0", pars.ToArray());
        }

        /// <summary>
        /// 待办采购订单未审核数量
        /// </summary>
        public string GetUnAuditOrder(Context ctx, long orgId, DateTime startTime, DateTime endTime)
        {
            // Counts purchase orders in the three listed document statuses that are not cancelled,
            // by order date.
            StringBuilder strSql = new StringBuilder();
            List<SqlParam> pars = new List<SqlParam>();
            // The query reads only the header table, one row per order, so no grouping is needed.
            strSql.AppendFormat(@"SELECT COUNT(1) FROM T_PUR_POORDER 
WHERE ( FDocumentStatus = 'B' OR FDocumentStatus = 'D' OR FDocumentStatus = 'A' ) AND FCANCELSTATUS = 'A'
AND FPURCHASEORGID = @ORGID AND FDATE >= @SDATE AND FDATE < @EDATE");
            pars.Add(new SqlParam("@ORGID", KDDbType.Int64, orgId));
            pars.Add(new SqlParam("@SDATE", KDDbType.DateTime, startTime.Date));
            pars.Add(new SqlParam("@EDATE", KDDbType.DateTime, endTime.AddDays(1).Date));
            return DBUtils.ExecuteScalar(ctx, strSql.ToString(), "0", pars.ToArray());
        }

        /// <summary>
        /// 待办采购入库单未审核数量
        /// </summary>
        public string GetInOrder(Context ctx, long orgId, DateTime startTime, DateTime endTime)
        {
            // Counts receive bills that still have something left to put into stock.
            StringBuilder strSql = new StringBuilder();
            List<SqlParam> pars = new List<SqlParam>();
            // Inside the bracketed OR, an entry with FCHECKINCOMING '0' and status 'A' qualifies
            // on status alone. With '1' it also needs FINSTOCKQTY below FRECEIVEQTY +
            // FCSNRECEIVEQTY. For example, 10 received plus 2 in FCSNRECEIVEQTY against 8 in stock
            // qualifies, since 8 < 12. Grouping by FID counts each bill once.
            strSql.AppendFormat(
@"SELECT COUNT(K.FID) FROM(SELECT T1.FID FROM T_PUR_RECEIVE T1
INNER JOIN T_PUR_RECEIVEENTRY T2 ON T1.FID = T2.FID 
INNER JOIN T_PUR_RECEIVEENTRY_s T3 ON T3.FENTRYID = T2.FENTRYID
INNER JOIN T_PUR_RECEIVEENTRY_R T4 ON T4.FENTRYID = T2.FENTRYID
WHERE FDOCUMENTSTATUS = 'C' AND ((T2.FCHECKINCOMING = '0' AND FENTRYSTATUS = 'A') 
OR (T2.FCHECKINCOMING = '1' AND FENTRYSTATUS = 'A' AND T3.FINSTOCKQTY < FRECEIVEQTY + FCSNRECEIVEQTY))
AND FSTOCKORGID = @ORGID AND T1.FDATE >= @SDATE AND T1.FDATE < @EDATE
GROUP BY T1.FID) K");
            // The organisation compared is the stock organisation, not the purchase organisation
            // used by the order counters.
            pars.Add(new SqlParam("@ORGID", KDDbType.Int64, orgId));
            pars.Add(new SqlParam("@SDATE", KDDbType.DateTime, startTime.Date));
            pars.Add(new SqlParam("@EDATE", KDDbType.DateTime, endTime.AddDays(1).Date));
            return DBUtils.ExecuteScalar(ctx, strSql.ToString(), "0", pars.ToArray());
        }

        /// <summary>
        /// 本期应付申请组织金额
        /// </summary>
        public string GetCurrentPayable(Context ctx, long orgId, DateTime startTime, DateTime endTime)
        {
            // Sums FALLAMOUNT of payables in write-off status 'A' or 'B', for the settlement
            // organisation and the payable's date window.
            StringBuilder strSql = new StringBuilder();
            List<SqlParam> pars = new List<SqlParam>();
            strSql.AppendFormat(@"SELECT SUM(T2.FALLAMOUNT) FROM T_AP_PAYABLE T1
INNER JOIN T_AP_PAYABLEFIN T2 ON T1.FID = T2.FID
WHERE FDOCUMENTSTATUS = 'C' AND ( FWRITTENOFFSTATUS = 'A' OR FWRITTENOFFSTATUS = 'B')
AND FSETTLEORGID = @ORGID AND T1.FDATE >= @SDATE AND T1.FDATE < @EDATE");
            pars.Add(new SqlParam("@ORGID", KDDbType.Int64, orgId));
            pars.Add(new SqlParam("@SDATE", KDDbType.DateTime, startTime.Date));
            pars.Add(new SqlParam("@EDATE", KDDbType.DateTime, endTime.AddDays(1).Date));
            return DBUtils.ExecuteScalar(ctx, strSql.ToString(), "0", pars.ToArray());
        }

        /// <summary>
        /// 本期已到期未支付应付申请金额
        /// </summary>
        public string GetOverduePayable(Context ctx, long orgId, DateTime startTime, DateTime endTime)
        {
            // The server date bounds FENDDATE below.
            ITimeService service = Kingdee.BOS.App.ServiceHelper.GetService<ITimeService>();
            DateTime bePayDate = service.GetSystemDateTime(ctx);
            StringBuilder strSql = new StringBuilder();
            List<SqlParam> pars = new List<SqlParam>();
            // Narrows the GetCurrentPayable query to one bill type id and to payables whose
            // FENDDATE lies before today's midnight; the date window still applies to the payable
            // date.
            strSql.AppendFormat(@"SELECT SUM(T2.FALLAMOUNT) FROM T_AP_PAYABLE T1
INNER JOIN T_AP_PAYABLEFIN T2 ON T2.FID = T1.FID
WHERE FDOCUMENTSTATUS = 'C' AND FBillTypeID = 'a83c007f22414b399b0ee9b9aafc75f9' AND ( FWRITTENOFFSTATUS = 'A' OR FWRITTENOFFSTATUS = 'B') AND FENDDATE < @TODAY
AND FSETTLEORGID = @ORGID AND T1.FDATE >= @SDATE AND T1.FDATE < @EDATE ", bePayDate.Date);
            // @TODAY is the truncated server date, so an end date of today is not yet included.
            pars.Add(new SqlParam("@TODAY", KDDbType.DateTime, bePayDate.Date));
            pars.Add(new SqlParam("@ORGID", KDDbType.Int64, orgId));
            pars.Add(new SqlParam("@SDATE", KDDbType.DateTime, startTime.Date));
            pars.Add(new SqlParam("@EDATE", KDDbType.DateTime, endTime.AddDays(1).Date));
            return DBUtils.ExecuteScalar(ctx, strSql.ToString(), "0", pars.ToArray());
        }

        /// <summary>
        /// 待办采购退料申请数量
        /// </summary>
        public string GetPdtRefund(Context ctx, long orgId, DateTime startTime, DateTime endTime)
        {
            // Counts documents in T_PUR_MRB in status 'C' for the stock organisation in the
            // window.
            var service = Kingdee.BOS.App.ServiceHelper.GetService<ITimeService>();
            var currentTime = service.GetSystemDateTime(ctx);
            StringBuilder strSql = new StringBuilder();
            List<SqlParam> pars = new List<SqlParam>();
            // One row per bill in the header table, so COUNT(1) counts bills directly.
            strSql.AppendFormat(
@"SELECT COUNT(1) FROM T_PUR_MRB 
WHERE FDocumentStatus = 'C' AND FSTOCKORGID = @ORGID 
AND FDATE >= @SDATE AND FDATE < @EDATE ");
            pars.Add(new SqlParam("@ORGID", KDDbType.Int64, orgId));
            pars.Add(new SqlParam("@SDATE", KDDbType.DateTime, startTime.Date));
            pars.Add(new SqlParam("@EDATE", KDDbType.DateTime, endTime.AddDays(1).Date));
            return DBUtils.ExecuteScalar(ctx, strSql.ToString(), "0", pars.ToArray());
        }

        /// <summary>
        /// 待办到货检验不合格数量
        /// </summary>
        public string GetCheckUnkown(Context ctx, long orgId, DateTime startTime, DateTime endTime)
        {
            // Counts receive entries with a refused quantity above zero for the stock
            // organisation.
            var service = Kingdee.BOS.App.ServiceHelper.GetService<ITimeService>();
            var currentTime = service.GetSystemDateTime(ctx);
            StringBuilder strSql = new StringBuilder();
            List<SqlParam> pars = new List<SqlParam>();
            // There is no GROUP BY, so COUNT(1) counts entry rows, not bills. One bill with two
            // refused entries adds 2.
            strSql.AppendFormat(
@"SELECT COUNT(1) FROM T_PUR_RECEIVE T1
INNER JOIN T_PUR_RECEIVEENTRY T2 ON T1.FID = T2.FID
INNER JOIN T_PUR_RECEIVEENTRY_S T3 ON T2.FENTRYID = T3.FENTRYID
WHERE T1.FDOCUMENTSTATUS = 'C' AND T3.FREFUSEQTY > 0
AND T1.FSTOCKORGID = @ORGID AND T1.FDATE >= @SDATE AND T1.FDATE < @EDATE ");
            pars.Add(new SqlParam("@ORGID", KDDbType.Int64, orgId));
            pars.Add(new SqlParam("@SDATE", KDDbType.DateTime, startTime.Date));
            pars.Add(new SqlParam("@EDATE", KDDbType.DateTime, endTime.AddDays(1).Date));
            return DBUtils.ExecuteScalar(ctx, strSql.ToString(), "0", pars.ToArray());
        }

        /// <summary>
        /// 本期失效价格条目数量
        /// </summary>
        public string GetPriceInvalid(Context ctx, long orgId, DateTime startTime, DateTime endTime)
        {
            // Counts price list entries whose expiry date falls inside the window, from lists
            // created by the given organisation.
            var service = Kingdee.BOS.App.ServiceHelper.GetService<ITimeService>();
            var currentTime = service.GetSystemDateTime(ctx);
            StringBuilder strSql = new StringBuilder();
            List<SqlParam> pars = new List<SqlParam>();
            // Grouping by FENTRYID then counting gives the number of distinct entries; the header
            // filters are status 'C', FFORBIDSTATUS 'A' and FDISABLESTATUS 'B'.
            strSql.AppendFormat(
@"SELECT COUNT(K.FENTRYID) FROM(SELECT T2.FENTRYID FROM T_PUR_PRICELIST T1
INNER JOIN T_PUR_PRICELISTENTRY T2 ON T1.FID = T2.FID 
WHERE FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' AND FDISABLESTATUS = 'B'
AND FCREATEORGID = @ORGID AND T2.FEXPIRYDATE >= @SDATE AND T2.FEXPIRYDATE < @EDATE GROUP BY T2.FENTRYID) K");
            pars.Add(new SqlParam("@ORGID", KDDbType.Int64, orgId));
            pars.Add(new SqlParam("@SDATE", KDDbType.DateTime, startTime.Date));
            pars.Add(new SqlParam("@EDATE", KDDbType.DateTime, endTime.AddDays(1).Date));
            return DBUtils.ExecuteScalar(ctx, strSql.ToString(), "0", pars.ToArray());
        }

        /// <summary>
        /// 移动端-获取历史记录
        /// </summary>
        public MobConfig GetHisMobConfig(Context ctx, string code, long userId)
        {
            // Reads one saved mobile setting, keyed by code and user.
            MobConfig result = new MobConfig();
            // TOP 1 returns a single row. InsertHisMobConfig deletes before inserting, so a code
            // and user normally have one row at most.
            string strSql = @"SELECT TOP 1 FID,FUSERID,FCODE,FVALUE FROM T_SCM_MOBCONFIG WHERE FCODE = @FCODE AND FUSERID = @FUSERID";
            var pars = new List<SqlParam>{ new SqlParam("@FCODE", KDDbType.String, code),
                                            new SqlParam("@FUSERID", KDDbType.Int64, userId) };
            var dyCol = DBUtils.ExecuteDynamicObject(ctx,strSql, null, null, CommandType.Text, pars.ToArray());

            // Each column is converted to string to fill MobConfig, and the method returns null
            // when no row exists.
            if (dyCol != null && dyCol.Count > 0)
            {
                DynamicObject dy = dyCol.FirstOrDefault();
                result.Id = Convert.ToString(dy["FID"]);
                result.UserId = Convert.ToString(dy["FUSERID"]);
                result.Code = Convert.ToString(dy["FCODE"]);
                result.Value = Convert.ToString(dy["FVALUE"]);
                return result;
            }
            return null;
        }

        /// <summary>
        /// 移动端-插入历史记录
        /// </summary>
        public bool InsertHisMobConfig(Context ctx, MobConfig config)
        {
            // Replaces the user's setting for a code by deleting the old row first, which keeps
            // one row per code and user.
            string strSql = @"DELETE T_SCM_MOBCONFIG WHERE FCODE = @FCODE AND FUSERID = @FUSERID";
            var pars = new List<SqlParam>{ new SqlParam("@FCODE", KDDbType.String, config.Code),
                                            new SqlParam("@FUSERID", KDDbType.Int64, config.UserId)};
            // The delete's row count is not checked; a missing old row is normal.
            DBUtils.Execute(ctx, strSql, pars);

            // A fresh parameter list is built for the insert; the delete's list is not reused.
            pars = new List<SqlParam> {
                                        new SqlParam("@FUSERID", KDDbType.Int64, config.UserId),
                                        new SqlParam("@FCODE", KDDbType.String, config.Code),
                                        new SqlParam("@FVALUE", KDDbType.String, ObjectUtils.IsNullOrEmptyOrWhiteSpace(config.Value) ? string.Empty : config.Value),
            };
            strSql = @"INSERT INTO T_SCM_MOBCONFIG(FUSERID,FCODE,FVALUE) VALUES(@FUSERID,@FCODE,@FVALUE)";
            var result = DBUtils.Execute(ctx, strSql, pars);
            // Success means exactly one row was inserted.
            if (result != 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 根据单据内码获取到流程信息（流程流转过程中，即是审批中状态）
        /// </summary>
        public DynamicObjectCollection GetWorkFlowData(Context ctx, string billFormId, long billId)
        {
            // Returns the workflow process instances linked to one bill.
            StringBuilder strSql = new StringBuilder();
            List<SqlParam> pars = new List<SqlParam>();
            // Instances are matched by the bill's key value and form id. Those with FSTATUS '4'
            // are left out, and the newest come first through ORDER BY FCREATETIME DESC, so a
            // caller reading the first row gets the latest instance.
            strSql.AppendFormat(
@"SELECT PIBIMAP.FPROCINSTID,PROCINST.FSTATUS FROM T_WF_PIBIMAP PIBIMAP
INNER JOIN T_WF_PROCINST PROCINST ON PROCINST.FPROCINSTID = PIBIMAP.FPROCINSTID
WHERE PIBIMAP.FKEYVALUE=@FID AND PIBIMAP.FOBJECTTYPEID=@BILLFORMID AND PROCINST.FSTATUS <> '4' ORDER BY FCREATETIME DESC");
            pars.Add(new SqlParam("@FID", KDDbType.Int64, billId));
            pars.Add(new SqlParam("@BILLFORMID", KDDbType.String, billFormId));
            return DBUtils.ExecuteDynamicObject(ctx, strSql.ToString(), null, null, CommandType.Text, pars.ToArray());
        }

        /// <summary>
        /// 修改常用物料(不存在，则新增，否则，删除)
        /// </summary>
        /// <param name="isNew">true:新增 false：删除</param>
        public bool ModifyFavoriteMaterial(Context ctx, long materialId, DateTime favTime, bool isNew)
        {
            // Adds or removes a favourite material for the current user in the context's current
            // organisation; FFAVTYPE '0' marks materials.
            int result = 0;
            List<SqlObject> sqlList = new List<SqlObject>();
            StringBuilder strSql = new StringBuilder();
            SqlObject sql;
            // The delete always runs first, so adding an existing favourite replaces it instead of
            // duplicating it, and removing one that is absent does nothing.
            string sqlDelete = @"DELETE T_PUR_MOBFAV WHERE FORGID = @DelOrgId AND FUSERID = @DelUserId AND FFAVID=@DelMaterialId AND FFAVTYPE = '0'";
            var pars = new List<SqlParam> {
                                            new SqlParam("@DelOrgId", KDDbType.Int64,  ctx.CurrentOrganizationInfo.ID),
                                            new SqlParam("@DelUserId", KDDbType.Int64, ctx.UserId),
                                            new SqlParam("@DelMaterialId", KDDbType.Int64,materialId)
                                          };
            sql = new SqlObject(sqlDelete, pars);
            sqlList.Add(sql);
            if (isNew)
            {
                IDBService m_DBService = Kingdee.BOS.App.ServiceHelper.GetService<IDBService>();
                // A new row id is taken from the table's sequence, one value requested.
                long fid = m_DBService.GetSequenceInt64(ctx, "T_PUR_MOBFAV", 1).FirstOrDefault();
                //插入一条新数据
                sql = new SqlObject(@" INSERT INTO T_PUR_MOBFAV(FID,FORGID,FUSERID,FFAVID,FFAVTYPE,FDATE) VALUES(@FId,@FOrgId,@FUserId,@FMaterialId,'0',@FDATE)",
                                        new List<SqlParam> { 
                                        new SqlParam("@FId", KDDbType.Int64, fid),
                                        new SqlParam("@FOrgId", KDDbType.Int64, ctx.CurrentOrganizationInfo.ID),
                                        new SqlParam("@FUserId", KDDbType.Int64, ctx.UserId),
                                        new SqlParam("@FMaterialId", KDDbType.Int64, materialId),
                                        new SqlParam("FDATE", KDDbType.DateTime,favTime) });
                // Delete and insert are sent together in one ExecuteBatch call.
                sqlList.Add(sql);
            }
            // ExecuteBatch's result only decides success when a row is being added.
            result = DBUtils.ExecuteBatch(ctx, sqlList);
            // Removal is reported as success regardless of how many rows the delete removed.
            if (!isNew)
            {
                result = 1;
            }
            return result > 0;
        }

        /// <summary>
        /// 获取常用物料
        /// </summary>
        public DynamicObjectCollection GetFavoriteMaterial(Context ctx, List<long> orgList = null)
        {
            // FFAVTYPE = 0 表明这条的是常用物料
            string strSql = @"SELECT FFAVID,FORGID FROM T_PUR_MOBFAV TSM WHERE FUSERID = @UserId AND FFAVTYPE = '0' 
AND EXISTS (SELECT 1 FROM TABLE(fn_StrSplit(@OrgId, ',',1)) B WHERE B.FID = TSM.FORGID) ";
            // A null list falls back to the context's current organisation. An empty list is
            // passed through as is and is not replaced.
            if (orgList == null)
            {
                orgList = new List<long>();
                orgList.Add(ctx.CurrentOrganizationInfo.ID);
            }
            // The org ids go in as an id table; the EXISTS against fn_StrSplit keeps favourites
            // from any listed organisation.
            var pars = new SqlParam[]{
                                        new SqlParam("@UserId", KDDbType.Int64, ctx.UserId),
                                        new SqlParam("@OrgId", KDDbType.udt_inttable, orgList.ToArray())};
            // Each row gives the material id (FFAVID) and the organisation it was marked in, for
            // the current user.
            return DBUtils.ExecuteDynamicObject(ctx, strSql, null, null, CommandType.Text, pars);
        }

        /// <summary> 
        /// 获取热搜历史记录
        /// </summary>
        public DynamicObjectCollection GetAllHotHistroy(Context ctx, string formId, int count)
        {
            // count is formatted into TOP as a number. Rows are grouped by search text and ordered
            // by the largest FID per text, ids that InsertIntoHistory takes from the table's
            // sequence.
            string strSql = string.Format(@"SELECT TOP {0} FSEARCHTEXT,MAX(FID) AS NUM FROM T_SCM_MOBSEARCHHISTORY WHERE FFORMID = @FFORMID AND FUSERID =@FUSERID GROUP BY FSEARCHTEXT ORDER BY NUM DESC", count);
            List<SqlParam> pars = new List<SqlParam>();
            pars.Add(new SqlParam("@FFORMID", KDDbType.String, formId));
            pars.Add(new SqlParam("@FUSERID", KDDbType.Int64, ctx.UserId));
            // Only the current user's history for the given form is returned.
            return DBUtils.ExecuteDynamicObject(ctx, strSql, null, null, CommandType.Text, pars.ToArray());
        }

        /// <summary>
        /// 删除当前用户在当前表单下的搜索记录
        /// </summary>
        public bool DeleteSearchHistroy(Context ctx, string formId)
        {
            // Clears all of the current user's search texts for one form.
            var pars = new SqlParam[]{
                                        new SqlParam("@FUSERID",KDDbType.Int64,ctx.UserId),
                                        new SqlParam("@FFORMID", KDDbType.String, formId)};
            string strSql = "DELETE T_SCM_MOBSEARCHHISTORY WHERE FUSERID = @FUSERID AND FFORMID = @FFORMID";
            // False when nothing was deleted, including a user with no history for that form.
            return DBUtils.Execute(ctx, strSql, pars) > 0;
        }

        /// <summary>
        /// 插入历史表
        /// </summary>
        public bool InsertIntoHistory(Context ctx, string searchText, string formId)
        {
            // Blank or whitespace text is not stored, and the database is not touched.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(searchText))
            {
                return false;
            }
            int result = 0;
            // Delete and insert share one transaction scope: both commit together at Complete, and
            // an exception before Complete leaves neither applied.
            using (KDTransactionScope scope = new KDTransactionScope(TransactionScopeOption.Required))
            {
                List<SqlParam> pars = new List<SqlParam>();
                pars.Add(new SqlParam("@FUSERID", KDDbType.Int64, ctx.UserId));
                pars.Add(new SqlParam("@FSEARCHTEXT", KDDbType.String, searchText));
                pars.Add(new SqlParam("@FFORMID", KDDbType.String, formId));
                // Removing the same text first keeps one row per user, form and text. A repeated
                // search gets a new FID, which moves it to the top of GetAllHotHistroy's order.
                string strSql = "DELETE T_SCM_MOBSEARCHHISTORY WHERE FUSERID = @FUSERID AND FSEARCHTEXT = @FSEARCHTEXT AND FFORMID = @FFORMID";
                DBUtils.Execute(ctx, strSql, pars);

                // The parameter list is emptied and refilled for the insert, which needs @FID in
                // addition.
                pars.Clear();

                IDBService m_DBService = Kingdee.BOS.App.ServiceHelper.GetService<IDBService>();
                long fid = m_DBService.GetSequenceInt64(ctx, "T_SCM_MOBSEARCHHISTORY", 1).FirstOrDefault();
                strSql = "INSERT INTO T_SCM_MOBSEARCHHISTORY(FID,FSEARCHTEXT,FUSERID,FFORMID) VALUES(@FID,@FSEARCHTEXT,@FUSERID,@FFORMID)";
                pars.Add(new SqlParam("@FID", KDDbType.Int64, fid));
                pars.Add(new SqlParam("@FUSERID", KDDbType.Int64, ctx.UserId));
                pars.Add(new SqlParam("@FSEARCHTEXT", KDDbType.String, searchText));
                pars.Add(new SqlParam("@FFORMID", KDDbType.String, formId));
                result = DBUtils.Execute(ctx, strSql, pars);

                // Without Complete, disposing the scope would roll back both statements.
                scope.Complete();
            }
            // Checked after the scope ends, so the result reflects the committed insert.
            if (result != 1)
            {
                return false;
            }
            return true;

        }

        /// <summary>
        /// 获取物料可用单位
        /// </summary>
        public DynamicObjectCollection GetMatUnitCollection(Context ctx, long materialId)
        {
            // Lists usable units of a material: approved units that are not forbidden and have a
            // conversion path to the material's base unit. The first EXISTS branch chains a
            // general rate (FMATERIALID 0) into a rate defined for any material sharing the given
            // material's FMASTERID. The second branch needs only a general rate straight to the
            // base unit. The locale and material id are formatted into the text as numbers.
            string sql = string.Format(
                 @"SELECT T0.FNUMBER FNUMBER,
               T0_L.FNAME FNAME,
               T0.FISBASEUNIT FISBASEUNIT,
               T0.FDOCUMENTSTATUS FDOCUMENTSTATUS,
               T0.FFORBIDSTATUS FFORBIDSTATUS,
               T0.FPRECISION FPRECISION,
               T0.FUNITID FUNITID,
               T0.FMASTERID FMASTERID
          FROM T_BD_UNIT T0
          INNER JOIN T_BD_UNIT_L T0_L
            ON (T0.FUNITID = T0_L.FUNITID AND T0_L.FLOCALEID = {0})
         WHERE ((EXISTS
                (SELECT TOP 1 1
                    FROM T_BD_UNITCONVERTRATE T
                   INNER JOIN (SELECT FBASEUNITID
                               FROM T_BD_MATERIALBASE
                               WHERE FMATERIALID = {1}) T2
                      ON T.FDESTUNITID = T2.FBASEUNITID
                   INNER JOIN T_BD_MATERIAL TM
                      ON (T.FMATERIALID = TM.FMATERIALID AND
                         TM.FMASTERID IN (SELECT FMASTERID FROM T_BD_MATERIAL WHERE FMATERIALID = {1}))
                   INNER JOIN T_BD_UNITCONVERTRATE T3
                      ON (T3.FDESTUNITID = T.FCURRENTUNITID AND
                         T3.FMATERIALID = 0)
                   WHERE T0.FUNITID = T3.FCURRENTUNITID
                  UNION
                  SELECT TOP 1 1
                    FROM T_BD_UNITCONVERTRATE V
                   INNER JOIN (SELECT FBASEUNITID
                                 FROM T_BD_MATERIALBASE
                                WHERE FMATERIALID = {1}) V2
                      ON (V.FDESTUNITID = V2.FBASEUNITID AND V.FMATERIALID = 0)
                   WHERE T0.FUNITID = V.FCURRENTUNITID) AND
                (T0.FDOCUMENTSTATUS = 'C' AND T0.FFORBIDSTATUS = 'A')) AND
               T0.FFORBIDSTATUS = 'A')", ctx.UserLocale.LCID, materialId);
            // The SQL has no parameters, so an empty array is passed.
            List<SqlParam> parameters = new List<SqlParam>();
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, parameters.ToArray());
        }

        /// <summary>
        /// 物料Id和MasterId的对应关系
        /// </summary>
        public Dictionary<long, long> GetMaterialMasterId(Context ctx, List<long> materialIds)
        {
            // Maps each material id to its FMASTERID; ids missing from T_BD_MATERIAL are simply
            // absent from the result.
            Dictionary<long, long> result = new Dictionary<long, long>();
            string strSql = @"SELECT DISTINCT FMATERIALID,FMASTERID FROM T_BD_MATERIAL TBM WHERE EXISTS (SELECT 1 FROM TABLE(fn_StrSplit(@FMATERIALID, ',',1)) B WHERE B.FID = TBM.FMATERIALID)";
            List<SqlParam> parameters = new List<SqlParam>();
            // Duplicate ids are removed before binding them as an id table.
            parameters.Add(new SqlParam("FMATERIALID", KDDbType.udt_inttable, materialIds.Distinct().ToArray()));
            // The reader is disposed by the using block once every row is read.
            using (IDataReader rd = DBUtils.ExecuteReader(ctx, strSql, parameters))
            {
                while (rd.Read())
                {
                    long fid = Convert.ToInt64(rd["FMATERIALID"]);
                    long masterId = Convert.ToInt64(rd["FMASTERID"]);
                    result.Add(fid, masterId);
                }
            }
            return result;
        }

        /// <summary>
        /// 常用供应商
        /// </summary>
        public List<long> GetCommonSuppliers(Context ctx, long orgId, DateTime startTime, DateTime endTime)
        {
            // Gathers suppliers used by the organisation in the window from four kinds of
            // documents.
            List<long> resultList = new List<long>();
            // The list is seeded with 0, so the result is never empty and always contains 0.
            resultList.Add(0);
            string strSql = string.Empty;
            // Unlike the home-page counters, the bounds are used as given, with no truncation and
            // with both ends inclusive (<=), so the time of day in endTime matters.
            List<SqlParam> pars = new List<SqlParam> {  new SqlParam("FORGID", KDDbType.Int64, orgId) ,
                                                        new SqlParam("FSTARTTIME", KDDbType.DateTime, startTime),
                                                        new SqlParam("FENDTIME", KDDbType.DateTime, endTime)
                                                        };
            strSql = @" SELECT FSUPPLIERID FROM t_PUR_POOrder WHERE FPURCHASEORGID = @FORGID AND FDATE >= @FSTARTTIME AND FDATE <= @FENDTIME ";
            using (IDataReader rd = DBUtils.ExecuteReader(ctx, strSql, pars))
            {
                while (rd.Read())
                {
                    resultList.Add(Convert.ToInt64(rd["FSUPPLIERID"]));
                }
            }

            // Suggested suppliers from requisition entries are matched on the entry's purchase
            // organisation, not on the requisition header.
            strSql = @" SELECT b.FSUGGESTSUPPLIERID FROM T_PUR_Requisition a
                     INNER JOIN T_PUR_ReqEntry b ON b.FID = a.FID 
                     INNER JOIN T_PUR_ReqEntry_S c ON c.FENTRYID = b.FENTRYID 
                     WHERE c.FPURCHASEORGID = @FORGID AND a.FAPPLICATIONDATE >= @FSTARTTIME AND a.FAPPLICATIONDATE <= @FENDTIME ";
            using (IDataReader rd = DBUtils.ExecuteReader(ctx, strSql, pars))
            {
                while (rd.Read())
                {
                    resultList.Add(Convert.ToInt64(rd["FSUGGESTSUPPLIERID"]));
                }
            }

            // Receive bills and in-stock bills match on the stock organisation.
            strSql = @" SELECT FSUPPLIERID FROM T_PUR_RECEIVE WHERE FSTOCKORGID = @FORGID AND FDATE >= @FSTARTTIME AND FDATE <= @FENDTIME ";
            using (IDataReader rd = DBUtils.ExecuteReader(ctx, strSql, pars))
            {
                while (rd.Read())
                {
                    resultList.Add(Convert.ToInt64(rd["FSUPPLIERID"]));
                }
            }

            strSql = @" SELECT FSUPPLIERID FROM T_STK_INSTOCK WHERE FSTOCKORGID = @FORGID AND FDATE >= @FSTARTTIME AND FDATE <= @FENDTIME ";
            using (IDataReader rd = DBUtils.ExecuteReader(ctx, strSql, pars))
            {
                while (rd.Read())
                {
                    resultList.Add(Convert.ToInt64(rd["FSUPPLIERID"]));
                }
            }

            // Distinct removes suppliers found in several sources or many times; the seeded 0
            // stays.
            return resultList.Distinct().ToList();
        }

        /// <summary>
        /// 获取常用供应商
        /// </summary>
        public List<long> GetFavSuppliers(Context ctx, long orgId)
        {
            // Favourite suppliers are rows of FFAVTYPE '1' for this organisation and user.
            List<long> resultList = new List<long>();
            // Seeded with 0 as in GetCommonSuppliers, so the result is never empty.
            resultList.Add(0);
            string strSql = @"select FFAVID from T_PUR_MOBFAV where FORGID = @FORGID and FUSERID = @FUSERID and FFAVTYPE = '1'";
            List<SqlParam> pars = new List<SqlParam> {  new SqlParam("FORGID", KDDbType.Int64, orgId) ,
                                                        new SqlParam("FUSERID", KDDbType.Int64, ctx.UserId),
                                                        };
            using (IDataReader rd = DBUtils.ExecuteReader(ctx, strSql, pars))
            {
                while (rd.Read())
                {
                    resultList.Add(Convert.ToInt64(rd["FFAVID"]));
                }
            }

            return resultList.Distinct().ToList();
        }

        /// <summary>
        /// 修改常用供应商
        /// </summary>
        /// <returns></returns>
        public bool ModifyFavSuppliers(Context ctx, long orgId, long supplierId, DateTime favTime, bool isNew)
        {
            // Works like ModifyFavoriteMaterial but for suppliers (FFAVTYPE '1'), with the
            // organisation passed in instead of taken from the context.
            int result = 0;
            List<SqlObject> sqlList = new List<SqlObject>();
            string strSql = @"Delete from T_PUR_MOBFAV where FORGID = @FORGID and FUSERID = @FUSERID and FFAVID = @FSUPPLIERID and FFAVTYPE = '1'";
            List<SqlParam> pars = new List<SqlParam> {  new SqlParam("FORGID", KDDbType.Int64, orgId) ,
                                                        new SqlParam("FUSERID", KDDbType.Int64, ctx.UserId),
                                                        new SqlParam("FSUPPLIERID", KDDbType.Int64, supplierId)
                                                        };

            // The delete is always queued, so adding twice keeps a single row and removing a
            // missing one does nothing.
            sqlList.Add(new SqlObject(strSql, pars));
            if (isNew)
            {
                IDBService m_DBService = Kingdee.BOS.App.ServiceHelper.GetService<IDBService>();
                // One sequence value becomes the new row's FID.
                long fid = m_DBService.GetSequenceInt64(ctx, "T_PUR_MOBFAV", 1).FirstOrDefault();
                strSql = @"Insert into T_PUR_MOBFAV(FID,FORGID,FUSERID,FFAVID,FFAVTYPE,FDATE) values (@FID,@FORGID,@FUSERID,@FFAVID,'1',@FDATE)";
                pars = new List<SqlParam>() {
                                            new SqlParam("FID", KDDbType.Int64, fid) ,
                                            new SqlParam("FORGID", KDDbType.Int64, orgId) ,
                                            new SqlParam("FUSERID", KDDbType.Int64, ctx.UserId),
                                            new SqlParam("FFAVID", KDDbType.Int64, supplierId),
                                            new SqlParam("FDATE", KDDbType.DateTime,favTime) };

                sqlList.Add(new SqlObject(strSql, pars));
            }
            // Both statements run in one ExecuteBatch call.
            result = DBUtils.ExecuteBatch(ctx, sqlList);
            // Removal always reports success. Adding succeeds when the batch returns a positive
            // count.
            if (!isNew)
            {
                result = 1;
            }
            if (result <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取经常采购中物料的数据
        /// </summary>
        public string GetUsedBuyMaterialTableName(Context ctx, long orgId, DateTime startTime, DateTime endTime)
        {
            // 产生临时表
            IDBService m_BDService = ServiceHelper.GetService<IDBService>();
            // The name comes from the platform's temporary-table service; the table is created and
            // filled here, and its name is returned for the caller to read from.
            string tableName = m_BDService.CreateTemporaryTableName(ctx);
            List<SqlObject> sqlList = new List<SqlObject>();
            string strSql = string.Format(@"CREATE TABLE {0} (FID INT ,FLASTCREATEDATE DATETIME)", tableName);
            sqlList.Add(new SqlObject(strSql, new List<SqlParam>()));

            // For each material in requisitions of the applying organisation or orders of the
            // purchase organisation, stores its latest creation date in the window. UNION drops
            // identical material and date pairs, and MAX keeps the newest, so each material
            // appears once. FID holds the material id.
            strSql = string.Format(@"INSERT INTO {0} (FID,FLASTCREATEDATE) SELECT FID,MAX(FLASTCREATEDATE) FROM (
SELECT FMATERIALID FID,FCREATEDATE FLASTCREATEDATE FROM T_PUR_REQUISITION TSO
INNER JOIN T_PUR_REQENTRY TSOE ON TSO.FID = TSOE.FID WHERE FAPPLICATIONORGID = @FORGID 
AND FCREATEDATE >= @STARTTIME AND FCREATEDATE < @ENDTIME
UNION 
SELECT FMATERIALID FID,FCREATEDATE FLASTCREATEDATE FROM T_PUR_POORDER TSO
INNER JOIN T_PUR_POORDERENTRY TSOE ON TSO.FID = TSOE.FID WHERE FPURCHASEORGID = @FORGID1 
AND FCREATEDATE >= @STARTTIME1 AND FCREATEDATE < @ENDTIME1
) UT GROUP BY FID ", tableName);
            // Each half of the UNION gets its own copies of the parameters, with a 1 suffix on the
            // second set.
            List<SqlParam> pars = new List<SqlParam>();
            pars.Add(new SqlParam("@FORGID", KDDbType.Int64, orgId));
            pars.Add(new SqlParam("@STARTTIME", KDDbType.DateTime, startTime));
            pars.Add(new SqlParam("@ENDTIME", KDDbType.DateTime, endTime));
            pars.Add(new SqlParam("@FORGID1", KDDbType.Int64, orgId));
            pars.Add(new SqlParam("@STARTTIME1", KDDbType.DateTime, startTime));
            pars.Add(new SqlParam("@ENDTIME1", KDDbType.DateTime, endTime));
            sqlList.Add(new SqlObject(strSql, pars));
            // CREATE and INSERT run in one batch, in list order, so the table exists before it is
            // filled.
            DBUtils.ExecuteBatch(ctx, sqlList);
            return tableName;
        }

        /// <summary>
        /// 根据当前用户获取相关的人员Id
        /// </summary>
        /// <returns></returns>
        public long GetApplicantIdByUserId(Context ctx)
        {
            // The staff record is found through the user's FLINKOBJECT, matched to the staff
            // FPERSONID.
            string strSql = @"SELECT TBS.FSTAFFID FROM T_SEC_USER TSU
                       INNER JOIN T_BD_STAFF TBS ON TSU.FLINKOBJECT = TBS.FPERSONID AND TSU.FUSERID = @FUSERID";
            List<SqlParam> pars = new List<SqlParam>();
            pars.Add(new SqlParam("@FUSERID", KDDbType.Int64, ctx.UserId));
            DynamicObjectCollection dyCol = DBUtils.ExecuteDynamicObject(ctx, strSql, null, null, CommandType.Text, pars.ToArray());
            // A user with no linked staff record yields 0.
            if (dyCol == null || dyCol.Count <= 0)
            {
                return 0;
            }
            // With several staff rows for the same person, the first distinct FSTAFFID in returned
            // order is used.
            return dyCol.Select(x => { return Convert.ToInt64(x["FSTAFFID"]); }).Distinct().FirstOrDefault();
        }

        /// <summary>
        /// 获取物料组中的物料信息
        /// 最好是需要传入获取物料的group中的parentId，根据传入的parentId获取所有的子物料组的详细信息
        /// </summary>
        /// <param name="parentId">传入的父物料组的Id，如果小于等于0，则获取所有的物料组的信息</param>
        public DynamicObjectCollection GetMaterialGroup(Context ctx, long parentId)
        {
            // The locale id is bound as a parameter here, unlike the formatted locale in the
            // organisation queries.
            List<SqlParam> pars = new List<SqlParam>();
            pars.Add(new SqlParam("@FLOCID", KDDbType.Int64, ctx.UserLocale.LCID));
            StringBuilder strSql = new StringBuilder();

            strSql.Append(" SELECT TBM.FID,TBM.FNUMBER,TBM.FPARENTID,TBML.FNAME,TBM.FFULLPARENTID FROM T_BD_MATERIALGROUP TBM");
            strSql.Append(" INNER JOIN T_BD_MATERIALGROUP_L TBML ON TBM.FID = TBML.FID AND TBML.FLOCALEID = @FLOCID WHERE 1=1");

            // Zero or a negative parentId returns every material group.
            if (parentId > 0)
            {
                strSql.Append(" AND FFULLPARENTID LIKE @FPARENTID ");
                // The id is matched as text anywhere in FFULLPARENTID; parentId 12 becomes the
                // pattern "%12%".
                pars.Add(new SqlParam("@FPARENTID", KDDbType.String, string.Format("%{0}%", parentId)));
            }
            // Results are ordered by group id in ascending order.
            strSql.Append("  ORDER BY FID ASC");
            return DBUtils.ExecuteDynamicObject(ctx, strSql.ToString(), null, null, CommandType.Text, pars.ToArray());
        }
    }
}
