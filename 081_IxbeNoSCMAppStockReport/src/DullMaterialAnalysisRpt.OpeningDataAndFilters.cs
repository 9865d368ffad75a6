/*
 * Collects the dull-material report's filter settings, creates and empties its three temporary
 * tables, and fills the opening-balance table from inventory accounting balances. SetFilter reads
 * the custom filter object into instance fields through SetQuickFilter, then SplitFilter joins
 * those fields into _filterStr. CreateTempTable stores three generated table names in fields, and
 * TruncateTmpTable and CreateQcpTableData work on those names. CreateQcpTableData reads
 * _priceSource, _stkOrgIdCollect, beginDate and endDate from SetQuickFilter and _tmpQcpTable from
 * CreateTempTable. It finds accounting periods through GetStkOrgAcctPeriod and, for the
 * next-period price, GetNextAcctPeriod.
 */
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.BD.Contracts;
using IxbeNo.BD.Contracts.FIN;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.SCM.App.Stock.Report
{
    public partial class DullMaterialAnalysisRpt : SysReportBaseService
    {
        /// <summary>
        /// 创建相关表数据
        /// </summary>
        private void CreateQcpTableData()
        {
            string priceSource = string.Empty;
            // The end-of-period and next-period weighted average prices both select balance rows
            // keyed "0", and the opening weighted average selects key "1". Any other price source
            // returns here before any SQL runs, so no rows are inserted and CreateQcTableIndex is
            // not called.
            if (_priceSource == (int)StockRptEnums.Enu_QcSrcPrice.KdQmAvgPrice || _priceSource == (int)StockRptEnums.Enu_QcSrcPrice.KdNextAvgPrice)
            {
                priceSource = "0";
            }
            else if (_priceSource == (int)StockRptEnums.Enu_QcSrcPrice.KdQcAvgPrice)
            {
                priceSource = "1";
            }
            else
            {
                return;
            }
            // Gets one row per matching accounting-system entry whose period contains endDate; an
            // org listed in several entries yields several rows. The result may be null or empty,
            // which the checks below handle.
            DynamicObjectCollection stkAcctinfo = GetStkOrgAcctPeriod();

            #region 日期简化（当选择下期期初加权平均价算出的库存金额，是无法在本期查询的，故将查询日期调整为下一期）

            if (_priceSource == (int)StockRptEnums.Enu_QcSrcPrice.KdNextAvgPrice && stkAcctinfo != null && stkAcctinfo.Count() > 0)
            {
                // Only the first row's year and period are used, as the lower bound for every
                // policy; GetNextAcctPeriod returns each policy's earliest period after it.
                int year = Convert.ToInt32(stkAcctinfo[0]["FYEAR"]);
                int period = Convert.ToInt32(stkAcctinfo[0]["FPERIOD"]);
                List<long> acctPolicyIds = stkAcctinfo.Select(m => Convert.ToInt64(m["FACCTPOLICYID"])).Distinct().ToList();

                DynamicObjectCollection nextAcctinfo = GetNextAcctPeriod(acctPolicyIds, year, period);
                foreach (DynamicObject m in stkAcctinfo)
                {
                    // Policy ids are matched as trimmed strings. Rows whose policy has no later
                    // period keep their original year and period, so they still filter on the
                    // current period.
                    DynamicObject acctInfo = nextAcctinfo.Where(item => item["FACCTPOLICYID"].ToString().Trim() == m["FACCTPOLICYID"].ToString().Trim()).FirstOrDefault();
                    if (acctInfo != null)
                    {
                        m["FYEAR"] = acctInfo["FYEAR"].ToString();
                        m["FPERIOD"] = acctInfo["FPERIOD"].ToString();
                    }
                }
            }

            #endregion

            string strSql = string.Empty;

            StringBuilder sbSql = new StringBuilder();

            #region 查询出临时调试期初表数据

            // FEndInitKey is needed for the WHERE test, and FDIMEENTRYID and FID for the joins to
            // the dimension and accounting tables.
            List<string> lstFields = new List<string>()
            {
                "FAMOUNT",
                "FQTY",
                "FDIMEENTRYID",
                "FID",
                "FEndInitKey"
            };
            // isCal is true only for key "1" and is passed to the split-table helper with the
            // period rows; the string it returns is used as the FROM source.
            bool isCal = priceSource == "1";
            string endInitTable = FINSplitTableCommon.GetTargetSqlString(this.Context, "T_HS_INIVBALANCE", stkAcctinfo, isCal, lstFields);
            string endInitTableHis = "";
            // A history-table source is built only when split tables are disabled; a non-empty
            // name later adds a UNION ALL branch.
            if (!FINSplitTableCommon.EnableSplitTable(this.Context))
            {
                endInitTableHis = FINSplitTableCommon.GetTargetSqlString(this.Context, "T_HS_INIVBALANCE_H", stkAcctinfo, isCal, lstFields);
            }
            #endregion

            // The INSERT prefix is kept out of sbSql so the SELECT text alone can be copied for
            // the history branch.
            strSql = string.Format("INSERT INTO {0}", _tmpQcpTable);

            // The nine selected columns line up by position with the nine columns of _tmpQcpTable.
            // The price and amount digits start at 2, and the MERGE below replaces them for
            // matched orgs.
            sbSql.AppendFormat(@" SELECT
                                S.FSTOCKORGID,						--库存组织
                                S.FMATERIALID,						--物料编码
                                S.FCARGOOWNERTYPE,				--货主类别
                                S.FCARGOOWNERID,					--货主
                                S.FSTOCKID,
                                I.FAMOUNT,
                                I.FQTY ,
                                2 AS FPRICEDIGITS,
                                2 AS FAMOUNTDIGITS
                                FROM {0} I
                                INNER JOIN T_HS_InivStockDimension S ON I.FDIMEENTRYID=S.FENTRYID
                                INNER JOIN T_HS_OUTACCTG THO ON I.FID=THO.FID
                                INNER JOIN T_HS_CALDIMENSIONS TCH ON TCH.FDIMENSIONID=THO.FDIMENSIONID                                    
                                WHERE I.FEndInitKey= '{1}'    ", endInitTable, priceSource);

            // Each period row becomes one bracketed OR branch that ties accounting system, policy,
            // year, period and stock org together; two rows give "AND ( (...) OR (...) )". With no
            // rows, only the FEndInitKey test limits the SELECT.
            if (stkAcctinfo != null && stkAcctinfo.Count() > 0)
            {
                sbSql.AppendLine(" AND (");
                // The loop counts from 1 and reads row i-1, so " OR " goes before every branch
                // except the first.
                for (int i = 1; i <= stkAcctinfo.Count(); i++)
                {
                    if (i > 1)
                    {
                        sbSql.Append(" OR ");
                    }
                    sbSql.AppendLine(string.Format(@"  (TCH.FACCTSYSTEMID={0} AND TCH.FACCTPOLICYID = {1} AND THO.FYEAR={2} 
AND THO.FPERIOD={3} AND S.FSTOCKORGID = {4}) ",
                        stkAcctinfo[i - 1]["FACCTSYSTEMID"].ToString(), stkAcctinfo[i - 1]["FACCTPOLICYID"].ToString(),
                        stkAcctinfo[i - 1]["FYEAR"].ToString(), stkAcctinfo[i - 1]["FPERIOD"].ToString(), stkAcctinfo[i - 1]["FSTOCKORGID"].ToString()));
                }
                sbSql.AppendLine(" ) ");
            }
            if (!string.IsNullOrWhiteSpace(endInitTableHis))
            {
                // sbSql.ToString() runs before AppendLine, so the copy holds only the first
                // SELECT. Replace swaps only the source name, so both halves keep the same key and
                // period conditions.
                sbSql.AppendLine(" UNION ALL " + sbSql.ToString().Replace(endInitTable, endInitTableHis));
            }
            strSql += sbSql.ToString();

            DBUtils.Execute(Context, strSql);

            #region 根据库存组织匹配对应的账套+当本币汇率

            // The returned string is used as a table name holding settlement orgs and their local
            // currency, and it is dropped below once the MERGE is done.
            string rateType = ServiceFactory.GetService<IFINServiceForCommon>(this.Context).GetDefaultRateTypeAndCurrDataBySubOrgIds(this.Context, _stkOrgIdCollect);

            // Rows whose stock org equals a settlement org take the precision of that org's local
            // currency. For example, a currency with 4 price digits sets FPRICEDIGITS to 4, and
            // unmatched rows keep the default 2.
            strSql = string.Format(@"MERGE INTO {0} IT 
USING (SELECT T1.FSETTLEORGID,T2.FPRICEDIGITS,T2.FAMOUNTDIGITS 
         FROM {1} T1 INNER JOIN T_BD_CURRENCY T2 ON T1.FLOCALCURRENCYID= T2.FCURRENCYID ) IT2 
ON (IT.FSTOCKORGID = IT2.FSETTLEORGID)
WHEN MATCHED THEN 
UPDATE SET IT.FPRICEDIGITS = IT2.FPRICEDIGITS,IT.FAMOUNTDIGITS=IT2.FAMOUNTDIGITS", _tmpQcpTable, rateType);
            DBUtils.Execute(Context, strSql);

            #endregion

            var tbNames = new List<string>();
            tbNames.Add(rateType);

            RptHelper.DropTmpTable(Context, tbNames);

            // The index is built only after the rows are inserted and the digits updated.
            CreateQcTableIndex();

        }

        /// <summary>
        /// Joins the default, not-forbidden accounting systems of the orgs in _stkOrgIdCollect to
        /// their policies' calendar periods, keeping the period whose start and end bracket
        /// endDate. _stkOrgIdCollect is placed directly in the IN list, so it has to be a
        /// comma-separated id list. FBEGINDATE is beginDate rendered as short-date text.
        /// </summary>
        private DynamicObjectCollection GetStkOrgAcctPeriod()
        {
            DynamicObjectCollection rtnDataCol = null;
            string sql = string.Format(@"SELECT TBK.FACCTSYSTEMID,TBK.FMAINORGID, TBK.FACCTPOLICYID, 
AP.FYEAR,AP.FPERIOD,TBK.FSTOCKORGID,'{1}' AS FBEGINDATE 
 FROM T_BD_ACCOUNTCALENDAR AC 
 INNER JOIN T_BD_ACCOUNTPERIOD AP ON AC.FID=AP.FID 
 INNER JOIN T_FA_ACCTPOLICY PL ON PL.FACCTCALENDARID = AC.FID
 INNER JOIN 
 ( 
     SELECT TOAE.FACCTSYSTEMID,TOAE.FMAINORGID,TOAE.FDEFACCTPOLICY AS FACCTPOLICYID,TOAD.FSUBORGID AS FSTOCKORGID
     FROM T_ORG_ACCTSYSENTRY TOAE 
     INNER JOIN T_ORG_ACCOUNTSYSTEM TOA ON TOAE.FACCTSYSTEMID=TOA.FACCTSYSTEMID 
     LEFT JOIN T_ORG_ACCTSYSDETAIL TOAD ON TOAE.FENTRYID=TOAD.FENTRYID 
     WHERE TOA.FISDEFAULT = '1' AND TOAD.FSUBORGID in ( {0} ) AND TOA.FFORBIDORID = 0
 )  TBK ON TBK.FACCTPOLICYID=PL.FACCTPOLICYID
 AND AP.FPERIODSTARTDATE<={2} AND AP.FPERIODENDDATE>={2} ", this._stkOrgIdCollect, beginDate.ToShortDateString(),
                    DateTimeFormatUtils.ToKSQlFormat(this.endDate));

            rtnDataCol = DBUtils.ExecuteDynamicObject(this.Context, sql);

            return rtnDataCol;

        }

        /// <summary>
        /// Builds a sortable key of the year plus a two-digit period, for example period 3 gives
        /// "…03" and period 11 gives "…11". The SQL builds the same key for each period, keeps keys
        /// greater than it, ranks them per policy in ascending order and keeps rank 1, which is the
        /// next period. The only caller passes at least one id, because it runs only when period
        /// rows exist.
        /// </summary>
        private DynamicObjectCollection GetNextAcctPeriod(List<long> acctPolicyIds, int year, int period)
        {
            // Without the zero padding, period 3 would sort after period 11 in the string
            // comparison.
            string t_str = year.ToString() + (period > 9 ? period.ToString() : "0" + period.ToString());
            string sql = @"SELECT TB.* FROM (SELECT b.FACCTPOLICYID AS FACCTPOLICYID,a.FYEAR,a.FPERIOD,ROW_NUMBER() OVER(PARTITION BY b.FACCTPOLICYID ORDER BY b.FACCTPOLICYID,CONVERT(VARCHAR(10),a.FYEAR)||(CASE WHEN a.FPERIOD>9 THEN CONVERT(VARCHAR(10),a.FPERIOD) ELSE '0'||CONVERT(VARCHAR(10),a.FPERIOD) END)) ROWINDEX  
                                  FROM T_BD_ACCOUNTPERIOD a JOIN T_FA_ACCTPOLICY b ON b.FACCTCALENDARID=a.FID
                                  WHERE b.FACCTPOLICYID IN ({0}) AND CONVERT(VARCHAR(10),a.FYEAR)||(CASE WHEN a.FPERIOD>9 THEN CONVERT(VARCHAR(10),a.FPERIOD) ELSE '0'||CONVERT(VARCHAR(10),a.FPERIOD) END)>'{1}') TB 
                                  WHERE TB.ROWINDEX=1";

            sql = string.Format(sql, string.Join(",", acctPolicyIds), t_str);

            return DBUtils.ExecuteDynamicObject(this.Context, sql);
        }

        /// <summary>
        /// 清空临时表数据
        /// </summary>
        private void TruncateTmpTable()
        {
            // Each of the three temporary tables is emptied, so their names must already be set by
            // CreateTempTable.
            string sql = "TRUNCATE TABLE {0}";
            List<string> llSQL = new List<string>();

            llSQL.Add(string.Format(sql, _tmpInvTable));
            llSQL.Add(string.Format(sql, _tmpStockBillTb));
            llSQL.Add(string.Format(sql, _tmpQcpTable));

            DBUtils.ExecuteBatch(Context, llSQL, 3);
        }

        /// <summary>
        /// 创建临时表
        /// </summary>
        private void CreateTempTable()
        {
            // All three names come from the same helper and the same tbNameList. The names are
            // kept in fields that later methods read.
            _tmpInvTable = RptHelper.CreateTmpTableName(Context, tbNameList);
            _tmpStockBillTb = RptHelper.CreateTmpTableName(Context, tbNameList);
            _tmpQcpTable = RptHelper.CreateTmpTableName(Context, tbNameList);

            List<string> llSQL = new List<string>();
            // Inventory detail table: dimension ids with their number and name columns, quantities
            // in base, stock and secondary units, and unit precisions. SplitFilter's
            // FMaterialNumber, FStockNumber and FMATERIALTYPEID columns exist here.
            llSQL.Add(string.Format(@"CREATE TABLE {0}(
                                FGuid   INT,
                                FSTOCKORGID   INT ,                    --库存组织ID
                                FStockOrgNumber NVARCHAR (80),          --库存组织编码
                                FStockOrgName NVARCHAR (80),		    --库存组织名称
                                FOWNERTYPEID VARCHAR (36),	            --货主类别ID
                                FOWNERTYPENAME NVARCHAR (80),
                                FOWNERID INT,
                                FOwnerNumber NVARCHAR (80),		--货主编码
                                FOwnerName NVARCHAR (255),			--货主名称
                                FKEEPERTYPEID VARCHAR (36),					--保管者类型
                                FKEEPERTYPENAME  NVARCHAR (80),
                                FKEEPERID INT,						--保管者
                                FKEEPERNumber NVARCHAR (80),	           --#保管者编码
                                FKEEPERNAME NVARCHAR (255),         --保管者名称
                                FMATERIALTYPEID INT,					--存货类别ID
                                FMaterialTypeName NVARCHAR (80),	--存货类别名称
                                FMATERIALID INT,					--物料ID
                                FMaterialNumber NVARCHAR (80),		--物料编码
                                FMaterialName NVARCHAR (255),		--物料名称
                                FMaterialModel NVARCHAR (512), --规格型号
                                FLotID INT,					--批号主档ID
                                FLotNo NVARCHAR (255),				--批号
                                FBOMID INT,
                                FBOMNumber NVARCHAR (80),                         --BOMID
                                FMTONO NVARCHAR(255),  --计划跟踪号
                                FPROJECTNO NVARCHAR(255),  --项目编号
                                FAuxPropId INT,		--辅助属性(注意)
                                FAUXPROP NVARCHAR(1500) DEFAULT '',
                                FSTOCKID INT,						--仓库ID
                                FPRODUCEDATE DATETIME NULL,                   --生成日期
                                FEXPIRYDATE DATETIME NULL,                    --有效期
                                FErpClsID INT,                     --物料属性
                                FErpClsName NVARCHAR (100),                     --物料属性名称
                                FMaterialGroup INT,                 --物料分组
                                FMaterialGroup_FNumber NVARCHAR(255) ,                 --物料分组编码
                                FMaterialGroupName NVARCHAR (100),   --物料分组名称
                                FStockNumber NVARCHAR (80),		--仓库编码
                                FStockName NVARCHAR (80),			--仓库名称
                                FSTOCKSTATUSID INT,					--库存状态
                                FSTOCKSTATUSNumber  NVARCHAR (80),				--#库存状态编码
                                FSTOCKSTATUSNAME NVARCHAR (80),    --库存状态名称
                                FStockLocId INT,		--仓位ID(注意)
                                FSTOCKLOC  NVARCHAR (300),                --仓位
                                FBASEUNITID INT,					--基本单位ID
                                FBaseUnitName NVARCHAR (80),		--基本单位
                                FUnitID INT,		--库存单位ID
                                FUnitName  NVARCHAR (80),			--库存单位
                                FSECUNITID INT,						--辅助单位ID
                                FSecUnitName NVARCHAR (80),		--辅助单位
                                FBASEQTY DECIMAL (23, 10),						--基本数量
                                FQTY DECIMAL (23, 10),							--库存数量
                                FSECQTY DECIMAL (23, 10),						--辅助单位数量
                                FPRECISION INT,                         --单位精度
                                FBASEPRECISION INT,                 --基本单位精度
                                FSECPRECISION INT                   --辅助单位精度
                                );", _tmpInvTable));
            // Stock bill line table: form id, bill date, the full inventory dimension, quantities,
            // price, amount, local currency and FQTYADDOPTION; FGUID defaults to -1.
            llSQL.Add(string.Format(@"CREATE TABLE {0}(
                            FGUID INT NOT NULL DEFAULT(-1),
                            FFormId   VARCHAR (36) ,---单据类型(FormId)
                            FBillDate DATETIME,				--单据日期
                            FMATERIALID INT,		--物料ID
                            FSTOCKORGID INT,		--库存组织ID
                            FOWNERTYPEID VARCHAR (36),		--货主类型ID
                            FOWNERID INT,				--货主ID
                            FKEEPERTYPEID VARCHAR (36),	--保管者类别ID
                            FKEEPERID INT,			--保管者ID
                            FSTOCKID INT,				--仓库ID
                            FSTOCKLOCID INT,		--仓位
                            FSTOCKSTATUSID INT,	--库存状态
                            FAuxPropId INT,		--辅助属性
                            FLOTID INT,						--批号
                            FPRODUCEDATE DATETIME,		--生产日期
                            FEXPIRYDATE DATETIME,		--有效期至
                            FBOMID INT,					--BOMID
                            FMTONO NVARCHAR(255),  --计划跟踪号 
                            FPROJECTNO NVARCHAR(255),  --项目编号
                            FBASEUNITID INT,		--基本单位ID
                            FBASEQTY DECIMAL (23, 10),			--基本单位数量
                            FUNITID INT,				--库存单位
                            FQTY DECIMAL (23, 10),					--库存单位数量
                            FSECUNITID INT,			--辅助单位
                            FSECQTY DECIMAL (23, 10),			--辅助单位数量
                            FPrice DECIMAL (23, 10),				--基本单位单价
                            FAMOUNT DECIMAL (23, 10),						--金额
                            FLOCALCURRID INT,						--本位币
                            FQTYADDOPTION INT					--更新库存方向
                            )", _tmpStockBillTb));
            // Opening-balance table filled by CreateQcpTableData; its column order must match that
            // INSERT…SELECT.
            llSQL.Add(string.Format(@"CREATE TABLE {0}(
                                    FSTOCKORGID INT,						--库存组织
                                    FMATERIALID INT,						--物料编码
                                    FCARGOOWNERTYPE VARCHAR (36),				--货主类别
                                    FCARGOOWNERID INT,					--货主
                                    FSTOCKID INT,				--仓库ID
                                    FAMOUNT DECIMAL (23, 10),
                                    FQTY DECIMAL (23, 10),
                                    FPRICEDIGITS INT,
                                    FAMOUNTDIGITS INT
                            )", _tmpQcpTable));
            DBUtils.ExecuteBatch(Context, llSQL, 3);
        }

        #region 公共方法

        /// <summary>
        /// 获取界面设置的表头统计范围 公共方法
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        protected string GetTitleScrope(DynamicObject from, DynamicObject to)
        {
            string scrope = string.Empty;
            // Only the Number values choose the branch; an empty Name still gives "A01()".
            // Example: a from-bound numbered A01 named Steel with no to-bound gives
            // "A01(Steel)--", and neither bound gives the localized "All".
            if (GetDataByKey(from, "Number").Length > 0 && GetDataByKey(to, "Number").Length > 0)
            {
                scrope = string.Format("{0}({1})", GetDataByKey(from, "Number"), GetDataByKey(from, "Name"));
                scrope += "--";
                scrope += string.Format("{0}({1})", GetDataByKey(to, "Number"), GetDataByKey(to, "Name"));
            }
            else if (GetDataByKey(from, "Number").Length > 0)
            {
                scrope = string.Format("{0}({1})", GetDataByKey(from, "Number"), GetDataByKey(from, "Name"));
                scrope += "--";
            }
            else if (GetDataByKey(to, "Number").Length > 0)
            {
                scrope = "--";
                scrope += string.Format("{0}({1})", GetDataByKey(to, "Number"), GetDataByKey(to, "Name"));
            }
            else
            {
                scrope = ResManager.LoadKDString("全部", "004021030004576", SubSystemType.SCM);
            }
            return scrope;
        }

        /// <summary>
        /// 获取数据字典对应值
        /// </summary>
        /// <param name="dy"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        protected string GetDataByKey(DynamicObject dy, string key)
        {
            // Null object, null value and whitespace-only text all return an empty string, so
            // callers can test Length alone.
            if (dy != null && dy[key] != null && !string.IsNullOrWhiteSpace(dy[key].ToString()))
            {
                return dy[key].ToString();
            }
            return string.Empty;
        }

        protected string GetPriceSource(int value)
        {
            string strValue = string.Empty;
            // Values outside the five listed cases return an empty label.
            switch ((StockRptEnums.Enu_QcSrcPrice)value)
            {
                case StockRptEnums.Enu_QcSrcPrice.KdNewInPrice:
                    strValue = ResManager.LoadKDString("最新入库成本价", "004021030004579", SubSystemType.SCM); ;
                    break;
                case StockRptEnums.Enu_QcSrcPrice.KdNewOutPrice:
                    strValue = ResManager.LoadKDString("最新出库成本价", "004021030004582", SubSystemType.SCM);
                    break;
                case StockRptEnums.Enu_QcSrcPrice.KdQcAvgPrice:
                    strValue = ResManager.LoadKDString("期初加权平均价", "004021030004585", SubSystemType.SCM);
                    break;
                case StockRptEnums.Enu_QcSrcPrice.KdQmAvgPrice:
                    strValue = ResManager.LoadKDString("期末加权平均价", "004021000013839", SubSystemType.SCM);
                    break;
                case StockRptEnums.Enu_QcSrcPrice.KdNextAvgPrice:
                    strValue = ResManager.LoadKDString("下期期初加权平均价", "004021030009057", SubSystemType.SCM);
                    break;
            }
            return strValue;
        }

        private string ReturnOwnerType(string type)
        {
            // type must not be null, since ToUpperInvariant is called on it; the test ignores
            // case, and every value other than supplier or customer gets the business-organization
            // label.
            switch (type.ToUpperInvariant())
            {
                case "BD_SUPPLIER":
                    return ResManager.LoadKDString("供应商", "004021030004588", SubSystemType.SCM);
                case "BD_CUSTOMER":
                    return ResManager.LoadKDString("客户", "004021030004591", SubSystemType.SCM);
                default:
                    return ResManager.LoadKDString("业务组织", "004021030004594", SubSystemType.SCM);
            }
        }
        #endregion

        /// <summary>
        /// 设置过滤条件：快捷过滤、高级过滤串、存货核算字段选项、基础资料隔离条件，再拼出取数过滤
        /// </summary>
        private void SetFilter(IRptParams filter)
        {
            DynamicObject dyFilter = filter.FilterParameter.CustomFilter;
            // SetQuickFilter runs first because SplitFilter, called last, reads the range, org and
            // isolation fields it and the lines below set.
            SetQuickFilter(dyFilter);
            // The advanced filter string is trimmed and every "$$" is removed; a null string
            // becomes empty so SplitFilter skips it.
            _supperFilter = filter.FilterParameter.FilterString == null ? string.Empty : filter.FilterParameter.FilterString.Trim().Replace("$$", "");
            // When the property is missing or null, IsHsStockFields keeps whatever value it
            // already had.
            if (DynamicObjectUtils.Contains(dyFilter, "FIsHsStockField") && dyFilter["FIsHsStockField"] != null)
            {
                IsHsStockFields = Convert.ToBoolean(dyFilter["FIsHsStockField"].ToString());
            }
            IBDCommonService srvCommon = IxbeNo.BD.Contracts.ServiceFactory.GetService<IBDCommonService>(base.Context);
            // SplitFilter later rewrites this isolation SQL's table aliases before appending it.
            _sBaseDataIsolationSql = srvCommon.GetBaseDataIsolationSql(base.Context, "T_BAS_RptDataRuleConfig",
                    "STK_DullMaterialAnalysisRpt", filter.BaseDataTempTable);//基础资料过滤条件
            SplitFilter();
        }

        private void SetQuickFilter(DynamicObject dyFilter)
        {
            #region 过滤条件

            _stkOrgIdCollect = dyFilter["StockOrgId"].ToString();
            double DullDate = Convert.ToDouble(dyFilter["DullDate"]);
            // QueryDate counts only for a "History" query group; otherwise endDate is replaced by
            // the date part of the system time and _dateFilter is cleared.
            endDate = Convert.ToDateTime(dyFilter["QueryDate"]);
            string queryGroup = Convert.ToString(dyFilter["QueryGroup"]);
            if (queryGroup.EqualsIgnoreCase("History"))
            {
                historyStockQuery = true;
                _dateFilter = this.GetMaxDateFilter("T", "FDATE");
            }
            else
            {
                endDate = Kingdee.BOS.App.ServiceHelper.GetService<Kingdee.BOS.Contracts.ITimeService>().GetSystemDateTime(this.Context).Date;
                historyStockQuery = false;
                _dateFilter = string.Empty;
            }
            // beginDate lies DullDate days before endDate; for example, 90 gives a date 90 days
            // earlier, and a fractional value moves it by part of a day.
            beginDate = endDate.AddDays(-DullDate);
            isSplitPageByOwner = Convert.ToBoolean(dyFilter["SplitPageByOwner"]);

            _materialFrom = GetBaseDateNumber((DynamicObject)dyFilter["MaterialFrom"]);
            _materialTo = GetBaseDateNumber((DynamicObject)dyFilter["MaterialTo"]);
            _stockFrom = GetBaseDateNumber((DynamicObject)dyFilter["StockFrom"]);
            _stockTo = GetBaseDateNumber((DynamicObject)dyFilter["StockTo"]);

            // Splitting an empty string on ',' gives one empty element, not an empty array, and
            // the same holds for the three bill-type lists.
            inventoryDimension = Convert.ToString(dyFilter["InventoryDimension"]).Split(',');

            _innerDirTransInoutBillTypes = Convert.ToString(dyFilter["OutStockBillType"]).Split(',').ToList();
            _innerTranOutBillTypes = Convert.ToString(dyFilter["TranOutStockBillType"]).Split(',').ToList();
            _innerTranInBillTypes = Convert.ToString(dyFilter["TranInStockBillType"]).Split(',').ToList();
            showForbidMaterial = Convert.ToBoolean(dyFilter["ShowForbidMaterial"]);

            // Defaults to true when the filter has no OverOrgTranIsntOutBill property; otherwise
            // it takes the inverse of that flag.
            _overOrgTranIsInoutBill = true;
            if (dyFilter.DynamicObjectType.Properties.ContainsKey("OverOrgTranIsntOutBill"))
            {
                _overOrgTranIsInoutBill = !Convert.ToBoolean(dyFilter["OverOrgTranIsntOutBill"]);
            }

            _DullRange = dyFilter["DullRange"].ToString();
            // A null PriceSource becomes 0, and a null IOPriceForZeroPrice becomes false.
            _priceSource = dyFilter["PriceSource"] == null ? 0 : Convert.ToInt32(dyFilter["PriceSource"]);
            _ioPriceForZero = dyFilter["IOPriceForZeroPrice"] != null && Convert.ToBoolean(dyFilter["IOPriceForZeroPrice"]);

            // Convert.ToDateTime(null) returns DateTime.MinValue, so a missing start date falls
            // back to beginDate.
            startDate = Convert.ToDateTime(dyFilter["StartDate"]);
            if (startDate == DateTime.MinValue)
            {
                startDate = beginDate;
            }

            // These joins depend on the bounds assigned above, so this line must stay after them;
            // the aliases M and SK match the columns _preFilter uses.
            _preMaterialJoinSql = GetMaterialPreJoinSql("E", "FMATERIALID", "M");
            _preStockJoinSql = GetStockPreJoinSql("E", "FSTOCKID", "SK");

            _preFilter = GetPreFilter("T.FSTOCKORGID", "M.FNUMBER", "SK.FNUMBER");

            #endregion

        }

        private void SplitFilter()
        {
            // Uses bare column names of the inventory detail table, and doubles single quotes in
            // each bound; a bound of A'1 becomes FMaterialNumber>='A''1'.
            _filterStr = string.Format(" FSTOCKORGID IN ({0}) ", _stkOrgIdCollect);
            if (!string.IsNullOrWhiteSpace(_materialFrom))
            {
                _filterStr += string.Format(" AND FMaterialNumber>='{0}' ", _materialFrom.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(_materialTo))
            {
                _filterStr += string.Format(" AND FMaterialNumber<='{0}' ", _materialTo.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(_stockFrom))
            {
                _filterStr += string.Format(" AND FStockNumber>='{0}' ", _stockFrom.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(_stockTo))
            {
                _filterStr += string.Format(" AND FStockNumber<='{0}' ", _stockTo.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(_supperFilter))
            {
                _filterStr += string.Format(" AND {0} ", _supperFilter);
            }

            if (!string.IsNullOrWhiteSpace(_sBaseDataIsolationSql))
            {
                // The aliased isolation columns are rewritten to bare columns of the unaliased
                // table. The category pattern includes a trailing space, so only occurrences
                // followed by a space are replaced. The text is appended with no connector,
                // exactly as the service returns it.
                _sBaseDataIsolationSql = _sBaseDataIsolationSql.Replace("TM.FMATERIALID", "FMATERIALID");
                _sBaseDataIsolationSql = _sBaseDataIsolationSql.Replace("TBS.FStockId", "FSTOCKID");
                _sBaseDataIsolationSql = _sBaseDataIsolationSql.Replace("TMT.FCATEGORYID ", "FMATERIALTYPEID ");
                _filterStr += _sBaseDataIsolationSql;
            }
        }

        #region 用于前置查询条件查询的SQL

        private string GetMaterialPreJoinSql(string matFieldTableas, string matIdField, string matTableAs)
        {
            string preMaterialJoin = "";
            // Returns an empty string when neither material bound is set, so callers can always
            // splice the result into their FROM clause.
            if (!string.IsNullOrWhiteSpace(_materialFrom) || !string.IsNullOrWhiteSpace(_materialTo))
            {
                preMaterialJoin = string.Format(" INNER JOIN T_BD_MATERIAL {0} ON {1}.{2} = {0}.FMATERIALID ", matTableAs, matFieldTableas, matIdField);
            }
            return preMaterialJoin;
        }

        private string GetStockPreJoinSql(string stockFieldTableAs, string stockField, string stockTableAs)
        {
            string preStockJoin = "";
            // Like the material join, this is empty unless a warehouse bound is set, and the join
            // matches the stock id column to T_BD_STOCK.FSTOCKID.
            if (!string.IsNullOrWhiteSpace(_stockFrom) || !string.IsNullOrWhiteSpace(_stockTo))
            {
                preStockJoin = string.Format(" INNER JOIN T_BD_STOCK {0} ON {1}.{2} = {0}.FSTOCKID ", stockTableAs, stockFieldTableAs, stockField);
            }
            return preStockJoin;
        }
        #endregion
    }
}
