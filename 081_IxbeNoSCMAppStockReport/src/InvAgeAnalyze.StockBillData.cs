/*
 * Builds the stock-bill part of the stock ageing report: one large UNION ALL query reads every
 * kind of bill that moves stock in or out, and the rows on or after a given minimum date are
 * written into the temporary table `_tmpStockBillTb`. After the insert, an index is created, and
 * then each bill line takes the FGUID of the matching current on-hand row in `_tmpInvTable`. Lines
 * that find no match are deleted. Outside range mode, each remaining line gets its age in days.
 * Finally, the base quantity is converted into the material's stock unit. The on-hand table must
 * already be filled when this runs: if it is empty, every inserted line stays at -1 and is
 * deleted. The method also reads shared fields such as `queryDate`, `historyStockQuery`,
 * `_showRange`, `_curDateIsOne` and `_stkOrgIdCollect`.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.Common.BusinessEntity;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD;
using IxbeNo.Core.SCM;
using static IxbeNo.Core.SCM.Common;
using IxbeNo.SCM.Common;

namespace IxbeNo.SCM.App.Stock.Report
{
    /// <summary>
    /// 库龄分析表
    /// </summary>
    public partial class InvAgeAnalyze : SysReportBaseService
    {
        #region 库存单据数据
        /// <summary>
        /// 创建库存单据临时表
        /// </summary>
        private void CreateStockBillData(DateTime minDate)
        {
            #region 创建SQL脚本
            // Each branch appended below must return the same 29 columns in the same order,
            // because UNION ALL lines columns up by position. Only the first branch's aliases name
            // them, so the aliases in later branches (FSTOCKLOC, FLOTID) have no effect.
            // Placeholders {0} and {1} hold the material and stock joins, and {2} and {3} hold the
            // filters. Most branches reuse the cached `_pre*` fragments. A branch that needs
            // another warehouse column, lot column or alias builds its own fragments through
            // GetStockPreJoinSql and GetPreFilter. FQTYADDOPTION is 1 for branches that bring
            // stock in and 0 for branches that issue it. The assembly branches swap the two values
            // when FAffairType is 'Dassembly'. Where a CASE on a line date appears, it picks the
            // earlier of the line date and the header date, and falls back to the header date when
            // the line date is null.
            var sbSqlBuilder = new StringBuilder();
            // 采购入库单
            #region 组织SQL
            sbSqlBuilder.AppendFormat(@"SELECT 
                                    --T.FOBJECTTYPEID AS FFormId,			--单据类型(FormId)
                                    'STK_INSTOCK' AS FFormId,           --单据类型(FormId)
                                    T.FCREATEDATE AS FCreateDate,				--单据日期  
                                    T.FDATE AS FBillDate,				--单据日期
                                    E.FMATERIALID AS FMATERIALID,		--物料ID
                                    T.FStockOrgId AS FSTOCKORGID,		--库存组织ID
                                    E.FOWNERTYPEID AS FOWNERTYPEID,		--货主类型ID
                                    E.FOWNERID AS FOWNERID,				--货主ID
                                    E.FKEEPERTYPEID AS FKEEPERTYPEID,	--保管者类别ID
                                    E.FKEEPERID AS FKEEPERID,			--保管者ID
                                    E.FSTOCKID AS FSTOCKID,				--仓库ID
                                    E.FSTOCKLOCID AS FSTOCKPLACEID,		--仓位
                                    E.FSTOCKSTATUSID AS FSTOCKSTATUSID,	--库存状态
                                    E.FAUXPROPID AS FAUXPROPERTYID,		--辅助属性
                                    E.FLOT AS FLOT,						--批号
                                    E.FPRODUCEDATE AS FPRODUCTDATE,		--生产日期
                                    E.FEXPIRYDATE AS FVALIDATETO,		--有效期至
                                    E.FBOMID AS FBOMID,					--BOMID
                                    E.FMTONO AS FMTONO,                 --计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,                 --计划跟踪号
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
                                    WHERE T.FDATE >= @MinDate AND E.FSTOCKFLAG='1' AND S.FISGENFORIOS = '0'
                                    {2}
                                    {3}
                                    UNION  ALL
                                    SELECT 
                                    --T.FOBJECTTYPEID AS FFormId,			--单据类型(FormId)
                                    'STK_INSTOCK' AS FFormId,           --单据类型(FormId)
                                     T.FCREATEDATE AS FCreateDate,				--单据日期  
                                    T.FDATE AS FBillDate,			--单据日期
                                    E.FMATERIALID,					--物料ID
                                    T.FStockOrgId,					--库存组织ID
                                    E.FRECEIVEOWNERTYPEID,			--货主类型ID
                                    E.FRECEIVEOWNERID,				--货主ID
                                    E.FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID,					--保管者ID
                                    E.FSTOCKID,						--仓库ID
                                    E.FSTOCKLOCID,					--仓位
                                    E.FRECEIVESTOCKSTATUS,			--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FRECEIVEMTONO AS FMTONO,                 --计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEUNITQTY,					--基本单位数量
                                    E.FUNITID AS FUNITID,				--库存单位
                                    E.FREALQTY AS FQTY,					--库存单位数量
                                    E.FAUXUNITID AS FSECUNITID,		--辅助单位
                                    E.FAuxUnitQty AS FSECQTY,		--辅助单位数量
                                    F.FCostPrice*FExchangeRate AS FPrice,				--基本单位单价
                                    S.FBillAmount_LC AS FAMOUNT,							--金额
                                    S.FLOCALCURRID,						--本位币
                                    1 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_STK_INSTOCK T
                                    INNER JOIN t_STK_InStockFin S ON T.FID=S.FID
                                    INNER JOIN T_STK_INSTOCKENTRY E ON T.FID=E.FID
                                    INNER JOIN T_STK_INSTOCKENTRY_F F ON E.FENTRYID=F.FENTRYID AND F.FID=T.FID
                                    {0}
                                    {1}                                    
                                    WHERE T.FDATE >= @MinDate AND E.FReceiveStockFlag='1'AND  FReceiveStockStatus IS NOT NULL AND S.FISGENFORIOS = '0'
                                    {2} 
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();

            // 收料单
            sbSqlBuilder.AppendFormat(@"UNION ALL 
                                    SELECT 
                                    'PUR_RECEIVEBILL' AS FFormId,	--单据类型(FormId)
                                     T.FCREATEDATE AS FCreateDate,				--单据日期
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
                                    E.FPROJECTNO AS FPROJECTNO,
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEUNITQTY,					--基本单位数量
                                    E.FUNITID,
                                    E.FACTLANDQTY,
                                    E.FAUXUNITID AS FSECUNITID,		--辅助单位
                                    E.FAuxUnitQty AS FSECQTY,		--辅助单位数量
                                    0 AS FPrice,							--基本单位单价
                                    0 AS FAMOUNT,							--金额
                                    0 AS FLOCALCURRID,								--本位币
                                    1 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_PUR_Receive T
                                    INNER JOIN T_PUR_RECEIVEENTRY E ON T.FID=E.FID
                                    INNER JOIN T_PUR_RECEIVEENTRY_F F ON E.FENTRYID=F.FENTRYID AND F.FID=T.FID
                                    {0}
                                    {1}   
                                    WHERE T.FDATE >= @MinDate AND FSTOCKFLAG='1' 
                                    {2} 
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();
            // 销售退货单
            sbSqlBuilder.AppendFormat(@"UNION  ALL
                                    SELECT 
                                    'SAL_RETURNSTOCK' AS FFormId,	--单据类型(FormId)
                                    T.FCREATEDATE AS FCreateDate,				--单据日期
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
                                    E.FPROJECTNO AS FPROJECTNO,
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEUNITQTY,					--基本单位数量
                                    E.FUNITID,
                                    E.FREALQTY,
                                    E.FAUXUNITID AS FSECUNITID,		--辅助单位
                                    E.FAuxUnitQty AS FSECQTY,		--辅助单位数量
                                    0 AS FPrice,							--基本单位单价
                                    0 AS FAMOUNT,							--金额
                                    0 AS FLOCALCURRID,								--本位币
                                    1 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_SAL_RETURNSTOCK T
                                    INNER JOIN T_SAL_RETURNSTOCKENTRY E ON T.FID=E.FID
                                    INNER JOIN T_SAL_RETURNSTOCKENTRY_F F ON E.FENTRYID=F.FENTRYID AND F.FID=T.FID
                                    INNER JOIN T_SAL_RETURNSTOCKFIN S ON T.FID = S.FID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @MinDate AND FStockFlag='1' AND S.FISGENFORIOS = '0' 
                                    {2}
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();

            // 生产入库
            sbSqlBuilder.AppendFormat(@"UNION ALL
                                    SELECT 
                                    'PRD_INSTOCK' AS FFormId,	--单据类型(FormId)
                                     T.FCREATEDATE AS FCreateDate,				--单据日期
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
                                    E.FPROJECTNO AS FPROJECTNO,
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
                                    WHERE T.FDATE >= @MinDate AND FStockFlag='1' AND T.FENTRUSTINSTOCKID = 0 
                                    {2} 
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();
            // 生产退料单
            sbSqlBuilder.AppendFormat(@"UNION ALL
                                    SELECT 
                                    'PRD_RETURNMTRL' AS FFormId,    --单据类型(FormId)
                                     T.FCREATEDATE AS FCreateDate,				--单据日期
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
                                    E.FMTONO AS FMTONO,             --计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,
                                    E.FBASEUNITID,					--基本单位ID
                                    EA.FBASESTOCKQTY,			    	--基本单位数量
                                    E.FUNITID,
                                    E.FSTOCKQTY,
                                    E.FSECUNITID AS FSECUNITID,		--辅助单位
                                    E.FSECSTOCKQTY AS FSECQTY,		--辅助单位数量
                                    E.FPrice,						--基本单位单价
                                    E.FAMOUNT,						--金额
                                    T.FCURRID,
                                    1 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_PRD_RETURNMTRL T
                                    INNER JOIN T_PRD_RETURNMTRLENTRY E ON T.FID=E.FID
                                    INNER JOIN T_PRD_RETURNMTRLENTRY_A EA ON E.FENTRYID=EA.FENTRYID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @MinDate AND FStockFlag='1' 
                                    {2} 
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();
            // 简单生产入库单
            sbSqlBuilder.AppendFormat(@"UNION ALL
                                    SELECT 
                                    'SP_INSTOCK' AS FFormId,	--单据类型(FormId)
                                    T.FCREATEDATE AS FCreateDate,				--单据日期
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
                                    N' ' AS FPROJECTNO,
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
                                    WHERE T.FDATE >= @MinDate AND FStockFlag='1' 
                                    {2} 
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();
            // 简单生产退料单
            sbSqlBuilder.AppendFormat(@"UNION  ALL
                                    SELECT 
                                    'SP_RETURNMTRL' AS FFormId,		--单据类型(FormId)
                                    T.FCREATEDATE AS FCreateDate,				--单据日期
                                    CASE WHEN E.FINSTOCKDATE IS NULL OR E.FINSTOCKDATE > T.FDATE THEN T.FDATE ELSE E.FINSTOCKDATE END AS FBillDate,			--单据体入库日期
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
                                    N' ' AS FPROJECTNO,
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEQTY,					--基本单位数量
                                    E.FUNITID,
                                    E.FQTY,
                                    E.FSECUNITID AS FSECUNITID,		--辅助单位
                                    E.FSECSTOCKQTY AS FSECQTY,		--辅助单位数量
                                    0 AS FPrice,							--基本单位单价
                                    0 AS FAMOUNT,							--金额
                                    0 AS FLOCALCURRID,								--本位币
                                    1 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_SP_ReturnMtrl T
                                    INNER JOIN T_SP_ReturnMtrlENTRY E ON T.FID=E.FID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @MinDate AND FStockFlag='1' 
                                    {2}
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();
            // 其他入库单
            sbSqlBuilder.AppendFormat(@"UNION ALL
                                    SELECT 
                                    'STK_MISCELLANEOUS' AS FFormId,	--单据类型(FormId)
                                     T.FCREATEDATE AS FCreateDate,				--单据日期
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
                                    E.FPROJECTNO AS FPROJECTNO,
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
                                    WHERE T.FDATE >= @MinDate AND FSTOCKFLAG=1 AND FStockDirect ='GENERAL' 
                                    {2}
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();
            // 其他出库退货单
            sbSqlBuilder.AppendFormat(@"UNION ALL
                                    SELECT 
                                    'STK_MISDELIVERY' AS FFormId,	--单据类型(FormId)
                                     T.FCREATEDATE AS FCreateDate,				--单据日期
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
                                    E.FPROJECTNO AS FPROJECTNO,
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEQTY,					--基本单位数量
                                    E.FUNITID,
                                    E.FQTY,
                                    E.FSECUNITID AS FSECUNITID,		--辅助单位
                                    E.FSECQTY AS FSECQTY,		--辅助单位数量
                                    0 AS FPrice,							--基本单位单价
                                    0 AS FAMOUNT,							--金额
                                    0 AS FLOCALCURRID,
                                    1 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_STK_MisDelivery T
                                    INNER JOIN T_STK_MisDeliveryENTRY E ON T.FID=E.FID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @MinDate AND FSTOCKFLAG='1' AND FStockDirect ='RETURN'  
                                    {2}
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();
            // 调入单
            sbSqlBuilder.AppendFormat(@"UNION ALL
                                                SELECT 
                                                'STK_TRANSFERIN' AS FFormId,	--单据类型(FormId)
                                                 T.FCREATEDATE AS FCreateDate,				--单据日期
                                                CASE WHEN E.FBUSINESSDATE IS NULL OR E.FBUSINESSDATE > T.FDATE THEN T.FDATE ELSE E.FBUSINESSDATE END AS FBillDate,			--单据日期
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
                                                E.FDESTLOT AS FLOT,					--批号
                                                E.FPRODUCEDATE,					--生产日期
                                                E.FEXPIRYDATE,					--有效期至
                                                E.FBOMID,						--BOMID
                                                E.FMTONO AS FMTONO,                 --计划跟踪号 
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
                                                1 AS FQTYADDOPTION				--更新库存方向
                                                FROM T_STK_STKTRANSFERIN T
                                                INNER JOIN T_STK_STKTRANSFERINENTRY E ON T.FID=E.FID
                                                {0}
                                                {1}
                                                WHERE T.FDATE >= @MinDate AND FOBJECTTYPEID='STK_TRANSFERIN' 
                                                 AND FStockInFlag='1'  AND T.FISGENFORIOS = '0' 
                                                 {2}
                                                 {3}", _preMaterialJoinSql, GetStockPreJoinSql("E", "FDESTSTOCKID", "SK"),
                                                 GetPreFilter("T.FStockOrgId", "M.FNUMBER", "SK.FNUMBER", "E.FDESTLOT_TEXT"), _dateFilter).AppendLine();
            // 组装拆卸入库（入） 
            sbSqlBuilder.AppendFormat(@"UNION  ALL
                                    SELECT 
                                    'STK_ASSEMBLEDAPP' AS FFormId,	--单据类型(FormId)
                                     T.FCREATEDATE AS FCreateDate,				--单据日期
                                    CASE WHEN E.FINSTOCKDATE IS NULL OR E.FINSTOCKDATE > T.FDATE THEN T.FDATE ELSE E.FINSTOCKDATE END AS FBillDate,			--单据日期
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
                                    E.FPROJECTNO AS FPROJECTNO,
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEQTY,						--基本单位数量
                                    E.FUNITID,
                                    E.FQTY,
                                    E.FSECUNITID AS FSECUNITID,		--辅助单位
                                    E.FSECQTY AS FSECQTY,			--辅助单位数量
                                    0 AS FPrice,							--基本单位单价
                                    0 AS FAMOUNT,							--金额
                                    0 AS FLOCALCURRID,								--本位币
                                    CASE WHEN FAffairType ='Dassembly' THEN 0 ELSE 1 END  AS FQTYADDOPTION				--更新库存方向
                                    FROM T_STK_ASSEMBLY T
                                    INNER JOIN T_STK_ASSEMBLYPRODUCT E ON T.FID=E.FID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @MinDate AND FStockFlag='1' 
                                    {2}
                                    {3}
                                    UNION  ALL
                                    SELECT 
                                    'STK_ASSEMBLEDAPP' AS FFormId,	--单据类型(FormId)
                                     T.FCREATEDATE AS FCreateDate,				--单据日期
                                    CASE WHEN E.FINSTOCKDATE IS NULL OR E.FINSTOCKDATE > T.FDATE THEN T.FDATE ELSE E.FINSTOCKDATE END AS FBillDate,			--单据日期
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
                                    E.FPROJECTNO AS FPROJECTNO,
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEQTY,						--基本单位数量
                                    E.FUNITID,
                                    E.FQTY,
                                    E.FSECUNITID AS FSECUNITID,		--辅助单位
                                    E.FSECQTY AS FSECQTY,			--辅助单位数量
                                    0 AS FPrice,							--基本单位单价
                                    0 AS FAMOUNT,							--金额
                                    0 AS FLOCALCURRID,								--本位币
                                   CASE WHEN FAffairType ='Dassembly' THEN 1 ELSE 0 END  AS FQTYADDOPTION				--更新库存方向
                                    FROM T_STK_ASSEMBLY T
                                    INNER JOIN T_STK_ASSEMBLYPRODUCT C ON T.FID=C.FID
                                    INNER JOIN T_STK_ASSEMBLYSUBITEM E ON C.FENTRYID=E.FENTRYID
                                                               {0}
                                    {1}
                                    WHERE T.FDATE >= @MinDate AND E.FSTOCKFLAG='1' 
                                    {2}
                                    {3}", _preMaterialJoinSql, GetStockPreJoinSql("E", "FSTOCKID", "SK"),
                                      GetPreFilter("T.FStockOrgId", "M.FNUMBER", "SK.FNUMBER", "E.FLOT_TEXT"), _dateFilter).AppendLine();

            // 形态转换单（入）
            sbSqlBuilder.AppendFormat(@"UNION  ALL
                                    SELECT 
                                    'STK_OEMINSTOCK' AS FFormId,	--单据类型(FormId)
                                    T.FCREATEDATE AS FCreateDate,	--单据日期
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
                                    E.FPROJECTNO AS FPROJECTNO,
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEQTY,						--基本单位数量
                                    E.FUNITID,
                                    E.FQTY,
                                    E.FBASEUNITID AS FSECUNITID,		--辅助单位
                                    E.FSECQTY AS FSECQTY,			--辅助单位数量
                                    0 AS FPrice,							--基本单位单价
                                    0 AS FAMOUNT,							--金额
                                    0 AS FLOCALCURRID,								--本位币
                                    1 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_STK_OEMInStock T
                                    INNER JOIN T_STK_OEMInStockENTRY E ON T.FID=E.FID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @MinDate AND FStockFlag='1' 
                                    {2}
                                    {3}", _preMaterialJoinSql, GetStockPreJoinSql("E", "FSTOCKID", "SK"),
                                      GetPreFilter("T.FStockOrgId", "M.FNUMBER", "SK.FNUMBER", "E.FLOT_TEXT"), _dateFilter).AppendLine();
            // 初始化单据
            sbSqlBuilder.AppendFormat(@"UNION  ALL
                                    SELECT 
                                    'STK_INVINIT' AS FFormId,	--单据类型(FormId)
                                   T.FCREATEDATE AS FCreateDate,	--单据日期
                                    CASE WHEN E.FSTOCKINDATE IS NULL OR E.FSTOCKINDATE > TSTT.FVALUE THEN TSTT.FVALUE ELSE E.FSTOCKINDATE END AS FBillDate,			--单据日期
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
                                    E.FPROJECTNO AS FPROJECTNO,
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEQTY,						--基本单位数量
                                    E.FUNITID,
                                    E.FQTY,
                                    E.FBASEUNITID AS FSECUNITID,		--辅助单位
                                    E.FSECQTY AS FSECQTY,			--辅助单位数量
                                    0 AS FPrice,							--基本单位单价
                                    0 AS FAMOUNT,							--金额
                                    0 AS FLOCALCURRID,								--本位币
                                    1 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_STK_InvInit T
                                    INNER JOIN T_STK_INVINITDETAIL E ON T.FID=E.FID
                                    INNER JOIN (SELECT FORGID, TO_DATE(FVALUE,'yyyy-MM-dd') - 1 AS FVALUE FROM T_BAS_SYSTEMPROFILE 
                                        WHERE FCATEGORY = 'STK' AND FKEY = 'STARTSTOCKDATE' AND FVALUE <> '{5}' AND FORGID IN ({4})) TSTT ON T.FStockOrgId = TSTT.FORGID
                                    {0}
                                    {1}
                                    
                                    WHERE E.FSTOCKINDATE >= @MinDate AND FStockFlag='1' 
                                    {2}
                                    {3}", _preMaterialJoinSql, GetStockPreJoinSql("E", "FSTOCKID", "SK"),
                                      GetPreFilter("T.FStockOrgId", "M.FNUMBER", "SK.FNUMBER", "E.FLOT_TEXT"),
                                      GetMaxDateFilter("E", "FSTOCKINDATE"), _stkOrgIdCollect, _ctx.DatabaseType == Kingdee.BOS.DatabaseType.Oracle ? "" : " ").AppendLine();
            // 盘盈单
            sbSqlBuilder.AppendFormat(@"UNION  ALL
                                   SELECT 
                                    'STK_STOCKCOUNTGAIN' AS FFormId,  --单据类型(FormId)
                                    T.FCREATEDATE AS FCreateDate,	--单据日期
                                    CASE WHEN E.FBUSINESSDATE IS NULL OR E.FBUSINESSDATE > T.FDATE THEN T.FDATE ELSE E.FBUSINESSDATE END AS FBillDate,      --单据体入库日期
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
                                    E.FPROJECTNO AS FPROJECTNO,
                                    E.FBASEUNITID,          --基本单位ID
                                    E.FBASEGAINQTY,          --基本单位数量
                                    E.FUNITID,
                                    E.FGAINQTY,
                                    E.FSECUNITID AS FSECUNITID,    --辅助单位
                                    E.FSECGAINQTY AS FSECQTY,    --辅助单位数量
                                    E.FPrice,                --基本单位单价
                                    E.FAMOUNT,                --金额
                                    T.FBASECURRID AS FLOCALCURRID,              --本位币
                                    1 AS FQTYADDOPTION        --更新库存方向
                                    FROM T_STK_STKCOUNTGAIN T
                                    INNER JOIN T_STK_STKCOUNTGAINENTRY E ON T.FID=E.FID
                                    {0}
                                    {1}
                                    WHERE E.Fbusinessdate >= @MinDate AND FSTOCKFLAG='1' 
                                    {2}
                                    {3}", _preMaterialJoinSql, GetStockPreJoinSql("E", "FSTOCKID", "SK"),
                                      GetPreFilter("T.FStockOrgId", "M.FNUMBER", "SK.FNUMBER", "E.FLOT_TEXT"), GetMaxDateFilter("E", "Fbusinessdate")).AppendLine();
            // 直接调拨单（入）
            sbSqlBuilder.AppendFormat(@" UNION  ALL
                                    SELECT 
                                    'STK_TransferDirect' AS FFormId,	--单据类型(FormId)
                                    T.FCREATEDATE AS FCreateDate,	--单据日期
                                    CASE WHEN E.FBUSINESSDATE IS NULL OR E.FBUSINESSDATE > T.FDATE THEN T.FDATE ELSE E.FBUSINESSDATE END AS FBillDate,			--单据体入库日期
                                    E.FMATERIALID AS FMATERIALID,					--物料ID
                                    T.FStockOrgId AS FSTOCKORGID,					--库存组织ID
                                    E.FOWNERTYPEID AS FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID AS FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID AS FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID AS FKEEPERID,					--保管者ID
                                    E.FDESTSTOCKID AS FSTOCKID,					--仓库ID
                                    E.FDESTSTOCKLOCID AS FSTOCKLOC,				--仓位
                                    E.FDESTSTOCKSTATUSID AS FSTOCKSTATUSID,				--库存状态
                                    E.FAUXPROPID AS FAuxPropId,					--辅助属性
                                    E.FDESTLOT AS FLOTID,							--批号
                                    E.FPRODUCEDATE AS FPRODUCEDATE,				--生产日期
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
                                    1 AS FQTYADDOPTION			--更新库存方向

                                    FROM T_STK_STKTRANSFERIN T
                                    INNER JOIN T_STK_STKTRANSFERINENTRY E ON T.FID=E.FID
                                    {0}
                                    {1}
                                    {2}
                                    WHERE T.FDATE >= @MinDate AND FOBJECTTYPEID='STK_TransferDirect' AND FStockInFlag='1'
                                    {3}
                                    {4}
                                    {5}
                                    {6}
                                    ", _preMaterialJoinSql, GetStockPreJoinSql("E", "FDESTSTOCKID", "SKD"),
                                      GetStockPreJoinSql("E", "FSRCSTOCKID", "SKS"),
                                      string.IsNullOrWhiteSpace(_stkOrgIdCollect) ? "" :
                                        string.Format(" AND ( T.FSTOCKORGID IN ({0}) OR T.FSTOCKOUTORGID IN ({0}) )", _stkOrgIdCollect),
                                      GetPreFilter("", "M.FNUMBER", "", "E.FDESTLOT_TEXT"), GetTransStockFilter("SKD.FNUMBER", "SKS.FNUMBER"),
                                      GetMaxDateFilter("T", "FDATE")).AppendLine();
            // 状态转换单
            sbSqlBuilder.AppendFormat(@"UNION  ALL
                                    SELECT 
                                    'STK_STATUSCONVERT' AS FFormId,	--单据类型(FormId)
                                    T.FCREATEDATE AS FCreateDate,	--单据日期
                                    CASE WHEN E.FBUSINESSDATE IS NULL OR E.FBUSINESSDATE > T.FDATE THEN T.FDATE ELSE E.FBUSINESSDATE END AS FBillDate,			--单据体入库日期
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
                                    1 AS FQTYADDOPTION				--更新库存方向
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
                                    ", _preMaterialJoinSql, GetStockPreJoinSql("E", "FSTOCKID", "SKD"),
                                      GetStockPreJoinSql("OE", "FSTOCKID", "SKS"),
                                      string.IsNullOrWhiteSpace(_stkOrgIdCollect) ? "" : string.Format(" AND T.FSTOCKORGID IN ({0}) ", _stkOrgIdCollect),
                                      GetPreFilter("", "M.FNUMBER", "", ""), GetConvertLotTextFilter("E.FLOT_TEXT", "OE.FLOT_TEXT"),
                                      GetTransStockFilter("SKD.FNUMBER", "SKS.FNUMBER"), GetMaxDateFilter("E", "FBUSINESSDATE")).AppendLine();
            // 库存调整单
            sbSqlBuilder.AppendFormat(@"UNION  ALL
                                    SELECT 
                                    'STK_STOCKCONVERT' AS FFormId,	--单据类型(FormId)
                                    T.FCREATEDATE AS FCreateDate,	--单据日期
                                    CASE WHEN E.FBUSINESSDATE IS NULL OR E.FBUSINESSDATE > T.FDATE THEN T.FDATE ELSE E.FBUSINESSDATE END AS FBillDate,			--单据体入库日期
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
                                    1 AS FQTYADDOPTION				--更新库存方向
                            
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
                                    ", _preMaterialJoinSql, GetStockPreJoinSql("E", "FSTOCKID", "SKD"),
                                      GetStockPreJoinSql("OE", "FSTOCKID", "SKS"),
                                      string.IsNullOrWhiteSpace(_stkOrgIdCollect) ? "" : string.Format(" AND T.FSTOCKORGID IN ({0}) ", _stkOrgIdCollect),
                                      GetPreFilter("", "M.FNUMBER", "", ""), GetConvertLotTextFilter("E.FLOT_TEXT", "OE.FLOT_TEXT"),
                                      GetTransStockFilter("SKD.FNUMBER", "SKS.FNUMBER"), GetMaxDateFilter("E", "FBUSINESSDATE")).AppendLine();


            // 批次调整单
            sbSqlBuilder.AppendFormat(@"UNION  ALL
                                    SELECT 
                                    'STK_LOTADJUST' AS FFormId,	--单据类型(FormId)
                                    T.FCREATEDATE AS FCreateDate,	--单据日期
                                    CASE WHEN E.FBUSINESSDATE IS NULL OR E.FBUSINESSDATE > T.FDATE THEN T.FDATE ELSE E.FBUSINESSDATE END AS FBillDate,			--单据体入库日期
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
                                    E.FQty,
                                    E.FSECUNITID AS FSECUNITID,		--辅助单位
                                    E.FSECQTY AS FSECQTY,			--辅助单位数量
                                    E.FPRICE AS FPrice,				--基本单位单价
                                    E.FAMOUNT AS FAMOUNT,			--金额
                                    T.FBaseCurrID,
                                    1 AS FQTYADDOPTION				--更新库存方向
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
                                    ", _preMaterialJoinSql, GetStockPreJoinSql("E", "FSTOCKID", "SKD"),
                                      GetStockPreJoinSql("OE", "FSTOCKID", "SKS"),
                                      string.IsNullOrWhiteSpace(_stkOrgIdCollect) ? "" : string.Format(" AND T.FSTOCKORGID IN ({0}) ", _stkOrgIdCollect),
                                      GetPreFilter("", "M.FNUMBER", "", ""), GetConvertLotTextFilter("E.FLOT_TEXT", "OE.FLOT_TEXT"),
                                      GetTransStockFilter("SKD.FNUMBER", "SKS.FNUMBER"), GetMaxDateFilter("E", "FBUSINESSDATE")).AppendLine();
            // 重复生产入库单
            sbSqlBuilder.AppendFormat(@"UNION ALL
                                    SELECT 
                                    'REM_INSTOCK' AS FFormId,	--单据类型(FormId)
                                    T.FCREATEDATE AS FCreateDate,	--单据日期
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
                                    E.FPROJECTNO AS FPROJECTNO,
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
                                    WHERE T.FDATE >= @MinDate AND FStockFlag='1' 
                                    {2} 
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();
            // 重复生产退料单
            sbSqlBuilder.AppendFormat(@"UNION ALL
                                    SELECT 
                                    'REM_ReturnMtrl' AS FFormId,    --单据类型(FormId)
                                    T.FCREATEDATE AS FCreateDate,	--单据日期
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
                                    E.FMTONO AS FMTONO,             --计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,
                                    E.FBASEUNITID,					--基本单位ID
                                    EA.FBASESTOCKQTY,			    	--基本单位数量
                                    E.FUNITID,
                                    E.FSTOCKQTY,
                                    E.FSECUNITID AS FSECUNITID,		--辅助单位
                                    E.FSECSTOCKQTY AS FSECQTY,		--辅助单位数量
                                    E.FPrice,						--基本单位单价
                                    E.FAMOUNT,						--金额
                                    T.FCURRID,
                                    1 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_REM_RETURNMTRL T
                                    INNER JOIN T_REM_RETURNMTRLENTRY E ON T.FID=E.FID
                                    INNER JOIN T_REM_RETURNMTRLENTRY_A EA ON E.FENTRYID=EA.FENTRYID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @MinDate AND FStockFlag='1' 
                                    {2} 
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();

            // In this transfer branch the line business date is used as the bill date without the
            // null-or-later fallback the other transfer branches apply, so a null FBUSINESSDATE
            // here yields a null FBillDate. The organisation filter accepts the bill when either
            // the receiving or the sending stock organisation is in the selected set. The
            // destination and source warehouses are each joined under their own alias (SKD and
            // SKS), so that GetTransStockFilter can test both sides of the transfer.
            sbSqlBuilder.AppendFormat(@" UNION  ALL
                                    SELECT 
                                    'REM_TransferDirect' AS FFormId,	--单据类型(FormId)
                                    T.FCREATEDATE AS FCreateDate,	--单据日期
                                    E.FBUSINESSDATE AS FBillDate,			--单据体入库日期
                                    E.FMATERIALID AS FMATERIALID,					--物料ID
                                    T.FStockOrgId AS FSTOCKORGID,					--库存组织ID
                                    E.FOWNERTYPEID AS FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID AS FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID AS FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID AS FKEEPERID,					--保管者ID
                                    E.FDESTSTOCKID AS FSTOCKID,					--仓库ID
                                    E.FDESTSTOCKLOCID AS FSTOCKLOC,				--仓位
                                    E.FDESTSTOCKSTATUSID AS FSTOCKSTATUSID,				--库存状态
                                    E.FAUXPROPID AS FAuxPropId,					--辅助属性
                                    E.FLOT AS FLOTID,						--批号
                                    E.FPRODUCEDATE AS FPRODUCEDATE,				--生产日期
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
                                    1 AS FQTYADDOPTION			--更新库存方向

                                    FROM T_REM_STKTRANSFERIN T
                                    INNER JOIN T_REM_STKTRANSFERINENTRY E ON T.FID=E.FID
                                    {0}
                                    {1}
                                    {2}
                                    WHERE T.FDATE >= @MinDate AND FStockInFlag='1'
                                    {3}
                                    {4}
                                    {5}
                                    {6}
                                    ", _preMaterialJoinSql, GetStockPreJoinSql("E", "FDESTSTOCKID", "SKD"),
                                      GetStockPreJoinSql("E", "FSRCSTOCKID", "SKS"),
                                      string.IsNullOrWhiteSpace(_stkOrgIdCollect) ? "" :
                                        string.Format(" AND ( T.FSTOCKORGID IN ({0}) OR T.FSTOCKOUTORGID IN ({0}) )", _stkOrgIdCollect),
                                      GetPreFilter("", "M.FNUMBER", "", "E.FLOT_TEXT"), GetTransStockFilter("SKD.FNUMBER", "SKS.FNUMBER"), GetMaxDateFilter("T", "FDATE")).AppendLine();

            // 委外退料单
            sbSqlBuilder.AppendFormat(@"UNION ALL
                                    SELECT 
                                    'SUB_RETURNMTRL' AS FFormId,	--单据类型(FormId)
                                    T.FCREATEDATE AS FCreateDate,	--创建日期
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
                                    E.FPrice,							--基本单位单价
                                    E.FAMOUNT,							--金额
                                    T.FCURRID,							--本位币
                                    1 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_SUB_RETURNMTRL T
                                    INNER JOIN T_SUB_RETURNMTRLENTRY E ON T.FID=E.FID
                                    INNER JOIN T_SUB_RETURNMTRLENTRY_A A ON A.FENTRYID=E.FENTRYID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @MinDate AND FSTOCKFLAG='1'
                                    {2} 
                                    {3}", _preMaterialJoinSql, _preStockJoinSql, _preFilter, _dateFilter).AppendLine();

            // 销售出库单 
            sbSqlBuilder.AppendFormat(@"UNION  ALL
                                    SELECT 
                                    'SAL_OUTSTOCK' AS FFormId,	--单据类型(FormId)
                                    T.FCREATEDATE AS FCreateDate,	--单据日期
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
                                    E.FPROJECTNO AS FPROJECTNO,
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEUNITQTY,					--基本单位数量
                                    E.FUNITID,
                                    E.FREALQTY,
                                    E.FBASEUNITID AS FSECUNITID,		--辅助单位
                                    E.FAUXUNITQTY AS FSECQTY,			--辅助单位数量
                                    F.FCostPrice AS FPrice,							--基本单位单价
                                    F.FAMOUNT AS FAMOUNT,							--金额
                                    TSF.FLocalCurrID,							--本位币
                                    0 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_SAL_OUTSTOCK T
                                    INNER JOIN T_SAL_OUTSTOCKFIN TSF ON T.FID=TSF.FID
                                    INNER JOIN T_SAL_OUTSTOCKENTRY E ON T.FID=E.FID
                                    INNER JOIN T_SAL_OUTSTOCKENTRY_F F ON E.FENTRYID=F.FENTRYID AND F.FID=T.FID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @MinDate AND FStockFlag='1' AND TSF.FISGENFORIOS = '0' 
                                    {2}
                                    {3}", _preMaterialJoinSql, GetStockPreJoinSql("E", "FSTOCKID", "SK"),
                                        GetPreFilter("T.FStockOrgId", "M.FNUMBER", "SK.FNUMBER", "E.FLOT_TEXT"), _dateFilter).AppendLine();
            // 生产领料单 
            sbSqlBuilder.AppendFormat(@"UNION  ALL
                                    SELECT 
                                    'PRD_PICKMTRL' AS FFormId,	--单据类型(FormId)
                                    T.FCREATEDATE AS FCreateDate,	--单据日期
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
                                    E.FPROJECTNO AS FPROJECTNO,
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBaseActualQty,					--基本单位数量
                                    E.FUNITID,
                                    E.FActualQty,
                                    E.FBASEUNITID AS FSECUNITID,		--辅助单位
                                    E.FSecActualQty AS FSECQTY,			--辅助单位数量
                                    E.FPRICE AS FPrice,							--基本单位单价
                                    E.FAMOUNT AS FAMOUNT,							--金额
                                    T.FCurrId,							--本位币
                                    0 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_PRD_PickMtrl T
                                    INNER JOIN T_PRD_PICKMTRLDATA E ON T.FID=E.FID
                                    INNER JOIN T_PRD_PICKMTRLDATA_A F ON F.FID=T.FID AND F.FENTRYID=E.FENTRYID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @MinDate AND FStockFlag='1' 
                                    {2}
                                    {3}", _preMaterialJoinSql, GetStockPreJoinSql("E", "FSTOCKID", "SK"),
                                      GetPreFilter("T.FStockOrgId", "M.FNUMBER", "SK.FNUMBER", "E.FLOT_TEXT"), _dateFilter).AppendLine();
            // 其他出库单
            sbSqlBuilder.AppendFormat(@"UNION  ALL
                                    SELECT 
                                    'STK_MISDELIVERY' AS FFormId,	--单据类型(FormId)
                                    T.FCREATEDATE AS FCreateDate,	--单据日期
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
                                    E.FPROJECTNO AS FPROJECTNO,
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEQTY,						--基本单位数量
                                    E.FUNITID,
                                    E.FQTY,
                                    E.FBASEUNITID AS FSECUNITID,		--辅助单位
                                    E.FSECQTY AS FSECQTY,			--辅助单位数量
                                    E.FPRICE AS FPrice,							--基本单位单价
                                    E.FAMOUNT AS FAMOUNT,							--金额
                                    T.FBaseCurrId,						--本位币
                                    0 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_STK_MisDelivery T
                                    INNER JOIN T_STK_MISDELIVERYENTRY E ON T.FID=E.FID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @MinDate AND FStockFlag='1' AND FStockDirect  = 'GENERAL' 
                                    {2}
                                    {3}", _preMaterialJoinSql, GetStockPreJoinSql("E", "FSTOCKID", "SK"),
                                        GetPreFilter("T.FStockOrgId", "M.FNUMBER", "SK.FNUMBER", "E.FLOT_TEXT"), _dateFilter).AppendLine();
            // 简单生产领料单 
            sbSqlBuilder.AppendFormat(@"UNION  ALL
                                    SELECT 
                                    'SP_PICKMTRL' AS FFormId,	--单据类型(FormId)
                                    T.FCREATEDATE AS FCreateDate,	--单据日期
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
                                    N' ' AS FPROJECTNO,
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEACTUALQTY,					--基本单位数量
                                    E.FUNITID,
                                    E.FACTUALQTY,
                                    E.FBASEUNITID AS FSECUNITID,		--辅助单位
                                    E.FSECACTUALQTY AS FSECQTY,			--辅助单位数量
                                    E.FPRICE AS FPrice,							--基本单位单价
                                    E.FAMOUNT AS FAMOUNT,							--金额
                                    T.FCurrId,							--本位币
                                    0 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_SP_PICKMTRL T
                                    INNER JOIN T_SP_PICKMTRLDATA E ON T.FID=E.FID
                                       {0}
                                    {1}
                                    WHERE T.FDATE >= @MinDate AND FStockFlag='1' 
                                    {2}
                                    {3}", _preMaterialJoinSql, GetStockPreJoinSql("E", "FSTOCKID", "SK"),
                                    GetPreFilter("T.FStockOrgId", "M.FNUMBER", "SK.FNUMBER", "E.FLOT_TEXT"), _dateFilter).AppendLine();
            // 标准调拨出库单
            sbSqlBuilder.AppendFormat(@"UNION  ALL
                                    SELECT 
                                    'STK_TRANSFEROUT' AS FFormId,	--单据类型(FormId)
                                    T.FCREATEDATE AS FCreateDate,	--单据日期
                                    CASE WHEN ET.FBUSINESSDATE IS NULL OR ET.FBUSINESSDATE > T.FDATE THEN T.FDATE ELSE ET.FBUSINESSDATE END AS FBillDate,			--单据日期
                                    E.FDESTMATERIALID,					--物料ID
                                    T.FSTOCKINORGID,					--库存组织ID
                                    E.FOWNERTYPEINID,					--货主类型ID
                                    E.FOWNERINID,						--货主ID
                                    E.FKEEPERTYPEINID,				--保管者类别ID
                                    E.FKEEPERINID,					--保管者ID
                                    E.FDESTSTOCKID,						--仓库ID
                                    E.FDESTSTOCKLOCID,					--仓位
                                    E.FDESTSTOCKSTATUSID,				--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FDESTLOT,							--批号
                                    E.FDESTPRODUCEDATE,					--生产日期
                                    E.FDESTEXPIRYDATE,					--有效期至
                                    E.FDESTBOMID,						--BOMID
                                    E.FDESTMTONO AS FMTONO,                 --计划跟踪号
                                    E.FDESTPROJECTNO AS FPROJECTNO,
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEQTY,					--基本单位数量
                                    E.FUNITID,
                                    E.FQTY,
                                    E.FSECUNITID AS FSECUNITID,		--辅助单位
                                    E.FSECQTY AS FSECQTY,			--辅助单位数量
                                    E.FPRICE AS FPrice,							--基本单位单价
                                    E.FAMOUNT AS FAMOUNT,							--金额
                                    T.FBaseCurrID,
                                    1 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_STK_STKTRANSFEROUT T
                                    INNER JOIN T_STK_STKTRANSFEROUTENTRY E ON T.FID=E.FID
                                    INNER JOIN T_STK_STKTRANSFEROUTENTRY_T ET ON E.FENTRYID=ET.FENTRYID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @MinDate AND FStockInFlag='1' AND FVESTONWAY  = 'B'
                                    {2}
                                    {3}
                                    {4}
                                    {7}
                                    UNION   ALL                                    
                                    SELECT 
                                    'STK_TRANSFEROUT' AS FFormId,	--单据类型(FormId)
                                    T.FCREATEDATE AS FCreateDate,	--单据日期
                                    CASE WHEN ET.FBUSINESSDATE IS NULL OR ET.FBUSINESSDATE > T.FDATE THEN T.FDATE ELSE ET.FBUSINESSDATE END AS FBillDate,			--单据日期
                                    E.FMATERIALID,					--物料ID
                                    T.FSTOCKORGID,					--库存组织ID
                                    E.FOWNERTYPEID,					--货主类型ID
                                    E.FOWNERID,						--货主ID
                                    E.FKEEPERTYPEID,				--保管者类别ID
                                    E.FKEEPERID,					--保管者ID
                                    E.FSRCSTOCKID,						--仓库ID
                                    E.FSRCSTOCKLOCID,					--仓位
                                    E.FDESTSTOCKSTATUSID,				--库存状态
                                    E.FAUXPROPID,					--辅助属性
                                    E.FLOT,							--批号
                                    E.FPRODUCEDATE,					--生产日期
                                    E.FEXPIRYDATE,					--有效期至
                                    E.FBOMID,						--BOMID
                                    E.FMTONO AS FMTONO,                 --计划跟踪号
                                    E.FPROJECTNO AS FPROJECTNO,
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBASEQTY,					--基本单位数量
                                    E.FUNITID,
                                    E.FQTY,
                                    E.FBASEUNITID AS FSECUNITID,		--辅助单位
                                    E.FSECQTY AS FSECQTY,			--辅助单位数量
                                    E.FPRICE AS FPrice,							--基本单位单价
                                    E.FAMOUNT AS FAMOUNT,							--金额
                                    T.FBaseCurrID,
                                    1 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_STK_STKTRANSFEROUT T
                                    INNER JOIN T_STK_STKTRANSFEROUTENTRY E ON T.FID=E.FID
                                    INNER JOIN T_STK_STKTRANSFEROUTENTRY_T ET ON E.FENTRYID=ET.FENTRYID
                                    {8}
                                    {5}
                                    WHERE T.FDATE >= @MinDate AND FStockOutFlag='1'  AND  FVESTONWAY  = 'A' 
                                    {9}
                                    {3}
                                    {6}
                                    {7}
                                    ", _preMaterialJoinSql.Replace("E.FMATERIALID", "E.FDESTMATERIALID"),
                                      GetStockPreJoinSql("E", "FDESTSTOCKID", "SKD"),
                                      GetPreFilter("", "M.FNUMBER", "", "E.FDestLOT_TEXT"),
                                      string.IsNullOrWhiteSpace(_stkOrgIdCollect) ? "" : string.Format(" AND (T.FSTOCKORGID IN ({0}) OR T.FSTOCKINORGID IN ({0})) ", _stkOrgIdCollect),
                                      GetPreFilter("", "", "SKD.FNUMBER", ""), GetStockPreJoinSql("E", "FSRCSTOCKID", "SKS"),
                                      GetPreFilter("", "", "SKS.FNUMBER", ""), _dateFilter,
                                      _preMaterialJoinSql, GetPreFilter("", "M.FNUMBER", "", "E.FLOT_TEXT")).AppendLine();
            // 重复生产领料单
            sbSqlBuilder.AppendFormat(@"UNION  ALL
                                    SELECT 
                                    'REM_PickMtrl' AS FFormId,	--单据类型(FormId)
                                    T.FCREATEDATE AS FCreateDate,	--单据日期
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
                                    E.FPROJECTNO AS FPROJECTNO,
                                    E.FBASEUNITID,					--基本单位ID
                                    E.FBaseActualQty,					--基本单位数量
                                    E.FUNITID,
                                    E.FActualQty,
                                    E.FBASEUNITID AS FSECUNITID,		--辅助单位
                                    E.FSecActualQty AS FSECQTY,			--辅助单位数量
                                    E.FPRICE AS FPrice,							--基本单位单价
                                    E.FAMOUNT AS FAMOUNT,							--金额
                                    T.FCurrId,							--本位币
                                    0 AS FQTYADDOPTION				--更新库存方向
                                    FROM T_REM_PICKMTRL T
                                    INNER JOIN T_REM_PICKMTRLDATA E ON T.FID=E.FID
                                    INNER JOIN T_REM_PICKMTRLDATA_A F ON F.FID=T.FID AND F.FENTRYID=E.FENTRYID
                                    {0}
                                    {1}
                                    WHERE T.FDATE >= @MinDate AND FStockFlag='1' 
                                    {2}
                                    {3}", _preMaterialJoinSql, GetStockPreJoinSql("E", "FSTOCKID", "SK"),
                                        GetPreFilter("T.FStockOrgId", "M.FNUMBER", "SK.FNUMBER", "E.FLOT_TEXT"), _dateFilter).AppendLine();
            #endregion
            #region 构造插入SQL
            // The column list must stay in the same order as the columns of the temporary table,
            // because the INSERT gives no target column names. FGUID starts at -1 on every row.
            // The later merge overwrites it only for rows that match a current on-hand record, and
            // rows still at -1 are then deleted. The row number is ordered by material, not by
            // date, so it is not a chronological sequence. Production and expiry dates are cut
            // back to the day through a TO_CHAR/TO_DATE round trip. This lets the merge compare
            // them for equality with the on-hand dates even when the bill stored a time of day.
            // The empty-string literal fills one table column that no branch supplies.
            var sbInsertSql = string.Format(@"INSERT INTO {0}
                                            SELECT        
                                            ROW_NUMBER() OVER(ORDER BY FMATERIALID) AS FROWNO,
                                            -1 AS FGUID,                           
                                            FFormId,			--单据类型(FormId) 
                                            FCreateDate,   
                                            FBillDate,				--单据日期        
                                            FMATERIALID,		--物料ID            
                                            FSTOCKORGID,		--库存组织ID        
                                            FOWNERTYPEID,		--货主类型ID        
                                            FOWNERID,				--货主ID            
                                            FKEEPERTYPEID,		--保管者类别ID      
                                            FKEEPERID,			--保管者ID          
                                            FSTOCKID,				--仓库ID            
                                            FSTOCKPLACEID,		--仓位            
                                            FSTOCKSTATUSID,		--库存状态          
                                            FAUXPROPERTYID,		--辅助属性        
                                            FLOT,						--批号
                                            TO_DATE(TO_CHAR(FPRODUCTDATE, 'YYYY-MM-DD'),'YYYY-MM-DD hh:mi:ss') FPRODUCTDATE,--生产日期
                                            TO_DATE(TO_CHAR(FVALIDATETO, 'YYYY-MM-DD'),'YYYY-MM-DD hh:mi:ss') FVALIDATETO,--有效期至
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
                                            FAMOUNT,						--金额 
                                            FLOCALCURRID,
                                            '',       
                                            FQTYADDOPTION					--更新库存方向
                                            FROM ({1}) AS TB
                                            ORDER BY FBillDate DESC", _tmpStockBillTb, sbSqlBuilder.ToString());
            #endregion
            #endregion
            // The statements are collected and sent as one batch, so the insert reaches the
            // database as a single call.
            var lstSqlObject = new List<SqlObject>();
            // Only a history query supplies @MaxDate. Any @MaxDate that the filter fragments place
            // into the branches therefore has a value only on this path.
            if (historyStockQuery)
            {
                // The history path needs two parameters on the same statement, so they are
                // gathered into one list and passed together to a single SqlObject.
                var sqlParameHis = new List<SqlParam>();
                // The branches compare against @MinDate with >=, so a bill dated exactly on
                // minDate is kept. Not every branch tests the same column. Most use T.FDATE, the
                // initial-stock branch uses E.FSTOCKINDATE, and the count-gain and conversion
                // branches use the line's FBUSINESSDATE.
                sqlParameHis.Add(new SqlParam("@MinDate", KDDbType.DateTime, minDate));
                // The upper bound is the day after the query date. This keeps bills dated at any
                // time on the query day itself.
                sqlParameHis.Add(new SqlParam("@MaxDate", KDDbType.DateTime, queryDate.AddDays(1)));
                // This single insert is the only statement in the first batch. That batch runs,
                // and the index is created, before the merge and delete are queued in the same
                // list.
                lstSqlObject.Add(new SqlObject(sbInsertSql, sqlParameHis));
            }
            else
            {
                // Outside a history query only @MinDate is bound. Every branch compares its own
                // date column against this lower bound.
                lstSqlObject.Add(new SqlObject(sbInsertSql, new SqlParam("@MinDate", KDDbType.DateTime, minDate)));
            }

            // The index is built after this insert, once the row count is known, and before the
            // merge that joins on these columns.
            DBUtils.ExecuteBatch(_ctx, lstSqlObject);

            //根据数据量大小创建索引
            CreateStockBillTableIndex();

            // This links each bill line to a current on-hand record by copying that record's
            // FGUID. The match uses 16 stock dimensions: material, organisation, owner type and
            // owner, keeper type and keeper, warehouse, location, status, auxiliary property, lot,
            // production date, expiry date, BOM, MTO number and project number. Only the two dates
            // are allowed to match when both sides are null. The other columns use plain equality,
            // so a null in any of them on either side leaves the line unmatched, and the line is
            // then deleted. The statement is marked as dialect SQL. On Oracle it is ended with a
            // semicolon, and on other databases it is left without one.
            sbInsertSql = string.Format(@"/*dialect*/ 
        merge into {0} IT using (
        SELECT FGUID,FMATERIALID,FSTOCKORGID,FOWNERTYPEID,FOWNERID,FKEEPERTYPEID,FKEEPERID,
        FSTOCKID,FStockLocId,FSTOCKSTATUSID,FAuxPropId,FLOTID,FPRODUCEDATE,FEXPIRYDATE,FBOMID,FMTONO,FPROJECTNO from {1} ) IT2 
        ON (IT.FMATERIALID=IT2.FMATERIALID
            AND IT.FSTOCKORGID=IT2.FSTOCKORGID
            AND IT.FOWNERTYPEID=IT2.FOWNERTYPEID
            AND IT.FOWNERID=IT2.FOWNERID
            AND IT.FKEEPERTYPEID=IT2.FKEEPERTYPEID
            AND IT.FKEEPERID=IT2.FKEEPERID
            AND IT.FSTOCKID=IT2.FSTOCKID
            AND IT.FSTOCKLOC=IT2.FStockLocId
            AND IT.FSTOCKSTATUSID=IT2.FSTOCKSTATUSID
            AND IT.FAuxPropId=IT2.FAuxPropId
            AND IT.FLOTID=IT2.FLOTID
            AND (IT.FPRODUCEDATE=IT2.FPRODUCEDATE OR (IT.FPRODUCEDATE IS NULL AND IT2.FPRODUCEDATE  IS NULL))
            AND (IT.FEXPIRYDATE=IT2.FEXPIRYDATE OR (IT.FEXPIRYDATE IS NULL AND IT2.FEXPIRYDATE  IS NULL))
            AND IT.FBOMID=IT2.FBOMID 
            AND IT.FMTONO = IT2.FMTONO
            AND IT.FPROJECTNO = IT2.FPROJECTNO
            )
        WHEN MATCHED THEN UPDATE SET IT.FGUID = IT2.FGUID {2}", _tmpStockBillTb, _tmpInvTable, _ctx.DatabaseType == Kingdee.BOS.DatabaseType.Oracle ? ";" : "");

            // The list is cleared so that the insert already executed is not sent a second time.
            // The merge must stay ahead of the delete in this second batch, because the delete
            // relies on FGUID having already been set.
            lstSqlObject.Clear();
            // The merge has no parameters, so an empty list is passed. It only updates and never
            // inserts, so it cannot add rows to the bill table. The only change to the row count
            // in this batch comes from the DELETE that follows.
            lstSqlObject.Add(new SqlObject(sbInsertSql, new List<SqlParam>()));

            //删除无效数据
            sbInsertSql = string.Format("DELETE {0} WHERE FGUID = -1", _tmpStockBillTb);
            // Rows still holding -1 have no matching on-hand stock, so they are removed before
            // ageing and unit conversion.
            lstSqlObject.Add(new SqlObject(sbInsertSql, new List<SqlParam>()));
            //非分段查询需增加库存账龄统计
            if (!_showRange)
            {
                // The age in days is the calendar-day difference from the bill date to the end
                // date, stored as text of up to 10 characters. This is done only when the report
                // is not in range mode. For example, a bill dated on the 1st with an end date on
                // the 31st gives 30.
                sbInsertSql = string.Format(@"UPDATE {0} SET FAGEDAYS=CONVERT(varchar(10),DATEDIFF(D,FBIllDATE,@endDate))", _tmpStockBillTb);
                // A separate parameter list is used, because @endDate belongs only to the age
                // update. The parameter is declared with System.Data.DbType, while the other
                // statements here use KDDbType.
                var sqlParame2 = new List<SqlParam>();
                // When _curDateIsOne is set, the end date is pushed one day past the query date. A
                // bill dated on the query day then ages as 1 day instead of 0.
                sqlParame2.Add(new SqlParam("@endDate", System.Data.DbType.DateTime, _curDateIsOne ? queryDate.AddDays(1) : queryDate));
                // Queued after the DELETE, so ages are written only for lines that kept an on-hand
                // FGUID. DATEDIFF with D counts day boundaries and ignores the time of day. For
                // example, a bill stamped late in the evening of day D−1, aged against an end date
                // of day D, gives 1.
                lstSqlObject.Add(new SqlObject(sbInsertSql, sqlParame2));
            }
            // This batch runs on this.Context, while the insert batch above used _ctx.
            DBUtils.ExecuteBatch(this.Context, lstSqlObject);
            //汇总多单位的基本量
            string updateSql2 = string.Format(@"merge into {0} IT 
using (select t1.fmaterialid,t1.FSTOREURNOM,t1.FSTOREURNUM,t2.FPRECISION,t1.FSTOREUNITID FROM T_BD_MATERIALSTOCK t1 inner join t_bd_unit t2 on t1.FSTOREUNITID = t2.funitid 
      WHERE t1.fmaterialid in (select fmaterialid from {0} ) ) T2
ON (IT.FMATERIALID = T2.FMATERIALID)
WHEN MATCHED THEN UPDATE
SET IT.FUNITID = T2.FSTOREUNITID,
    IT.FQTY = ROUND(CASE WHEN T2.FSTOREURNUM = 0 THEN IT.FBASEQTY ELSE TO_DECIMAL(IT.FBASEQTY * TO_DECIMAL(T2.FSTOREURNOM /T2.FSTOREURNUM,23,10), 23,10) END,T2.FPRECISION)", _tmpStockBillTb);
            // This converts the base quantity into each material's stock unit and replaces FUNITID
            // with that stock unit. The quantity is FBASEQTY × FSTOREURNOM ÷ FSTOREURNUM, rounded
            // to the stock unit's precision. For example, a base quantity of 120 with FSTOREURNOM
            // 1, FSTOREURNUM 12 and precision 2 gives 10.00. A zero FSTOREURNUM keeps the base
            // quantity unchanged instead of dividing by zero. Materials without a
            // T_BD_MATERIALSTOCK row are not matched, so they keep the unit and quantity taken
            // from the bill. This runs after the delete, so only the lines that were kept are
            // converted.
            DBUtils.Execute(this.Context, updateSql2);
        }
        #endregion
    }
}
