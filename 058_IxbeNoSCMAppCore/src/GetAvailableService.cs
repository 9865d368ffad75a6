/*
 * Computes, for each requested stock row, the on-hand quantity, the quantity still waiting to ship
 * on open sales orders or delivery notices, and their difference as available quantity.
 * GetMaterialAwaitQty writes the requests into a session temp table, runs one await counter chosen
 * by a service parameter, then GetInvQtyWithOutLock fills on-hand stock, and the request table is
 * read back as the result. Each step loads candidate rows into a summary table, pairs them with
 * request rows in a match table, and MERGEs grouped sums back by row sequence and material. The
 * steps must run in this order, between creating and dropping the temp tables.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM.Args;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// Holds no fields; every call creates its own temp tables and helper services, so separate
    /// calls share no state in this class.
    /// </summary>
    public class GetAvailableService 
    {
        /// <summary>
        /// Returns one row per dictionary entry with its sequence, await quantity, on-hand
        /// quantity, lock quantity and on-hand minus await. Returns null when the dictionary is
        /// empty, because nothing inside the if block runs.
        /// </summary>
        public DynamicObjectCollection GetMaterialAwaitQty(Context ctx, Dictionary<int, GetInvStockDetailArg> dictionarySeqAndParam, Dictionary<string, string> serviceParams)
        {
            // Stays null unless the request dictionary has entries.
            DynamicObjectCollection benefitCalcResult = null;
            // The session scope encloses every temp table created below, and the result is read
            // inside it.
            using (var ss = new SessionScope())
            {
                if (dictionarySeqAndParam.Any())
                {
                    // The request table is created first because every later step joins on it. The
                    // other five tables hold per-document await rows, per-pair await matches and
                    // the same two kinds of rows for inventory.
                    var tmpTableForSummaryAvbQty = CreateTempTableForSummaryAvbQty(ctx);
                    var tmpTableForSummaryDelivery = this.CreteTempTableForSummayDelivery(ctx);
                    var tmpSaleOrder = this.CreteTempTableForSummaySaleOrder(ctx);
                    var tmpTableForSummaryInvData = this.CreteTempTableForSummaryInvData(ctx);
                    var tmpTableForMatchWaitData = this.CreteTempTableForMatcheWaitData(ctx);
                    var tmpTableForMatchInvData = this.CreteTempTableForMatcheInvData(ctx);
                    // Stays empty unless the status parameter is one of the three recognised
                    // values. An empty filter adds no condition to the await match.
                    var statusFilter = "";
                    // Decides which await counter runs below; a value other than the two handled
                    // form ids runs neither, so FBASEAWAITQTY stays 0 and available equals
                    // on-hand.
                    serviceParams.TryGetValue("DELIQTYFROM", out string queryType);//选择的具体插件
                    serviceParams.TryGetValue("DELIQTYBILLSTATUS", out string deliveryStatus);//选择的单据状态
                    // Becomes FID on every request row, so all request rows of one call share the
                    // same bill number.
                    serviceParams.TryGetValue("BILLNO", out string billNo);

                    #region 匹配表
                    // Must run before either counter, because both match joins and the on-hand
                    // step read this table.
                    InsertQueryParameterToTable(ctx, dictionarySeqAndParam, billNo, tmpTableForSummaryAvbQty);
                    #endregion

                    #region 参数获取

                    // Distinct ids feed the SQL array parameters; for example three requests for
                    // material 500 in org 1 and one for material 600 in org 1 give materials {500,
                    // 600} and orgs {1}.
                    var stockOrgIdArray = dictionarySeqAndParam.Values.Select(p => p.StockOrgId).Distinct().ToArray();
                    var materialMasterIdArray = dictionarySeqAndParam.Values.Select(p => p.MaterialMasterId).Distinct().ToArray();

                    // The filter text is appended to the ON clause of the await match join and
                    // refers to the status column of the summarized documents, since only those
                    // tables carry FDOCUMENTSTATUS.
                    switch (deliveryStatus.ToUpperInvariant())
                    {
                        // The base queries already drop status 'Z' rows, so this case adds nothing
                        // beyond them.
                        case "SAVE":
                            statusFilter = "(FDOCUMENTSTATUS <>'Z')";
                            break;
                        case "SUBMIT":
                            statusFilter = "(FDOCUMENTSTATUS ='B' OR FDOCUMENTSTATUS ='C')";
                            break;
                        case "AUDIT":
                            statusFilter = "FDOCUMENTSTATUS='C'";
                            break;
                        // Any other value leaves the filter empty, so every document that passed
                        // the base query counts.
                        default:
                            break;
                    }


                    #endregion

                    #region---------------(发货通知单)-------------------
                    //发货通知单
                    if (StringUtils.EqualsIgnoreCase(queryType, "SAL_DELIVERYNOTICE"))
                    {
                        // Fills the delivery summary table, the await match table and
                        // FBASEAWAITQTY and FLOCKQTY on the request rows.
                        CountAwaitQtyByDelivery(ctx, stockOrgIdArray, materialMasterIdArray, tmpTableForSummaryAvbQty, statusFilter, tmpTableForSummaryDelivery, tmpTableForMatchWaitData);
                    }
                    #endregion

                    #region---------------(销售订单)-------------------
                    // Checked independently of the delivery branch; a value matches at most one of
                    // the two form ids, so one counter runs per call.
                    if (StringUtils.EqualsIgnoreCase(queryType, "SAL_ORDER"))
                    {

                        CommonService commonService = new CommonService();
                        // The system profile names which order-entry fields hold the warehouse and
                        // location; a null result leaves the key empty.
                        var stockField = commonService.GetSystemProfile(ctx, 0, "SAL_SystemParameter", "StockIdField", null);
                        var stockLocField = commonService.GetSystemProfile(ctx, 0, "SAL_SystemParameter", "StockLocIdField", null);

                        var stockFieldKey = stockField == null ? string.Empty : Convert.ToString(stockField);
                        var stockLocFieldKey = stockLocField == null ? string.Empty : Convert.ToString(stockLocField);
                        var metaDataService = ServiceFactory.GetMetaDataService(ctx);
                        // Order metadata is loaded to turn each configured field key into its
                        // database column name.
                        var formMeta = (FormMetadata)metaDataService.Load(ctx, "SAL_SaleOrder", true);
                        // A field whose key is not found in the order metadata gives null here,
                        // which becomes an empty column name below.
                        var stockFieldElment = ObjectUtils.IsNullOrEmpty(stockFieldKey) ? null : (Field)formMeta.BusinessInfo.Elements.FirstOrDefault(p => StringUtils.EqualsIgnoreCase(p.Key, stockFieldKey));
                        var stockLocFieldElement = ObjectUtils.IsNullOrEmpty(stockLocField) ? null : (Field)formMeta.BusinessInfo.Elements.FirstOrDefault(p => StringUtils.EqualsIgnoreCase(p.Key, stockLocFieldKey));

                        // An empty column name makes the order query select 0 for that column, so
                        // a request row with a non-zero warehouse id then finds no order rows to
                        // match.
                        var stockTableAliasName = stockFieldElment?.FieldName ?? string.Empty;
                        var stockLocTableAliasName = stockLocFieldElement?.FieldName ?? string.Empty;

                        // The summary-table argument lands in the parameter named tempTableName
                        // and the order summary table in the parameter named
                        // tmpTableForSummaryAvbQty; inside the method those names are used in that
                        // swapped sense.
                        CountAwaitQtyBySaleOrder(ctx, stockTableAliasName, stockLocTableAliasName, stockOrgIdArray, materialMasterIdArray, tmpTableForSummaryAvbQty, statusFilter, tmpSaleOrder, tmpTableForMatchWaitData);
                    }
                    #endregion

                    #region 记录下，用作排查差异
                    // Runs after the counters so the match table already holds their pairs, and
                    // before the tables are dropped.
                    LogMatchedData(ctx, tmpTableForMatchWaitData);
                    #endregion

                    #region ---累计库存表--(框架)-------------
                    // Runs after the await step and overwrites FBASEQTY on every request row with
                    // the matched on-hand sum, or 0.
                    GetInvQtyWithOutLock(ctx, dictionarySeqAndParam, tmpTableForSummaryInvData, tmpTableForMatchInvData, tmpTableForSummaryAvbQty);
                    #endregion


                    #region 返回计算的最终结果

                    // FBASEAVBQTY is computed here as on-hand minus await; with 35 on hand and 40
                    // waiting it is -5, since nothing clamps it at zero.
                    var sqlStrSelect = $@"SELECT FBILLSEQ FSEQ,FBASEAWAITQTY FSUMBASEUNITQTY,FBASEQTY FSUMBASEINVQTY,FLOCKQTY FBASELOCKQTY,(FBASEQTY-FBASEAWAITQTY) FBASEAVBQTY FROM {tmpTableForSummaryAvbQty}";

                    // The rows are fully read into the collection before the drops below, so the
                    // returned result does not depend on the temp tables.
                    benefitCalcResult = DBUtils.ExecuteDynamicObject(ctx, sqlStrSelect);


                    // All six session tables are dropped once the result is in memory.
                    DBUtils.DropSessionTemplateTable(ctx, tmpTableForSummaryAvbQty);
                    DBUtils.DropSessionTemplateTable(ctx, tmpTableForSummaryDelivery);
                    DBUtils.DropSessionTemplateTable(ctx, tmpSaleOrder);
                    DBUtils.DropSessionTemplateTable(ctx, tmpTableForMatchWaitData);
                    DBUtils.DropSessionTemplateTable(ctx, tmpTableForSummaryInvData);
                    DBUtils.DropSessionTemplateTable(ctx, tmpTableForMatchInvData);
                    #endregion
                }
                return benefitCalcResult;
            }
        }

        /// <summary>
        /// 记录下日志数据，方便排查差异
        /// </summary>
        /// <param name="context"></param>
        /// <param name="tmpTableForMatchData"></param>
        private void LogMatchedData(Context context, string tmpTableForMatchData)
        {
            // Logs the whole await match table as JSON only when the FGodMode system parameter is
            // true; a missing value counts as false.
            CommonService commonService = new CommonService();
            var value = commonService.GetSystemProfile(context, 0, "SAL_SystemParameter", "FGodMode", false);
            bool fGodMode = value != null && Convert.ToBoolean(value);

            if (fGodMode)
            {
                // Reads every column of every matched pair, so log size grows with the number of
                // request rows times the documents each one matched.
                DynamicObjectCollection objectCollection = DBUtils.ExecuteDynamicObject(context, $@"select * from {tmpTableForMatchData}");

                string jsonObject = JsonConvert.SerializeObject(objectCollection);

                // Writes under the category GetAvbQty; nothing else in this class reads the log.
                Logger.Info("GetAvbQty", jsonObject);
            }
        }

        /// <summary>
        /// Fills the request table's FBASEQTY with matched on-hand stock. The lock quantity is
        /// gathered per stock row but not subtracted, so the on-hand figure includes locked stock.
        /// Callers pass the request table as tempTableForLastSummary.
        /// </summary>
        public void GetInvQtyWithOutLock(Context ctx, Dictionary<int, GetInvStockDetailArg> dictionarySeqAndArgs, string tmpTableForSummaryInvQty, string tmpTableForMatchInvData, string tempTableForLastSummary)
        {
            // Statements are only collected here and run together at the end, so each one sees the
            // rows inserted by the ones before it.
            var sqlList = new List<SqlObject>();


            var materialMasterIdArray = dictionarySeqAndArgs.Values.Select(p => p.MaterialMasterId).Distinct().ToArray();

            var stockOrgIdArray = dictionarySeqAndArgs.Values.Select(p => p.StockOrgId).Distinct().ToArray();

            // Returns before any statement runs when there are no requests, leaving FBASEQTY as it
            // was; the caller never reaches this with an empty dictionary.
            if (materialMasterIdArray.Length < 1)
            {
                return;
            }

            CommonService commonService = new CommonService();
            // When planning reservation is not in use, only reserve entries with link type '4'
            // count toward the lock quantity.
            var isUsePLNReserve = commonService.IsUsePLNReserve(ctx);
            // When material base data is not shared, the material join also requires the inventory
            // org to equal the material's use org, so each inventory row finds only its own org's
            // material record.
            var isBaseDataShare = CommonService.IsBaseDataShare(ctx, "BD_MATERIAL");

            // Inventory rows are limited to the requested materials, to saleable stock statuses
            // and to the requested stock orgs. Dates come from the lot master when the material
            // takes expiry from the lot, otherwise from the inventory row, and null dates become
            // 1970-01-01 so they equal the request side's sentinel.
            var sqlSelect = $@"INSERT INTO {tmpTableForSummaryInvQty} (FMATERIALID,FSTOCKORGID,FKEEPERTYPEID,FKEEPERID,FOWNERTYPEID,FOWNERID,FSTOCKID,FSTOCKLOCID,FAUXPROPID,
FSTOCKSTATUSID,FLOT,FLOTTEXT,FBOMID,FMTONO,FSUMBASEINVQTY,FBASELOCKQTY,FPRODUCEDATE,FEXPIRYDATE)
SELECT T.FMATERIALID,T.FSTOCKORGID,T.FKEEPERTYPEID,T.FKEEPERID,T.FOWNERTYPEID,T.FOWNERID,T.FSTOCKID,T.FSTOCKLOCID,
T.FAUXPROPID,T.FSTOCKSTATUSID,T.FLOT,ISNULL(TLOT.FNUMBER, N' ') AS FLOTTEXT,T.FBOMID,T.FMTONO,--T.FPROJECTNO,
(T.FBASEQTY) AS FSUMBASEINVQTY,ISNULL(TKE.FBASELOCKQTY,0) AS FBASELOCKQTY,
CASE WHEN TMS.FISEXPPARTOFLOT = '1' THEN ISNULL(TLOT.FPRODUCEDATE,@MINTIME1) ELSE ISNULL(T.FPRODUCEDATE,@MINTIME2) END AS FPRODUCEDATE,
CASE WHEN TMS.FISEXPPARTOFLOT = '1' THEN ISNULL(TLOT.FEXPIRYDATE,@MINTIME3) ELSE ISNULL(T.FEXPIRYDATE,@MINTIME4) END AS FEXPIRYDATE
FROM T_STK_INVENTORY T
INNER JOIN (select {IxbeNo.SCM.App.Core.Util.SCMCommonUtil.GetCardinalityString(ctx, "B", materialMasterIdArray.Length)} fid from TABLE(fn_StrSplit(@FMATERIALID, ',',1))B) T2 ON T2.FID=T.FMATERIALID
INNER JOIN T_BD_MATERIAL TM ON T.FMATERIALID = TM.FMASTERID {(isBaseDataShare ? "" :" AND t.FSTOCKORGID = tm.FUSEORGID ")}
INNER JOIN T_BD_MATERIALSTOCK TMS ON TM.FMATERIALID=TMS.FMATERIALID
LEFT JOIN T_BD_LOTMASTER TLOT ON T.FLOT = TLOT.FLOTID
LEFT JOIN 
 (
     SELECT 
     TKE.FSUPPLYINTERID,
     SUM(TKE.FBASEQTY) FBASELOCKQTY
     FROM  T_PLN_RESERVELINKENTRY TKE 
     INNER JOIN T_PLN_RESERVELINK TK ON TKE.FID=TK.FID
     WHERE  TKE.FSUPPLYFORMID = 'STK_Inventory' 
     AND TK.FRESERVETYPE='3'  --只需要扣除强预留的部分
     AND TKE.FBASEQTY >0 {(isUsePLNReserve ? "" : " AND TKE.FLINKTYPE = '4' ")} 
     GROUP BY TKE.FSUPPLYINTERID
 ) TKE ON TKE.FSUPPLYINTERID=T.FID
WHERE T.FSTOCKSTATUSID IN (SELECT  STK.FSTOCKSTATUSID FROM T_BD_STOCKSTATUS STK WHERE STK.FNOTSALE='0')--过滤掉不可销售的数据
AND EXISTS (SELECT {IxbeNo.SCM.App.Core.Util.SCMCommonUtil.GetCardinalityString(ctx, "B", stockOrgIdArray.Length)} 1
          FROM TABLE(fn_StrSplit(@FSTKORGID, ',', 1)) B
         WHERE B.FID = T.FSTOCKORGID) --库存组织过滤
";
            // 1970-01-01 is the empty-date sentinel shared with the request rows, whose earlier
            // dates are clamped up to it.
            var parameters = new DateTime(1970, 1, 1);
            // The same sentinel as an ODBC timestamp literal, placed straight into the match SQL
            // to test whether a request date is unset.
            var stringParameter = @"{ts '" + parameters.ToString("yyyy-MM-dd HH:mm:ss") + "'}";
            // Four separate parameters carry the same date because the insert uses it in four
            // places.
            var listParam = new List<SqlParam>()
            {
                new SqlParam("@FMATERIALID",KDDbType.Int64Array,  materialMasterIdArray.ToArray()),
                new SqlParam("@FSTKORGID",KDDbType.Int64Array,  stockOrgIdArray),
                new SqlParam("@MINTIME1",KDDbType.DateTime,  parameters),
                new SqlParam("@MINTIME2",KDDbType.DateTime,  parameters),
                new SqlParam("@MINTIME3",KDDbType.DateTime,  parameters),
                new SqlParam("@MINTIME4",KDDbType.DateTime,  parameters),
            };
            // First statement of the batch: on-hand rows for all requested materials, not yet tied
            // to any request row.
            sqlList.Add(new SqlObject(sqlSelect, listParam));


            // Pairs each request row with every stock row it accepts. A zero id on the request
            // side falls back to the stock row's own value and so matches anything; the text
            // columns use the same CASE pattern against empty and single-space values. A request
            // date equal to the 1970 sentinel likewise matches any date, while any other date must
            // match exactly.
            var sqlMatch = $@"
INSERT INTO {tmpTableForMatchInvData} (FCHECKBILLID,FCHECKBILLSEQ,FMATERIALID,FSTOCKORGID,FKEEPERTYPEID,FKEEPERID,FOWNERTYPEID,
FOWNERID,FSTOCKID,FSTOCKLOCID,FAUXPROPID,FSTOCKSTATUSID,FLOT,FLOTTEXT,FBOMID,FMTONO,FSUMBASEINVQTY,FBASELOCKQTY,FPRODUCEDATE,FEXPIRYDATE)
SELECT T1.FID AS FCHECKBILLID, T1.FBILLSEQ AS FCHECKBILLSEQ,T2.FMATERIALID,T2.FSTOCKORGID,T2.FKEEPERTYPEID,T2.FKEEPERID,T2.FOWNERTYPEID,T2.FOWNERID,T2.FSTOCKID,
T2.FSTOCKLOCID,T2.FAUXPROPID,T2.FSTOCKSTATUSID,T2.FLOT,T2.FLOTTEXT,T2.FBOMID,T2.FMTONO,T2.FSUMBASEINVQTY,T2.FBASELOCKQTY,T2.FPRODUCEDATE,T2.FEXPIRYDATE 
from {tempTableForLastSummary} T1 
INNER JOIN {tmpTableForSummaryInvQty} T2 ON (
            T1.FMATERIALID = T2.FMATERIALID
			AND (CASE WHEN T1.FKEEPERID <> 0 THEN T1.FKEEPERID ELSE T2.FKEEPERID END) = T2.FKEEPERID
			AND (CASE WHEN T1.FKEEPERTYPEID <> '' OR T1.FKEEPERTYPEID <> N' ' THEN T1.FKEEPERTYPEID ELSE T2.FKEEPERTYPEID END) = T2.FKEEPERTYPEID
			AND (CASE WHEN T1.FOWNERID <> 0 THEN T1.FOWNERID ELSE T2.FOWNERID END) = T2.FOWNERID
			AND (CASE WHEN T1.FOWNERTYPEID <> '' OR T1.FOWNERTYPEID <> N' ' THEN T1.FOWNERTYPEID ELSE T2.FOWNERTYPEID END) = T2.FOWNERTYPEID
			AND (CASE WHEN T1.FBOMID <> 0 THEN T1.FBOMID ELSE T2.FBOMID END) = T2.FBOMID
			AND (CASE WHEN T1.FLOTTEXT <> '' OR T1.FLOTTEXT <> N' ' THEN T1.FLOTTEXT ELSE T2.FLOTTEXT END) = T2.FLOTTEXT
			--AND (CASE WHEN T1.FLOT <> 0 THEN T1.FLOT ELSE T2.FLOT END) = T2.FLOT
			--AND T1.FPRODUCEDATE = T2.FPRODUCEDATE--不能强制过滤生产日期
			--AND T1.FEXPIRYDATE = T2.FEXPIRYDATE--不能强制过滤到到期日
            AND (CASE WHEN T1.FPRODUCEDATE <> {stringParameter}  THEN T1.FPRODUCEDATE ELSE T2.FPRODUCEDATE END) = T2.FPRODUCEDATE
            AND (CASE WHEN T1.FEXPIRYDATE <> {stringParameter}  THEN T1.FEXPIRYDATE ELSE T2.FEXPIRYDATE END) = T2.FEXPIRYDATE
			AND (CASE WHEN T1.FSTOCKID <> 0 THEN T1.FSTOCKID ELSE T2.FSTOCKID END) = T2.FSTOCKID
			AND (CASE WHEN T1.FSTOCKLOCID <> 0 THEN T1.FSTOCKLOCID ELSE T2.FSTOCKLOCID END) = T2.FSTOCKLOCID
			AND (CASE WHEN T1.FSTOCKSTATUSID <> 0 THEN T1.FSTOCKSTATUSID ELSE T2.FSTOCKSTATUSID END) = T2.FSTOCKSTATUSID
			AND (CASE WHEN T1.FAUXPROPID <> 0 THEN T1.FAUXPROPID ELSE T2.FAUXPROPID END) = T2.FAUXPROPID
			AND (CASE WHEN T1.FSTOCKORGID <> 0 THEN T1.FSTOCKORGID ELSE T2.FSTOCKORGID END) = T2.FSTOCKORGID
			AND (CASE WHEN T1.FMTONO <> '' OR T1.FMTONO <> N' ' THEN T1.FMTONO ELSE T2.FMTONO END) = T2.FMTONO
)";
            // The pair rows carry the request's bill number and sequence so the MERGE can group by
            // them.
            sqlList.Add(new SqlObject(sqlMatch, new List<SqlParam>()));

            // On-hand quantity per request row is the sum over all matched stock rows. Request
            // rows that matched nothing are set to zero first, because the MERGE
            // has no NOT MATCHED branch. The match is on row sequence and material only, not on
            // the bill number.
            sqlList.Add(new SqlObject($@"UPDATE {tempTableForLastSummary} SET FBASEQTY = 0", new List<SqlParam>()));
            // For example, request sequence 1 for material 500 paired with stock rows of 10, 20
            // and 5 gets FBASEQTY 35.
            var sqlUpdate = $@"
MERGE INTO {tempTableForLastSummary} T1
USING (
	SELECT FCHECKBILLID,FCHECKBILLSEQ,FMATERIALID,SUM(FSUMBASEINVQTY) AS FSUMBASEINVQTY FROM {tmpTableForMatchInvData} GROUP BY FCHECKBILLID,FCHECKBILLSEQ,FMATERIALID
) T2
ON(T1.FBILLSEQ = T2.FCHECKBILLSEQ AND T1.FMATERIALID = T2.FMATERIALID)
WHEN MATCHED THEN 
UPDATE SET T1.FBASEQTY = T2.FSUMBASEINVQTY ";
            sqlList.Add(new SqlObject(sqlUpdate, new List<SqlParam>()));

            // All statements run in order as one batch, with a 300-second limit. The match
            // and the MERGE depend on the rows inserted before them.
            DBUtils.ExecuteBatchWithTime(ctx, sqlList, 300);
        }

        /// <summary>
        /// 把参数表存储到数据库表，方便后面的关联操作
        /// </summary>
        /// <param name="tempTableForLastSummary"></param>
        private void InsertQueryParameterToTable(Context ctx, Dictionary<int, GetInvStockDetailArg> dictionarySeqAndParam, string billNo, string tempTableForLastSummary)
        {
            // The DataTable is named after the temp table, and InsertTableToDb uses that name as
            // the insert target.
            DataTable insertTable = GetInsertTable(tempTableForLastSummary);

            // The dictionary key becomes FBILLSEQ, the sequence every later MERGE uses to find
            // this row.
            foreach (var row in dictionarySeqAndParam.Keys)
            {
                // The key comes from the same dictionary, so the lookup always finds a value.
                dictionarySeqAndParam.TryGetValue(row, out var queryParam);

                // The same sentinel date the SQL uses for missing dates, so an unset date compares
                // equal on both sides.
                DateTime minPromiseTime1970 = new DateTime(1970, 1, 1);


                var insertRow = insertTable.NewRow();
                // Every row gets the same bill number, which is why sequence plus material alone
                // identifies a request row in the MERGEs.
                insertRow["FID"] = billNo;
                insertRow["FMATERIALID"] = queryParam.MaterialMasterId;
                insertRow["FAUXPROPID"] = queryParam.AuxPropId;
                insertRow["FBOMID"] = queryParam.BomId;
                insertRow["FMTONO"] = queryParam.MtoNo;
                insertRow["FSTOCKID"] = queryParam.StockId;
                insertRow["FSTOCKLOCID"] = queryParam.StockLocId;
                // Blank lot text becomes one space, matching the ISNULL(..., N' ') default used
                // when summary rows are loaded.
                insertRow["FLOTTEXT"] = queryParam.LotText.IsNullOrEmptyOrWhiteSpace() ? " " : queryParam.LotText;
                insertRow["FLOT"] = queryParam.LotId;
                // A default or pre-1970 date becomes 1970-01-01; for example DateTime.MinValue is
                // stored as the sentinel, which the on-hand match treats as any date.
                insertRow["FPRODUCEDATE"] = queryParam.ProductDate < minPromiseTime1970 ? minPromiseTime1970 : queryParam.ProductDate;
                insertRow["FEXPIRYDATE"] = queryParam.ExpiryDate < minPromiseTime1970 ? minPromiseTime1970 : queryParam.ExpiryDate;
                insertRow["FROWNO"] = queryParam.Row;
                insertRow["FBILLSEQ"] = row;
                // Holds the requested quantity only until the on-hand step resets it to 0 and
                // writes matched stock.
                insertRow["FBASEQTY"] = queryParam.BaseUnitQty;
                // The await and lock columns start at zero so request rows that match nothing keep
                // 0.
                insertRow["FBASEAVBQTY"] = 0m;
                insertRow["FBASEAWAITQTY"] = 0m;
                insertRow["FBASEAVAILABLEQTY"] = 0m;
                insertRow["FSTOCKSTATUSID"] = queryParam.StockStatusId;
                insertRow["FSTOCKORGID"] = queryParam.StockOrgId;
                insertRow["FOWNERTYPEID"] = queryParam.OwnerTypeId;
                insertRow["FOWNERID"] = queryParam.OwnerId;
                insertRow["FLOCKQTY"] = 0m;

                // FROWNO is the DataTable primary key, so two requests with the same Row value
                // make this add throw a constraint exception.
                insertTable.Rows.Add(insertRow);
            }

            // Written in one bulk call after all rows are built.
            InsertTableToDb(ctx, insertTable);
        }

        private DataTable GetInsertTable(string tableName)
        {
            // Column names match the request temp table and the parameter names of the bulk
            // insert, so any column added here must be added in both places.
            var insertTable = new DataTable(tableName);
            insertTable.Columns.Add("FID", typeof(string));
            insertTable.Columns.Add("FMATERIALID", typeof(Int64));
            insertTable.Columns.Add("FAUXPROPID", typeof(Int64));
            insertTable.Columns.Add("FBOMID", typeof(Int64));
            insertTable.Columns.Add("FMTONO", typeof(string));
            insertTable.Columns.Add("FSTOCKID", typeof(Int64));
            insertTable.Columns.Add("FSTOCKLOCID", typeof(Int64));
            insertTable.Columns.Add("FLOTTEXT", typeof(string));
            insertTable.Columns.Add("FLOT", typeof(Int64));
            insertTable.Columns.Add("FPRODUCEDATE", typeof(DateTime));
            insertTable.Columns.Add("FEXPIRYDATE", typeof(DateTime));
            insertTable.Columns.Add("FROWNO", typeof(Int64));
            insertTable.Columns.Add("FBASEQTY", typeof(Decimal));
            insertTable.Columns.Add("FBASEAVBQTY", typeof(Decimal));
            insertTable.Columns.Add("FBASEAWAITQTY", typeof(Decimal));
            insertTable.Columns.Add("FBASEAVAILABLEQTY", typeof(Decimal));
            insertTable.Columns.Add("FSTOCKSTATUSID", typeof(Int64));
            insertTable.Columns.Add("FSTOCKORGID", typeof(Int64));
            insertTable.Columns.Add("FOWNERTYPEID", typeof(string));
            insertTable.Columns.Add("FOWNERID", typeof(Int64));
            insertTable.Columns.Add("FBILLSEQ", typeof(int));
            insertTable.Columns.Add("FLOCKQTY", typeof(Int64));
            // The key is enforced only in memory while rows are added; the session table itself is
            // created without one.
            insertTable.PrimaryKey = new DataColumn[] { insertTable.Columns["FROWNO"] };

            return insertTable;
        }

        private void InsertTableToDb(Context ctx, DataTable insertTable)
        {
            // An empty DataTable sends nothing to the database.
            if (insertTable.Rows.Count > 0)
            {
                // Each @ parameter carries the name of a DataTable column; the keeper columns are
                // not listed, so request rows keep keeper id 0 and a blank keeper type.
                var sqlInsertTime = $@"INSERT INTO {insertTable.TableName}( 
                                    FID,
                                    FMATERIALID ,			
	                                FAUXPROPID,
	                                FBOMID ,
                                    FMTONO ,
	                                FSTOCKID ,
	                                FSTOCKLOCID ,
	                                FLOTTEXT,
                                    FLOT,
                                    FPRODUCEDATE ,
                                    FEXPIRYDATE ,
                                    FROWNO ,                                  
                                    FBASEQTY ,
                                    FBASEAVBQTY ,
                                    FBASEAWAITQTY ,
                                    FBASEAVAILABLEQTY ,
	                                FSTOCKSTATUSID ,
                                    FSTOCKORGID,
	                                FOWNERTYPEID ,
	                                FOWNERID,
                                    FBILLSEQ,
                                    FLOCKQTY
                                   ) 
                                    VALUES(   
                                    @FID,
                                    @FMATERIALID ,			
	                                @FAUXPROPID,
	                                @FBOMID ,
                                    @FMTONO ,
	                                @FSTOCKID ,
	                                @FSTOCKLOCID ,
	                                @FLOTTEXT,
                                    @FLOT,
                                    @FPRODUCEDATE ,
                                    @FEXPIRYDATE ,
                                    @FROWNO ,                                  
                                    @FBASEQTY ,
                                    @FBASEAVBQTY ,
                                    @FBASEAWAITQTY ,
                                    @FBASEAVAILABLEQTY ,
	                                @FSTOCKSTATUSID ,
                                    @FSTOCKORGID,
	                                @FOWNERTYPEID ,
	                                @FOWNERID,
                                    @FBILLSEQ,
                                    @FLOCKQTY)";

                // The DataTable rows are bound to the parameterized insert in one call.
                DBUtils.BulkInserts(ctx, sqlInsertTime, string.Empty, insertTable);
            }
        }

        /// <summary>
        /// 累计销售订单的 待发量
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="materialMasterIdArray"></param>
        /// <param name="tempTableName"></param>
        /// <param name="statusFilter"></param>
        private void CountAwaitQtyBySaleOrder(Context ctx, string stockField, string stockLocField, long[] stockOrgIdArray, long[] materialMasterIdArray, string tempTableName, string statusFilter, string tmpTableForSummaryAvbQty, string tmpTableForMatchWaitData)
        {
            // Counts open sales order lines as await quantity. Inside this method tempTableName is
            // the request table and tmpTableForSummaryAvbQty is the order summary table. Lock
            // quantity on an order line is the sum of type '3' reserve links against inventory for
            // that order entry.
            CommonService commonService = new CommonService();
            var isUsePLNReserve = commonService.IsUsePLNReserve(ctx);

            var batchSql = new List<SqlObject>();
            //1.统计出待发量
            //1.1、统计出所有锁库的

            var sqlSelect = $@"
INSERT  INTO {tmpTableForSummaryAvbQty} 
(FMASTERID,FENTRYID,FBILLSEQ, FSTOCKBASEQTY,FSTOCKBASEREBACKQTY,FSTOCKBASESTOCKOUTQTY,FBASETRANSJOINQTY,FBASELOCKQTY,FSUMBASEUNITQTY,FSTOCKORGID,FSTOCKID,FSTOCKLOCID,FAUXPROPID,
FMTONO,FBOMID,FLOT,FLOTTEXT,FPRODUCEDATE,FEXPIRYDATE,FSTOCKSTATUSID,FOWNERTYPEID,FOWNERID,FID,FDOCUMENTSTATUS)
  
SELECT TBM.FMASTERID AS FMASTERID,
       SOE.FENTRYID, --分录
       SOE.FSEQ AS FBILLSEQ, --行号
       SOE.FSTOCKBASEQTY, --库存基本数量
       SOEE.FSTOCKBASEREBACKQTY, --退货补货数量
       SOEE.FSTOCKBASESTOCKOUTQTY, --累计出库数量
       SOER.FBASETRANSJOINQTY, --关联调拨数量
       ISNULL(TKE.FBASELOCKQTY, 0) AS FBASELOCKQTY,--锁库或预留数量
       SOE.FSTOCKBASEQTY + SOEE.FSTOCKBASEREBACKQTY-SOEE.FSTOCKBASESTOCKOUTQTY- ISNULL(TKE.FBASELOCKQTY, 0) AS FSUMBASEUNITQTY,--待发量（单据数量+退货补货数量-累计出库数量-锁库数量）
       SOE.FSTOCKORGID AS FSTOCKORGID,--库存组织
       {(Kingdee.BOS.Util.ObjectUtils.IsNullOrEmpty(stockField) ? "0 AS FSTOCKID" : string.Format("SOE.{0} AS FSTOCKID", stockField))} ,--仓库ID
       {(Kingdee.BOS.Util.ObjectUtils.IsNullOrEmpty(stockLocField) ? "0 AS FSTOCKLOCID" : string.Format("SOE.{0} AS FSTOCKLOCID", stockLocField))} ,--仓位ID
       SOE.FAUXPROPID AS FAUXPROPID,--辅助属性
       SOE.FMTONO AS FMTONO,--计划跟踪号
       ISNULL(TBOM.FMASTERID,0) AS FBOMID,--BOM
       --ISNULL(TBDLM.FLOTID,0) AS FLOT,--批号Id
       --ISNULL(TBDLM.FNUMBER, N' ') AS FLOTTEXT,--批号编码
       ISNULL(SOE.FLOT,0) AS FLOT,--批号Id
       ISNULL(SOE.FLOT_TEXT, N' ') AS FLOTTEXT,--批号编码
       ISNULL(SOE.FPRODUCEDATE,@MINTIME1) AS FPRODUCEDATE,--生产日期
       ISNULL(SOE.FEXPIRYDATE,@MINTIME2) AS FEXPIRYDATE,--过期日期
       10000 AS FSTOCKSTATUSID,--库存状态
       SOE.FOWNERTYPEID AS FOWNERTYPEID,--货主类型
       SOE.FOWNERID AS FOWNERID,--货主
       SO.FBILLNO FID,--单据编号
       SO.FDOCUMENTSTATUS FDOCUMENTSTATUS--业务状态
   FROM T_SAL_ORDERENTRY SOE
 INNER JOIN T_SAL_ORDERENTRY_E SOEE    ON SOEE.FENTRYID = SOE.FENTRYID
 INNER JOIN T_SAL_ORDERENTRY_D SOED    ON SOED.FENTRYID = SOE.FENTRYID
 INNER JOIN T_SAL_ORDERENTRY_R SOER    ON SOER.FENTRYID = SOE.FENTRYID
 INNER JOIN T_SAL_ORDER SO    ON SO.FID = SOE.FID
 INNER JOIN T_BD_MATERIAL TBM    ON TBM.FMATERIALID = SOE.FMATERIALID
 LEFT JOIN T_ENG_BOM TBOM    ON TBOM.FID = SOE.FBOMID 

LEFT JOIN (SELECT PLR.FSRCINTERID FORDERID,--锁库或预留的单据ID
                  PLR.FSRCENTRYID FORDERENTRYID,--锁库或预留的分录ID
                  SUM(PLRD.FBASEQTY) FBASELOCKQTY --锁库或预留数量
             FROM T_PLN_RESERVELINK PLR--预留关系表
            INNER JOIN T_PLN_RESERVELINKENTRY PLRD ---预留关系分录表
               ON PLR.FID = PLRD.FID
            WHERE PLR.FSRCFORMID = 'SAL_SaleOrder' --在销售订单上锁库或预留
              AND PLRD.FSUPPLYFORMID = 'STK_Inventory' --作用于即时库存
              AND PLR.FRESERVETYPE = '3' --锁库
			  {(isUsePLNReserve ? "" : " AND plrd.FLINKTYPE = '4' ")} --判断订单预留的数量 
              AND EXISTS
            (SELECT {IxbeNo.SCM.App.Core.Util.SCMCommonUtil.GetCardinalityString(ctx, "B", materialMasterIdArray.Length)} 1 FROM TABLE(fn_StrSplit(@FMASTERIDN, ',', 1)) B WHERE B.FID = PLRD.FMATERIALID) --通过物料过滤锁库或预留数据					  
            GROUP BY PLR.FSRCINTERID, PLR.FSRCENTRYID) TKE
  ON TKE.FORDERID = SOE.FID
 AND TKE.FORDERENTRYID = SOE.FENTRYID

 WHERE EXISTS (SELECT {IxbeNo.SCM.App.Core.Util.SCMCommonUtil.GetCardinalityString(ctx, "MATB", materialMasterIdArray.Length)} 1 FROM TABLE(fn_StrSplit(@FMASTERID, ',', 1)) MATB WHERE MATB.FID = TBM.FMASTERID) --通过物料过滤数据
   AND EXISTS (SELECT {IxbeNo.SCM.App.Core.Util.SCMCommonUtil.GetCardinalityString(ctx, "B", stockOrgIdArray.Length)} 1 FROM TABLE(fn_StrSplit(@FSTKORGID, ',', 1)) B WHERE B.FID = SOE.FSTOCKORGID) --库存组织过滤
   AND SOEE.FSTOCKBASESTOCKOUTQTY - SOEE.FSTOCKBASEREBACKQTY < SOE.FSTOCKBASEQTY --销售订单累计出库-累计退货补货<订单数量,都以按照库存基本单位来换算
   AND SO.FDOCUMENTSTATUS <> 'Z'
   AND SO.FCLOSESTATUS = 'A'
   AND SO.FCANCELSTATUS = 'A'
   AND SOE.FMRPCLOSESTATUS = 'A'
   AND SOE.FMRPTERMINATESTATUS = 'A' --行终止状态
-- AND SOE.FMRPFREEZESTATUS='A'  行冻结的按照正常计算  ";


            // Missing order-line dates become this sentinel so they can equal the clamped request
            // dates.
            var parameters = new DateTime(1970, 1, 1);
            var listParam = new List<SqlParam>();
            listParam.Add(new SqlParam("@MINTIME1", KDDbType.DateTime, parameters));
            listParam.Add(new SqlParam("@MINTIME2", KDDbType.DateTime, parameters));
            listParam.Add(new SqlParam("@FMASTERIDN", KDDbType.Int64Array, materialMasterIdArray));
            // The material list is bound twice, once for the reserve subquery and once for the
            // main filter.
            listParam.Add(new SqlParam("@FMASTERID", KDDbType.Int64Array, materialMasterIdArray));

            listParam.Add(new SqlParam("@FSTKORGID", KDDbType.Int64Array, stockOrgIdArray));

            batchSql.Add(new SqlObject(sqlSelect, listParam));


            // Pairs every request row with each order line it accepts, using zero ids as
            // wildcards, but dates must match exactly here. The status filter, when set, is
            // appended to the ON clause and restricts which order lines pair.
            var sqlInsertMatch = $@"
INSERT INTO {tmpTableForMatchWaitData} 
(FCHECKBILLID,FCHECKBILLSEQ,FSUMBILLID,FSUMBILLSEQ,FMASTERID,FSTOCKORGID,FSTOCKID,
FSTOCKLOCID,FAUXPROPID,FMTONO,FBOMID,FLOT,FLOTTEXT,                                  
FPRODUCEDATE,FEXPIRYDATE,FSTOCKSTATUSID,FOWNERTYPEID,FOWNERID,FSUMBASEUNITQTY,FBASELOCKQTY)
SELECT T1.FID AS FCHECKBILLID, T1.FBILLSEQ AS FCHECKBILLSEQ, T2.FID AS FSUMBILLID,T2.FBILLSEQ AS FSUMBILLSEQ,T2.FMASTERID,T2.FSTOCKORGID,T2.FSTOCKID,
T2.FSTOCKLOCID,T2.FAUXPROPID,T2.FMTONO,T2.FBOMID,T2.FLOT,T2.FLOTTEXT,                                  
T2.FPRODUCEDATE,T2.FEXPIRYDATE,T2.FSTOCKSTATUSID,T2.FOWNERTYPEID,T2.FOWNERID,T2.FSUMBASEUNITQTY,T2.FBASELOCKQTY
	FROM {tempTableName} T1
INNER JOIN {tmpTableForSummaryAvbQty} T2 ON (
            T1.FMATERIALID = T2.FMASTERID
			AND (CASE WHEN T1.FOWNERID <> 0 THEN T1.FOWNERID ELSE T2.FOWNERID END) = T2.FOWNERID
			AND (CASE WHEN T1.FOWNERTYPEID <> '' OR T1.FOWNERTYPEID <> N' ' THEN T1.FOWNERTYPEID ELSE T2.FOWNERTYPEID END) = T2.FOWNERTYPEID
			AND (CASE WHEN T1.FBOMID <> 0 THEN T1.FBOMID ELSE T2.FBOMID END) = T2.FBOMID
			AND (CASE WHEN T1.FLOTTEXT <> '' OR T1.FLOTTEXT <> N' ' THEN T1.FLOTTEXT ELSE T2.FLOTTEXT END) = T2.FLOTTEXT
			--AND (CASE WHEN T1.FLOT <> 0 THEN T1.FLOT ELSE T2.FLOT END) = T2.FLOT
			AND T1.FPRODUCEDATE = T2.FPRODUCEDATE
			AND T1.FEXPIRYDATE = T2.FEXPIRYDATE
			AND (CASE WHEN T1.FSTOCKID <> 0 THEN T1.FSTOCKID ELSE T2.FSTOCKID END) = T2.FSTOCKID
			AND (CASE WHEN T1.FSTOCKLOCID <> 0 THEN T1.FSTOCKLOCID ELSE T2.FSTOCKLOCID END) = T2.FSTOCKLOCID
			AND (CASE WHEN T1.FSTOCKSTATUSID <> 0 THEN T1.FSTOCKSTATUSID ELSE T2.FSTOCKSTATUSID END) = T2.FSTOCKSTATUSID
			AND (CASE WHEN T1.FAUXPROPID <> 0 THEN T1.FAUXPROPID ELSE T2.FAUXPROPID END) = T2.FAUXPROPID
			AND (CASE WHEN T1.FSTOCKORGID <> 0 THEN T1.FSTOCKORGID ELSE T2.FSTOCKORGID END) = T2.FSTOCKORGID
			AND (CASE WHEN T1.FMTONO <> '' OR T1.FMTONO <> N' ' THEN T1.FMTONO ELSE T2.FMTONO END) = T2.FMTONO
		) 
--WHERE T1.FID <> T2.FID --排除统计到自身单据的待发量（这样自身单据的锁库就统计不到了，在初始表中排除自身待发）
{(Kingdee.BOS.Util.ObjectUtils.IsNullOrEmpty(statusFilter) ? "" : "AND " + statusFilter)}";

            // Must follow the summary insert in the same batch, since it reads the rows inserted
            // there.
            batchSql.Add(new SqlObject(sqlInsertMatch, new List<SqlParam>()));

            //更新LOCK
            var strUpdateLock = $@"
MERGE INTO {tempTableName} T1
USING (SELECT FSUMBILLID, FSUMBILLSEQ, FMASTERID,SUM(FBASELOCKQTY) FSUMBASELOCKQTY FROM {tmpTableForMatchWaitData} GROUP BY FSUMBILLID,FSUMBILLSEQ,FMASTERID) T2
ON(T1.FID = T2.FSUMBILLID AND T1.FBILLSEQ = T2.FSUMBILLSEQ AND T1.FMATERIALID = T2.FMASTERID)
WHEN MATCHED THEN
UPDATE SET T1.FLOCKQTY=T2.FSUMBASELOCKQTY";
            // Writes an order line's lock quantity onto the request row whose own bill number and
            // sequence equal that line. SUM adds the lock once for every request row that paired
            // with the same line, so two such pairs give twice the lock.
            batchSql.Add(new SqlObject(strUpdateLock, new List<SqlParam>()));

            // Await per request row is the sum over all paired order lines; for example lines
            // waiting 45 and 15 give FBASEAWAITQTY 60. Rows with no pair keep 0 because the MERGE
            // has no NOT MATCHED branch.
            var sqlUpdate = $@"
MERGE INTO {tempTableName} T1
USING (
	SELECT FCHECKBILLID,FCHECKBILLSEQ,FMASTERID,SUM(FSUMBASEUNITQTY) AS FSUMBASEUNITQTY FROM {tmpTableForMatchWaitData} 
    --WHERE FCHECKBILLID<>FSUMBILLID--排除统计到自身单据的待发量
    GROUP BY FCHECKBILLID,FCHECKBILLSEQ,FMASTERID
) T2
ON(T1.FBILLSEQ = T2.FCHECKBILLSEQ AND T1.FMATERIALID = T2.FMASTERID)
WHEN MATCHED THEN 
UPDATE SET T1.FBASEAWAITQTY = T2.FSUMBASEUNITQTY";
            batchSql.Add(new SqlObject(sqlUpdate, new List<SqlParam>()));

            #region 计算的时间会受影响
            // The four statements run in order as one batch with a 300-second limit.
            DBUtils.ExecuteBatchWithTime(ctx, batchSql, 300);
            #endregion
        }

        /// <summary>
        /// 从发货通知单上查询的时候统计待发量
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="materialMasterIdArray"></param>
        /// <param name="tempTableName"></param>
        /// <param name="statusFilter"></param>
        private void CountAwaitQtyByDelivery(Context ctx, long[] stockOrgIdArray, long[] materialMasterIdArray, string tempTableName, string statusFilter, string tmpTableForSummaryAvbQty, string tmpTableForMatchWaitData)
        {
            // Counts open delivery notice lines as await quantity, with the same swapped
            // table-parameter names as the sales order counter. Lock quantity comes from reserve
            // links on the sales order entry linked to each notice line.
            CommonService commonService = new CommonService();
            var isUsePLNReserve = commonService.IsUsePLNReserve(ctx);

            // Await per notice line is stock base qty minus stock-out qty; for example 50 - 20 =
            // 30. The lock is gathered but not subtracted here.
            var batchSql = new List<SqlObject>();
            //1.统计出待发量
            //1.1、统计出所有锁库的
            var sqlSelect = $@" 
INSERT INTO {tmpTableForSummaryAvbQty} 
(FMASTERID,FENTRYID,FBILLSEQ,FSTOCKBASEQTY,FSTOCKBASESUMOUTQTY,FBASETRANSFERQTY,FBASELOCKQTY,FSUMBASEUNITQTY,FSTOCKORGID,FSTOCKID,FSTOCKLOCID,FBUSTOCKID,FAUXPROPID,
FMTONO,FBOMID,FLOT,FLOTTEXT,FPRODUCEDATE,FEXPIRYDATE,FSTOCKSTATUSID,FOWNERTYPEID,FOWNERID,FDOCUMENTSTATUS,FID)
SELECT TBM.FMASTERID AS FMASTERID,--物料
       TSDNE.FENTRYID AS FENTRYID,--分录
       TSDNE.FSEQ AS FBILLSEQ, --行号
       TSDNEE.FSTOCKBASEQTY AS FSTOCKBASEQTY,--库存基本数量
       TSDNEE.FSTOCKBASESUMOUTQTY AS FSTOCKBASESUMOUTQTY,--累计出库数量
       TSDNE.FBASETRANSFERQTY AS FBASETRANSFERQTY,--关联调拨数量
       ISNULL(TKE.FBASELOCKQTY, 0) FBASELOCKQTY,--上游订单锁库数量
       (TSDNEE.FSTOCKBASEQTY - TSDNEE.FSTOCKBASESUMOUTQTY) AS FSUMBASEUNITQTY,--待发量（库存基本数量-累计出库数量）
       TSDN.FDELIVERYORGID AS FSTOCKORGID,--发货组织
       TSDNE.FSHIPMENTSTOCKID AS FSTOCKID,--出货仓库
       TSDNE.FSHIPMENTSTOCKLOCID AS FSTOCKLOCID,--出货仓位
       TSDNE.FBACKUPSTOCKID AS FBUSTOCKID,--备货仓库
       TSDNE.FAUXPROPID AS FAUXPROPID,--辅助属性
       TSDNE.FMTONO AS FMTONO,--计划跟踪号
       ISNULL(TBOM.FMASTERID,0) AS FBOMID,--BOM编码
       --ISNULL(TBDLM.FLOTID,0) AS FLOT,--批号
       --ISNULL(TBDLM.FNUMBER, N' ') AS FLOTTEXT,--批号编码
       ISNULL(TSDNE.FLOT,0) AS FLOT,--批号ID
       ISNULL(TSDNE.FLOT_TEXT, N' ') AS FLOTTEXT,--批号编码
       ISNULL(TSDNE.FPRODUCEDATE,@MINTIME1) AS FPRODUCEDATE,--生产日期
       ISNULL(TSDNE.FEXPIRYDATE,@MINTIME2) AS FEXPIRYDATE,--过去日期
       CASE WHEN TSDNE.FSTOCKSTATUSID > 0 THEN TSDNE.FSTOCKSTATUSID ELSE 10000 END AS FSTOCKSTATUSID,--库存状态
       TSDN.FOWNERTYPEID AS FOWNERTYPEID,--货主类型
       TSDNEE.FOWNERID AS FOWNERID,--货主
       TSDN.FDOCUMENTSTATUS AS FDOCUMENTSTATUS,--业务状态（A:新建 Z:暂存 B: 审核中 C: 已审核 D:重新审核）
       TSDN.FBILLNO AS FID--单据编号
  FROM T_SAL_DELIVERYNOTICEENTRY TSDNE 
 INNER JOIN T_SAL_DELIVERYNOTICEENTRY_E TSDNEE
    ON TSDNEE.FENTRYID = TSDNE.FENTRYID
 INNER JOIN T_SAL_DELIVERYNOTICE TSDN
    ON TSDN.FID = TSDNE.FID --发货通知单主表和明细表关联，通过fid关联
 LEFT JOIN T_SAL_DELIVERYNOTICEENTRY_LK TSDNEL 
    ON TSDNE.FENTRYID = TSDNEL.FENTRYID -- 关联发货通知单link表，确定分录对应的订单分录
 INNER JOIN T_BD_MATERIAL TBM
    ON TBM.FMATERIALID = TSDNE.FMATERIALID --发货通知单明细表和物料关联，关联媒介是物料Id
  --LEFT JOIN T_BD_LOTMASTER TBDLM
    --ON TBDLM.FNUMBER = TSDNE.FLOT_TEXT
   --AND TSDNE.FLOT = TBDLM.FLOTID
   --AND TBDLM.FMATERIALID = TBM.FMASTERID
   --AND TBDLM.FBIZTYPE = '1'
   --AND TBDLM.FUSEORGID = TSDN.FDELIVERYORGID
  LEFT JOIN T_ENG_BOM TBOM
    ON TBOM.FID = TSDNE.FBOMID
  -- 统计上游订单的锁库部分数量
  LEFT JOIN (SELECT PLR.FSRCINTERID FORDERID,--锁库或预留的单据ID
                    PLR.FSRCENTRYID FORDERENTRYID,--锁库或预留的分录ID
                    SUM(PLRD.FBASEQTY) FBASELOCKQTY --锁库或预留数量
               FROM T_PLN_RESERVELINK PLR--预留关系表
              INNER JOIN T_PLN_RESERVELINKENTRY PLRD ---预留关系分录表
                 ON PLR.FID = PLRD.FID
              WHERE PLR.FSRCFORMID = 'SAL_SaleOrder' --在销售订单上锁库或预留
                AND PLRD.FSUPPLYFORMID = 'STK_Inventory' --作用于即时库存
                AND PLR.FRESERVETYPE = '3' --锁库
				{(isUsePLNReserve ? "" : " AND plrd.FLINKTYPE = '4' ")} --判断订单预留的数量 
                AND EXISTS
              (SELECT {IxbeNo.SCM.App.Core.Util.SCMCommonUtil.GetCardinalityString(ctx, "B", materialMasterIdArray.Length)} 1 FROM TABLE(fn_StrSplit(@FMASTERIDN, ',', 1)) B WHERE B.FID = PLRD.FMATERIALID) --通过物料过滤锁库或预留数据					  
              GROUP BY PLR.FSRCINTERID, PLR.FSRCENTRYID)
			  TKE
    ON TKE.FORDERID = TSDNEL.FSBILLID
   AND TKE.FORDERENTRYID = TSDNEL.FSID
 WHERE EXISTS (SELECT {IxbeNo.SCM.App.Core.Util.SCMCommonUtil.GetCardinalityString(ctx, "B", materialMasterIdArray.Length)} 1
          FROM TABLE(fn_StrSplit(@FMASTERID, ',', 1)) B
         WHERE B.FID = TBM.FMASTERID) --进行物料筛选
   AND EXISTS (SELECT {IxbeNo.SCM.App.Core.Util.SCMCommonUtil.GetCardinalityString(ctx, "B", stockOrgIdArray.Length)} 1
          FROM TABLE(fn_StrSplit(@FSTKORGID, ',', 1)) B
         WHERE B.FID = TSDN.FDELIVERYORGID) --库存组织过滤
   AND TSDNE.FBASESUMOUTQTY < TSDNE.FBASEUNITQTY --发货通知单上累计用累计出库数量<基本单位数量进行过滤
   AND TSDN.FDOCUMENTSTATUS <> 'Z' --统计单据状态不为暂存状态
   AND TSDN.FCLOSESTATUS = 'A'
   AND TSDN.FCANCELSTATUS = 'A' --单据未取消且未关闭
   AND TSDNE.FCLOSESTATUS = 'A'
   AND TSDNEE.FTERMINATIONSTATUS = 'A' ";


            // Same sentinel and array bindings as the order counter, in a different order; the
            // names, not the order, tie them to the SQL.
            var parameters = new DateTime(1970, 1, 1);
            var listParam = new List<SqlParam>();
            listParam.Add(new SqlParam("@FMASTERID", KDDbType.Int64Array, materialMasterIdArray));
            listParam.Add(new SqlParam("@FMASTERIDN", KDDbType.Int64Array, materialMasterIdArray));
            listParam.Add(new SqlParam("@FSTKORGID", KDDbType.Int64Array, stockOrgIdArray));
            listParam.Add(new SqlParam("@MINTIME1", KDDbType.DateTime, parameters));
            listParam.Add(new SqlParam("@MINTIME2", KDDbType.DateTime, parameters));
            batchSql.Add(new SqlObject(sqlSelect, listParam));


            // Like the order match, but a request warehouse id may equal either the shipment
            // warehouse or the backup warehouse of the notice line, and zero matches both.
            var sqlInsertMatch = $@" 
INSERT INTO {tmpTableForMatchWaitData} 
(FCHECKBILLID,FCHECKBILLSEQ,FSUMBILLID,FSUMBILLSEQ,FMASTERID,FSTOCKORGID,FSTOCKID,
FSTOCKLOCID,FBUSTOCKID,FAUXPROPID,FMTONO,FBOMID,FLOT,FLOTTEXT,                                  
FPRODUCEDATE,FEXPIRYDATE,FSTOCKSTATUSID,FOWNERTYPEID,FOWNERID,FSUMBASEUNITQTY,FBASELOCKQTY)
SELECT T1.FID AS FCHECKBILLID, T1.FBILLSEQ AS FCHECKBILLSEQ, T2.FID AS FSUMBILLID,T2.FBILLSEQ AS FSUMBILLSEQ,T2.FMASTERID,T2.FSTOCKORGID,T2.FSTOCKID,
T2.FSTOCKLOCID,T2.FBUSTOCKID,T2.FAUXPROPID,T2.FMTONO,T2.FBOMID,T2.FLOT,T2.FLOTTEXT,                                  
T2.FPRODUCEDATE,T2.FEXPIRYDATE,T2.FSTOCKSTATUSID,T2.FOWNERTYPEID,T2.FOWNERID,T2.FSUMBASEUNITQTY,T2.FBASELOCKQTY
	FROM {tempTableName} T1
INNER JOIN {tmpTableForSummaryAvbQty} T2 ON (
            T1.FMATERIALID = T2.FMASTERID
			AND (CASE WHEN T1.FOWNERID <> 0 THEN T1.FOWNERID ELSE T2.FOWNERID END) = T2.FOWNERID
			AND (CASE WHEN T1.FOWNERTYPEID <> '' OR T1.FOWNERTYPEID <> N' ' THEN T1.FOWNERTYPEID ELSE T2.FOWNERTYPEID END) = T2.FOWNERTYPEID
			AND (CASE WHEN T1.FBOMID <> 0 THEN T1.FBOMID ELSE T2.FBOMID END) = T2.FBOMID
			AND (CASE WHEN T1.FLOTTEXT <> '' OR T1.FLOTTEXT <> N' ' THEN T1.FLOTTEXT ELSE T2.FLOTTEXT END) = T2.FLOTTEXT
			--AND (CASE WHEN T1.FLOT <> 0 THEN T1.FLOT ELSE T2.FLOT END) = T2.FLOT
			AND T1.FPRODUCEDATE = T2.FPRODUCEDATE
			AND T1.FEXPIRYDATE = T2.FEXPIRYDATE
			AND ( 
                    (CASE WHEN T1.FSTOCKID <> 0 THEN T1.FSTOCKID ELSE T2.FSTOCKID END) = T2.FSTOCKID
                    OR  
                    (CASE WHEN T1.FSTOCKID <> 0 THEN T1.FSTOCKID ELSE T2.FBUSTOCKID END) = T2.FBUSTOCKID
                )
			AND (CASE WHEN T1.FSTOCKLOCID <> 0 THEN T1.FSTOCKLOCID ELSE T2.FSTOCKLOCID END) = T2.FSTOCKLOCID
			AND (CASE WHEN T1.FSTOCKSTATUSID <> 0 THEN T1.FSTOCKSTATUSID ELSE T2.FSTOCKSTATUSID END) = T2.FSTOCKSTATUSID
			AND (CASE WHEN T1.FAUXPROPID <> 0 THEN T1.FAUXPROPID ELSE T2.FAUXPROPID END) = T2.FAUXPROPID
			AND (CASE WHEN T1.FSTOCKORGID <> 0 THEN T1.FSTOCKORGID ELSE T2.FSTOCKORGID END) = T2.FSTOCKORGID
			AND (CASE WHEN T1.FMTONO <> '' OR T1.FMTONO <> N' ' THEN T1.FMTONO ELSE T2.FMTONO END) = T2.FMTONO
		)
--WHERE T1.FID <> T2.FID --排除自身单据 
{(Kingdee.BOS.Util.ObjectUtils.IsNullOrEmpty(statusFilter) ? "" : "AND " + statusFilter)}";
            // Runs after the notice summary insert in the same batch.
            batchSql.Add(new SqlObject(sqlInsertMatch, new List<SqlParam>()));

            //更新LOCK
            var strUpdateLock = $@"
MERGE INTO {tempTableName} T1
USING (SELECT FSUMBILLID, FSUMBILLSEQ, FMASTERID,MAX(FBASELOCKQTY) FSUMBASELOCKQTY FROM {tmpTableForMatchWaitData} GROUP BY FSUMBILLID,FSUMBILLSEQ,FMASTERID) T2
ON(T1.FID = T2.FSUMBILLID AND T1.FBILLSEQ = T2.FSUMBILLSEQ AND T1.FMATERIALID = T2.FMASTERID)
WHEN MATCHED THEN
UPDATE SET T1.FLOCKQTY=T2.FSUMBASELOCKQTY";
            // Uses MAX rather than SUM, so a notice line paired with several request rows
            // contributes its lock once; for example two pairs each carrying 8 give 8.
            batchSql.Add(new SqlObject(strUpdateLock, new List<SqlParam>()));

            // Sums the await of every paired notice line per request row; unpaired rows keep 0.
            var sqlUpdate = $@"
MERGE INTO {tempTableName} T1
USING (
	SELECT FCHECKBILLID,FCHECKBILLSEQ,FMASTERID,SUM(FSUMBASEUNITQTY) AS FSUMBASEUNITQTY FROM {tmpTableForMatchWaitData} 
    --WHERE FCHECKBILLID<>FSUMBILLID--排除统计到自身单据的待发量
    GROUP BY FCHECKBILLID,FCHECKBILLSEQ,FMASTERID
) T2
ON(T1.FBILLSEQ = T2.FCHECKBILLSEQ AND T1.FMATERIALID = T2.FMASTERID)
WHEN MATCHED THEN 
UPDATE SET T1.FBASEAWAITQTY = T2.FSUMBASEUNITQTY ";
            batchSql.Add(new SqlObject(sqlUpdate, new List<SqlParam>()));

            #region 计算的时间会受影响
            // Runs the statements in order in one batch, as in the order counter.
            DBUtils.ExecuteBatchWithTime(ctx, batchSql, 300);
            #endregion
        }

        /// <summary>
        /// 创建汇总发货通知单的临时表
        /// </summary>
        private string CreteTempTableForSummayDelivery(Context ctx)
        {
            // Holds one row per open delivery notice line; FBUSTOCKID carries the backup warehouse
            // used as an alternative match.
            var fieldStr = $@" ( 
                                    FMASTERID INT DEFAULT 0,			
	                                FENTRYID INT DEFAULT 0,
                                    FBILLSEQ INT DEFAULT 0,
	                                FSTOCKBASEQTY DECIMAL(23,10) DEFAULT 0,
	                                FBASELOCKQTY DECIMAL(23,10) DEFAULT 0,
                                    FSTOCKBASESUMOUTQTY DECIMAL(23,10) DEFAULT 0,
	                                FBASETRANSFERQTY DECIMAL(23,10) DEFAULT 0,
	                                FSUMBASEUNITQTY DECIMAL(23,10) DEFAULT 0,
                                    FSTOCKORGID INT DEFAULT 0,
                                    FSTOCKID INT DEFAULT 0,
                                    FSTOCKLOCID INT DEFAULT 0,
                                    FBUSTOCKID INT DEFAULT 0,
                                    FAUXPROPID INT DEFAULT 0,
                                    FMTONO NVARCHAR (255) DEFAULT '',
                                    FBOMID INT DEFAULT 0,
                                    FLOT INT DEFAULT 0,
                                    FLOTTEXT NVARCHAR (255) DEFAULT '',                                    
                                    FPRODUCEDATE DATETIME,
                                    FEXPIRYDATE DATETIME,
                                    FSTOCKSTATUSID INT DEFAULT 0,
                                    FOWNERTYPEID VARCHAR (36) DEFAULT '',
                                    FOWNERID INT DEFAULT 0,
                                    FDOCUMENTSTATUS CHAR(1) DEFAULT '0',
                                    FID NVARCHAR(60) DEFAULT ''
                                )";



            // The returned name is the table actually created in the session and is what every
            // later statement must use.
            return DBUtils.CreateSessionTemplateTable(ctx, "TM_SAL_AVBSUMDELIVERY", fieldStr);
        }

        /// <summary>
        /// 创建汇总销售订单的临时表
        /// </summary>
        private string CreteTempTableForSummaySaleOrder(Context ctx)
        {
            // Holds one row per open sales order line with the quantities used in its await
            // formula.
            var fieldStr = $@" ( 
                                    FMASTERID INT DEFAULT 0,			
	                                FENTRYID INT DEFAULT 0,
                                    FBILLSEQ INT DEFAULT 0,
	                                FSTOCKBASEQTY DECIMAL(23,10) DEFAULT 0,
                                    FSTOCKBASEREBACKQTY DECIMAL(23,10) DEFAULT 0,
	                                FSTOCKBASESTOCKOUTQTY DECIMAL(23,10) DEFAULT 0,
	                                FBASETRANSJOINQTY DECIMAL(23,10) DEFAULT 0,
                                    FBASELOCKQTY DECIMAL(23,10) DEFAULT 0,
                                    FSUMBASEUNITQTY DECIMAL(23,10) DEFAULT 0,
                                    FSTOCKORGID INT DEFAULT 0,
                                    FSTOCKID INT DEFAULT 0,
                                    FSTOCKLOCID INT DEFAULT 0,
                                    FAUXPROPID INT DEFAULT 0,
                                    FMTONO NVARCHAR (255) DEFAULT '',
                                    FBOMID INT DEFAULT 0,
                                    FLOT INT DEFAULT 0,
                                    FLOTTEXT NVARCHAR (255) DEFAULT '',                                    
                                    FPRODUCEDATE DATETIME,
                                    FEXPIRYDATE DATETIME,
                                    FSTOCKSTATUSID INT DEFAULT 0,
                                    FOWNERTYPEID VARCHAR (36) DEFAULT '',
                                    FOWNERID INT DEFAULT 0,
                                    FID NVARCHAR(60) DEFAULT '',
                                    FDOCUMENTSTATUS CHAR(1) DEFAULT '0'
                                )";


            // The caller drops this table by the returned name after the result is read.
            return DBUtils.CreateSessionTemplateTable(ctx, "TM_SAL_AVBSUMSALEORDER", fieldStr);
        }

        /// <summary>
        /// 创建按库存组织分组汇总库存数量的表
        /// </summary>
        /// <returns></returns>
        private string CreteTempTableForSummaryInvData(Context ctx)
        {
            // Holds inventory rows for the requested materials and orgs, with keeper and owner
            // columns used by the on-hand match.
            var fieldStr = $@" (    FMATERIALID INT DEFAULT 0,
                                    FSTOCKORGID INT DEFAULT 0,
                                    FKEEPERTYPEID VARCHAR (36) DEFAULT '',
                                    FKEEPERID INT DEFAULT 0,
                                    FOWNERTYPEID VARCHAR (36) DEFAULT '',
                                    FOWNERID INT DEFAULT 0,
                                    FSTOCKID INT DEFAULT 0,
                                    FSTOCKLOCID INT DEFAULT 0,
                                    FAUXPROPID INT DEFAULT 0,
                                    FSTOCKSTATUSID INT DEFAULT 0,
                                    FLOT INT DEFAULT 0,
                                    FLOTTEXT NVARCHAR (255) DEFAULT '',
                                    FBOMID INT DEFAULT 0, 
                                    FMTONO NVARCHAR (255) DEFAULT '',                                   
                                    FPRODUCEDATE DATETIME,
                                    FEXPIRYDATE DATETIME,
                                    FSUMBASEINVQTY DECIMAL(23,10) DEFAULT 0,
                                    FBASELOCKQTY DECIMAL(23,10) DEFAULT 0
                                )";

            // Filled only by GetInvQtyWithOutLock and joined back to the request table there.
            return DBUtils.CreateSessionTemplateTable(ctx, "TM_SAL_AVBSUMINVENTORY", fieldStr);
        }

        /// <summary>
        /// 创建待发量的匹配表
        /// </summary>
        /// <returns></returns>
        private string CreteTempTableForMatcheWaitData(Context ctx)
        {
            // One row per (request row, document line) pair; the same line appears once for every
            // request row it matched, which the lock MERGEs account for by grouping on the
            // summarized bill and sequence.
            var fieldStr = $@" (    FCHECKBILLID NVARCHAR(60) DEFAULT '', --源单的单据编号
                                    FCHECKBILLSEQ INT DEFAULT 0, -- 源单的行号
                                    FSUMBILLID NVARCHAR(60) DEFAULT '', -- 待发量统计到的的单据编号
                                    FSUMBILLSEQ INT DEFAULT 0, -- 待发量统计到的的行号
                                    FMASTERID INT DEFAULT 0,
                                    FSTOCKORGID INT DEFAULT 0,
                                    FSTOCKID INT DEFAULT 0,
                                    FSTOCKLOCID INT DEFAULT 0,
                                    FBUSTOCKID INT DEFAULT 0,
                                    FAUXPROPID INT DEFAULT 0,
                                    FMTONO NVARCHAR (255) DEFAULT '',
                                    FBOMID INT DEFAULT 0,
                                    FLOT INT DEFAULT 0,
                                    FLOTTEXT NVARCHAR (255) DEFAULT '',                                    
                                    FPRODUCEDATE DATETIME,
                                    FEXPIRYDATE DATETIME,
                                    FSTOCKSTATUSID INT DEFAULT 0,
                                    FOWNERTYPEID VARCHAR (36) DEFAULT '',
                                    FOWNERID INT DEFAULT 0,
                                    FSUMBASEUNITQTY DECIMAL(23,10) DEFAULT 0,
                                    FBASELOCKQTY DECIMAL(23,10) DEFAULT 0
                                )";

            // Shared by both await counters, since only one of them runs per call.
            return DBUtils.CreateSessionTemplateTable(ctx, "TM_SAL_AVBMATCHEDATA", fieldStr);
        }

        /// <summary>
        /// 创建待匹配库存数据的临时表
        /// </summary>
        /// <returns></returns>
        private string CreteTempTableForMatcheInvData(Context ctx)
        {
            // One row per (request row, inventory row) pair, grouped by request bill and sequence
            // to get on-hand sums.
            var fieldStr = $@" (    FCHECKBILLID NVARCHAR(60) DEFAULT '', --源单的单据编号
                                    FCHECKBILLSEQ INT DEFAULT 0, -- 源单的行号
                                    FMATERIALID INT DEFAULT 0,
                                    FSTOCKORGID INT DEFAULT 0,
                                    FKEEPERTYPEID VARCHAR (36) DEFAULT '',
                                    FKEEPERID INT DEFAULT 0,
                                    FOWNERTYPEID VARCHAR (36) DEFAULT '',
                                    FOWNERID INT DEFAULT 0,
                                    FSTOCKID INT DEFAULT 0,
                                    FSTOCKLOCID INT DEFAULT 0,
                                    FAUXPROPID INT DEFAULT 0,
                                    FSTOCKSTATUSID INT DEFAULT 0,
                                    FLOT INT DEFAULT 0,
                                    FLOTTEXT NVARCHAR (255) DEFAULT '',
                                    FBOMID INT DEFAULT 0, 
                                    FMTONO NVARCHAR (255) DEFAULT '',                                   
                                    FPRODUCEDATE DATETIME,
                                    FEXPIRYDATE DATETIME,
                                    FSUMBASEINVQTY DECIMAL(23,10) DEFAULT 0,
                                    FBASELOCKQTY DECIMAL(23,10) DEFAULT 0
                                )";

            // Dropped with the others at the end of GetMaterialAwaitQty.
            return DBUtils.CreateSessionTemplateTable(ctx, "TM_SAL_AVBMATCHEINVDATA", fieldStr);
        }
        /// <summary>
        /// 创建待汇总的单据数量表
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private string CreateTempTableForSummaryAvbQty(Context ctx)
        {
            // The request table: one row per dictionary entry, holding both the match criteria and
            // the result columns FBASEQTY, FBASEAWAITQTY and FLOCKQTY. Only part of these columns
            // is written by the bulk insert; the rest keep their defaults.
            var fieldStr = $@" ( 
                                    FID NVARCHAR(36) DEFAULT '',
                                    FMATERIALID INT DEFAULT 0,			
	                                FAUXPROPID INT DEFAULT 0,
	                                FBOMID INT DEFAULT 0,
                                    FMTONO NVARCHAR (255) DEFAULT '',
	                                FSTOCKID INT DEFAULT 0,
	                                FSTOCKLOCID INT DEFAULT 0,
	                                FLOTTEXT NVARCHAR (255) DEFAULT '',
                                    FLOT INT DEFAULT 0,
                                    FPRODUCEDATE DATETIME,
                                    FEXPIRYDATE DATETIME,
                                    FROWNO INT DEFAULT 0,
                                    FQTY DECIMAL(23,10) DEFAULT 0,
                                    FAVBQTY DECIMAL(23,10) DEFAULT 0,
                                    FAWAITQTY DECIMAL(23,10) DEFAULT 0,
                                    FAVAILABLEQTY DECIMAL(23,10) DEFAULT 0,
                                    FBILLSEQ INT DEFAULT 0,
                                    FSECQTY DECIMAL(23,10) DEFAULT 0,
                                    FSECAVBQTY DECIMAL(23,10) DEFAULT 0,
                                    FSECAWAITQTY DECIMAL(23,10) DEFAULT 0,
                                    FSECAVAILABLEQTY DECIMAL(23,10) DEFAULT 0,
                                    FBASEUNITID INT DEFAULT 0,
                                    FBASEQTY DECIMAL(23,10) DEFAULT 0,
                                    FBASEAVBQTY DECIMAL(23,10) DEFAULT 0,
                                    FBASEAWAITQTY DECIMAL(23,10) DEFAULT 0,
                                    FBASEAVAILABLEQTY DECIMAL(23,10) DEFAULT 0,
	                                FSTOCKSTATUSID INT DEFAULT 0,
                                    FSTOCKORGID INT DEFAULT 0,
	                                FOWNERTYPEID VARCHAR (36) DEFAULT '',
	                                FOWNERID INT DEFAULT 0,
                                    FKEEPERTYPEID VARCHAR (36) DEFAULT '',
                                    FKEEPERID INT DEFAULT 0,
                                    FLOCKQTY DECIMAL(23,10) DEFAULT 0
                                )";


            // Every other step receives this returned name as its request table.
            return DBUtils.CreateSessionTemplateTable(ctx, "TM_SAL_AVBQTYFORSUMMARY", fieldStr);
        }
    }
}
