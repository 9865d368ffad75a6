/*
 * Part of the stock-closing service that works on a per-session temporary table of inventory
 * balance rows, one per material, organization, stock, location, owner, keeper, lot, BOM and
 * related dimensions. GetCloseInvBalTmpSql supplies that table's column definition.
 * FillPreDataFromInvBal loads opening quantities from the balance matching each organization's
 * last close or initial entry, and FillBillAppData merges receive and send quantities into it,
 * matched on the computed FCOMBINEID key. CheckMinusInv reads the rows whose base or secondary end
 * quantity is below zero and marks the affected organizations as failed in the shared result list.
 * Given a transaction id, it also logs those rows through the helper methods. GetPreCloseDateInfo
 * separately resolves each organization's start date for the close period.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM.STK;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.App.Utils;
using IxbeNo.SCM.App.Core.AppBusinessService;
namespace IxbeNo.SCM.App.Core
{
    #region 结存精度处理器
    /// <summary>
    /// 结存精度处理器
    /// </summary>
    public partial class StockCloseService : IStockCloseService
    {
        #region 负库存检查

        /// <summary>
        /// 检查负库存，将负库存的错误信息记录到各组织的处理结果中
        /// </summary>
        /// <param name="ctx">Ctx</param>
        /// <param name="ret">处理结果、如为错误则记录返回的错误信息</param>
        /// <param name="tmpDataTableName">临时表</param>
        /// <param name="minusCheck">是否检查负库存（传False表示只判断是否需要处理，不做真正检查）</param>
        /// <param name="tranId">事务Id</param>
        /// <param name="callByOwner">关闭类型，是按库存组织还是按货主组织。true：按货主组织，false：按库存组织（默认）</param>
        /// <returns>检查报错的错误类型（最大值，没有错误时返回0）</returns>
        private int CheckMinusInv(Context ctx, List<StockOrgOperateResult> ret, string tmpDataTableName, bool minusCheck, string tranId = "", bool callByOwner = false)
        {
            CommonService commonService = new CommonService();
            // Read once and passed to the error evaluator for every organization in the loop
            // below.
            bool isUsePLNReserve = commonService.IsUsePLNReserve(ctx);
            // 基础数据共享过滤条件
            string stockOrgSqlCategory = " AND TMP.FSTOCKORGID = M.FUSEORGID";
            // The condition in stockSqlCategory refers to alias TB (the BOM join) and
            // bomSqlCategory refers to TSK (the stock join); the format arguments below place each
            // one on the join whose alias it names, so keep argument order in step with the
            // aliases.
            string stockSqlCategory = " AND TMP.FSTOCKORGID = TB.FUSEORGID";
            string bomSqlCategory = " AND TMP.FSTOCKORGID = TSK.FUSEORGID";
            // Passed by ref so the shared-data helper can replace the three default
            // use-organization conditions; the same values feed GetMinusCheckDataId, so both
            // queries filter rows the same way.
            CommonService.GetBaseDataShareString(ctx, ref stockOrgSqlCategory, ref stockSqlCategory, ref bomSqlCategory);
            // Builds a display row set of names, numbers and unit precisions for each negative
            // row, with constant placeholders for serial management and lock quantities. {4} and
            // {5} are the owner and keeper joins that produce aliases VO and VK. Only rows with
            // base or secondary end quantity below zero pass the WHERE.
            string checkInvSql = string.Format(@"
SELECT 
TMP.FSTOCKORGID
,TMP.FOWNERID
,OL.FNAME AS FSTOCKORGNAME
,M.FNUMBER AS FMATERIALNUMBER	--物料编码
,ML.FNAME AS FMATERIALNAME		--物料名称
,ML.FSpecification AS FSpecification		--规格型号
,TSL.FNAME AS FSTOCKNAME		--仓库
,TMP.FSTOCKLOCID				--仓位ID
,TUL0.FNAME AS FSTOCKUNITNAME	--库存主单位
,TUL1.FNAME AS FBASEUNITNAME	--基本单位
,TMP.FBASEENDQTY AS FBASEINVQTY
,TUL2.FNAME AS FSECUNITNAME		--库存辅单位
,TMP.FSECENDQTY AS FSECINVQTY
,TL.FNUMBER AS FLOTNUMBER
,TMP.FAUXPROPID
,(CASE WHEN TMS.FISEXPPARTOFLOT = '1' THEN TO_CHAR(TL.FPRODUCEDATE,'yyyy-MM-dd') ELSE TO_CHAR(TMP.FPRODUCEDATE,'yyyy-MM-dd') END) AS FPRODUCEDATE
,(CASE WHEN TMS.FISEXPPARTOFLOT = '1' THEN TO_CHAR(TL.FEXPIRYDATE,'yyyy-MM-dd') ELSE TO_CHAR(TMP.FEXPIRYDATE,'yyyy-MM-dd') END) AS FEXPIRYDATE
,TB.FNUMBER AS FBOMNUMBER		--BOM编号
,TSSL.FNAME AS FSTOCKSTATUS
,TMP.FOWNERTYPEID
,VO_L.FNAME AS FOWNERNAME
,TMP.FKEEPERTYPEID				--保管者类型
,VK_L.FNAME AS FKEEPERNAME
,TMS.FSTOREURNUM
,TMS.FSTOREURNOM
,'0' AS FISSNMANAGE
,TSK.FALLOWMINUSQTY
,TUS.FPRECISION AS FSTKPRECISION
,TUS.FROUNDTYPE AS FROUNDTYPE
,TUE.FPRECISION AS FSECPRECISION
,TMP.FMTONO
,TMP.FPROJECTNO
,0 AS FBASELOCKQTY
,0 AS FSECLOCKQTY
FROM {0} TMP
LEFT JOIN T_ORG_ORGANIZATIONS_L OL ON TMP.FSTOCKORGID=OL.FORGID AND OL.FLOCALEID=@LocaleId --机构名称
INNER JOIN T_BD_MATERIAL M ON TMP.FMATERIALID = M.FMASTERID {1}
LEFT JOIN T_BD_MATERIAL_L ML ON M.FMATERIALID=ML.FMATERIALID AND ML.FLOCALEID=@LocaleId	--物料名称、规格型号
INNER JOIN T_BD_MATERIALSTOCK TMS ON M.FMATERIALID = TMS.FMATERIALID 
INNER JOIN T_BD_STOCK TSK ON TMP.FSTOCKID = TSK.FMASTERID {2} 
LEFT  JOIN T_ENG_BOM TB ON TMP.FBOMID = TB.FMASTERID {3}
LEFT JOIN T_BD_STOCKSTATUS_L TSSL ON TMP.FSTOCKSTATUSID = TSSL.FSTOCKSTATUSID AND TSSL.FLOCALEID = @LocaleId
LEFT JOIN T_BD_LOTMASTER TL ON TMP.FLOT = TL.FMASTERID AND TMP.FSTOCKORGID=TL.FUSEORGID AND TL.FBIZTYPE = '1'
LEFT JOIN T_BD_UNIT TUS ON TMS.FSTOREUNITID = TUS.FUNITID
LEFT JOIN T_BD_UNIT_L TUL0 ON TMS.FSTOREUNITID = TUL0.FUNITID AND TUL0.FLOCALEID = @LocaleId
LEFT JOIN T_BD_STOCK_L TSL ON TSL.FSTOCKID = TSK.FSTOCKID AND TSL.FLOCALEID = @LocaleId
LEFT JOIN T_BD_UNIT_L TUL1 ON TMP.FBASEUNITID = TUL1.FUNITID AND TUL1.FLOCALEID = @LocaleId
LEFT JOIN T_BD_UNIT TUE ON TMS.FAUXUNITID = TUE.FUNITID
LEFT JOIN T_BD_UNIT_L TUL2 ON TMP.FSECUNITID = TUL2.FUNITID AND TUL2.FLOCALEID = @LocaleId
{4}
{5}
WHERE TMP.FBASEENDQTY<0 OR TMP.FSECENDQTY < 0 
", tmpDataTableName, stockOrgSqlCategory, bomSqlCategory, stockSqlCategory
                    , CommonService.GetMultiItemJoinSql(ctx, "TMP",
                                                  "V_ITEMCLASS_OWNER", "VO",
                                                  "FOWNERTYPEID", "FOWNERID",
                                                  "FSTOCKORGID", "LEFT", true)
                    , CommonService.GetMultiItemJoinSql(ctx, "TMP",
                                                  "V_ITEMCLASS_KEEPER", "VK",
                                                  "FKEEPERTYPEID", "FKEEPERID",
                                                  "FSTOCKORGID", "LEFT", true));
            // All organizations are read in one query; the loop below partitions the rows in
            // memory.
            DataTable dt = DBUtils.ExecuteDataSet(ctx, checkInvSql, new SqlParam("@LocaleId", DbType.Int32, ctx.UserLocale.LCID)).Tables[0];
            // 找出负库存的报错信息,同时给与错误返回结果
            int errorType = 0;
            // Highest ErrType among organizations that were marked failed; stays 0 when none fail.
            int retErrorType = 0;   // 返回的最大错误类型
            DynamicObject minusErrObj = null;
            bool isHaveMinus = false;
            // Organizations marked failed, in the order of ret; only these get their rows logged.
            List<long> minsOrgIds = new List<long>();
            foreach (StockOrgOperateResult item in ret)
            {
                // Rows are picked by FOWNERID when closing by owner, otherwise by FSTOCKORGID,
                // always compared with item.StockOrgID. The fourth argument is true exactly when
                // minusCheck is false. A null result means nothing to report for this
                // organization.
                minusErrObj = CheckInvMinusService.GetMinusCheckErrInfo(ctx, dt.Select(string.Format(" {1} = {0} ", item.StockOrgID, callByOwner ? " FOWNERID " : " FSTOCKORGID "))
                                , false, isUsePLNReserve, !minusCheck);
                if (minusErrObj != null)
                {
                    errorType = Convert.ToInt32(minusErrObj["ErrType"]);

                    // 错误类型不是【仅警告负库存的情况直接操作成功即可】 或 要检查负库存的情况
                    if (errorType != 1 || minusCheck)
                    {
                        // Reached for any error type other than 1, or for type 1 when minusCheck
                        // is true; type 1 with minusCheck false leaves the organization successful
                        // and unrecorded.
                        item.OperateSuccess = false;
                        // Keeps the maximum: types 2 then 3 give 3. A zero or negative type still
                        // marks failure but never raises the return value.
                        if (errorType > 0 && errorType > retErrorType)
                            retErrorType = errorType;    // 记录最大的错误类型
                        item.MinusErrObject = minusErrObj;
                        isHaveMinus = true;
                        minsOrgIds.Add(item.StockOrgID);
                    }
                }
            }

            // Logging needs at least one failed organization and a transaction id.
            if (isHaveMinus)
            {
                DataTable dtCheckRet = null;
                // Without a transaction id the log step is skipped, but failures stay recorded in
                // ret.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(tranId))
                {
                    #region 记录检验结果
                    // Arguments follow the same positional order as the display query, so each
                    // filter lands on the same join.
                    string retDataIdSql = GetMinusCheckDataId(ctx, tmpDataTableName, stockOrgSqlCategory, bomSqlCategory, stockSqlCategory);
                    // Same negative-row filter as the display query, returning internal ids
                    // instead of names.
                    dtCheckRet = DBUtils.ExecuteDataSet(ctx, retDataIdSql).Tables[0];
                    // Called for every organization in ret, not only the failed ones, using the
                    // same owner or stock-organization column as the filters, and before any new
                    // log rows are inserted.
                    DeleteMinusCheckData(ctx, ret.Select(p => p.StockOrgID).ToList(), callByOwner ? " FOWNERID " : " FSTOCKORGID ");
                    #endregion
                }

                #region 将检验报错信息汇总，用于UI显示
                foreach (long stockOrgId in minsOrgIds)
                {
                    // dtCheckRet is non-null only when tranId was given, so this repeats the guard
                    // above.
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(tranId) && null != dtCheckRet)
                    {
                        // One bulk insert per failed organization, each with its own block of
                        // sequence ids and check time.
                        SetMinusCheckResulData(ctx, dtCheckRet.Select(string.Format(" {1} = {0} ", stockOrgId, callByOwner ? " FOWNERID " : " FSTOCKORGID ")), tranId);
                    }
                }
                #endregion
            }
            // 0 when every organization passed, or only had type 1 results while minusCheck was
            // false.
            return retErrorType;
        }

        #region 负库存检查辅助方法
        /// <summary>
        /// 获取负库存检查结果日志空表
        /// </summary>
        /// <param name="ctx">上下文</param> 
        private DataTable GetMinusCheckResultBlankTable(Context ctx)
        {
            DataTable table = new DataTable();

            // The always-false predicate returns no rows, so Load yields an empty table carrying
            // the log table's column schema, ready for BulkInserts.
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, "SELECT * FROM T_STK_INVMINUSCHECKRESULT WHERE 1 <> 1"))
            {
                table.Load(reader);
                reader.Close();
            }
            return table;
        }

        /// <summary>
        /// 负库存数据保存到日志表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="minusRows">负库存数据</param>
        /// <param name="tranId">事务Id</param>
        private void SetMinusCheckResulData(Context ctx, IEnumerable<DataRow> minusRows, string tranId)
        {
            DataTable table = GetMinusCheckResultBlankTable(ctx);

            // 获取批量主键
            SequenceReader sequence = new SequenceReader(ctx);
            // Reserves one id per row; minusRows is enumerated here and again by the loop, so both
            // passes must see the same rows for index to stay inside the array.
            long[] sequences = sequence.GetSequence<long>("T_STK_INVMINUSCHECKRESULT", minusRows.ToList().Count()).ToArray();

            // Fallback for null text columns: empty on SQL Server, a single space on other
            // databases, the same choice GetCloseInvBalTmpSql makes for its text defaults.
            string dot = ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ";

            int index = 0;
            DataRow tmpRow;
            // One timestamp shared by every row written in this call.
            DateTime curTime = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);

            foreach (DataRow dr in minusRows)
            {
                tmpRow = table.NewRow();
                tmpRow.BeginEdit();
                tmpRow["FID"] = sequences[index];
                tmpRow["FTransID"] = tranId;
                tmpRow["FCheckTime"] = curTime;

                // Null ids become 0 and null text columns become dot; production and expiry dates
                // below are copied as they are, DBNull included.
                tmpRow["FMaterialId"] = dr["FMaterialId"] is DBNull ? 0 : dr["FMaterialId"];
                tmpRow["FStockOrgId"] = dr["FStockOrgId"] is DBNull ? 0 : dr["FStockOrgId"];
                tmpRow["FOwnerTypeId"] = dr["FOwnerTypeId"] is DBNull ? dot : dr["FOwnerTypeId"];
                tmpRow["FOwnerId"] = dr["FOwnerId"] is DBNull ? 0 : dr["FOwnerId"];
                tmpRow["FKeeperTypeId"] = dr["FKeeperTypeId"] is DBNull ? dot : dr["FKeeperTypeId"];
                tmpRow["FKeeperId"] = dr["FKeeperId"] is DBNull ? 0 : dr["FKeeperId"];
                tmpRow["FStockId"] = dr["FStockId"] is DBNull ? 0 : dr["FStockId"];
                tmpRow["FStockLocId"] = dr["FStockLocId"] is DBNull ? 0 : dr["FStockLocId"];
                tmpRow["FAuxPropId"] = dr["FAuxPropId"] is DBNull ? 0 : dr["FAuxPropId"];
                tmpRow["FStockStatusId"] = dr["FStockStatusId"] is DBNull ? 0 : dr["FStockStatusId"];
                tmpRow["FLot"] = dr["FLot"] is DBNull ? 0 : dr["FLot"];
                tmpRow["FBomId"] = dr["FBomId"] is DBNull ? 0 : dr["FBomId"];
                tmpRow["FProduceDate"] = dr["FProduceDate"];
                tmpRow["FExpiryDate"] = dr["FExpiryDate"];
                tmpRow["FMtoNo"] = dr["FMtoNo"] is DBNull ? dot : dr["FMtoNo"];
                tmpRow["FProjectNo"] = dr["FProjectNo"] is DBNull ? dot : dr["FProjectNo"];

                // Advances once per row, so each row takes the next reserved id.
                index++;

                tmpRow.EndEdit();
                table.Rows.Add(tmpRow);
            }

            // Skips the insert when the organization had no rows in the id query.
            if (table.Rows.Count > 0)
            {
                DBUtils.BulkInserts(ctx, table);
            }
        }

        /// <summary>
        /// 获取负库存检验结果日志数据SQL
        /// </summary>
        /// <param name="ctx">Ctx</param>
        /// <param name="tmpDataTableName">临时表</param>
        /// <param name="matCategory">物料表分配信息SQL</param>
        /// <param name="stockCategory">仓库表分配信息SQL</param>
        /// <param name="bomCategory">BOM表分配信SQL</param>
        /// <returns>检验结果日志数据SQL</returns>
        private string GetMinusCheckDataId(Context ctx, string tmpDataTableName, string matCategory, string stockCategory, string bomCategory)
        {
            // Mirrors the display query's joins and WHERE but selects ids: use-organization
            // material and stock ids, BOM FID, lot FLOTID, and owner and keeper FITEMID from joins
            // built with the last argument false instead of true. So the FOWNERID filter in
            // CheckMinusInv compares against VO.FITEMID here. Column names match those
            // SetMinusCheckResulData reads, because DataRow lookup ignores case.
            string checkInvSql = string.Format(@"
                        SELECT  M.FMATERIALID AS FMATERIALID ,
                                TSK.FSTOCKID AS FSTOCKID ,
                                TB.FID AS FBomId ,
                                TL.FLOTID AS FLOT ,
                                TMP.FSTOCKORGID ,
                                TMP.FOWNERTYPEID ,
                                VO.FITEMID AS FOWNERID ,
                                TMP.FKEEPERTYPEID ,
                                VK.FITEMID AS FKEEPERID ,
                                TMP.FSTOCKLOCID ,
                                TMP.FAUXPROPID ,
                                TMP.FSTOCKSTATUSID ,
                                TMP.FMTONO ,
                                TMP.FPROJECTNO ,
                                TMP.FPRODUCEDATE ,
                                TMP.FEXPIRYDATE
                        FROM    {0} TMP
                                INNER JOIN T_BD_MATERIAL M ON TMP.FMATERIALID = M.FMASTERID {1}
                                INNER JOIN T_BD_STOCK TSK ON TMP.FSTOCKID = TSK.FMASTERID {2}
                                LEFT  JOIN T_ENG_BOM TB ON TMP.FBOMID = TB.FMASTERID {3}
                                LEFT JOIN T_BD_LOTMASTER TL ON TMP.FLOT = TL.FMASTERID
                                                               AND TMP.FSTOCKORGID = TL.FUSEORGID
                                                               AND TL.FBIZTYPE = '1'
                                {4}
                                {5}
                        WHERE   TMP.FBASEENDQTY < 0 OR TMP.FSECENDQTY < 0 "
                , tmpDataTableName, matCategory, stockCategory, bomCategory
                , CommonService.GetMultiItemJoinSql(ctx, "TMP",
                                                  "V_ITEMCLASS_OWNER", "VO",
                                                  "FOWNERTYPEID", "FOWNERID",
                                                  "FSTOCKORGID", "LEFT", false)
                , CommonService.GetMultiItemJoinSql(ctx, "TMP",
                                                  "V_ITEMCLASS_KEEPER", "VK",
                                                  "FKEEPERTYPEID", "FKEEPERID",
                                                  "FSTOCKORGID", "LEFT", false));
            return checkInvSql;

        }
        #endregion

        #endregion
        
        #region 关账精度处理
        /// <summary>
        /// 获取上次关账日期，返回的日期包括了该关账日期
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="orgIds">库存或货主组织ID字符串，以半角逗号分隔</param>
        /// <param name="closeDate">关账日期</param>
        /// <param name="tmpTableName">组织关账日志信息临时表名称</param>
        /// <returns>各组织起始日期</returns>
        private List<OrgDate> GetPreCloseDateInfo(Context ctx, string orgIds, DateTime closeDate, string tmpTableName)
        {
            // 组织ID统一转换为数值，避免拼接非法内容
            orgIds = string.Join(",", orgIds.Split(',').Select(p => Convert.ToInt64(p).ToString()));
            // orgIds now holds only integers; an empty or non-numeric entry makes Convert.ToInt64
            // throw before any query runs.
            List<OrgDate> lstOrgDate = new List<OrgDate>();
            StringBuilder sbSql = new StringBuilder();
            // Latest STK close date per organization; an organization never closed returns no row.
            sbSql.AppendLine("SELECT FORGID,MAX(FCLOSEDATE) AS FCLOSEDATE ");
            sbSql.AppendLine("FROM T_STK_CLOSEPROFILE ");
            sbSql.AppendFormat(" WHERE FCATEGORY = 'STK' AND FORGID IN ({0}) ", orgIds);
            sbSql.AppendLine(" GROUP BY FORGID ");
            Dictionary<long, DateTime> dicBusinessDate = new Dictionary<long, DateTime>();  // 关账档案中的日期
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sbSql.ToString()))
            {
                while (reader.Read())
                {
                    // Null or blank dates are skipped, so that organization falls through to its
                    // start date.
                    if (!(reader["FCLOSEDATE"] is DBNull) && !String.IsNullOrWhiteSpace(reader["FCLOSEDATE"].ToString()))
                    {
                        dicBusinessDate[Convert.ToInt64(reader["FORGID"])] = Convert.ToDateTime(reader["FCLOSEDATE"]);
                    }
                }
                reader.Close();
            }

            // Reuses the builder for the start-date lookup in the caller's log table.
            sbSql.Clear();
            sbSql.AppendLine("SELECT FORGID, FSTARTDATE ");
            sbSql.AppendFormat(" FROM {0} ", tmpTableName);
            sbSql.AppendFormat(" WHERE FORGID IN ({0}) ", orgIds);

            Dictionary<long, DateTime> dicSetUpDate = new Dictionary<long, DateTime>();  // 启用日期
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sbSql.ToString()))
            {
                while (reader.Read())
                {
                    if (!(reader["FSTARTDATE"] is DBNull) && !String.IsNullOrWhiteSpace(reader["FSTARTDATE"].ToString()))
                    {
                        dicSetUpDate[Convert.ToInt64(reader["FORGID"])] = Convert.ToDateTime(reader["FSTARTDATE"]);
                    }
                }
                reader.Close();
            }

            // Output order follows orgIds, and a duplicated id yields a duplicate entry.
            string[] strOrgIds = orgIds.Split(',');
            long orgNum;
            foreach (string orgId in strOrgIds)
            {
                orgNum = Convert.ToInt64(orgId);
                // Close date wins over start date: org 7 with both gets its close date as
                // BeginDate, org 8 with only a start date gets that date, and an org with neither
                // is left out.
                if (dicBusinessDate.ContainsKey(orgNum))
                {
                    lstOrgDate.Add(new OrgDate() { OrgId = orgNum, BeginDate = dicBusinessDate[orgNum], EndDate = closeDate });
                }
                else if (dicSetUpDate.ContainsKey(orgNum))
                {
                    lstOrgDate.Add(new OrgDate() { OrgId = orgNum, BeginDate = dicSetUpDate[orgNum], EndDate = closeDate });
                }
                // else 不应产生这种情况，因为未关账前必须存在初始日志信息。
            }
            return lstOrgDate;
        }

        /// <summary>
        /// 获取临时表T_TMP_STK_CLOSEINV的SQL定义
        /// </summary>
        /// <param name="ctx">上下文</param> 
        /// <returns>临时表T_TMP_STK_CLOSEINV的SQL定义</returns>
         private string GetCloseInvBalTmpSql(Context ctx)
         {
            // Column list, in parentheses, for a temporary table definition; {0} makes the FMTONO
            // and FPROJECTNO defaults empty on SQL Server or a space elsewhere. FCOMBINEID is a
            // persisted computed key: material 10, org 1, stock 5, keeper type K, keeper 1, owner
            // type O, owner 1, location 0, aux 0, status 2, lot 0, BOM 0 gives
            // 10_1_5K1O1_0_0_2_0_0, with no separator between the stock, keeper and owner parts.
            return string.Format(@" ( FSTOCKORGID INT NOT NULL,
            FOWNERTYPEID VARCHAR(36) NOT NULL,
    FOWNERID INT NOT NULL,
    FKEEPERTYPEID VARCHAR(36) NOT NULL,
    FKEEPERID INT NOT NULL,
    FSTOCKID INT NOT NULL,
    FSTOCKLOCID INT NOT NULL,
    FMATERIALID INT NOT NULL,
    FBOMID INT NOT NULL DEFAULT(0),
    FAUXPROPID INT NOT NULL DEFAULT(0),
    FMTONO NVARCHAR(255) NOT NULL DEFAULT('{0}'),
    FPROJECTNO NVARCHAR(30) NOT NULL DEFAULT('{0}'),
    FBASEUNITID INT NOT NULL,
    FSECUNITID INT NOT NULL,
    FSTOCKSTATUSID INT NOT NULL,
    FLOT INT NOT NULL DEFAULT(0),
    FPRODUCEDATE DATETIME,
    FEXPIRYDATE DATETIME,
    FBASEENDQTY DECIMAL(23,10) NOT NULL DEFAULT(0),
    FSECENDQTY DECIMAL(23,10) NOT NULL DEFAULT(0),
    FBASEBEGQTY DECIMAL(23,10) NOT NULL DEFAULT(0),
    FSECBEGQTY DECIMAL(23,10) NOT NULL DEFAULT(0),
    FBASERECEIVEQTY DECIMAL(23,10) NOT NULL DEFAULT(0),
    FSECRECEIVEQTY DECIMAL(23,10) NOT NULL DEFAULT(0),
    FBASESENDQTY DECIMAL(23,10) NOT NULL DEFAULT(0),
    FSECSENDQTY DECIMAL(23,10) NOT NULL DEFAULT(0),
    FCOMBINEID AS ( TO_CHAR(FMATERIALID) || TO_CHAR('_') || TO_CHAR(FSTOCKORGID) || TO_CHAR('_') || TO_CHAR(FSTOCKID) 
	 || TO_CHAR(FKEEPERTYPEID) || TO_CHAR(FKEEPERID) 
	 || TO_CHAR(FOWNERTYPEID) || TO_CHAR(FOWNERID) || TO_CHAR('_') 
     || TO_CHAR(FSTOCKLOCID) || TO_CHAR('_') || TO_CHAR(FAUXPROPID) || TO_CHAR('_') 
     || TO_CHAR(FSTOCKSTATUSID) || TO_CHAR('_') || TO_CHAR(FLOT) || TO_CHAR('_') || TO_CHAR(FBOMID)) PERSISTED ) ", ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ");
         }

        /// <summary>
        /// 填充期初数据，用于关账步骤
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="tmpDataTableName">存储关账精度处理临时的临时表</param>
        /// <param name="closeDate">关账日期</param>
        /// <param name="tmpTableName">组织关账信息临时表</param>
        /// <param name="orgIds">库存、货主组织列表</param>
        private void FillPreDataFromInvBal(Context ctx, string tmpDataTableName, DateTime closeDate, string tmpTableName, List<long> orgIds)
        {
            // A null or empty list loads nothing and leaves the target table as it was.
            if (orgIds == null || orgIds.Count() < 1)
            {
                return;
            }
            List<SqlObject> lstSql = new List<SqlObject>();
            List<SqlParam> lstExecParams = new List<SqlParam>();

            // 上次关账日期或启用日期
            string blankTable = " (FSTOCKORGID INT NOT NULL DEFAULT(0), FBALDATE DATETIME NULL,FBALTYPE INT NOT NULL DEFAULT(0))";
            // Session table holding at most one start row per organization, with FBALTYPE 0 for a
            // last close date and 1 for an initial balance date.
            string tmpInvBalMaxDtTableName = DBUtils.CreateSessionTemplateTable(ctx, "TM_STK_STKCLOPREBALDATE", blankTable);
            // 建临时表存储期初日期信息
            string sql = string.Format(@"INSERT INTO {0} (FSTOCKORGID,FBALTYPE,FBALDATE)
SELECT T1.FORGID,0,MAX(T1.FCLOSEDATE) AS FBALDATE  
FROM T_STK_CLOSEPROFILE T1 INNER JOIN (SELECT /*+ cardinality(b {1})*/ FID FROM TABLE(fn_StrSplit(@FID, ',', 1)) b) T2 ON T1.FORGID = T2.FID 
WHERE T1.FCATEGORY = 'STK' GROUP BY T1.FORGID ", tmpInvBalMaxDtTableName, orgIds.Distinct().Count());
            // Both inserts share this list: the distinct ids are bound as an integer table split
            // by fn_StrSplit, and the cardinality hint uses the same distinct count.
            lstExecParams.Add(new SqlParam("@FID", KDDbType.udt_inttable, orgIds.Distinct().ToArray()));
            lstSql.Add(new SqlObject(sql, lstExecParams));

            // 从组织启用录入的期初库存期初数据
            sql = string.Format(@"INSERT INTO {0} (FSTOCKORGID,FBALTYPE,FBALDATE) 
SELECT T1.FSTOCKORGID,1,MAX(T1.FBALDATE) AS FBALDATE 
FROM T_STK_INVBAL T1 INNER JOIN (SELECT /*+ cardinality(b {1})*/ FID FROM TABLE(fn_StrSplit(@FID, ',', 1)) b) T2 ON T1.FSTOCKORGID = T2.FID 
WHERE T1.FBALTYPE = 1 AND FSTOCKORGID NOT IN (SELECT FSTOCKORGID FROM {0}) 
GROUP BY T1.FSTOCKORGID", tmpInvBalMaxDtTableName, orgIds.Distinct().Count());
            // Runs after the first insert in the same batch; its NOT IN skips organizations that
            // already have a close date, so the close date takes precedence over the initial
            // balance date.
            lstSql.Add(new SqlObject(sql, lstExecParams));
            DBUtils.ExecuteBatch(ctx, lstSql);
            lstSql.Clear();

            // 获取期初日期临时表的记录数
            long exestCount = DBUtils.ExecuteScalar<long>(ctx, string.Format(@"SELECT COUNT(1) FROM {0} ", tmpInvBalMaxDtTableName), 0L);
            // 符合条件的库存余额
            sql = string.Format(@"INSERT INTO {0} (FSTOCKORGID,FOWNERTYPEID,FOWNERID,FKEEPERTYPEID,FKEEPERID,FSTOCKID,
FSTOCKLOCID,FMATERIALID,FBOMID,FAUXPROPID,FMTONO,FPROJECTNO,FBASEUNITID,FSECUNITID,FSTOCKSTATUSID,FLOT,FPRODUCEDATE,
FEXPIRYDATE,FBASEBEGQTY,FSECBEGQTY)
SELECT /*+ cardinality(T11 {1})*/ T1.FSTOCKORGID,T1.FOWNERTYPEID,T1.FOWNERID,T1.FKEEPERTYPEID,T1.FKEEPERID,T1.FSTOCKID,T1.FSTOCKLOCID,T1.FMATERIALID,
T1.FBOMID,T1.FAUXPROPID,T1.FMTONO,T1.FPROJECTNO,T1.FBASEUNITID,T1.FSECUNITID,T1.FSTOCKSTATUSID,T1.FLOT,T1.FPRODUCEDATE,
T1.FEXPIRYDATE,T1.FBASEENDQTY,T1.FSECENDQTY
FROM T_STK_INVBAL T1 INNER JOIN {2} T11 ON T1.FSTOCKORGID = T11.FSTOCKORGID AND T1.FBALDATE = T11.FBALDATE 
AND T11.FBALTYPE = T1.FBALTYPE"
, tmpDataTableName, exestCount, tmpInvBalMaxDtTableName);
            // Copies balance rows whose organization, date and type match the chosen start row,
            // storing their end quantities as begin quantities; an org with a close record loads
            // its type 0 balance for that date. Receive, send and end quantities keep their 0
            // defaults.
            DBUtils.Execute(ctx, sql);
            // 数据处理完成清理临时表
            DBUtils.DropSessionTemplateTable(ctx, tmpInvBalMaxDtTableName);

            #region 索引优化
            // Runs the helper's index statement on the filled table before later steps read it.
            sql = CommonFunction.GetReindexStat(ctx, tmpDataTableName);
            CommonFunction.ExecuteSimpleDDLSql(ctx, sql);
            #endregion
        }

        /// <summary>
        /// 填充单据中的应用数据，用于关账步骤
        /// </summary>
        /// <param name="tmpDataTableName">存储关账精度处理临时的临时表</param>
        /// <param name="callByOwner">是否是按货主组织合并（Y：按货主组织，N：按库存组织）</param>
        /// <param name="ctx">上下文</param>
        /// <param name="billTmpTableName">单据合并信息表</param>
        /// <param name="tempTableName">临时表名</param>
        private void FillBillAppData(Context ctx, string tmpDataTableName, string billTmpTableName, bool callByOwner = false, string tempTableName = "")
        {
            IDBService dbService = ServiceHelper.GetService<IDBService>();
            // 创建本次使用的临时表
            // 单据合并信息临时表
            string tmpBillConjTable = dbService.CreateTemporaryTableName(ctx);
            // Settings for databases other than SQL Server; below, SQL Server gets ISNULL, an
            // empty dot, a semicolon (SQL Server requires one after MERGE) and no optimizer hint.
            string dot = " ";
            // Date literal used in the merge condition, so two null dates compare as equal.
            string datatimeSql = CommonService.GetDateFormat(ctx, new DateTime(1900, 1, 1));
            string nullCompare = "NVL";
            string separator = "";
            string hintPart = " /*+ dynamic_sampling(2) */";    // 数据源table太小
            if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                dot = "";
                nullCompare = "ISNULL";
                separator = ";";            // sqlserver语句分隔符
                hintPart = "";
            }

            // 获取符合条件的单据包含的库存组织的合并信息，存入临时表
            GetBillSumData(ctx, billTmpTableName, callByOwner, tempTableName, tmpBillConjTable, dot);
            #region 将单据合并信息填充到临时表
            List<SqlObject> lstSql = new List<SqlObject>();
            List<SqlParam> lstExecParams = new List<SqlParam>();

            // Matches on FCOMBINEID plus MTO number, project number, both units and both dates,
            // with nulls mapped to the same default date. A match overwrites the four receive and
            // send quantities and leaves begin quantities loaded earlier untouched. An unmatched
            // source row is inserted with its begin and end quantities at the 0 defaults.
            string sql = string.Format(@"/*dialect*/ 
merge {0} into {1} IT using {2} T0 
ON (IT.FCOMBINEID = T0.FCOMBINEID 
AND IT.FMTONO = T0.FMTONO AND IT.FPROJECTNO = T0.FPROJECTNO AND IT.FBASEUNITID = T0.FBASEUNITID AND IT.FSECUNITID = T0.FSECUNITID 
AND {3}(IT.FPRODUCEDATE,{4}) = {3}(T0.FPRODUCEDATE,{4})
AND {3}(IT.FEXPIRYDATE,{4}) = {3}(T0.FEXPIRYDATE,{4})
) 
WHEN MATCHED THEN UPDATE SET IT.FBASERECEIVEQTY = T0.FBASERECEIVEQTY,
IT.FSECRECEIVEQTY = T0.FSECRECEIVEQTY,IT.FBASESENDQTY = T0.FBASESENDQTY,IT.FSECSENDQTY = T0.FSECSENDQTY
WHEN NOT MATCHED THEN
INSERT (FSTOCKORGID,FOWNERTYPEID,FOWNERID,FKEEPERTYPEID,FKEEPERID,FSTOCKID,
FSTOCKLOCID,FMATERIALID,FBOMID,FAUXPROPID,FMTONO,FPROJECTNO,FBASEUNITID,FSECUNITID,FSTOCKSTATUSID,FLOT,FPRODUCEDATE,
FEXPIRYDATE,FBASERECEIVEQTY,FSECRECEIVEQTY,FBASESENDQTY,FSECSENDQTY)
VALUES (T0.FSTOCKORGID,T0.FOWNERTYPEID,T0.FOWNERID,T0.FKEEPERTYPEID,T0.FKEEPERID,T0.FSTOCKID,
T0.FSTOCKLOCID,T0.FMATERIALID,T0.FBOMID,T0.FAUXPROPID,T0.FMTONO,T0.FPROJECTNO,T0.FBASEUNITID,T0.FSECUNITID,
T0.FSTOCKSTATUSID,T0.FLOT,T0.FPRODUCEDATE,T0.FEXPIRYDATE,T0.FBASERECEIVEQTY,T0.FSECRECEIVEQTY,T0.FBASESENDQTY,T0.FSECSENDQTY) {5}"
, hintPart, tmpDataTableName, tmpBillConjTable, nullCompare, datatimeSql, separator);
            // 日期时间为NULL时使用的默认值参数
            DateTime defaultTime = new DateTime(1900, 1, 1);
            lstExecParams.Add(new SqlParam("@NullDefDate1", KDDbType.DateTime, defaultTime));
            lstExecParams.Add(new SqlParam("@NullDefDate2", KDDbType.DateTime, defaultTime));
            lstExecParams.Add(new SqlParam("@NullDefDate3", KDDbType.DateTime, defaultTime));
            lstExecParams.Add(new SqlParam("@NullDefDate4", KDDbType.DateTime, defaultTime));
            lstSql.Add(new SqlObject(sql, lstExecParams));
            // Allows up to 900 seconds (15 × 60) for the merge.
            DBUtils.ExecuteBatchWithTime(ctx, lstSql, 15 * 60);
            #endregion

            #region 索引优化
            // Same index step as after the opening-balance load, now covering merged and inserted
            // rows.
            sql = CommonFunction.GetReindexStat(ctx, tmpDataTableName);
            CommonFunction.ExecuteSimpleDDLSql(ctx, sql);
            #endregion

            // The source table is released only after the merge has finished reading it.
            dbService.DeleteTemporaryTableName(ctx, new string[] { tmpBillConjTable });

        }
        #endregion

    }
    #endregion
}
