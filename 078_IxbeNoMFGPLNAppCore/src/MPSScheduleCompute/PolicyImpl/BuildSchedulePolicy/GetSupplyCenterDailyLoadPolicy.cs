/*
 * Builds, for each supply organization used in demand-relation collaborative production, a daily
 * load table per capacity center, workshop and material, and stores it in
 * Option.SupplyCentersDailyLoad keyed by using organization. One SQL query adds up open
 * planned-order quantities and remaining production-order quantities from the start of the current
 * system day. It returns each center entry's base capacity and that day's change rate beside the
 * sum. It does nothing when no supply organizations are configured or the load is already filled,
 * so repeated runs do not query twice.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxbeNo.MFG.App;
using Kingdee.BOS.Orm;
using IxbeNo.MFG.PLN.App.MrpModel;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.Util;

namespace IxbeNo.MFG.PLN.App.Core.MPSScheduleCompute.PolicyImpl.BuildSchedulePolicy
{
    public class GetSupplyCenterDailyLoadPolicy : AbstractBuildSchedulePolicy
    {
        public override void Run()
        {
            //获取需求关系协同生产的供应组织内每个物料/日期下有效的可承载负载
            if (ListUtils.IsEmpty(Option.DemandRelationSupplyOrgs) || !ListUtils.IsEmpty(Option.SupplyCentersDailyLoad))
            {
                return;
            }
            //【1】获取供应组织
            HashSet<long> supplyOrgIds = new HashSet<long>();
            // Organization ids come from the keys of each parameter's OrgSupplyRate map; the set
            // keeps each id once even when several demand relations share a supplier.
            foreach (IxbeNo.Core.MFG.PLN.ParamOption.MPSSchSupOrgParam supOrgParam in Option.DemandRelationSupplyOrgs.Values)
            {
                var orgIds = supOrgParam.OrgSupplyRate.Keys.ToList();
                foreach (long orgId in orgIds)
                {
                    if (!supplyOrgIds.Contains(orgId))
                    {
                        supplyOrgIds.Add(orgId);
                    }
                }
            }
            // The date comes from the server time service, and every order before the start of
            // this day is excluded below.
            DateTime gbDate = AppServiceContext.GetService<Kingdee.BOS.Contracts.ITimeService>().GetSystemDateTime(Context);
            if (ListUtils.IsEmpty(supplyOrgIds) || gbDate <= DateTime.MinValue)
            {
                return;
            }
            StringBuilder strSqlCenters = new StringBuilder();//取所有生产能力内包含的物料
            //取计划中数据
            strSqlCenters.AppendLine("   SELECT T.FUSEORGID,T.FCENTERID ,T.FWORKSHOPID, T.FdateTime,SUM(T.fbaseScheduleQty) AS fbaseScheduleQty,T.FbaseProductQty,T.FMATERIALID,T.FCHANGERATE FROM  ");
            // Planned-order branch: the start date is cut to the day through a string round-trip,
            // so every order starting on the same day lands in one group.
            strSqlCenters.AppendLine("     ( SELECT TC.FUSEORGID, TC.FID AS FCENTERID,TC.FWORKSHOPID,TO_DATE(TO_CHAR(TPL.FFIRMSTARTDATE,'YYYY-MM-DD')) AS FdateTime,  ");
            // A missing or zero firm quantity counts as 0, and a missing or zero change rate
            // becomes 1, so a center with no change entry keeps its base capacity.
            strSqlCenters.AppendLine("       case when ISNULL(TPL.FBaseFirmQty, 0)=0 then 0 else TPL.FBaseFirmQty end as fbaseScheduleQty,TCE.FBASEQTY as FbaseProductQty,TCE.FMATERIALID,  case when ISNULL(TCC.FCHANGERATE, 0)=0 then 1 else TCC.FCHANGERATE end as FCHANGERATE ");
            strSqlCenters.AppendLine("       FROM T_PLN_CAPACITICENTER TC  ");
            strSqlCenters.AppendLine("       INNER JOIN T_PLN_CPCENTERENTRY TCE ON TC.FID=TCE.FID ");
            // This is a LEFT JOIN, so a center entry with no matching planned orders still yields
            // a row with 0 scheduled, and its capacity is still reported. Only orders whose firm
            // start falls in the entry's window from FEFFECTDATE up to, but not including,
            // FEXPIREDATE are counted.
            strSqlCenters.AppendLine("       LEFT JOIN T_PLN_PLANORDER TPL ON  TPL.FPRDDEPTID=TC.FWORKSHOPID AND TPL.FSUPPLYMATERIALID=TCE.FMATERIALID AND TPL.FRELEASESTATUS IN('0','1','2') AND TPL.FRELEASETYPE='1'  ");
            strSqlCenters.AppendLine("       AND TPL.FFIRMSTARTDATE >= TCE.FEFFECTDATE AND TPL.FFIRMSTARTDATE<TCE.FEXPIREDATE AND TPL.FFIRMSTARTDATE>=@dateTime1 ");
            strSqlCenters.AppendLine("       LEFT JOIN T_PLN_RESERVELINKENTRY RKE ON RKE.FSUPPLYINTERID=TPL.FID AND RKE.FSUPPLYFORMID='PLN_PLANORDER'  AND (RKE.FSUPPLYENTRYID=' ' OR  RKE.FSUPPLYENTRYID IS NULL) ");
            // Limits capacity centers to the collected supply organizations, passed as an integer
            // table parameter.
            strSqlCenters.AppendLine("       INNER JOIN " + StringUtils.GetSqlWithCardinality(supplyOrgIds.Distinct().Count(), "@supplyOrgIds1", 1, true) + "TML ON TML.FID = TC.FUSEORGID ");
            strSqlCenters.AppendLine("       LEFT JOIN T_PLN_CPCHANGEENTRY TCC ON TCC.FID=TC.FID AND TCC.FCHANGEDATE=TPL.FFIRMSTARTDATE  ");
            strSqlCenters.AppendLine("       WHERE TC.FFORBIDSTATUS='A' AND TC.FDOCUMENTSTATUS='C'");
            //取生产中的
            strSqlCenters.AppendLine("   UNION ALL ");
            strSqlCenters.AppendLine("       SELECT TC.FUSEORGID, TC.FID AS FCENTERID,TC.FWORKSHOPID,TO_DATE(TO_CHAR(TPL.FPLANSTARTDATE,'YYYY-MM-DD')) AS FdateTime,  ");
            // The remaining quantity is the base quantity minus qualified, failed and scrapped
            // stock-in and remade quantity, plus the restock quantity. For example, 100 - 60 - 5 -
            // 0 - 0 + 2 = 37. It counts as 0 when no order header joined or the result is null or
            // zero.
            strSqlCenters.AppendLine("       case when TPM.FID IS NULL OR ISNULL(TPL.FBASEUNITQTY-TPLA.FSTOCKINQUAQTY-TPLA.FSTOCKINFAILQTY-TPLA.FBASESTOCKINSCRAPQTY-TPLQ.FBASESTOCKINREMADEQTY+TPLQ.FBASERESTKQTY, 0)=0 then 0 else ");
            strSqlCenters.AppendLine("       TPL.FBASEUNITQTY-TPLA.FSTOCKINQUAQTY-TPLA.FSTOCKINFAILQTY-TPLA.FBASESTOCKINSCRAPQTY-TPLQ.FBASESTOCKINREMADEQTY+TPLQ.FBASERESTKQTY end  as fbaseScheduleQty, ");//也要减掉待入库不合格和报废量
            strSqlCenters.AppendLine("       TCE.FBASEQTY as FbaseProductQty,TCE.FMATERIALID, case when ISNULL(TCC.FCHANGERATE, 0)=0 then 1 else TCC.FCHANGERATE end as FCHANGERATE ");
            strSqlCenters.AppendLine("       FROM   ");
            strSqlCenters.AppendLine("       T_PLN_CAPACITICENTER TC  ");
            strSqlCenters.AppendLine("       INNER JOIN T_PLN_CPCENTERENTRY TCE ON TC.FID=TCE.FID  ");
            strSqlCenters.AppendLine("       LEFT JOIN T_PRD_MOENTRY TPL ON TPL.FWORKSHOPID=TC.FWORKSHOPID AND TPL.FMATERIALID=TCE.FMATERIALID AND TPL.FPRODUCTTYPE='1'  ");
            strSqlCenters.AppendLine("       AND TPL.FPLANSTARTDATE >= TCE.FEFFECTDATE AND TPL.FPLANSTARTDATE<TCE.FEXPIREDATE AND TPL.FPLANSTARTDATE>=@dateTime2 ");//取当天及以后的下达明细
            strSqlCenters.AppendLine("       LEFT JOIN T_PRD_MOENTRY_A TPLA ON TPL.FENTRYID=TPLA.FENTRYID AND  TPLA.FSTATUS IN('2','3','4') ");//已确认已开工已完工
            strSqlCenters.AppendLine("       LEFT JOIN T_PRD_MOENTRY_Q TPLQ ON TPL.FENTRYID=TPLQ.FENTRYID ");//退料
            // The header joins through TPLA.FID, so an entry whose status is not 2, 3 or 4 has no
            // header and contributes 0.
            strSqlCenters.AppendLine("       LEFT JOIN T_PRD_MO TPM ON TPM.FID=TPLA.FID  AND TPM.FCANCELSTATUS='A' ");//未关闭
            strSqlCenters.AppendLine("       LEFT JOIN T_PLN_RESERVELINKENTRY RKE ON RKE.FSUPPLYINTERID=TPL.FID AND RKE.FSUPPLYFORMID='PRD_MO' AND RKE.FSUPPLYENTRYID=TPL.FENTRYID  ");
            strSqlCenters.AppendLine("       INNER JOIN " + StringUtils.GetSqlWithCardinality(supplyOrgIds.Distinct().Count(), "@supplyOrgIds2", 1, true) + "TML ON TML.FID = TC.FUSEORGID ");
            strSqlCenters.AppendLine("       LEFT JOIN T_PLN_CPCHANGEENTRY TCC ON TCC.FID=TC.FID AND TCC.FCHANGEDATE=TPL.FPLANSTARTDATE ");
            strSqlCenters.AppendLine("       WHERE TC.FFORBIDSTATUS='A' AND TC.FDOCUMENTSTATUS='C'");
            strSqlCenters.AppendLine("    )T ");
            // UNION ALL keeps rows from both branches, so planned and production quantities for
            // one center, day and material are summed together. Rows that differ in base capacity
            // or change rate stay separate.
            strSqlCenters.AppendLine("    GROUP BY T.FCENTERID , T.FdateTime,T.FbaseProductQty,T.FCHANGERATE,T.FUSEORGID,T.FWORKSHOPID,T.FMATERIALID ");
            List<SqlParam> parameters = new List<SqlParam>();
            // Both branches get the same day-start value under separate names, because each
            // subquery references its own parameter, and the same holds for the organization id
            // table.
            parameters.Add(new SqlParam("@dateTime1", KDDbType.DateTime, DateTimeFormatUtils.BeginDateTimeOfDay(gbDate)));
            parameters.Add(new SqlParam("@supplyOrgIds1", KDDbType.udt_inttable, supplyOrgIds.Distinct().ToArray()));
            parameters.Add(new SqlParam("@dateTime2", KDDbType.DateTime, DateTimeFormatUtils.BeginDateTimeOfDay(gbDate)));
            parameters.Add(new SqlParam("@supplyOrgIds2", KDDbType.udt_inttable, supplyOrgIds.Distinct().ToArray()));

            List<DynamicObject> supplyCenterList = AppServiceContext.DbUtils.ExecuteDynamicObject(Context, strSqlCenters.ToString(), parameters.ToArray()).ToList();
            if (!ListUtils.IsEmpty(supplyCenterList))
            {
                // Groups the rows by using organization, with 0 as the default for a null value.
                // Each dictionary value is the grouping itself.
                Option.SupplyCentersDailyLoad = supplyCenterList.GroupBy(x => x.GetDynamicValue<long>("FUSEORGID", 0)).ToDictionary(x => x.Key, x => x);
                List<long> centerIds = supplyCenterList.Select(x => x.GetDynamicValue<long>("FCENTERID", 0)).Distinct().ToList();
                this.WriteProgressData(string.Format("获取能力中心{0}个，负载能力记录{1}条.", centerIds.Count, supplyCenterList.Count));
            }
            else
            {
                // The load table is left unset here, so a later run will query again.
                this.WriteProgressData(string.Format("获取能力中心{0}个，负载能力记录{1}条.", 0, 0));
            }
        }
    }
}
