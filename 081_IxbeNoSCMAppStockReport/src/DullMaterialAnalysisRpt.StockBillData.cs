/*
 * Collects every stock-moving document line dated from @BeginDate into the temporary table
 * _tmpStockBillTb, one row per line with its inventory dimensions, quantities in base, stock and
 * secondary units, price, amount, currency and a direction flag FQTYADDOPTION. CreateStockBillData
 * builds a UNION ALL of per-document SELECTs, completes each one with the join and filter
 * fragments held in fields, and wraps the result in a single INSERT. After the insert it builds an
 * index, merges FGUID in from _tmpInvTable grouped by _dimenFields, and deletes the rows left
 * unmatched. Those fields, beginDate, endDate and _tmpInvTable must be set up before this method
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.SCM.App.Core;
using static IxbeNo.Core.SCM.Common;

namespace IxbeNo.SCM.App.Stock.Report
{
    /// <summary>
    /// 呆滞物料分析
    /// </summary>
    public partial class DullMaterialAnalysisRpt : SysReportBaseService
    {
        /// <summary>
        /// 生成库存进销存基础数据
        /// </summary>
        private void CreateStockBillData()
        {
            // Every branch appended below must yield the same columns in the same order. UNION ALL
            // takes its column names from the first SELECT, and the outer INSERT refers to those
            // names, so a new branch must match this column list by position.
            var sqlBuilder = new StringBuilder();
            // The aliases here, such as FBASEQTY, FQTY, FPRODUCTDATE, FAUXPROPERTYID and
            // FSECUNITID, are the names the outer SELECT reads. Renaming one in this first branch
            // breaks the INSERT, while later branches may leave their columns unaliased.
            // FQTYADDOPTION is 1 for rows that add stock and 0 for rows that remove it. {0} and
            // {1} are the material and stock joins, and {2} and {3} append extra filter and date
            // conditions.
            sqlBuilder.AppendFormat(@"SELECT 
                                    --T.FOBJECTTYPEID AS FFormId,			--单据类型(FormId)
                                    'STK_INSTOCK' AS FFormId,           --单据类型(FormId)
                                    T.FDATE AS FBillDate,				--单据日期
                                    E.FMATERIALID AS FMATERIALID,		--物料ID
                                    T.FStockOrgId AS FSTOCKORGID,		--库存组织ID
                                    E.FOWNERTYPEID AS FOWNERTYPEID,		--货主类型ID
                                    E.FOWNERID AS FOWNERID,				--货主ID
                                    E.FKEEPERTYPEID AS FKEEPERTYPEID,	--保管者类别ID
                                    E.FKEEPERID AS FKEEPERID,			--保管者ID
                                    E.FSTOCKID AS FSTOCKID,				--仓库ID
                                    E.FSTOCKLOCID AS FStockLocID,		--仓位
                                    E.FSTOCKSTATUSID AS FSTOCKSTATUSID,	--库存状态
                                    E.FAUXPROPID AS FAUXPROPERTYID,		--辅助属性
                                    E.FLOT AS FLOT,						--批号
                                    E.FPRODUCEDATE AS FPRODUCTDATE,		--生产日期
                                    E.FEXPIRYDATE AS FEXPIRYDATE,		--有效期至
                                    E.FBOMID AS FBOMID,					--BOMID
                                    E.FMTONO AS FMTONO,                 --计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,         --项目编号
                                    E.FBASEUNITID AS FBASEUNITID,		--基本单位ID
                                    E.FBASEUNITQTY AS FBASEQTY,			--基本单位数量
                                    E.FUNITID AS FUNITID,				--库存单位
                                    E.FREALQTY AS FQTY,					--库存单位数量
                                    E.FAUXUNITID AS FSECUNITID,			--辅助单位
                                    E.FAuxUnitQty AS FSECQTY,			--辅助单位数量
                                    F.FCostPrice*FExchangeRate AS FPrice,				--基本单位单价
                                    S.FBillAmount_LC AS FAMOUNT,							--金额
                                    S.FLOCALCURRID,						--本位币
                                    1 AS FQTYADDOPTION					--更新库存方向
                                    FROM T_STK_INSTOCK T
                                    INNER JOIN t_STK_InStockFin S ON T.FID=S.FID
                                    INNER JOIN T_STK_INSTOCKENTRY E ON T.FID=E.FID
                                    INNER JOIN T_STK_INSTOCKENTRY_F F ON E.FENTRYID=F.FENTRYID AND F.FID=T.FID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @BeginDate AND E.FSTOCKFLAG='1' AND S.FISGENFORIOS = '0'
                                    {2}
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();

            // Purchase receipts carry no cost, so price, amount and currency are fixed at 0. The
            // fourth and fifth columns map to FQTY and FSECUNITID by position, not by name.
            sqlBuilder.AppendFormat(@"UNION ALL 
                                    SELECT 
                                    'PUR_RECEIVEBILL' AS FFormId,	--单据类型(FormId)
                                    T.FDATE AS FBillDate,			--单据日期
                                    E.FMATERIALID,					--物料ID
                                    T.FStockOrgId,					--库存组织ID
                                    E.FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID,					--保管者ID
                                    E.FSTOCKID,						--仓库ID
                                    E.FSTOCKLOCID,					--仓位
                                    E.FSTOCKSTATUSID,				--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,                 --计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,         --项目编号
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEUNITQTY,					--基本单位数量
                                    E.FUNITID,
                                    E.FACTLANDQTY,
                                    E.FAUXUNITID AS FSECUNITID,		--辅助单位
                                    E.FAuxUnitQty AS FSECQTY,		--辅助单位数量
                                    0 AS FPrice,								--基本单位单价
                                    0 AS FAMOUNT,							--金额
                                    0 AS FLOCALCURRID,						--本位币
                                    1 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_PUR_Receive T
                                    INNER JOIN T_PUR_RECEIVEENTRY E ON T.FID=E.FID
                                    INNER JOIN T_PUR_RECEIVEENTRY_F F ON E.FENTRYID=F.FENTRYID AND F.FID=T.FID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @BeginDate AND FSTOCKFLAG='1' 
                                    {2}
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();

            // Sales returns count as stock coming in. Rows whose finance record has FISGENFORIOS
            // set are left out, as in the other branches that join a finance table.
            sqlBuilder.AppendFormat(@"UNION  ALL
                                    SELECT 
                                    'SAL_RETURNSTOCK' AS FFormId,	--单据类型(FormId)
                                    T.FDATE AS FBillDate,			--单据日期
                                    E.FMATERIALID,					--物料ID
                                    T.FStockOrgId,					--库存组织ID
                                    E.FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID,					--保管者ID
                                    E.FSTOCKID,						--仓库ID
                                    E.FSTOCKLOCID,					--仓位
                                    E.FSTOCKSTATUSID,				--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,                 --计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,         --项目编号
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEUNITQTY,					--基本单位数量
                                    E.FUNITID,
                                    E.FREALQTY,
                                    E.FAUXUNITID AS FSECUNITID,		--辅助单位
                                    E.FAuxUnitQty AS FSECQTY,		--辅助单位数量
                                    0 AS FPrice,								--基本单位单价
                                    0 AS FAMOUNT,							--金额
                                    0 AS FLOCALCURRID,						--本位币
                                    1 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_SAL_RETURNSTOCK T
                                    INNER JOIN T_SAL_RETURNSTOCKENTRY E ON T.FID=E.FID
                                    INNER JOIN T_SAL_RETURNSTOCKENTRY_F F ON E.FENTRYID=F.FENTRYID AND F.FID=T.FID 
                                    INNER JOIN T_SAL_RETURNSTOCKFIN S ON T.FID = S.FID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @BeginDate AND FStockFlag='1' AND S.FISGENFORIOS = '0' 
                                    {2}
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();
            
            // Only production receipts with FENTRUSTINSTOCKID = 0 are taken. The matching return
            // branch uses the same kind of test with FEntrustRetStockId = 0.
            sqlBuilder.AppendFormat(@"UNION ALL
                                    SELECT 
                                    'PRD_INSTOCK' AS FFormId,	--单据类型(FormId)
                                    T.FDATE AS FBillDate,			--单据日期
                                    E.FMATERIALID,					--物料ID
                                    T.FStockOrgId,					--库存组织ID
                                    E.FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID,					--保管者ID
                                    E.FSTOCKID,						--仓库ID
                                    E.FSTOCKLOCID,					--仓位
                                    E.FSTOCKSTATUSID,				--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,                 --计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,         --项目编号
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBaseRealQty,					--基本单位数量
                                    E.FUNITID,
                                    E.FREALQTY,
                                    E.FSECUNITID AS FSECUNITID,		--辅助单位
                                    E.FSecRealQty AS FSECQTY,		--辅助单位数量
                                    E.FPrice,						--基本单位单价
                                    E.FAMOUNT,						--金额
                                    T.FCurrId,
                                    1 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_PRD_INSTOCK T
                                    INNER JOIN T_PRD_INSTOCKENTRY E ON T.FID=E.FID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @BeginDate AND FStockFlag='1' AND T.FENTRUSTINSTOCKID = 0 
                                    {2}
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();

            // This table has no project number, so N' ' fills the column to keep the column count
            // and type aligned with the other branches.
            sqlBuilder.AppendFormat(@"UNION ALL
                                    SELECT 
                                    'SP_INSTOCK' AS FFormId,	--单据类型(FormId)
                                    T.FDATE AS FBillDate,			--单据日期
                                    E.FMATERIALID,					--物料ID
                                    T.FStockOrgId,					--库存组织ID
                                    E.FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID,					--保管者ID
                                    E.FSTOCKID,						--仓库ID
                                    E.FSTOCKLOCID,					--仓位
                                    E.FSTOCKSTATUSID,				--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,                 --计划跟踪号
                                    N' ' AS FPROJECTNO,         --项目编号
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBaseRealQty,					--基本单位数量
                                    E.FUNITID,
                                    E.FREALQTY,
                                    E.FSECUNITID AS FSECUNITID,		--辅助单位
                                    E.FSecRealQty AS FSECQTY,		--辅助单位数量
                                    E.FPrice,						--基本单位单价
                                    E.FAMOUNT,						--金额
                                    T.FCURRID,
                                    1 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_SP_InStock T
                                    INNER JOIN T_SP_InStockENTRY E ON T.FID=E.FID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @BeginDate AND FStockFlag='1'
                                    {2}
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();

            // Same placeholder rule as above: there is no project number, and price and amount are
            // 0.
            sqlBuilder.AppendFormat(@"UNION  ALL
                                    SELECT 
                                    'SP_RETURNMTRL' AS FFormId,		--单据类型(FormId)
                                    T.FDATE AS FBillDate,			--单据日期
                                    E.FMATERIALID,					--物料ID
                                    T.FStockOrgId,					--库存组织ID
                                    E.FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID,					--保管者ID
                                    E.FSTOCKID,						--仓库ID
                                    E.FSTOCKLOCID,					--仓位
                                    E.FSTOCKSTATUSID,				--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,                 --计划跟踪号
                                    N' ' AS FPROJECTNO,         --项目编号
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEQTY,					--基本单位数量
                                    E.FUNITID,
                                    E.FQTY,
                                    E.FSECUNITID AS FSECUNITID,		--辅助单位
                                    E.FSECSTOCKQTY AS FSECQTY,		--辅助单位数量
                                    0 AS FPrice,								--基本单位单价
                                    0 AS FAMOUNT,							--金额
                                    0 AS FLOCALCURRID,						--本位币
                                    1 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_SP_ReturnMtrl T
                                    INNER JOIN T_SP_ReturnMtrlENTRY E ON T.FID=E.FID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @BeginDate AND FStockFlag='1'
                                    {2}
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();

            // A miscellaneous receipt adds stock only when FStockDirect is 'GENERAL'. The 'RETURN'
            // rows of the same table are added further down as outgoing rows.
            sqlBuilder.AppendFormat(@"UNION ALL
                                    SELECT 
                                    'STK_MISCELLANEOUS' AS FFormId,	--单据类型(FormId)
                                    T.FDATE AS FBillDate,			--单据日期
                                    E.FMATERIALID,					--物料ID
                                    T.FStockOrgId,					--库存组织ID
                                    E.FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID,					--保管者ID
                                    E.FSTOCKID,						--仓库ID
                                    E.FSTOCKLOCID,					--仓位
                                    E.FSTOCKSTATUSID,				--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,                 --计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,         --项目编号
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEQTY,					--基本单位数量
                                    E.FUNITID,
                                    E.FQTY,
                                    E.FSECUNITID AS FSECUNITID,		--辅助单位
                                    E.FSECQTY AS FSECQTY,		--辅助单位数量
                                    E.FPrice AS FPrice,						--基本单位单价
                                    E.FAMOUNT AS FAMOUNT,						--金额
                                    T.FCURRENCYID,						--本位币
                                    1 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_STK_MISCELLANEOUS T
                                    INNER JOIN T_STK_MISCELLANEOUSENTRY E ON T.FID=E.FID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @BeginDate AND FSTOCKFLAG='1' AND FStockDirect ='GENERAL'
                                    {2}
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();

            // This is inverted relative to the miscellaneous receipt: a miscellaneous delivery
            // with FStockDirect 'RETURN' adds stock. Rows with FBizType '4' are left out here and
            // in the outgoing delivery branch.
            sqlBuilder.AppendFormat(@"UNION ALL
                                    SELECT 
                                    'STK_MISDELIVERY' AS FFormId,	--单据类型(FormId)
                                    T.FDATE AS FBillDate,			--单据日期
                                    E.FMATERIALID,					--物料ID
                                    T.FStockOrgId,					--库存组织ID
                                    E.FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID,					--保管者ID
                                    E.FSTOCKID,						--仓库ID
                                    E.FSTOCKLOCID,					--仓位
                                    E.FSTOCKSTATUSID,				--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,                 --计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,         --项目编号
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEQTY,					--基本单位数量
                                    E.FUNITID,
                                    E.FQTY,
                                    E.FSECUNITID AS FSECUNITID,		--辅助单位
                                    E.FSECQTY AS FSECQTY,		--辅助单位数量
                                    0 AS FPrice,								--基本单位单价
                                    0 AS FAMOUNT,							--金额
                                    0 AS FLOCALCURRID,
                                    1 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_STK_MisDelivery T
                                    INNER JOIN T_STK_MisDeliveryENTRY E ON T.FID=E.FID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @BeginDate AND FSTOCKFLAG='1' AND FStockDirect ='RETURN' AND T.FBizType <> '4'
                                    {2}
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();

            // preOrgID is built here for transfer-in and rebuilt later for transfer-out. It stays
            // empty when no condition applies, and an empty value skips the whole transfer branch.
            var preOrgID = "";
            // Holds the inner-org bill type condition for the transfer being built. It stays empty
            // unless the filtered list has at least one id, and the tests below read an empty
            // value as meaning no bill types are listed.
            var preInnerBillType = "";
            // Empty bill type ids are dropped before they are joined into an IN list, so the list
            // never contains ''.
            var inBillTypeList = _innerTranInBillTypes.Where(p => !string.IsNullOrEmpty(p)).ToList();

            // The null test cannot be true after ToList. The Count check decides whether an
            // inner-org bill type condition exists at all.
            if (inBillTypeList != null && inBillTypeList.Count() > 0)
            {
                // Single quotes are doubled so that each id stays inside its SQL literal. For
                // example, the ids A and B'C become IN ('A','B''C').
                preInnerBillType = string.Format("(T.FTRANSFERBIZTYPE = \'InnerOrgTransfer\' AND FBILLTYPEID IN (\'{0}\'))", string.Join("','", inBillTypeList.Select(p => p.Replace("'", "''"))));
            }
            // When cross-org transfers count as stock documents, non-inner transfers are always
            // kept, and inner-org ones are kept only for the listed bill types. Without listed
            // types, every inner-org transfer is excluded.
            if (_overOrgTranIsInoutBill)
            {
                // First of four cases: cross-org transfers count and bill types are listed. With
                // the list A the result is " AND (T.FTRANSFERBIZTYPE <> 'InnerOrgTransfer' OR
                // ((T.FTRANSFERBIZTYPE = 'InnerOrgTransfer' AND FBILLTYPEID IN ('A')))) ". A
                // cross-org bill passes the first test, and an inner-org bill passes only with
                // type A.
                if (!string.IsNullOrWhiteSpace(preInnerBillType))
                {
                    // The fragment starts with AND and is padded with spaces because it is placed
                    // as the last placeholder, after the branch's own WHERE conditions. Without
                    // the leading AND, the WHERE clause would not parse.
                    preOrgID = string.Format(" AND (T.FTRANSFERBIZTYPE <> 'InnerOrgTransfer' OR ({0})) ", preInnerBillType);
                }
                else
                {
                    // Second case: cross-org transfers count but no bill types are listed. The
                    // value is never empty here, so the transfer-in SELECT is always appended and
                    // keeps only bills whose FTRANSFERBIZTYPE is not 'InnerOrgTransfer'.
                    preOrgID = @" AND T.FTRANSFERBIZTYPE <> 'InnerOrgTransfer'";
                }
            }
            else
            {
                // When cross-org transfers do not count, only inner-org transfers of the listed
                // bill types are kept. If none are listed, preOrgID stays empty and transfer-in
                // rows are skipped entirely.
                if (!string.IsNullOrWhiteSpace(preInnerBillType))
                {
                    // Third case. With the list B and C the value is " AND ((T.FTRANSFERBIZTYPE =
                    // 'InnerOrgTransfer' AND FBILLTYPEID IN ('B','C'))) ", so cross-org bills are
                    // dropped. In the fourth case, with no list and cross-org transfers not
                    // counted, nothing is assigned and preOrgID stays empty.
                    preOrgID = string.Format(" AND ({0}) ", preInnerBillType);
                }
            }

            // Skipping the whole branch, not appending an empty condition, is what keeps all
            // transfers out when no rule applies.
            if (!string.IsNullOrWhiteSpace(preOrgID))
            {
                // The incoming side of a transfer uses the destination stock, location, status and
                // lot, and dates the row by the entry's business date rather than the bill date.
                // The stock join and filter are rebuilt on FDESTSTOCKID, so stock filters match
                // the receiving warehouse.
                sqlBuilder.AppendFormat(@"UNION ALL
                                    SELECT 
                                    'STK_TRANSFERIN' AS FFormId,	--单据类型(FormId)
                                    E.FBUSINESSDATE AS FBillDate,	--单据日期  取入库日期
                                    E.FMATERIALID,					--物料ID
                                    T.FStockOrgId,					--库存组织ID
                                    E.FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID,					--保管者ID
                                    E.FDESTSTOCKID,					--仓库ID
                                    E.FDESTSTOCKLOCID,				--仓位
                                    E.FDESTSTOCKSTATUSID,				--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FDESTLOT,						--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,                 --计划跟踪号 
                                    E.FPROJECTNO AS FPROJECTNO,         --项目编号
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEQTY,						--基本单位数量
                                    E.FUNITID,
                                    E.FQTY,
                                    E.FSECUNITID AS FSECUNITID,		--辅助单位
                                    E.FSECQTY AS FSECQTY,			--辅助单位数量
                                    E.FPRICE AS FPrice,				--基本单位单价
                                    E.FAMOUNT AS FAMOUNT,			--金额
                                    T.FBaseCurrID,
                                    1 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_STK_STKTRANSFERIN T
                                    INNER JOIN T_STK_STKTRANSFERINENTRY E ON T.FID=E.FID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @BeginDate AND FOBJECTTYPEID='STK_TRANSFERIN' AND FSTOCKINFLAG= '1' 
                                    AND T.FISGENFORIOS = '0' 
                                    {2}
                                    {3} 
                                    AND E.FBUSINESSDATE >= @BeginDate
                                    {4} 
                                    {5} ",
                    _preMaterialJoinSql, GetStockPreJoinSql("E", "FDESTSTOCKID", "SK"),
                    GetPreFilter("T.FStockOrgId", "M.FNUMBER", "SK.FNUMBER"), _dateFilter,
                    _dateFilter.Replace("T.FDate", "E.FBUSINESSDATE"), preOrgID).AppendLine();
            }

            // preDirOrgID is computed once here and is also read by the outgoing direct-transfer
            // branch further down. Moving or resetting it between the two changes which outgoing
            // rows appear.
            var preDirOrgID = "";
            // The reset is needed because the assignment below runs only for a non-empty list.
            // Without it, an empty direct-transfer list would reuse the transfer-in bill types
            // from the step above and build its condition from them.
            preInnerBillType = "";
            // Direct transfers use their own bill type list, _innerDirTransInoutBillTypes, and
            // apply the same rules as the transfer-in list above.
            inBillTypeList = _innerDirTransInoutBillTypes.Where(p => !string.IsNullOrEmpty(p)).ToList();

            // This is the same test as for transfer-in. An empty direct-transfer list leaves
            // preInnerBillType empty, so the four-way choice below falls to one of its no-list
            // cases.
            if (inBillTypeList != null && inBillTypeList.Count() > 0)
            {
                // The condition is built only from _innerDirTransInoutBillTypes. The receiving and
                // sending sides of a direct transfer therefore share one bill type list, whereas
                // ordinary transfer-in and transfer-out each read a list of their own.
                preInnerBillType = string.Format("(T.FTRANSFERBIZTYPE = \'InnerOrgTransfer\' AND FBILLTYPEID IN (\'{0}\'))", string.Join("','", inBillTypeList.Select(p => p.Replace("'", "''"))));
            }
            // The same _overOrgTranIsInoutBill switch used for transfer-in decides here whether
            // cross-org direct transfers pass at all.
            if (_overOrgTranIsInoutBill)
            {
                // With types listed, cross-org direct transfers pass, and inner-org ones pass only
                // when their FBILLTYPEID is in the list.
                if (!string.IsNullOrWhiteSpace(preInnerBillType))
                {
                    // The outgoing direct-transfer SELECT also reads T from T_STK_STKTRANSFERIN,
                    // so T.FTRANSFERBIZTYPE in this text refers to the same header column on both
                    // sides.
                    preDirOrgID = string.Format(" AND (T.FTRANSFERBIZTYPE <> 'InnerOrgTransfer' OR ({0})) ", preInnerBillType);
                }
                else
                {
                    // With no types listed and cross-org transfers counted, only non-inner direct
                    // transfers remain, and both direct-transfer SELECTs are appended.
                    preDirOrgID = @" AND T.FTRANSFERBIZTYPE <> 'InnerOrgTransfer'";
                }
            }
            else
            {
                // When cross-org transfers do not count, a listed bill type is the only way a
                // direct transfer gets into the data.
                if (!string.IsNullOrWhiteSpace(preInnerBillType))
                {
                    // If the list is empty, this is skipped and preDirOrgID keeps its empty start
                    // value. Neither the incoming nor the outgoing direct-transfer SELECT is then
                    // appended.
                    preDirOrgID = string.Format(" AND ({0}) ", preInnerBillType);
                }
            }

            // An empty preDirOrgID skips both this incoming direct-transfer branch and the
            // outgoing one later.
            if (!string.IsNullOrWhiteSpace(preDirOrgID))
            {
                // A direct transfer shares the transfer-in tables and is told apart by
                // FOBJECTTYPEID. This branch is the receiving side, so it uses the destination
                // columns and the entry business date. The header date and the entry date must
                // both be on or after @BeginDate.
                sqlBuilder.AppendFormat(@"UNION ALL
                                    SELECT 
                                    'STK_TransferDirect' AS FFormId,	--单据类型(FormId)
                                    E.FBUSINESSDATE AS FBillDate,	--单据日期
                                    E.FMATERIALID,					--物料ID
                                    T.FStockOrgId,					--库存组织ID
                                    E.FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID,					--保管者ID
                                    E.FDESTSTOCKID,					--仓库ID
                                    E.FDESTSTOCKLOCID,				--仓位
                                    E.FDESTSTOCKSTATUSID,				--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FDESTLOT,						--调入批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,                 --计划跟踪号 
                                    E.FPROJECTNO AS FPROJECTNO,         --项目编号
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEQTY,						--基本单位数量
                                    E.FUNITID,
                                    E.FQTY,
                                    E.FSECUNITID AS FSECUNITID,		--辅助单位
                                    E.FSECQTY AS FSECQTY,			--辅助单位数量
                                    E.FPRICE AS FPrice,				--基本单位单价
                                    E.FAMOUNT AS FAMOUNT,			--金额
                                    T.FBaseCurrID,
                                    1 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_STK_STKTRANSFERIN T
                                    INNER JOIN T_STK_STKTRANSFERINENTRY E ON T.FID=E.FID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @BeginDate AND FOBJECTTYPEID='STK_TransferDirect' AND FStockInFlag='1' 
                                    {2}
                                    {3}
                                    AND E.FBUSINESSDATE >= @BeginDate
                                    {4}
                                    {5} ", _preMaterialJoinSql, GetStockPreJoinSql("E", "FDESTSTOCKID", "SK"),
                    GetPreFilter("T.FStockOrgId", "M.FNUMBER", "SK.FNUMBER"), _dateFilter,
                    _dateFilter.Replace("T.FDate", "E.FBUSINESSDATE"), preDirOrgID).AppendLine();
            }

            // Assembly is split into two directions. The product lines of an 'Assembly' bill add
            // stock, and the sub-item lines of a 'Dassembly' bill add stock, because disassembly
            // returns components. The mirror pair, with direction 0, is appended at the end.
            sqlBuilder.AppendFormat(@"UNION  ALL
                                    SELECT 
                                    'STK_ASSEMBLEDAPP' AS FFormId,	--单据类型(FormId)
                                    T.FDATE AS FBillDate,			--单据日期
                                    E.FMATERIALID,					--物料ID
                                    T.FSTOCKORGID,					--库存组织ID
                                    E.FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID,					--保管者ID
                                    E.FSTOCKID,						--仓库ID
                                    E.FStockLocId,					--仓位
                                    E.FSTOCKSTATUSID,			--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,                 --计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,         --项目编号
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEQTY,						--基本单位数量
                                    E.FUNITID,
                                    E.FQTY,
                                    E.FSECUNITID AS FSECUNITID,		--辅助单位
                                    E.FSECQTY AS FSECQTY,			--辅助单位数量
                                    0 AS FPrice,								--基本单位单价
                                    0 AS FAMOUNT,							--金额
                                    0 AS FLOCALCURRID,						--本位币
                                    1 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_STK_ASSEMBLY T
                                    INNER JOIN T_STK_ASSEMBLYPRODUCT E ON T.FID=E.FID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @BeginDate AND FStockFlag='1' AND FAffairType  = 'Assembly' 
                                    {2}
                                    {3}
                                    UNION  ALL
                                    SELECT 
                                    'STK_AssembledApp' AS FFormId,	--单据类型(FormId)
                                    T.FDATE AS FBillDate,			--单据日期
                                    E.FMATERIALID,					--物料ID
                                    T.FSTOCKORGID,					--库存组织ID
                                    E.FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID,					--保管者ID
                                    E.FSTOCKID,						--仓库ID
                                    E.FStockLocId,					--仓位
                                    E.FSTOCKSTATUSID,			--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,                 --计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,         --项目编号
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEQTY,						--基本单位数量
                                    E.FUNITID,
                                    E.FQTY,
                                    E.FSECUNITID AS FSECUNITID,		--辅助单位
                                    E.FSECQTY AS FSECQTY,			--辅助单位数量
                                    0 AS FPrice,								--基本单位单价
                                    0 AS FAMOUNT,							--金额
                                    0 AS FLOCALCURRID,						--本位币
                                    1 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_STK_ASSEMBLY T
                                    INNER JOIN T_STK_ASSEMBLYPRODUCT C ON T.FID=C.FID
                                    INNER JOIN T_STK_ASSEMBLYSUBITEM E ON C.FENTRYID=E.FENTRYID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @BeginDate AND E.FSTOCKFLAG='1' AND FAffairType ='Dassembly'
                                    {2}
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();

            // OEM receipts fill FSECUNITID with the base unit id rather than a secondary unit
            // column.
            sqlBuilder.AppendFormat(@"UNION  ALL
                                    SELECT 
                                    'STK_OEMINSTOCK' AS FFormId,	--单据类型(FormId)
                                    T.FDATE AS FBillDate,			--单据日期
                                    E.FMATERIALID,					--物料ID
                                    T.FStockOrgId,					--库存组织ID
                                    E.FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID,					--保管者ID
                                    E.FSTOCKID,						--仓库ID
                                    E.FSTOCKLOCID,					--仓位
                                    E.FSTOCKSTATUSID,				--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,                 --计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,         --项目编号
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEQTY,						--基本单位数量
                                    E.FUNITID,
                                    E.FQTY,
                                    E.FBASEUNITID AS FSECUNITID,	--辅助单位
                                    E.FSECQTY AS FSECQTY,			--辅助单位数量
                                    0 AS FPrice,								--基本单位单价
                                    0 AS FAMOUNT,							--金额
                                    0 AS FLOCALCURRID,						--本位币
                                    1 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_STK_OEMInStock T
                                    INNER JOIN T_STK_OEMInStockENTRY E ON T.FID=E.FID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @BeginDate AND FStockFlag='1'
                                    {2}
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();
            
            // Opening inventory is dated by the stock-in date of each detail line, so its date
            // filter comes from GetMaxDateFilter on E.FSTOCKINDATE instead of the T.FDate based
            // filter. The keeper and warehouse come from the header.
            sqlBuilder.AppendFormat(@"UNION  ALL
                                    SELECT 
                                    'STK_INVINIT' AS FFormId,	--单据类型(FormId)
                                    E.FSTOCKINDATE AS FBillDate,			--单据日期
                                    E.FMATERIALID,					--物料ID
                                    T.FStockOrgId,					--库存组织ID
                                    E.FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID,						--货主ID
                                    T.FKEEPERTYPEID,				--保管者类别ID
                                    T.FKEEPERID,					--保管者ID
                                    T.FSTOCKID,						--仓库ID
                                    E.FSTOCKLOCID,					--仓位
                                    E.FSTOCKSTATUSID,				--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,                 --计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,         --项目编号
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEQTY,						--基本单位数量
                                    E.FUNITID,
                                    E.FQTY,
                                    E.FBASEUNITID AS FSECUNITID,	--辅助单位
                                    E.FSECQTY AS FSECQTY,			--辅助单位数量
                                    0 AS FPrice,								--基本单位单价
                                    0 AS FAMOUNT,							--金额
                                    0 AS FLOCALCURRID,						--本位币
                                    1 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_STK_InvInit T
                                    INNER JOIN T_STK_INVINITDETAIL E ON T.FID=E.FID
                                    {0}
                                    {1}
                                    WHERE E.FSTOCKINDATE >= @BeginDate AND FStockFlag='1'
                                    {2}
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, GetMaxDateFilter("E", "FSTOCKINDATE")).AppendLine();

            // Purchase returns are read with direction 1 and use the actually returned quantity
            // FRMREALQTY as the stock-unit quantity.
            sqlBuilder.AppendFormat(@"UNION ALL 
                                    SELECT 
                                    'PUR_MRB' AS FFormId,	--单据类型(FormId)
                                    T.FDATE AS FBillDate,			--单据日期
                                    E.FMATERIALID,					--物料ID
                                    T.FStockOrgId,					--库存组织ID
                                    E.FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID,					--保管者ID
                                    E.FSTOCKID,						--仓库ID
                                    E.FSTOCKLOCID,					--仓位
                                    E.FSTOCKSTATUSID,				--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,                 --#计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,         --项目编号
                                    E.FBASEUNITID,					--#基本单位ID
                                    E.FBASEUNITQTY,					--#基本单位数量
                                    E.FUNITID,                      
                                    E.FRMREALQTY,                    --#实退数量
                                    E.FAUXUNITID AS FSECUNITID,		--辅助单位
                                    E.FAuxUnitQty AS FSECQTY,		--辅助单位数量
                                    0 AS FPrice,								--基本单位单价
                                    0 AS FAMOUNT,							--金额
                                    0 AS FLOCALCURRID,						--本位币
                                    1 AS FQTYADDOPTION				--更新库存方向
                                    FROM t_PUR_MRB T
                                    INNER JOIN T_PUR_MRBENTRY E ON T.FID=E.FID
                                    INNER JOIN T_PUR_MRBFIN S ON T.FID = S.FID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @BeginDate AND FSTOCKFLAG='1' AND S.FISGENFORIOS = '0'
                                    {2}
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();
            
            // The base quantity comes from the _A extension table, which is why that inner join is
            // required. Entries without an _A row are dropped.
            sqlBuilder.AppendFormat(@"UNION ALL 
                                    SELECT 
                                    'PRD_ReturnMtrl' AS FFormId,	--单据类型(FormId)
                                    T.FDATE AS FBillDate,			--单据日期
                                    E.FMATERIALID,					--物料ID
                                    T.FStockOrgId,					--库存组织ID
                                    E.FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID,					--保管者ID
                                    E.FSTOCKID,						--仓库ID
                                    E.FSTOCKLOCID,					--仓位
                                    E.FSTOCKSTATUSID,				--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,                 --#计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,         --项目编号
                                    E.FBASEUNITID,					--#基本单位ID
                                    EA.FBASESTOCKQTY,					--#基本单位数量
                                    E.FUNITID,                      
                                    E.FStockQty,                    --#实退数量
                                    E.FSecUnitId AS FSECUNITID,		--辅助单位
                                    E.FSECSTOCKQTY AS FSECQTY,		--辅助单位数量
                                    0 AS FPrice,								--基本单位单价
                                    0 AS FAMOUNT,							--金额
                                    0 AS FLOCALCURRID,						--本位币
                                    1 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_PRD_RETURNMTRL T
                                    INNER JOIN T_PRD_RETURNMTRLENTRY E ON T.FID=E.FID
                                    INNER JOIN T_PRD_RETURNMTRLENTRY_A EA ON E.FENTRYID=EA.FENTRYID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @BeginDate AND FSTOCKFLAG='1' 
                                    {2}
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();

            // For subcontract material returns, the plan tracking number and project number come
            // from the _A extension row, not from the entry.
            sqlBuilder.AppendFormat(@"UNION ALL 
                                     SELECT 
                                    'SUB_RETURNMTRL' AS FFormId,	--单据类型(FormId)
                                    T.FDATE AS FBillDate,			--单据日期
                                    E.FMATERIALID,					--物料ID
                                    T.FStockOrgId,					--库存组织ID
                                    E.FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID,					--保管者ID
                                    E.FSTOCKID,						--仓库ID
                                    E.FSTOCKLOCID,					--仓位
                                    E.FSTOCKSTATUSID,				--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    A.FMTONO AS FMTONO,                 --#计划跟踪号
                                    A.FPROJECTNO AS FPROJECTNO,         --项目编号
                                    E.FBASEUNITID,					--#基本单位ID
                                    E.FBASESTOCKQTY,					--#基本单位数量
                                    E.FUNITID,                      
                                    E.FSTOCKQTY,                    --#实退数量
                                    E.FSecUnitId AS FSECUNITID,		--辅助单位
                                    E.FSECQTY AS FSECQTY,		--辅助单位数量
                                    0 AS FPrice,								--基本单位单价
                                    0 AS FAMOUNT,							--金额
                                    0 AS FLOCALCURRID,						--本位币
                                    1 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_SUB_RETURNMTRL T
                                    INNER JOIN T_SUB_RETURNMTRLENTRY E ON T.FID=E.FID
                                    INNER JOIN T_SUB_RETURNMTRLENTRY_A A ON A.FENTRYID=E.FENTRYID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @BeginDate AND FSTOCKFLAG='1'
                                    {2}
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();

            // Status conversions contribute only entries with FCONVERTTYPE 'B'. This branch has no
            // stock join, so the stock part of GetPreFilter is passed empty. The org restriction
            // is built here from _stkOrgIdCollect, which is inserted into the SQL as raw text and
            // must already be a valid id list. When it is blank, no org condition is added.
            sqlBuilder.AppendFormat(@"UNION   ALL
                                    SELECT 
                                    'STK_StatusConvert' AS FFormId,	--单据类型(FormId)
                                    E.FBUSINESSDATE AS FBillDate,			--单据日期
                                    E.FMATERIALID,					--物料ID
                                    T.FSTOCKORGID,					--库存组织ID
                                    E.FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID,					--保管者ID
                                    E.FSTOCKID,						--仓库ID
                                    E.FSTOCKLOCID,					--仓位
                                    E.FSTOCKSTATUSID,				--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,             --计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,         --项目编号
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEQTY,					--基本单位数量
                                    E.FUNITID,
                                    E.FCONVERTQTY,
                                    E.FBASEUNITID AS FSECUNITID,	--辅助单位
                                    E.FSECQTY AS FSECQTY,			--辅助单位数量
                                    E.FPRICE AS FPrice,					--基本单位单价
                                    E.FAMOUNT AS FAMOUNT,					--金额
                                    T.FBaseCurrID,
                                    1 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_STK_STATUSCONVERT T
                                    INNER JOIN T_STK_STATUSCONVERTENTRY E ON T.FID=E.FID
                                    {0}
                                    WHERE T.FDATE >= @BeginDate AND FSTOCKFLAG='1' AND E.FCONVERTTYPE = 'B'
                                    {1}
                                    {2}
                                    {3} 
                                    AND E.FBUSINESSDATE >= @BeginDate 
                                    {4} ",
                    _preMaterialJoinSql,
                    GetPreFilter("", "M.FNUMBER", ""),
                    string.IsNullOrWhiteSpace(_stkOrgIdCollect) ? "" :
                    string.Format(@" AND T.FSTOCKORGID IN ({0}) ", _stkOrgIdCollect),
                    _dateFilter, _dateFilter.Replace("T.FDate", "E.FBUSINESSDATE")).AppendLine();

            // Same shape as the status conversion above: only FCONVERTTYPE 'B' rows, no stock
            // join, and the org list inserted as raw text.
            sqlBuilder.AppendFormat(@"UNION   ALL
                                    SELECT 
                                    'STK_StockConvert' AS FFormId,	--单据类型(FormId)
                                    E.FBUSINESSDATE AS FBillDate,			--单据日期
                                    E.FMATERIALID,					--物料ID
                                    T.FSTOCKORGID,					--库存组织ID
                                    E.FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID,					--保管者ID
                                    E.FSTOCKID,						--仓库ID
                                    E.FSTOCKLOCID,					--仓位
                                    E.FSTOCKSTATUSID,				--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,             --计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,         --项目编号
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEQTY,					--基本单位数量
                                    E.FUNITID,
                                    E.FCONVERTQTY,
                                    E.FBASEUNITID AS FSECUNITID,	--辅助单位
                                    E.FSECQTY AS FSECQTY,			--辅助单位数量
                                    E.FPRICE AS FPrice,					--基本单位单价
                                    E.FAMOUNT AS FAMOUNT,					--金额
                                    T.FBaseCurrID,
                                    1 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_STK_STOCKCONVERT T
                                    INNER JOIN T_STK_STOCKCONVERTENTRY E ON T.FID=E.FID
                                    {0}
                                    WHERE T.FDATE >= @BeginDate AND FSTOCKFLAG='1' AND E.FCONVERTTYPE = 'B'
                                    {1}
                                    {2}
                                    {3}                                 
                                    AND E.FBUSINESSDATE >= @BeginDate 
                                    {4} ",
                    _preMaterialJoinSql,
                    GetPreFilter("", "M.FNUMBER", ""),
                    string.IsNullOrWhiteSpace(_stkOrgIdCollect) ? "" :
                    string.Format(@" AND T.FSTOCKORGID IN ({0}) ", _stkOrgIdCollect),
                    _dateFilter, _dateFilter.Replace("T.FDate", "E.FBUSINESSDATE")).AppendLine();
            
            // Lot adjustments follow the same pattern, taking only FCONVERTTYPE 'B' entries.
            sqlBuilder.AppendFormat(@"UNION   ALL
                                    SELECT 
                                    'STK_LOTADJUST' AS FFormId,	--单据类型(FormId)
                                    E.FBUSINESSDATE AS FBillDate,			--单据日期
                                    E.FMATERIALID,					--物料ID
                                    T.FSTOCKORGID,					--库存组织ID
                                    E.FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID,					--保管者ID
                                    E.FSTOCKID,						--仓库ID
                                    E.FSTOCKLOCID,					--仓位
                                    E.FSTOCKSTATUSID,				--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,             --计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,         --项目编号
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEQTY,					--基本单位数量
                                    E.FUNITID,
                                    E.FQTY,
                                    E.FBASEUNITID AS FSECUNITID,	--辅助单位
                                    E.FSECQTY AS FSECQTY,			--辅助单位数量
                                    E.FPRICE AS FPrice,					--基本单位单价
                                    E.FAMOUNT AS FAMOUNT,					--金额
                                    T.FBaseCurrID,
                                    1 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_STK_LOTADJUST T
                                    INNER JOIN T_STK_LOTADJUSTENTRY E ON T.FID=E.FID
                                    {0}
                                    WHERE T.FDATE >= @BeginDate AND FSTOCKFLAG='1' AND E.FCONVERTTYPE = 'B'
                                    {1}
                                    {2}
                                    {3}                                 
                                    AND E.FBUSINESSDATE >= @BeginDate 
                                    {4} ",
                    _preMaterialJoinSql,
                    GetPreFilter("", "M.FNUMBER", ""),
                    string.IsNullOrWhiteSpace(_stkOrgIdCollect) ? "" :
                    string.Format(@" AND T.FSTOCKORGID IN ({0}) ", _stkOrgIdCollect),
                    _dateFilter, _dateFilter.Replace("T.FDate", "E.FBUSINESSDATE")).AppendLine();
            
            // Stock count gains add the gained quantities, with no conversion-type filter.
            sqlBuilder.AppendFormat(@"UNION   ALL
                                    SELECT 
                                    'STK_StockCountGain' AS FFormId,	--单据类型(FormId)
                                    E.FBUSINESSDATE AS FBillDate,			--单据日期
                                    E.FMATERIALID,					--物料ID
                                    T.FSTOCKORGID,					--库存组织ID
                                    E.FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID,					--保管者ID
                                    E.FSTOCKID,						--仓库ID
                                    E.FSTOCKLOCID,					--仓位
                                    E.FSTOCKSTATUSID,				--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,             --计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,         --项目编号
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEGAINQTY,					--基本单位数量
                                    E.FUNITID,
                                    E.FGAINQTY,
                                    E.FSECUNITID AS FSECUNITID,	--辅助单位
                                    E.FSECGAINQTY AS FSECQTY,			--辅助单位数量
                                    E.FPRICE AS FPrice,					--基本单位单价
                                    E.FAMOUNT AS FAMOUNT,					--金额
                                    T.FBaseCurrID,
                                    1 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_STK_STKCOUNTGAIN T
                                    INNER JOIN T_STK_STKCOUNTGAINENTRY E ON T.FID=E.FID
                                    {0}
                                    WHERE T.FDATE >= @BeginDate AND FSTOCKFLAG='1'
                                    {1}
                                    {2}
                                    {3}                                 
                                    AND E.FBUSINESSDATE >= @BeginDate 
                                    {4} ",
                    _preMaterialJoinSql,
                    GetPreFilter("", "M.FNUMBER", ""),
                    string.IsNullOrWhiteSpace(_stkOrgIdCollect) ? "" :
                    string.Format(@" AND T.FSTOCKORGID IN ({0}) ", _stkOrgIdCollect),
                    _dateFilter, _dateFilter.Replace("T.FDate", "E.FBUSINESSDATE")).AppendLine();

            // Same shape as the production receipt, but with no entrust condition.
            sqlBuilder.AppendFormat(@"UNION ALL
                                    SELECT 
                                    'REM_INSTOCK' AS FFormId,	--单据类型(FormId)
                                    T.FDATE AS FBillDate,			--单据日期
                                    E.FMATERIALID,					--物料ID
                                    T.FStockOrgId,					--库存组织ID
                                    E.FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID,					--保管者ID
                                    E.FSTOCKID,						--仓库ID
                                    E.FSTOCKLOCID,					--仓位
                                    E.FSTOCKSTATUSID,				--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,                 --计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,         --项目编号
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBaseRealQty,					--基本单位数量
                                    E.FUNITID,
                                    E.FREALQTY,
                                    E.FSECUNITID AS FSECUNITID,		--辅助单位
                                    E.FSecRealQty AS FSECQTY,		--辅助单位数量
                                    E.FPrice,						--基本单位单价
                                    E.FAMOUNT,						--金额
                                    T.FCurrId,
                                    1 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_REM_INSTOCK T
                                    INNER JOIN T_REM_INSTOCKENTRY E ON T.FID=E.FID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @BeginDate AND FStockFlag='1'
                                    {2}
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();

            // As with the production material return, the base quantity comes from the required _A
            // join.
            sqlBuilder.AppendFormat(@"UNION ALL 
                                    SELECT 
                                    'REM_ReturnMtrl' AS FFormId,	--单据类型(FormId)
                                    T.FDATE AS FBillDate,			--单据日期
                                    E.FMATERIALID,					--物料ID
                                    T.FStockOrgId,					--库存组织ID
                                    E.FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID,					--保管者ID
                                    E.FSTOCKID,						--仓库ID
                                    E.FSTOCKLOCID,					--仓位
                                    E.FSTOCKSTATUSID,				--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,                 --#计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,         --项目编号
                                    E.FBASEUNITID,					--#基本单位ID
                                    EA.FBASESTOCKQTY,					--#基本单位数量
                                    E.FUNITID,                      
                                    E.FStockQty,                    --#实退数量
                                    E.FSecUnitId AS FSECUNITID,		--辅助单位
                                    E.FSECSTOCKQTY AS FSECQTY,		--辅助单位数量
                                    0 AS FPrice,								--基本单位单价
                                    0 AS FAMOUNT,							--金额
                                    0 AS FLOCALCURRID,						--本位币
                                    1 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_REM_RETURNMTRL T
                                    INNER JOIN T_REM_RETURNMTRLENTRY E ON T.FID=E.FID
                                    INNER JOIN T_REM_RETURNMTRLENTRY_A EA ON E.FENTRYID=EA.FENTRYID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @BeginDate AND FSTOCKFLAG='1' 
                                    {2}
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();


            // The incoming side of REM transfers ignores the bill type lists. When cross-org
            // transfers are not counted, only 'InnerOrgTransfer' bills are kept; otherwise every
            // bill with FStockInFlag set is kept.
            sqlBuilder.AppendFormat(@"UNION ALL
                                    SELECT 
                                    'REM_TransferDirect' AS FFormId,	--单据类型(FormId)
                                    E.FBUSINESSDATE AS FBillDate,	--单据日期
                                    E.FMATERIALID,					--物料ID
                                    T.FStockOrgId,					--库存组织ID
                                    E.FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID,					--保管者ID
                                    E.FDESTSTOCKID,					--仓库ID
                                    E.FDESTSTOCKLOCID,				--仓位
                                    E.FDESTSTOCKSTATUSID,			--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FDESTLOT,						--调入批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,             --计划跟踪号 
                                    E.FPROJECTNO AS FPROJECTNO,         --项目编号
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEQTY,						--基本单位数量
                                    E.FUNITID,
                                    E.FQTY,
                                    E.FSECUNITID AS FSECUNITID,		--辅助单位
                                    E.FSECQTY AS FSECQTY,			--辅助单位数量
                                    E.FPRICE AS FPrice,				--基本单位单价
                                    E.FAMOUNT AS FAMOUNT,			--金额
                                    T.FBaseCurrID,
                                    1 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_REM_STKTRANSFERIN T
                                    INNER JOIN T_REM_STKTRANSFERINENTRY E ON T.FID=E.FID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @BeginDate AND FStockInFlag='1' 
                                    {2}
                                    {3}
                                    AND E.FBUSINESSDATE >= @BeginDate 
                                    {4}
                                    {5} ",
                    _preMaterialJoinSql, GetStockPreJoinSql("E", "FDESTSTOCKID", "SK"),
                    GetPreFilter("T.FStockOrgId", "M.FNUMBER", "SK.FNUMBER"), _dateFilter,
                    _dateFilter.Replace("T.FDate", "E.FBUSINESSDATE"),
                    _overOrgTranIsInoutBill ? "" : " AND T.FTRANSFERBIZTYPE = 'InnerOrgTransfer' ").AppendLine();

            #region 库存出库类单据（保留根据库存反算出的进项）

            // Outgoing documents start here and all use direction 0. Sales out-stock takes price
            // and amount from the _F finance row and the currency from the header finance table,
            // and excludes rows with FISGENFORIOS set.
            sqlBuilder.AppendFormat(@"UNION  ALL
                                    SELECT 
                                    'SAL_OUTSTOCK' AS FFormId,	--单据类型(FormId)
                                    T.FDATE AS FBillDate,			--单据日期
                                    E.FMATERIALID,					--物料ID
                                    T.FStockOrgId,					--库存组织ID
                                    E.FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID,					--保管者ID
                                    E.FSTOCKID,						--仓库ID
                                    E.FSTOCKLOCID,					--仓位
                                    E.FSTOCKSTATUSID,				--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,                 --计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,         --项目编号
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEUNITQTY,					--基本单位数量
                                    E.FUNITID,
                                    E.FREALQTY,
                                    E.FBASEUNITID AS FSECUNITID,	--辅助单位
                                    E.FAUXUNITQTY AS FSECQTY,			--辅助单位数量
                                    F.FCostPrice AS FPrice,					--基本单位单价
                                    F.FAMOUNT AS FAMOUNT,					--金额
                                    TSF.FLocalCurrID,
                                    0 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_SAL_OUTSTOCK T
                                    INNER JOIN T_SAL_OUTSTOCKFIN TSF ON T.FID=TSF.FID
                                    INNER JOIN T_SAL_OUTSTOCKENTRY E ON T.FID=E.FID
                                    INNER JOIN T_SAL_OUTSTOCKENTRY_F F ON E.FENTRYID=F.FENTRYID AND F.FID=T.FID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @BeginDate AND FStockFlag='1' AND TSF.FISGENFORIOS = '0'
                                    {2}
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();

            // Production returns to stock count as outgoing here. Only rows with
            // FEntrustRetStockId = 0 are taken, and price and amount come from the _A extension.
            sqlBuilder.AppendFormat(@"UNION ALL
                                    SELECT 
                                    'PRD_RESTOCK' AS FFormId,	--单据类型(FormId)
                                    T.FDATE AS FBillDate,			--单据日期
                                    E.FMATERIALID,					--物料ID
                                    T.FStockOrgId,					--库存组织ID
                                    E.FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID,					--保管者ID
                                    E.FSTOCKID,						--仓库ID
                                    E.FSTOCKLOCID,					--仓位
                                    E.FSTOCKSTATUSID,				--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,                 --计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,         --项目编号
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBaseRealQty,					--基本单位数量
                                    E.FUNITID,
                                    E.FREALQTY,
                                    E.FSECUNITID AS FSECUNITID,		--辅助单位
                                    E.FSecRealQty AS FSECQTY,		--辅助单位数量
                                    EA.FPrice,						--基本单位单价
                                    EA.FAMOUNT,						--金额
                                    T.FCurrId,
                                    0 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_PRD_RESTOCK T
                                    INNER JOIN T_PRD_RESTOCKENTRY E ON T.FID=E.FID
                                    INNER JOIN T_PRD_RESTOCKENTRY_A EA ON E.FEntryID=EA.FEntryID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @BeginDate AND FStockFlag='1' AND  T.FEntrustRetStockId = 0    
                                    {2}
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();

            // There is no project number, so it is filled with N' ' as in the other spare-parts
            // branches.
            sqlBuilder.AppendFormat(@"UNION ALL
                                    SELECT 
                                    'SP_OutStock' AS FFormId,	--单据类型(FormId)
                                    T.FDATE AS FBillDate,			--单据日期
                                    E.FMATERIALID,					--物料ID
                                    T.FStockOrgId,					--库存组织ID
                                    E.FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID,					--保管者ID
                                    E.FSTOCKID,						--仓库ID
                                    E.FSTOCKLOCID,					--仓位
                                    E.FSTOCKSTATUSID,				--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,                 --计划跟踪号
                                    N' ' AS FPROJECTNO,         --项目编号
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBaseOutQty,					--基本单位数量
                                    E.FUNITID,
                                    E.FOutQTY,
                                    E.FSECUNITID AS FSECUNITID,		--辅助单位
                                    E.FSecOutQty AS FSECQTY,		--辅助单位数量
                                    E.FPrice,						--基本单位单价
                                    E.FAMOUNT,						--金额
                                    T.FCURRID,
                                    0 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_SP_OutStock T
                                    INNER JOIN T_SP_OutStockENTRY E ON T.FID=E.FID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @BeginDate AND FStockFlag='1'
                                    {2}
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();

            // Owner and keeper come from the _A row of the pick line, not from the entry itself.
            sqlBuilder.AppendFormat(@"UNION  ALL
                                    SELECT 
                                    'PRD_PICKMTRL' AS FFormId,	--单据类型(FormId)
                                    T.FDATE AS FBillDate,			--单据日期
                                    E.FMATERIALID,					--物料ID
                                    T.FStockOrgId,					--库存组织ID
                                    F.FOWNERTYPEID,					--货主类型ID
                                    F.FOWNERID,						--货主ID
                                    F.FKEEPERTYPEID,				--保管者类别ID
                                    F.FKEEPERID,					--保管者ID
                                    E.FSTOCKID,						--仓库ID
                                    E.FSTOCKLOCID,					--仓位
                                    E.FSTOCKSTATUSID,				--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,                 --计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,         --项目编号
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBaseActualQty,					--基本单位数量
                                    E.FUNITID,
                                    E.FActualQty,
                                    E.FBASEUNITID AS FSECUNITID,	--辅助单位
                                    E.FSecActualQty AS FSECQTY,			--辅助单位数量
                                    E.FPRICE AS FPrice,					--基本单位单价
                                    E.FAMOUNT AS FAMOUNT,					--金额
                                    T.FCurrId,
                                    0 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_PRD_PickMtrl T
                                    INNER JOIN T_PRD_PICKMTRLDATA E ON T.FID=E.FID
                                    INNER JOIN T_PRD_PICKMTRLDATA_A F ON F.FID=T.FID AND F.FENTRYID=E.FENTRYID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @BeginDate AND FStockFlag='1' 
                                    {2}
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();

            // This is the 'RETURN' half of the miscellaneous table, counted as outgoing. Its
            // FFormId is the same as the incoming branch's, so only FQTYADDOPTION tells the two
            // apart.
            sqlBuilder.AppendFormat(@"UNION ALL
                                    SELECT 
                                    'STK_MISCELLANEOUS' AS FFormId,	--单据类型(FormId)
                                    T.FDATE AS FBillDate,			--单据日期
                                    E.FMATERIALID,					--物料ID
                                    T.FStockOrgId,					--库存组织ID
                                    E.FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID,					--保管者ID
                                    E.FSTOCKID,						--仓库ID
                                    E.FSTOCKLOCID,					--仓位
                                    E.FSTOCKSTATUSID,				--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,                 --计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,         --项目编号
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEQTY,					--基本单位数量
                                    E.FUNITID,
                                    E.FQTY,
                                    E.FSECUNITID AS FSECUNITID,		--辅助单位
                                    E.FSECQTY AS FSECQTY,		--辅助单位数量
                                    E.FPrice AS FPrice,						--基本单位单价
                                    E.FAMOUNT AS FAMOUNT,						--金额
                                    T.FCURRENCYID,						--本位币
                                    0 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_STK_MISCELLANEOUS T
                                    INNER JOIN T_STK_MISCELLANEOUSENTRY E ON T.FID=E.FID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @BeginDate AND FSTOCKFLAG='1' AND FStockDirect ='RETURN'
                                    {2}
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();


            // Only OEM returns of type 'StockReMat' are counted as outgoing.
            sqlBuilder.AppendFormat(@"UNION  ALL
                                    SELECT 
                                    'STK_OEMINSTOCKRETURN' AS FFormId,	--单据类型(FormId)
                                    T.FDATE AS FBillDate,			--单据日期
                                    E.FMATERIALID,					--物料ID
                                    T.FStockOrgId,					--库存组织ID
                                    E.FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID,					--保管者ID
                                    E.FSTOCKID,						--仓库ID
                                    E.FSTOCKLOCID,					--仓位
                                    E.FSTOCKSTATUSID,				--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,                 --计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,         --项目编号
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEQTY,						--基本单位数量
                                    E.FUNITID,
                                    E.FQTY,
                                    E.FBASEUNITID AS FSECUNITID,	--辅助单位
                                    E.FSECQTY AS FSECQTY,			--辅助单位数量
                                    0 AS FPrice,								--基本单位单价
                                    0 AS FAMOUNT,							--金额
                                    0 AS FLOCALCURRID,						--本位币
                                    0 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_STK_OEMINSTOCKRTN T
                                    INNER JOIN T_STK_OEMINSTOCKRTNENTRY E ON T.FID=E.FID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @BeginDate AND FStockFlag='1' AND FRETURNTYPE='StockReMat'
                                    {2}
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();

            // This is the 'GENERAL' half of the miscellaneous delivery, counted as outgoing, with
            // owner taken from the header. FBizType '4' is excluded, as on the incoming side.
            sqlBuilder.AppendFormat(@"UNION  ALL
                                    SELECT 
                                    'STK_MISDELIVERY' AS FFormId,	--单据类型(FormId)
                                    T.FDATE AS FBillDate,			--单据日期
                                    E.FMATERIALID,					--物料ID
                                    T.FStockOrgId,					--库存组织ID
                                    T.FOWNERTYPEID,					--货主类型ID
                                    T.FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID,					--保管者ID
                                    E.FSTOCKID,						--仓库ID
                                    E.FSTOCKLOCID,					--仓位
                                    E.FSTOCKSTATUSID,				--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,                 --计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,         --项目编号
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEQTY,					--基本单位数量
                                    E.FUNITID,
                                    E.FQTY,
                                    E.FBASEUNITID AS FSECUNITID,	--辅助单位
                                    E.FSECQTY AS FSECQTY,			--辅助单位数量
                                    E.FPRICE AS FPrice,					--基本单位单价
                                    E.FAMOUNT AS FAMOUNT,					--金额
                                    T.FBaseCurrId,
                                    0 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_STK_MisDelivery T
                                    INNER JOIN T_STK_MISDELIVERYENTRY E ON T.FID=E.FID
                                    {0} 
                                    {1}
                                    WHERE T.FDATE >= @BeginDate AND FStockFlag='1' AND  FStockDirect  = 'GENERAL' AND T.FBizType <> '4'
                                    {2}
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();

            // As in the other spare-parts branches, the project number is N' '.
            sqlBuilder.AppendFormat(@"UNION  ALL
                                    SELECT 
                                    'SP_PICKMTRL' AS FFormId,	--单据类型(FormId)
                                    T.FDATE AS FBillDate,			--单据日期
                                    E.FMATERIALID,					--物料ID
                                    T.FStockOrgId,					--库存组织ID
                                    E.FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID,					--保管者ID
                                    E.FSTOCKID,						--仓库ID
                                    E.FSTOCKLOCID,					--仓位
                                    E.FSTOCKSTATUSID,				--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,                 --计划跟踪号
                                    N' ' AS FPROJECTNO,         --项目编号
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEACTUALQTY,					--基本单位数量
                                    E.FUNITID,
                                    E.FACTUALQTY,
                                    E.FSecUnitId AS FSECUNITID,		--辅助单位
                                    E.FSECACTUALQTY AS FSECQTY,			--辅助单位数量
                                    E.FPRICE AS FPrice,					--基本单位单价
                                    E.FAMOUNT AS FAMOUNT,					--金额
                                    T.FCurrId,
                                    0 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_SP_PICKMTRL T
                                    INNER JOIN T_SP_PICKMTRLDATA E ON T.FID=E.FID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @BeginDate AND FStockFlag='1' 
                                    {2}
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();

            // The transfer-in values are overwritten here. The transfer-out branch uses its own
            // bill type list with the same four-way rule.
            preOrgID = "";
            // Cleared for the same reason as before the direct-transfer step: the assignment below
            // is conditional, and the direct-transfer bill types must not carry over into the
            // transfer-out condition.
            preInnerBillType = "";
            // The variable is reassigned, not declared again. From here on it holds the
            // transfer-out bill types, filtered the same way as the earlier lists.
            inBillTypeList = _innerTranOutBillTypes.Where(p => !string.IsNullOrEmpty(p)).ToList();

            // A non-empty transfer-out list produces the inner-org condition. An empty list leaves
            // preInnerBillType blank from the reset just above.
            if (inBillTypeList != null && inBillTypeList.Count() > 0)
            {
                // The same quote doubling as for transfer-in keeps each bill type id inside its
                // literal.
                preInnerBillType = string.Format("(T.FTRANSFERBIZTYPE = \'InnerOrgTransfer\' AND FBILLTYPEID IN (\'{0}\'))", string.Join("','", inBillTypeList.Select(p => p.Replace("'", "''"))));
            }
            // Cross-org transfer-outs are admitted by the same setting that admits cross-org
            // transfer-ins, so the two ends of a cross-org transfer follow one switch even though
            // their bill type lists differ.
            if (_overOrgTranIsInoutBill)
            {
                // A listed transfer-out type widens the cross-org condition below instead of
                // replacing it.
                if (!string.IsNullOrWhiteSpace(preInnerBillType))
                {
                    // Example with the transfer-out type X: cross-org bills pass, and inner-org
                    // bills pass only when FBILLTYPEID is X. The transfer-in list is not read
                    // here, so a type listed only there adds an incoming row for that transfer but
                    // no outgoing row.
                    preOrgID = string.Format(" AND (T.FTRANSFERBIZTYPE <> 'InnerOrgTransfer' OR ({0})) ", preInnerBillType);
                }
                else
                {
                    // With no transfer-out types listed, every inner-org transfer-out is excluded
                    // and every other transfer-out is kept.
                    preOrgID = @" AND T.FTRANSFERBIZTYPE <> 'InnerOrgTransfer'";
                }
            }
            else
            {
                // With cross-org transfers not counted, only inner-org transfer-outs of the listed
                // types remain.
                if (!string.IsNullOrWhiteSpace(preInnerBillType))
                {
                    // Leaving preOrgID unassigned when the list is empty is what skips the
                    // transfer-out SELECT below.
                    preOrgID = string.Format(" AND ({0}) ", preInnerBillType);
                }
            }

            // An empty preOrgID means no transfer-out rows at all. This mirrors the transfer-in
            // rule.
            if (!string.IsNullOrWhiteSpace(preOrgID))
            {
                // The outgoing side uses the source stock, location and status, and filters on the
                // source warehouse through a join rebuilt on FSRCSTOCKID. The business date comes
                // from the _T extension, so the date filter is rewritten to W.FBUSINESSDATE.
                sqlBuilder.AppendFormat(@"UNION   ALL
                                    SELECT 
                                    'STK_TRANSFEROUT' AS FFormId,	--单据类型(FormId)
                                    T.FDATE AS FBillDate,			--单据日期
                                    E.FMATERIALID,					--物料ID
                                    T.FSTOCKORGID,					--库存组织ID
                                    E.FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID,					--保管者ID
                                    E.FSRCSTOCKID,					--仓库ID
                                    E.FSRCSTOCKLOCID,				--仓位
                                    E.FSRCSTOCKSTATUSID,				--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,             --计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,         --项目编号
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEQTY,						--基本单位数量
                                    E.FUNITID,
                                    E.FQTY,
                                    E.FBASEUNITID AS FSECUNITID,	--辅助单位
                                    E.FSECQTY AS FSECQTY,			--辅助单位数量
                                    E.FPRICE AS FPrice,				--基本单位单价
                                    E.FAMOUNT AS FAMOUNT,			--金额
                                    T.FBaseCurrID,
                                    0 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_STK_STKTRANSFEROUT T
                                    INNER JOIN T_STK_STKTRANSFEROUTENTRY E ON T.FID=E.FID
                                    INNER JOIN T_STK_STKTRANSFEROUTENTRY_T  W ON E.FENTRYID = W.FENTRYID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @BeginDate AND FStockOutFlag='1' AND T.FISGENFORIOS = '0'
                                    {2}
                                    {3}
                                     AND W.FBUSINESSDATE >= @BeginDate 
                                    {4} 
                                    {5} ",
                    _preMaterialJoinSql, GetStockPreJoinSql("E", "FSRCSTOCKID", "SK"),
                    GetPreFilter("T.FSTOCKORGID", "M.FNUMBER", "SK.FNUMBER"), _dateFilter,
                    _dateFilter.Replace("T.FDate", "W.FBUSINESSDATE"), preOrgID).AppendLine();
            }

            // This reuses preDirOrgID from the incoming direct-transfer step, so both sides of a
            // direct transfer are included or excluded together.
            if (!string.IsNullOrWhiteSpace(preDirOrgID))
            {
                // The outgoing side of a direct transfer is attributed to the source material, the
                // out-org and the out-owner and out-keeper. The material join is rewritten to
                // E.FSRCMATERIALID so that material filters apply to the material that left. The
                // Replace depends on the join text containing exactly "E.FMATERIALID".
                sqlBuilder.AppendFormat(@"UNION ALL
                            SELECT 
                            'STK_TransferDirect' AS FFormId,	--单据类型(FormId)
                            T.FDATE AS FBillDate,			--单据日期
                            E.FSRCMATERIALID,					--物料ID
                            T.FSTOCKOUTORGID,					--库存组织ID
                            E.FOwnerTypeOutId,					--货主类型ID
                            E.FOwnerOutId,						--货主ID
                            E.FKeeperTypeOutId,				--保管者类别ID
                            E.FKeeperOutId,					--保管者ID
                            E.FSRCSTOCKID,					--仓库ID
                            E.FSRCSTOCKLOCID,				--仓位
                            E.FSRCSTOCKSTATUSID,				--库存状态
                            E.FAUXPROPID,					--辅助属性
                            E.FLOT,							--调出批号
                            E.FPRODUCEDATE,					--生产日期
                            E.FEXPIRYDATE,					--有效期至
                            E.FSRCBOMID,						--BOMID
                            E.FMTONO AS FMTONO,             --计划跟踪号 
                            E.FPROJECTNO AS FPROJECTNO,     --项目编号
                            E.FBASEUNITID,					--基本单位ID
                            E.FBASEQTY,						--基本单位数量
                            E.FUNITID,
                            E.FQTY,
                            E.FSECUNITID AS FSECUNITID,		--辅助单位
                            E.FSECQTY AS FSECQTY,			--辅助单位数量
                            E.FPRICE AS FPrice,				--基本单位单价
                            E.FAMOUNT AS FAMOUNT,			--金额
                            T.FBaseCurrID,
                            0 AS FQTYADDOPTION				--更新库存方向
                            FROM T_STK_STKTRANSFERIN T
                            INNER JOIN T_STK_STKTRANSFERINENTRY E ON T.FID=E.FID
                            {0}
                            {1}
                            WHERE T.FDATE >= @BeginDate AND FOBJECTTYPEID='STK_TransferDirect' AND FStockOutFlag='1' 
                            {2}
                            {3}
                            AND E.FBUSINESSDATE >= @BeginDate 
                            {4} 
                            {5} ",
                _preMaterialJoinSql.Replace("E.FMATERIALID","E.FSRCMATERIALID"),
                GetStockPreJoinSql("E", "FSRCSTOCKID", "SK"),
                GetPreFilter("T.FStockOutOrgId", "M.FNUMBER", "SK.FNUMBER"), _dateFilter,
                _dateFilter.Replace("T.FDate", "E.FBUSINESSDATE"), preDirOrgID).AppendLine();
            }

            // Feed quantities and units come from the _Q row. The secondary quantity is the _Q
            // FSECSELPRCDRETURNQTY column.
            sqlBuilder.AppendFormat(@"UNION  ALL
                                              SELECT 
                                    'PRD_FeedMtrl' AS FFormId,  --单据类型(FormId)
                                    T.FDATE AS FBillDate,      --单据日期
                                    E.FMATERIALID,          --物料ID
                                    T.FStockOrgId,          --库存组织ID
                                    E.FOWNERTYPEID,          --货主类型ID
                                    E.FOWNERID,            --货主ID
                                    E.FKEEPERTYPEID,        --保管者类别ID
                                    E.FKEEPERID,          --保管者ID
                                    E.FSTOCKID,            --仓库ID
                                    E.FSTOCKLOCID,          --仓位
                                    E.FSTOCKSTATUSID,        --库存状态
                                    E.FAUXPROPID,          --辅助属性
                                    E.FLOT,              --批号
                                    E.FPRODUCEDATE,          --生产日期
                                    E.FEXPIRYDATE,          --有效期至
                                    E.FBOMID,            --BOMID
                                    E.FMTONO AS FMTONO,                 --计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,         --项目编号
                                    Q.FBASEUNITID,          --基本单位ID
                                    Q.FBaseActualQty,          --基本单位数量
                                    Q.FSTOCKUNITID,
                                    Q.FSTOCKACTUALQTY,
                                    Q.FSECUNITID AS FSECUNITID,  --辅助单位
                                    Q.FSECSELPRCDRETURNQTY AS FSECQTY,      --辅助单位数量
                                    E.FPRICE AS FPrice,            --基本单位单价
                                    E.FAMOUNT AS FAMOUNT,            --金额
                                    T.FCurrId,
                                    0 AS FQTYADDOPTION        --更新库存方向
                                    FROM T_PRD_FEEDMTRL T
                                    INNER JOIN T_PRD_FEEDMTRLDATA E ON T.FID=E.FID
                                    INNER JOIN T_PRD_FEEDMTRLDATA_Q Q ON Q.FENTRYID=E.FENTRYID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @BeginDate AND FStockFlag='1' 
                                    {2}
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();
            
            // Owner, keeper, price and amount come from the _A extension row.
            sqlBuilder.AppendFormat(@"UNION  ALL
                                  SELECT 
                                    'SUB_PickMtrl' AS FFormId,  --单据类型(FormId)
                                    T.FDATE AS FBillDate,      --单据日期
                                    E.FMATERIALID,          --物料ID
                                    T.FStockOrgId,          --库存组织ID
                                    A.FOWNERTYPEID,          --货主类型ID
                                    A.FOWNERID,            --货主ID
                                    A.FKEEPERTYPEID,        --保管者类别ID
                                    A.FKEEPERID,          --保管者ID
                                    E.FSTOCKID,            --仓库ID
                                    E.FSTOCKLOCID,          --仓位
                                    E.FSTOCKSTATUSID,        --库存状态
                                    E.FAUXPROPID,          --辅助属性
                                    E.FLOT,              --批号
                                    E.FPRODUCEDATE,          --生产日期
                                    E.FEXPIRYDATE,          --有效期至
                                    E.FBOMID,            --BOMID
                                    E.FMTONO AS FMTONO,                 --计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,         --项目编号
                                    E.FBASEUNITID,          --基本单位ID
                                    E.FBASEACTUALQTY,          --基本单位数量
                                    E.FUNITID,
                                    E.FACTUALQTY,
                                    E.FBASEUNITID AS FSECUNITID,  --辅助单位
                                    E.FSECACTUALQTY AS FSECQTY,      --辅助单位数量
                                    A.FPRICE AS FPrice,            --基本单位单价
                                    A.FAMOUNT AS FAMOUNT,            --金额
                                    T.FCurrId,
                                    0 AS FQTYADDOPTION        --更新库存方向
                                    FROM T_SUB_PICKMTRL T
                                    INNER JOIN T_SUB_PICKMTRLDATA E ON T.FID=E.FID
                                    INNER JOIN T_SUB_PICKMTRLDATA_A A ON A.FENTRYID=E.FENTRYID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @BeginDate AND FStockFlag='1' 
                                    {2}
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();

            // The _Q stock actual quantity fills both FQTY and FSECQTY.
            sqlBuilder.AppendFormat(@"UNION  ALL
                                    SELECT 
                                    'SUB_FEEDMTRL' AS FFormId,  --单据类型(FormId)
                                    T.FDATE AS FBillDate,      --单据日期
                                    E.FMATERIALID,          --物料ID
                                    T.FStockOrgId,          --库存组织ID
                                    E.FOWNERTYPEID,          --货主类型ID
                                    E.FOWNERID,            --货主ID
                                    E.FKEEPERTYPEID,        --保管者类别ID
                                    E.FKEEPERID,          --保管者ID
                                    E.FSTOCKID,            --仓库ID
                                    E.FSTOCKLOCID,          --仓位
                                    E.FSTOCKSTATUSID,        --库存状态
                                    E.FAUXPROPID,          --辅助属性
                                    E.FLOT,              --批号
                                    E.FPRODUCEDATE,          --生产日期
                                    E.FEXPIRYDATE,          --有效期至
                                    E.FBOMID,            --BOMID
                                    E.FMTONO AS FMTONO,                 --计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,         --项目编号
                                    Q.FBASEUNITID,          --基本单位ID
                                    Q.FBASEACTUALQTY,          --基本单位数量
                                    Q.FUNITID,
                                    Q.FSTOCKACTUALQTY,
                                    Q.FSECUNITID AS FSECUNITID,  --辅助单位
                                    Q.FSTOCKACTUALQTY AS FSECQTY,      --辅助单位数量
                                    E.FPRICE AS FPrice,            --基本单位单价
                                    E.FAMOUNT AS FAMOUNT,            --金额
                                    T.FCurrId,
                                    0 AS FQTYADDOPTION        --更新库存方向
                                    FROM T_SUB_FEEDMTRL T
                                    INNER JOIN T_SUB_FEEDMTRLENTRY E ON T.FID=E.FID
                                    INNER JOIN T_SUB_FEEDMTRLENTRY_Q Q ON Q.FENTRYID=E.FENTRYID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @BeginDate AND FStockFlag='1' 
                                    {2}
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();

            // There is no project number, so it is filled with N' '.
            sqlBuilder.AppendFormat(@"UNION  ALL
                                     SELECT 
                                    'SUB_EXCONSUME' AS FFormId,  --单据类型(FormId)
                                    T.FDATE AS FBillDate,      --单据日期
                                    E.FMATERIALID,          --物料ID
                                    T.FStockOrgId,          --库存组织ID
                                    E.FOWNERTYPEID,          --货主类型ID
                                    E.FOWNERID,            --货主ID
                                    E.FKEEPERTYPEID,        --保管者类别ID
                                    E.FKEEPERID,          --保管者ID
                                    E.FSTOCKID,            --仓库ID
                                    E.FSTOCKLOCID,          --仓位
                                    E.FSTOCKSTATUSID,        --库存状态
                                    E.FAUXPROPID,          --辅助属性
                                    E.FLOT,              --批号
                                    E.FPRODUCEDATE,          --生产日期
                                    E.FEXPIRYDATE,          --有效期至
                                    E.FBOMID,            --BOMID
                                    E.FMTONO AS FMTONO,                 --计划跟踪号
                                    N' ' AS FPROJECTNO,         --项目编号
                                    E.FBASEUNITID,          --基本单位ID
                                    E.FBASEUNITQTY,          --基本单位数量
                                    E.FUNITID,
                                    E.FSTOCKACTUALQTY,
                                    E.FSECUNITID AS FSECUNITID,  --辅助单位
                                    E.FSECACTUALQTY AS FSECQTY,      --辅助单位数量
                                    E.FPRICE AS FPrice,            --基本单位单价
                                    E.FAMOUNT AS FAMOUNT,            --金额
                                    T.FCurrId,
                                    0 AS FQTYADDOPTION        --更新库存方向
                                    FROM T_SUB_EXCONSUME T
                                    INNER JOIN T_SUB_EXCONSUMEENTRY E ON T.FID=E.FID 
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @BeginDate AND FStockFlag='1' 
                                    {2}
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();

            // The outgoing counterpart of the REM receipt, with the same column sources.
            sqlBuilder.AppendFormat(@"UNION ALL
                                    SELECT 
                                    'REM_OUTSTOCK' AS FFormId,	--单据类型(FormId)
                                    T.FDATE AS FBillDate,			--单据日期
                                    E.FMATERIALID,					--物料ID
                                    T.FStockOrgId,					--库存组织ID
                                    E.FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID,					--保管者ID
                                    E.FSTOCKID,						--仓库ID
                                    E.FSTOCKLOCID,					--仓位
                                    E.FSTOCKSTATUSID,				--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,                 --计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,         --项目编号
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBaseRealQty,					--基本单位数量
                                    E.FUNITID,
                                    E.FREALQTY,
                                    E.FSECUNITID AS FSECUNITID,		--辅助单位
                                    E.FSecRealQty AS FSECQTY,		--辅助单位数量
                                    E.FPrice,						--基本单位单价
                                    E.FAMOUNT,						--金额
                                    T.FCurrId,
                                    0 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_REM_OUTSTOCK T
                                    INNER JOIN T_REM_OUTSTOCKENTRY E ON T.FID=E.FID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @BeginDate AND FStockFlag='1'
                                    {2}
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();

            // As in production picking, owner and keeper come from the _A row.
            sqlBuilder.AppendFormat(@"UNION  ALL
                                    SELECT 
                                    'REM_PickMtrl' AS FFormId,	--单据类型(FormId)
                                    T.FDATE AS FBillDate,			--单据日期
                                    E.FMATERIALID,					--物料ID
                                    T.FStockOrgId,					--库存组织ID
                                    F.FOWNERTYPEID,					--货主类型ID
                                    F.FOWNERID,						--货主ID
                                    F.FKEEPERTYPEID,				--保管者类别ID
                                    F.FKEEPERID,					--保管者ID
                                    E.FSTOCKID,						--仓库ID
                                    E.FSTOCKLOCID,					--仓位
                                    E.FSTOCKSTATUSID,				--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,                 --计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,         --项目编号
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBaseActualQty,					--基本单位数量
                                    E.FUNITID,
                                    E.FActualQty,
                                    E.FBASEUNITID AS FSECUNITID,	--辅助单位
                                    E.FSecActualQty AS FSECQTY,			--辅助单位数量
                                    E.FPRICE AS FPrice,					--基本单位单价
                                    E.FAMOUNT AS FAMOUNT,					--金额
                                    T.FCurrId,
                                    0 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_REM_PICKMTRL T
                                    INNER JOIN T_REM_PICKMTRLDATA E ON T.FID=E.FID
                                    INNER JOIN T_REM_PICKMTRLDATA_A F ON F.FID=T.FID AND F.FENTRYID=E.FENTRYID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @BeginDate AND FStockFlag='1' 
                                    {2}
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();
            
            // The outgoing side of REM transfers is added only when cross-org transfers count, and
            // then only for 'OverOrgTransfer' bills. It uses the source material, out-org and
            // source warehouse, like the direct-transfer out branch.
            if (_overOrgTranIsInoutBill)
            {
                // This SELECT has five placeholders, {0} to {4}, matching the five arguments. It
                // adds no bill type or preOrgID condition because T.FTRANSFERBIZTYPE is fixed to
                // 'OverOrgTransfer' in the text. When _overOrgTranIsInoutBill is false, REM
                // transfers still contribute incoming rows for 'InnerOrgTransfer' bills but no
                // outgoing rows.
                sqlBuilder.AppendFormat(@"UNION ALL
                                    SELECT 
                                    'REM_TransferDirect' AS FFormId,	--单据类型(FormId)
                                    T.FDATE AS FBillDate,			--单据日期
                                    E.FSRCMATERIALID,					--物料ID
                                    T.FSTOCKOUTORGID,					--库存组织ID
                                    E.FOwnerTypeOutId,					--货主类型ID
                                    E.FOwnerOutId,						--货主ID
                                    E.FKeeperTypeOutId,				--保管者类别ID
                                    E.FKeeperOutId,					--保管者ID
                                    E.FSRCSTOCKID,					--仓库ID
                                    E.FSRCSTOCKLOCID,				--仓位
                                    E.FSRCSTOCKSTATUSID,				--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT,							--调出批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FSRCBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,             --计划跟踪号 
                                    E.FPROJECTNO AS FPROJECTNO,     --项目编号
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEQTY,						--基本单位数量
                                    E.FUNITID,
                                    E.FQTY,
                                    E.FSECUNITID AS FSECUNITID,		--辅助单位
                                    E.FSECQTY AS FSECQTY,			--辅助单位数量
                                    E.FPRICE AS FPrice,				--基本单位单价
                                    E.FAMOUNT AS FAMOUNT,			--金额
                                    T.FBaseCurrID,
                                    0 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_REM_STKTRANSFERIN T
                                    INNER JOIN T_REM_STKTRANSFERINENTRY E ON T.FID=E.FID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @BeginDate AND FStockOutFlag='1' 
                                    AND T.FTRANSFERBIZTYPE='OverOrgTransfer'
                                    {2}
                                    {3}
                                    AND E.FBUSINESSDATE >= @BeginDate 
                                    {4} ",
                    _preMaterialJoinSql.Replace("E.FMATERIALID", "E.FSRCMATERIALID"),
                    GetStockPreJoinSql("E", "FSRCSTOCKID", "SK"),
                    GetPreFilter("T.FStockOutOrgId", "M.FNUMBER", "SK.FNUMBER"), _dateFilter,
                    _dateFilter.Replace("T.FDate", "E.FBUSINESSDATE")).AppendLine();
            }
            #endregion

            // This is the mirror of the assembly pair above. Products of a 'Dassembly' bill and
            // sub-items of an 'Assembly' bill remove stock. Swapping the FAffairType values
            // between the two pairs would reverse the stock movement.
            sqlBuilder.AppendFormat(@"UNION  ALL
                                    SELECT 
                                    'STK_ASSEMBLEDAPP' AS FFormId,	--单据类型(FormId)
                                    T.FDATE AS FBillDate,			--单据日期
                                    E.FMATERIALID,					--物料ID
                                    T.FSTOCKORGID,					--库存组织ID
                                    E.FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID,					--保管者ID
                                    E.FSTOCKID,						--仓库ID
                                    E.FStockLocId,					--仓位
                                    E.FSTOCKSTATUSID,			--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,                 --计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,         --项目编号
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEQTY,						--基本单位数量
                                    E.FUNITID,
                                    E.FQTY,
                                    E.FSECUNITID AS FSECUNITID,		--辅助单位
                                    E.FSECQTY AS FSECQTY,			--辅助单位数量
                                    0 AS FPrice,								--基本单位单价
                                    0 AS FAMOUNT,							--金额
                                    0 AS FLOCALCURRID,						--本位币
                                    0 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_STK_ASSEMBLY T
                                    INNER JOIN T_STK_ASSEMBLYPRODUCT E ON T.FID=E.FID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @BeginDate AND FStockFlag='1' AND FAffairType  = 'Dassembly' 
                                    {2}
                                    {3}
                                    UNION  ALL
                                    SELECT 
                                    'STK_AssembledApp' AS FFormId,	--单据类型(FormId)
                                    T.FDATE AS FBillDate,			--单据日期
                                    E.FMATERIALID,					--物料ID
                                    T.FSTOCKORGID,					--库存组织ID
                                    E.FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID,					--保管者ID
                                    E.FSTOCKID,						--仓库ID
                                    E.FStockLocId,					--仓位
                                    E.FSTOCKSTATUSID,			--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,                 --计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,         --项目编号
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEQTY,						--基本单位数量
                                    E.FUNITID,
                                    E.FQTY,
                                    E.FSECUNITID AS FSECUNITID,		--辅助单位
                                    E.FSECQTY AS FSECQTY,			--辅助单位数量
                                    0 AS FPrice,								--基本单位单价
                                    0 AS FAMOUNT,							--金额
                                    0 AS FLOCALCURRID,						--本位币
                                    0 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_STK_ASSEMBLY T
                                    INNER JOIN T_STK_ASSEMBLYPRODUCT C ON T.FID=C.FID
                                    INNER JOIN T_STK_ASSEMBLYSUBITEM E ON C.FENTRYID=E.FENTRYID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @BeginDate AND E.FSTOCKFLAG='1' AND FAffairType ='Assembly'
                                    {2}
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();

            // Every row is inserted with FGUID -1. The merge later replaces that marker for rows
            // that match inventory, and any row still at -1 is deleted. The date conversions cut
            // production and expiry dates to the day, so times of day do not split rows that
            // should merge. The commented-out block still holds the {2} and {3} placeholders, so
            // the format arguments are needed until those placeholders are removed.
            string sql = string.Format(@"INSERT INTO {0}
                                            SELECT      
                                            -1 AS FGUID,                        
                                            FFormId,			--单据类型(FormId)    
                                            FBillDate,				--单据日期        
                                            FMATERIALID,		--物料ID            
                                            FSTOCKORGID,		--库存组织ID        
                                            FOWNERTYPEID,		--货主类型ID        
                                            FOWNERID,				--货主ID            
                                            FKEEPERTYPEID,	--保管者类别ID      
                                            FKEEPERID,			--保管者ID          
                                            FSTOCKID,				--仓库ID            
                                            FStockLocID,		--仓位            
                                            FSTOCKSTATUSID,	--库存状态          
                                            FAUXPROPERTYID,		--辅助属性        
                                            FLOT,						--批号
                                            TO_DATE(TO_CHAR(FPRODUCTDATE, 'yyyy-MM-dd'),'YYYY-MM-DD hh:mi:ss') FPRODUCTDATE,--生产日期
                                            TO_DATE(TO_CHAR(FEXPIRYDATE, 'yyyy-MM-dd'),'YYYY-MM-DD hh:mi:ss') FEXPIRYDATE,--有效期至
                                            FBOMID,					--BOMID   
                                            FMTONO ,  --计划跟踪号 
                                            FPROJECTNO ,
                                            FBASEUNITID,		--基本单位ID        
                                            FBASEQTY,			--基本单位数量  
                                            FUNITID,
                                            FQTY,      
                                            FSECUNITID,			--辅助单位          
                                            FSECQTY,			--辅助单位数量        
                                            FPrice,			--基本单位单价          
                                            FAMOUNT,							--金额 
                                            FLOCALCURRID,       
                                            FQTYADDOPTION					--更新库存方向
                                            FROM ({1}) AS TB
                                            /*LEFT JOIN 
                                            (
                                             SELECT FORGID ,MAX(FCLOSEDATE) AS FCLOSEDATE from T_STK_CLOSEPROFILE
                                             WHERE FCATEGORY = 'STK' AND FORGID IN ({2})
                                             GROUP by FORGID
                                             ) AS  TC
                                             ON  TC.FORGID=TB.FSTOCKORGID
                                            WHERE  TB.FBILLDATE BETWEEN TC.FCLOSEDATE AND TO_DATE('{3}','yyyy-MM-dd')*/
                                            ORDER BY FBillDate DESC",
                                    _tmpStockBillTb, sqlBuilder.ToString(),
                                    _stkOrgIdCollect, endDate.ToShortDateString());

            //如果查询历史库存
            List<SqlObject> execSqlList = new List<SqlObject>();
            // For a history query the filters may refer to @MaxDate, so it is bound here along
            // with @BeginDate. The other branch binds only @BeginDate, so no fragment used on that
            // path may refer to @MaxDate.
            if (historyStockQuery)
            {
                //于历史库存查询，插入数据时，增加查询截止日的维度
                List<SqlParam> para = new List<SqlParam>();
                // @BeginDate is the lower bound written into every SELECT, as a header, entry or
                // stock-in date >= @BeginDate. Moving beginDate later therefore drops earlier
                // document lines from every branch at once.
                para.Add(new SqlParam("@BeginDate", KDDbType.DateTime, beginDate));
                // @MaxDate takes endDate. None of the SELECT text written out in this method names
                // it, so it only takes effect when one of the inserted filter fragments refers to
                // it.
                para.Add(new SqlParam("@MaxDate", KDDbType.DateTime, endDate));
                // When the start and end dates are equal, the insert is forced to add nothing. The
                // Replace acts on every "AS TB" in the text, which here occurs only in the outer
                // FROM.
                if (beginDate == endDate)
                {
                    //日期相等时，查询为空
                    sql = sql.Replace("AS TB", "AS TB WHERE 1=0");
                }
                // On the history path the whole INSERT, including the optional WHERE 1=0, is sent
                // as one SqlObject with both parameters. When the dates are equal, the inner UNION
                // is still evaluated but every row is discarded, so the temporary table stays
                // empty and the merge and delete below affect nothing.
                execSqlList.Add(new SqlObject(sql, para));
            }
            else
            {
                // Only @BeginDate is bound here, and the text gets no equal-date rewrite, so equal
                // begin and end dates still load rows on this path.
                execSqlList.Add(new SqlObject(sql, new SqlParam("@BeginDate", KDDbType.DateTime, beginDate)));
            }

            // The temporary table is filled before the index is built, so the index covers the
            // loaded rows for the merge and delete that follow.
            DBUtils.ExecuteBatch(Context, execSqlList);

            //创建临时表的索引方便下列操作
            this.CreateStockBillTblIndex();

            //将多个重复的行聚合
            var sqlPart2 = string.Format(@"/*dialect*/ 
merge into {0} TV using (
SELECT MIN(FGUID) AS FGUID,{1} from {2} GROUP BY {1} ) IT2 
ON ({3})
WHEN MATCHED THEN UPDATE SET TV.FGUID = IT2.FGUID {4}", _tmpStockBillTb, _dimenFields, _tmpInvTable,
string.Format(_dimenFilter, "IT2"), Context.DatabaseType == DatabaseType.Oracle ? ";" : "");

            // The list is cleared because the insert has already run. Leaving it in would insert
            // the rows a second time.
            execSqlList.Clear();

            // The merge is passed an empty parameter list, so nothing in _dimenFields or
            // _dimenFilter may refer to a bind parameter. Each temporary row whose dimensions
            // match an inventory group takes that group's MIN(FGUID). For example, if two
            // inventory rows with FGUID 7 and 9 share the same dimensions, every bill row with
            // those dimensions gets 7. On Oracle, a trailing ";" is appended to the statement.
            execSqlList.Add(new SqlObject(sqlPart2, new List<SqlParam>()));

            // Rows that found no inventory row with the same dimensions keep FGUID -1 and are
            // removed here. This step must run after the merge, or every row would be deleted.
            var sqlPart3 = string.Format("DELETE {0} WHERE FGUID = -1 ", _tmpStockBillTb);

            // Added after the merge in the same list, and the batch runs the statements in list
            // order, so the delete only removes rows that the merge left at -1.
            execSqlList.Add(new SqlObject(sqlPart3, new List<SqlParam>()));

            // The second batch runs the merge and then the delete. It reads _tmpInvTable, so that
            // table must already hold the inventory rows. If it were empty, no row would match and
            // the delete would leave _tmpStockBillTb empty.
            DBUtils.ExecuteBatch(Context, execSqlList);
        }

    }
}
