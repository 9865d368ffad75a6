/*
 * Provides the stock workbench with warning counts and with a cutoff date for stock organizations.
 * Each of the four count methods creates its own warning data service for ctx and returns that
 * service's count. A null args, or a KDException raised by the service, is logged and returned as
 * -1. GetStockOrgAcctLastCloseDate reads each organization's latest close date and falls back to
 * the stock start date for organizations that have none. It returns the earliest date found. No
 * state is shared between calls.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.SCM.App.Core.Warn;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core.Business.Args;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.SCM.App.Core
{
    public class StockWarnService : IStockWarnService
    {
        public long GetShelfLiftWarnCount(Context ctx, WarnSchemeArgs args)
        {
            // A null args and a caught KDException both yield -1, so a caller cannot tell them
            // apart from the result alone. Exception types other than KDException are not caught
            // and propagate.
            if (args == null)
            {
                Logger.Info("STK", ResManager.LoadKDString("库存工作台保质期预警获取库存数据异常:参数为空", "004001000039052", SubSystemType.SCM));
                return -1;
            }
            ShelfLiftWarnDataService liftWarnDataService = new ShelfLiftWarnDataService(ctx);
            // The initial -1 is what gets returned when GetWarnDataCount throws a KDException,
            // because the catch block only logs.
            long count =-1;
            try
            {
                count = liftWarnDataService.GetWarnDataCount(args);
            }
            catch (KDException kd)
            {
                Logger.Error("STK", ResManager.LoadKDString("库存工作台保质期预警获取库存数据异常", "004001000039053", SubSystemType.SCM), kd);
            }
            return count;
        }
        public long GetSafeStockWarnCount(Context ctx, WarnSchemeArgs args)
        {
            if (args == null)
            {
                Logger.Info("STK", ResManager.LoadKDString("库存工作台安全库存预警获取库存数据异常:参数为空", "004001000039054", SubSystemType.SCM));
                return -1;
            }
            SafeStockWarnDataService safeStock = new SafeStockWarnDataService(ctx);
            long count = -1;
            try
            {
                count = safeStock.GetWarnDataCount(args);
            }
            catch (KDException kd)
            {
                Logger.Error("STK", ResManager.LoadKDString("库存工作台安全库存预警获取库存数据异常", "004001000039055", SubSystemType.SCM), kd);
            }
            return count;
        }
        public long GetMinusInvWarnData(Context ctx, WarnSchemeArgs args)
        {
            if (args == null)
            {
                Logger.Info("STK", ResManager.LoadKDString("库存工作台负库存预警获取负库存数据异常:参数为空", "004001000039056", SubSystemType.SCM));
                return -1;
            }
            MinusInvWarnDataService minusInv = new MinusInvWarnDataService(ctx);
            long count = -1;
            try
            {
                count = minusInv.GetWarnDataCount(args);
            }
            catch (KDException kd)
            {
                Logger.Error("STK", ResManager.LoadKDString("库存工作台负库存预警获取负库存数据异常", "004001000039057", SubSystemType.SCM), kd);
            }
            return count;
        }
        /// <summary>
        /// 根据维度获取关键字段
        /// </summary>
        /// <param name="Filed"></param>
        /// <returns></returns>
        private string GetGroupByString(string Filed)
        {
            string fileds = null;
            // ToUpper makes the match case-insensitive, so "finventory" selects the full inventory
            // column list. Any other value, including an empty string, falls back to FMATERIALID
            // alone.
            switch (Filed.ToUpper())
            {
                case "FMATERIAL":
                    fileds = "FMATERIALID";
                    break;
                case "FINVENTORY":
                    // The inventory dimension groups by sixteen columns, from material and
                    // organization through lot, production date and expiry date.
                    fileds = " FMATERIALID,FSTOCKORGID,FKEEPERTYPEID,FKEEPERID,FOWNERTYPEID,FOWNERID,FSTOCKID,FSTOCKLOCID,FAUXPROPID,FSTOCKSTATUSID,FLOT,FBOMID,FMTONO,FPROJECTNO,FPRODUCEDATE,FEXPIRYDATE ";
                    break;
                default:
                    fileds = "FMATERIALID";
                    break;
            }
            return fileds;
        }
        public long GetNegativeWarnCount(Context ctx, WarnSchemeArgs args, out string dateTime)
        {
            // The out parameter must be assigned on the null-args path. If the service throws a
            // KDException, dateTime keeps whatever the service had written before the throw,
            // otherwise this empty string.
            dateTime = "";
            if (args == null)
            {
                Logger.Info("STK", ResManager.LoadKDString("库存工作台负结余预警获取预警方案:参数为空", "004001000039058", SubSystemType.SCM));
                return -1;
            }
            StockNegativeWarnDataService negativeInv = new StockNegativeWarnDataService(ctx);
            long count = -1;
            try
            {
                count = negativeInv.GetWarnDataCount(args, out dateTime);
            }
            catch (KDException kd)
            {
                Logger.Error("STK", ResManager.LoadKDString("库存工作台负结余预警获取后台执行计划数据异常", "004001000039059", SubSystemType.SCM), kd);
            }

            return count;
        }
        /// <summary>
        /// 取库存组织结账日期，无结账日期时取库存启用日期，返回其中最小者。
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgIds">库存组织集合</param>
        /// <returns>不存在时返回最小值</returns>
        public DateTime GetStockOrgAcctLastCloseDate(Context ctx, List<long> orgIds)
        {
            // A null or empty list returns DateTime.MinValue without touching the database.
            if (orgIds == null || !orgIds.Any())
            {
                return DateTime.MinValue;
            }
            Dictionary<long, DateTime> orgToCloseDate = new Dictionary<long, DateTime>();
            // The ids go in as one UDT array that fn_StrSplit turns into rows for the join. The
            // cardinality hint receives the distinct id count. MAX with GROUP BY yields one row
            // per organization.
            string sqlStr = string.Format(@" SELECT FORGID ,MAX(FCLOSEDATE) AS FCLOSEDATE FROM T_STK_CLOSEPROFILE T1
                            INNER JOIN (select /*+ cardinality(b {0})*/ fid from table(fn_StrSplit(@FID,',',1)) b) T2
                                         ON T1.FORGID = T2.FID 
                            WHERE T1.FCATEGORY = @Categary GROUP BY FORGID ", orgIds.Distinct().Count());
            List<SqlParam> param = new List<SqlParam> {
                    new SqlParam("@Categary", KDDbType.AnsiString, "STK"),
                    new SqlParam("@FID", KDDbType.Udt, orgIds.Distinct().ToArray())
            };
            //1、从T_STK_CLOSEPROFILE取库存组织的结账日期
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sqlStr, param))//执行SQL
            {
                while (reader.Read())
                {
                    // The Contains check keeps Add from throwing if the same FORGID comes back
                    // twice.
                    if(!orgToCloseDate.Keys.Contains(Convert.ToInt64(reader["FORGID"])))
                    orgToCloseDate.Add(Convert.ToInt64( reader["FORGID"]), Convert.ToDateTime(reader["FCLOSEDATE"]));
                }
            }
            // These are the requested organizations with no close date. For them the stock start
            // date is tried next.
            List<long> orgIdsNeeded = orgIds.Where(p => !orgToCloseDate.Keys.Contains(p)).ToList();
            //2、从T_BAS_SYSTEMPROFILE中取
            if (!orgIdsNeeded.Any())
            {
                // When every organization has a close date, the earliest one wins. For example, if
                // org A closed later than org B, B's date is returned.
                return orgToCloseDate.Values.Min();
            }
            // This query reads the start date for all requested organizations again. The guard on
            // insertion below keeps any close date found in step 1 ahead of a start date.
            sqlStr = string.Format(@" SELECT FORGID ,FVALUE AS FCLOSEDATE FROM T_BAS_SYSTEMPROFILE T1
                            INNER JOIN (select /*+ cardinality(b {0})*/ fid from table(fn_StrSplit(@FID,',',1)) b) T2
                                         ON T1.FORGID = T2.FID 
                            WHERE T1.FCATEGORY = @Categary  AND  FKEY=@Key  ", orgIds.Distinct().Count());
            // The parameter list is reused, so @Categary is still "STK" and @FID is the same id
            // array. Only @Key is new.
            param.Add(new SqlParam("@Key", KDDbType.AnsiString, "STARTSTOCKDATE"));
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sqlStr, param))//执行SQL
            {
                while (reader.Read())
                {
                    if (!orgToCloseDate.Keys.Contains(Convert.ToInt64(reader["FORGID"])))
                        orgToCloseDate.Add(Convert.ToInt64(reader["FORGID"]), Convert.ToDateTime(reader["FCLOSEDATE"]));
                }
            }
            // Min on an empty collection throws InvalidOperationException. This guard returns
            // DateTime.MinValue instead when neither table had a row for any organization.
            if (!orgToCloseDate.Any())
            {
                return DateTime.MinValue;
            }
            // The minimum mixes close dates and start dates. If org A has a close date and org B
            // only a start date, whichever is earlier is returned.
            return orgToCloseDate.Values.Min();
        }
    }
}
