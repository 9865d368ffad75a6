/*
 * Fills the temporary table named by _tmpConvertStockBillTb with stock movements on or after
 * minDate from six bill sources: direct transfers, transfer-outs, transfer-ins, status
 * conversions, stock conversions and lot adjustments. Each source is read by its own SELECT, and
 * the six are joined with UNION ALL. Every row carries receiving-side columns plus a matching set
 * prefixed "Out" for the giving side. All branches reuse class state (_preMaterialJoinSql,
 * _stkOrgIdCollect, historyStockQuery, queryDate, _ctx) and the shared join and filter helpers, so
 * these must be set before the call. After the single insert runs, CreateConvertStockBillTbIndex
 * is called.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace IxbeNo.SCM.App.Stock.Report
{
    public partial class InvAgeAnalyze : SysReportBaseService
    {
        /// <summary>
        /// 单据转换表
        /// </summary>
        private void CreateConvertStockBillTb(DateTime minDate)
        {

            // Holds only the union body. Every branch uses the same slot layout. {0} is
            // _preMaterialJoinSql. {1} and {2} are stock joins called with the alias SKD for the
            // in-side stock column and SKS for the out-side one. {3} is the stock-org condition,
            // and the GetPreFilter, transfer-stock and max-date fragments follow. Those fragments
            // name M.FNUMBER, SKD.FNUMBER and SKS.FNUMBER, so the joins in {0} to {2} must bring
            // in the aliases M, SKD and SKS for the SQL to run. Every branch must also keep the
            // same column count and order.
            StringBuilder sbSql = new StringBuilder();
            // Direct-transfer branch: rows of T_STK_STKTRANSFERIN whose FOBJECTTYPEID is
            // 'STK_TransferDirect'. Destination fields fill the in-side and source fields fill the
            // Out side; the material is E.FSRCMATERIALID, and FPrice and FAMOUNT are 0. In a UNION
            // ALL the result columns take their names from the first SELECT only, so these aliases
            // are what the outer SELECT reads. Renaming one here breaks it. The org slot keeps a
            // row if either org is listed: "101,102" yields " AND (T.FSTOCKORGID IN (101,102) OR
            // T.FSTOCKOUTORGID IN (101,102) )", and a blank list adds nothing.
            sbSql.AppendFormat(@"SELECT 
                                    'STK_TransferDirect' AS FFormId,	--单据类型(FormId)
                                    E.FBUSINESSDATE AS FBillDate,			--单据体入库日期
                                    E.FSRCMATERIALID AS FMATERIALID,    --物料ID
                                    T.FSTOCKORGID AS FSTOCKORGID,					--库存组织ID
                                    E.FOWNERTYPEID AS FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID AS FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID AS FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID AS FKEEPERID,					--保管者ID
                                    E.FDESTSTOCKID AS FSTOCKID,					--仓库ID
                                    E.FDESTSTOCKLOCID AS FSTOCKLOC,				--仓位
                                    E.FDESTSTOCKSTATUSID AS FSTOCKSTATUSID,				--库存状态
                                    E.FAUXPROPID AS FAuxPropId,					--辅助属性
                                    E.FLOT AS FLOTID,							--批号
                                    E.FPRODUCEDATE AS FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE AS FEXPIRYDATE,					--有效期至
                                    E.FBOMID AS FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,                       --计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,
                                    E.FBASEUNITID AS FBASEUNITID,					--基本单位ID
                                    E.FBASEQTY AS FBASEQTY,						--基本单位数量
                                    E.FUNITID AS FUNITID,
                                    E.FQTY AS FQTY,
                                    E.FSECUNITID AS FSECUNITID,		--辅助单位
                                    E.FSECQTY AS FSECQTY,			--辅助单位数量
                                    0 AS FPrice,				--基本单位单价
                                    0 AS FAMOUNT,			--金额
                                    T.FBaseCurrID AS FLOCALCURRID,
                                    1 AS FQTYADDOPTION,				--更新库存方向
                                    T.FSTOCKOUTORGID AS FOutSTOCKORGID,					--出库库存组织ID
                                    E.FOWNERTYPEOUTID AS FOutOWNERTYPEID,		--出库货主类型ID
                                    E.FOWNEROUTID AS FOutOWNERID,				--出库货主ID
                                    E.FKEEPERTYPEOUTID AS FOutKEEPERTYPEID,	--出库保管者类别ID
                                    E.FKEEPEROUTID AS FOutKEEPERID,			--出库保管者ID
                                    E.FSRCSTOCKID AS FOutSTOCKID,				--出库仓库ID
                                    E.FSRCSTOCKLOCID AS FOutSTOCKLOC,		--出库仓位
                                    E.FSRCSTOCKSTATUSID AS FOutSTOCKSTATUSID,	--出库库存状态
                                    E.FAUXPROPID AS FOutAuxPropId,		--出库辅助属性
                                    E.FLOT AS FOutLOTID,						--出库批号
                                    E.FPRODUCEDATE AS FOutPRODUCEDATE,		--出库生产日期
                                    E.FEXPIRYDATE AS FOutEXPIRYDATE		--出库有效期至
                                    FROM T_STK_STKTRANSFERIN T
                                    INNER JOIN T_STK_STKTRANSFERINENTRY E ON T.FID=E.FID
                                    {0}
                                    {1}
                                    {2}
                                    WHERE E.FBUSINESSDATE >= @MinDate AND FOBJECTTYPEID='STK_TransferDirect' AND FStockInFlag='1'
                                    {3}
                                    {4}
                                    {5}
                                    {6}
                                    ", this._preMaterialJoinSql, this.GetStockPreJoinSql("E", "FDESTSTOCKID", "SKD"),
                                    this.GetStockPreJoinSql("E", "FSRCSTOCKID", "SKS"),
                                    (string.IsNullOrWhiteSpace(_stkOrgIdCollect) ? "" : string.Format(" AND (T.FSTOCKORGID IN ({0}) OR T.FSTOCKOUTORGID IN ({0}) )", _stkOrgIdCollect)),
                                    this.GetPreFilter("", "M.FNUMBER", "", "E.FLOT_TEXT"), this.GetTransStockFilter("SKD.FNUMBER", "SKS.FNUMBER"), this.GetMaxDateFilter("E","FBUSINESSDATE"));
            // A line break closes the branch so the next text, which opens with UNION ALL, starts
            // on a new line; AppendFormat adds none itself.
            sbSql.AppendLine();
            // Transfer-out branch over T_STK_STKTRANSFEROUT. Its entries E are joined to the rows
            // F of T_STK_STKTRANSFEROUTENTRY_T on FENTRYID, and both the row date and the @MinDate
            // test use F.FBUSINESSDATE rather than E. When T.FVESTONWAY is 'A', the in-side owner,
            // keeper, stock and location come from the plain and source columns. For any other
            // value, NULL included, they come from the IN and destination columns; for example,
            // 'B' puts E.FDESTSTOCKID in the FSTOCKID position. The status is E.FDESTSTOCKSTATUSID
            // in both cases. The Out side takes T.FStockInOrgID, the IN owner and keeper fields,
            // and the source stock.
            sbSql.AppendFormat(@"UNION  ALL
                                    SELECT 
                                    'STK_TRANSFEROUT' AS FFormId,	--单据类型(FormId)
                                     F.FBUSINESSDATE AS FBillDate,			--单据体入库日期
                                    E.FMATERIALID,					--物料ID
                                    T.FSTOCKORGID,					--库存组织ID
                                    (CASE WHEN T.FVESTONWAY='A' THEN E.FOWNERTYPEID
                                          ELSE E.FOWNERTYPEINID
                                    END),                           --货主类型ID
                                    (CASE WHEN T.FVESTONWAY='A' THEN E.FOWNERID
                                          ELSE E.FOWNERINID
                                    END),   						--货主ID
                                    (CASE WHEN T.FVESTONWAY='A' THEN E.FKEEPERTYPEID
                                          ELSE E.FKEEPERTYPEINID
                                    END),				            --保管者类别ID
                                    (CASE WHEN T.FVESTONWAY='A' THEN E.FKEEPERID
                                          ELSE E.FKEEPERINID
                                    END),					        --保管者ID
                                    (CASE WHEN T.FVESTONWAY='A' THEN E.FSRCSTOCKID
                                          ELSE E.FDESTSTOCKID
                                    END),					        --仓库ID
                                    (CASE WHEN T.FVESTONWAY='A' THEN E.FSRCSTOCKLOCID
                                          ELSE E.FDESTSTOCKLOCID
                                    END),				            --仓位                                    					
                                    E.FDESTSTOCKSTATUSID,           --库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,                        --计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEQTY,						--基本单位数量
                                    E.FUNITID,
                                    E.FQTY,
                                    E.FSECUNITID AS FSECUNITID,		--辅助单位
                                    E.FSECQTY AS FSECQTY,			--辅助单位数量
                                    E.FPRICE AS FPrice,				--基本单位单价
                                    E.FAMOUNT AS FAMOUNT,			--金额
                                    T.FBaseCurrID,
                                    1 AS FQTYADDOPTION,				--更新库存方向
                                    --
                                    T.FStockInOrgID,					--出库库存组织ID
                                    E.FOWNERTYPEINID,		--出库货主类型ID
                                    E.FOWNERINID,				--出库货主ID
                                    E.FKEEPERTYPEINID,	--出库保管者类别ID
                                    E.FKEEPERINID,			--出库保管者ID
                                    E.FSRCSTOCKID,				--出库仓库ID
                                    E.FSRCSTOCKLOCID,		--出库仓位
                                    E.FSRCSTOCKSTATUSID,	--出库库存状态
                                    E.FAUXPROPID,		--出库辅助属性
                                    E.FLOT,						--出库批号
                                    E.FPRODUCEDATE,		--出库生产日期
                                    E.FEXPIRYDATE		--出库有效期至
                                    FROM T_STK_STKTRANSFEROUT T
                                    INNER JOIN T_STK_STKTRANSFEROUTENTRY E ON T.FID=E.FID
                                    INNER JOIN T_STK_STKTRANSFEROUTENTRY_T F ON F.FENTRYID=E.FENTRYID
                                    {0}
                                    {1}
                                    {2}
                                    WHERE F.FBUSINESSDATE >= @MinDate AND FStockInFlag='1'
                                    {3}
                                    {4}
                                    {5}
                                    {6}
                                    ", this._preMaterialJoinSql, this.GetStockTransOutPreJoinSql("E", "FDESTSTOCKID", "SKD"),
                                    this.GetStockPreJoinSql("E", "FSRCSTOCKID", "SKS"),
                                    (string.IsNullOrWhiteSpace(_stkOrgIdCollect) ? "" : string.Format(" AND (T.FSTOCKORGID IN ({0}) OR T.FSTOCKINORGID IN ({0}) )", _stkOrgIdCollect)),
                                    this.GetPreFilter("", "M.FNUMBER", "", "E.FLOT_TEXT"), this.GetTransStockFilter("SKD.FNUMBER", "SKS.FNUMBER"), this.GetMaxDateFilter("F", "FBUSINESSDATE"));
            // Ends the transfer-out branch. It differs from the other branches in two ways: its
            // {1} slot comes from GetStockTransOutPreJoinSql instead of GetStockPreJoinSql, and
            // its org slot tests T.FSTOCKINORGID as the second org. Edits to the shared join or
            // org logic therefore have to be repeated here by hand.
            sbSql.AppendLine();
            // Transfer-in branch. It reads the same T_STK_STKTRANSFERIN table as the first branch
            // but keeps only rows whose FOBJECTTYPEID is 'STK_TRANSFERIN', so a row can match at
            // most one of the two. Here the material is E.FMATERIALID, and price and amount come
            // from the entry; the direct-transfer branch used FSRCMATERIALID and zeros instead.
            // Its columns need no aliases because only position counts after the first branch.
            sbSql.AppendFormat(@"UNION  ALL
                                    SELECT 
                                    'STK_TRANSFERIN' AS FFormId,	--单据类型(FormId)
                                    E.FBUSINESSDATE AS FBillDate,			--单据体入库日期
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
                                    E.FLOT,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,                        --计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEQTY,						--基本单位数量
                                    E.FUNITID,
                                    E.FQTY,
                                    E.FSECUNITID AS FSECUNITID,		--辅助单位
                                    E.FSECQTY AS FSECQTY,			--辅助单位数量
                                    E.FPRICE AS FPrice,				--基本单位单价
                                    E.FAMOUNT AS FAMOUNT,			--金额
                                    T.FBaseCurrID,
                                    1 AS FQTYADDOPTION,				--更新库存方向
                                    --
                                    T.FSTOCKOUTORGID,					--出库库存组织ID
                                    E.FOWNERTYPEOUTID,		--出库货主类型ID
                                    E.FOWNEROUTID,				--出库货主ID
                                    E.FKEEPERTYPEOUTID,	--出库保管者类别ID
                                    E.FKEEPEROUTID,			--出库保管者ID
                                    E.FSRCSTOCKID,				--出库仓库ID
                                    E.FSRCSTOCKLOCID,		--出库仓位
                                    E.FSRCSTOCKSTATUSID,	--出库库存状态
                                    E.FAUXPROPID,		--出库辅助属性
                                    E.FLOT,						--出库批号
                                    E.FPRODUCEDATE,		--出库生产日期
                                    E.FEXPIRYDATE		--出库有效期至
                                    FROM T_STK_STKTRANSFERIN T
                                    INNER JOIN T_STK_STKTRANSFERINENTRY E ON T.FID=E.FID
                                    {0}
                                    {1}
                                    {2}
                                    WHERE E.FBUSINESSDATE >= @MinDate AND FOBJECTTYPEID='STK_TRANSFERIN'                                     
                                    AND FStockInFlag='1'
                                    {3}
                                    {4}
                                    {5}
                                    {6}
                                    ", this._preMaterialJoinSql, this.GetStockPreJoinSql("E", "FDESTSTOCKID", "SKD"),
                                    this.GetStockPreJoinSql("E", "FSRCSTOCKID", "SKS"),
                                    (string.IsNullOrWhiteSpace(_stkOrgIdCollect) ? "" : string.Format(" AND (T.FSTOCKORGID IN ({0}) OR T.FSTOCKOUTORGID IN ({0}) )", _stkOrgIdCollect)),
                                    this.GetPreFilter("", "M.FNUMBER", "", "E.FLOT_TEXT"), this.GetTransStockFilter("SKD.FNUMBER", "SKS.FNUMBER"), this.GetMaxDateFilter("E", "FBUSINESSDATE"));
            // Closes the transfer-in branch; the conversion branches that follow take eight format
            // slots instead of seven.
            sbSql.AppendLine();
            // Status-conversion branch. Each entry E is paired with the entry OE whose FENTRYID
            // equals E.FCONVERTENTRYID. Only E rows with FCONVERTTYPE 'B' and FStockFlag '1' are
            // taken, and an E row with no such partner is dropped by the inner join. OE supplies
            // every Out column, and both sides use T.FStockOrgId, so the org slot tests only that
            // column. E.FCONVERTQTY fills the position the outer SELECT reads as FQTY.
            // GetPreFilter gets an empty lot argument here, and lot text is checked instead by
            // GetConvertLotTextFilter on E and OE.
            sbSql.AppendFormat(@"UNION  ALL
                                    SELECT 
                                    'STK_StatusConvert' AS FFormId,	--单据类型(FormId)
                                    E.FBUSINESSDATE AS FBillDate,			--单据体入库日期
                                    E.FMATERIALID,					--物料ID
                                    T.FStockOrgId,					--库存组织ID
                                    E.FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID,					--保管者ID
                                    E.FSTOCKID,					--仓库ID
                                    E.FSTOCKLOCID,				--仓位
                                    E.FSTOCKSTATUSID,				--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,                       --计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEQTY,						--基本单位数量
                                    E.FUNITID,
                                    E.FCONVERTQTY,
                                    E.FSECUNITID AS FSECUNITID,		--辅助单位
                                    E.FSECQTY AS FSECQTY,			--辅助单位数量
                                    E.FPRICE AS FPrice,				--基本单位单价
                                    E.FAMOUNT AS FAMOUNT,			--金额
                                    T.FBaseCurrID,
                                    1 AS FQTYADDOPTION,				--更新库存方向
                                    --
                                    T.FStockOrgId,					--出库库存组织ID
                                    OE.FOWNERTYPEID,					--货主类型ID
                                    OE.FOWNERID,						--货主ID
                                    OE.FKEEPERTYPEID,				--保管者类别ID
                                    OE.FKEEPERID,					--保管者ID
                                    OE.FSTOCKID,					--仓库ID
                                    OE.FSTOCKLOCID,				--仓位
                                    OE.FSTOCKSTATUSID,				--库存状态
                                    OE.FAUXPROPID,					--辅助属性
                                    OE.FLOT,							--批号
                                    OE.FPRODUCEDATE,					--生产日期
                                    OE.FEXPIRYDATE					--有效期至
                                    FROM T_STK_StatusConvert T
                                    INNER JOIN T_STK_StatusConvertEntry E ON T.FID=E.FID
                                    INNER JOIN T_STK_StatusConvertEntry OE ON E.FCONVERTENTRYID=OE.FENTRYID
                                              {0}
                                    {1}
                                    {2}
                                    WHERE E.FBUSINESSDATE >= @MinDate AND E.FStockFlag='1' AND E.FCONVERTTYPE='B' 
                                    {3}
                                    {4}
                                    {5}
                                    {6}
                                    {7}
                                    ", this._preMaterialJoinSql, this.GetStockPreJoinSql("E", "FSTOCKID", "SKD"),
                                    this.GetStockPreJoinSql("OE", "FSTOCKID", "SKS"),
                                    (string.IsNullOrWhiteSpace(_stkOrgIdCollect) ? "" : string.Format(" AND T.FSTOCKORGID IN ({0}) ", _stkOrgIdCollect)),
                                    this.GetPreFilter("", "M.FNUMBER", "", ""),
                                    this.GetConvertLotTextFilter("E.FLOT_TEXT", "OE.FLOT_TEXT"),
                                    this.GetTransStockFilter("SKD.FNUMBER", "SKS.FNUMBER"), this.GetMaxDateFilter("E", "FBUSINESSDATE"));
            // Closes the status-conversion branch before the stock-conversion one.
            sbSql.AppendLine();
            // Stock-conversion branch over T_STK_StockConvert and T_STK_StockConvertEntry, built
            // the same way as the status-conversion branch. It uses the same E/OE pairing on
            // FCONVERTENTRYID, the same 'B' and FStockFlag tests, and FCONVERTQTY in the FQTY
            // position. SKD is joined on E.FSTOCKID and SKS on OE.FSTOCKID. The eight-slot
            // argument list has the max-date fragment last.
            sbSql.AppendFormat(@"UNION  ALL
                                    SELECT 
                                    'STK_StockConvert' AS FFormId,	--单据类型(FormId)
                                   E.FBUSINESSDATE AS FBillDate,			--单据体入库日期
                                    E.FMATERIALID,					--物料ID
                                    T.FStockOrgId,					--库存组织ID
                                    E.FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID,					--保管者ID
                                    E.FSTOCKID,					--仓库ID
                                    E.FSTOCKLOCID,				--仓位
                                    E.FSTOCKSTATUSID,				--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,                      --计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEQTY,						--基本单位数量
                                    E.FUNITID,
                                    E.FCONVERTQTY,
                                    E.FSECUNITID AS FSECUNITID,		--辅助单位
                                    E.FSECQTY AS FSECQTY,			--辅助单位数量
                                    E.FPRICE AS FPrice,				--基本单位单价
                                    E.FAMOUNT AS FAMOUNT,			--金额
                                    T.FBaseCurrID,
                                    1 AS FQTYADDOPTION,				--更新库存方向
                                    --
                                    T.FStockOrgId,					--出库库存组织ID
                                    OE.FOWNERTYPEID,					--货主类型ID
                                    OE.FOWNERID,						--货主ID
                                    OE.FKEEPERTYPEID,				--保管者类别ID
                                    OE.FKEEPERID,					--保管者ID
                                    OE.FSTOCKID,					--仓库ID
                                    OE.FSTOCKLOCID,				--仓位
                                    OE.FSTOCKSTATUSID,				--库存状态
                                    OE.FAUXPROPID,					--辅助属性
                                    OE.FLOT,							--批号
                                    OE.FPRODUCEDATE,					--生产日期
                                    OE.FEXPIRYDATE					--有效期至
                                    FROM T_STK_StockConvert T
                                    INNER JOIN T_STK_StockConvertEntry E ON T.FID=E.FID
                                    INNER JOIN T_STK_StockConvertEntry OE ON E.FCONVERTENTRYID=OE.FENTRYID
                                    {0}
                                    {1}
                                    {2}
                                    WHERE E.FBUSINESSDATE >= @MinDate AND E.FStockFlag='1' AND E.FCONVERTTYPE='B'  
                                    {3}
                                    {4}
                                    {5}
                                    {6}
                                    {7}
                                    ", this._preMaterialJoinSql, this.GetStockPreJoinSql("E", "FSTOCKID", "SKD"),
                                    this.GetStockPreJoinSql("OE", "FSTOCKID", "SKS"),
                                    (string.IsNullOrWhiteSpace(_stkOrgIdCollect) ? "" : string.Format(" AND T.FSTOCKORGID IN ({0}) ", _stkOrgIdCollect)),
                                    this.GetPreFilter("", "M.FNUMBER", "", ""),
                                    this.GetConvertLotTextFilter("E.FLOT_TEXT", "OE.FLOT_TEXT"),
                                    this.GetTransStockFilter("SKD.FNUMBER", "SKS.FNUMBER"), this.GetMaxDateFilter("E", "FBUSINESSDATE"));
            // Closes the stock-conversion branch before the lot-adjustment one.
            sbSql.AppendLine();
            // Lot-adjustment branch over T_STK_LOTADJUST, with the same E/OE pairing, 'B' type and
            // FStockFlag tests, and lot-text filter as the conversion branches. It differs only in
            // putting E.FQty in the quantity position. Like every branch, it sets FQTYADDOPTION to
            // 1. GetMaxDateFilter fills the last slot, {7}.
            sbSql.AppendFormat(@"UNION  ALL
                                    SELECT 
                                    'STK_LOTADJUST' AS FFormId,	--单据类型(FormId)
                                    E.FBUSINESSDATE AS FBillDate,			--单据体入库日期
                                    E.FMATERIALID,					--物料ID
                                    T.FStockOrgId,					--库存组织ID
                                    E.FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID,					--保管者ID
                                    E.FSTOCKID,					--仓库ID
                                    E.FSTOCKLOCID,				--仓位
                                    E.FSTOCKSTATUSID,				--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,                       --计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEQTY,						--基本单位数量
                                    E.FUNITID,
                                    E.FQty,
                                    E.FSECUNITID AS FSECUNITID,		--辅助单位
                                    E.FSECQTY AS FSECQTY,			--辅助单位数量
                                    E.FPRICE AS FPrice,				--基本单位单价
                                    E.FAMOUNT AS FAMOUNT,			--金额
                                    T.FBaseCurrID,
                                    1 AS FQTYADDOPTION,				--更新库存方向
                                    --
                                    T.FStockOrgId,					--出库库存组织ID
                                    OE.FOWNERTYPEID,					--货主类型ID
                                    OE.FOWNERID,						--货主ID
                                    OE.FKEEPERTYPEID,				--保管者类别ID
                                    OE.FKEEPERID,					--保管者ID
                                    OE.FSTOCKID,					--仓库ID
                                    OE.FSTOCKLOCID,				--仓位
                                    OE.FSTOCKSTATUSID,				--库存状态
                                    OE.FAUXPROPID,					--辅助属性
                                    OE.FLOT,							--批号
                                    OE.FPRODUCEDATE,					--生产日期
                                    OE.FEXPIRYDATE					--有效期至
                                    FROM T_STK_LOTADJUST T
                                    INNER JOIN T_STK_LOTADJUSTENTRY E ON T.FID=E.FID
                                    INNER JOIN T_STK_LOTADJUSTENTRY OE ON E.FCONVERTENTRYID=OE.FENTRYID
                                    {0}
                                    {1}
                                    {2}
                                    WHERE E.FBUSINESSDATE >= @MinDate AND E.FStockFlag='1' AND E.FCONVERTTYPE='B'  
                                    {3}
                                    {4}
                                    {5}
                                    {6}
                                    {7}
                                    ", this._preMaterialJoinSql, this.GetStockPreJoinSql("E", "FSTOCKID", "SKD"),
                                    this.GetStockPreJoinSql("OE", "FSTOCKID", "SKS"),
                                    (string.IsNullOrWhiteSpace(_stkOrgIdCollect) ? "" : string.Format(" AND T.FSTOCKORGID IN ({0}) ", _stkOrgIdCollect)),
                                    this.GetPreFilter("", "M.FNUMBER", "", ""),
                                    this.GetConvertLotTextFilter("E.FLOT_TEXT", "OE.FLOT_TEXT"),
                                    this.GetTransStockFilter("SKD.FNUMBER", "SKS.FNUMBER"),
                                    this.GetMaxDateFilter("E", "FBUSINESSDATE"));
            // Ends the union body before it is placed inside the INSERT statement.
            sbSql.AppendLine();
            // Wraps the union as the derived table TB and inserts its rows into
            // _tmpConvertStockBillTb. The INSERT has no column list, so the forty selected columns
            // (twenty-eight in-side and twelve Out) must match the table's column order by
            // position. Adding a column means changing all six branches, this list and the table
            // together. The union text is passed as a format argument, not as part of the format
            // string, so any braces inside it are not read as placeholders.
            string sql = string.Format(@"INSERT INTO {0}
                                            SELECT                              
                                            FFormId    ,---单据类型(FormId)
                                            FBillDate ,				--单据日期
                                            FMATERIALID ,		--物料ID
                                            FSTOCKORGID ,		--库存组织ID
                                            FOWNERTYPEID ,		--货主类型ID
                                            FOWNERID ,				--货主ID
                                            FKEEPERTYPEID ,	--保管者类别ID
                                            FKEEPERID ,			--保管者ID
                                            FSTOCKID ,				--仓库ID
                                            FSTOCKLOC ,		--仓位
                                            FSTOCKSTATUSID ,	--库存状态
                                            FAuxPropId ,		--辅助属性
                                            FLOTID ,						--批号
                                            FPRODUCEDATE ,		--生产日期
                                            FEXPIRYDATE ,		--有效期至
                                            FBOMID ,					--BOMID
                                            FMTONO ,                       --计划跟踪号
                                            FPROJECTNO,
                                            FBASEUNITID ,		--基本单位ID
                                            FBASEQTY ,			--基本单位数量
                                            FUNITID ,				--库存单位
                                            FQTY ,					--库存单位数量
                                            FSECUNITID ,			--辅助单位
                                            FSECQTY ,			--辅助单位数量
                                            FPrice ,				--基本单位单价
                                            FAMOUNT ,						--金额
                                            FLOCALCURRID ,						--本位币
                                            FQTYADDOPTION ,					--更新库存方向
                                            --调出方的数据
                                            FOutSTOCKORGID ,		--库存组织ID
                                            FOutOWNERTYPEID ,		--货主类型ID
                                            FOutOWNERID ,				--货主ID
                                            FOutKEEPERTYPEID ,	--保管者类别ID
                                            FOutKEEPERID ,			--保管者ID
                                            FOutSTOCKID ,				--仓库ID
                                            FOutSTOCKLOC ,		--仓位
                                            FOutSTOCKSTATUSID ,	--库存状态
                                            FOutAuxPropId ,		--辅助属性
                                            FOutLOTID ,						--批号
                                            FOutPRODUCEDATE ,		--生产日期
                                            FOutEXPIRYDATE
                                            FROM ({1}) AS TB 
                                            ", _tmpConvertStockBillTb, sbSql.ToString());
            // Parameters shared by all six branches, since each WHERE clause names @MinDate.
            List<SqlParam> parameter = new List<SqlParam>();
            // Every branch keeps rows whose business date is greater than or equal to minDate, so
            // a row dated exactly minDate is included.
            parameter.Add(new SqlParam("@MinDate", DbType.DateTime, minDate));
            // @MaxDate is bound, with queryDate, only for a history query. Any fragment from
            // GetMaxDateFilter that names @MaxDate must therefore appear only in that case, or the
            // statement would reference an unbound parameter.
            if (historyStockQuery)
            {
                // queryDate becomes the upper bound used by the max-date fragments of the
                // branches.
                parameter.Add(new SqlParam("@MaxDate", DbType.DateTime, queryDate));
            }
            // Runs the whole INSERT ... SELECT once under _ctx, so all six sources are written to
            // the temporary table by one statement.
            DBUtils.Execute(_ctx, sql, parameter);
            // Called only after the insert has run, so whatever it does to _tmpConvertStockBillTb
            // works on the table as filled above.
            this.CreateConvertStockBillTbIndex();
        }
    }
}
