/*
 * Builds the SQL pieces that stock-detail readers use to fill a temporary table with one row per
 * stock movement entry. The code needs this order: Initial stores the temp table name and the
 * comma-separated stock org IDs, SetRptParms stores the report parameters, and InitialFullField
 * fills the column expressions. Only after that can InitialOrgDate and BuildFullFilter turn those
 * expressions and the report's custom filter into condition text. A subclass's GetFullSql then
 * combines GetInsertSql, SelListFieldSql, the join helpers and comFilter into statements added to
 * the caller's list. Every filter is plain SQL text kept in protected fields, so each later step
 * reads whatever the earlier steps left there.
 */
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.SCM.App.Stock.Report.StockDetail
{
    /// <summary>
    /// Holds the shared column and filter state; subclasses override InitialFullField and
    /// GetFullSql to supply their own entry table and SELECT, and reuse the filter text built here.
    /// </summary>
    public class AbstractStockDetailGetData : SysReportBaseService
    {
        /// <summary>
        /// 全量统计数据临时表全名
        /// </summary>
        protected string tmpFullTbl = string.Empty;

        /// <summary>
        /// 过滤器共性字段过滤条件
        /// </summary>
        protected string comFilter = string.Empty;

        /// <summary>
        /// 扣减时间范围过滤条件（业务日期、单据状态）
        /// </summary>
        protected string qzDateFilter = string.Empty;

        /// <summary>
        /// 累计时间范围过滤条件（业务日期、单据状态）
        /// </summary>
        protected string qcDateFilter = string.Empty;

        /// <summary>
        /// 单据状态过滤条件
        /// </summary>
        protected string billStatusFilter = string.Empty;

        /// <summary>
        /// 库存组织过滤条件
        /// </summary>
        protected string stkOrgFilter = string.Empty;

        /// <summary>
        /// 禁用物料过滤条件
        /// </summary>
        protected string forbidFilter = string.Empty;

        /// <summary>
        /// ks全表限定库存组织ID字段名
        /// </summary>
        protected string FFullStockOrgId = string.Empty;

        /// <summary>
        /// ks全表限定货主类型字段名
        /// </summary>
        protected string FFullOwnerType = string.Empty;

        /// <summary>
        /// ks全表限定货主ID字段名
        /// </summary>
        protected string FFullOwnerId = string.Empty;

        /// <summary>
        /// ks全表限定日期字段名
        /// </summary>
        protected string FFullDate = string.Empty;

        /// <summary>
        /// 分录表名
        /// </summary>
        protected string FEntryTable = string.Empty;

        /// <summary>
        /// 分录表ID字段名
        /// </summary>
        protected string FEntryIdKey = string.Empty;

        /// <summary>
        /// ks全表限定物料ID字段名
        /// </summary>
        protected string FMaterialId = string.Empty;

        /// <summary>
        /// ks全表限定仓库ID字段名
        /// </summary>
        protected string FStockId = string.Empty;

        /// <summary>
        /// 批号字段名（含所属表）
        /// </summary>
        protected string FLotNo = string.Empty;

        /// <summary>
        /// ks全表限定单据状态字段名
        /// </summary>
        protected string FDocumnetStatus = string.Empty;

        /// <summary>
        /// ks全表限定物料禁用状态字段名
        /// </summary>
        protected string FMaterialForbid = string.Empty;

        /// <summary>
        /// 物料过滤条件（必须带有表识，可单独作为表连接条件）
        /// </summary>
        protected string mtrlFilter = string.Empty;

        /// <summary>
        /// 仓库过滤条件（必须带有表识，可单独作为表连接条件）
        /// </summary>
        protected string stkFilter = string.Empty;

        /// <summary>
        /// 批号过滤条件（必须带有表识，可单独作为表连接条件）
        /// </summary>
        protected string lotFilter = string.Empty;

        /// <summary>
        /// 各库存组织开账日期集合
        /// </summary>
        protected Dictionary<long, System.DateTime> dctOrgDate = new Dictionary<long, System.DateTime>();
        /// <summary>
        /// 各库存组织关账状态集合
        /// </summary>
        protected Dictionary<long, bool> dctOrgClosed = new Dictionary<long, bool>();

        /// <summary>
        /// 当内部交易的时候则不显示内部交易
        /// </summary>
        protected bool bnoInnerTrans;

        /// <summary>
        /// 报表参数
        /// </summary>
        protected  IRptParams RptParam;


        /// <summary>
        /// User locale LCID, copied from the context in InitialFullField; it stays 0 until that
        /// runs.
        /// </summary>
        protected int FLocaleId;

        /// <summary>
        /// 报表打开参数，接入来源单据使用，目前用于即时库存汇总表追溯库存变动明细表
        /// </summary>
        protected Dictionary<string, object> OpParameter;

        /// <summary>
        /// 来源单据
        /// </summary>
        public string FBillFormId { get; set; }

        /// <summary>
        /// 包含初始化单
        /// </summary>
        public  bool IncludeQcData { get; set; }

        /// <summary>
        /// 读单据辅助单位和辅助数量
        /// </summary>
        public  bool ReadBillUnitAndQty { get; set; }

        /// <summary>
        /// 父报表客户端传入进来的自定义过滤条件
        /// 在调用库存核对表，穿透调明细报表时使用，传此类型需注意，明细报表的FilterParameter.CustomFilter也必须赋值
        /// </summary>
        public  DynamicObject ParentReportCustomerFilter { get; set; }

        /// <summary>
        /// 库存核对表某类型放大调用扣减查询报表
        /// </summary>
        public StockRptCommon.RptType ReportType { get; set; }

        /// <summary>
        /// 客户端传入过滤条件，作为查询条件
        /// </summary>
        public string extCustomerFilter { get; set; }

        /// <summary>
        /// 控制逻辑扁平
        /// </summary>
        public Dictionary<string, object> extControlFlag { get; set; }

        /// <summary>
        /// 查询领域一
        /// </summary>
        /// <returns></returns>
        protected string SelListFieldSql()
        {
            // Gives the first five SELECT items in the same order as the first five INSERT columns
            // of GetInsertSql. FEntryTable is written as a quoted literal, so it is '' unless a
            // subclass sets it, e.g. 'T_STK_INVINITDETAIL'. The text ends without a comma, so the
            // caller's next item must start with one.
            var sb = new StringBuilder();
            sb.AppendLine(QCSelListFieldSql());
            sb.AppendLine($" , '{FEntryTable}' AS FENTRYTABLE, ");
            sb.AppendLine($" {FEntryIdKey} AS FBILLENTRYID ");

            return sb.ToString();
        }

        /// <summary>
        /// 查询领域—
        /// </summary>
        /// <returns></returns>
        protected string QCSelListFieldSql()
        {
            // Yields the three org and owner items with no trailing comma, so SelListFieldSql can
            // continue with a leading comma.
            var sb = new StringBuilder();
            sb.AppendLine($" {FFullStockOrgId} AS FSTOCKORGID, ");
            sb.AppendLine($" {FFullOwnerType} AS FOWNERTYPEID, ");
            sb.AppendLine($" {FFullOwnerId} AS FOWNERID ");

            return sb.ToString();
        }

        /// <summary>
        /// 获取全量流水临时表插入语句
        /// </summary>
        /// <returns></returns>
        protected string GetInsertSql()
        {
            // Values are matched to these columns by position, not by name, so every SELECT
            // feeding the temp table must list its values in exactly this order.
            var sb = new StringBuilder();
            sb.AppendLine($" INSERT /*+ APPEND */ INTO {tmpFullTbl} ( ");
            sb.AppendLine(" FSTOCKORGID,FOWNERTYPEID,FOWNERID,FENTRYTABLE,FBILLENTRYID,");
            sb.AppendLine(" FORDERBY,FSTOCKIO,FIOPRICE,FIOAMOUNT, ");
            sb.AppendLine(" FMATERIALID,FCURRID,FAUXPROPID,FDATE,FCREATEDATE,FLOTNO, ");
            sb.AppendLine(" FSTOCKID,FDEPARTMENTID,FSTOCKLOCID,FSTOCKSTATUSID, ");
            sb.AppendLine(" FKEEPERTYPEID,FKEEPERID,FPRODUCEDATE,FEXPIRYDATE,FBOMID,");
            sb.AppendLine(" FFORMID,FBILLNAME,FBILLID,FBILLSEQID,FBILLNO,FBILLTYPE,FDOCUMENTSTATUS,FMTONO, ");
            sb.AppendLine(" FBASEQCQTY,FBASEQCPRICE,FSECQCQTY, ");
            sb.AppendLine(" FBASEINQTY,FBASEINPRICE,FSECINQTY, ");
            sb.AppendLine(" FBASEOUTQTY,FBASEOUTPRICE,FSECOUTQTY,FNOTE,FAPPROVEDATE,FSRCBILLTYPE,FSRCBILLNO,FCUSTID,FSUPPLIERID,");
            sb.AppendLine(" FCREATORID,FMODIFIERID,FAPPROVERID,FSTOCKFLAG ");
            // The six unit and quantity columns are added only when ReadBillUnitAndQty is set; the
            // SELECT must add its six values under the same flag, or the column and value counts
            // differ.
            if (ReadBillUnitAndQty)
            {
                sb.AppendLine(" ,FUNITID,FAUXUNITID,FINQTY,FAUXINQTY,FOUTQTY,FAUXOUTQTY ");
            }
            sb.AppendLine(" ) ");

            return sb.ToString();
        }

        /// <summary>
        /// 获取全量期初插入语句
        /// </summary>
        /// <returns></returns>
        protected string GetInsertQcSql()
        {
            // Lists twenty columns for opening-balance rows, with no bill, entry, price or in/out
            // quantity columns.
            string fmt =
                @" INSERT /*+ APPEND */ INTO {0} (FSTOCKORGID,FOWNERTYPEID,FOWNERID,FDATE,FORDERBY,FSTOCKIO,FMATERIALID,FAUXPROPID
                ,FLOTNO,FMTONO,FSTOCKID,FSTOCKLOCID,FSTOCKSTATUSID,FKEEPERTYPEID,FKEEPERID,FPRODUCEDATE,FEXPIRYDATE,FBOMID,FBASEQCQTY,FSECQCQTY) ";

            return string.Format(fmt, tmpFullTbl);
        }

        /// <summary>
        /// 获取全量期初冗余分组语句
        /// </summary>
        /// <returns></returns>
        protected string GetGroupbyQcSql()
        {
            // Grouping keys use the same ISNULL defaults as the selected values (0 for IDs, one
            // space for lot and MTO text), so the SELECT's non-aggregated items must use identical
            // expressions; a null lot and a blank lot land in the same group.
            return @" GROUP BY TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,TS.FDATE,TSE.FMATERIALID,ISNULL(TSE.FAUXPROPID,0),
                ISNULL(TSE.FLOT_TEXT,' '),ISNULL(TSE.FMTONO, ' '),TSE.FSTOCKID,ISNULL(TSE.FSTOCKLOCID,0),TSE.FSTOCKSTATUSID,TSE.FKEEPERTYPEID,
                TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID, 0) ";
        }

        /// <summary>
        /// 实例初始化
        /// </summary>
        public virtual void Initial(string fullTblName, string stkOrgIdCollect)
        {
            // stkOrgIdCollect is a comma-separated list of org IDs that BuildFullFilter places
            // as-is inside IN(...); for example, "1,100008" gives TS.FSTOCKORGID IN(1,100008).
            tmpFullTbl = fullTblName;
            stkOrgFilter = stkOrgIdCollect;
        }

        /// <summary>
        /// 设置报表参数
        /// </summary>
        /// <param name="filter"></param>
        public void SetRptParms(IRptParams filter)
        {
            this.RptParam = filter;
            // The as cast leaves OpParameter null when the OpenParameter value is not a
            // Dictionary<string, object>; LinkMaterialTable checks for null before using it.
            var customParams = RptParam.CustomParams;
            this.OpParameter = customParams["OpenParameter"] as Dictionary<string, object>;
        }

        /// <summary>
        /// 初始化子类必须的字段信息（用于性能调优，需要认真检查），必须要调用基类的方法
        /// </summary>
        /// <returns></returns>
        public virtual void InitialFullField()
        {
            // The expressions assume the aliases TS for the bill table, TSE for its entry table,
            // TM for material and TBS for stock, so every SELECT and join built later must use
            // these aliases.
            FFullStockOrgId = @"TS.FSTOCKORGID";
            FFullOwnerType = @"TSE.FOWNERTYPEID";
            FFullOwnerId = @"TSE.FOWNERID";
            FFullDate = @"TS.FDATE";
            // Material and stock are filtered on their FNUMBER codes, not IDs, so ranges compare
            // code text and need the TM and TBS joins added by LinkMaterialTable and
            // LinkStockTable.
            FMaterialId = @"TM.FNUMBER";
            FMaterialForbid = @"TM.FFORBIDSTATUS";
            FStockId = @"TBS.FNUMBER";
            FLotNo = @"TSE.FLOT_TEXT";
            FDocumnetStatus = @"TS.FDOCUMENTSTATUS";

            FEntryIdKey = @"TSE.FENTRYID";
            FEntryTable = "";

            FLocaleId = this.Context.UserLocale.LCID;
        }

        /// <summary>
        /// 初始化开账日期集合
        /// </summary>
        /// <param name="dct"></param>
        public virtual void InitialOrgDate(Dictionary<long, System.DateTime> dct, Dictionary<long, bool> closed)
        {
            // The dictionaries are stored by reference; later changes made by the caller are seen
            // here.
            dctOrgDate = dct;
            dctOrgClosed = closed;

            // Needs RptParam from SetRptParms and FFullDate from InitialFullField; the parent
            // report's filter takes precedence when one is set.
            DynamicObject customFilter = RptParam.FilterParameter.CustomFilter;
            //被库存核对表调用时，用核对表传来的参数，在此进行替换
            if (ParentReportCustomerFilter != null)
                customFilter = ParentReportCustomerFilter;
            System.DateTime dtdefault = System.Convert.ToDateTime(customFilter["BeginDate"]);

            // mindate ends as the earliest of BeginDate and all org opening dates. qcDateFilter
            // then runs from that day's start (inclusive) to BeginDate's day start (exclusive).
            // E.g. with BeginDate on the 15th at 10:00 and one org opened on the 1st, TS.FDATE
            // must be from the 1st 00:00 up to, but not including, the 15th 00:00. With no org
            // date earlier than BeginDate, both bounds are equal and the range matches nothing.
            System.DateTime mindate = dtdefault;
            foreach (System.DateTime dtorgmin in dctOrgDate.Values)
            {
                if (dtorgmin < mindate)
                {
                    mindate = dtorgmin;
                }
            }
            qcDateFilter = string.Format(@" {0}>={1} AND {0}<{2} ", FFullDate,
                GetKsqlDatetime(Kingdee.BOS.Util.DateTimeFormatUtils.BeginDateTimeOfDay(mindate)), GetKsqlDatetime(Kingdee.BOS.Util.DateTimeFormatUtils.BeginDateTimeOfDay(dtdefault)));
        }

        /// <summary>
        /// 构建过滤条件
        /// </summary>
        public virtual void BuildFullFilter()
        {
            // lotFilter is cleared first because the lot bounds below are joined onto it;
            // mtrlFilter and stkFilter are overwritten outright.
            lotFilter = string.Empty;

            string comm = string.Empty;
            string temp = string.Empty;

            DynamicObject customFilter = RptParam.FilterParameter.CustomFilter;
            //被库存核对表调用时，用核对表传来的参数，在此进行替换
            if (ParentReportCustomerFilter != null)
                customFilter = ParentReportCustomerFilter;

            // comm always starts with the org condition, which begins with a space. Every later
            // condition is joined as " \n AND (...)", so the result is one conjunction.
            comm = string.Format(@" {0} IN({1}) ", FFullStockOrgId, stkOrgFilter);
            // 物料过滤条件
            temp = GetDynamicObjectFilter(FMaterialId, (DynamicObject)customFilter["BeginMaterialId"], (DynamicObject)customFilter["EndMaterialId"]);
            mtrlFilter = temp;
            comm = JoinFilterString(comm, temp);

            // 仓库过滤条件
            temp = GetDynamicObjectFilter(FStockId, (DynamicObject)customFilter["BeginStockId"], (DynamicObject)customFilter["EndStockId"]);
            stkFilter = temp;
            comm = JoinFilterString(comm, temp);

            // 批号过滤条件
            if (customFilter["BeginLotNo_Text"] != null && customFilter["BeginLotNo_Text"].ToString().Trim().Length > 0)
            {
                temp = string.Format(" {0}>=N'{1}' ", FLotNo, customFilter["BeginLotNo_Text"].ToString().Replace("'", "''"));
                lotFilter = JoinFilterString(lotFilter, temp);
                comm = JoinFilterString(comm, temp);
            }
            if (customFilter["EndLotNo_Text"] != null && customFilter["EndLotNo_Text"].ToString().Trim().Length > 0)
            {
                temp = string.Format(" {0}<=N'{1}' ", FLotNo, customFilter["EndLotNo_Text"].ToString().Replace("'", "''"));
                lotFilter = JoinFilterString(lotFilter, temp);
                comm = JoinFilterString(comm, temp);
            }
            if ((customFilter["BeginLotNo_Text"] == null || customFilter["BeginLotNo_Text"].ToString().Trim().Length < 1)
                && (customFilter["EndLotNo_Text"] == null || customFilter["EndLotNo_Text"].ToString().Trim().Length < 1))
            {
                lotFilter = "";
            }

            // 单据状态
            if (customFilter["BillStatus"] != null && !string.IsNullOrWhiteSpace(customFilter["BillStatus"].ToString()))
            {
                temp = string.Format("{0} IN ('{1}')", FDocumnetStatus, customFilter["BillStatus"].ToString().Replace("'", "''").Replace(",", "','"));
                comm = JoinFilterString(comm, temp);
                billStatusFilter = temp;
            }

            //禁用物料
            if (!System.Convert.ToBoolean(customFilter["ShowForbidMaterial"]))
            {
                temp = string.Format("{0}='A'", FMaterialForbid);
                forbidFilter = temp;
                comm = JoinFilterString(comm, temp);
            }
            else
            {
                forbidFilter = "";
            }

            //内部交易出入库信息
            if (Kingdee.BOS.Util.DynamicObjectUtils.Contains(customFilter, "NoInnerTrans") && System.Convert.ToBoolean(customFilter["NoInnerTrans"]))
            {
                bnoInnerTrans = true;
            }
            else
            {
                bnoInnerTrans = false;
            }
            //仅作废单据不参与逻辑
            temp = string.Format(" TS.FCANCELSTATUS='A' ");
            comm = JoinFilterString(comm, temp);
            billStatusFilter = JoinFilterString(billStatusFilter, temp);

            //客户端传入追加过滤条件。（即时库存的月结余额追溯使用）
            if (!string.IsNullOrEmpty(extCustomerFilter))
            {
                comm = JoinFilterString(comm, extCustomerFilter);
            }

            comFilter = comm;

            // 时间过滤条件
            System.DateTime zqmindate = System.Convert.ToDateTime(customFilter["BeginDate"]);
            System.DateTime zqmaxdate = zqmindate;
            string zqdateto = GetKsqlDatetime(Kingdee.BOS.Util.DateTimeFormatUtils.EndDateTimeOfDay(System.Convert.ToDateTime(customFilter["EndDate"])));

            var dtsb = new System.Text.StringBuilder();
            bool recompute = false;
            // An org whose opening date is after BeginDate starts its range at its opening date;
            // the others start at BeginDate. Example: BeginDate on the 1st, org 100 opened on the
            // 5th, org 200 opened earlier gives ( TS.FDATE>=5th AND ... AND TS.FSTOCKORGID=100 )
            // OR ( TS.FDATE>=1st AND ... AND TS.FSTOCKORGID=200 ).
            if (IncludeQcData)
            {
                foreach (long orgid in dctOrgDate.Keys)
                {
                    if (dctOrgDate[orgid] > zqmaxdate)
                    {
                        zqmindate = dctOrgDate[orgid];
                        recompute = true;
                    }
                    else
                    {
                        zqmindate = zqmaxdate;
                    }
                    if (dtsb.Length > 0)
                    {
                        dtsb.Append(" OR ");
                    }
                    // An EndDate whose day end reaches the start of DateTime.MaxValue's day counts
                    // as open-ended, so no upper bound is written.
                    if (Kingdee.BOS.Util.DateTimeFormatUtils.EndDateTimeOfDay(System.Convert.ToDateTime(customFilter["EndDate"])) >= Kingdee.BOS.Util.DateTimeFormatUtils.BeginDateTimeOfDay(System.DateTime.MaxValue))
                    {
                        dtsb.AppendFormat(@" ( {0}>={1}  AND {2}={3} ) ", FFullDate,
                            GetKsqlDatetime(Kingdee.BOS.Util.DateTimeFormatUtils.BeginDateTimeOfDay(zqmindate)), FFullStockOrgId, orgid);
                    }
                    else
                    {
                        dtsb.AppendFormat(@" ( {0}>={1} AND {0}<={2} AND {3}={4} ) ", FFullDate,
                            GetKsqlDatetime(Kingdee.BOS.Util.DateTimeFormatUtils.BeginDateTimeOfDay(zqmindate)), zqdateto, FFullStockOrgId, orgid);
                    }
                }
            }
            // The per-org OR list is used only when at least one org opened after BeginDate, and
            // then orgs missing from dctOrgDate match none of its clauses. Otherwise one range,
            // from BeginDate's day start to EndDate's day end, applies to all orgs.
            if (recompute)
            {
                qzDateFilter = string.Format(@" ( {0} ) ", dtsb);
            }
            else
            {
                if (Kingdee.BOS.Util.DateTimeFormatUtils.EndDateTimeOfDay(System.Convert.ToDateTime(customFilter["EndDate"])) >= Kingdee.BOS.Util.DateTimeFormatUtils.BeginDateTimeOfDay(System.DateTime.MaxValue))
                {
                    qzDateFilter = string.Format(@" {0}>={1} ", FFullDate,
                        GetKsqlDatetime(Kingdee.BOS.Util.DateTimeFormatUtils.BeginDateTimeOfDay(System.Convert.ToDateTime(customFilter["BeginDate"]))));
                }
                else
                {
                    qzDateFilter = string.Format(@" {0}>={1} AND {0}<={2} ", FFullDate,
                        GetKsqlDatetime(Kingdee.BOS.Util.DateTimeFormatUtils.BeginDateTimeOfDay(System.Convert.ToDateTime(customFilter["BeginDate"]))), zqdateto);
                }
            }
        }

        /// <summary>
        /// 获取全量流水语句集合
        /// </summary>
        /// <param name="lstSql">语句集合</param>
        public virtual void GetFullSql(List<SqlObject> lstSql)
        {
        }

        protected virtual void LinkMaterialTable(System.Text.StringBuilder sb)
        {
            if (FilterIncludeMaterial())
            {
                sb.AppendLine(@" INNER JOIN T_BD_MATERIAL TM ON TSE.FMATERIALID=TM.FMATERIALID ");
            }
            // When the report is opened from STK_Account or HS_AccountOpenClose with a
            // SourceBillId, rows are limited to the distinct materials listed in
            // T_STK_INVMINUSCHECKRESULT under that FTRANSID; quotes in the ID are doubled.
            if (OpParameter != null && OpParameter.ContainsKey("SourceBillFormId"))
            {
                if (Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(OpParameter["SourceBillFormId"].ToString(), "STK_Account")
                    || Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(OpParameter["SourceBillFormId"].ToString(), "HS_AccountOpenClose"))
                {
                    if (OpParameter.ContainsKey("SourceBillId") && !string.IsNullOrEmpty(OpParameter["SourceBillId"].ToString()))
                    {
                        sb.AppendLine($@" INNER JOIN (SELECT DISTINCT FMATERIALID FROM T_STK_INVMINUSCHECKRESULT WHERE FTRANSID = '{OpParameter["SourceBillId"].ToString().Replace("'", "''")}') TMINC ON TSE.FMATERIALID=TMINC.FMATERIALID  "); //财务月结表追溯数据
                    }
                }
            }
        }

        protected void LinkStockTable(System.Text.StringBuilder sb)
        {
            if (FilterIncludeStock())
            {
                sb.AppendLine(@" INNER JOIN T_BD_STOCK TBS ON TSE.FSTOCKID=TBS.FSTOCKID ");
            }
        }

        protected bool FilterIncludeMaterial()
        {
            // A join is added only when comFilter mentions its alias. comFilter begins with a
            // space, so requiring an index above 0 loses no match; any "TM." text, including text
            // in extCustomerFilter, counts.
            if (comFilter.IndexOf("TM.") > 0)
                return true;
            return false;
        }

        protected bool FilterIncludeStock()
        {
            // Same test for the stock alias; a stock range gives TBS.FNUMBER conditions and so
            // turns this on.
            if (comFilter.IndexOf("TBS.") > 0)
                return true;
            return false;
        }


        /// <summary>
        /// 按控件的KEY获取动态对象的值
        /// </summary>
        /// <param name="dy"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        protected string GetDataByKey(DynamicObject dy, string key)
        {
            // Returns the value's text, or empty when the object or the value is null or the text
            // is only whitespace; callers test Length > 0.
            if (dy != null && dy[key] != null && !string.IsNullOrWhiteSpace(dy[key].ToString()))
                return dy[key].ToString();
            return string.Empty;
        }

        /// <summary>
        /// 组织between范围过滤条件
        /// </summary>
        /// <param name="filterKey"></param>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        protected string GetDynamicObjectFilter(string filterKey, DynamicObject from, DynamicObject to)
        {
            // Builds an inclusive code range where either side may be missing; for example, M001
            // to M099 on TM.FNUMBER gives TM.FNUMBER>=N'M001' \n AND (TM.FNUMBER<=N'M099'). With
            // both sides missing the result is empty, and JoinFilterString then skips it.
            string filter = string.Empty;
            if (GetDataByKey(from, "Number").Length > 0)
            {
                filter = string.Format("{0}>=N'{1}'", filterKey, from["Number"].ToString().Replace("'", "''"));
            }
            if (GetDataByKey(to, "Number").Length > 0)
            {
                filter = JoinFilterString(filter, string.Format("{0}<=N'{1}'", filterKey, to["Number"].ToString().Replace("'", "''")));
            }
            return filter;
        }

        protected string JoinFilterString(string filter1, string filter2)
        {
            //根据filter1的值，分类处理
            #region
            if (Kingdee.BOS.Util.StringUtils.IsEmpty(filter1))
            {
                return filter2;
            }

            if (Kingdee.BOS.Util.StringUtils.IsEmpty(filter2))
            {
                return filter1;
            }

            return string.Format("{0} \n AND ({1})", filter1, filter2);
            #endregion

        }

        /// <summary>
        ///返回mssql的时间格式，小括号或大括号版（用于替换sql语句中的时间条件字段）
        /// </summary>
        /// <param name="dateTime">时间类型</param>
        /// <returns>格式化的字符串</returns>
        protected string GetKsqlDatetime(System.DateTime dateTime, bool isShortDate = false)
        {
            // The default form is an ODBC timestamp escape with time, {ts 'yyyy-MM-dd HH:mm:ss'};
            // isShortDate gives a plain quoted yyyy-MM-dd string with no time.
            if (isShortDate)
            {
                return "'" + dateTime.ToString("yyyy-MM-dd") + "'";
            }
            //返回mssql的时间格式，小括号或大括号
            return "{ts '" + dateTime.ToString("yyyy-MM-dd HH:mm:ss") + "'}";
        }
    }
}
