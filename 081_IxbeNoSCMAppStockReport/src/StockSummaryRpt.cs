/*
 * Builds a stock receipt and issue summary report one page at a time, with opening, inbound,
 * outbound and closing quantities in base, stock and secondary units, plus amounts and average
 * prices. GetList prepares the page list from the chosen stock organizations. For each page,
 * BuilderReportSqlAndTempTable fills session temp tables through a fixed chain of SQL steps, then
 * copies the result, numbered in display order, into the table the framework reads. There are two
 * grouping paths. The direct path aggregates straight from the full source table when there is no
 * extra filter and no material group column; otherwise the detail path aggregates over an enriched
 * detail table. Fields such as pagerParm, stockQtyRule and isShowStockLocNumber are set early in a
 * build and read by later steps, so the call order in the builder must be kept.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Transactions;

namespace IxbeNo.SCM.App.Stock.Report
{
    /// <summary>
    /// 库存汇总表服务端插件类
    /// </summary>
    [DisplayName("物料收发汇总表")]
    [Description("物料收发汇总表服务端插件")]
    public class StockSummaryRpt : StockRptCommon
    {
        // 是否只显示合计行
        private bool onlyShowSummary;
        // 是否要启汇总方案： 以汇总方案作为依据
        protected StockRptEnums.Enu_SummaryBasis summaryBasis;
        // 是否显示仓位
        private bool isShowStockLocNumber;
        // 统计规则
        protected StockRptEnums.Enu_StockQtyRule stockQtyRule;

        private string sumOrderby = string.Empty;
        // 最大单价
        protected string maxPrice = "0";
        // 最小单价
        protected string minPrice = "0";

        /// <summary>
        /// 初始化
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // 报表类型：业务报表，列表查询
            this.ReportProperty.ReportType = ReportType.REPORTTYPE_YEWU;
            // 简单报表类型：业务报表，列表查询
            this.ReportProperty.DetailReportType = ReportType.REPORTTYPE_YEWU;
            // Names the stock detail report as the detail report set paired with this summary.
            this.ReportProperty.DetailReportId = "STK_StockDetailRpt";       //结果表集明细表集
            // The report name is a localized resource string, resolved in the current user's
            // locale.
            this.ReportProperty.ReportName = new LocaleValue(ResManager.LoadKDString("物料收发汇总表", "004021030000898", SubSystemType.SCM), base.Context.UserLocale.LCID);
            //是否显示分组汇总
            this.ReportProperty.IsGroupSummary = true;
            //支持列表设计器排版
            this.ReportProperty.IsUIDesignerColumns = true;
            // Display substitute columns and decimal control are configured through inherited
            // helpers before any data is built.
            this.SetDspInsteadColumns();
            SetDecimalControl();

            // The same form id is passed to the data isolation service in both grouping paths when
            // the permission SQL is built.
            RegisterRptBill("STK_StockSummaryRpt");
            // 最大最小值
            this.maxPrice = "9999999999999.00";
            // These bounds replace the "0" defaults. GetJcQtyPriceAmountSql formats them straight
            // into SQL to clamp closing unit prices, so both must stay valid numeric literals.
            this.minPrice = "-999999999999.00";
        }

        /// <summary>
        /// 获取报表标题
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            // Starts from the shared title built from the filter.
            ReportTitles retTitle = BuildRptTitle(filter);
            // When pages are split by organization, the current page's stock organization is added
            // as an extra title. The guard on an empty page list avoids indexing a row that does
            // not exist.
            if (this.CacheDataList != null && this.CacheDataList.Count > 0 && this.IsSplitPageByOrg)
            {
                retTitle.AddTitle("FSTOCKORGID", CacheDataList[filter.CurrentPosition]["FSTOCKORGID"].ToString());
            }
            return retTitle;
        }

        /// <summary>
        /// 取得数据
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override DataTable GetList(IRptParams filter)
        {
            DynamicObject dyFilter = filter.FilterParameter.CustomFilter;
            // Without a stock organization in the custom filter, nothing is built and the current
            // page table is returned as it is.
            if (dyFilter["StockOrgId"] == null || string.IsNullOrWhiteSpace(dyFilter["StockOrgId"].ToString()))
            {
                return this.pageDt;
            }
            // _isBusy marks the span from creating the full and list tables to filling the page
            // table.
            this._isBusy = true;
            CreateFullTbl();
            CreateListTbl();
            // The organization id text is kept in stkOrgIdCollect, then GetOrgDate and GetPageDt
            // run with the same custom filter, in that order.
            this.stkOrgIdCollect = dyFilter["StockOrgId"].ToString();
            GetOrgDate(dyFilter);
            GetPageDt(filter);
            this._isBusy = false;
            // The page table filled here is what the framework pages through; each page later
            // comes back to BuilderReportSqlAndTempTable with its position.
            return this.pageDt;
        }

        /// <summary>
        /// 生成报表基础数据
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="tableName"></param>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // The filter's base data temp tables are handed to the data isolation service in
            // whichever grouping path runs below.
            List<Kingdee.BOS.Core.Permission.Objects.BaseDataTempTable> listBaseDataTempTable = filter.BaseDataTempTable;
            // 判断是否已取得分页的基础数据
            if (this.CacheDataList == null || this.CacheDataList.Count == 0)
            {
                // Without a page list there is no current page row to read, so nothing is built.
                return;
            }

            this._isBusy = true;
            // The target table name is recorded in tmpTableNames together with the other temp
            // tables this class tracks.
            tmpTableNames.Add(tableName);
            // Every step, up to dropping the builder's session tables, runs inside this one
            // session scope.
            using (new SessionScope())
            {
                ReBuildCurPageTable();

                string strFalg = string.Empty;
                // 1.取得报表列表
                base.SetFilter(filter);
                // The base SetFilter runs first. This class's SetFilter then sets stockQtyRule,
                // which the grouping insert and the stock quantity update read.
                this.SetFilter(filter);
                // CurrentPosition selects the page row. Its organization, and its owner when pages
                // are split by owner, restrict every query of this build through pagerParm.
                DataRow row = this.CacheDataList[filter.CurrentPosition];
                // 设置分割字段的值
                if (this.isSplitPageByOwner)
                {
                    // With owner splitting, the pager carries organization, owner type and owner
                    // id. The owner type is later bound as @OwnerTypeId, while the owner id is
                    // written into the SQL text.
                    pagerParm = new StockRptPager(Convert.ToInt64(row["FSTOCKORGID"]), row["FOWNERTYPEID"].ToString(), Convert.ToInt64(row["FOWNERID"]));
                }
                else
                {
                    // Without owner splitting, only the organization id is set, and the owner
                    // conditions are not added anywhere.
                    pagerParm = new StockRptPager(Convert.ToInt64(row["FSTOCKORGID"]));
                }

                // lstSql collects statements across steps and is executed and cleared several
                // times. Each statement must be added only after the tables it reads have been
                // filled.
                List<SqlObject> lstSql = new List<SqlObject>();

                // 更新移动平均基础进出单价 
                List<Kingdee.BOS.App.Data.SqlObject> updateIoPriceSqls = GetUpdateIOPriceSql(filter);
                // The base implementation returns null, so statements are added only when a
                // subclass overrides GetUpdateIOPriceSql. They are executed in the first batch,
                // ahead of the statements that read the source table.
                if (updateIoPriceSqls != null && updateIoPriceSqls.Count > 0)
                {
                    lstSql.AddRange(updateIoPriceSqls);
                }

                bool isExistDept = false;
                // 判断是否过滤设置了按物料分组或物料父类
                isExistDept = this.isExistDepenByMat(filter);

                // Direct path: rows are aggregated by id straight from the full table, and names,
                // numbers, units and precisions are merged in afterwards by row GUID.
                if (Kingdee.BOS.Util.ObjectUtils.IsNullOrEmpty(this.moreFilter) && !isExistDept)
                {
                    // 生成报表临时表会话级表
                    // 报表分组字段，动态字段
                    string strGroupby = GetInvGroupField(filter, ref strFalg);

                    // 生成分页报表基础临时表（按分组方式汇总）
                    this.GetInsertDataSql(lstSql, strGroupby, listBaseDataTempTable);
                    // This batch holds any IO price statements followed by the grouping insert. It
                    // has to run before the index is created and before the merge reads the
                    // summary table.
                    DBUtils.ExecuteBatch(this.Context, lstSql);
                    // The list is emptied so that the merge statement queued next is not mixed
                    // with statements that have already run.
                    lstSql.Clear();
                    // 为分页基础汇总临时表创建索引
                    this.CreateRptTableIndex();
                    // 更新行政组织、仓库、物料信息到表
                    GetUpdateExtDataDataSql(lstSql);
                }
                else
                {
                    // 报表分组字段，全字段
                    string strGroupby = GetInvGroupFullField(filter, ref strFalg);

                    // 生成会话级基础报表表
                    this.CreateDetialTable();
                    // 生成分页报表基础集合数据
                    this.GetRptFullDataSql(lstSql, listBaseDataTempTable);
                    // 生成分页报表基础临时表（按分组方式汇总）
                    this.GetInsertDataSql(lstSql, strGroupby);
                    // On this path, the batch holds only the grouping insert from the detail
                    // table.
                    DBUtils.ExecuteBatch(this.Context, lstSql);
                    lstSql.Clear();
                    // 为分页基础汇总临时表创建索引
                    this.CreateRptTableIndex();
                    // 更新仓位字段
                    GetUpdateStockLocDataDataSql(lstSql);
                }

                // 更新金额、数量的精度格式
                GetUpdatePricePrecSql(lstSql);

                // The precision update, and on the direct path the merge, or on the detail path
                // the position update, run here one by one, before any quantity or amount update
                // is queued.
                foreach (SqlObject sql in lstSql)
                {
                    DBUtils.Execute(this.Context, sql.Sql, sql.Param);
                }
                // The list is cleared so that the following steps are gathered into a fresh queue.
                lstSql.Clear();

                // 更新库存数量
                // 库存单位汇报：把账套本位币数量 换算为 库存单位数量
                if (this.stockQtyRule == 0)
                {
                    // When stockQtyRule is 0, the grouping insert left the stock-unit quantity
                    // columns out. GetUpdateStkQtySql supplies them here, before closing stock
                    // quantities are derived from them.
                    GetUpdateStkQtySql(lstSql);
                }

                // 期初余额单价
                List<Kingdee.BOS.App.Data.SqlObject> updateQcPriceSqls = GetUpdateQcPriceSql(filter);
                // The opening unit price must be set first. The opening amount, and the repricing
                // of inbound and outbound amounts in GetUpdateIoBaseAmountSql, both multiply by
                // FBASEQCPRICE, and closing figures then use those amounts.
                if (updateQcPriceSqls != null && updateQcPriceSqls.Count > 0)
                {
                    lstSql.AddRange(updateQcPriceSqls);
                }

                // 期初余额金额
                this.GetSumRptUpdteQcAmount(lstSql);

                // 计算进出基本单位的金额
                this.GetUpdateIoBaseAmountSql(lstSql);

                // 更新允许负库存的负金额
                GetUpdateSql(lstSql);

                // 结存数量单价金额
                this.GetJcQtyPriceAmountSql(lstSql);

                // 去除无金额、无业务数据
                this.GetDeleteSql(lstSql);

                // 获取假列表显示的Sql
                base.GetPreFormatSql(lstSql);

                // The queued statements run individually in the order they were added. That order
                // is what enforces the dependencies: prices before amounts, amounts before closing
                // figures, closing figures before the deletes that test them.
                foreach (SqlObject sql in lstSql)
                {
                    DBUtils.Execute(this.Context, sql.Sql, sql.Param);
                }

                // 总计行数, 全部报表查询
                this.SetRptDate(tableName, filter);

                // The builder's session tables are dropped only after SetRptDate has copied the
                // summary rows into tableName.
                this.DropBuilderSessionTempTable();
                this._isBusy = false;
            }
        }

        /// <summary>
        /// 获取更新进出单价的Sql
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public virtual List<Kingdee.BOS.App.Data.SqlObject> GetUpdateIOPriceSql(IRptParams filter)
        {
            // By default no IO price statements are supplied; the builder skips a null or empty
            // list alike.
            return null;
        }

        /// <summary>
        /// 获取更新期初单价的Sql
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public virtual List<Kingdee.BOS.App.Data.SqlObject> GetUpdateQcPriceSql(IRptParams filter)
        {
            // Delegates to the two-argument overload with false; the builder skips a null or empty
            // result.
            return this.GetUpdateQcPriceSql(filter, false);
        }

        /// <summary>
        /// 列表取数SQL
        /// </summary>
        /// <param name="tablename"></param>
        /// <returns></returns>
        protected override DataTable GetReportData(string tablename, IRptParams filter)
        {
            // Rows the base class reads back for the current page are enriched with flex texts and
            // turnover figures before being returned.
            DataTable dtReportData = base.GetReportData(tablename, filter);
            return GetThisRptPageData(dtReportData);
        }

        /// <summary>
        /// Sixteen columns are summed in group and total rows: quantity in base, stock and
        /// secondary units plus the amount, for each of opening, inbound, outbound and closing.
        /// Unit prices are not listed, so they are never added up across rows.
        /// </summary>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            List<SummaryField> summary = new List<SummaryField>();
            SummaryField field = new SummaryField("FBASEQCQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summary.Add(field);

            field = new SummaryField("FSTOCKQCQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summary.Add(field);

            field = new SummaryField("FSECQCQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summary.Add(field);

            field = new SummaryField("FQCAMOUNT", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summary.Add(field);

            field = new SummaryField("FBASEINQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summary.Add(field);

            field = new SummaryField("FSTOCKINQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summary.Add(field);

            field = new SummaryField("FSECINQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summary.Add(field);

            field = new SummaryField("FINAMOUNT", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summary.Add(field);

            field = new SummaryField("FBASEOUTQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summary.Add(field);

            field = new SummaryField("FSTOCKOUTQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summary.Add(field);

            field = new SummaryField("FSECOUTQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summary.Add(field);

            field = new SummaryField("FOUTAMOUNT", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summary.Add(field);

            field = new SummaryField("FBASEJCQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summary.Add(field);

            field = new SummaryField("FSTOCKJCQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summary.Add(field);

            field = new SummaryField("FSECJCQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summary.Add(field);

            field = new SummaryField("FJCAMOUNT", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summary.Add(field);

            return summary;
        }

        /// <summary>
        /// 删除临时表
        /// </summary>
        public override void CloseReport()
        {
            // This class's own temp tables are dropped before the base class closes the report.
            this.DropTmpTbl(false);
            base.CloseReport();
        }

        /// <summary>
        /// 删除基础临时表
        /// </summary>
        public override void DropTempTable()
        {
            base.DropTempTable();
            // Here the base tables are dropped first and this class's tables follow.
            this.DropTmpTbl(false);
        }

        /// <summary>
        /// 取得过滤条件
        /// </summary>
        /// <param name="filter"></param>
        private void SetFilter(IRptParams filter)
        {
            DynamicObject dyFilter = filter.FilterParameter.CustomFilter;
            // 统计规则
            if (dyFilter.DynamicObjectType.Properties.Contains("StockQtyRule") && dyFilter["StockQtyRule"] != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(Convert.ToString(dyFilter["StockQtyRule"])))
            {
                // The rule is taken from the StockQtyRule filter field only when that field exists
                // and holds non-blank text. Convert.ToInt32 throws if the stored value is not an
                // integer.
                this.stockQtyRule = (StockRptEnums.Enu_StockQtyRule)Convert.ToInt32(dyFilter["StockQtyRule"]);
            }
            else
            {
                // The fallback applies when the filter form has no such field or leaves it blank.
                this.stockQtyRule = StockRptEnums.Enu_StockQtyRule.KdSumBefore;
            }
        }

        /// <summary>
        /// 判断是否存在的过滤方案中的物料字段
        /// </summary>
        private bool isExistDepenByMat(IRptParams filter)
        {
            // 先判断显示列
            foreach (Kingdee.BOS.Core.CommonFilter.ColumnField field in filter.FilterParameter.ColumnInfo)
            {
                // Displayed columns are checked first, then summary rows. A match on either
                // material group key, compared case-insensitively, returns true at once.
                if (StringUtils.EqualsIgnoreCase(field.Key, "FMATERIALGROUP") ||
                    StringUtils.EqualsIgnoreCase(field.Key, "FMATERIALGROUP_FNUMBER"))
                {
                    return true;
                }
            }

            // 再判断分组行
            foreach (Kingdee.BOS.Core.CommonFilter.SummaryField field in filter.FilterParameter.SummaryRows)
            {
                if (StringUtils.EqualsIgnoreCase(field.Key, "FMATERIALGROUP") ||
                    StringUtils.EqualsIgnoreCase(field.Key, "FMATERIALGROUP_FNUMBER"))
                {
                    return true;
                }
            }

            // Without a material group anywhere, the builder may use the direct path, provided no
            // extra filter is set.
            return false;
        }

        /// <summary>
        /// 创建集合数据
        /// </summary>
        protected void GetRptFullDataSql(List<SqlObject> lstSql, List<Kingdee.BOS.Core.Permission.Objects.BaseDataTempTable> listBaseDataTempTable)
        {
            // Source rows from the full table become detail rows that carry names, numbers, unit
            // precisions and conversion factors. Inner joins on material, stock, material base,
            // organization, base unit and stock unit drop source rows lacking those records; the
            // other lookups are left joins with ISNULL defaults. Each id is copied into both its
            // own column and its R column, location texts start as a single space, and
            // FCMaterialName comes from the material row whose id equals the shared master id.
            StringBuilder sb = new StringBuilder();
            // 函数统一替换
            sb.AppendFormat(@"INSERT /*+ APPEND */ INTO {0} 
                                    (FGUID,FMATERIALID, 
                                   FORDERBY,FSTOCKIO,FIOPRICE,FIOAMOUNT,FSTOCKORGID,FOWNERTYPEID,FOWNERID,FKEEPERTYPEID,FKEEPERID,FPRODUCEDATE,
                                   FEXPIRYDATE,FBOMID,FAUXPROPID,FAUXPROPIDR,FDATE,FCREATEDATE,FLOTNO,FSTOCKID,FDEPARTMENTID,FSTOCKSTATUSID,FSTOCKLOCID,FSTOCKLOCIDR,
                                   FFORMID,FBILLNAME,FBILLID,FBILLSEQID,FBILLNO,FBILLTYPE,FENTRYTABLE,FBILLENTRYID,FBASEQCQTY,FBASEQCPRICE,FSECQCQTY,
                                   FBASEINQTY,FBASEINPRICE,FSECINQTY,FBASEOUTQTY,FBASEOUTPRICE,FSECOUTQTY,
                                    FSTOCKORGNUMBER,FSTOCKORGNAME,
                                    FSTOREURNUM,FSTOREURNOM,
                                    FMATERIALNO,
                                    FBASEUNITPRE,FSTOCKUNITPRE,FSECUNITPRE,
                                    FMATERIALNUMBER,FMATERIALNAME,
                                    FMATERIALMODEL,FERPCLSID,FMATERIALGROUP_FNUMBER,FMATERIALGROUP,
                                    FMATERIALTYPENAME,FMATERIALTYPEID,
                                    FSTOCKNUMBER,FSTOCKNAME,FSTOCKLOC,FSTOCKPOSNUMBER,FSTOCKGROUP,
                                    FSTOCKSTATUSNUMBER,FSTOCKSTATUSNAME,
                                    FOWNERTYPENAME,FOWNERNUMBER,FOWNERNAME,
                                    FKEEPERTYPENAME,FKEEPERNUMBER,FKEEPERNAME,
                                    FBOMNO,FMTONO,
                                    FBASEUNITID,FBASEUNITNAME,
                                    FSTOCKUNITID,FSTOCKUNITNAME,
                                    FSECUNITID,FSECUNITNAME,FCMaterialNumber,FCMaterialName,FMASTERID)
                                    SELECT NEWID() AS FGUID,T0.FMATERIALID,
                                   FORDERBY,FSTOCKIO,FIOPRICE,FIOAMOUNT,FSTOCKORGID,FOWNERTYPEID,FOWNERID,FKEEPERTYPEID,FKEEPERID,FPRODUCEDATE,
                                   FEXPIRYDATE,FBOMID,t0.FAUXPROPID,t0.FAUXPROPID,FDATE,T0.FCREATEDATE,FLOTNO,T0.FSTOCKID,T0.FDEPARTMENTID,T0.FSTOCKSTATUSID,T0.FSTOCKLOCID,T0.FSTOCKLOCID,
                                   T0.FFORMID,FBILLNAME,FBILLID,FBILLSEQID,FBILLNO,T0.FBILLTYPE,FENTRYTABLE,FBILLENTRYID,FBASEQCQTY,FBASEQCPRICE,FSECQCQTY,
                                   FBASEINQTY,FBASEINPRICE,FSECINQTY,FBASEOUTQTY,FBASEOUTPRICE,FSECOUTQTY,
                                    TORG.FNUMBER AS FSTOCKORGNUMBER,TORGL.FNAME AS FSTOCKORGNAME,
                                    ISNULL(TMS.FSTOREURNUM,0) AS FSTOREURNUM,ISNULL(TMS.FSTOREURNOM,0) AS FSTOREURNOM,
                                    ISNULL(TM.FNUMBER,' ') AS FMATERIALNO, 
                                    ISNULL(TUB.FPRECISION,0) AS FBASEUNITPRE, ISNULL(TUS.FPRECISION,0) AS FSTOCKUNITPRE, ISNULL(TUA.FPRECISION,0) AS FSECUNITPRE, 
                                    TM.FNUMBER AS FMATERIALNUMBER,TML.FNAME AS FMATERIALNAME,
                                    TML.FSPECIFICATION AS FMATERIALMODEL, TMB.FERPCLSID AS FERPCLSID,ISNULL(TMG.FNUMBER,' ') FMATERIALGROUP_FNUMBER, ISNULL(TMGL.FNAME,' ') AS FMATERIALGROUP,
                                    ISNULL(TMTL.FNAME,' ') AS FMATERIALTYPENAME,ISNULL(TMT.FCATEGORYID,0) AS FMATERIALTYPEID,
                                    TBS.FNUMBER AS FSTOCKNUMBER,TBSL.FNAME AS FSTOCKNAME,
                                    '{2}' AS FSTOCKLOC,'{2}' AS FSTOCKPOSNUMBER,ISNULL(TSGL.FNAME,' ') AS FSTOCKGROUP,
                                    TBSS.FNUMBER AS FSTOCKSTATUSNUMBER,TBSSL.FNAME AS FSTOCKSTATUSNAME,        
                                    CASE T0.FOWNERTYPEID WHEN 'BD_Supplier' THEN N'{3}' WHEN 'BD_Customer' THEN N'{4}' ELSE N'{5}' END AS FOWNERTYPENAME,TKW.FNumber AS FOWNERNumber,TKWL.FNAME AS FOWNERNAME, 
                                    CASE T0.FKEEPERTYPEID WHEN 'BD_Supplier' THEN N'{3}' WHEN 'BD_Customer' THEN N'{4}' ELSE N'{5}' END AS FKEEPERTYPENAME,TKP.FNumber AS FKEEPERNumber,TKPL.FNAME AS FKEEPERNAME,
                                    ISNULL(TBM.FNUMBER,' ')  AS FBOMNO,T0.FMTONO,
                                    ISNULL(TMB.FBASEUNITID,0) AS FBASEUNITID,TULB.FNAME AS FBASEUNITNAME, 
                                    ISNULL(TMS.FSTOREUNITID,0) AS FSTOCKUNITID,TULS.FNAME AS FSTOCKUNITNAME, 
                                    ISNULL(TMS.FAUXUNITID,0) AS FSECUNITID,TULA.FNAME AS FSECUNITNAME,
                                    TM.FNumber AS FCMaterialNumber,ISNULL(TM_CL.FName,' ') AS FCMaterialName,TM.FMASTERID  
                                    FROM {1} T0 
                                    INNER JOIN T_BD_MATERIAL TM ON T0.FMATERIALID=TM.FMATERIALID 
                                    INNER JOIN T_BD_STOCK TBS ON T0.FSTOCKID=TBS.FSTOCKID 
                                    INNER JOIN T_BD_MATERIALBASE TMB ON T0.FMATERIALID=TMB.FMATERIALID 
                                    INNER JOIN T_ORG_ORGANIZATIONS TORG ON T0.FSTOCKORGID=TORG.FORGID 
                                    LEFT JOIN T_ORG_ORGANIZATIONS_L TORGL ON TORG.FORGID=TORGL.FORGID AND TORGL.FLOCALEID=@LocaleId 
                                    LEFT JOIN T_BD_MATERIAL_L TML ON T0.FMATERIALID=TML.FMATERIALID AND TML.FLOCALEID= @LocaleId 
                                    LEFT JOIN T_BD_MATERIALGROUP TMG ON TM.FMATERIALGROUP=TMG.FID 
                                    LEFT JOIN T_BD_MATERIALGROUP_L TMGL ON TMG.FID=TMGL.FID AND TMGL.FLOCALEID= @LocaleId 
                                    LEFT JOIN T_BD_MATERIALSTOCK TMS ON T0.FMATERIALID=TMS.FMATERIALID 
                                    LEFT JOIN T_BD_MATERIALCATEGORY TMT ON TMB.FCATEGORYID=TMT.FCATEGORYID 
                                    LEFT JOIN T_BD_MATERIALCATEGORY_L TMTL ON TMT.FCATEGORYID=TMTL.FCATEGORYID AND TMTL.FLOCALEID= @LocaleId 
                                    LEFT JOIN V_ITEMCLASS_KEEPER TKP ON T0.FKEEPERID=TKP.FITEMID
                                    LEFT JOIN V_ITEMCLASS_KEEPER_L TKPL ON T0.FKEEPERID=TKPL.FITEMID AND TKPL.FLOCALEID= @LocaleId 
                                    LEFT JOIN V_ITEMCLASS_OWNER TKW ON T0.FOWNERID=TKW.FITEMID  
                                    LEFT JOIN V_ITEMCLASS_OWNER_L TKWL ON T0.FOWNERID=TKWL.FITEMID AND TKWL.FLOCALEID= @LocaleId 
                                    LEFT JOIN T_BD_STOCK_L TBSL ON T0.FSTOCKID=TBSL.FSTOCKID AND TBSL.FLOCALEID= @LocaleId 
                                    LEFT JOIN T_BD_STOCKGROUP_L TSGL ON TBS.FGROUP=TSGL.FID AND TSGL.FLOCALEID= @LocaleId 
                                    LEFT JOIN T_BD_STOCKSTATUS TBSS ON T0.FSTOCKSTATUSID=TBSS.FSTOCKSTATUSID 
                                    LEFT JOIN T_BD_STOCKSTATUS_L TBSSL ON TBSS.FSTOCKSTATUSID=TBSSL.FSTOCKSTATUSID AND TBSSL.FLOCALEID= @LocaleId 
                                    INNER JOIN T_BD_UNIT TUB ON TMB.FBASEUNITID=TUB.FUNITID 
                                    INNER JOIN T_BD_UNIT TUS ON TMS.FSTOREUNITID=TUS.FUNITID 
                                    LEFT JOIN T_BD_UNIT TUA ON TMS.FAUXUNITID=TUA.FUNITID 
                                    LEFT JOIN T_BD_UNIT_L TULB ON TMB.FBASEUNITID=TULB.FUNITID AND TULB.FLOCALEID= @LocaleId 
                                    LEFT JOIN T_BD_UNIT_L TULS ON TMS.FSTOREUNITID=TULS.FUNITID AND TULS.FLOCALEID= @LocaleId 
                                    LEFT JOIN T_BD_UNIT_L TULA ON TMS.FAUXUNITID=TULA.FUNITID AND TULA.FLOCALEID= @LocaleId 
                                    LEFT JOIN T_ENG_BOM TBM ON T0.FBOMID=TBM.FID 
                                    LEFT JOIN T_BAS_FLEXVALUESDETAIL FVD ON T0.FSTOCKLOCID = FVD.FID 
                                    LEFT JOIN T_BD_MATERIAL TM_C ON TM_C.FMASTERID=TM.FMASTERID AND TM_C.FMATERIALID=TM_C.FMASTERID
                                    LEFT JOIN T_BD_MATERIAL_L TM_CL ON TM_CL.FMATERIALID=TM_C.FMATERIALID AND TM_CL.FLOCALEID=@LocaleId "
                    , tmpDetailRptTbl  // 0
                    , tmpFullTbl  // 1
                    , " "  // 2
                    , ResManager.LoadKDString("供应商", "004021030004588", SubSystemType.SCM)  // 3
                    , ResManager.LoadKDString("客户", "004021030004591", SubSystemType.SCM)    // 4
                    , ResManager.LoadKDString("业务组织", "004021030004594", SubSystemType.SCM)  // 5
                    );

            // The WHERE text is built separately because the extra filter may first append
            // auxiliary property joins to the FROM part held in sb.
            StringBuilder sbWhere = new StringBuilder();

            // 按组织拆分 or 按组织+货主拆分
            if (this.IsSplitPageByOrg)
            {
                // A row qualifies in one of three cases. First, FORDERBY is -200, the form id is
                // null, and the date runs from the organization's own start date up to but not
                // including beginDate. Second, FORDERBY is -200, the form id is STKINV, and the
                // date equals that start date. Third, FORDERBY is 0. dctOrgDate must hold the
                // page's organization, since the indexer throws otherwise.
                sbWhere.AppendLine(string.Format(" WHERE T0.FSTOCKORGID={0}  ", this.pagerParm.StockOrgId.ToString()));
                sbWhere.AppendLine(string.Format(" AND ((T0.FORDERBY=-200 AND T0.FFORMID is null AND T0.FDATE>={0} AND T0.FDATE<{1}) OR (T0.FORDERBY=-200 AND T0.FFORMID='STKINV' AND T0.FDATE={0}) OR  T0.FORDERBY=0)",
                    //单据日期
                    this.GetKsqlDatetime(this.dctOrgDate[pagerParm.StockOrgId]),
                    //单据日期
                    this.GetKsqlDatetime(this.beginDate)));
            }
            else
            {
                StringBuilder sbOrgs = new StringBuilder();
                int i = 0;
                // Without organization paging, the same condition is repeated for each
                // organization in dctOrgDate with its own start date, and the copies are joined by
                // OR. The counter only decides whether the leading OR is written: two
                // organizations give (org 1 AND ...) OR (org 2 AND ...).
                foreach (var item in this.dctOrgDate)
                {
                    if (i == 0)
                    {
                        //单据日期
                        sbOrgs.AppendFormat(" (T0.FSTOCKORGID={2} AND ((T0.FORDERBY=-200 AND T0.FFORMID is null AND T0.FDATE>={0} AND T0.FDATE<{1}) OR (T0.FORDERBY=-200 AND T0.FFORMID='STKINV' AND T0.FDATE={0}) OR T0.FORDERBY=0)) ",
                            this.GetKsqlDatetime(this.dctOrgDate[item.Key]),
                            this.GetKsqlDatetime(this.beginDate),
                            item.Key);
                    }
                    else
                    {
                        // 单据日期
                        sbOrgs.AppendFormat(" OR (T0.FSTOCKORGID={2} AND ((T0.FORDERBY=-200 AND T0.FFORMID is null AND T0.FDATE>={0} AND T0.FDATE<{1}) OR (T0.FORDERBY=-200 AND T0.FFORMID='STKINV' AND T0.FDATE={0}) OR T0.FORDERBY=0)) ",
                            this.GetKsqlDatetime(this.dctOrgDate[item.Key]),
                            this.GetKsqlDatetime(this.beginDate),
                            item.Key);
                    }

                    i++;
                }
                sbWhere.AppendLine(string.Format(" WHERE ({0})", sbOrgs.ToString()));
            }

            if (this.isSplitPageByOwner)
            {
                // The owner type is bound as a parameter, while the numeric owner id goes into the
                // text.
                sbWhere.AppendLine(string.Format(" AND T0.FOWNERTYPEID=@OwnerTypeId AND T0.FOWNERID={0} ", this.pagerParm.OwnerId.ToString()));
            }

            // 数据权限
            IxbeNo.BD.Contracts.IBDCommonService iBDCommonService = IxbeNo.BD.Contracts.ServiceFactory.GetService<IxbeNo.BD.Contracts.IBDCommonService>(this.Context);
            // The data isolation rules for this report come back as SQL written against master
            // table aliases. The replacements point them at the matching T0 columns, including the
            // owner supplier and customer columns. The text is appended right after the other
            // conditions, so it has to carry its own connective.
            string authSql = iBDCommonService.GetBaseDataIsolationSql(this.Context, "T_BAS_RptDataRuleConfig", "STK_StockSummaryRpt", listBaseDataTempTable);
            authSql = authSql.Replace("TBS.FStockId", "T0.FSTOCKID").Replace("TM.FMATERIALID", "T0.FMATERIALID")
                .Replace("TBSS.FStockStatusId", "T0.FSTOCKSTATUSID").Replace("TBM.FID", "T0.FBOMID")
                .Replace("TOSU.FSupplierId", "T0.FOWNERSUPPLYID").Replace("TOCU.FCUSTID", "T0.FOWNERCUSTID");
            if (!Kingdee.BOS.Util.ObjectUtils.IsNullOrEmptyOrWhiteSpace(authSql))
            {
                sbWhere.AppendLine(authSql);
            }

            // 更多过滤条件
            string strMoreFilter = this.moreFilter;
            // The extra filter contributes auxiliary property joins to the FROM part first. Its
            // report column names are then mapped so that FormatMoreFilter can rewrite it into a
            // condition on the joined tables.
            if (!string.IsNullOrEmpty(strMoreFilter))
            {
                // 拼接辅助属性的Sql
                string strAuxPropSql = GetJoinFelxSql(strMoreFilter, tmpFullTbl, "T0");
                if (!string.IsNullOrWhiteSpace(strAuxPropSql))
                {
                    sb.AppendLine(strAuxPropSql);
                }

                // Keys are report column names that may appear in the extra filter; values are the
                // joined expressions that hold those columns in this query.
                Dictionary<string, string> dctColumn = new Dictionary<string, string>();
                // 行政组织
                dctColumn.Add("FSTOCKORGNUMBER", "TORG.FNUMBER ");
                dctColumn.Add("FSTOCKORGNAME", "TORGL.FNAME ");
                // 物料
                dctColumn.Add("FMATERIALNUMBER", "TM.FNUMBER ");
                dctColumn.Add("FMATERIALNAME", "TML.FNAME ");
                dctColumn.Add("FMATERIALMODEL", "TML.FSPECIFICATION ");
                dctColumn.Add("FMATERIALGROUP_FNUMBER", "TMG.FNUMBER ");
                dctColumn.Add("FMATERIALGROUP", "TMGL.FNAME ");
                dctColumn.Add("FERPCLSID", "TMB.FERPCLSID ");
                // 物料类别
                dctColumn.Add("FMATERIALTYPEID", "TMB.FCATEGORYID ");
                dctColumn.Add("FMATERIALTYPENAME", "TMTL.FNAME ");
                // BOM
                dctColumn.Add("FBOMNO", "TBM.FNUMBER ");
                // 仓库
                dctColumn.Add("FSTOCKNUMBER", "TBS.FNUMBER ");
                dctColumn.Add("FSTOCKNAME", "TBSL.FNAME ");
                dctColumn.Add("FSTOCKGROUP", "TSGL.FNAME ");
                // 库存状态
                dctColumn.Add("FSTOCKSTATUSNUMBER", "TBSS.FNUMBER ");
                dctColumn.Add("FSTOCKSTATUSNAME", "TBSSL.FNAME ");
                // 库存组织、货主
                dctColumn.Add("FOWNERNUMBER", "TKW.FNumber ");
                dctColumn.Add("FOWNERNAME", "TKWL.FNAME ");
                // 保管者
                dctColumn.Add("FKEEPERNUMBER", "TKP.FNumber ");
                dctColumn.Add("FKEEPERNAME", "TKPL.FNAME ");

                // 从标准列表查询功能重载的方法，调用该方法可以将动态对象的过滤条件格式化成标准的SQL过滤条件
                base.FormatMoreFilter("T0", dctColumn, ref strMoreFilter);
                // The rewritten filter is wrapped in parentheses so that its OR terms stay inside
                // the AND.
                sbWhere.AppendLine(string.Format(" AND ({0})", strMoreFilter));
            }
            sb.AppendLine(sbWhere.ToString());

            var sqlParam = new List<SqlParam>();
            // @LocaleId selects localized names in every _L join. @OwnerTypeId is added only for
            // owner pages, matching the condition appended above.
            sqlParam.Add(new SqlParam("@LocaleId", DbType.Int32, this.Context.UserLocale.LCID));
            if (this.isSplitPageByOwner)
            {
                sqlParam.Add(new SqlParam("@OwnerTypeId", DbType.String, this.pagerParm.OwnerType));
            }
            // The whole detail insert is one statement, added after anything the caller queued
            // earlier.
            lstSql.Add(new SqlObject(sb.ToString(), sqlParam));

            // 执行SQL
            DBUtils.ExecuteBatch(this.Context, lstSql);
            // The list is emptied because the caller adds the grouping insert to the same list
            // next.
            lstSql.Clear();

            // 重关联索引提升性能
            string sqlIndex = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = 'IDX_TM_STK_RPTCOMMONDETAILM') CREATE INDEX IDX_TM_STK_RPTCOMMONDETAILM ON {0} (FMATERIALID)", tmpDetailRptTbl);
            Kingdee.BOS.App.Data.DBUtils.CreateSessionTemplateTableIndex(this.Context, sqlIndex);
        }

        /// <summary>
        /// 删除不进总帐
        /// </summary>
        protected void GetDeleteDataSql(List<SqlObject> lstSql)
        {
            // Queues, but does not run, a delete of summary rows flagged FISDELETE = '1'; the
            // caller executes the list.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(" DELETE FROM {0} WHERE FISDELETE = '1' ", tmpRptTbl);
            var sqlParam = new List<SqlParam>();
            lstSql.Add(new SqlObject(sb.ToString(), sqlParam));
        }

        /// <summary>
        /// 创建分组SQL
        /// </summary>
        /// <param name="lstSql"></param>
        /// <param name="strGroupby"></param>
        protected void GetInsertDataSql(List<SqlObject> lstSql, string strGroupby)
        {
            // Aggregates detail rows into the summary table, one row per distinct combination of
            // grouping columns and unit factor and precision columns. Those columns are carried
            // along so later steps can read them.
            string strQtyRule = " ";
            string strUnitQty = " ";
            // With a non-zero stockQtyRule, stock-unit quantities are computed here row by row:
            // base quantity times FSTOREURNOM divided by FSTOREURNUM, rounded to the stock unit
            // precision, then summed. For example, 24 base units with FSTOREURNOM 1, FSTOREURNUM
            // 12 and precision 0 give 2. A zero factor keeps the base quantity.
            if (this.stockQtyRule != 0)
            {
                strQtyRule = @",FSTOCKQCQTY,FSTOCKINQTY,FSTOCKOUTQTY ";
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(@",SUM(ROUND(CASE WHEN FSTOREURNUM=0 OR FSTOREURNOM=0 THEN FBASEQCQTY ELSE TO_DECIMAL(TO_DECIMAL(FBASEQCQTY*FSTOREURNOM, 23,10)/FSTOREURNUM, 23,10) END, FSTOCKUNITPRE)) AS FSTOCKQCQTY ");
                sb.AppendLine(@",SUM(ROUND(CASE WHEN FSTOREURNUM=0 OR FSTOREURNOM=0 THEN FBASEINQTY ELSE TO_DECIMAL(TO_DECIMAL(FBASEINQTY*FSTOREURNOM, 23,10)/FSTOREURNUM, 23,10) END, FSTOCKUNITPRE)) AS FSTOCKINQTY ");
                sb.AppendLine(@",SUM(ROUND(CASE WHEN FSTOREURNUM=0 OR FSTOREURNOM=0 THEN FBASEOUTQTY ELSE TO_DECIMAL(TO_DECIMAL(FBASEOUTQTY*FSTOREURNOM, 23,10)/FSTOREURNUM, 23,10) END, FSTOCKUNITPRE)) AS FSTOCKOUTQTY ");
                strUnitQty = sb.ToString();
            }

            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine(string.Format(" INSERT /*+ APPEND */ INTO {0} ( ", tmpRptTbl));
            // Insert columns are the grouping columns with the T0 prefix removed. The select list
            // below must name matching columns in the same order.
            sbSql.AppendFormat(" FGUID, FORDERBY,{0},FAUXPROP,FPRICEPRE,FAMOUNTPRE,FSTOREURNUM,FSTOREURNOM,FBASEUNITPRE,FSTOCKUNITPRE,FSECUNITPRE, "
                                    , strGroupby.Replace("T0.", ""));
            sbSql.AppendLine(" FBASEQCQTY,FSECQCQTY, ");
            sbSql.AppendLine(" FBASEINQTY,FBASEINPRICE,FSECINQTY,FSECINPRICE,FINAMOUNT, ");
            sbSql.AppendFormat(" FBASEOUTQTY,FBASEOUTPRICE,FSECOUTQTY,FSECOUTPRICE,FOUTAMOUNT {0}", strQtyRule);
            sbSql.AppendLine(" ) ");
            sbSql.AppendLine(" SELECT ");
            // In the select list, the R names read the plain id columns, so FAUXPROPIDR and
            // FSTOCKLOCIDR receive the same values as FAUXPROPID and FSTOCKLOCID. This matches the
            // GROUP BY from GetFlexGroupString. Both precisions start at 2 until
            // GetUpdatePricePrecSql changes them.
            sbSql.AppendFormat(" NEWID() AS FGUID, 0, {0}, ' ' AS FAUXPROP, 2 AS FPRICEPRE, 2 AS FAMOUNTPRE,FSTOREURNUM,FSTOREURNOM,FBASEUNITPRE,FSTOCKUNITPRE,FSECUNITPRE, "
                    , strGroupby.Replace("FAUXPROPIDR", "FAUXPROPID").Replace("FSTOCKLOCIDR", "FSTOCKLOCID"));
            // Opening quantities sum every qualifying row, whatever its FORDERBY.
            sbSql.AppendLine(" SUM(T0.FBASEQCQTY),SUM(T0.FSECQCQTY),");
            // The inbound amount sums FIOAMOUNT over FORDERBY 0 rows marked I, and the inbound
            // price divides it by the summed inbound quantity, or is 0 when that quantity is 0.
            // Amounts 100 and 50 over quantities 10 and 5 give 150 / 15 = 10.
            sbSql.AppendLine(" SUM(T0.FBASEINQTY),CASE WHEN SUM(T0.FBASEINQTY) <>0 THEN TO_DECIMAL(SUM(CASE WHEN T0.FORDERBY = 0 AND T0.FSTOCKIO = 'I' THEN T0.FIOAMOUNT ELSE 0 END)/ SUM(T0.FBASEINQTY),23,10) ELSE 0 END AS FBASEINPRICE,");
            // The secondary-unit inbound price divides the same amount by the secondary quantity
            // instead.
            sbSql.AppendLine(" SUM(T0.FSECINQTY),CASE WHEN SUM(T0.FSECINQTY) <>0 THEN TO_DECIMAL(SUM(CASE WHEN T0.FORDERBY = 0 AND T0.FSTOCKIO = 'I' THEN T0.FIOAMOUNT ELSE 0 END)/ SUM(T0.FSECINQTY),23,10) ELSE 0 END AS FSECINPRICE,");
            sbSql.AppendLine(" SUM(CASE WHEN T0.FORDERBY = 0 AND T0.FSTOCKIO = 'I' THEN T0.FIOAMOUNT ELSE 0 END) AS FINAMOUNT, ");
            // The outbound price adds, to the O amounts, FIOPRICE times outbound quantity for
            // PUR_ReceiveBill rows, then divides by the total outbound quantity.
            sbSql.AppendLine(" SUM(T0.FBASEOUTQTY),CASE WHEN SUM(T0.FBASEOUTQTY) <>0 THEN TO_DECIMAL((SUM(CASE WHEN T0.FORDERBY = 0 AND T0.FSTOCKIO = 'O' THEN T0.FIOAMOUNT ELSE 0 END) ");
            sbSql.AppendLine(" + SUM(CASE WHEN T0.FORDERBY = 0 AND T0.FFORMID = 'PUR_ReceiveBill' THEN T0.FIOPRICE*T0.FBASEOUTQTY ELSE 0 END)) / SUM(T0.FBASEOUTQTY), 23,10) ELSE 0 END AS FBASEOUTPRICE,");
            sbSql.AppendLine(" SUM(T0.FSECOUTQTY),CASE WHEN SUM(T0.FSECOUTQTY) <> 0 THEN TO_DECIMAL((SUM(CASE WHEN T0.FORDERBY = 0 AND T0.FSTOCKIO = 'O' THEN T0.FIOAMOUNT ELSE 0 END) ");
            sbSql.AppendLine(" + SUM(CASE WHEN T0.FORDERBY = 0 AND T0.FFORMID = 'PUR_ReceiveBill' THEN T0.FIOPRICE*T0.FBASEOUTQTY ELSE 0 END)) / SUM(T0.FSECOUTQTY), 23,10) ELSE 0 END AS FSECOUTPRICE,");
            // The outbound amount adds, to the O amounts, each PUR_ReceiveBill row's inbound
            // amount scaled by outbound over inbound quantity. A row with amount 100, inbound 10
            // and outbound 4 contributes 40.
            sbSql.AppendLine(" (SUM(CASE WHEN T0.FORDERBY = 0 AND T0.FSTOCKIO = 'O' THEN T0.FIOAMOUNT ELSE 0 END) ");
            sbSql.AppendFormat(" + TO_DECIMAL(SUM(CASE WHEN T0.FORDERBY = 0 AND T0.FFORMID = 'PUR_ReceiveBill' THEN T0.FIOAMOUNT/T0.FBASEINQTY*T0.FBASEOUTQTY ELSE 0 END), 23,10)) AS FOUTAMOUNT {0}", strUnitQty);
            sbSql.AppendLine(string.Format(" FROM {0} T0 ", tmpDetailRptTbl));
            // GROUP BY swaps the R columns for plain id columns to match the select list. It also
            // adds the unit factor and precision columns because they are selected without
            // aggregation.
            string strGroupString = GetFlexGroupString(strGroupby);
            sbSql.AppendFormat(" GROUP BY {0}  ", strGroupString);
            sbSql.AppendLine(",FSTOREURNUM,FSTOREURNOM,FBASEUNITPRE,FSTOCKUNITPRE,FSECUNITPRE");
            var sqlParam = new List<SqlParam>();
            lstSql.Add(new SqlObject(sbSql.ToString(), sqlParam));
        }

        /// <summary>
        /// 辅助属性，显示Id的值
        /// </summary>
        /// <param name="strGroupby"></param>
        /// <returns></returns>
        private string GetFlexGroupString(string strGroupby)
        {
            // Removes T0.FAUXPROPIDR in whichever form appears: with a trailing comma, with a
            // leading comma, or alone. It then appends T0.FAUXPROPID unless that is already
            // present. For example, T0.FMATERIALID,T0.FAUXPROPIDR,T0.FSTOCKID becomes
            // T0.FMATERIALID,T0.FSTOCKID,T0.FAUXPROPID.
            string strRet = strGroupby;
            bool isReplace = false;
            if (strRet.Contains("T0.FAUXPROPIDR,"))
            {
                isReplace = true;
                strRet = strRet.Replace("T0.FAUXPROPIDR,", "");
            }
            else if (strRet.Contains(",T0.FAUXPROPIDR"))
            {
                isReplace = true;
                strRet = strRet.Replace(",T0.FAUXPROPIDR", "");
            }
            else if (strRet.Contains("T0.FAUXPROPIDR"))
            {
                isReplace = true;
                strRet = strRet.Replace("T0.FAUXPROPIDR", "");
            }
            // The check runs after removal, so only a plain T0.FAUXPROPID that was grouped
            // separately stops the append, which keeps the column from being grouped twice.
            if (isReplace && !strRet.Contains("T0.FAUXPROPID"))
            {
                strRet += ",T0.FAUXPROPID";
            }

            // The location columns go through the same steps with a fresh flag.
            isReplace = false;
            if (strRet.Contains("T0.FSTOCKLOCIDR,"))
            {
                isReplace = true;
                strRet = strRet.Replace("T0.FSTOCKLOCIDR,", "");
            }
            else if (strRet.Contains(",T0.FSTOCKLOCIDR"))
            {
                isReplace = true;
                strRet = strRet.Replace(",T0.FSTOCKLOCIDR", "");
            }
            else if (strRet.Contains("T0.FSTOCKLOCIDR"))
            {
                isReplace = true;
                strRet = strRet.Replace("T0.FSTOCKLOCIDR", "");
            }
            if (isReplace && !strRet.Contains("T0.FSTOCKLOCID"))
            {
                strRet += ",T0.FSTOCKLOCID";
            }
            // The result must list the same columns as the select list after its R replacements,
            // or the aggregation would not be valid SQL.
            return strRet;
        }

        /// <summary>
        /// 创建分组SQL
        /// </summary>
        /// <param name="strGroupby"></param>
        /// <returns></returns>
        protected void GetInsertDataSql(List<SqlObject> lstSql, string strGroupby, List<Kingdee.BOS.Core.Permission.Objects.BaseDataTempTable> listBaseDataTempTable)
        {
            // Direct-path aggregation straight from the full source table. Only grouping ids,
            // quantities, amounts and prices are inserted; units, precisions and names are merged
            // in later by GUID.
            string strQtyRule = " ";
            string strUnitQty = " ";
            // The conversion reads factors and the stock unit precision from the joined material
            // stock and unit tables. A missing factor keeps the base quantity, and a missing
            // precision rounds to whole numbers.
            if (this.stockQtyRule != 0)
            {
                strQtyRule = @",FSTOCKQCQTY,FSTOCKINQTY,FSTOCKOUTQTY ";
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(@",SUM(ROUND(CASE WHEN ISNULL(TMS.FSTOREURNUM,0)=0 OR ISNULL(TMS.FSTOREURNOM,0)=0 THEN FBASEQCQTY ELSE TO_DECIMAL(TO_DECIMAL(FBASEQCQTY*TMS.FSTOREURNOM, 23,10)/TMS.FSTOREURNUM, 23,10) END, ISNULL(TUS.FPRECISION,0))) AS FSTOCKQCQTY ");
                sb.AppendLine(@",SUM(ROUND(CASE WHEN ISNULL(TMS.FSTOREURNUM,0)=0 OR ISNULL(TMS.FSTOREURNOM,0)=0 THEN FBASEINQTY ELSE TO_DECIMAL(TO_DECIMAL(FBASEINQTY*TMS.FSTOREURNOM, 23,10)/TMS.FSTOREURNUM, 23,10) END, ISNULL(TUS.FPRECISION,0))) AS FSTOCKINQTY ");
                sb.AppendLine(@",SUM(ROUND(CASE WHEN ISNULL(TMS.FSTOREURNUM,0)=0 OR ISNULL(TMS.FSTOREURNOM,0)=0 THEN FBASEOUTQTY ELSE TO_DECIMAL(TO_DECIMAL(FBASEOUTQTY*TMS.FSTOREURNOM, 23,10)/TMS.FSTOREURNUM, 23,10) END, ISNULL(TUS.FPRECISION,0))) AS FSTOCKOUTQTY ");
                strUnitQty = sb.ToString();
            }

            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine(string.Format(" INSERT /*+ APPEND */ INTO {0} ( ", tmpRptTbl));
            sbSql.AppendFormat(" FGUID, FORDERBY,{0},FAUXPROP,FPRICEPRE,FAMOUNTPRE, "
                                    , strGroupby.Replace("T0.", ""));
            sbSql.AppendLine(" FBASEQCQTY,FSECQCQTY, ");
            sbSql.AppendLine(" FBASEINQTY,FBASEINPRICE,FSECINQTY,FSECINPRICE,FINAMOUNT, ");
            sbSql.AppendFormat(" FBASEOUTQTY,FBASEOUTPRICE,FSECOUTQTY,FSECOUTPRICE,FOUTAMOUNT {0}", strQtyRule);
            sbSql.AppendLine(" ) ");
            sbSql.AppendLine(" SELECT ");
            // FMASTERID is read from the joined material row, so the select list and the GROUP BY
            // both use TM.FMASTERID.
            sbSql.AppendFormat(" NEWID() AS FGUID, 0, {0}, ' ' AS FAUXPROP, 2 AS FPRICEPRE, 2 AS FAMOUNTPRE, "
                    , strGroupby.Replace("FAUXPROPIDR", "FAUXPROPID").Replace("FSTOCKLOCIDR", "FSTOCKLOCID").Replace("T0.FMASTERID", "TM.FMASTERID"));
            sbSql.AppendLine(" SUM(T0.FBASEQCQTY),SUM(T0.FSECQCQTY),");
            sbSql.AppendLine(" SUM(T0.FBASEINQTY),CASE WHEN SUM(T0.FBASEINQTY) <>0 THEN TO_DECIMAL(SUM(CASE WHEN T0.FORDERBY = 0 AND T0.FSTOCKIO = 'I' THEN T0.FIOAMOUNT ELSE 0 END)/ SUM(T0.FBASEINQTY),23,10) ELSE 0 END AS FBASEINPRICE,");
            sbSql.AppendLine(" SUM(T0.FSECINQTY),CASE WHEN SUM(T0.FSECINQTY) <>0 THEN TO_DECIMAL(SUM(CASE WHEN T0.FORDERBY = 0 AND T0.FSTOCKIO = 'I' THEN T0.FIOAMOUNT ELSE 0 END)/ SUM(T0.FSECINQTY),23,10) ELSE 0 END AS FSECINPRICE,");
            sbSql.AppendLine(" SUM(CASE WHEN T0.FORDERBY = 0 AND T0.FSTOCKIO = 'I' THEN T0.FIOAMOUNT ELSE 0 END) AS FINAMOUNT, ");
            sbSql.AppendLine(" SUM(T0.FBASEOUTQTY),CASE WHEN SUM(T0.FBASEOUTQTY) <>0 THEN TO_DECIMAL((SUM(CASE WHEN T0.FORDERBY = 0 AND T0.FSTOCKIO = 'O' THEN T0.FIOAMOUNT ELSE 0 END) ");
            sbSql.AppendLine(" + SUM(CASE WHEN T0.FORDERBY = 0 AND T0.FFORMID = 'PUR_ReceiveBill' THEN T0.FIOPRICE*T0.FBASEOUTQTY ELSE 0 END)) / SUM(T0.FBASEOUTQTY), 23,10) ELSE 0 END AS FBASEOUTPRICE,");
            sbSql.AppendLine(" SUM(T0.FSECOUTQTY),CASE WHEN SUM(T0.FSECOUTQTY) <> 0 THEN TO_DECIMAL((SUM(CASE WHEN T0.FORDERBY = 0 AND T0.FSTOCKIO = 'O' THEN T0.FIOAMOUNT ELSE 0 END) ");
            sbSql.AppendLine(" + SUM(CASE WHEN T0.FORDERBY = 0 AND T0.FFORMID = 'PUR_ReceiveBill' THEN T0.FIOPRICE*T0.FBASEOUTQTY ELSE 0 END)) / SUM(T0.FSECOUTQTY), 23,10) ELSE 0 END AS FSECOUTPRICE,");
            sbSql.AppendLine(" (SUM(CASE WHEN T0.FORDERBY = 0 AND T0.FSTOCKIO = 'O' THEN T0.FIOAMOUNT ELSE 0 END) ");
            sbSql.AppendFormat(" + TO_DECIMAL(SUM(CASE WHEN T0.FORDERBY = 0 AND T0.FFORMID = 'PUR_ReceiveBill' THEN T0.FIOAMOUNT/T0.FBASEINQTY*T0.FBASEOUTQTY ELSE 0 END), 23,10)) AS FOUTAMOUNT {0}", strUnitQty);
            // The inner joins that follow drop full-table rows that have no material base or
            // material record.
            sbSql.AppendLine(string.Format(" FROM {0} T0 ", tmpFullTbl));

            // 辅助属性支持多选，会导致多笔记录, 减少辅助表数据
            sbSql.AppendLine(" INNER JOIN T_BD_MATERIALBASE MB ON T0.FMATERIALID = MB.FMATERIALID ");

            // 为了取物料
            sbSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON T0.FMATERIALID = TM.FMATERIALID ");    // 关联物料表，分页取数据与最后取分页数据联合

            // The material stock and unit joins are added only when the conversion text above
            // references them; both conditions must change together.
            if (this.stockQtyRule != 0)
            {
                // 关联辅单位换算
                sbSql.AppendLine(" LEFT JOIN T_BD_MATERIALSTOCK TMS ON MB.FMATERIALID=TMS.FMATERIALID ");
                sbSql.AppendLine(" LEFT JOIN T_BD_UNIT TUS ON TMS.FSTOREUNITID=TUS.FUNITID ");
            }

            // The same date and organization conditions as the detail path, applied here directly
            // to the full table.
            if (this.IsSplitPageByOrg)
            {
                sbSql.AppendLine(string.Format(" WHERE T0.FSTOCKORGID={0}  ", this.pagerParm.StockOrgId.ToString()));
                sbSql.AppendLine(string.Format(" AND ((T0.FORDERBY=-200 AND T0.FFORMID is null AND T0.FDATE>={0} AND T0.FDATE<{1}) OR (T0.FORDERBY=-200 AND T0.FFORMID='STKINV' AND T0.FDATE={0}) OR  T0.FORDERBY=0)",
                    //单据日期
                    this.GetKsqlDatetime(this.dctOrgDate[pagerParm.StockOrgId]),
                    //单据日期
                    this.GetKsqlDatetime(this.beginDate)));
            }
            else
            {

                StringBuilder sbOrgs = new StringBuilder();
                int i = 0;
                foreach (var item in this.dctOrgDate)
                {
                    if (i == 0)
                    {
                        //单据日期
                        sbOrgs.AppendFormat(" (T0.FSTOCKORGID={2} AND ((T0.FORDERBY=-200 AND T0.FFORMID is null AND T0.FDATE>={0} AND T0.FDATE<{1}) OR (T0.FORDERBY=-200 AND T0.FFORMID='STKINV' AND T0.FDATE={0}) OR T0.FORDERBY=0)) ",
                            this.GetKsqlDatetime(this.dctOrgDate[item.Key]),
                            this.GetKsqlDatetime(this.beginDate),
                            item.Key);
                    }
                    else
                    {
                        // 单据日期
                        sbOrgs.AppendFormat(" OR (T0.FSTOCKORGID={2} AND ((T0.FORDERBY=-200 AND T0.FFORMID is null AND T0.FDATE>={0} AND T0.FDATE<{1}) OR (T0.FORDERBY=-200 AND T0.FFORMID='STKINV' AND T0.FDATE={0}) OR T0.FORDERBY=0)) ",
                            this.GetKsqlDatetime(this.dctOrgDate[item.Key]),
                            this.GetKsqlDatetime(this.beginDate),
                            item.Key);
                    }

                    i++;
                }
                sbSql.AppendLine(string.Format(" WHERE ({0})", sbOrgs.ToString()));
            }

            if (this.isSplitPageByOwner)
            {
                sbSql.AppendLine(string.Format("   AND T0.FOWNERTYPEID=@OwnerTypeId AND T0.FOWNERID={0} ", this.pagerParm.OwnerId.ToString()));
            }

            // 数据权限
            IxbeNo.BD.Contracts.IBDCommonService iBDCommonService = IxbeNo.BD.Contracts.ServiceFactory.GetService<IxbeNo.BD.Contracts.IBDCommonService>(this.Context);
            // Isolation SQL is redirected to T0 columns because this query joins only MB, TM and
            // optionally TMS and TUS, so the stock, stock status and BOM aliases are not present.
            string authSql = iBDCommonService.GetBaseDataIsolationSql(this.Context, "T_BAS_RptDataRuleConfig", "STK_StockSummaryRpt", listBaseDataTempTable);
            authSql = authSql.Replace("TBS.FStockId", "T0.FSTOCKID").Replace("TM.FMATERIALID", "T0.FMATERIALID")
                .Replace("TBSS.FStockStatusId", "T0.FSTOCKSTATUSID").Replace("TBM.FID", "T0.FBOMID")
                .Replace("TOSU.FSupplierId", "T0.FOWNERSUPPLYID").Replace("TOCU.FCUSTID", "T0.FOWNERCUSTID");
            if (!Kingdee.BOS.Util.ObjectUtils.IsNullOrEmptyOrWhiteSpace(authSql))
            {
                sbSql.AppendLine(authSql);
            }

            // GROUP BY applies the same FMASTERID swap as the select list before the R columns are
            // replaced. No unit columns are added because none are selected.
            string strGroupby1 = GetFlexGroupString(strGroupby.Replace("T0.FMASTERID", "TM.FMASTERID"));
            // 分组
            sbSql.AppendFormat(" GROUP BY {0}  ", strGroupby1);
            // Only owner pages bind a parameter here, since this query has no localized joins.
            var sqlParam = new List<SqlParam>();
            if (this.isSplitPageByOwner)
            {
                sqlParam.Add(new SqlParam("@OwnerTypeId", DbType.String, this.pagerParm.OwnerType));
            }
            lstSql.Add(new SqlObject(sbSql.ToString(), sqlParam));
        }

        /// <summary>
        /// 更新小数精度
        /// </summary>
        /// <param name="lstSql"></param>
        private void GetUpdatePricePrecSql(List<SqlObject> lstSql)
        {
            // The finance service returns a table expression for the page organization's settings,
            // and the first row's local currency supplies price and amount digits.
            string strSql = "";
            string strFinceSetting = IxbeNo.BD.Contracts.ServiceFactory.GetService<IxbeNo.BD.Contracts.FIN.IFINServiceForCommon>(this.Context)
                .GetDefaultRateTypeAndCurrDataBySubOrgIds(this.Context, this.pagerParm.StockOrgId.ToString(), 0);
            int priceprec = 0;
            int pricuntprec = 0;
            strSql = string.Format(@"SELECT TOP 1 ISNULL(T1.FSETTLEORGID,0) FSETTLEORGID,ISNULL(T2.FPRICEDIGITS,0) FPRICEDIGITS,ISNULL(T2.FAMOUNTDIGITS ,0) FAMOUNTDIGITS
FROM {0} T1 INNER JOIN T_BD_CURRENCY T2 ON T1.FLOCALCURRENCYID= T2.FCURRENCYID", strFinceSetting);
            // With no matching row, both digits stay 0 and no update is queued.
            DataTable precTable = DBUtils.ExecuteDataSet(this.Context, strSql).Tables[0];
            if (precTable.Rows.Count > 0)
            {
                priceprec = Convert.ToInt32(precTable.Rows[0]["FPRICEDIGITS"]);
                pricuntprec = Convert.ToInt32(precTable.Rows[0]["FAMOUNTDIGITS"]);
            }
            // If either count is positive, both columns are overwritten. Price 4 with amount 0
            // sets the amount precision to 0, while 0 and 0 keep the default of 2.
            if (priceprec > 0 || pricuntprec > 0)
            {
                strSql = string.Format(@"UPDATE {0} SET FPRICEPRE = @PricePre,FAMOUNTPRE = @AmountPre", this.tmpRptTbl);
                var sqlParams = new List<SqlParam>();
                sqlParams.Add(new SqlParam("@PricePre", KDDbType.Int32, priceprec));
                sqlParams.Add(new SqlParam("@AmountPre", KDDbType.Int32, pricuntprec));
                lstSql.Add(new SqlObject(strSql, sqlParams));
            }
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        protected void GetUpdateExtDataDataSql(List<SqlObject> lstSql)
        {
            // Fills descriptive columns of direct-path summary rows by merging them, matched on
            // FGUID, with a SELECT over the same table joined to master data. It also builds
            // position number text when that column is shown.
            StringBuilder sbWhereJoinSql = new StringBuilder();
            StringBuilder sbFlexInfo = new StringBuilder();

            List<string> colName = new List<string>();

            bool isSqlServer = this.Context.DatabaseType == DatabaseType.MS_SQL_Server;
            if (this.isShowStockLocNumber)
            {
                Dictionary<string, string> allNum = new Dictionary<string, string>();
                Dictionary<string, string> allName = new Dictionary<string, string>(); ;
                // GetAllFlexValues gives, per flex dimension key, a number and a name. Each key is
                // used as a column of T_BAS_FLEXVALUESDETAIL and in the join alias VV plus key.
                GetAllFlexValues(this.Context, ref allNum, ref allName);
                foreach (var flexkey in allNum.Keys)
                {
                    // Single quotes in the dimension name are doubled because the name is embedded
                    // in a SQL string literal.
                    string flexName = (allName[flexkey] ?? string.Empty).Replace("'", "''");
                    if (isSqlServer)
                    { // 数据库SQL SERVER
                        // MSSQLServer
                        sbWhereJoinSql.AppendLine()
                            .AppendFormat(@"
                                                            LEFT JOIN T_BAS_FLEXVALUESENTRY AS VV{0} 
                                                            ON FVD.{0}=VV{0}.FENTRYID ", flexkey);
                        if (this.isShowStockLocNumber)
                        {
                            // Each valued dimension contributes name:number;. A location with two
                            // valued dimensions A and B therefore yields A:01;B:03;.
                            colName.Add(string.Format(@" (CASE WHEN VV{1}.FNUMBER IS NOT NULL THEN N'{0}:' + CONVERT(NVARCHAR(100), VV{1}.FNUMBER) + N';' ELSE N'' END) ", flexName, flexkey));
                        }
                    }
                    else
                    {
                        // Oracle
                        sbWhereJoinSql.AppendLine()
                            .AppendFormat(@"
                                                            LEFT JOIN T_BAS_FLEXVALUESENTRY VV{0} 
                                                            ON FVD.{0}=VV{0}.FENTRYID ", flexkey);
                        if (this.isShowStockLocNumber)
                        {
                            colName.Add(string.Format(@" (CASE WHEN VV{1}.FNUMBER IS NOT NULL THEN N'{0}:'|| CAST(VV{1}.FNUMBER AS NVARCHAR2(100)) || N';' ELSE N' ' END) ", flexName, flexkey));
                        }
                    }
                }
            }
            // With no dimension expressions, the position number is an empty literal: '' on SQL
            // Server and ' ' on Oracle.
            string strSql = "";
            // The SQL Server and Oracle texts differ in null function, parameter prefix,
            // concatenation and cast. The SQL Server MERGE ends with the semicolon that statement
            // requires.
            if (isSqlServer)
            {
                // Microsoft SQL server，特殊语法，用MERGE
                // 选择仓位为T_BAS_FLEXVALUESDETAIL(Oracle中FLEXVALUESDETAIL) 不为选择仓位为T_BD_STOCKLOC(STOCKLOC)
                strSql = string.Format(@"/*dialect*/ 
MERGE INTO {0} IT USING (
    SELECT TP.FGUID,TORG.FNUMBER AS FSTOCKORGNUMBER,TORGL.FNAME AS FSTOCKORGNAME,ISNULL(TMS.FSTOREURNUM,0) AS FSTOREURNUM,ISNULL(TMS.FSTOREURNOM,0) AS FSTOREURNOM,ISNULL(TM.FNUMBER,'') AS FMATERIALNO, 
        ISNULL(TUB.FPRECISION,0) AS FBASEUNITPRE, ISNULL(TUS.FPRECISION,0) AS FSTOCKUNITPRE, ISNULL(TUA.FPRECISION,0) AS FSECUNITPRE, 
        TM.FNUMBER AS FMATERIALNUMBER,TML.FNAME AS FMATERIALNAME,TML.FSPECIFICATION AS FMATERIALMODEL, 
        TMB.FERPCLSID AS FERPCLSID,ISNULL(TMG.FNUMBER, '') AS FMATERIALGROUP_FNUMBER,ISNULL(TMGL.FNAME, '') AS FMATERIALGROUP, ISNULL(TMTL.FNAME,'') AS FMATERIALTYPENAME,
        ISNULL(TMT.FCATEGORYID,0) AS FMATERIALTYPEID,TBS.FNUMBER AS FSTOCKNUMBER,TBSL.FNAME AS FSTOCKNAME,ISNULL(TSGL.FNAME, '') AS FSTOCKGROUP,
        '{1}' AS FSTOCKLOC,
        CONVERT(NVARCHAR(1500), {6}) AS FSTOCKPOSNUMBER,
        TBSS.FNUMBER AS FSTOCKSTATUSNUMBER,TBSSL.FNAME AS FSTOCKSTATUSNAME,        
        CASE TP.FOWNERTYPEID WHEN 'BD_Supplier' THEN N'{2}' WHEN 'BD_Customer' THEN N'{3}' ELSE N'{4}' END AS FOWNERTYPENAME,
        TKW.FNumber AS FOWNERNumber,TKWL.FNAME AS FOWNERNAME, 
        CASE TP.FKEEPERTYPEID WHEN 'BD_Supplier' THEN N'{2}' WHEN 'BD_Customer' THEN N'{3}' ELSE N'{4}' END AS FKEEPERTYPENAME,
        TKP.FNumber AS FKEEPERNumber,TKPL.FNAME AS FKEEPERNAME,
        TBM.FNUMBER AS FBOMNO,TP.FMTONO,ISNULL(TMB.FBASEUNITID,0) AS FBASEUNITID,TULB.FNAME AS FBASEUNITNAME, 
        ISNULL(TMS.FSTOREUNITID,0) AS FSTOCKUNITID,TULS.FNAME AS FSTOCKUNITNAME, ISNULL(TMS.FAUXUNITID,0) AS FSECUNITID,TULA.FNAME AS FSECUNITNAME,
        TM_C.FNumber AS FCMaterialNumber,ISNULL(TM_CL.FName,' ') AS FCMaterialName   
        FROM {0} TP LEFT JOIN T_BD_MATERIAL TM ON TP.FMATERIALID=TM.FMATERIALID 
        LEFT JOIN T_BD_STOCK TBS ON TP.FSTOCKID=TBS.FSTOCKID 
        LEFT JOIN T_BD_MATERIALBASE TMB ON TP.FMATERIALID=TMB.FMATERIALID 
        LEFT JOIN T_ORG_ORGANIZATIONS TORG ON TP.FSTOCKORGID=TORG.FORGID 
	    LEFT JOIN T_ORG_ORGANIZATIONS_L TORGL ON TORG.FORGID=TORGL.FORGID AND TORGL.FLOCALEID=@LocaleId 
        LEFT JOIN T_BD_MATERIAL_L TML ON TP.FMATERIALID=TML.FMATERIALID AND TML.FLOCALEID= @LocaleId 
        LEFT JOIN T_BD_MATERIALGROUP TMG ON TM.FMATERIALGROUP=TMG.FID 
        LEFT JOIN T_BD_MATERIALGROUP_L TMGL ON TMG.FID=TMGL.FID AND TMGL.FLOCALEID= @LocaleId 
        LEFT JOIN T_BD_MATERIALSTOCK TMS ON TP.FMATERIALID=TMS.FMATERIALID 
        LEFT JOIN T_BD_MATERIALCATEGORY TMT ON TMB.FCATEGORYID=TMT.FCATEGORYID 
        LEFT JOIN T_BD_MATERIALCATEGORY_L TMTL ON TMT.FCATEGORYID=TMTL.FCATEGORYID AND TMTL.FLOCALEID= @LocaleId 
        LEFT JOIN V_ITEMCLASS_KEEPER TKP ON TP.FKEEPERID=TKP.FITEMID
        LEFT JOIN V_ITEMCLASS_KEEPER_L TKPL ON TP.FKEEPERID=TKPL.FITEMID AND TKPL.FLOCALEID= @LocaleId 
        LEFT JOIN V_ITEMCLASS_OWNER TKW ON TP.FOWNERID=TKW.FITEMID  
        LEFT JOIN V_ITEMCLASS_OWNER_L TKWL ON TP.FOWNERID=TKWL.FITEMID AND TKWL.FLOCALEID= @LocaleId 
        LEFT JOIN T_BD_STOCK_L TBSL ON TP.FSTOCKID=TBSL.FSTOCKID AND TBSL.FLOCALEID= @LocaleId 
        LEFT JOIN T_BD_STOCKGROUP_L TSGL ON TBS.FGROUP=TSGL.FID AND TSGL.FLOCALEID= @LocaleId 
        LEFT JOIN T_BD_STOCKSTATUS TBSS ON TP.FSTOCKSTATUSID=TBSS.FSTOCKSTATUSID 
        LEFT JOIN T_BD_STOCKSTATUS_L TBSSL ON TBSS.FSTOCKSTATUSID=TBSSL.FSTOCKSTATUSID AND TBSSL.FLOCALEID= @LocaleId 
        LEFT JOIN T_BD_UNIT TUB ON TMB.FBASEUNITID=TUB.FUNITID 
        LEFT JOIN T_BD_UNIT TUS ON TMS.FSTOREUNITID=TUS.FUNITID 
        LEFT JOIN T_BD_UNIT TUA ON TMS.FAUXUNITID=TUA.FUNITID 
        LEFT JOIN T_BD_UNIT_L TULB ON TMB.FBASEUNITID=TULB.FUNITID AND TULB.FLOCALEID= @LocaleId 
        LEFT JOIN T_BD_UNIT_L TULS ON TMS.FSTOREUNITID=TULS.FUNITID AND TULS.FLOCALEID= @LocaleId 
        LEFT JOIN T_BD_UNIT_L TULA ON TMS.FAUXUNITID=TULA.FUNITID AND TULA.FLOCALEID= @LocaleId 
        LEFT JOIN T_ENG_BOM TBM ON TP.FBOMID=TBM.FID 
        LEFT JOIN T_BAS_FLEXVALUESDETAIL FVD ON TP.FSTOCKLOCID = FVD.FID
        LEFT JOIN T_BD_MATERIAL TM_C ON TM_C.FMASTERID=TP.FMASTERID AND TM_C.FMATERIALID=TM_C.FMASTERID
        LEFT JOIN T_BD_MATERIAL_L TM_CL ON TM_CL.FMATERIALID=TM_C.FMATERIALID AND TM_CL.FLOCALEID=@LocaleId  
        {5} 
        {7}
) IT2 
ON (IT.FGUID = IT2.FGUID)
WHEN MATCHED THEN UPDATE 
SET IT.FSTOREURNUM = IT2.FSTOREURNUM,IT.FSTOREURNOM = IT2.FSTOREURNOM,
IT.FMATERIALNO = IT2.FMATERIALNO,IT.FBASEUNITPRE = IT2.FBASEUNITPRE,
IT.FSTOCKORGNUMBER = IT2.FSTOCKORGNUMBER,IT.FSTOCKORGNAME = IT2.FSTOCKORGNAME,
IT.FSTOCKUNITPRE = IT2.FSTOCKUNITPRE,IT.FSECUNITPRE = IT2.FSECUNITPRE,
IT.FMATERIALNUMBER = IT2.FMATERIALNUMBER,IT.FMATERIALNAME = IT2.FMATERIALNAME,
IT.FMATERIALMODEL = IT2.FMATERIALMODEL,IT.FERPCLSID = IT2.FERPCLSID,
IT.FMATERIALGROUP_FNUMBER = IT2.FMATERIALGROUP_FNUMBER,IT.FMATERIALGROUP = IT2.FMATERIALGROUP,IT.FMATERIALTYPENAME = IT2.FMATERIALTYPENAME,
IT.FMATERIALTYPEID = IT2.FMATERIALTYPEID,IT.FSTOCKNUMBER = IT2.FSTOCKNUMBER,
IT.FSTOCKNAME = IT2.FSTOCKNAME,IT.FSTOCKPOSNUMBER = IT2.FSTOCKPOSNUMBER,IT.FSTOCKGROUP = IT2.FSTOCKGROUP,
IT.FSTOCKSTATUSNUMBER = IT2.FSTOCKSTATUSNUMBER,IT.FSTOCKSTATUSNAME = IT2.FSTOCKSTATUSNAME,
IT.FOWNERTYPENAME = IT2.FOWNERTYPENAME,IT.FOWNERNUMBER = IT2.FOWNERNUMBER,IT.FOWNERNAME = IT2.FOWNERNAME,
IT.FKEEPERTYPENAME = IT2.FKEEPERTYPENAME,IT.FKEEPERNUMBER = IT2.FKEEPERNUMBER,IT.FKEEPERNAME = IT2.FKEEPERNAME,
IT.FBOMNO = IT2.FBOMNO,IT.FMTONO = IT2.FMTONO,IT.FBASEUNITID = IT2.FBASEUNITID,
IT.FBASEUNITNAME = IT2.FBASEUNITNAME,IT.FSTOCKUNITID = IT2.FSTOCKUNITID,
IT.FSTOCKUNITNAME = IT2.FSTOCKUNITNAME,IT.FSECUNITID = IT2.FSECUNITID,
IT.FSECUNITNAME = IT2.FSECUNITNAME,IT.FCMaterialNumber=IT2.FCMaterialNumber,IT.FCMaterialName=IT2.FCMaterialName ;"
                                                                               , tmpRptTbl  // 0
                                                                               , " "  // 1
                                                                               , ResManager.LoadKDString("供应商", "004021030004588", SubSystemType.SCM)  // 2
                                                                               , ResManager.LoadKDString("客户", "004021030004591", SubSystemType.SCM)    // 3
                                                                               , ResManager.LoadKDString("业务组织", "004021030004594", SubSystemType.SCM)  // 4
                                                                               , sbFlexInfo.ToString()  // 5
                                                                               , colName.Count == 0 ? "''" : string.Join(" + ", colName) // 6
                                                                               , sbWhereJoinSql.ToString() // 7
                                                                               );
                var sqlParam = new List<SqlParam>();
                // @LocaleId feeds every localized join in the merge source.
                sqlParam.Add(new SqlParam("@LocaleId", DbType.Int32, this.Context.UserLocale.LCID));
                lstSql.Add(new SqlObject(strSql, sqlParam));
            }
            else
            {
                // Oracle
                // 选择仓位为T_BAS_FLEXVALUESDETAIL(Oracle中FLEXVALUESDETAIL) 不为选择仓位为T_BD_STOCKLOC(STOCKLOC)
                strSql = string.Format(@"/*dialect*/ 
MERGE INTO {0} IT USING (
    SELECT TP.FGUID,TORG.FNUMBER AS FSTOCKORGNUMBER,TORGL.FNAME AS FSTOCKORGNAME,NVL(TMS.FSTOREURNUM,0) AS FSTOREURNUM,NVL(TMS.FSTOREURNOM,0) AS FSTOREURNOM,NVL(TM.FNUMBER,' ') AS FMATERIALNO, 
        NVL(TUB.FPRECISION,0) AS FBASEUNITPRE, NVL(TUS.FPRECISION,0) AS FSTOCKUNITPRE, NVL(TUA.FPRECISION,0) AS FSECUNITPRE, 
        TM.FNUMBER AS FMATERIALNUMBER,TML.FNAME AS FMATERIALNAME,TML.FSPECIFICATION AS FMATERIALMODEL, 
        TMB.FERPCLSID AS FERPCLSID,NVL(TMG.FNUMBER, ' ') AS FMATERIALGROUP_FNUMBER,NVL(TMGL.FNAME, ' ') AS FMATERIALGROUP, NVL(TMTL.FNAME,' ') AS FMATERIALTYPENAME,
        NVL(TMT.FCATEGORYID,0) AS FMATERIALTYPEID,TBS.FNUMBER AS FSTOCKNUMBER,TBSL.FNAME AS FSTOCKNAME,NVL(TSGL.FNAME, ' ') AS FSTOCKGROUP, 
        '{1}' AS FSTOCKLOC,
        CAST({6} AS NVARCHAR2(1500)) AS FSTOCKPOSNUMBER,
        TBSS.FNUMBER AS FSTOCKSTATUSNUMBER,TBSSL.FNAME AS FSTOCKSTATUSNAME,
        CASE TP.FOWNERTYPEID WHEN 'BD_Supplier' THEN N'{2}' WHEN 'BD_Customer' THEN N'{3}' ELSE N'{4}' END AS FOWNERTYPENAME,
        TKW.FNumber AS FOWNERNumber,TKWL.FNAME AS FOWNERNAME, 
        CASE TP.FKEEPERTYPEID WHEN 'BD_Supplier' THEN N'{2}' WHEN 'BD_Customer' THEN N'{3}' ELSE N'{4}' END AS FKEEPERTYPENAME,
        TKP.FNumber AS FKEEPERNumber,TKPL.FNAME AS FKEEPERNAME,
        TBM.FNUMBER AS FBOMNO,TP.FMTONO,NVL(TMB.FBASEUNITID,0) AS FBASEUNITID,TULB.FNAME AS FBASEUNITNAME, 
        NVL(TMS.FSTOREUNITID,0) AS FSTOCKUNITID,TULS.FNAME AS FSTOCKUNITNAME, NVL(TMS.FAUXUNITID,0) AS FSECUNITID,TULA.FNAME AS FSECUNITNAME,
        TM_C.FNumber AS FCMaterialNumber,NVL(TM_CL.FName,' ') AS FCMaterialName   
        FROM {0} TP LEFT JOIN T_BD_MATERIAL TM ON TP.FMATERIALID=TM.FMATERIALID 
        LEFT JOIN T_BD_STOCK TBS ON TP.FSTOCKID=TBS.FSTOCKID 
        LEFT JOIN T_BD_MATERIALBASE TMB ON TP.FMATERIALID=TMB.FMATERIALID 
        LEFT JOIN T_ORG_ORGANIZATIONS TORG ON TP.FSTOCKORGID=TORG.FORGID 
	    LEFT JOIN T_ORG_ORGANIZATIONS_L TORGL ON TORG.FORGID=TORGL.FORGID AND TORGL.FLOCALEID=:LocaleId 
        LEFT JOIN T_BD_MATERIAL_L TML ON TP.FMATERIALID=TML.FMATERIALID AND TML.FLOCALEID= :LocaleId 
        LEFT JOIN T_BD_MATERIALGROUP TMG ON TM.FMATERIALGROUP=TMG.FID 
        LEFT JOIN T_BD_MATERIALGROUP_L TMGL ON TMG.FID=TMGL.FID AND TMGL.FLOCALEID= :LocaleId 
        LEFT JOIN T_BD_MATERIALSTOCK TMS ON TP.FMATERIALID=TMS.FMATERIALID 
        LEFT JOIN T_BD_MATERIALCATEGORY TMT ON TMB.FCATEGORYID=TMT.FCATEGORYID 
        LEFT JOIN T_BD_MATERIALCATEGORY_L TMTL ON TMT.FCATEGORYID=TMTL.FCATEGORYID AND TMTL.FLOCALEID= :LocaleId
        LEFT JOIN V_ITEMCLASS_KEEPER TKP ON TP.FKEEPERID=TKP.FITEMID
        LEFT JOIN V_ITEMCLASS_KEEPER_L TKPL ON TP.FKEEPERID=TKPL.FITEMID AND TKPL.FLOCALEID= :LocaleId 
        LEFT JOIN V_ITEMCLASS_OWNER TKW ON TP.FOWNERID=TKW.FITEMID 
        LEFT JOIN V_ITEMCLASS_OWNER_L TKWL ON TP.FOWNERID=TKWL.FITEMID AND TKWL.FLOCALEID= :LocaleId 
        LEFT JOIN T_BD_STOCK_L TBSL ON TP.FSTOCKID=TBSL.FSTOCKID AND TBSL.FLOCALEID= :LocaleId 
        LEFT JOIN T_BD_STOCKGROUP_L TSGL ON TBS.FGROUP=TSGL.FID AND TSGL.FLOCALEID= :LocaleId 
        LEFT JOIN T_BD_STOCKSTATUS TBSS ON TP.FSTOCKSTATUSID=TBSS.FSTOCKSTATUSID 
        LEFT JOIN T_BD_STOCKSTATUS_L TBSSL ON TBSS.FSTOCKSTATUSID=TBSSL.FSTOCKSTATUSID AND TBSSL.FLOCALEID= :LocaleId 
        LEFT JOIN T_BD_UNIT TUB ON TMB.FBASEUNITID=TUB.FUNITID 
        LEFT JOIN T_BD_UNIT TUS ON TMS.FSTOREUNITID=TUS.FUNITID 
        LEFT JOIN T_BD_UNIT TUA ON TMS.FAUXUNITID=TUA.FUNITID 
        LEFT JOIN T_BD_UNIT_L TULB ON TMB.FBASEUNITID=TULB.FUNITID AND TULB.FLOCALEID= :LocaleId 
        LEFT JOIN T_BD_UNIT_L TULS ON TMS.FSTOREUNITID=TULS.FUNITID AND TULS.FLOCALEID= :LocaleId 
        LEFT JOIN T_BD_UNIT_L TULA ON TMS.FAUXUNITID=TULA.FUNITID AND TULA.FLOCALEID= :LocaleId 
        LEFT JOIN T_ENG_BOM TBM ON TP.FBOMID=TBM.FID 
        LEFT JOIN T_BAS_FLEXVALUESDETAIL FVD ON TP.FSTOCKLOCID = FVD.FID 
        LEFT JOIN T_BD_MATERIAL TM_C ON TM_C.FMASTERID=TP.FMASTERID AND TM_C.FMATERIALID=TM_C.FMASTERID
        LEFT JOIN T_BD_MATERIAL_L TM_CL ON TM_CL.FMATERIALID=TM_C.FMATERIALID AND TM_CL.FLOCALEID= :LocaleId 
        {5} 
        {7}
) IT2 
ON (IT.FGUID = IT2.FGUID)
WHEN MATCHED THEN UPDATE 
SET IT.FSTOREURNUM = IT2.FSTOREURNUM,IT.FSTOREURNOM = IT2.FSTOREURNOM,
IT.FMATERIALNO = IT2.FMATERIALNO,IT.FBASEUNITPRE = IT2.FBASEUNITPRE,
IT.FSTOCKORGNUMBER = IT2.FSTOCKORGNUMBER,IT.FSTOCKORGNAME = IT2.FSTOCKORGNAME,
IT.FSTOCKUNITPRE = IT2.FSTOCKUNITPRE,IT.FSECUNITPRE = IT2.FSECUNITPRE,
IT.FMATERIALNUMBER = IT2.FMATERIALNUMBER,IT.FMATERIALNAME = IT2.FMATERIALNAME,
IT.FMATERIALMODEL = IT2.FMATERIALMODEL,IT.FERPCLSID = IT2.FERPCLSID,
IT.FMATERIALGROUP_FNUMBER = IT2.FMATERIALGROUP_FNUMBER,IT.FMATERIALGROUP = IT2.FMATERIALGROUP,IT.FMATERIALTYPENAME = IT2.FMATERIALTYPENAME,
IT.FMATERIALTYPEID = IT2.FMATERIALTYPEID,IT.FSTOCKNUMBER = IT2.FSTOCKNUMBER,
IT.FSTOCKNAME = IT2.FSTOCKNAME,IT.FSTOCKPOSNUMBER = IT2.FSTOCKPOSNUMBER,IT.FSTOCKGROUP = IT2.FSTOCKGROUP,
IT.FSTOCKSTATUSNUMBER = IT2.FSTOCKSTATUSNUMBER,IT.FSTOCKSTATUSNAME = IT2.FSTOCKSTATUSNAME,
IT.FOWNERTYPENAME = IT2.FOWNERTYPENAME,IT.FOWNERNUMBER = IT2.FOWNERNUMBER,IT.FOWNERNAME = IT2.FOWNERNAME,
IT.FKEEPERTYPENAME = IT2.FKEEPERTYPENAME,IT.FKEEPERNUMBER = IT2.FKEEPERNUMBER,IT.FKEEPERNAME = IT2.FKEEPERNAME,
IT.FBOMNO = IT2.FBOMNO,IT.FMTONO = IT2.FMTONO,IT.FBASEUNITID = IT2.FBASEUNITID,
IT.FBASEUNITNAME = IT2.FBASEUNITNAME,IT.FSTOCKUNITID = IT2.FSTOCKUNITID,
IT.FSTOCKUNITNAME = IT2.FSTOCKUNITNAME,IT.FSECUNITID = IT2.FSECUNITID,
IT.FSECUNITNAME = IT2.FSECUNITNAME,IT.FCMaterialNumber=IT2.FCMaterialNumber,IT.FCMaterialName=IT2.FCMaterialName "
                                                                               , tmpRptTbl  // 0
                                                                               , " "// 1
                                                                               , ResManager.LoadKDString("供应商", "004021030004588", SubSystemType.SCM)  // 2
                                                                               , ResManager.LoadKDString("客户", "004021030004591", SubSystemType.SCM)    // 3
                                                                               , ResManager.LoadKDString("业务组织", "004021030004594", SubSystemType.SCM)  // 4
                                                                               , sbFlexInfo.ToString()  // 5
                                                                               , colName.Count == 0 ? "' '" : string.Join(" || ", colName) // 6
                                                                               , sbWhereJoinSql.ToString() // 7
                                                                               );
                var sqlParam = new List<SqlParam>();
                // :LocaleId is the Oracle form of the same locale parameter.
                sqlParam.Add(new SqlParam(":LocaleId", DbType.Int32, this.Context.UserLocale.LCID));
                lstSql.Add(new SqlObject(strSql, sqlParam));
            }
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        protected void GetUpdateStockLocDataDataSql(List<SqlObject> lstSql)
        {
            // Detail-path counterpart that sets only FSTOCKPOSNUMBER, because the detail table
            // already supplied names. When the position column is not shown, nothing is queued and
            // the column keeps its single space.
            StringBuilder sbWhereJoinSql = new StringBuilder();

            List<string> colName = new List<string>();

            bool isSqlServer = this.Context.DatabaseType == DatabaseType.MS_SQL_Server;
            if (this.isShowStockLocNumber)
            {
                Dictionary<string, string> allNum = new Dictionary<string, string>();
                Dictionary<string, string> allName = new Dictionary<string, string>(); ;
                GetAllFlexValues(this.Context, ref allNum, ref allName);
                foreach (var flexkey in allNum.Keys)
                {
                    string flexName = (allName[flexkey] ?? string.Empty).Replace("'", "''");
                    if (isSqlServer)
                    { // 数据库SQL SERVER
                        // MSSQLServer
                        sbWhereJoinSql.AppendLine()
                            .AppendFormat(@"
                                                            LEFT JOIN T_BAS_FLEXVALUESENTRY AS VV{0} 
                                                            ON FVD.{0}=VV{0}.FENTRYID ", flexkey);
                        if (this.isShowStockLocNumber)
                        {
                            colName.Add(string.Format(@" (CASE WHEN VV{1}.FNUMBER IS NOT NULL THEN N'{0}:' + CONVERT(NVARCHAR(100), VV{1}.FNUMBER) + N';' ELSE N'' END) ", flexName, flexkey));
                        }
                    }
                    else
                    {
                        // Oracle
                        sbWhereJoinSql.AppendLine()
                            .AppendFormat(@"
                                                            LEFT JOIN T_BAS_FLEXVALUESENTRY VV{0} 
                                                            ON FVD.{0}=VV{0}.FENTRYID ", flexkey);
                        if (this.isShowStockLocNumber)
                        {
                            colName.Add(string.Format(@" (CASE WHEN VV{1}.FNUMBER IS NOT NULL THEN N'{0}:'|| CAST(VV{1}.FNUMBER AS NVARCHAR2(100)) || N';' ELSE N' ' END) ", flexName, flexkey));
                        }
                    }
                }

                // The merge joins the summary table to itself on FGUID, so each row gets the text
                // built from its own location id.
                string strSql = "";
                if (isSqlServer)
                {
                    // Microsoft SQL server，特殊语法，用MERGE
                    // 选择仓位为T_BAS_FLEXVALUESDETAIL(Oracle中FLEXVALUESDETAIL) 不为选择仓位为T_BD_STOCKLOC(STOCKLOC)
                    strSql = string.Format(@"/*dialect*/ 
MERGE INTO {0} IT USING (
    SELECT TP.FGUID, 
        CONVERT(NVARCHAR(1500), {1}) AS FSTOCKPOSNUMBER 
        FROM {0} TP 
        LEFT JOIN T_BAS_FLEXVALUESDETAIL FVD ON TP.FSTOCKLOCID = FVD.FID 
        {2} 
) IT2 
ON (IT.FGUID = IT2.FGUID)
WHEN MATCHED THEN UPDATE 
SET IT.FSTOCKPOSNUMBER = IT2.FSTOCKPOSNUMBER ; "
                                                                                   , tmpRptTbl  // 0
                                                                                   , colName.Count == 0 ? "''" : string.Join(" + ", colName) // 1
                                                                                   , sbWhereJoinSql.ToString() // 2
                                                                                   );
                    var sqlParam = new List<SqlParam>();
                    sqlParam.Add(new SqlParam("@LocaleId", DbType.Int32, this.Context.UserLocale.LCID));
                    lstSql.Add(new SqlObject(strSql, sqlParam));
                }
                else
                {
                    // Oracle
                    // 选择仓位为T_BAS_FLEXVALUESDETAIL(Oracle中FLEXVALUESDETAIL) 不为选择仓位为T_BD_STOCKLOC(STOCKLOC)
                    strSql = string.Format(@"/*dialect*/ 
MERGE INTO {0} IT USING (
    SELECT TP.FGUID, 
        CAST({1} AS NVARCHAR2(1500)) AS FSTOCKPOSNUMBER
        FROM {0} TP  
        LEFT JOIN T_BAS_FLEXVALUESDETAIL FVD ON TP.FSTOCKLOCID = FVD.FID 
        {2} 
) IT2 
ON (IT.FGUID = IT2.FGUID)
WHEN MATCHED THEN UPDATE 
SET IT.FSTOCKPOSNUMBER = IT2.FSTOCKPOSNUMBER "
                                                                                   , tmpRptTbl  // 0
                                                                                   , colName.Count == 0 ? "' '" : string.Join(" || ", colName) // 1
                                                                                   , sbWhereJoinSql.ToString() // 2
                                                                                   );
                    var sqlParam = new List<SqlParam>();
                    sqlParam.Add(new SqlParam(":LocaleId", DbType.Int32, this.Context.UserLocale.LCID));
                    lstSql.Add(new SqlObject(strSql, sqlParam));
                }
            }
        }

        /// <summary>
        /// 增加期初余额借贷方金额
        /// </summary>
        /// <param name="lstSql"></param>
        private void GetSumRptUpdteQcAmount(List<SqlObject> lstSql)
        {
            // Nothing is queued when amounts may not be viewed, so FQCAMOUNT is left untouched.
            if (!this.canViewAmount)
            {
                return;
            }
            // The opening amount is opening price times opening quantity: price 5 and quantity 10
            // give 50.
            string strSql = string.Format(" UPDATE {0} SET FQCAMOUNT = TO_DECIMAL(FBASEQCPRICE*FBASEQCQTY,23,10)", this.tmpRptTbl);
            // 期初单价不是域核算下的存货余额度价格， 期初余额为0
            if (!this.isNoRemainAmout && this.qcSrcPrice != StockRptEnums.Enu_QcSrcPrice.KdQcAvgPrice && this.qcSrcPrice != StockRptEnums.Enu_QcSrcPrice.KdQmAvgPrice)
            {
                // Without the no-remaining-amount option, and with a price source other than the
                // opening or closing averages, only rows with an opening quantity are updated.
                strSql += @" WHERE  FBASEQCQTY<>0 ";
            }
            else if (this.qcSrcPrice == StockRptEnums.Enu_QcSrcPrice.KdQcAvgPrice || this.qcSrcPrice == StockRptEnums.Enu_QcSrcPrice.KdQmAvgPrice)
            {
                // With an average price source, the restriction applies only when IsHsStockFields
                // is set. In every other case, all rows are updated.
                if (this.IsHsStockFields)
                {
                    strSql += @" WHERE  FBASEQCQTY<>0 ";
                }
            }
            lstSql.Add(new SqlObject(strSql, new List<SqlParam>()));
        }

        /// <summary>
        /// 计算进出基本单位的金额
        /// </summary>
        /// <param name="lstSql"></param>
        private void GetUpdateIoBaseAmountSql(List<SqlObject> lstSql)
        {
            // Nothing is queued when amounts may not be viewed.
            if (!this.canViewAmount)
            {
                return;
            }

            // Only with the opening price source are inbound and outbound figures repriced. Price
            // 5 with inbound 10 and outbound 4 gives FINAMOUNT 50 and FOUTAMOUNT 20, replacing the
            // amounts from the grouping insert.
            if (this.ioSrcPrice == StockRptEnums.Enu_IoSrcPrice.KdQcPrice)
            {
                StringBuilder sbSql = new StringBuilder();
                sbSql.AppendLine(string.Format(" UPDATE {0} SET  ", tmpRptTbl));
                sbSql.AppendLine(" FINAMOUNT = TO_DECIMAL(FBASEINQTY*FBASEQCPRICE,23,10), ");
                sbSql.AppendLine(" FBASEINPRICE = FBASEQCPRICE, ");
                sbSql.AppendLine(" FOUTAMOUNT  = TO_DECIMAL(FBASEOUTQTY*FBASEQCPRICE,23,10), ");
                sbSql.AppendLine(" FBASEOUTPRICE = FBASEQCPRICE ");
                lstSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
            }
        }

        /// <summary>
        /// 获取SUM数据的字段
        /// </summary>
        /// <returns></returns>
        private string GetSumRptFieldSql()
        {
            // Column list SetRptDate uses to copy summary rows into the result table. Each name
            // must exist in the summary table, so a new report column has to be added here too.
            return @"
 FBASEUNITPRE,FSTOCKUNITPRE,FSECUNITPRE,FPRICEPRE,FAMOUNTPRE,
 FMATERIALID,FMATERIALNUMBER,FMATERIALNAME,FMATERIALMODEL,FERPCLSID,FMATERIALGROUP_FNUMBER,FMATERIALGROUP,FAUXPROPID,FAUXPROPIDR,FAUXPROP,FLOTNO, 
 FMATERIALTYPENAME,FMATERIALTYPEID, 
 FSTOCKID,FSTOCKNUMBER,FSTOCKNAME,FSTOCKLOCID,FSTOCKLOCIDR,FSTOCKLOC,FSTOCKPOSNUMBER,FSTOCKGROUP,
 FSTOCKSTATUSID,FSTOCKSTATUSNUMBER,FSTOCKSTATUSNAME,
 FKEEPERTYPEID,FKEEPERTYPENAME,FKEEPERID,FKEEPERNAME,FPRODUCEDATE,FEXPIRYDATE,FBOMID,FBOMNO,FMTONO,
 FBASEUNITID,FBASEUNITNAME,FSTOCKUNITID,FSTOCKUNITNAME,FSECUNITID,FSECUNITNAME, 
 FBASEQCQTY,FBASEQCPRICE,FSTOCKQCQTY,FSTOCKQCPRICE,FSECQCQTY,FSECQCPRICE,FQCAMOUNT, 
 FBASEINQTY,FBASEINPRICE,FSTOCKINQTY,FSTOCKINPRICE,FSECINQTY,FSECINPRICE,FINAMOUNT, 
 FBASEOUTQTY,FBASEOUTPRICE,FSTOCKOUTQTY,FSTOCKOUTPRICE,FSECOUTQTY,FSECOUTPRICE,FOUTAMOUNT, 
 FBASEJCQTY,FBASEJCPRICE,FSTOCKJCQTY,FSTOCKJCPRICE,FSECJCQTY,FSECJCPRICE,FJCAMOUNT,FCMATERIALNUMBER,FCMATERIALNAME,FMASTERID ";
        }

        /// <summary>
        /// 创建分组字段
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        private string GetInvGroupField(IRptParams filter, ref string strAnd)
        {
            // 为方便加上表名和MasterId及这个表特有的特殊字段单独处理
            List<string> selList = new List<string>();
            // Maps displayed column keys to the id column that determines them in the full table.
            // Name, type and model all map to FMATERIALID, and position number maps to
            // FSTOCKLOCID, because their text is merged in after grouping.
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues.Add("FSTOCKORGID", "T0.FSTOCKORGID");
            keyValues.Add("FOWNERTYPEID", "T0.FOWNERTYPEID");
            keyValues.Add("FOWNERID", "T0.FOWNERID");
            keyValues.Add("FMATERIALID", "T0.FMATERIALID");
            keyValues.Add("FMATERIALNAME", "T0.FMATERIALID");
            keyValues.Add("FMATERIALTYPEID", "T0.FMATERIALID");
            keyValues.Add("FMATERIALMODEL", "T0.FMATERIALID");
            keyValues.Add("FAUXPROPID", "T0.FAUXPROPID");
            keyValues.Add("FLOTNO", "T0.FLOTNO");
            keyValues.Add("FSTOCKID", "T0.FSTOCKID");
            keyValues.Add("FAUXPROPIDR", "T0.FAUXPROPIDR");
            keyValues.Add("FSTOCKLOCID", "T0.FSTOCKLOCID");
            keyValues.Add("FSTOCKLOCIDR", "T0.FSTOCKLOCIDR");
            keyValues.Add("FSTOCKPOSNUMBER", "T0.FSTOCKLOCID");
            keyValues.Add("FSTOCKSTATUSID", "T0.FSTOCKSTATUSID");
            keyValues.Add("FKEEPERTYPEID", "T0.FKEEPERTYPEID");
            keyValues.Add("FKEEPERID", "T0.FKEEPERID");
            keyValues.Add("FPRODUCEDATE", "T0.FPRODUCEDATE");
            keyValues.Add("FEXPIRYDATE", "T0.FEXPIRYDATE");
            keyValues.Add("FBOMID", "T0.FBOMID");
            keyValues.Add("FMTONO", "T0.FMTONO");
            keyValues.Add("FMASTERID", "T0.FMASTERID");
            keyValues.Add("FCMATERIALNAME", "T0.FMASTERID");
            StringBuilder sbInvGroup = new StringBuilder();
            StringBuilder sbInvWhereJoin = new StringBuilder();
            string key = string.Empty;
            foreach (Kingdee.BOS.Core.CommonFilter.ColumnField field in filter.FilterParameter.ColumnInfo)
            {
                // Columns of a flex field report their parent key, so every dimension of an
                // auxiliary property or location groups by the one parent id.
                if (string.IsNullOrWhiteSpace(field.FlexParentFieldKey))
                {
                    key = field.Key.ToUpperInvariant();
                }
                else
                {
                    key = field.FlexParentFieldKey.ToUpperInvariant();
                }
                if (keyValues.Keys.Contains(key))
                {
                    // selList keeps a column from being grouped twice when several keys share it.
                    if (!selList.Contains(keyValues[key]))
                    {
                        sbInvGroup.Append(keyValues[key]);
                        sbInvGroup.Append(",");

                        sbInvWhereJoin.Append(" AND T0.");
                        sbInvWhereJoin.Append(keyValues[key]);
                        sbInvWhereJoin.Append("=T1.");
                        sbInvWhereJoin.Append(keyValues[key]);
                        selList.Add(keyValues[key]);
                    }
                }
                // Showing FSTOCKPOSNUMBER also turns on building of the position number text in
                // the later update step.
                if (key.Equals("FSTOCKPOSNUMBER"))
                {
                    this.isShowStockLocNumber = true;
                }
            }

            // Without organization paging, organization is added whenever no column chose it, so
            // rows of different organizations, each with its own start date, stay separate.
            if (!this.IsSplitPageByOrg && !selList.Contains(keyValues["FSTOCKORGID"]))
            {
                sbInvGroup.Append(keyValues["FSTOCKORGID"]);
                sbInvGroup.Append(",");

                sbInvWhereJoin.Append(" AND T0.");
                sbInvWhereJoin.Append(keyValues["FSTOCKORGID"]);
                sbInvWhereJoin.Append("=T1.");
                sbInvWhereJoin.Append(keyValues["FSTOCKORGID"]);
                selList.Add(keyValues["FSTOCKORGID"]);
            }

            // The trailing comma is cut off. For FMATERIALNAME, FMATERIALMODEL and FSTOCKID
            // without organization paging, the result is
            // T0.FMATERIALID,T0.FSTOCKID,T0.FSTOCKORGID.
            if (sbInvGroup.Length > 0)
            {
                return sbInvGroup.ToString().Substring(0, sbInvGroup.Length - 1);
            }
            else
            {
                // This fallback is reached only with organization paging on and no matching
                // column, so every page is grouped at least by material.
                sbInvWhereJoin.Append(" AND T0.FMATERIALID=T1.FMATERIALID ");
                return "T0.FMATERIALID";
            }
        }

        /// <summary>
        /// 创建全字段分组字段
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        private string GetInvGroupFullField(IRptParams filter, ref string strAnd)
        {
            // 为方便加上表名和MasterId及这个表特有的特殊字段单独处理
            List<string> selList = new List<string>();
            // Each key maps to its id plus its descriptive columns, because the detail table holds
            // them and anything selected must be grouped. FMATERIALID and FMATERIALNAME map to the
            // identical string, so the duplicate check treats them as one.
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues.Add("FSTOCKORGID", "T0.FSTOCKORGID,T0.FSTOCKORGNUMBER,T0.FSTOCKORGNAME");
            keyValues.Add("FMATERIALID", "T0.FMATERIALID,T0.FMATERIALNUMBER,T0.FMATERIALNO,T0.FMATERIALNAME");
            keyValues.Add("FMATERIALNAME", "T0.FMATERIALID,T0.FMATERIALNUMBER,T0.FMATERIALNO,T0.FMATERIALNAME");
            keyValues.Add("FMATERIALMODEL", "T0.FMATERIALMODEL");
            keyValues.Add("FERPCLSID", "T0.FERPCLSID");
            keyValues.Add("FMATERIALGROUP", "T0.FMATERIALGROUP");
            keyValues.Add("FMATERIALTYPEID", "T0.FMATERIALTYPEID,T0.FMATERIALTYPENAME");

            keyValues.Add("FSTOCKID", "T0.FSTOCKID,T0.FSTOCKNUMBER,T0.FSTOCKNAME");
            keyValues.Add("FSTOCKLOCID", "T0.FSTOCKLOCID");
            keyValues.Add("FSTOCKPOSNUMBER", "T0.FSTOCKLOCID");
            keyValues.Add("FSTOCKLOCIDR", "T0.FSTOCKLOCIDR");
            keyValues.Add("FSTOCKSTATUSID", "T0.FSTOCKSTATUSID,T0.FSTOCKSTATUSNUMBER,T0.FSTOCKSTATUSNAME");

            keyValues.Add("FOWNERTYPEID", "T0.FOWNERTYPEID,T0.FOWNERTYPENAME");
            keyValues.Add("FOWNERID", "T0.FOWNERID,T0.FOWNERNUMBER,T0.FOWNERNAME");

            keyValues.Add("FKEEPERTYPEID", "T0.FKEEPERTYPEID,T0.FKEEPERTYPENAME");
            keyValues.Add("FKEEPERID", "T0.FKEEPERID,T0.FKEEPERNUMBER,T0.FKEEPERNAME");

            keyValues.Add("FPRODUCEDATE", "T0.FPRODUCEDATE");
            keyValues.Add("FEXPIRYDATE", "T0.FEXPIRYDATE");
            keyValues.Add("FBOMID", "T0.FBOMID,T0.FBOMNO");
            keyValues.Add("FAUXPROPID", "T0.FAUXPROPID");
            keyValues.Add("FAUXPROPIDR", "T0.FAUXPROPIDR");
            keyValues.Add("FLOTNO", "T0.FLOTNO");
            keyValues.Add("FMTONO", "T0.FMTONO");

            keyValues.Add("FBASEUNITID", "T0.FBASEUNITID,T0.FBASEUNITNAME");
            keyValues.Add("FSTOCKUNITID", "T0.FSTOCKUNITID,T0.FSTOCKUNITNAME");
            keyValues.Add("FSECUNITID", "T0.FSECUNITID,T0.FSECUNITNAME");
            keyValues.Add("FMATERIALGROUP_FNUMBER", "T0.FMATERIALGROUP_FNUMBER");
            keyValues.Add("FSTOCKGROUP", "T0.FSTOCKGROUP");
            keyValues.Add("FMASTERID", "T0.FMASTERID,T0.FCMATERIALNUMBER,T0.FCMATERIALNAME");
            StringBuilder sbInvGroup = new StringBuilder();
            StringBuilder sbInvWhereJoin = new StringBuilder();
            string key = string.Empty;
            foreach (Kingdee.BOS.Core.CommonFilter.ColumnField field in filter.FilterParameter.ColumnInfo)
            {
                if (string.IsNullOrWhiteSpace(field.FlexParentFieldKey))
                {
                    key = field.Key.ToUpperInvariant();
                }
                else
                {
                    key = field.FlexParentFieldKey.ToUpperInvariant();
                }
                if (keyValues.Keys.Contains(key))
                {
                    if (!selList.Contains(keyValues[key]))
                    {
                        sbInvGroup.Append(keyValues[key]);
                        sbInvGroup.Append(",");

                        sbInvWhereJoin.Append(" AND T0.");
                        sbInvWhereJoin.Append(keyValues[key]);
                        sbInvWhereJoin.Append("=T1.");
                        sbInvWhereJoin.Append(keyValues[key]);
                        selList.Add(keyValues[key]);
                    }
                }
                if (key.Equals("FSTOCKPOSNUMBER"))
                {
                    this.isShowStockLocNumber = true;
                }
            }

            // As in the direct path, organization joins the grouping when pages are not split by
            // it.
            if (!this.IsSplitPageByOrg && !selList.Contains(keyValues["FSTOCKORGID"]))
            {
                sbInvGroup.Append(keyValues["FSTOCKORGID"]);
                sbInvGroup.Append(",");

                sbInvWhereJoin.Append(" AND T0.");
                sbInvWhereJoin.Append(keyValues["FSTOCKORGID"]);
                sbInvWhereJoin.Append("=T1.");
                sbInvWhereJoin.Append(keyValues["FSTOCKORGID"]);
                selList.Add(keyValues["FSTOCKORGID"]);
            }

            if (sbInvGroup.Length > 0)
            {
                return sbInvGroup.ToString().Substring(0, sbInvGroup.Length - 1);
            }
            else
            {
                sbInvWhereJoin.Append(" AND T0.FMATERIALID=T1.FMATERIALID ");
                return "T0.FMATERIALID";
            }
        }

        /// <summary>
        /// 删除不显示的数据
        /// </summary>
        /// <param name="lstSql"></param>
        protected void GetDeleteSql(List<SqlObject> lstSql)
        {
            // The two no-movement options exclude each other, with the first one winning. The
            // zero-balance and zero-quantity deletes are independent and may both be queued.
            StringBuilder sbSql = new StringBuilder();
            if (this.isNoHappenNoShow)
            {
                // Removes rows with no inbound and no outbound quantity, even when they have an
                // opening quantity.
                sbSql.AppendLine(string.Format(" DELETE FROM {0} WHERE FBASEINQTY=0 AND FBASEOUTQTY=0 ", tmpRptTbl));
                lstSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
            }
            else if (this.isNoHappenNoQCNoShow)
            {
                // Removes only rows that also have no opening quantity.
                sbSql.AppendLine(string.Format(" DELETE FROM {0} WHERE FBASEQCQTY = 0 AND FBASEINQTY=0 AND FBASEOUTQTY=0 ", tmpRptTbl));
                lstSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
            }

            if (this.isNoBalanceNoShow)
            {
                // Rows whose closing amount is 0 are removed, whatever their quantity.
                sbSql.Clear();
                sbSql.AppendLine(string.Format(" DELETE  FROM {0}  WHERE  ", tmpRptTbl));
                sbSql.AppendLine(string.Format(" FJCAMOUNT=0  ", this.tmpRptTbl));
                lstSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
            }

            if (this.isNoQtyNoShow)
            {
                // Rows whose base closing quantity is 0 are removed.
                sbSql.Clear();
                sbSql.AppendLine(string.Format(" DELETE  FROM {0}  WHERE ", tmpRptTbl));
                sbSql.AppendLine(string.Format("  FBASEJCQTY=0  ", this.tmpRptTbl));

                lstSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
            }
        }

        /// <summary>
        /// 结存数量单价金额
        /// </summary>
        /// <param name="lstSql"></param>
        private void GetJcQtyPriceAmountSql(List<SqlObject> lstSql)
        {
            // Closing quantity is opening plus inbound minus outbound in each unit, so 10 + 5 - 3
            // gives 12. This runs even when amounts are hidden.
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine(string.Format(" UPDATE {0} SET ", tmpRptTbl));
            sbSql.AppendLine(" FBASEJCQTY = FBASEQCQTY + FBASEINQTY - FBASEOUTQTY, ");
            sbSql.AppendLine(" FSTOCKJCQTY = FSTOCKQCQTY + FSTOCKINQTY - FSTOCKOUTQTY, ");
            sbSql.AppendLine(" FSECJCQTY = FSECQCQTY + FSECINQTY - FSECOUTQTY ");
            lstSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
            if (!this.canViewAmount)
            {
                return;
            }

            sbSql.Clear();
            // The closing amount follows the same rule: 100 + 50 - 30 gives 120.
            sbSql.AppendFormat(" UPDATE {0} SET FJCAMOUNT = FQCAMOUNT + FINAMOUNT - FOUTAMOUNT ", this.tmpRptTbl);
            lstSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));

            //状态为无余额不显示
            if (this.isNoRemainAmout)
            {
                // With the no-remaining-amount option, a row without closing quantity shows no
                // closing amount.
                sbSql.Clear();
                sbSql.AppendFormat(" UPDATE {0} SET FJCAMOUNT = 0 WHERE FBASEJCQTY=0 ", this.tmpRptTbl);
                lstSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
            }

            sbSql.Clear();
            // Each closing price is the closing amount over that unit's closing quantity, 0 for a
            // zero quantity, clamped between minPrice and maxPrice. For example, 120 over 12 gives
            // 10, and any ratio above maxPrice is stored as maxPrice.
            sbSql.AppendLine(string.Format(" UPDATE {0} SET  ", tmpRptTbl));
            sbSql.AppendLine().AppendFormat(" FBASEJCPRICE = CASE WHEN FBASEJCQTY = 0 THEN 0 WHEN FJCAMOUNT/FBASEJCQTY > {0} THEN {0} WHEN FJCAMOUNT/FBASEJCQTY < {1} THEN {1} ELSE TO_DECIMAL(FJCAMOUNT/FBASEJCQTY,23,10) END, ", this.maxPrice, this.minPrice);
            sbSql.AppendLine().AppendFormat(" FSTOCKJCPRICE = CASE WHEN FSTOCKJCQTY = 0 THEN 0 WHEN FJCAMOUNT/FSTOCKJCQTY > {0} THEN {0}  WHEN FJCAMOUNT/FSTOCKJCQTY < {1} THEN {1} ELSE TO_DECIMAL(FJCAMOUNT/FSTOCKJCQTY,23,10) END, ", this.maxPrice, this.minPrice);
            sbSql.AppendLine().AppendFormat(" FSECJCPRICE = CASE WHEN FSECJCQTY = 0 THEN 0 WHEN FJCAMOUNT/FSECJCQTY > {0} THEN {0}  WHEN FJCAMOUNT/FSECJCQTY < {1} THEN {1} ELSE TO_DECIMAL(FJCAMOUNT/FSECJCQTY,23,10) END ", this.maxPrice, this.minPrice);
            lstSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// 设置显示数据
        /// </summary>
        private void SetRptDate(string tableName, IRptParams filter)
        {
            /*设置排序-重新构建ID，防止前台查询的时候，排序和单据按显示的一致性
             */
            #region
            List<SqlObject> sqlList = new List<SqlObject>();
            StringBuilder sb = new StringBuilder();

            // The row number FIDENTITYID follows the user's sort string, or material number
            // ascending by default, so pages read rows in the displayed order.
            string sort = filter.FilterParameter.SortString;
            if (!string.IsNullOrEmpty(sort))
            {
                KSQL_SEQ = string.Format("ROW_NUMBER() OVER(ORDER BY {0} ) FIDENTITYID", sort);
            }
            else
            {
                KSQL_SEQ = string.Format("ROW_NUMBER() OVER(ORDER BY {0} ) FIDENTITYID", " FMATERIALNO ASC ");
            }


            // GetListPageFieldSql supplies the leading columns. SELECT INTO creates tableName from
            // the summary table, so tableName must not exist yet.
            sb.AppendFormat(" SELECT {0},", GetListPageFieldSql());
            sb.AppendLine(this.GetSumRptFieldSql());
            sb.AppendLine(string.Format(" , {0} INTO {1} FROM {2} ", this.KSQL_SEQ, tableName, this.tmpRptTbl));
            sqlList.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));

            sb.Clear();

            // Runs at once because the builder drops its session tables right after this returns.
            DBUtils.ExecuteBatch(this.Context, sqlList);
            #endregion
        }

        /// <summary>
        /// 设置行政组织到各报表
        /// </summary>
        private DataTable GetThisRptPageData(DataTable dtPageData)
        {
            // Turnover columns are added only when rows came back; a null or empty table is
            // returned as it is.
            if (dtPageData != null && dtPageData.Rows.Count > 0)
            {
                DataColumn numCol = new DataColumn("FINVTURNOVERNUM", typeof(decimal));
                DataColumn dayCol = new DataColumn("FINVTURNOVERDAYS", typeof(decimal));
                dtPageData.Columns.Add(numCol);
                dtPageData.Columns.Add(dayCol);

                // When grouping rows are present, only rows whose fgrouping is "-1" get turnover
                // figures. Without an fgrouping column, every row gets them, and the others keep
                // nulls.
                bool fGrouping = dtPageData.Columns.Contains("fgrouping");
                for (int i = 0; i < dtPageData.Rows.Count; i++)
                {
                    // 辅助属性
                    if (dtPageData.Rows[i]["FAUXPROPID"] != DBNull.Value && Convert.ToInt64(dtPageData.Rows[i]["FAUXPROPID"]) > 0)
                    {
                        // Auxiliary property text is looked up per row from its id through the
                        // flex service. A null or non-positive id leaves FAUXPROP unchanged.
                        dtPageData.Rows[i]["FAUXPROP"] = this.FlexService.GetAuxPropExtValues(
                            this.Context, this.AuxArg, Convert.ToInt64(dtPageData.Rows[i]["FAUXPROPID"]));
                    }

                    // 选择仓位
                    if (dtPageData.Rows[i]["FSTOCKLOCID"] != DBNull.Value && Convert.ToInt64(dtPageData.Rows[i]["FSTOCKLOCID"]) > 0)
                    {
                        // Location text is resolved the same way from FSTOCKLOCID.
                        dtPageData.Rows[i]["FSTOCKLOC"] = this.FlexService.GetStockLocExtValues(
                            this.Context, this.LocArg, Convert.ToInt64(dtPageData.Rows[i]["FSTOCKLOCID"]));
                    }

                    if (!fGrouping || (fGrouping && dtPageData.Rows[i]["fgrouping"].ToString() == "-1"))
                    {
                        //期初数量
                        decimal qcqty = dtPageData.Rows[i]["FBASEQCQTY"] == null || dtPageData.Rows[i]["FBASEQCQTY"] == DBNull.Value ? 0.00m : Convert.ToDecimal(dtPageData.Rows[i]["FBASEQCQTY"]);
                        //出库数量
                        decimal outqty = dtPageData.Rows[i]["FBASEOUTQTY"] == null || dtPageData.Rows[i]["FBASEOUTQTY"] == DBNull.Value ? 0.00m : Convert.ToDecimal(dtPageData.Rows[i]["FBASEOUTQTY"]);
                        //结存数量
                        decimal jcqty = dtPageData.Rows[i]["FBASEJCQTY"] == null || dtPageData.Rows[i]["FBASEJCQTY"] == DBNull.Value ? 0.00m : Convert.ToDecimal(dtPageData.Rows[i]["FBASEJCQTY"]);
                        //平均库存周转次数=出库数量/((期初数量+结存数量)/2) ，保留2位小数
                        //平均库存周转次数 & 平均库存周转天数
                        decimal invnum = outqty > 0.00m && (qcqty + jcqty) > 0.00m ? Math.Round(outqty / ((qcqty + jcqty) / 2), 2) : 0.00m;
                        // Opening 40, closing 60 and outbound 100 give turnover 100 / 50 = 2.00
                        // and 360 / 2 = 180.00 days. Both figures are 0 when outbound or the
                        // quantity sum is not positive.
                        decimal invday = invnum > 0.00m ? (360 / invnum) : 0.00m;
                        dtPageData.Rows[i]["FINVTURNOVERNUM"] = invnum;
                        // Days are rounded to two decimals by formatting them as text before the
                        // decimal column stores them.
                        dtPageData.Rows[i]["FINVTURNOVERDAYS"] = invday.ToString("f2");
                    }
                }
            }
            return dtPageData;
        }
    }
}
