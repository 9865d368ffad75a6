/*
 * Loads the source rows for the supply/demand state report into a shared SourceDataContext.
 * Inventory and safety stock rows come from direct SQL, and demand and supply rows come from
 * policy objects built by ReportFactory. Every loader passes its rows through RepairMtoNos, which
 * blanks MTO numbers that do not apply and then filters rows against the query's MTO settings.
 * Demand and supply dates are then moved onto workshop days, and each row is indexed under a
 * FormId||Id||EntryId key. The query parameters are only read, and each loader writes its own
 * property of the context.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.DynamicReport;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.Core.DynamicReport;

namespace IxbeNo.MFG.PLN.App.Core
{
    /// <summary>
    /// 供需状态报表服务实现
    /// </summary>
    public partial class SupplyDemandStateRptService : ISupplyDemandStateRptService
    {
        /// <summary>
        /// Reads inventory rows with a positive base quantity in the requested stock orgs, keeping
        /// only rows whose stock status has FAVAILABLEMRP='1'. For each row it adds the sum of
        /// positive reserve-link quantities pointing at that inventory row.
        /// </summary>
        private void GetInventory(Context ctx, DemandSupplyStateQueryParam queryParam, SourceDataContext sourceDataContext)
        {
            // 库存
            List<SqlParam> pars = new List<SqlParam>()
            {
                new SqlParam("@FORGID", KDDbType.Int64, queryParam.OrgIds.Distinct().ToArray())
            };

            string sqlJoinOrg = string.Empty;
            // The stock join and its @FSTOCKID parameter are added together, so the SQL never
            // names a parameter that was not supplied; an empty StockId list means every stock is
            // read.
            if (queryParam.StockId.Count > 0)
            {
                sqlJoinOrg = " INNER JOIN TABLE(fn_StrSplit(@FSTOCKID, ',',1)) T2 ON S.FSTOCKID=T2.FID ";
                pars.Add(new SqlParam("@FSTOCKID", KDDbType.Int64, queryParam.StockId.Distinct().ToArray()));
            }
            string sqlJoinMtrl = string.Empty;
            // The material filter uses the keys of MtrlMastIds, matched against TM.FMATERIALID,
            // the material row of the stock org; with no keys, every material is read.
            if (queryParam.MtrlMastIds.Keys.Count > 0)
            {
                sqlJoinMtrl = " INNER JOIN TABLE(fn_StrSplit(@FMATERIALID, ',',1)) T3 ON TM.FMATERIALID=T3.FID ";
                pars.Add(new SqlParam("@FMATERIALID", KDDbType.Int64, queryParam.MtrlMastIds.Keys.ToArray()));
            }
            StringBuilder sqlSelectPara = new StringBuilder();
            sqlSelectPara.AppendFormat(" S.FID AS {0}, ", ResultStandar.Id);
            sqlSelectPara.AppendFormat(" 'STK_Inventory' AS {0}, ", ResultStandar.FormId);
            // BillNo carries the stock name in the user's language, or null when the stock has no
            // name row for that locale; Seq is always 0 because inventory rows have no entry
            // lines.
            sqlSelectPara.AppendFormat(" TCKL.FNAME AS {0}, ", ResultStandar.BillNo);
            sqlSelectPara.AppendFormat(" 0 AS {0}, ", ResultStandar.Seq);
            sqlSelectPara.AppendFormat(" S.FBASEQTY AS {0}, ", ResultStandar.BusinessQty);
            // ExcuteQty holds the reserved quantity; ISNULL makes it 0 when no positive
            // reserve-link entry points at this inventory row.
            sqlSelectPara.AppendFormat(" ISNULL(TEMP.FBASELOCKQTY,0) AS {0}, ", ResultStandar.ExcuteQty);
            sqlSelectPara.AppendFormat(" S.FMTONO AS {0}, ", ResultStandar.MtoNo);
            sqlSelectPara.AppendFormat(" S.FBOMID AS {0}, ", ResultStandar.BomId);
            sqlSelectPara.AppendFormat(" S.FAUXPROPID AS {0}, ", ResultStandar.AuxPropId);
            sqlSelectPara.AppendFormat(" TM.FMATERIALID AS {0}, ", ResultStandar.Material);
            // MtrlMastId takes the master id stored on the inventory row, while Material takes the
            // use-org material id from T_BD_MATERIAL, which is the id RepairMtoNos later looks up.
            sqlSelectPara.AppendFormat(" S.FMATERIALID AS {0}, ", ResultStandar.MtrlMastId);
            sqlSelectPara.AppendFormat(" S.FBASEUNITID AS {0}, ", ResultStandar.BaseUnitId);
            sqlSelectPara.AppendFormat(" S.FSTOCKORGID AS {0} ", ResultStandar.OrgId);

            // Material and stock are both joined by master id plus the stock org, so each
            // inventory row resolves to the material and stock records of its own org. The locale
            // id is put into the text directly, while the id lists travel as parameters.
            var sql = $@"
SELECT {sqlSelectPara.ToString()} 
FROM T_STK_INVENTORY S 
LEFT JOIN ( 
    SELECT RLE.FID, SUM(FBASEQTY) AS FBASELOCKQTY 
    FROM ( 
        SELECT T0.FID, TKE.FBASEQTY 
        FROM T_PLN_RESERVELINKENTRY TKE 
        INNER JOIN T_PLN_RESERVELINK TK ON TK.FID=TKE.FID 
        INNER JOIN T_STK_INVENTORY T0 ON TKE.FSUPPLYINTERID=T0.FID AND TKE.FSUPPLYFORMID='STK_Inventory' AND TKE.FBASEQTY>0 
    ) RLE
    GROUP BY RLE.FID 
) TEMP ON S.FID=TEMP.FID 
INNER JOIN T_BD_MATERIAL TM ON TM.FMASTERID=S.FMATERIALID AND TM.FUSEORGID=S.FSTOCKORGID 
INNER JOIN T_BD_STOCK TCK ON TCK.FMASTERID=S.FSTOCKID AND TCK.FUSEORGID=S.FSTOCKORGID 
INNER JOIN T_BD_STOCKSTATUS TSS ON TSS.FSTOCKSTATUSID=S.FSTOCKSTATUSID AND TSS.FAVAILABLEMRP='1' 
LEFT JOIN T_BD_STOCK_L TCKL ON TCKL.FSTOCKID=TCK.FSTOCKID AND TCKL.FLOCALEID={ctx.UserLocale.LCID} 
INNER JOIN TABLE(fn_StrSplit(@FORGID, ',',1)) T1 ON S.FSTOCKORGID=T1.FID 
{sqlJoinOrg} 
{sqlJoinMtrl} 
WHERE S.FBASEQTY>0 ";

            // 结果集
            DynamicObjectCollection resultObjs = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sql.ToString(), pars.ToArray());
            
            
            // With no rows, Inventory keeps whatever value it already had instead of being set to
            // an empty list.
            if (ListUtils.IsEmpty(resultObjs)) return;

            sourceDataContext.Inventory = RepairMtoNos(ctx, queryParam, resultObjs.ToList());

        }
        /// <summary>
        /// Reads safety-stock settings from the material plan entries of materials used in the
        /// requested orgs; NoIncludeSS skips the query and leaves SafetyStock untouched.
        /// </summary>
        private void GetSafetyStock(Context ctx, DemandSupplyStateQueryParam queryParam, SourceDataContext sourceDataContext)
        {
            if (queryParam.NoIncludeSS) return;
            // 安全库存
            List<SqlParam> pars = new List<SqlParam>()
            {
                new SqlParam("@FORGID", KDDbType.Int64, queryParam.OrgIds.Distinct().ToArray())
            };
            string sqlJoinOrg = string.Empty;
            string sqlJoinMtrl = string.Empty;
            if (queryParam.MtrlMastIds.Keys.Count > 0)
            {
                sqlJoinMtrl = " INNER JOIN TABLE(fn_StrSplit(@FMATERIALID, ',',1)) T3 ON TM.FMATERIALID=T3.FID ";
                pars.Add(new SqlParam("@FMATERIALID", KDDbType.Int64, queryParam.MtrlMastIds.Keys.ToArray()));
            }
            StringBuilder sqlSelectPara = new StringBuilder();
            // Id is the material id of the plan entry, and ExcuteQty is fixed at 0.
            // BaseMaxStockQty is an extra column outside the ResultStandar names.
            sqlSelectPara.AppendFormat(" SS.FMATERIALID AS {0}, ", ResultStandar.Id);
            sqlSelectPara.AppendFormat(" 'BD_SAFESTOCKBILL' AS {0}, ", ResultStandar.FormId);
            sqlSelectPara.AppendFormat(" SS.FBASEQTY AS {0}, ", ResultStandar.BusinessQty);
            sqlSelectPara.AppendFormat(" 0 AS {0}, ", ResultStandar.ExcuteQty);
            sqlSelectPara.AppendFormat(" SS.FBASEMAXSTOCK AS {0}, ", "BaseMaxStockQty");
            sqlSelectPara.AppendFormat(" SS.FPLANMTONO AS {0}, ", ResultStandar.MtoNo);
            sqlSelectPara.AppendFormat(" SS.FPLANBOMID AS {0}, ", ResultStandar.BomId);
            sqlSelectPara.AppendFormat(" SS.FPLANAUXPTY AS {0}, ", ResultStandar.AuxPropId);
            sqlSelectPara.AppendFormat(" TM.FMATERIALID AS {0}, ", ResultStandar.Material);
            sqlSelectPara.AppendFormat(" TM.FMASTERID AS {0}, ", ResultStandar.MtrlMastId);
            sqlSelectPara.AppendFormat(" SS.FBASEUNITID AS {0}, ", ResultStandar.BaseUnitId);
            sqlSelectPara.AppendFormat(" TM.FUSEORGID AS {0} ", ResultStandar.OrgId);

            // A row is kept if either quantity is positive. For example, a safety quantity of 0
            // with a maximum stock of 50 is still returned, with BusinessQty 0.
            var sql = $@"
SELECT {sqlSelectPara.ToString()} 
FROM T_BD_MATERIALPLANENTRY SS 
INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=SS.FMATERIALID 
INNER JOIN TABLE(fn_StrSplit(@FORGID, ',',1)) T1 ON TM.FUSEORGID=T1.FID 
{sqlJoinOrg} 
{sqlJoinMtrl} 
WHERE (SS.FBASEQTY>0 OR SS.FBASEMAXSTOCK>0) ";

            // 结果集
            DynamicObjectCollection resultObjs = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sql.ToString(), pars.ToArray());

            if (ListUtils.IsEmpty(resultObjs)) return;

            sourceDataContext.SafetyStock = RepairMtoNos(ctx, queryParam, resultObjs.ToList());

        }

        /// <summary>
        /// Runs every demand policy through its three phases in order, then reads the combined rows
        /// from policyContext.Result.
        /// </summary>
        private void GetDemand(Context ctx, DemandSupplyStateQueryParam queryParam, SourceDataContext sourceDataContext)
        {
            DataPolicyContext policyContext = new DataPolicyContext();
            policyContext.Context = ctx;
            policyContext.QueryParameter = queryParam;
            List<AbstractDataPolicy> policies = ReportFactory.CreateDemandDataPolicy(policyContext);
            if (!ListUtils.IsEmpty(policies))
            {
                foreach (var policy in policies)
                {
                    policy.BeforeExcute();
                    policy.OnExcute();
                    policy.AfterExcute();
                }
            }
            sourceDataContext.Demand = RepairMtoNos(ctx, queryParam, policyContext.Result);

            foreach (var demandObj in sourceDataContext.Demand)
            {
                DateTime demandDate = demandObj.GetDynamicValue<DateTime>(ResultStandar.Date).Date;
                // A demand date that is not a workshop day moves back to the latest earlier
                // workshop day. With workshop days Friday and Monday, a Sunday demand becomes
                // Friday. If no earlier workshop day exists, the date is kept.
                if (!queryParam.WorkShopDays.Any(w => w.CompareTo(demandDate) == 0))
                {
                        IEnumerable<DateTime> calDatesMax = queryParam.WorkShopDays
                            .Where(w => w < demandDate);
                        if (!ListUtils.IsEmpty(calDatesMax))
                        {
                            DateTime calDateMax = calDatesMax.Max();
                            demandObj.SetDynamicObjectItemValue(ResultStandar.Date, calDateMax);
                        }
                }
                // Rows without an entry id use "0", so header-level rows still get a three-part
                // key.
                string entryId = ObjectUtils.IsNullOrEmptyOrWhiteSpace(demandObj.GetDynamicValue<string>(ResultStandar.EntryId))
                    ? "0"
                    : demandObj.GetDynamicValue<string>(ResultStandar.EntryId);
                // An example key is "PRD_MO||1001||0". Only the first row with a given key goes
                // into KeyDemand; later duplicates stay in Demand but cannot be found by key.
                string demandKey = $"{demandObj.GetDynamicValue<string>(ResultStandar.FormId)}||{demandObj.GetDynamicValue<string>(ResultStandar.Id)}||{entryId}";
                if (!sourceDataContext.KeyDemand.Keys.Contains(demandKey))
                    sourceDataContext.KeyDemand.Add(demandKey, demandObj);
            }
        }

        /// <summary>
        /// Same pattern as GetDemand, but it uses the supply policies and fills Supply and
        /// KeySupply.
        /// </summary>
        private void GetSupply(Context ctx, DemandSupplyStateQueryParam queryParam, SourceDataContext sourceDataContext)
        {
            DataPolicyContext policyContext = new DataPolicyContext();
            policyContext.Context = ctx;
            policyContext.QueryParameter = queryParam;
            List<AbstractDataPolicy> policies = ReportFactory.CreateSupplyDataPolicy(policyContext);
            if (!ListUtils.IsEmpty(policies))
            {
                foreach (var policy in policies)
                {
                    policy.BeforeExcute();
                    policy.OnExcute();
                    policy.AfterExcute();
                }
            }
            sourceDataContext.Supply = RepairMtoNos(ctx, queryParam, policyContext.Result);

            #region 特殊处理截止日期
            foreach (var supplyObj in sourceDataContext.Supply)
            {
                DateTime supplyDate = supplyObj.GetDynamicValue<DateTime>(ResultStandar.Date).Date;
                // Supply dates move forward instead: a Saturday supply with workshop days Friday
                // and Monday becomes Monday, the smallest later day, even though the variable is
                // named calDateMax. If no later workshop day exists, the date is kept.
                if (!queryParam.WorkShopDays.Any(w => w.CompareTo(supplyDate) == 0))
                {
                        IEnumerable<DateTime> calDatesMax = queryParam.WorkShopDays
                            .Where(w => w > supplyDate);
                        if (!ListUtils.IsEmpty(calDatesMax))
                        {
                            DateTime calDateMax = calDatesMax.Min();
                            supplyObj.SetDynamicObjectItemValue(ResultStandar.Date, calDateMax);
                        }
                }
                // The numeric DFormId codes "1" to "5" are replaced by form keys; any other value,
                // including empty, is left as it was.
                string formId = supplyObj.GetDynamicValue<string>("DFormId");
                string bizEntityKey = string.Empty;
                switch (formId)
                {
                    case "1":
                        bizEntityKey = "SAL_SaleOrder"; break;
                    case "2":
                        bizEntityKey = "PLN_FORECAST"; break;
                    case "3":
                        bizEntityKey = "PLN_REQUIREMENTORDER"; break;
                    case "4":
                        bizEntityKey = "BD_SAFESTOCKBILL"; break;
                    case "5":
                        bizEntityKey = "PRD_MO"; break;
                }
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(bizEntityKey))
                {
                    supplyObj["DFormId"] = bizEntityKey;
                }
                string entryId = ObjectUtils.IsNullOrEmptyOrWhiteSpace(supplyObj.GetDynamicValue<string>(ResultStandar.EntryId))
                    ? "0"
                    : supplyObj.GetDynamicValue<string>(ResultStandar.EntryId);
                // The key uses FormId, not the DFormId translated above, and duplicates are kept
                // out of KeySupply the same way as in GetDemand.
                string supplyKey = $"{supplyObj.GetDynamicValue<string>(ResultStandar.FormId)}||{supplyObj.GetDynamicValue<string>(ResultStandar.Id)}||{entryId}";
                if (!sourceDataContext.KeySupply.Keys.Contains(supplyKey))
                    sourceDataContext.KeySupply.Add(supplyKey, supplyObj);
            }

            #endregion
        }

        /// <summary>
        /// Works in two passes over the same list. First it blanks the MTO number of rows whose
        /// material lacks an enabled, plan-affecting T_BD_MATERIALINVPTY row for property id 10006.
        /// Then it removes rows according to MtoNos and DisEmptyMtoNo. It changes the list in place
        /// and returns the same instance.
        /// </summary>
        private List<DynamicObject> RepairMtoNos(Context ctx, DemandSupplyStateQueryParam queryParam, List<DynamicObject> infos)
        {
            if (ListUtils.IsEmpty(infos)) return infos;

            List<DynamicObject> resetInfos = new List<DynamicObject>();
            List<long> materialIds = new List<long>();
            // Only rows that already carry an MTO number are collected; rows without one never
            // trigger the lookup.
            foreach (var obj in infos)
            {
                string mtoNo = obj.GetDynamicValue<string>(ResultStandar.MtoNo);
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(mtoNo)) continue;
                long mId = obj.GetDynamicValue<long>(ResultStandar.Material);
                materialIds.Add(mId);
                resetInfos.Add(obj);
            }
            if (!ListUtils.IsEmpty(materialIds))
            {
                // Duplicate material ids are removed before the query, and GetSqlWithCardinality
                // builds the table expression that the @MaterialIds array is joined through.
                long[] param = materialIds.ToArray().Distinct().ToArray();
                string batchKeyPara = StringUtils.GetSqlWithCardinality(param.Length, "@MaterialIds", 1, true);
                string sql = $" SELECT TMIP.FMATERIALID FROM T_BD_MATERIALINVPTY TMIP INNER JOIN {batchKeyPara} TT ON TT.FID=TMIP.FMATERIALID AND TMIP.FINVPTYID=10006 AND FISENABLE='1' AND FISAFFECTPLAN='1' ";
                var para = new SqlParam("@MaterialIds", KDDbType.Int64, param);
                // materialIds is reused to hold only the ids the query returns, and these become
                // the allowed set.
                materialIds = new List<long>();
                using(IDataReader dataReader = AppServiceContext.DBService.ExecuteReader(ctx, sql, new List<SqlParam>(){ para }))
                {
                    while (dataReader.Read())
                    {
                        long num = Convert.ToInt64(dataReader["FMATERIALID"]);
                        materialIds.Add(num);
                    }
                }

                HashSet<long> enableMtoMids = new HashSet<long>(materialIds);
                foreach (var obj in resetInfos)
                {
                    string mtoNo = obj.GetDynamicValue<string>(ResultStandar.MtoNo);
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(mtoNo)) continue;
                    long mId = obj.GetDynamicValue<long>(ResultStandar.Material);
                    // A material missing from the result loses its MTO number, so its rows are
                    // treated like rows without an MTO in the filter below.
                    if(!enableMtoMids.Contains(mId))
                        obj.SetDynamicObjectItemValue(ResultStandar.MtoNo, string.Empty);
                }
            }
            // 过滤掉多余的
            if(ListUtils.IsEmpty(queryParam.MtoNos) && !queryParam.DisEmptyMtoNo)
                return infos;
            // The loop runs backward so RemoveAt does not shift rows that are still unvisited.
            // When MtoNos is empty and DisEmptyMtoNo is false, the method has already returned
            // with all rows. When MtoNos is given, rows with an MTO outside that list are removed,
            // and blank-MTO rows are removed unless DisEmptyMtoNo is set. The two removals test
            // opposite cases, so a row is never removed twice.
            for (int dcIndex = infos.Count - 1; dcIndex >= 0; dcIndex--)
            {
                string mtoNo = infos[dcIndex].GetDynamicValue<string>(ResultStandar.MtoNo);
                if (!ListUtils.IsEmpty(queryParam.MtoNos))
                {
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(mtoNo))
                        if (!queryParam.MtoNos.Contains(mtoNo))
                            infos.RemoveAt(dcIndex);
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(mtoNo) && !queryParam.DisEmptyMtoNo)
                        infos.RemoveAt(dcIndex);
                }
                else
                {
                    // With no MtoNos but DisEmptyMtoNo set, every row that has an MTO number is
                    // removed, so only blank-MTO rows remain.
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(mtoNo) && queryParam.DisEmptyMtoNo)
                        infos.RemoveAt(dcIndex);
                }
            }

            return infos;
        }
    }
}
