/*
 * Builds a stock-count difference report from count-input bills and their entries. GetList creates
 * a temporary full-column table and fills it with the entry rows that show a gain or a loss. It
 * then deletes the rows that fail the user's extra filter, rounds the storage-unit quantities, and
 * returns the distinct stock organization rows (and owner rows, when the filter asks for them)
 * that become report pages. For each page, BuilderReportSqlAndTempTable copies that page's rows
 * into the table the framework supplies, and GetReportData then fills in auxiliary property and
 * stock location text. The full table name, the split-by-owner flag and the names of the helper
 * tables are state shared across these calls, so GetList must run before page building, and
 * DropTempTable clears all of them.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.BD.Contracts;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.SCM.App;
using System;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Transactions;

namespace IxbeNo.SCM.App.Stock.Report
{
    /// <summary>
    /// 库存盘点差异报告
    /// </summary>
    [Description("库存盘点差异报告服务端插件")]
    public class StkCountDiffRpt : Kingdee.BOS.Contracts.Report.SysReportBaseService
    {
        /// <summary>
        /// 全列报表数据
        /// </summary>
        private string _fullTableName = "";

        /// <summary>
        /// 辅助属性数据集合
        /// </summary>
        protected Dictionary<long, DynamicObject> auxPropDatas = new Dictionary<long, DynamicObject>();

        /// <summary>
        /// 临时辅助属性表名，该表在过滤列名中包含辅助属性时使用
        /// </summary>
        protected string tempAuxTableName = string.Empty;

        /// <summary>
        /// 是否刷新报表
        /// </summary>
        private bool _isRefresh = false;

        /// <summary>
        /// When true, each stock-location flex dimension in FSTOCKLOC is prefixed with its
        /// localized dimension name and a colon. A derived class can override this to false, and
        /// then the raw flex key is used as the prefix instead, with no colon.
        /// </summary>
        protected virtual bool IsShowStockLocFlexItemName
        {
            get
            {
                return true;
            }
        }

        #region 报表ListView初始化
        /// <summary>
        /// Sets up the report once: group summary is turned on, and the four column names tell the
        /// framework which columns identify each row's source bill. FillReportQueryData must keep
        /// producing FFORMID, FBILLID, FBILLTYPE and FBILLNO under exactly these names.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // Group summary works together with GetSummaryColumnInfo and the per-unit precision
            // bindings that SetDecimalControl registers.
            base.ReportProperty.IsGroupSummary = true;
            base.ReportProperty.ReportType = ReportType.REPORTTYPE_MOVE;

            base.ReportProperty.FormIdFieldName = "FFORMID";
            base.ReportProperty.BillKeyFieldName = "FBILLID";
            base.ReportProperty.BillTypeFieldName = "FBILLTYPE";
            base.ReportProperty.PrimaryKeyFieldName = "FBILLNO";
            //列设置可用
            base.ReportProperty.IsUIDesignerColumns = true;

            // Display substitution and decimal control both refer to column names produced later
            // by FillReportQueryData, so renaming a column there means updating these two methods
            // as well.
            SetDspInsteadColumns();
            SetDecimalControl();
        }

        #endregion

        /// <summary>
        /// 取得报表数据
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override System.Data.DataTable GetList(IRptParams filter)
        {
            // SetSourceFormRptFilter may rewrite this custom filter object in place, so the reads
            // further down see the rewritten values when the report is opened with bill ids.
            DynamicObject dyFilter = filter.FilterParameter.CustomFilter;
            this._isRefresh = filter.IsRefresh;
            #region 业务单据盘点差异报告拉式调入
            // The report runs in join mode when it is opened with an OpenParameter dictionary that
            // carries InputBillIds. The `as` cast leaves openParameter null for any other value
            // type, and the normal filter-driven path is then used.
            Dictionary<string, object> openParameter = (filter.CustomParams["OpenParameter"] as Dictionary<string, object>);
            bool isJoin = false;
            string joinBillIds = "";
            if (openParameter != null)
            {
                // 获取业务单据Id
                object value = null;
                openParameter.TryGetValue("InputBillIds", out value);
                // Only numeric comma-separated tokens survive, e.g. "12, x,34" becomes "12,34". If
                // no token is numeric the string is empty and join mode stays off.
                joinBillIds = value == null ? "" : GetSafeIdString(value.ToString());
                isJoin = !string.IsNullOrWhiteSpace(joinBillIds);

                // In join mode the custom filter is replaced with the bills' stock organizations,
                // and every range and extra filter is cleared.
                if (isJoin)
                {
                    // 设置过滤条件
                    SetSourceFormRptFilter(filter, joinBillIds);
                }
            }

            // Without bill ids a stock organization is required. Returning null here happens
            // before any temporary table exists, so DropTempTable has nothing of this report's own
            // to remove.
            if (!isJoin)
            {
                // 没有盘点库存组织
                if (dyFilter["StockOrgId"] == null || string.IsNullOrWhiteSpace(dyFilter["StockOrgId"].ToString()))
                {
                    return null;
                }
            }
            #endregion

            // The order of these steps matters: the table must exist before SetFullData inserts
            // into it, the user filter deletes rows before the storage quantities are rounded, and
            // the page list below reads the finished table.
            CreateFullTbl();
            // 填充全列数据
            SetFullData(filter, isJoin, joinBillIds);
            // 删除无用数据
            DeleteNoUseData(filter);
            //换算盘点数量、账存数量为FUNITPRE精度
            CalStockUnitQty();
            string pageFieldSQL = GetListPageFieldSql();
            // The flag is kept in a field because GetReportTitles and FillReportQueryData must
            // split pages the same way this list does.
            this.isSplitPageByOwner = Convert.ToBoolean(dyFilter["SplitPageByOwner"]);
            if (!this.isSplitPageByOwner)
            {
                // Without owner splitting, the owner columns become constant placeholders, so
                // DISTINCT collapses to one row per stock organization.
                pageFieldSQL = "FSTOCKORGID,FSTOCKORGNUMBER,FSTOCKORGNAME,0 AS FOWNERTYPEID,'' AS  FOWNERTYPENAME,0 AS FOWNERID,'' AS FOWNERNAME";
            }
            // GetReportTitles and FillReportQueryData read exactly these columns back from
            // CacheDataList rows, using filter.CurrentPosition as the index.
            string listSql = string.Format(" SELECT DISTINCT {0} FROM {1} ORDER BY FSTOCKORGNUMBER ", pageFieldSQL, this._fullTableName);
            DataTable dt = DBUtils.ExecuteDataSet(this.Context, listSql).Tables[0];
            return dt;
        }
       
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // Each page's rows come from the full table built in GetList. The per-page filter is
            // applied inside FillReportQueryData.
            FillReportQueryData(filter, tableName);
        }
        
        /// <summary>
        /// 取得动态生成后的数据
        /// </summary>
        /// <param name="tablename"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        protected override DataTable GetReportData(string tablename, IRptParams filter)
        {
            // FillReportQueryData fills FAUXPROP with placeholder text. This loop replaces it, and
            // FSTOCKLOC, with resolved display text.
            DataTable dt = base.GetReportData(tablename, filter);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // 辅助属性
                if (dt.Rows[i]["FAUXPROPID"] != DBNull.Value && Convert.ToInt64(dt.Rows[i]["FAUXPROPID"]) > 0)
                {
                    dt.Rows[i]["FAUXPROP"] = RptCommon.GetAuxPropExtValues(this.Context, this.flexMetadata, this.iserver, ref this.auxPropValues, ref this.auxPropDatas, Convert.ToInt64(dt.Rows[i]["FAUXPROPID"]));
                }
                // Stock location text is rebuilt in the same way, using its own metadata and its
                // own dictionaries.
                if (dt.Rows[i]["FSTOCKLOCID"] != DBNull.Value && Convert.ToInt64(dt.Rows[i]["FSTOCKLOCID"]) > 0)
                {
                    dt.Rows[i]["FSTOCKLOC"] = RptCommon.GetStockLocExtValues(this.Context, this.flexStockLocMetadata, this.iserver, ref this.stockLocValues, ref this.stockLocDatas, Convert.ToInt64(dt.Rows[i]["FSTOCKLOCID"]));
                }
            }
            return dt;
        }

        #region 报表标题
        /// <summary>
        /// The stock organization title comes from the filter when there are no page rows yet, and
        /// from the current page row once pages exist. The bill number, material and warehouse
        /// range titles are always taken from the filter.
        /// </summary>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            ReportTitles result = new ReportTitles();
            DynamicObject dyFilter = filter.FilterParameter.CustomFilter;
            if (this.CacheDataList == null || this.CacheDataList.Count == 0)
            {
                string stockOrgIdStr = Convert.ToString(dyFilter["StockOrgId"]);
                if (string.IsNullOrEmpty(stockOrgIdStr))
                {
                    result.AddTitle("FStockOrg", "");
                }
                else
                {
                    List<SelectorItemInfo> fields = new List<SelectorItemInfo>();
                    fields.Add(new SelectorItemInfo("FORGID"));
                    fields.Add(new SelectorItemInfo("FNUMBER"));
                    fields.Add(new SelectorItemInfo("FNAME"));

                    // StockOrgId can be a comma list, since join mode stores every bill's
                    // organization there. The ids are reduced to numeric tokens before they go
                    // into the IN clause.
                    String orgFilterStr = String.Format(" FORGID IN ({0}) ", GetSafeIdString(stockOrgIdStr));
                    QueryBuilderParemeter para = new QueryBuilderParemeter() { FormId = "ORG_Organizations", SelectItems = fields, FilterClauseWihtKey = orgFilterStr };
                    IQueryService queryService = Kingdee.BOS.Contracts.ServiceFactory.GetService<IQueryService>(this.Context);
                    DynamicObjectCollection stockOrgObjs = queryService.GetDynamicObjectCollection(this.Context, para);
                    // Only the first organization the query returns is shown; the loop breaks
                    // right after adding it.
                    foreach (DynamicObject stockOrg in stockOrgObjs)
                    {
                        // Convert.ToString lets a missing name show as empty text rather than
                        // failing.
                        result.AddTitle("FStockOrg", string.Format("{0}({1})", stockOrg["FNUMBER"].ToString(), Convert.ToString(stockOrg["FNAME"])));
                        break;
                    }
                }
            }
            else
            {
                // CurrentPosition picks the page row produced by GetList's DISTINCT query.
                DataRow dr = this.CacheDataList[filter.CurrentPosition];
                // 盘点库存组织
                result.AddTitle("FStockOrg", string.Format("{0}({1})", dr["FStockOrgNumber"].ToString(), dr["FStockOrgName"].ToString()));
                // The owner titles stay blank unless pages are split by owner, because the page
                // rows hold only placeholder owner values in that case.
                string ownerTypeTitle = this.isSplitPageByOwner ? dr["FOWNERTYPENAME"].ToString() : "";
                string ownerTitle = this.isSplitPageByOwner ? dr["FOWNERNAME"].ToString() : "";
                result.AddTitle("FOwnerType", ownerTypeTitle);
                result.AddTitle("FOwner", ownerTitle);
                result.AddTitle("FSTOCKORGID", dr["FSTOCKORGID"].ToString());
            }

            // 盘点单单据编号
            string beginInputNoStr = dyFilter["InputNo"] == null ? "" : dyFilter["InputNo"].ToString();
            string endInputNoStr = dyFilter["EndInputNo"] == null ? "" : dyFilter["EndInputNo"].ToString();
            result.AddTitle("FInputScope", this.GetTitleScrope(beginInputNoStr, endInputNoStr));

            // 物料
            result.AddTitle("FMaterialScope", this.GetTitleScrope(dyFilter["BeginMaterialId"] as DynamicObject, dyFilter["EndMaterialId"] as DynamicObject));
            // 仓库
            result.AddTitle("FStockScope", this.GetTitleScrope(dyFilter["BeginStockId"] as DynamicObject, dyFilter["EndStockId"] as DynamicObject));

            return result;
        }
        #endregion 报表标题

        /// <summary>
        /// 报表合计列,需根据基础资料配置单据是否启用库存状态合计
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // Every quantity column, in storage, base and secondary units, is summed. Each sum is
            // displayed at the precision that SetDecimalControl binds to its unit.
            return new List<SummaryField>() {
                new SummaryField("FAccountQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FActQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FLossQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FGainQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FBaseAccountQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FBaseActQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FBaseLossQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FBaseGainQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FSecAccountQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FSecActQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FSecLossQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FSecGainQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM) 
            };
        }

        /// <summary>
        /// The base tables are dropped first. Each name field is then reset to empty once it has
        /// been queued, so a repeated call does not try to drop the same table again.
        /// </summary>
        public override void DropTempTable()
        {
            base.DropTempTable();
            // 临时表集合
            List<string> tableNameList = new List<string>();

            // 全列临时表，必须删除
            if (!string.IsNullOrWhiteSpace(this._fullTableName))
            {
                // The full table is always created by GetList once it gets past the stock
                // organization check.
                tableNameList.Add(this._fullTableName);
                this._fullTableName = "";
            }
            // 辅助属性临时表，必须删除
            if (!string.IsNullOrWhiteSpace(this.tempAuxTableName))
            {
                // The auxiliary property and stock location tables exist only when DeleteNoUseData
                // found those columns in the extra filter.
                tableNameList.Add(this.tempAuxTableName);
                this.tempAuxTableName = "";
            }
            // 仓位临时表，必须删除
            if (!string.IsNullOrWhiteSpace(this.tempStockLocTableName))
            {
                tableNameList.Add(this.tempStockLocTableName);
                this.tempStockLocTableName = "";
            }
            // 删除临时表数据。
            if (tableNameList.Count > 0)
            {
                // All names are dropped in one call, and the HashSet removes any duplicate names.
                ITemporaryTableService service = ServiceHelper.GetService<ITemporaryTableService>();
                service.DropTable(this.Context, new HashSet<string>(tableNameList));
            }

        }

        #region 报表全列数据处理
        /// <summary>
        /// 创建全列临时表
        /// </summary>
        private void CreateFullTbl()
        {
            // A fresh temporary name is taken on every GetList call, so each refresh builds a new
            // full table.
            IDBService dbService = Kingdee.BOS.App.ServiceHelper.GetService<IDBService>();
            //汇总排序的字段必须创建，否则会报错
            this._fullTableName = dbService.CreateTemporaryTableName(this.Context);

            // Text column defaults and ISNULL fallbacks use this value throughout the file: a
            // single space, or empty on Oracle.
            string lineBreak = this.Context.DatabaseType == DatabaseType.Oracle ? "" : " ";//Oracle表创建不支持换行
            // Most columns are NOT NULL with defaults. FSTOCKLOC and the two count-error columns
            // are nullable, so FillReportQueryData wraps the error columns in ISNULL. The quantity
            // columns use DECIMAL(23,10) so that unit conversion keeps its fractional digits until
            // CalStockUnitQty rounds them.
            string fullTblSql = string.Format(@" CREATE TABLE {0} ( 
FGUID                   VARCHAR(36) NOT NULL DEFAULT('{1}'),
FINPUTBILLNO            NVARCHAR(255) NOT NULL DEFAULT('{1}'),
FBILLID                 INT NOT NULL DEFAULT(0),
FBILLTYPE               VARCHAR(36) NOT NULL DEFAULT('{1}'), 
FSTOCKORGID             INT NOT NULL DEFAULT(0), 
FSTOCKORGNUMBER         NVARCHAR(255) NOT NULL DEFAULT('{1}'),
FSTOCKORGNAME           NVARCHAR(255) NOT NULL DEFAULT('{1}'),
FOWNERTYPEID            VARCHAR(36) NOT NULL DEFAULT('{1}'), 
FOWNERTYPENAME          NVARCHAR(255) NOT NULL DEFAULT('{1}'),
FOWNERID                INT NOT  NULL DEFAULT(0),   
FOWNERNUMBER            NVARCHAR(255) NOT NULL DEFAULT('{1}'),
FOWNERNAME              NVARCHAR(255) NOT NULL DEFAULT('{1}'),
FKEEPERTYPEID           VARCHAR(36) NOT NULL DEFAULT('{1}'), 
FKEEPERID               INT NOT NULL DEFAULT(0), 
FKEEPERNUMBER           NVARCHAR(255) NOT NULL DEFAULT('{1}'),
FKEEPERNAME             NVARCHAR(255) NOT NULL DEFAULT('{1}'),
FACCOUNTDATE            DATETIME  NULL,
FSTOCKID                INT NOT NULL DEFAULT(0),
FSTOCKNUMBER            NVARCHAR(255) NOT NULL DEFAULT('{1}'),
FSTOCKNAME              NVARCHAR(255) NOT NULL DEFAULT('{1}'),
FSTOCKLOCID             INT NOT NULL DEFAULT(0),
FSTOCKLOC               NVARCHAR(1000),
FMATERIALID             INT NOT  NULL DEFAULT(0), 
FMATERIALNUMBER         NVARCHAR(255) NOT NULL DEFAULT('{1}'),
FMATERIALNAME           NVARCHAR(255) NOT NULL DEFAULT('{1}'),
FMATERIALMODEL          NVARCHAR(510) NOT NULL DEFAULT('{1}'),
FMATERIALTYPEID         INT NOT  NULL DEFAULT(0), 
FMATERIALTYPENAME       NVARCHAR(255) NOT NULL DEFAULT('{1}'),
FMATERIALGROUP_FNUMBER  NVARCHAR(255) NOT NULL DEFAULT('{1}'),
FMATERIALGROUP          NVARCHAR(255) NOT NULL DEFAULT('{1}'),
FLOTNO                  NVARCHAR(255) NOT NULL DEFAULT('{1}'),
FAUXPROPID              INT NOT NULL DEFAULT(0), 
FPRODUCEDATE            DATETIME  NULL, 
FEXPIRYDATE             DATETIME  NULL, 
FSTOCKSTATUSID          INT NOT NULL DEFAULT(0), 
FSTOCKSTATUSNAME        NVARCHAR(255) NOT NULL DEFAULT('{1}'),
FBOMID                  INT NOT NULL DEFAULT(0), 
FBOMNO                  NVARCHAR(100) NOT NULL DEFAULT('{1}'), 
FMTONO                  NVARCHAR(255) NOT NULL DEFAULT('{1}'),
FUNITID                 INT NOT NULL DEFAULT(0), 
FUNITNAME               NVARCHAR(100) NOT NULL DEFAULT('{1}'),
FUNITPRE                INT NOT NULL DEFAULT(0), 
FROUNDTYPE              VARCHAR(36) NOT NULL DEFAULT('{1}'), 
FACCOUNTQTY             DECIMAL(23,10) NOT NULL DEFAULT(0), 
FACTQTY                 DECIMAL(23,10) NOT NULL DEFAULT(0), 
FLOSSQTY                DECIMAL(23,10) NOT NULL DEFAULT(0), 
FGAINQTY                DECIMAL(23,10) NOT NULL DEFAULT(0), 
FBASEUNITID             INT NOT NULL DEFAULT(0), 
FBASEUNITNAME           NVARCHAR(100) NOT NULL DEFAULT('{1}'),
FBASEUNITPRE            INT NOT NULL DEFAULT(0), 
FBASEACCOUNTQTY         DECIMAL(23,10) NOT NULL DEFAULT(0), 
FBASEACTQTY             DECIMAL(23,10) NOT NULL DEFAULT(0), 
FBASELOSSQTY            DECIMAL(23,10) NOT NULL DEFAULT(0), 
FBASEGAINQTY            DECIMAL(23,10) NOT NULL DEFAULT(0), 
FSECUNITID              INT NOT NULL DEFAULT(0), 
FSECUNITNAME            NVARCHAR(100) NOT NULL DEFAULT('{1}'),
FSECUNITPRE             INT NOT NULL DEFAULT(0), 
FSECACCOUNTQTY          DECIMAL(23,10) NOT NULL DEFAULT(0), 
FSECACTQTY              DECIMAL(23,10) NOT NULL DEFAULT(0), 
FSECLOSSQTY             DECIMAL(23,10) NOT NULL DEFAULT(0), 
FSECGAINQTY             DECIMAL(23,10) NOT NULL DEFAULT(0),
FCOUNTERROR             DECIMAL(19,6),
FSECCOUNTERROR          DECIMAL(19,6),
FNOTE                   NVARCHAR(255) NOT NULL DEFAULT('{1}')
 ) ", this._fullTableName, lineBreak);
            // The Suppress scope runs the CREATE TABLE outside any ambient transaction the caller
            // may have opened.
            using (KDTransactionScope tran = new KDTransactionScope(TransactionScopeOption.Suppress))
            {
                DBUtils.Execute(this.Context, fullTblSql);
                tran.Complete();
            }
        }

        /// <summary>
        /// 设置全列数据
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="isJoin"></param>
        /// <param name="joinBillIds"></param>
        private void SetFullData(IRptParams filter, bool isJoin, string joinBillIds)
        {
            // Builds the WHERE clause as SQL text. The literal filters use named parameters
            // collected in paras, while id lists are inlined after they have been reduced to
            // numeric tokens.
            StringBuilder innerFilter = new StringBuilder();
            List<SqlParam> paras = new List<SqlParam>();
            // 调入过滤条件为盘点单Id
            if (isJoin && !string.IsNullOrWhiteSpace(joinBillIds))
            {
                // A single bill id uses equality and a list uses IN. Join mode guarantees the
                // string is non-empty here.
                if (joinBillIds.Contains(","))
                {
                    innerFilter.AppendFormat(" WHERE T1.FID IN ({0}) ", joinBillIds);
                }
                else
                {
                    innerFilter.AppendFormat(" WHERE T1.FID = {0} ", joinBillIds);
                }
            }

            DynamicObject dyFilter = filter.FilterParameter.CustomFilter;
            string strInput = "";

            // Both branches keep only entries with a positive gain or loss in base or secondary
            // units, so entries with no difference never reach the report. In join mode the WHERE
            // clause was already opened by the bill id clause, so this condition is appended with
            // AND.
            if (isJoin)
            {
                innerFilter.Append(" AND (T2.FBASEGAINQTY > 0 OR T2.FBASELOSSQTY > 0 OR T2.FSECGAINQTY > 0 OR T2.FSECLOSSQTY > 0) ");
            }
            else
            {
                string strStockOrg = "";
                // In join mode this value came from SetSourceFormRptFilter; otherwise it is the
                // user's organization selection. Either way, only numeric ids remain.
                strInput = GetSafeIdString(dyFilter["StockOrgId"].ToString());
                if (strInput.Contains(","))
                {
                    strStockOrg = string.Format(" T1.FSTOCKORGID IN ({0}) AND (T2.FBASEGAINQTY > 0 OR T2.FBASELOSSQTY > 0 OR T2.FSECGAINQTY > 0 OR T2.FSECLOSSQTY > 0) ", strInput);
                }
                else
                {
                    strStockOrg = string.Format(" T1.FSTOCKORGID = {0} AND (T2.FBASEGAINQTY > 0 OR T2.FBASELOSSQTY > 0 OR T2.FSECGAINQTY > 0 OR T2.FSECLOSSQTY > 0) ", strInput);
                }
                innerFilter.AppendFormat(" WHERE {0} ", strStockOrg);
            }

            // 盘点单单据编号
            strInput = dyFilter["InputNo"] == null ? "" : dyFilter["InputNo"].ToString();
            if (!string.IsNullOrWhiteSpace(strInput))
            {
                innerFilter.Append(" AND T1.FBILLNO >= @BegBillNo ");
                paras.Add(new SqlParam("@BegBillNo", DbType.String, strInput));
            }
            strInput = dyFilter["EndInputNo"] == null ? "" : dyFilter["EndInputNo"].ToString();
            if (!string.IsNullOrWhiteSpace(strInput))
            {
                innerFilter.Append(" AND T1.FBILLNO <= @EndBillNo ");
                paras.Add(new SqlParam("@EndBillNo", DbType.String, strInput));
            }

            // 物料
            strInput = this.GetBaseDateNumber(dyFilter["BeginMaterialId"] as DynamicObject);
            if (!string.IsNullOrWhiteSpace(strInput))
            {
                innerFilter.Append(" AND TM.FNUMBER >= @BegMatNo ");
                paras.Add(new SqlParam("@BegMatNo", DbType.String, strInput));
            }
            strInput = this.GetBaseDateNumber(dyFilter["EndMaterialId"] as DynamicObject);
            if (!string.IsNullOrWhiteSpace(strInput))
            {
                innerFilter.Append(" AND TM.FNUMBER <= @EndMatNo ");
                paras.Add(new SqlParam("@EndMatNo", DbType.String, strInput));
            }

            // 是否显示禁用物料
            if (!Convert.ToBoolean(dyFilter["ShowForbidMaterial"]))
            {
                innerFilter.Append(" AND TM.FFORBIDSTATUS = @ForbidMat ");
                paras.Add(new SqlParam("@ForbidMat", DbType.String, "A"));
            }

            // 仓库
            strInput = this.GetBaseDateNumber(dyFilter["BeginStockId"] as DynamicObject);
            if (!string.IsNullOrWhiteSpace(strInput))
            {
                innerFilter.Append(" AND TK.FNUMBER >= @BegStkNo ");
                paras.Add(new SqlParam("@BegStkNo", DbType.String, strInput));
            }
            strInput = this.GetBaseDateNumber(dyFilter["EndStockId"] as DynamicObject);
            if (!string.IsNullOrWhiteSpace(strInput))
            {
                innerFilter.Append(" AND TK.FNUMBER <= @EndStkNo ");
                paras.Add(new SqlParam("@EndStkNo", DbType.String, strInput));
            }

            // 过滤单据状态
            if (!isJoin && dyFilter["BillStatus"] != null && !string.IsNullOrWhiteSpace(dyFilter["BillStatus"].ToString()))
            {
                innerFilter.AppendFormat(" AND T1.FDOCUMENTSTATUS IN ('{0}') ", dyFilter["BillStatus"].ToString().Replace("'", "''").Replace(",", "','"));
            }
            List<BaseDataTempTable> baseDataTempTables = filter.BaseDataTempTable;
            IBDCommonService bDCommonService = IxbeNo.BD.Contracts.ServiceFactory.GetService<IBDCommonService>(this.Context);
            // The returned isolation clause refers to T2.FID. In this query T2 is the count entry
            // table, whose FID is the bill id, so the reference is redirected to the entry's BOM
            // id column.
            string dataFilterStr = bDCommonService.GetBaseDataIsolationSql(this.Context, "T_BAS_RptDataRuleConfig", "STK_StkCountDiffRpt", baseDataTempTables);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(dataFilterStr))
            {
                dataFilterStr = dataFilterStr.Replace("T2.FID", "T2.FBOMID");
                innerFilter.AppendLine(dataFilterStr);
            }
            // Each active flex dimension key gets a LEFT JOIN aliased V followed by the key,
            // matched on the column of that name in the stock location detail row. Each key also
            // contributes a piece of the FSTOCKLOC expression: for a dimension named "Row" with
            // value "R1" the piece is "Row:R1;", and it is empty when the dimension has no value.
            Dictionary<string, string> flexValues = this.GetFlexValues(this.Context);
            StringBuilder flexjoinStr = new StringBuilder();
            List<string> flexFieldList = new List<string>();
            // Every localized join in this method uses the current user's LCID, so names appear in
            // the user's language.
            int localeId = this.Context.UserLocale.LCID;
            foreach (string key in flexValues.Keys)
            {
                flexjoinStr.AppendLine().AppendFormat(@"
                                                            LEFT JOIN T_BAS_FLEXVALUESENTRY_L AS V{0} 
                                                            ON FVD.{0}=V{0}.FENTRYID AND V{0}.FLOCALEID = {1}", key, localeId);
                if (this.IsShowStockLocFlexItemName)
                {
                    flexFieldList.Add(string.Format(@" (CASE WHEN V{1}.FNAME IS NOT NULL THEN N'{0}:'|| CONVERT(NVARCHAR(100),V{1}.FNAME) || N';' ELSE N'' END) ",
                                                flexValues[key], key));
                }
                else
                {
                    flexFieldList.Add(string.Format(@" (CASE WHEN V{0}.FNAME IS NOT NULL THEN N'{0}'|| CONVERT(NVARCHAR(100),V{0}.FNAME) || N';' ELSE N'' END) ",
                                                key));
                }
            }

            string lineBreak = this.Context.DatabaseType == DatabaseType.Oracle ? "" : " ";//Oracle表创建不支持换行
            // Placeholders: {0} is the table, {1} the text fallback, {2} to {4} the localized
            // owner type labels, {5} the location expression, {6} the flex joins, {7} the WHERE
            // clause and {8} the locale. Storage quantity is the base quantity times FSTOREURNOM
            // divided by FSTOREURNUM. For example, base 24 with 1 and 12 gives 2. If either factor
            // is 0, the base quantity is copied unchanged.
            string groupSql = string.Format(@"INSERT INTO {0} (FGUID,FINPUTBILLNO,FBILLID,FBILLTYPE,FSTOCKORGID,FSTOCKORGNUMBER,FSTOCKORGNAME,
FOWNERTYPEID,FOWNERTYPENAME,FOWNERID,FOWNERNUMBER,FOWNERNAME,FKEEPERTYPEID,FKEEPERID,FKEEPERNUMBER,FKEEPERNAME,FACCOUNTDATE,
FSTOCKID,FSTOCKNUMBER,FSTOCKNAME,FSTOCKLOCID,FSTOCKLOC,FMATERIALID,FMATERIALNUMBER,FMATERIALNAME,FMATERIALMODEL,FMATERIALTYPEID,
FMATERIALTYPENAME,FMATERIALGROUP_FNUMBER,FMATERIALGROUP,FLOTNO,FAUXPROPID,FPRODUCEDATE,FEXPIRYDATE,FSTOCKSTATUSID,FSTOCKSTATUSNAME,FBOMID,FBOMNO,FMTONO,
FUNITID,FUNITNAME,FUNITPRE,FROUNDTYPE,FACCOUNTQTY,FACTQTY,FLOSSQTY,FGAINQTY,FBASEUNITID,FBASEUNITNAME,FBASEUNITPRE,FBASEACCOUNTQTY,
FBASEACTQTY,FBASELOSSQTY,FBASEGAINQTY,FSECUNITID,FSECUNITNAME,FSECUNITPRE,FSECACCOUNTQTY,FSECACTQTY,FSECLOSSQTY,FSECGAINQTY,FCOUNTERROR,FSECCOUNTERROR,FNOTE)
SELECT NEWID() AS FGUID,T1.FBILLNO AS FINPUTBILLNO,T1.FID AS FBILLID,T1.FBILLTYPEID AS FBILLTYPE,T1.FSTOCKORGID,
TG.FNUMBER AS FSTOCKORGNUMBER,ISNULL(TGL.FNAME, '{1}') AS FSTOCKORGNAME,T2.FOWNERTYPEID,
CASE WHEN T2.FOWNERTYPEID = 'BD_OwnerOrg' THEN N'{2}' WHEN T2.FOWNERTYPEID = 'BD_Supplier' THEN N'{3}' 
 WHEN T2.FOWNERTYPEID = 'BD_Customer' THEN N'{4}' ELSE N'{1}' END AS FOWNERTYPENAME,T2.FOWNERID,VO.FNUMBER AS FOWNERNUMBER,
ISNULL(VOL.FNAME, '{1}') AS FOWNERNAME,T2.FKEEPERTYPEID,T2.FKEEPERID,VK.FNUMBER AS FKEEPERNUMBER,
ISNULL(VKL.FNAME, '{1}') AS FKEEPERNAME,CASE WHEN T1.FSOURCE = '1' THEN T1.FBACKUPDATE ELSE T2.FGETBACKUPDATE END AS FACCOUNTDATE,
T2.FSTOCKID,TK.FNUMBER AS FSTOCKNUMBER,ISNULL(TKL.FNAME, '{1}') AS FSTOCKNAME,T2.FSTOCKLOCID, {5} AS FSTOCKLOC, T2.FMATERIALID,
TM.FNUMBER AS FMATERIALNUMBER,ISNULL(TML.FNAME, '{1}') AS FMATERIALNAME,ISNULL(TML.FSPECIFICATION, '{1}') AS FMATERIALMODEL,
ISNULL(TMB.FCATEGORYID, 0) AS FMATERIALTYPEID,ISNULL(TMCL.FNAME, '{1}') AS FMATERIALTYPENAME,
ISNULL(TMG.FNUMBER, '{1}') FMATERIALGROUP_FNUMBER,ISNULL(TMGL.FNAME, '{1}') AS FMATERIALGROUP,T2.FLOT_TEXT AS FLOTNO,T2.FAUXPROPID,T2.FPRODUCEDATE,T2.FEXPIRYDATE,
T2.FSTOCKSTATUSID,ISNULL(TSSL.FNAME, '{1}') AS FSTOCKSTATUSNAME,T2.FBOMID,ISNULL(TB.FNUMBER, '{1}') AS FBOMNO,T2.FMTONO,
ISNULL(TMS.FSTOREUNITID, 0) AS FUNITID,ISNULL(TUL.FNAME, '{1}') AS FUNITNAME,ISNULL(TU.FPRECISION, 0) AS FUNITPRE,TU.FROUNDTYPE,
CASE WHEN TMS.FSTOREURNUM=0 OR TMS.FSTOREURNOM=0 THEN T2.FBASEACCTQTY ELSE TO_DECIMAL(TO_DECIMAL(T2.FBASEACCTQTY*TMS.FSTOREURNOM,23, 10)/TMS.FSTOREURNUM,23,10) END AS FACCOUNTQTY,
CASE WHEN TMS.FSTOREURNUM=0 OR TMS.FSTOREURNOM=0 THEN T2.FBASECOUNTQTY ELSE TO_DECIMAL(TO_DECIMAL(T2.FBASECOUNTQTY*TMS.FSTOREURNOM,23, 10)/TMS.FSTOREURNUM,23,10) END AS FACTQTY,
CASE WHEN TMS.FSTOREURNUM=0 OR TMS.FSTOREURNOM=0 THEN T2.FBASELOSSQTY ELSE TO_DECIMAL(TO_DECIMAL(T2.FBASELOSSQTY*TMS.FSTOREURNOM,23, 10)/TMS.FSTOREURNUM,23,10) END AS FLOSSQTY,
CASE WHEN TMS.FSTOREURNUM=0 OR TMS.FSTOREURNOM=0 THEN T2.FBASEGAINQTY ELSE TO_DECIMAL(TO_DECIMAL(T2.FBASEGAINQTY*TMS.FSTOREURNOM,23, 10)/TMS.FSTOREURNUM,23,10) END AS FGAINQTY,
ISNULL(TMB.FBASEUNITID, 0) AS FBASEUNITID,
ISNULL(TUBL.FNAME,'{1}') AS FBASEUNITNAME,ISNULL(TUB.FPRECISION, 0) AS FBASEUNITPRE,T2.FBASEACCTQTY AS FBASEACCOUNTQTY,
T2.FBASECOUNTQTY AS FBASEACTQTY,T2.FBASELOSSQTY AS FBASELOSSQTY,T2.FBASEGAINQTY AS FBASEGAINQTY,
ISNULL(TMS.FAUXUNITID, 0) AS FSECUNITID,ISNULL(TUSL.FNAME, '{1}') AS FSECUNITNAME,ISNULL(TUS.FPRECISION, 0) AS FSECUNITPRE,
T2.FSECACCTQTY AS FSECACCOUNTQTY,T2.FSECCOUNTQTY AS FSECACTQTY,T2.FSECLOSSQTY AS FSECLOSSQTY,
T2.FSECGAINQTY AS FSECGAINQTY,T2.FCOUNTERROR,T2.FSECCOUNTERROR,ISNULL(T2.FNOTE,'{1}') AS FNOTE  
FROM T_STK_STKCOUNTINPUT T1 INNER JOIN T_STK_STKCOUNTINPUTENTRY T2 ON T1.FID = T2.FID 
INNER JOIN T_ORG_ORGANIZATIONS TG ON T1.FSTOCKORGID = TG.FORGID 
LEFT JOIN T_ORG_ORGANIZATIONS_L TGL ON T1.FSTOCKORGID = TGL.FORGID AND TGL.FLOCALEID = {8}
INNER JOIN V_ITEMCLASS_OWNER VO ON T2.FOWNERID = VO.FITEMID
LEFT JOIN V_ITEMCLASS_OWNER_L VOL ON VOL.FITEMID = VO.FITEMID AND VOL.FLOCALEID = {8}
INNER JOIN V_ITEMCLASS_KEEPER VK ON T2.FKEEPERID = VK.FITEMID
LEFT JOIN V_ITEMCLASS_KEEPER_L VKL ON VKL.FITEMID = VK.FITEMID AND VKL.FLOCALEID = {8}
INNER JOIN T_BD_STOCK TK ON TK.FSTOCKID = T2.FSTOCKID
LEFT JOIN T_BD_STOCK_L TKL ON TKL.FSTOCKID = T2.FSTOCKID AND TKL.FLOCALEID = {8}
INNER JOIN T_BD_MATERIAL TM ON T2.FMATERIALID = TM.FMATERIALID
INNER JOIN T_BD_MATERIALBASE TMB ON TMB.FMATERIALID = TM.FMATERIALID
LEFT JOIN T_BD_MATERIALCATEGORY_L TMCL ON TMB.FCATEGORYID = TMCL.FCATEGORYID AND TMCL.FLOCALEID = {8}
INNER JOIN T_BD_MATERIALSTOCK TMS ON TMS.FMATERIALID = TM.FMATERIALID
LEFT JOIN T_BD_MATERIALGROUP TMG ON TM.FMATERIALGROUP = TMG.FID 
LEFT JOIN T_BD_MATERIALGROUP_L TMGL ON TM.FMATERIALGROUP = TMGL.FID AND TMGL.FLOCALEID = {8}
LEFT JOIN T_BD_MATERIAL_L TML ON TM.FMATERIALID = TML.FMATERIALID AND TML.FLOCALEID = {8}
LEFT JOIN T_BD_STOCKSTATUS_L TSSL ON TSSL.FSTOCKSTATUSID = T2.FSTOCKSTATUSID AND TSSL.FLOCALEID = {8}
LEFT JOIN T_ENG_BOM TB ON TB.FID = T2.FBOMID
INNER JOIN T_BD_UNIT TU ON TU.FUNITID = TMS.FSTOREUNITID
LEFT JOIN T_BD_UNIT_L TUL ON TUL.FUNITID = TU.FUNITID AND TUL.FLOCALEID = {8}
INNER JOIN T_BD_UNIT TUB ON TUB.FUNITID = TMB.FBASEUNITID
LEFT JOIN T_BD_UNIT_L TUBL ON TUBL.FUNITID = TUB.FUNITID AND TUBL.FLOCALEID = {8}
LEFT JOIN T_BD_UNIT TUS ON TUS.FUNITID = TMS.FAUXUNITID
LEFT JOIN T_BD_UNIT_L TUSL ON TUSL.FUNITID = TUS.FUNITID AND TUSL.FLOCALEID = {8}
LEFT JOIN T_BAS_FLEXVALUESDETAIL FVD ON T2.FSTOCKLOCID = FVD.FID 
{6}
{7}  
", this._fullTableName, lineBreak,
 ResManager.LoadKDString("业务组织", "004021030004594", SubSystemType.SCM),
 ResManager.LoadKDString("供应商", "004021030004588", SubSystemType.SCM),
 ResManager.LoadKDString("客户", "004021030004591", SubSystemType.SCM),
 flexFieldList.Count == 0 ? "' '" : string.Join(" || ", flexFieldList), flexjoinStr, innerFilter.ToString(), this.Context.UserLocale.LCID);
            // The INNER JOINs drop entries that have no matching owner, keeper, warehouse,
            // material, material stock row, storage unit or base unit. Secondary unit data is
            // LEFT-joined, so it may be missing. The account date is the header backup date when
            // FSOURCE is '1', and the entry's backup date otherwise.
            DBUtils.Execute(this.Context, groupSql, paras);

            // The index on FGUID supports the correlated DELETE and UPDATE statements, which match
            // rows by FGUID. Its name is the table name with "tmp" replaced by "I".
            string idxSql = string.Format("create index {0} on {1} (FGUID)", this._fullTableName.Replace("tmp", "I"), this._fullTableName);
            DBUtils.Execute(this.Context, idxSql);
        }

        /// <summary>
        /// 删除无用数据
        /// </summary>
        /// <param name="filter"></param>
        private void DeleteNoUseData(IRptParams filter)
        {
            // Deletes every row that does not pass both checks: a non-blank stock organization
            // number, and the user's extra filter. For the filter "FMATERIALNUMBER LIKE 'A%'" the
            // statement becomes DELETE ... WHERE NOT ( ISNULL(FSTOCKORGNUMBER,' ') <> ' ' AND
            // (FMATERIALNUMBER LIKE 'A%') ).
            StringBuilder strSql = new StringBuilder();
            // 删除数据的连接表
            string strSqlTbl = string.Empty;
            string strWhere = " WHERE NOT ( ISNULL(FSTOCKORGNUMBER,' ') <> ' ' ";
            // 过滤语句
            string strMoreFilter = filter.FilterParameter.FilterString.Trim().Replace("$$", "");
            strWhere = this.JoinFilterString(strWhere, strMoreFilter);
            // 过滤字段中含辅助属性和仓位时需关联临时表处理
            if (strMoreFilter.ToUpperInvariant().IndexOf("FAUXPROPID") > 0 || strMoreFilter.ToUpperInvariant().IndexOf("FSTOCKLOCID") > 0)
            {
                IBDFlexService service = IxbeNo.BD.Contracts.ServiceFactory.GetService<IBDFlexService>(this.Context);
                // A self-join, aliased TT1, carries the joined helper tables, so the filter can
                // use their columns. An outer row is deleted when a TT1 row with the same FGUID
                // fails the filter.
                strSql.AppendFormat(" DELETE FROM {0} WHERE EXISTS (SELECT 1 FROM {0} TT1 ", this._fullTableName);
                // 过滤字段中含辅助属性时关联辅助属性临时表
                if (strMoreFilter.ToUpperInvariant().IndexOf("FAUXPROPID") > 0)
                {
                    // Distinct auxiliary ids are loaded into a helper table through the flex
                    // service. Its name is kept, so GetMoreFilter can join it again and
                    // DropTempTable can remove it.
                    strSqlTbl = string.Format("select distinct FAUXPROPID from {0} ", this._fullTableName);
                    IList<long> list = DBUtils.ExecuteDynamicObject(this.Context, strSqlTbl).Select(p => Convert.ToInt64(p["FAUXPROPID"])).ToList();
                    // 取得辅助属性ExtValue
                    tempAuxTableName = service.CreateAuxPropData(this.Context, auxPropDatas, list, "FAUXPROPID", 1);

                    // 关联表
                    strSql.AppendLine(string.Format(" LEFT JOIN {0} ON TT1.FAUXPROPID = {0}.FAUXPROPID  ", tempAuxTableName));
                }
                // 过滤字段中含仓位时关联仓位临时表
                if (strMoreFilter.ToUpperInvariant().IndexOf("FSTOCKLOCID") > 0)
                {
                    // The stock location helper table is built the same way, from the distinct
                    // location ids, and the location lookup dictionary is passed to it.
                    strSqlTbl = string.Format("select distinct FSTOCKLOCID from {0} ", this._fullTableName);
                    IList<long> list = DBUtils.ExecuteDynamicObject(this.Context, strSqlTbl).Select(p => Convert.ToInt64(p["FSTOCKLOCID"])).ToList();
                    // 取得仓位ExtValue
                    tempStockLocTableName = service.CreateAuxPropData(this.Context, stockLocDatas, list, "FSTOCKLOCID", 0);

                    // 关联表
                    strSql.AppendLine(string.Format(" LEFT JOIN {0} ON TT1.FSTOCKLOCID = {0}.FSTOCKLOCID  ", tempStockLocTableName));
                }
                // This closes both the NOT ( group opened in strWhere and the EXISTS subquery,
                // then ties the subquery row to the outer row by FGUID.
                strSql.AppendFormat(" {0} ) AND {1}.FGUID = TT1.FGUID )  ", strWhere, this._fullTableName);
            }
            else
            {
                // The simple path only needs the NOT ( group closed.
                strWhere = strWhere + " ) ";
                strSql.AppendLine(string.Format(" DELETE FROM {0} {1} ", this._fullTableName, strWhere));
            }

            DBUtils.Execute(this.Context, strSql.ToString());

        }
        /// <summary>
        /// 拼接过滤
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        private string GetMoreFilter(IRptParams filter)
        {
            // Returns the WHERE tail for the per-page SELECT, or an empty string when there is no
            // extra filter. The helper tables are joined again only if DeleteNoUseData created
            // them, so it must run first. Here "$$" markers are rewritten rather than stripped,
            // but only on the join path.
            StringBuilder strSb = new StringBuilder();
            string strMoreFilter = filter.FilterParameter.FilterString.Trim();

            if (strMoreFilter.Length > 0)
            {
                // 过滤字段中含辅助属性时需关联临时表处理
                if ((strMoreFilter.ToUpperInvariant().IndexOf("FAUXPROPID") > 0 && !string.IsNullOrWhiteSpace(tempAuxTableName))
                    || (strMoreFilter.ToUpperInvariant().IndexOf("FSTOCKLOCID") > 0 && !string.IsNullOrWhiteSpace(tempStockLocTableName)))
                {
                    // Both joins may be added; the stock location join is appended after the
                    // auxiliary one.
                    string strJoin = "";
                    // 过滤字段中含辅助属性时关联辅助属性临时表
                    if (strMoreFilter.ToUpperInvariant().IndexOf("FAUXPROPID") > 0 && !string.IsNullOrWhiteSpace(tempAuxTableName))
                    {
                        strJoin = string.Format(" LEFT JOIN {0} ON {0}.FAUXPROPID = {1}.FAUXPROPID  ", tempAuxTableName, this._fullTableName);
                    }
                    // 过滤字段中含仓位时关联仓位临时表
                    if (strMoreFilter.ToUpperInvariant().IndexOf("FSTOCKLOCID") > 0 && !string.IsNullOrWhiteSpace(tempStockLocTableName))
                    {
                        strJoin += string.Format(" LEFT JOIN {0} ON {0}.FSTOCKLOCID = {1}.FSTOCKLOCID  ", tempStockLocTableName, this._fullTableName);
                    }

                    string strFilter = strMoreFilter;
                    // GetNewFilter turns the designer's "$$" column references into ISNULL
                    // expressions, with the closing parenthesis supplied by the __Number or __Name
                    // suffix.
                    strJoin += string.Format("  WHERE ({0}) ", GetNewFilter(strFilter));
                    strSb.AppendLine(strJoin);
                }
                else
                {
                    string strFilter = strMoreFilter;
                    // Without helper tables the filter text is used exactly as given, markers
                    // included.
                    strSb.AppendLine(string.Format(" WHERE ({0}) ", strFilter));
                }
            }

            return strSb.ToString();
        }
       
        /// <summary>
        /// 修改出Where语句,patch:主要是修改设计器会把fjoinsql放到where里面
        /// </summary>
        /// <param name="strMoreFilter"></param>
        /// <returns></returns>
        public string GetNewFilter(string strMoreFilter)
        {
            // Example: "$$FAUXPROPID__Number = 'X'" becomes "ISNULL(FAUXPROPID__Number,' ') =
            // 'X'", and on Oracle the fallback literal is '' instead. The opening and closing
            // replacements only balance when each marker is followed by one of the two suffixes.
            string key = this.Context.DatabaseType == DatabaseType.Oracle ? "''" : "' '";
            strMoreFilter = strMoreFilter.Replace("$$FAUXPROPID", "ISNULL(FAUXPROPID");
            strMoreFilter = strMoreFilter.Replace("$$FSTOCKLOCID", "ISNULL(FSTOCKLOCID");
            strMoreFilter = strMoreFilter.Replace("$$FStockLocId", "ISNULL(FSTOCKLOCID");
            strMoreFilter = strMoreFilter.Replace("__Number", "__Number," + key + ")");
            strMoreFilter = strMoreFilter.Replace("__Name", "__Name," + key + ")");
            return strMoreFilter;
        }

        protected string GetListPageFieldSql()
        {
            // These are the page key columns used when pages are split by owner. Their order and
            // names must match the placeholder list GetList uses when they are not.
            StringBuilder fieldSql = new StringBuilder();
            fieldSql.AppendLine(" FSTOCKORGID, ");
            fieldSql.AppendLine(" FSTOCKORGNUMBER, ");
            fieldSql.AppendLine(" FSTOCKORGNAME, ");
            fieldSql.AppendLine(" FOWNERTYPEID, ");
            fieldSql.AppendLine(" FOWNERTYPENAME, ");
            fieldSql.AppendLine(" FOWNERID, ");
            fieldSql.AppendLine(" FOWNERNAME ");
            return fieldSql.ToString();
        }

        private void CalStockUnitQty()
        {
            // The rounding expression is generated once for FACCOUNTQTY on alias T1, using the
            // row's round type. Text replacement then derives the expressions for the other three
            // quantity columns and swaps the precision column to FUNITPRE. This relies on the
            // generated text containing those exact tokens.
            string sql = SqlMetaUtil.GetRoundSqlString("T1.FACCOUNTQTY", "T1", "T1.FROUNDTYPE");
            // Only the storage-unit quantities are rounded, e.g. 1.23456 at precision 2 becomes
            // 1.23 under ordinary rounding. The base and secondary quantities keep their stored
            // values. Each row is updated from its own rounded copy, matched by FGUID.
            string updateSql = string.Format(@"UPDATE {0}  
SET (FACCOUNTQTY,FACTQTY,FLOSSQTY,FGAINQTY) = (SELECT T2.FACCOUNTQTY,T2.FACTQTY,T2.FLOSSQTY,T2.FGAINQTY 
FROM (SELECT {1} AS FACCOUNTQTY, {2} AS FACTQTY, {3} AS FLOSSQTY, {4} AS FGAINQTY, T1.FGUID
 FROM {0} T1 ) T2 WHERE {0}.FGUID = T2.FGUID );", this._fullTableName, sql.Replace("FPrecision", "FUNITPRE"),
            sql.Replace("FACCOUNTQTY", "FACTQTY").Replace("FPrecision", "FUNITPRE"),
            sql.Replace("FACCOUNTQTY", "FLOSSQTY").Replace("FPrecision", "FUNITPRE"),
            sql.Replace("FACCOUNTQTY", "FGAINQTY").Replace("FPrecision", "FUNITPRE"));

            DBUtils.Execute(this.Context, updateSql);
        }
        #endregion

        #region 报表数据
        private void FillReportQueryData(IRptParams filter, String tableName)
        {
            // With no page rows, no SELECT INTO runs and the target table is left to the
            // framework.
            if (this.CacheDataList.Count > 0)
            {
                // Rows are ordered by bill number and then material number, unless the user has
                // chosen a sort. The chosen order is fed into the sequence column that KSQL_SEQ
                // produces.
                string groupOrderField = "FINPUTBILLNO,FMATERIALNUMBER";
                if (filter.FilterParameter != null && !string.IsNullOrWhiteSpace(filter.FilterParameter.SortString))
                {
                    groupOrderField = filter.FilterParameter.SortString;
                }
                KSQL_SEQ = string.Format(KSQL_SEQ, groupOrderField);
                // The page row supplies the organization and owner values for this page's filter.
                DataRow dr = this.CacheDataList[filter.CurrentPosition];
                string lineBreak = this.Context.DatabaseType == DatabaseType.Oracle ? "" : " ";//Oracle表创建不支持换行
                StringBuilder strSql = new StringBuilder();
                // The owner and keeper type names are recomputed, and a keeper of type
                // BD_KeeperOrg gets the organization label. FAUXPROP starts as placeholder text
                // for GetReportData to replace. The ids are duplicated as FSTOCKLOCIDR and
                // FAUXPROPIDR. These id columns are qualified with the full table name because a
                // joined helper table has columns of the same name.
                strSql.AppendFormat(@"SELECT FINPUTBILLNO,FSTOCKORGID,FOWNERTYPEID,
CASE WHEN FOWNERTYPEID = 'BD_OwnerOrg' THEN N'{1}' 
 WHEN FOWNERTYPEID = 'BD_Supplier' THEN N'{2}' WHEN FOWNERTYPEID = 'BD_Customer' THEN N'{3}' ELSE N'{4}' END AS FOWNERTYPENAME,
FOWNERID,FOWNERNUMBER,FOWNERNAME,FKEEPERTYPEID,CASE WHEN FKEEPERTYPEID = 'BD_KeeperOrg' THEN N'{1}' 
 WHEN FKEEPERTYPEID = 'BD_Supplier' THEN N'{2}' WHEN FKEEPERTYPEID = 'BD_Customer' THEN N'{3}' ELSE N'{4}' END AS FKEEPERTYPENAME,
FKEEPERID,FKEEPERNUMBER,FKEEPERNAME,FACCOUNTDATE,FSTOCKID,FSTOCKNUMBER,
FSTOCKNAME,{7}.FSTOCKLOCID,FSTOCKLOC,{7}.FSTOCKLOCID AS FSTOCKLOCIDR,FMATERIALID,FMATERIALNUMBER,FMATERIALNAME,FMATERIALMODEL,
FMATERIALTYPEID,FMATERIALTYPENAME,FMATERIALGROUP_FNUMBER,FMATERIALGROUP,FLOTNO,{7}.FAUXPROPID,'{4}' AS FAUXPROP,{7}.FAUXPROPID AS FAUXPROPIDR,FPRODUCEDATE,
FEXPIRYDATE,FSTOCKSTATUSID,FSTOCKSTATUSNAME,FBOMID,FBOMNO,'STK_StockCountInput' AS FFORMID, N'{5}' AS FBILLNAME,
FBILLID,FINPUTBILLNO AS FBILLNO,FBILLTYPE,FMTONO,FUNITID,FUNITNAME,FUNITPRE,FACCOUNTQTY,FACTQTY,FLOSSQTY,FGAINQTY,
FBASEUNITID,FBASEUNITNAME,FBASEUNITPRE,FBASEACCOUNTQTY,FBASEACTQTY,FBASELOSSQTY,FBASEGAINQTY,
FSECUNITID,FSECUNITNAME,FSECUNITPRE,FSECACCOUNTQTY,FSECACTQTY,FSECLOSSQTY,
FSECGAINQTY,ISNULL(FCOUNTERROR, 0) FCOUNTERROR,ISNULL(FSECCOUNTERROR, 0) FSECCOUNTERROR,ISNULL(FNOTE,'{4}') AS FNOTE, {6}
INTO {0} FROM {7}  ", tableName,
                ResManager.LoadKDString("业务组织", "004021030004594", SubSystemType.SCM),
                ResManager.LoadKDString("供应商", "004021030004588", SubSystemType.SCM),
                ResManager.LoadKDString("客户", "004021030004591", SubSystemType.SCM),
                lineBreak, ResManager.LoadKDString("物料盘点作业", "004021000013932", SubSystemType.SCM), KSQL_SEQ, this._fullTableName);
                // Example page filter: "FSTOCKORGID = 100041 AND FOWNERTYPEID = 'BD_OwnerOrg' AND
                // FOWNERID= 100041" when owner splitting is on, or only the organization part when
                // it is off.
                string filterSql = string.Format("  FSTOCKORGID = {0} ", dr["FSTOCKORGID"]);
                if (this.isSplitPageByOwner)
                {
                    filterSql += string.Format(" AND FOWNERTYPEID = '{0}' AND FOWNERID= {1} ", dr["FOWNERTYPEID"], dr["FOWNERID"]);
                }
                string linkFilterSql = this.GetMoreFilter(filter);
                // GetMoreFilter output already begins with WHERE, so the page condition is added
                // with AND. Otherwise the page condition gets its own WHERE.
                if (!string.IsNullOrWhiteSpace(linkFilterSql))
                {
                    filterSql = string.Format(" {0} AND ({1}) ", linkFilterSql, filterSql);
                }
                else
                {
                    filterSql = string.Format(" WHERE ({0}) ", filterSql);
                }
                strSql.AppendLine(filterSql);
                DBUtils.Execute(this.Context, strSql.ToString());
            }
        }

        /// <summary>
        /// 设置替代显示列
        /// </summary>
        private void SetDspInsteadColumns()
        {
            // Each id column is shown through the text column mapped to it. The targets are
            // columns produced by FillReportQueryData, such as FKEEPERTYPENAME, which exists only
            // there.
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns = new Dictionary<string, string>();
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMATERIALID", "FMATERIALNUMBER");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMATERIALTYPEID", "FMATERIALTYPENAME");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FAUXPROPID", "FAUXPROP");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKID", "FSTOCKNUMBER");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKLOCID", "FSTOCKLOC");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKSTATUSID", "FSTOCKSTATUSNAME");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FBOMID", "FBOMNO");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FBILLTYPE", "FBILLTYPENAME");

            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FBASEUNITID", "FBASEUNITNAME");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FUNITID", "FUNITNAME");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSECUNITID", "FSECUNITNAME");

            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FOWNERTYPEID", "FOWNERTYPENAME");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FOWNERID", "FOWNERNAME");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FKEEPERID", "FKEEPERNAME");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FKEEPERTYPEID", "FKEEPERTYPENAME");

        }

        /// <summary>
        /// 设置精度
        /// </summary>
        private void SetDecimalControl()
        {
            //进行分组汇总，精度不一致的情况下需要汇总显示的数量字段
            List<DecimalControlField> listDecimalControl = new List<DecimalControlField>();
            // Each quantity column is shown at the precision of its own unit: base quantities at
            // FBASEUNITPRE, storage quantities at FUNITPRE and secondary quantities at
            // FSECUNITPRE. This keeps group sums correct when rows with different units are summed
            // together.
            DecimalControlField decimalControl = new DecimalControlField();
            decimalControl.ByDecimalControlFieldName = "FBASEACCOUNTQTY";
            decimalControl.DecimalControlFieldName = "FBASEUNITPRE";
            listDecimalControl.Add(decimalControl);

            decimalControl = new DecimalControlField();
            decimalControl.ByDecimalControlFieldName = "FBASEACTQTY";
            decimalControl.DecimalControlFieldName = "FBASEUNITPRE";
            listDecimalControl.Add(decimalControl);

            decimalControl = new DecimalControlField();
            decimalControl.ByDecimalControlFieldName = "FBASELOSSQTY";
            decimalControl.DecimalControlFieldName = "FBASEUNITPRE";
            listDecimalControl.Add(decimalControl);

            decimalControl = new DecimalControlField();
            decimalControl.ByDecimalControlFieldName = "FBASEGAINQTY";
            decimalControl.DecimalControlFieldName = "FBASEUNITPRE";
            listDecimalControl.Add(decimalControl);

            decimalControl = new DecimalControlField();
            decimalControl.ByDecimalControlFieldName = "FACCOUNTQTY";
            decimalControl.DecimalControlFieldName = "FUNITPRE";
            listDecimalControl.Add(decimalControl);

            decimalControl = new DecimalControlField();
            decimalControl.ByDecimalControlFieldName = "FACTQTY";
            decimalControl.DecimalControlFieldName = "FUNITPRE";
            listDecimalControl.Add(decimalControl);

            decimalControl = new DecimalControlField();
            decimalControl.ByDecimalControlFieldName = "FLOSSQTY";
            decimalControl.DecimalControlFieldName = "FUNITPRE";
            listDecimalControl.Add(decimalControl);

            decimalControl = new DecimalControlField();
            decimalControl.ByDecimalControlFieldName = "FGAINQTY";
            decimalControl.DecimalControlFieldName = "FUNITPRE";
            listDecimalControl.Add(decimalControl);

            decimalControl = new DecimalControlField();
            decimalControl.ByDecimalControlFieldName = "FSECACCOUNTQTY";
            decimalControl.DecimalControlFieldName = "FSECUNITPRE";
            listDecimalControl.Add(decimalControl);

            decimalControl = new DecimalControlField();
            decimalControl.ByDecimalControlFieldName = "FSECACTQTY";
            decimalControl.DecimalControlFieldName = "FSECUNITPRE";
            listDecimalControl.Add(decimalControl);

            decimalControl = new DecimalControlField();
            decimalControl.ByDecimalControlFieldName = "FSECLOSSQTY";
            decimalControl.DecimalControlFieldName = "FSECUNITPRE";
            listDecimalControl.Add(decimalControl);

            decimalControl = new DecimalControlField();
            decimalControl.ByDecimalControlFieldName = "FSECGAINQTY";
            decimalControl.DecimalControlFieldName = "FSECUNITPRE";
            listDecimalControl.Add(decimalControl);

            base.ReportProperty.DecimalControlFieldList = listDecimalControl;
        }

        /// <summary>
        /// If either part is empty the other is returned as it is. Otherwise the result is "a \n
        /// AND (b)". DeleteNoUseData relies on this to append the user filter inside its open NOT (
        /// group.
        /// </summary>
        protected string JoinFilterString(string filter1, string filter2)
        {
            if (StringUtils.IsEmpty(filter1))
                return filter2;

            if (StringUtils.IsEmpty(filter2))
                return filter1;

            return string.Format("{0} \n AND ({1})", filter1, filter2);
        }

        /// <summary>
        /// Returns the "Number" property of a selected base data object, or an empty string when
        /// nothing is selected, which leaves that range bound open.
        /// </summary>
        private string GetBaseDateNumber(DynamicObject obj)
        {
            if (obj == null)
            {
                return "";
            }
            if (obj["Number"] != null)
            {
                return obj["Number"].ToString();
            }
            return "";
        }

        /// <summary>
        /// Example: from M001 (Bolt) to M009 (Nut) gives "M001(Bolt)--M009(Nut)". A start alone
        /// gives "M001(Bolt)--", an end alone gives "--M009(Nut)", and neither gives the localized
        /// "all" text.
        /// </summary>
        protected string GetTitleScrope(DynamicObject from, DynamicObject to)
        {
            string result = string.Empty;
            if (this.GetDataByKey(from, "Number").Length > 0 && this.GetDataByKey(to, "Number").Length > 0)
            {
                result = string.Format("{0}({1})", this.GetDataByKey(from, "Number"), this.GetDataByKey(from, "Name"));
                result += "--";
                result += string.Format("{0}({1})", this.GetDataByKey(to, "Number"), this.GetDataByKey(to, "Name"));
            }
            else if (this.GetDataByKey(from, "Number").Length > 0)
            {
                result = string.Format("{0}({1})", this.GetDataByKey(from, "Number"), this.GetDataByKey(from, "Name"));
                result += "--";
            }
            else if (this.GetDataByKey(to, "Number").Length > 0)
            {
                result = "--";
                result += string.Format("{0}({1})", this.GetDataByKey(to, "Number"), this.GetDataByKey(to, "Name"));
            }
            else
            {
                result = ResManager.LoadKDString("全部", "004021030004576", SubSystemType.SCM);
            }
            return result;
        }

        /// <summary>
        /// 动态表头Scope增加编码显示,获取指定格式的范围。
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        protected string GetTitleScrope(string from, string to)
        {
            // Both sides blank give the localized "all" text. Otherwise null becomes empty, so "A"
            // with null gives "A -- ".
            string result = string.Empty;
            if (string.IsNullOrWhiteSpace(from) && string.IsNullOrWhiteSpace(to))
            {
                result = ResManager.LoadKDString("全部", "004021030004576", SubSystemType.SCM);
            }
            else
            {
                from = from == null ? "" : from;
                to = to == null ? "" : to;
                result = string.Format("{0} -- {1}", from, to);
            }
            return result;
        }

        /// <summary>
        /// 获取对象中指定Key的值
        /// </summary>
        /// <param name="dy"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        protected string GetDataByKey(DynamicObject dy, string key)
        {
            // A null object, a null value and whitespace-only text all count as missing and yield
            // an empty string.
            if (dy != null && dy[key] != null && !string.IsNullOrWhiteSpace(dy[key].ToString()))
            {
                return dy[key].ToString();
            }
            else
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// 获取辅助属性的文本显示
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public Dictionary<string, string> GetFlexValues(Context ctx, int type = 0)
        {
            // Type 0 reads the flex dimensions of T_BAS_FLEXVALUES ordered by FID; that is the
            // form SetFullData uses for stock location text. Any other type reads auxiliary
            // property dimensions ordered by number. Only status 'C' rows with a non-blank key are
            // returned.
            Dictionary<string, string> result = new Dictionary<string, string>();
            //增加提取非启用分类帐的辅助属性
            string strSql = type == 0 ? string.Format(@"  SELECT FFLEXNUMBER AS FKey,LFL.FNAME AS FlexValue
                                FROM T_BAS_FLEXVALUES LF
                                LEFT JOIN T_BAS_FLEXVALUES_L LFL ON LF.FID=LFL.FID 
                                AND LFL.FLOCALEID = {0}
                                WHERE FDOCUMENTSTATUS = 'C' AND FFLEXNUMBER <> ' ' ORDER BY LF.FID ", ctx.UserLocale.LCID) :
                                string.Format(@"  SELECT FFLEXNUMBER AS FKey,LFL.FNAME AS FlexValue
                                FROM T_BD_FLEXAUXPROPERTY LF
                                LEFT JOIN T_BD_FLEXAUXPROPERTY_L LFL ON LF.FID=LFL.FID 
                                AND LFL.FLOCALEID = {0}
                                WHERE FDOCUMENTSTATUS = 'C' AND FFLEXNUMBER <> ' ' ORDER BY LF.FNUMBER ", ctx.UserLocale.LCID);
            // The using block disposes the reader even if Add throws on two rows sharing the same
            // key. A missing localized name reads as DBNull, and its ToString gives empty text.
            using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, strSql))
            {
                while (dataReader.Read())
                {
                    result.Add(dataReader["FKey"].ToString(), dataReader["FlexValue"].ToString());
                }
                dataReader.Close();
            }
            return result;
        }

        /// <summary>
        /// Finds the stock organizations of the given bills and rewrites the filter so that only
        /// the bill ids restrict the data. If none of the bills are found, the filter is left
        /// untouched, and GetList still proceeds in join mode with the user's original filter.
        /// </summary>
        private void SetSourceFormRptFilter(IRptParams filter, string inputBillIds)
        {
            DynamicObject dyFilter = filter.FilterParameter.CustomFilter;
            // 取出库存库存组织
            DataTable dtStockCountInputInfo = this.GetStockCountInputInfo(inputBillIds);
            string stockOrgs = "";
            if (dtStockCountInputInfo == null || dtStockCountInputInfo.Rows.Count < 1)
            {
                return;
            }
            foreach (DataRow row in dtStockCountInputInfo.Rows)
            {
                if (row != null && row["FSTOCKORGID"] != null)
                {
                    // Duplicates are kept, so two bills of organization 100 give "100,100", which
                    // the IN clause tolerates.
                    stockOrgs = stockOrgs + row["FSTOCKORGID"].ToString() + ",";
                }
            }
            if (!string.IsNullOrEmpty(stockOrgs))
            {
                stockOrgs = stockOrgs.TrimEnd(new char[] { ','});
            }
            // 过滤条件重新赋值
            // 物料范围
            dyFilter["EndMaterialId_Id"] = null;
            dyFilter["EndMaterialId"] = null;
            dyFilter["BeginMaterialId_Id"] = null;
            dyFilter["BeginMaterialId"] = null;
            // 仓库范围
            dyFilter["EndStockId_Id"] = null;
            dyFilter["EndStockId"] = null;
            dyFilter["BeginStockId_Id"] = null;
            dyFilter["BeginStockId"] = null;
            // 盘点库存组织字段
            dyFilter["StockOrgId"] = stockOrgs;
            // 是否停用物料
            dyFilter["ShowForbidMaterial"] = true;
            // 盘点单单据编号
            dyFilter["InputNo"] = "";
            dyFilter["EndInputNo"] = "";
            // 单据状态
            dyFilter["BillStatus"] = "A,B,C,D";

            // 插入条件是需手工修改的过滤条件串
            filter.FilterParameter.FilterString = "";
        }

        /// <summary>
        /// 获取单据盘点库存组织
        /// </summary>
        /// <param name="billIds"></param>
        /// <returns></returns>
        private DataTable GetStockCountInputInfo(string billIds)
        {
            DataTable dt = new DataTable();
            // The caller passes only ids already reduced to numeric tokens, and an empty list
            // never reaches this query.
            string strSql = string.Format("SELECT FID,FSTOCKORGID,FBILLNO FROM T_STK_STKCOUNTINPUT WHERE FID in({0})", billIds);
            dt = DBUtils.ExecuteDataSet(this.Context, strSql).Tables[0];
            return dt;
        }

        /// <summary>
        /// 只保留逗号分隔的数字Id
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        private string GetSafeIdString(string ids)
        {
            // Null or whitespace input is returned unchanged. Tokens are trimmed and kept when
            // they parse as long, so " 7 ,-5,ab" becomes "7,-5".
            if (string.IsNullOrWhiteSpace(ids))
            {
                return ids;
            }
            return string.Join(",", ids.Split(',').Select(s => s.Trim()).Where(s => { long id; return long.TryParse(s, out id); }));
        }

        /// <summary>
        /// Passed by ref to the auxiliary property text lookup in GetReportData, together with
        /// auxPropDatas.
        /// </summary>
        protected Dictionary<string, KeyValuePair<string, string>> auxPropValues;

        #endregion 报表数据

        /// <summary>
        /// Handed to the auxiliary property lookup in GetReportData as its metadata.
        /// </summary>
        protected FormMetadata flexMetadata;

        /// <summary>
        /// Handed to both text lookups in GetReportData.
        /// </summary>
        protected IViewService iserver;

        /// <summary>
        /// Passed by ref to the stock location text lookup in GetReportData, together with
        /// stockLocDatas.
        /// </summary>
        protected Dictionary<string, KeyValuePair<string, string>> stockLocValues;

        /// <summary>
        /// 仓位元数据
        /// </summary>
        protected FormMetadata flexStockLocMetadata;

        /// <summary>
        /// 仓位数据集合
        /// </summary>
        protected Dictionary<long, DynamicObject> stockLocDatas = new Dictionary<long, DynamicObject>();

        /// <summary>
        /// 临时仓位表名，该表在过滤列名中包含仓位时使用
        /// </summary>
        protected string tempStockLocTableName = string.Empty;

        /// <summary>
        /// Set by GetList from the filter's SplitPageByOwner. When it is false, page titles show no
        /// owner, and each page covers every owner in its organization.
        /// </summary>
        private bool isSplitPageByOwner;

    }
}
