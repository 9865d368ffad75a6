/*
 * Produces a paged stock bill detail report, a stock flow ledger, from rows already gathered in
 * tmpFullTbl. GetList checks that a stock organization is known and builds the page list; when the
 * report is opened from a summary report, SetParentRptFilter turns the parent's clicked row into
 * range values and a parentFilter clause. For each page, BuilderReportSqlAndTempTable picks the
 * page's organization and owner, fills tmpRptTbl through GetDetailDataSql, indexes it, and lets
 * SetRptDate copy it in order into the page table. GetReportData, GetReportTitles, GetRowsCount
 * and GetSummaryColumnInfo then read that table, and CloseReport and DropTempTable drop the temp
 * tables.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.PlugIn;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.BD.Contracts;
using IxbeNo.Core.SCM;
using IxbeNo.SCM.App.Core;

using SummaryField = Kingdee.BOS.Core.Report.SummaryField;
namespace IxbeNo.SCM.App.Stock.Report
{
    /// <summary>
    /// 库存单据明细表服务端插件
    /// </summary>
    [Description("库存单据明细表服务端插件")]
    [DisplayName("库存单据明细表")]
    public class StockBillListRpt : StockRptCommon
    {

        /// <summary>
        /// Set from filter.IsRefresh in GetList. When true, the drill-down state captured on the
        /// first open is reused instead of being read again from CustomParams.
        /// </summary>
        private bool _isRefresh = false;
        /// <summary>
        /// 初始化方法
        /// </summary>
        public override void Initialize()
        {
            // The base initialization runs first, so every property set below overrides what the
            // base assigned.
            base.Initialize();
            //汇总行显示
            this.ReportProperty.IsGroupSummary = true;
            //分页报表
            this.ReportProperty.ReportType = ReportType.REPORTTYPE_MOVE;
            //单据转换时后面三个属性需要设置
            this.ReportProperty.FormIdFieldName = "FFORMID";
            // These column names must match the FFORMID, FBILLID and FBILLTYPE columns that
            // GetDetailDataSql writes into every report row, so that the source bill of a row can
            // be located from the row itself.
            this.ReportProperty.BillKeyFieldName = "FBILLID";
            this.ReportProperty.BillTypeFieldName = "FBILLTYPE";
            //单据名称
            this.ReportProperty.ReportName = new LocaleValue(ResManager.LoadKDString("库存流水表", "00444709030009444", SubSystemType.SCM), base.Context.UserLocale.LCID);
            //记录主键名
            this.ReportProperty.PrimaryKeyFieldName = "FBILLNO";
            this.ReportProperty.IsUIDesignerColumns = true;
            //设置转换标准箱
            this.SetDspInsteadColumns();
            //设置数量精度
            this.SetDecimalCtrl();
            //注册单据
            this.RegisterRptBill("STK_StockBillListRpt");
            this._rptType = RptType.StockBillList;
        }

        /// <summary>
        /// 设置转换标准箱
        /// </summary>
        protected override void SetDspInsteadColumns()
        {
            // The base mappings are installed first. The two unit keys are added with Add, while
            // the other keys use the indexer, so they replace any display column the base already
            // mapped to them.
            base.SetDspInsteadColumns();
            // Each entry maps an ID column to the column shown in its place: the two bill units
            // show their names, while stock, stock status, owner, keeper and stock organization
            // show their numbers.
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FUNITID", "FUNITNAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FAUXUNITID", "FAUXUNITNAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns["FSTOCKID"] = "FSTOCKNUMBER";
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns["FSTOCKSTATUSID"] = "FSTOCKSTATUSNUMBER";
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns["FOWNERID"] = "FOWNERNUMBER";
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns["FKEEPERID"] = "FKEEPERNUMBER";
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns["FSTOCKORGID"] = "FSTOCKORGNUMBER";
        }

        /// <summary>
        /// 查询报表数据
        /// 【重要】使用完临时会话表需要马上删除这些临时表
        /// </summary>
        public override DataTable GetList(IRptParams filter)
        {
            WriteDebugInfo("Begin GetList");
            // _isBusy stays true for the whole query, and it is reset on both the early return and
            // the normal return below.
            _isBusy = true;
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;
            _isRefresh = filter.IsRefresh;
            string curParOrgId = "";
            // On a first open the drill-down state is decided again from CustomParams. On a
            // refresh the state captured earlier is kept, so refreshing a drill-down stays limited
            // to the parent row.
            if (!_isRefresh)
            {
                //处理从汇总表进入明细时的参数
                if (filter.CustomParams.Count > 1)
                {
                    // Opening from a summary report is recognised by more than one custom
                    // parameter together with a ParentReportFilter entry. The parent's filter is
                    // cloned, so SetParentRptFilter writes its ranges into this copy and not into
                    // the parent's own filter object.
                    if (filter.CustomParams.ContainsKey("ParentReportFilter"))
                    {
                        ParentReportCustomerFilter = (DynamicObject)OrmUtils.Clone(((FilterParameter)filter.CustomParams["ParentReportFilter"]).CustomFilter, false, true);
                        ParentReportFilterString = ((FilterParameter)filter.CustomParams["ParentReportFilter"]).FilterString;
                        // SetParentRptFilter fills curParOrgId and appends to parentFilter. The
                        // organization is also kept in _parentParOrgId, so a later refresh can
                        // restore it without the parent parameters.
                        SetParentRptFilter(filter, ref curParOrgId);
                        _isFromSummary = true;
                        _parentParOrgId = curParOrgId;
                    }
                    else
                    {
                        // Without parent parameters, all drill-down state is cleared, so
                        // conditions from an earlier drill-down in this instance are not applied
                        // to an ordinary query.
                        ParentReportCustomerFilter = null;
                        ParentReportFilterString = "";
                        parentFilter = string.Empty;
                        _parentParOrgId = string.Empty;
                    }
                }
                else
                {
                    ParentReportCustomerFilter = null;
                    ParentReportFilterString = "";
                    parentFilter = string.Empty;
                    _parentParOrgId = string.Empty;
                }
            }
            else
            {
                // On a refresh of a drill-down, only the organization is restored. parentFilter
                // keeps the text built on the first open.
                if (ParentReportCustomerFilter != null)
                {
                    curParOrgId = _parentParOrgId;
                }
                else
                {
                    parentFilter = string.Empty;
                    _parentParOrgId = string.Empty;
                }
            }
            // When no organization came from a parent report, the user's StockOrgId is required.
            // Without it the method returns the current pageDt unchanged and creates no temp
            // tables.
            if (string.IsNullOrWhiteSpace(curParOrgId))
            {
                if (customFilter["StockOrgId"] == null || string.IsNullOrWhiteSpace(customFilter["StockOrgId"].ToString()))
                {
                    _isBusy = false;
                    return pageDt;
                }
            }
            // Both work tables are created before GetPageDt, which builds the page list from them.
            CreateFullTbl();
            CreateListTbl();
            // The parent organization takes precedence over the user's filter. For example, a
            // drill-down row for org 100 limits the query to 100 even if the filter lists
            // "100,101".
            stkOrgIdCollect = string.IsNullOrWhiteSpace(curParOrgId) ? customFilter["StockOrgId"].ToString() : curParOrgId;
            GetPageDt(filter);
            _isBusy = false;
            WriteDebugInfo("End GetList");
            return pageDt;
        }

        /// <summary>
        /// 跟踪到单据-生成临时表
        /// 【重要】使用完临时会话表需要马上删除这些临时表
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="tableName"></param>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // This runs once per page and relies on GetList having filled CacheDataList. With no
            // cached rows it returns before tableName is created or recorded.
            _isBusy = true;
            List<BaseDataTempTable> listBaseDataTempTable = filter.BaseDataTempTable;
            if (base.CacheDataList == null || base.CacheDataList.Count == 0)
            {
                _isBusy = false;
                return;
            }
            _isBusy = true;
            // The page table name is recorded in tmpTableNames before any SQL that creates it is
            // run.
            tmpTableNames.Add(tableName);
            // All the work runs inside a SessionScope. The session temp tables used here are
            // dropped by DropBuilderSessionTempTable before the scope closes.
            using (new SessionScope())
            {
                ReBuildCurPageTable();
                WriteDebugInfo(string.Format("Begin BuilderReportSqlAndTempTable, Page {0}", filter.CurrentPosition));
                // SetFilter must run before the detail SQL below is built from the current filter.
                SetFilter(filter);
                //按当前页分录的组织ID拉取数据
                DataRow row = base.CacheDataList[filter.CurrentPosition];

                // pagerParm tells GetDetailDataSql which rows belong to this page. For a cached
                // row with org 100 and owner 200: both splits on gives StockRptPager(100, type,
                // 200), owner split only gives (0, type, 200), and org split only gives
                // StockRptPager(100). With neither split on, pagerParm is not set here and
                // GetDetailDataSql does not read it.
                if (isSplitPageByOwner)
                {
                    if (IsSplitPageByOrg)
                    {
                        this.pagerParm = new StockRptPager(Convert.ToInt64(row["FSTOCKORGID"]),
                            row["FOWNERTYPEID"].ToString(),
                            Convert.ToInt64(row["FOWNERID"]));
                    }
                    else
                    {
                        this.pagerParm = new StockRptPager(0, row["FOWNERTYPEID"].ToString(),
                            Convert.ToInt64(row["FOWNERID"]));
                    }
                }
                else if (IsSplitPageByOrg)
                {
                    this.pagerParm = new StockRptPager(Convert.ToInt64(row["FSTOCKORGID"]));
                }

                string strOrder = string.Empty;
                string strGroupExp = "";
                // strOrder and strGroupExp are filled through ref. strOrder is replaced by the
                // grid's SortString before SetRptDate, so only the returned group SQL and
                // strGroupExp from this call reach it.
                string strInvGroup = GetInvGroupFieldSql(filter,ref strOrder,ref strGroupExp);

                List<SqlObject>  sqlWaitList = new List<SqlObject>();
                // GetDetailDataSql only queues the insert statement. The loop runs each queued
                // statement through ExecuteWithTime, and the list is cleared afterwards so it can
                // be reused.
                GetDetailDataSql(sqlWaitList, listBaseDataTempTable, "STK_StockBillListRpt");
                foreach (var item in sqlWaitList)
                {
                    DBUtils.ExecuteWithTime(base.Context, item.Sql, item.Param, 60);
                }
                sqlWaitList.Clear();

                #region 更新单据创建人

                // Creator names are filled only after the insert has populated tmpRptTbl.
                UpdateCreatorName(tmpRptTbl);

                #endregion

                WriteDebugInfo(string.Format("Begin BuilderReportSqlAndTempTable, mid {0}", filter.CurrentPosition));
                //替换多选属性
                SetMoreFilterFormat();

                DBUtils.ExecuteBatch(base.Context, sqlWaitList);
                sqlWaitList.Clear();
                // The indexes on FGUID, FMATERIALID and FSTOCKLOCID are built after the insert and
                // before SetRptDate reads the table.
                CreateRptTableIndex();
                foreach (var item in sqlWaitList)
                {
                    DBUtils.ExecuteWithTime(base.Context, item.Sql, item.Param, 60);
                }
                // The grid's sort string replaces the order computed above. When it is empty,
                // SetRptDate falls back to its default order by date and bill.
                strOrder = filter.FilterParameter.SortString;
                SetRptDate(tableName, strInvGroup, strOrder, strGroupExp);



                // The session temp tables are dropped only after the page table has been filled
                // from them.
                DropBuilderSessionTempTable();
                WriteDebugInfo(string.Format("End BuilderReportSqlAndTempTable, Page {0}", filter.CurrentPosition));
                _isBusy = false;
            }
        }

        /// <summary>
        /// 分库存单据主子表临时表数据集
        /// </summary>
        /// <param name="lstSql"></param>
        /// <param name="listBaseDataTempTable"></param>
        /// <param name="sReportId"></param>
        protected void GetDetailDataSql(List<SqlObject> lstSql, List<BaseDataTempTable> listBaseDataTempTable, string sReportId)
        {
            // On Oracle the SELECT gets a " top N" clause, where N is the current row count of
            // tmpFullTbl, so 250 rows give "SELECT top 250 NEWID()...". On other databases str
            // stays empty.
            string str = "";
            if (base.Context.DatabaseType == DatabaseType.Oracle)
            {
                int iCount = DBUtils.ExecuteScalar<int>(base.Context, string.Format("select count(*) from {0}", tmpFullTbl), 0);
                str = string.Format(" top {0}", iCount);
            }
            StringBuilder strSql = new StringBuilder();
            // The insert column list is the eleven named columns followed by
            // GetRptFieldSql(false). The SELECT list below must produce the same columns in the
            // same order, so a column added to GetRptFieldSql also needs a matching expression
            // here at the same position.
            strSql.AppendLine(string.Format(" INSERT /*+ APPEND */ INTO {0} ( ", tmpRptTbl));
            strSql.AppendLine(@" FGUID,FSTOCKORGNUMBER,FSTOCKORGNAME,FSTOREURNUM,FSTOREURNOM,FSTOCKORGID,FOWNERTYPEID,FOWNERID,FOWNERTYPENAME,FOWNERNumber,FOWNERNAME, ");
            strSql.AppendLine(GetRptFieldSql(false));
            strSql.AppendLine(" ) ");
            strSql.AppendFormat(" SELECT{0} ", str);
            strSql.AppendLine(@" NEWID() AS FGUID,TORG.FNUMBER AS FSTOCKORGNUMBER,TORGL.FNAME AS FSTOCKORGNAME,TMS.FSTOREURNUM AS FSTOREURNUM,TMS.FSTOREURNOM AS FSTOREURNOM, ");
            strSql.AppendLine(@" T1.FSTOCKORGID,T1.FOWNERTYPEID,T1.FOWNERID,TMWL.FNAME AS FOWNERTYPENAME,TKW.FNumber AS FOWNERNumber,TKWL.FNAME AS FOWNERNAME,T1.FORDERBY, ");
            // Unit precisions default to 0 when a unit has no match. They feed the decimal rules
            // set in SetDecimalCtrl.
            strSql.AppendLine(@" ISNULL(TUB.FPRECISION,0) AS FBASEUNITPRE, ISNULL(TUS.FPRECISION,0) AS FSTOCKUNITPRE, ISNULL(TUA.FPRECISION,0) AS FSECUNITPRE,T1.FSTOCKIO, ");
            strSql.AppendLine(@" T1.FMATERIALID,TM.FNUMBER AS FMATERIALNO,TM.FNUMBER AS FMATERIALNUMBER,TML.FNAME AS FMATERIALNAME,TML.FSPECIFICATION AS FMATERIALMODEL, ");
            strSql.AppendLine(@" TMB.FERPCLSID AS FERPCLSID,ISNULL(TMG.FNUMBER ,' ') AS FMATERIALGROUP_FNUMBER, ISNULL(TMGL.FNAME, ' ') AS FMATERIALGROUP,ISNULL(TSGL.FNAME, ' ') AS FSTOCKGROUP,  ");
            // FAUXPROP and FSTOCKLOC are written as blanks; GetThisRptPageData fills them per row
            // later. The IDs are also copied into FAUXPROPIDR and FSTOCKLOCIDR, which
            // SetParentRptFilter falls back on.
            strSql.AppendLine(@" T1.FAUXPROPID,' ' AS FAUXPROP,T1.FAUXPROPID AS FAUXPROPIDR,T1.FDATE,T1.FCREATEDATE,T1.FLOTNO, ");
            strSql.AppendLine(@" ISNULL(TMTL.FNAME,'') AS FMATERIALTYPENAME,TMB.FCATEGORYID AS FMATERIALTYPEID, ");
            strSql.AppendLine(@" T1.FSTOCKID,TBS.FNUMBER AS FSTOCKNUMBER,TBSL.FNAME AS FSTOCKNAME,T1.FDEPARTMENTID,ISNULL(TDEPTL.FNAME,' ') AS FDEPARTMENTNAME, ");
            strSql.AppendLine(@" T1.FSTOCKLOCID, ' ' AS FSTOCKLOC,T1.FSTOCKLOCID AS FSTOCKLOCIDR, ");
            strSql.AppendLine(@" T1.FSTOCKSTATUSID,TBSS.FNUMBER AS FSTOCKSTATUSNUMBER,TBSSL.FNAME AS FSTOCKSTATUSNAME, ");
            strSql.AppendLine(@" T1.FKEEPERTYPEID,TMOL.FNAME AS FKEEPERTYPENAME, T1.FKEEPERID, TKP.FNumber AS FKEEPERNumber,TKPL.FNAME AS FKEEPERNAME, T1.FPRODUCEDATE,T1.FEXPIRYDATE,T1.FBOMID,ISNULL(TBM.FNUMBER,' ') AS FBOMNO,");
            strSql.AppendLine(@" T1.FFORMID,T1.FBILLNAME,T1.FBILLID,T1.FBILLSEQID,T1.FBILLNO,T1.FBILLTYPE,TBTL.FNAME AS FBILLTYPENAME, T1.FMTONO,");
            strSql.AppendLine(@" TMB.FBASEUNITID AS FBASEUNITID,TULB.FNAME AS FBASEUNITNAME, ");
            strSql.AppendLine(@" TMS.FSTOREUNITID AS FSTOCKUNITID,TULS.FNAME AS FSTOCKUNITNAME, ");
            strSql.AppendLine(@" ISNULL(TMS.FAUXUNITID, 0) AS FSECUNITID,TULA.FNAME AS FSECUNITNAME, ");
            // The stock unit quantity is the bill quantity when the stock unit equals the bill
            // unit. Otherwise it is base quantity × FSTOREURNOM / FSTOREURNUM, rounded to the
            // stock unit precision, and a zero in either factor yields the base quantity. For
            // example, base qty 12 with NOM 1, NUM 12 and precision 2 gives 1.00.
            strSql.AppendLine(@" T1.FBASEINQTY,CASE WHEN TMS.FSTOREUNITID = T1.FUNITID THEN T1.FINQTY ELSE ROUND(CASE WHEN TMS.FSTOREURNUM=0 OR TMS.FSTOREURNOM=0 THEN T1.FBASEINQTY ELSE TO_DECIMAL(TO_DECIMAL(T1.FBASEINQTY*TMS.FSTOREURNOM, 23,10)/TMS.FSTOREURNUM, 23,10) END, ISNULL(TUS.FPRECISION,0)) END AS FSTOCKINQTY,T1.FSECINQTY, ");
            // The outbound stock quantity uses the same conversion rule as the inbound one above,
            // applied to FBASEOUTQTY and FOUTQTY.
            strSql.AppendLine(@" T1.FBASEOUTQTY,CASE WHEN TMS.FSTOREUNITID = T1.FUNITID THEN T1.FOUTQTY ELSE ROUND(CASE WHEN TMS.FSTOREURNUM=0 OR TMS.FSTOREURNOM=0 THEN T1.FBASEOUTQTY ELSE TO_DECIMAL(TO_DECIMAL(T1.FBASEOUTQTY*TMS.FSTOREURNOM, 23,10)/TMS.FSTOREURNUM, 23,10) END, ISNULL(TUS.FPRECISION,0)) END AS FSTOCKOUTQTY,T1.FSECOUTQTY, ");
            strSql.AppendLine(@" T1.FNOTE,T1.FSRCBILLTYPE AS FSRCBILLTYPEID,ISNULL(TMOSL.FNAME,' ') AS FSRCBILLTYPE,T1.FSRCBILLNO,T1.FCUSTID,ISNULL(TCL.FNAME,' ') AS FCUSTRNAME,T1.FSUPPLIERID,ISNULL(TSUL.FNAME,' ') AS FSUPPLIERNAME, ");
            strSql.AppendLine(@" FENTRYTABLE,FBILLENTRYID,T1.FAPPROVEDATE,ISNULL(T1.FDOCUMENTSTATUS, ' ') AS FDOCUMENTSTATUS,");
            strSql.AppendLine(@" ISNULL(TUU.FPRECISION,0) AS FUNITPRE, ISNULL(TUF.FPRECISION,0) AS FAUXUNITPRE,T1.FUNITID,T1.FAUXUNITID,");
            strSql.AppendLine(@" TULU.FNAME AS FUNITNAME,TULF.FNAME AS FAUXUNITNAME,T1.FINQTY,T1.FAUXINQTY,T1.FOUTQTY,T1.FAUXOUTQTY,");
            strSql.AppendLine(@" T1.FCREATORID,T1.FCREATORNumber,T1.FCREATORName,T1.FMODIFIERID,T1.FMODIFIERNumber,T1.FMODIFIERName,T1.FAPPROVERID,T1.FAPPROVERNumber,T1.FAPPROVERName,T1.FSTOCKFLAG ");
            // Every report row comes from tmpFullTbl, aliased T1, and the conditions at the end of
            // the statement refer to that alias.
            strSql.AppendLine(string.Format( " FROM {0} T1 ",tmpFullTbl));
            // The INNER joins on material, stock, material base, material stock, base unit, stock
            // unit and bill unit drop any flow row lacking a match. All other joins are LEFT
            // joins, so a missing name becomes NULL, or ' ' where it is wrapped in ISNULL.
            strSql.AppendLine(@" INNER JOIN T_BD_MATERIAL TM ON T1.FMATERIALID=TM.FMATERIALID ");
            strSql.AppendLine(@" LEFT JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSTOCKORGID=TORG.FORGID  ");
            // Every _L table is restricted to @LocaleId, bound to the user's LCID at the end, so
            // names are returned in the user's language.
            strSql.AppendLine(@" LEFT JOIN T_ORG_ORGANIZATIONS_L TORGL ON TORG.FORGID=TORGL.FORGID AND TORGL.FLOCALEID=@LocaleId  ");
            strSql.AppendLine(@" INNER JOIN T_BD_STOCK TBS ON T1.FSTOCKID=TBS.FSTOCKID ");
            strSql.AppendLine(@" INNER JOIN T_BD_MATERIALBASE TMB ON T1.FMATERIALID=TMB.FMATERIALID ");
            strSql.AppendLine(@" LEFT JOIN T_BD_MATERIAL_L TML ON T1.FMATERIALID=TML.FMATERIALID AND TML.FLOCALEID= @LocaleId ");
            strSql.AppendLine(@" LEFT JOIN T_BD_MATERIALGROUP TMG ON TM.FMATERIALGROUP=TMG.FID ");
            strSql.AppendLine(@" LEFT JOIN T_BD_MATERIALGROUP_L TMGL ON TM.FMATERIALGROUP=TMGL.FID AND TMGL.FLOCALEID= @LocaleId ");
            strSql.AppendLine(@" INNER JOIN T_BD_MATERIALSTOCK TMS ON T1.FMATERIALID=TMS.FMATERIALID ");
            strSql.AppendLine(@" LEFT JOIN T_BD_STOCKGROUP_L TSGL ON TBS.FGROUP=TSGL.FID AND TSGL.FLOCALEID= @LocaleId ");
            strSql.AppendLine(@" LEFT JOIN T_BD_MATERIALCATEGORY_L TMTL ON TMB.FCATEGORYID=TMTL.FCATEGORYID AND TMTL.FLOCALEID= @LocaleId ");
            strSql.AppendLine(@" LEFT JOIN T_BAS_BILLTYPE_L TBTL ON T1.FBILLTYPE=TBTL.FBILLTYPEID AND TBTL.FLOCALEID= @LocaleId ");
            strSql.AppendLine(@" LEFT JOIN T_META_OBJECTTYPE_L TMOL ON T1.FKEEPERTYPEID=TMOL.FID AND TMOL.FLOCALEID= @LocaleId ");
            // Keeper and owner numbers and names come from the item-class views, joined on
            // FITEMID. Only their _L views carry the locale condition.
            strSql.AppendFormat(@" LEFT JOIN {0} TKP ON T1.FKEEPERID=TKP.FITEMID ", "V_ITEMCLASS_KEEPER");
            strSql.AppendFormat(@" LEFT JOIN {0} TKPL ", "V_ITEMCLASS_KEEPER_L");
            strSql.AppendLine(@" ON T1.FKEEPERID=TKPL.FITEMID AND TKPL.FLOCALEID= @LocaleId ");
            strSql.AppendLine(@" LEFT JOIN T_META_OBJECTTYPE_L TMWL ON T1.FOWNERTYPEID=TMWL.FID AND TMWL.FLOCALEID= @LocaleId ");
            strSql.AppendFormat(@" LEFT JOIN {0} TKW ON T1.FOWNERID=TKW.FITEMID ", "V_ITEMCLASS_OWNER");
            strSql.AppendFormat(@" LEFT JOIN {0} TKWL ", "V_ITEMCLASS_OWNER_L");
            strSql.AppendLine(@"  ON T1.FOWNERID=TKWL.FITEMID AND TKWL.FLOCALEID= @LocaleId ");
            strSql.AppendLine(@" LEFT JOIN T_BD_STOCK_L TBSL ON T1.FSTOCKID=TBSL.FSTOCKID AND TBSL.FLOCALEID= @LocaleId ");
            strSql.AppendLine(@" LEFT JOIN T_BD_STOCKSTATUS TBSS ON T1.FSTOCKSTATUSID=TBSS.FSTOCKSTATUSID ");
            strSql.AppendLine(@" LEFT JOIN T_BD_STOCKSTATUS_L TBSSL ON TBSS.FSTOCKSTATUSID=TBSSL.FSTOCKSTATUSID AND TBSSL.FLOCALEID= @LocaleId ");
            strSql.AppendLine(@" INNER JOIN T_BD_UNIT TUB ON TMB.FBASEUNITID=TUB.FUNITID ");
            strSql.AppendLine(@" INNER JOIN T_BD_UNIT TUS ON TMS.FSTOREUNITID=TUS.FUNITID ");
            strSql.AppendLine(@" LEFT JOIN T_BD_UNIT TUA ON TMS.FAUXUNITID=TUA.FUNITID ");
            strSql.AppendLine(@" LEFT JOIN T_BD_UNIT_L TULB ON TUB.FUNITID=TULB.FUNITID AND TULB.FLOCALEID= @LocaleId ");
            strSql.AppendLine(@" LEFT JOIN T_BD_UNIT_L TULS ON TUS.FUNITID=TULS.FUNITID AND TULS.FLOCALEID= @LocaleId ");
            strSql.AppendLine(@" LEFT JOIN T_BD_UNIT_L TULA ON TUA.FUNITID=TULA.FUNITID AND TULA.FLOCALEID= @LocaleId ");
            strSql.AppendLine(@" INNER JOIN T_BD_UNIT TUU ON T1.FUNITID=TUU.FUNITID ");
            strSql.AppendLine(@" LEFT JOIN T_BD_UNIT TUF ON T1.FAUXUNITID=TUF.FUNITID ");
            strSql.AppendLine(@" LEFT JOIN T_BD_UNIT_L TULU ON TUU.FUNITID=TULU.FUNITID AND TULU.FLOCALEID= @LocaleId ");
            strSql.AppendLine(@" LEFT JOIN T_BD_UNIT_L TULF ON TUF.FUNITID=TULF.FUNITID AND TULF.FLOCALEID= @LocaleId ");
            strSql.AppendLine(@" LEFT JOIN T_BD_DEPARTMENT_L TDEPTL ON TDEPTL.FDEPTID=T1.FDEPARTMENTID AND TDEPTL.FLOCALEID= @LocaleId ");
            strSql.AppendLine(@" LEFT JOIN T_ENG_BOM TBM ON T1.FBOMID=TBM.FID ");
            strSql.AppendLine(@" LEFT JOIN T_META_OBJECTTYPE_L TMOSL ON TMOSL.FID=T1.FSRCBILLTYPE AND TMOSL.FLOCALEID= @LocaleId ");
            strSql.AppendLine(@" LEFT JOIN T_BD_CUSTOMER_L TCL ON T1.FCUSTID = TCL.FCUSTID AND TCL.FLOCALEID = @LocaleId ");
            strSql.AppendLine(@" LEFT JOIN T_BD_SUPPLIER_L TSUL ON T1.FSUPPLIERID = TSUL.FSUPPLIERID AND TSUL.FLOCALEID = @LocaleId ");
            // hasWhere records whether WHERE has already been written, so each later condition
            // knows whether to start with WHERE or AND.
            bool hasWhere = false; //是否有where标记
            StringBuilder sbWhere = new StringBuilder();
            //组织信息
            if (IsSplitPageByOrg)
            {
                // The organization comes from pagerParm, which BuilderReportSqlAndTempTable set
                // from the current page's cached row.
                sbWhere.AppendLine(string.Format("  WHERE T1.FSTOCKORGID={0}  ", pagerParm.StockOrgId.ToString()));
                hasWhere = true;
            }
            //货主信息
            if (isSplitPageByOwner)
            {
                // The owner type is written as a quoted literal with single quotes doubled, and
                // the owner ID is written as a number.
                string ownerType = pagerParm.OwnerType == null ? null : pagerParm.OwnerType.Replace("'", "''");
                if (hasWhere)
                {
                    sbWhere.AppendLine(string.Format("   AND T1.FOWNERTYPEID='{0}' AND T1.FOWNERID={1} ", ownerType,
                            pagerParm.OwnerId.ToString()));
                }
                else
                {
                    sbWhere.AppendLine(string.Format("   WHERE T1.FOWNERTYPEID='{0}' AND T1.FOWNERID={1} ", ownerType,
                           pagerParm.OwnerId.ToString()));
                    hasWhere = true;
                }
            }

            //处理数据权限
            IBDCommonService srv = IxbeNo.BD.Contracts.ServiceFactory.GetService<IBDCommonService>(base.Context);
            // The data-permission clause for this report ID is written against the service's own
            // aliases. The Replace calls map those aliases onto T1 columns; for example,
            // Org.FOrgID becomes T1.FSTOCKORGID, so the rule restricts rows by stock organization.
            string sWhere = srv.GetBaseDataIsolationSql(base.Context, "T_BAS_RptDataRuleConfig", sReportId, listBaseDataTempTable);
            sWhere = sWhere.Replace("TOSU.FSupplierId", "T1.FOWNERSUPPLYID");
            sWhere = sWhere.Replace("TOCU.FCUSTID", "T1.FOWNERCUSTID");
            sWhere = sWhere.Replace("SecUser.FUserID", "T1.FCREATORID");
            sWhere = sWhere.Replace("Org.FOrgID", "T1.FSTOCKORGID");
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sWhere))
            {
                if (hasWhere)
                {
                    sbWhere.AppendLine(sWhere);
                }
                else
                {
                    // After an existing WHERE the clause is appended unchanged, so it carries its
                    // own leading connector. When it is the first condition, its first four
                    // characters are cut off before WHERE is put in front.
                    sbWhere.AppendLine(string.Format(" WHERE {0} ", sWhere.Substring(4)));
                    hasWhere = true;
                }
            }
            // moreFilter holds the extra condition text that is rewritten below and added to the
            // WHERE.
            string filterInfo = moreFilter;
            if (!string.IsNullOrEmpty(filterInfo))
            {
                // Any join needed by flex fields in the extra filter goes onto strSql now. This is
                // ahead of the WHERE text, which is only appended after all conditions are
                // collected.
                string joinFlexSql = GetJoinFelxSql(filterInfo, tmpFullTbl, "T1");
                if (!string.IsNullOrWhiteSpace(joinFlexSql))
                {
                    strSql.AppendLine(joinFlexSql);
                }
                // fieldMap gives FormatMoreFilter the joined-table expression for each report
                // column that is not a T1 column. For example, FSTOCKNAME in the filter becomes
                // TBSL.FNAME. "T1" is passed as the alias for the rest.
                Dictionary<string, string> fieldMap = new Dictionary<string, string>();
                fieldMap.Add("FSTOCKORGNUMBER", "TORG.FNUMBER ");
                fieldMap.Add("FSTOCKORGNAME", "TORGL.FNAME ");
                fieldMap.Add("FMATERIALNUMBER", "TM.FNUMBER ");
                fieldMap.Add("FMATERIALNAME", "TML.FNAME ");
                fieldMap.Add("FMATERIALMODEL", "TML.FSPECIFICATION ");
                fieldMap.Add("FMATERIALGROUP_FNUMBER", "TMG.FNUMBER ");
                fieldMap.Add("FMATERIALGROUP", "TMGL.FNAME ");
                fieldMap.Add("FERPCLSID", "TMB.FERPCLSID ");
                fieldMap.Add("FMATERIALTYPEID", "TMB.FCATEGORYID ");
                fieldMap.Add("FMATERIALTYPENAME", "TMTL.FNAME ");
                fieldMap.Add("FBOMNO", "TBM.FNUMBER ");
                fieldMap.Add("FSTOCKNUMBER", "TBS.FNUMBER ");
                fieldMap.Add("FSTOCKNAME", "TBSL.FNAME ");
                fieldMap.Add("FSTOCKGROUP", "TSGL.FNAME ");
                fieldMap.Add("FSTOCKSTATUSNUMBER", "TBSS.FNUMBER ");
                fieldMap.Add("FSTOCKSTATUSNAME", "TBSSL.FNAME ");
                fieldMap.Add("FOWNERNUMBER", "TKW.FNumber ");
                fieldMap.Add("FOWNERNAME", "TKWL.FNAME ");
                fieldMap.Add("FKEEPERNUMBER", "TKP.FNumber ");
                fieldMap.Add("FKEEPERNAME", "TKPL.FNAME ");
                fieldMap.Add("FDEPARTMENTNAME", "TDEPTL.FNAME ");
                fieldMap.Add("FKEEPERTYPENAME", "TMOL.FNAME ");
                fieldMap.Add("FBILLTYPENAME", "TBTL.FNAME ");
                fieldMap.Add("FSRCBILLTYPEID", "T1.FSRCBILLTYPE ");
                fieldMap.Add("FSRCBILLTYPE", "TMOSL.FNAME ");
                fieldMap.Add("FCUSTRNAME", "TCL.FNAME ");
                fieldMap.Add("FSUPPLIERNAME", "TSUL.FNAME ");
                fieldMap.Add("FOWNERTYPENAME", "TMWL.FNAME ");
                FormatMoreFilter("T1", fieldMap, ref filterInfo);
                if (hasWhere)
                {
                    // The extra filter is wrapped in parentheses, so an OR inside it cannot widen
                    // the conditions that come before it.
                    sbWhere.AppendLine(string.Format(" AND ({0})", filterInfo));
                }
                else
                {
                    sbWhere.AppendLine(string.Format(" WHERE {0} ", filterInfo));
                    hasWhere = true;
                }
            }
            strSql.AppendLine(sbWhere.ToString());

            // @LocaleId is the only bound parameter; organization, owner and filter values are
            // inlined in the SQL text.
            List<SqlParam> para = new List<SqlParam>();
            para.Add(new SqlParam("@LocaleId", System.Data.DbType.Int32, base.Context.UserLocale.LCID));
            // The statement is only added to lstSql; the caller decides when to execute it.
            lstSql.Add(new SqlObject(strSql.ToString(), para));
        }

        /// <summary>
        /// 建立临时表索引
        /// </summary>
        protected void CreateRptTableIndex()
        {
            // Each index is created only if no index with that fixed name exists in KSQL_INDEXES.
            // The three indexes cover FGUID, FMATERIALID and FSTOCKLOCID of tmpRptTbl.
            string ck = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = 'IDX_TM_STK_STKBILLLISTRPTU') CREATE INDEX IDX_TM_STK_STKBILLLISTRPTU ON {0} (FGUID)", tmpRptTbl);
            DBUtils.CreateSessionTemplateTableIndex(Context, ck);

            string lw = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = 'IDX_TM_STK_STKBILLLISTRPTM') CREATE INDEX IDX_TM_STK_STKBILLLISTRPTM ON {0} (FMATERIALID)", tmpRptTbl);
            DBUtils.CreateSessionTemplateTableIndex(Context, lw);

            lw = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = 'IDX_TM_STK_STKBILLLISTRPTC') CREATE INDEX IDX_TM_STK_STKBILLLISTRPTC ON {0} (FSTOCKLOCID)", tmpRptTbl);
            DBUtils.CreateSessionTemplateTableIndex(Context, lw);
        }

        /// <summary>
        /// 设置按哪个字段控制精度
        /// </summary>
        protected void SetDecimalCtrl()
        {
            // Each entry shows the quantity column named in ByDecimalControlFieldName with the
            // number of decimals held in the same row's precision column. For example, FBASEINQTY
            // is shown with the decimals in FBASEUNITPRE, so a precision of 2 shows 2 decimals.
            // GetDetailDataSql fills these precision columns from unit precisions.
            List<DecimalControlField> decimalControlFieldList = new List<DecimalControlField>();
            DecimalControlField decimalControlField = null;
            decimalControlField = new DecimalControlField();
            decimalControlField.ByDecimalControlFieldName = "FBASEINQTY";
            decimalControlField.DecimalControlFieldName = "FBASEUNITPRE";
            decimalControlFieldList.Add(decimalControlField);

            decimalControlField = new DecimalControlField();
            decimalControlField.ByDecimalControlFieldName = "FBASEOUTQTY";
            decimalControlField.DecimalControlFieldName = "FBASEUNITPRE";
            decimalControlFieldList.Add(decimalControlField);

            decimalControlField = new DecimalControlField();
            decimalControlField.DecimalControlFieldName = "FSTOCKUNITPRE";
            decimalControlField.ByDecimalControlFieldName = "FSTOCKINQTY";
            decimalControlFieldList.Add(decimalControlField);

            decimalControlField = new DecimalControlField();
            decimalControlField.DecimalControlFieldName = "FSTOCKUNITPRE";
            decimalControlField.ByDecimalControlFieldName = "FSTOCKOUTQTY";
            decimalControlFieldList.Add(decimalControlField);

            decimalControlField = new DecimalControlField();
            decimalControlField.DecimalControlFieldName = "FSECUNITPRE";
            decimalControlField.ByDecimalControlFieldName = "FSECINQTY";
            decimalControlFieldList.Add(decimalControlField);

            decimalControlField = new DecimalControlField();
            decimalControlField.DecimalControlFieldName = "FSECUNITPRE";
            decimalControlField.ByDecimalControlFieldName = "FSECOUTQTY";
            decimalControlFieldList.Add(decimalControlField);

            decimalControlField = new DecimalControlField();
            decimalControlField.DecimalControlFieldName = "FUNITPRE";
            decimalControlField.ByDecimalControlFieldName = "FINQTY";
            decimalControlFieldList.Add(decimalControlField);

            decimalControlField = new DecimalControlField();
            decimalControlField.DecimalControlFieldName = "FUNITPRE";
            decimalControlField.ByDecimalControlFieldName = "FOUTQTY";
            decimalControlFieldList.Add(decimalControlField);

            decimalControlField = new DecimalControlField();
            decimalControlField.DecimalControlFieldName = "FAUXUNITPRE";
            decimalControlField.ByDecimalControlFieldName = "FAUXINQTY";
            decimalControlFieldList.Add(decimalControlField);

            decimalControlField = new DecimalControlField();
            decimalControlField.DecimalControlFieldName = "FAUXUNITPRE";
            decimalControlField.ByDecimalControlFieldName = "FAUXOUTQTY";
            decimalControlFieldList.Add(decimalControlField);

            // The list replaces the report's whole decimal control list rather than adding to it.
            base.ReportProperty.DecimalControlFieldList = decimalControlFieldList;
        }

        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            ReportTitles reportTitles = new ReportTitles();
            // When CacheDataList is empty but pageDt has rows, the cache is rebuilt keyed 0..n-1
            // by row index, so CurrentPosition can look up the page's row below.
            if (base.CacheDataList == null || base.CacheDataList.Count == 0)
            {
                if (pageDt != null && pageDt.Rows.Count > 0)
                {
                    base.CacheDataList = new Dictionary<int, DataRow>();
                    for (int i = 0; i < pageDt.Rows.Count; i++)
                    {
                        base.CacheDataList[i] = pageDt.Rows[i];
                    }
                }
            }

            DynamicObject customFilter = filter.FilterParameter.CustomFilter;
            // During a drill-down, the parent's organization, dates and ranges are copied into the
            // current filter, so the titles show the scope the parent was queried with.
            if (filter.CustomParams.Count > 1 && ParentReportCustomerFilter != null)
            {
                customFilter["StockOrgId"] = ParentReportCustomerFilter["StockOrgId"];
                customFilter["BeginDate"] = ParentReportCustomerFilter["BeginDate"];
                customFilter["EndDate"] = ParentReportCustomerFilter["EndDate"];
                customFilter["BeginStockId"] = ParentReportCustomerFilter["BeginStockId"];
                customFilter["EndStockId"] = ParentReportCustomerFilter["EndStockId"];
                customFilter["BeginMaterialId"] = ParentReportCustomerFilter["BeginMaterialId"];
                customFilter["EndMaterialId"] = ParentReportCustomerFilter["EndMaterialId"];
                customFilter["BeginLotNo"] = ParentReportCustomerFilter["BeginLotNo"];
                customFilter["EndLotNo"] = ParentReportCustomerFilter["EndLotNo"];
            }
            DataRow curRow = null;
            if (base.CacheDataList != null && base.CacheDataList.Count > 0)
            {
                // CurrentPosition must be a key of the cache; a missing key makes the dictionary
                // indexer throw.
                curRow = base.CacheDataList[filter.CurrentPosition];
            }

            //当前行数据
            if (curRow != null)
            {
                // Owner titles are empty unless pages are split by owner, and the organization
                // title is filled only when pages are split by organization.
                string sOwnerTypeName = isSplitPageByOwner ? curRow["FOWNERTYPENAME"].ToString() : "";
                string sOwnerName = isSplitPageByOwner ? curRow["FOWNERNAME"].ToString() : "";
                reportTitles.AddTitle("FOwnerTypeHead", sOwnerTypeName);
                reportTitles.AddTitle("FOwnerHead", sOwnerName);
                string stockOrgFNameHead = string.Format("{0}({1})", curRow["FSTOCKORGNUMBER"], curRow["FSTOCKORGNAME"]);
                reportTitles.AddTitle("FStockOrgNameHead", IsSplitPageByOrg ? stockOrgFNameHead : "");
                if (IsSplitPageByOrg)
                {
                    reportTitles.AddTitle("FSTOCKORGID", curRow["FSTOCKORGID"].ToString());
                }
            }
            else if (GetDataByKey(customFilter, "StockOrgId").Length > 0)//过滤条件库存组织
            {
                // Without a page row, the organization title is looked up in ORG_Organizations,
                // with StockOrgId inlined into an IN list. The loop breaks after the first result,
                // so a filter such as "100,101" shows only one organization.
                string sOrgIds = customFilter["StockOrgId"].ToString();
                List<SelectorItemInfo> lstSelectors = new List<SelectorItemInfo>();

                lstSelectors.Add(new SelectorItemInfo("FORGID"));
                lstSelectors.Add(new SelectorItemInfo("FNUMBER"));
                lstSelectors.Add(new SelectorItemInfo("FNAME"));
                string sql = string.Format(" FORGID IN ({0}) ", sOrgIds);
                QueryBuilderParemeter paramers = new QueryBuilderParemeter
                {
                    SelectItems = lstSelectors,
                    FormId = "ORG_Organizations",
                    FilterClauseWihtKey = sql
                };
                IQueryService svr = Kingdee.BOS.Contracts.ServiceFactory.GetService<IQueryService>(base.Context);
                DynamicObjectCollection queryObj = svr.GetDynamicObjectCollection(base.Context, paramers);
                foreach (var item in queryObj)
                {
                    reportTitles.AddTitle("FStockOrgNameHead", string.Format("{0}({1})", item["FNUMBER"].ToString(), Convert.ToString(item["FNAME"])));
                    break;
                }
            }

            // Both dates go through Convert.ToDateTime and ToShortDateString, so their text
            // follows the current thread culture.
            reportTitles.AddTitle("FBeginDate", Convert.ToDateTime(GetDataByKey(customFilter, "BeginDate")).ToShortDateString(), SqlStorageType.SqlDateTime);
            reportTitles.AddTitle("FEndDate", Convert.ToDateTime(GetDataByKey(customFilter, "EndDate")).ToShortDateString(), SqlStorageType.SqlDateTime);
            // Each scope title is built from the begin and end values. The as cast yields null for
            // any value that is not a DynamicObject.
            reportTitles.AddTitle("FMaterialScope", GetTitleScrope(customFilter["BeginMaterialId"] as DynamicObject, customFilter["EndMaterialId"] as DynamicObject));
            reportTitles.AddTitle("FStockScope", GetTitleScrope(customFilter["BeginStockId"] as DynamicObject, customFilter["EndStockId"] as DynamicObject));
            reportTitles.AddTitle("FLotScope", GetTitleScrope(customFilter["BeginLotNo"] as DynamicObject, customFilter["EndLotNo"] as DynamicObject));

            return reportTitles;
        }

        /// <summary>
        /// 执行查询
        /// </summary>
        /// <param name="tablename"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        protected override DataTable GetReportData(string tablename, IRptParams filter)
        {
            // The base reads the page table, and GetThisRptPageData then fills the text columns
            // that were left blank on insert.
            return GetThisRptPageData(tablename, filter);
        }

        /// <summary>
        /// 获取汇总字段信息
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // Every quantity column (base, stock, second, bill unit and aux unit, inbound and
            // outbound) is summed in subtotal and total rows. Each name must exist as a column of
            // the page table.
            List<SummaryField> lstSummary = new List<SummaryField>();
            SummaryField fieldField;
            fieldField = new SummaryField("FBASEINQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            lstSummary.Add(fieldField);
            fieldField = new SummaryField("FSTOCKINQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            lstSummary.Add(fieldField);
            fieldField = new SummaryField("FSECINQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            lstSummary.Add(fieldField);
            fieldField = new SummaryField("FBASEOUTQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            lstSummary.Add(fieldField);
            fieldField = new SummaryField("FSTOCKOUTQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            lstSummary.Add(fieldField);
            fieldField = new SummaryField("FSECOUTQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            lstSummary.Add(fieldField);
            fieldField = new SummaryField("FINQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            lstSummary.Add(fieldField);
            fieldField = new SummaryField("FOUTQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            lstSummary.Add(fieldField);
            fieldField = new SummaryField("FAUXINQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            lstSummary.Add(fieldField);
            fieldField = new SummaryField("FAUXOUTQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            lstSummary.Add(fieldField);
            return lstSummary;
        }

        /// <summary>
        /// 关闭报表，报表关闭时删除临时表
        /// </summary>
        public override void CloseReport()
        {
            // The plugin's own temp tables are dropped before the base closes the report.
            DropTmpTbl(false);
            base.CloseReport();
        }

        /// <summary>
        /// 删除临时表
        /// </summary>
        public override void DropTempTable()
        {
            // Here the base drop runs first and the plugin's own tables are dropped after, the
            // reverse of CloseReport.
            base.DropTempTable();
            DropTmpTbl(false);
        }

        /// <summary>
        /// 设置返回数据的条数以影响分页，与插件的Getlist返回的列表数据条数一致。
        /// 注意，改方法已经不再限制数据条数，而是每次只取当前页的数据，数据可刷新。
        /// </summary>
        /// <returns></returns>
        public override int GetRowsCount(IRptParams filter)
        {
            // The page table name is taken from CacheMapTempTableNameList at CurrentListPosition.
            // A missing list, a position out of range or a null entry all give 0 rows.
            string strTempTableName = string.Empty;
            //当前页数据表名
            if ((CacheMapTempTableNameList != null) && (CacheMapTempTableNameList.Count > CurrentListPosition))
            {
                MoveRptCurrentInfo tempModel = CacheMapTempTableNameList[CurrentListPosition];
                if (tempModel != null)
                {
                    strTempTableName = tempModel.TableName;
                }
            }

            if (strTempTableName.Length == 0)
            {
                return 0;
            }
            //处理小计行、总计行
            string strGroupLevelField = ReportProperty.GroupSummaryInfoData.GroupLevelFieldName; //如“FGROUP”
            string strGroupingField = ReportProperty.GroupSummaryInfoData.GroupingFieldName;//如“FMATERIALID”
            string strWhere = "WHERE 1=1";
            // The grouping rules apply only when both a group-level field and a group-by string
            // are set. An empty page table returns 0 before any grouping condition is built.
            if (!string.IsNullOrWhiteSpace(strGroupLevelField) && !string.IsNullOrWhiteSpace(filter.FilterParameter.GroupbyString))
            {
                string strSql = string.Format("SELECT TOP 1 1 FCNT FROM {0} ", strTempTableName);
                int iCnt = DBUtils.ExecuteScalar<int>(base.Context, strSql, 0);
                if (iCnt < 1)
                {
                    return 0;
                }

                // Only-sum mode keeps rows whose group level is above 0, which removes the detail
                // rows.
                if (filter.IsOnlyQuerySumData)
                {
                    //只显示汇总行
                    strWhere += string.Format(" AND {0} > 0 ", strGroupLevelField);
                }

                // Hiding subtotals drops rows whose grouping field is 0, and hiding the grand
                // total drops rows whose grouping field is 1.
                if (base.IsNoDspSubtotalRow(filter))
                {
                    strWhere += string.Format(" AND {0} <> 0 ", strGroupingField);
                }

                if (base.IsNoDspSumtotalRow(filter))
                {
                    strWhere += string.Format(" AND {0} <> 1 ", strGroupingField);
                }
            }

            // "WHERE 1=1" is 9 characters long, so a length under 10 means no condition was added
            // and the clause is dropped. Any added condition makes it longer.
            if (strWhere.Length < 10)
            {
                strWhere = "";
            }

            string sqlCount = string.Format("SELECT ISNULL(COUNT(1),0) as fcount FROM {0}  {1} ", strTempTableName, strWhere);
            return DBUtils.ExecuteScalar<int>(base.Context, sqlCount, 0);
        }

        /// <summary>
        /// The stock organization found during a drill-down. GetList restores it on refresh, when
        /// the parent parameters are not read again.
        /// </summary>
        string _parentParOrgId = string.Empty;

        /// <summary>
        /// 设置父报表过滤条件
        /// </summary>
        private void SetParentRptFilter(IRptParams filter, ref string curParOrgId)
        {
            // preRow is the parent's clicked row and fields are the parent's columns. Most
            // conditions below apply only when keyInfoLst, the upper-cased column keys, shows that
            // the parent displayed that column.
            Dictionary<string, object> preRow = (Dictionary<string, object>)filter.CustomParams["ParentReportCurrentRow"];
            List<ColumnField> fields = ((FilterParameter)filter.CustomParams["ParentReportFilter"]).ColumnInfo;
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;
            // When the parent filter was cloned, the ranges are written into that clone instead of
            // the current filter.
            if (ParentReportCustomerFilter != null)
            {
                customFilter = ParentReportCustomerFilter;
            }
            // This small dynamic type with Number, Name and Id stands in as the base-data value of
            // the begin and end range fields.
            DynamicObjectType simpleType = new DynamicObjectType("SimpleDyType");
            simpleType.RegisterSimpleProperty("Number", System.Type.GetType("System.String"));
            simpleType.RegisterSimpleProperty("Name", System.Type.GetType("System.String"));
            simpleType.RegisterSimpleProperty("Id", System.Type.GetType("System.Int64"));

            DynamicObject obj = null;
            List<string> keyInfoLst = new List<string>();
            foreach (ColumnField field in fields)
            {
                keyInfoLst.Add(field.Key.ToUpperInvariant());
            }

            // A material number in the row sets both begin and end material to that one material,
            // giving an exact range; the Id becomes 0 when the row has no FMATERIALID. Without a
            // number, name, model and ERP class become text conditions in parentFilter.
            if (preRow.ContainsKey("FMATERIALNUMBER") && !string.IsNullOrWhiteSpace(preRow["FMATERIALNUMBER"].ToString()))
            {
                obj = new DynamicObject(simpleType);
                obj["Id"] = preRow.ContainsKey("FMATERIALID") ? Convert.ToInt64(preRow["FMATERIALID"]) : 0;
                obj["Number"] = preRow.ContainsKey("FMATERIALNUMBER")?preRow["FMATERIALNUMBER"]:"";
                obj["Name"] = preRow.ContainsKey("FMATERIALNAME")?preRow["FMATERIALNAME"]:"";
                customFilter["BeginMaterialId_Id"] = obj["Id"];
                customFilter["BeginMaterialId"] = obj;
                customFilter["EndMaterialId_Id"] = obj["Id"];
                customFilter["EndMaterialId"] = obj;
            }
            else
            {
                if (preRow.ContainsKey("FMATERIALNAME")
                    && !string.IsNullOrWhiteSpace(preRow["FMATERIALNAME"].ToString())
                    && keyInfoLst.Contains("FMATERIALNAME"))
                {
                    // Quotes in the text are doubled, and the N prefix makes the value a Unicode
                    // literal.
                    parentFilter = JoinFilterString(parentFilter, string.Format(" FMATERIALNAME=N'{0}' ",
                        preRow["FMATERIALNAME"].ToString().Replace("'", "''")));
                }
                if (preRow.ContainsKey("FMATERIALMODEL")
                    && !string.IsNullOrWhiteSpace(preRow["FMATERIALMODEL"].ToString())
                    && keyInfoLst.Contains("FMATERIALMODEL"))
                {
                    parentFilter = JoinFilterString(parentFilter,
                        string.Format(" FMATERIALMODEL=N'{0}' ", preRow["FMATERIALMODEL"].ToString().Replace("'", "''")));
                }
                if (preRow.ContainsKey("FERPCLSID")
                    && !string.IsNullOrWhiteSpace(preRow["FERPCLSID"].ToString())
                    && keyInfoLst.Contains("FERPCLSID"))
                {
                    parentFilter = JoinFilterString(parentFilter, string.Format(" FERPCLSID=N'{0}' ", preRow["FERPCLSID"].ToString().Replace("'", "''")));
                }
            }
            //仓库
            if (preRow.ContainsKey("FSTOCKNUMBER") && !string.IsNullOrWhiteSpace(preRow["FSTOCKNUMBER"].ToString()))
            {
                // The stock follows the same pattern as material: a stock number sets an exact
                // begin and end range, and otherwise a shown stock name becomes a text condition.
                obj = new DynamicObject(simpleType);
                obj["Id"] = preRow.ContainsKey("FSTOCKID") ? Convert.ToInt64(preRow["FSTOCKID"]) : 0;
                obj["Number"] = preRow["FSTOCKNUMBER"];
                obj["Name"] = preRow.ContainsKey("FSTOCKNAME") ? preRow["FSTOCKNAME"] : "";
                customFilter["BeginStockId_Id"] = obj["Id"];
                customFilter["BeginStockId"] = obj;
                customFilter["EndStockId_Id"] = obj["Id"];
                customFilter["EndStockId"] = obj;
            }
            else if (preRow.ContainsKey("FSTOCKNAME") &&
                     !string.IsNullOrWhiteSpace(preRow["FSTOCKNAME"].ToString()) && keyInfoLst.Contains("FSTOCKNAME"))
            {
                parentFilter = JoinFilterString(parentFilter, string.Format(" FSTOCKNAME=N'{0}' ", preRow["FSTOCKNAME"].ToString().Replace("'", "''")));
            }

            //批次号
            if (preRow.ContainsKey("FLOTNO")
                && !string.IsNullOrWhiteSpace(preRow["FLOTNO"].ToString())
                && keyInfoLst.Contains("FLOTNO"))
            {
                // The lot range is set only when the parent shows FLOTNO. Besides the Id and
                // object, the _Text entries are also set to the lot number.
                obj = new DynamicObject(simpleType);
                obj["Id"] = preRow.ContainsKey("FLOTID") ? Convert.ToInt64(preRow["FLOTID"]) : 0;
                obj["Number"] = preRow["FLOTNO"];
                obj["Name"] = preRow["FLOTNO"];
                customFilter["BeginLotNo_Id"] = obj["Id"];
                customFilter["BeginLotNo"] = obj;
                customFilter["BeginLotNo_Text"] = preRow["FLOTNO"];
                customFilter["EndLotNo_Id"] = obj["Id"];
                customFilter["EndLotNo"] = obj;
                customFilter["EndLotNo_Text"] = preRow["FLOTNO"];
            }
            //货主类型
            //货主编码
            //保管者类型
            //保管者编码
            //辅助属性
            //仓位
            //库存状态
            //BOM版本
            //生产日期
            //有效期至
            //生产任务号

            Dictionary<string, object> dic = (Dictionary<string, object>)filter.CustomParams["CurrentListConditionData"];
            // The owner type comes from the row when the parent shows it. Otherwise it comes from
            // CurrentListConditionData, but only when the filter has SplitPageByOwner switched on.
            if (preRow.ContainsKey("FOWNERTYPEID")
                && !string.IsNullOrWhiteSpace(preRow["FOWNERTYPEID"].ToString())
                && keyInfoLst.Contains("FOWNERTYPEID"))
            {
                parentFilter = JoinFilterString(parentFilter, string.Format(" FOWNERTYPEID='{0}' ", preRow["FOWNERTYPEID"].ToString().Replace("'", "''")));
            }
            else if (dic != null && customFilter.Contains("SplitPageByOwner")
                     && Convert.ToBoolean(customFilter["SplitPageByOwner"])
                     && dic.ContainsKey("FOWNERTYPEID"))
            {
                parentFilter = JoinFilterString(parentFilter, string.Format(" FOWNERTYPEID='{0}' ", Convert.ToString(dic["FOWNERTYPEID"]).Replace("'", "''")));
            }
            // An owner ID from the row is written as a number; one from CurrentListConditionData
            // is written as quoted text.
            if (preRow.ContainsKey("FOWNERID")
                && !string.IsNullOrWhiteSpace(preRow["FOWNERID"].ToString())
                && keyInfoLst.Contains("FOWNERID"))
            {
                parentFilter = JoinFilterString(parentFilter, string.Format(" FOWNERID={0} ", Convert.ToInt64(preRow["FOWNERID"])));
            }
            else if (dic != null && customFilter.Contains("SplitPageByOwner")
             && Convert.ToBoolean(customFilter["SplitPageByOwner"])
             && dic.ContainsKey("FOWNERID"))
            {
                parentFilter = JoinFilterString(parentFilter, string.Format(" FOWNERID='{0}' ", Convert.ToString(dic["FOWNERID"]).Replace("'", "''")));
            }
            if (preRow.ContainsKey("FKEEPERTYPEID")
                && !string.IsNullOrWhiteSpace(preRow["FKEEPERTYPEID"].ToString())
                && keyInfoLst.Contains("FKEEPERTYPEID"))
            {
                parentFilter = JoinFilterString(parentFilter, string.Format(" FKEEPERTYPEID='{0}' ", preRow["FKEEPERTYPEID"].ToString().Replace("'", "''")));
            }
            if (preRow.ContainsKey("FKEEPERID")
                && !string.IsNullOrWhiteSpace(preRow["FKEEPERID"].ToString())
                && keyInfoLst.Contains("FKEEPERID"))
            {
                parentFilter = JoinFilterString(parentFilter, string.Format(" FKEEPERID={0} ", Convert.ToInt64(preRow["FKEEPERID"])));
            }
            // Only positive aux property IDs are used. When the column is not shown, the
            // FAUXPROPIDR copy from the row is still used, so the condition applies even to a
            // hidden column.
            if (preRow.ContainsKey("FAUXPROPID")
                && !string.IsNullOrWhiteSpace(preRow["FAUXPROPID"].ToString())
                && keyInfoLst.Contains("FAUXPROPID")
                && Convert.ToInt64(preRow["FAUXPROPID"]) > 0)
            {
                parentFilter = JoinFilterString(parentFilter, string.Format(" FAUXPROPID={0} ", Convert.ToInt64(preRow["FAUXPROPID"])));
            }
            else if (preRow.ContainsKey("FAUXPROPIDR")
                && Convert.ToInt64(preRow["FAUXPROPIDR"]) > 0)
            {
                parentFilter = JoinFilterString(parentFilter, string.Format(" FAUXPROPID={0} ", Convert.ToInt64(preRow["FAUXPROPIDR"])));
            }
            // Any of the three location column keys counts as the location being shown. Otherwise
            // the row's FSTOCKLOCIDR copy is used when positive.
            if ((preRow.ContainsKey("FSTOCKLOCID")
                && !string.IsNullOrWhiteSpace(preRow["FSTOCKLOCID"].ToString()))
                && (keyInfoLst.Contains("FSTOCKLOCID")||keyInfoLst.Contains("FSTOCKLOC")||keyInfoLst.Contains("FSTOCKPOSNUMBER")) 
                && Convert.ToInt64(preRow["FSTOCKLOCID"]) > 0)
            {
                parentFilter = JoinFilterString(parentFilter, string.Format(" FSTOCKLOCID={0} ", Convert.ToInt64(preRow["FSTOCKLOCID"])));
            }
            else if (preRow.ContainsKey("FSTOCKLOCIDR")
                && Convert.ToInt64(preRow["FSTOCKLOCIDR"])>0)
            {
                parentFilter = JoinFilterString(parentFilter, string.Format(" FSTOCKLOCID={0} ", Convert.ToInt64(preRow["FSTOCKLOCIDR"])));
            }
            if (preRow.ContainsKey("FSTOCKSTATUSID")
                && !string.IsNullOrWhiteSpace(preRow["FSTOCKSTATUSID"].ToString())
                && keyInfoLst.Contains("FSTOCKSTATUSID"))
            {
                parentFilter = JoinFilterString(parentFilter, string.Format(" FSTOCKSTATUSID={0} ", Convert.ToInt64(preRow["FSTOCKSTATUSID"])));
            }
            if (preRow.ContainsKey("FBOMID")
                && !string.IsNullOrWhiteSpace(preRow["FBOMID"].ToString())
                && keyInfoLst.Contains("FBOMID"))
            {
                parentFilter = JoinFilterString(parentFilter, string.Format(" FBOMID={0} ", Convert.ToInt64(preRow["FBOMID"])));
            }
            if (preRow.ContainsKey("FPRODUCEDATE")
                && !string.IsNullOrWhiteSpace(preRow["FPRODUCEDATE"].ToString())
                && keyInfoLst.Contains("FPRODUCEDATE"))
            {
                // Dates are written through GetKsqlDatetime, so the condition compares against a
                // date literal rather than text.
                parentFilter = JoinFilterString(parentFilter, string.Format(" FPRODUCEDATE= {0}  ", GetKsqlDatetime(Convert.ToDateTime(preRow["FPRODUCEDATE"]))));
            }
            if (preRow.ContainsKey("FEXPIRYDATE")
                && !string.IsNullOrWhiteSpace(preRow["FEXPIRYDATE"].ToString())
                && keyInfoLst.Contains("FEXPIRYDATE"))
            {
                parentFilter = JoinFilterString(parentFilter, string.Format(" FEXPIRYDATE= {0} ", GetKsqlDatetime(Convert.ToDateTime(preRow["FEXPIRYDATE"]))));
            }
            if (preRow.ContainsKey("FMTONO")
                && keyInfoLst.Contains("FMTONO"))
            {
                // Unlike the other conditions there is no emptiness check here, so even a blank
                // MTO number is added as a condition; NULL values in the data are compared as ' '.
                parentFilter = JoinFilterString(parentFilter, string.Format(" ISNULL(FMTONO,' ')=N'{0}' ", preRow["FMTONO"].ToString().Replace("'", "''")));
            }
            if (preRow.ContainsKey("FMATERIALTYPEID")
                && !string.IsNullOrWhiteSpace(preRow["FMATERIALTYPEID"].ToString())
                && keyInfoLst.Contains("FMATERIALTYPEID"))
            {
                parentFilter = JoinFilterString(parentFilter, string.Format(" FMATERIALTYPEID={0} ", Convert.ToInt64(preRow["FMATERIALTYPEID"])));
            }
            // The organization is chosen in order: FSTOCKORGID from CurrentListConditionData, then
            // the row's FSTOCKORGID if that column is shown, then the filter's StockOrgId. "0"
            // counts as empty, so list data "0" with row value 100 gives 100.
            if (filter.CustomParams.Count > 1 && filter.CustomParams.ContainsKey("CurrentListConditionData"))
            {
                Dictionary<string, object> dicCurrentListConditionData =
                    filter.CustomParams["CurrentListConditionData"] as Dictionary<string, object>;
                if (dicCurrentListConditionData.ContainsKey("FSTOCKORGID"))
                {
                    curParOrgId = dicCurrentListConditionData["FSTOCKORGID"].ToString();
                }
            }
            if (String.IsNullOrEmpty(curParOrgId) || Convert.ToString(curParOrgId).Equals("0"))
            {
                if (preRow.ContainsKey("FSTOCKORGID")
                    && !string.IsNullOrWhiteSpace(preRow["FSTOCKORGID"].ToString())
                    && keyInfoLst.Contains("FSTOCKORGID"))
                {
                    curParOrgId = preRow["FSTOCKORGID"].ToString();
                }
            }
            if (string.IsNullOrEmpty(curParOrgId) || Convert.ToString(curParOrgId).Equals("0"))
            {
                curParOrgId = customFilter["StockOrgId"].ToString();
            }
        }

        /// <summary>
        /// 根据控制字段添加维度信息
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="strControlFieldKey"></param>
        /// <param name="strKey"></param>
        /// <summary>
        /// 分组字段：显示列中的维度及其显示列；strOrderBy 返回排序字段，strGroupExp 返回逗号分隔的维度列
        /// </summary>
        private string GetInvGroupFieldSql(IRptParams filter, ref string strOrderBy, ref string strGroupExp)
        {
            // The two callbacks passed here are AddSelectKey for display and sort columns and
            // AddBasePropertyKey for control fields.
            return BuildInvGroupFieldSql(filter, AddSelectKey, AddBasePropertyKey, true, ref strOrderBy, ref strGroupExp);
        }

        /// <summary>
        /// For the listed keys, the control field is appended once with a trailing comma, and
        /// nothing is added when strKey is empty. The duplicate check is a substring search over
        /// the upper-cased text already built.
        /// </summary>
        private void AddBasePropertyKey(StringBuilder sb, string strControlFieldKey, string strKey)
        {

            switch (strControlFieldKey.ToUpperInvariant())
            {
                case "FSTOCKORGID":
                case "FOWNERTYPEID":
                case "FOWNERNUMBER":
                case "FKEEPERTYPENAME":
                case "FKEEPERNAME":
                case "FBOMID":
                case "FMATERIALTYPEID":
                case "FMATERIALID":
                case "FSTOCKID":
                case "FSTOCKSTATUSID":
                case "FBASEUNITID":
                case "FSTOCKUNITID":
                case "FSECUNITID":
                    if (!string.IsNullOrEmpty(strKey) && sb.ToString().ToUpperInvariant().IndexOf(strControlFieldKey.ToUpperInvariant()) < 0)
                    {
                        sb.Append(strControlFieldKey);
                        sb.Append(",");
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 根据控制字段，显示维度信息
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="sbOrder"></param>
        /// <param name="strKey"></param>
        private void AddSelectKey(StringBuilder sb, StringBuilder sbOrder, string strKey)
        {
            // Maps each dimension key to its display columns in sb and its sort columns in
            // sbOrder, each ending with a comma. Lot, dates, MTO and the ...IDR keys only add sort
            // entries, while material type and the unit keys only add display columns.
            switch (strKey.ToUpperInvariant())
            {
                case "FAUXPROPID":
                case "FLOTNO":
                case "FPRODUCEDATE":
                case "FEXPIRYDATE":
                case "FMTONO":
                case "FAUXPROPIDR":
                case "FSTOCKLOCIDR":
                    sbOrder.Append(strKey);
                    sbOrder.Append(" ASC,");
                    break;
                case "FSTOCKORGID":
                    sb.Append("FSTOCKORGNUMBER,");
                    sb.Append("FSTOCKORGNAME,");
                    sbOrder.Append("FSTOCKORGNUMBER ASC,");
                    break;
                case "FOWNERTYPEID":
                    sb.Append("FOWNERTYPENAME,");
                    sbOrder.Append("FOWNERTYPENAME ASC,");
                    break;
                case "FOWNERID":
                    sb.Append("FOWNERNAME,");
                    sbOrder.Append("FOWNERNAME ASC,");
                    break;
                case "FKEEPERTYPEID":
                    sb.Append("FKEEPERTYPENAME,");
                    sbOrder.Append("FKEEPERTYPENAME ASC,");
                    break;
                case "FKEEPERID":
                    sb.Append("FKEEPERNUMBER,");
                    sb.Append("FKEEPERNAME,");
                    sbOrder.Append("FKEEPERNAME ASC,");
                    break;
                case "FBOMID":
                    sb.Append("FBOMNO,");
                    sbOrder.Append("FBOMNO ASC,");
                    break;
                case "FMATERIALTYPEID":
                    sb.Append("FMATERIALTYPENAME,");
                    break;
                case "FMATERIALID":
                    sb.Append("FMATERIALNO,");
                    sb.Append("FMATERIALNUMBER,");
                    sb.Append("FMATERIALNAME,");
                    sb.Append("FMATERIALMODEL,");
                    sb.Append("FERPCLSID,");
                    sb.Append("FMATERIALGROUP,");
                    sbOrder.Append("FMATERIALNO ASC,");
                    break;
                case "FSTOCKID":
                    sb.Append("FSTOCKNUMBER,");
                    sb.Append("FSTOCKNAME,");
                    sb.Append("FSTOCKGROUP,");
                    sbOrder.Append("FSTOCKNUMBER ASC,");
                    break;
                case "FSTOCKSTATUSID":
                    sb.Append("FSTOCKSTATUSNUMBER,");
                    sb.Append("FSTOCKSTATUSNAME,");
                    sbOrder.Append("FSTOCKSTATUSNAME ASC,");
                    break;
                case "FSTOCKLOCID":
                    sbOrder.Append("FSTOCKLOCID ASC,");
                    break;
                case "FBASEUNITID":
                    sb.Append("FBASEUNITNAME,");
                    break;
                case "FSTOCKUNITID":
                    sb.Append("FSTOCKUNITNAME,");
                    break;
                case "FSECUNITID":
                    sb.Append("FSECUNITNAME,");
                    break;
                case "FUNITID"://换算单位
                    sb.Append("FUNITNAME,");
                    break;
                case "FAUXUNITID"://辅助单位
                    sb.Append("FAUXUNITNAME,");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 设置流水账
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="strInvGroup"></param>
        /// <param name="strOrderBy"></param>
        /// <param name="strGroupExp"></param>
        private void SetRptDate(string tableName, string strInvGroup, string strOrderBy, string strGroupExp)
        {
            List<SqlObject> lstDayPage = new List<SqlObject>();
            StringBuilder sbSQL = new StringBuilder();
            StringBuilder sbCase = new StringBuilder();
            // FSORTID classifies each row: 1 for positive inbound, 2 for negative outbound, 3 for
            // positive outbound, 4 for negative inbound, and 0 otherwise. For example, an outbound
            // row with FSTOCKOUTQTY of -5 gets 2.
            sbCase.AppendLine(" ,(CASE WHEN (FSTOCKIO = 'I' AND FSTOCKINQTY > 0) THEN 1 ");
            sbCase.AppendLine("        WHEN (FSTOCKIO = 'O' AND FSTOCKOUTQTY < 0) THEN 2 ");
            sbCase.AppendLine("        WHEN (FSTOCKIO = 'O' AND FSTOCKOUTQTY > 0) THEN 3 ");
            sbCase.AppendLine("        WHEN (FSTOCKIO = 'I' AND FSTOCKINQTY < 0) THEN 4 ");
            sbCase.AppendLine("        ELSE 0  END) AS FSORTID ");
            // With no sort given, rows are ordered by date, approval date, bill name, bill number
            // and entry sequence.
            if (string.IsNullOrWhiteSpace(strOrderBy))
            {
                strOrderBy = " FDATE ASC,FAPPROVEDATE ASC,FBILLNAME ASC,FBILLNO ASC,FBILLSEQID ASC ";
            }
            // The order text becomes the {0} argument of KSQL_SEQ, and the formatted text is
            // stored back in the field.
            KSQL_SEQ = string.Format(KSQL_SEQ, strOrderBy);
            // SELECT ... INTO creates the page table from a derived table that is aliased with
            // tmpRptTbl's own name, which is why "{0}.*" resolves, and the sequence column is
            // added after it.
            sbSQL.AppendFormat("SELECT {0}.*,{1} INTO {2}  ", tmpRptTbl, KSQL_SEQ, tableName);
            sbSQL.AppendFormat(" FROM (SELECT FGUID,{0},", GetListPageFieldSql());
            sbSQL.AppendLine(GetRptFieldSql(true));
            sbSQL.AppendLine(sbCase.ToString());
            sbSQL.AppendFormat("FROM {0} ) {0} ", tmpRptTbl);
            // moreFilterFormat is placed after the derived table, ahead of the ORDER BY.
            if (!string.IsNullOrWhiteSpace(moreFilterFormat))
            {
                sbSQL.AppendLine(moreFilterFormat);
            }
            sbSQL.AppendFormat(" ORDER BY {0} ", strOrderBy);
            lstDayPage.Add(new SqlObject(sbSQL.ToString(), new List<SqlParam>()));
            DBUtils.ExecuteBatch(base.Context, lstDayPage);
        }

        /// <summary>
        /// 报表字段Sql
        /// </summary>
        /// <param name="regexNull"></param>
        /// <returns></returns>
        protected override String GetRptFieldSql(bool regexNull = false)
        {
            // With regexNull true, which SetRptDate uses when reading tmpRptTbl, FAUXPROP and
            // FSTOCKLOC are re-blanked and a NULL department name becomes ' '. With false it
            // returns plain column names for the insert list. The column order must match the
            // SELECT in GetDetailDataSql.
            StringBuilder sbFields = new StringBuilder();
            sbFields.AppendLine("  FORDERBY,FBASEUNITPRE,FSTOCKUNITPRE,FSECUNITPRE,FSTOCKIO, ");
            sbFields.AppendLine(" FMATERIALID,FMATERIALNO,FMATERIALNUMBER,FMATERIALNAME,FMATERIALMODEL,FERPCLSID,FMATERIALGROUP_FNUMBER,FMATERIALGROUP,FSTOCKGROUP,");
            if (regexNull)
            {
                sbFields.AppendLine("FAUXPROPID,' ' AS FAUXPROP,FAUXPROPIDR,");
            }
            else
            {
                sbFields.AppendLine("FAUXPROPID,FAUXPROP,FAUXPROPIDR,");
            }
            sbFields.AppendLine("FDATE,FCREATEDATE,FLOTNO, FMATERIALTYPENAME,FMATERIALTYPEID, FSTOCKID,FSTOCKNUMBER,FSTOCKNAME, ");
            if (regexNull)
            {
                sbFields.AppendLine(" FDEPARTMENTID,ISNULL(FDEPARTMENTNAME, ' ') FDEPARTMENTNAME,");
            }
            else
            {
                sbFields.AppendLine(" FDEPARTMENTID,FDEPARTMENTNAME,");
            }
            if (regexNull)
            {
                sbFields.AppendLine(" FSTOCKLOCID,' ' AS FSTOCKLOC,FSTOCKLOCIDR,");
            }
            else
            {
                sbFields.AppendLine(" FSTOCKLOCID,FSTOCKLOC,FSTOCKLOCIDR,");
            }

            sbFields.AppendLine(" FSTOCKSTATUSID,FSTOCKSTATUSNUMBER,FSTOCKSTATUSNAME, ");
            sbFields.AppendLine(" FKEEPERTYPEID,FKEEPERTYPENAME,FKEEPERID,FKEEPERNUMBER,FKEEPERNAME,FPRODUCEDATE,FEXPIRYDATE,FBOMID,FBOMNO,");
            sbFields.AppendLine(" FFORMID,FBILLNAME,FBILLID,FBILLSEQID,FBILLNO,FBILLTYPE,FBILLTYPENAME,FMTONO, ");
            sbFields.AppendLine(" FBASEUNITID,FBASEUNITNAME,FSTOCKUNITID,FSTOCKUNITNAME,FSECUNITID,FSECUNITNAME, ");
            sbFields.AppendLine(" FBASEINQTY,FSTOCKINQTY,FSECINQTY, ");
            sbFields.AppendLine(" FBASEOUTQTY,FSTOCKOUTQTY,FSECOUTQTY, ");
            sbFields.AppendLine(" FNOTE,FSRCBILLTYPEID,FSRCBILLTYPE,FSRCBILLNO,FCUSTID,FCUSTRNAME,FSUPPLIERID,FSUPPLIERNAME, ");
            sbFields.AppendLine(" FENTRYTABLE,FBILLENTRYID,FAPPROVEDATE,FDOCUMENTSTATUS,");
            sbFields.AppendLine(" FUNITPRE,FAUXUNITPRE,FUNITID,FAUXUNITID,FUNITNAME,FAUXUNITNAME,FINQTY,FAUXINQTY,FOUTQTY,FAUXOUTQTY,");
            sbFields.AppendLine(" FCREATORID,FCREATORNumber,FCREATORName,FMODIFIERID,FMODIFIERNumber,FMODIFIERName,FAPPROVERID,FAPPROVERNumber,FAPPROVERName,FSTOCKFLAG ");
            return sbFields.ToString();
        }

        /// <summary>
        /// 获取报表数据
        /// </summary>
        /// <param name="tablename"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        private DataTable GetThisRptPageData(string tablename, IRptParams filter)
        {
            // Each row with a positive aux property ID gets its text from FlexService, and each
            // row with a positive location ID gets its location text the same way, one call per
            // row. DBNull and non-positive IDs keep the blank written on insert.
            DataTable dt = base.GetReportData(tablename, filter);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i]["FAUXPROPID"] != System.DBNull.Value && Convert.ToInt64(dt.Rows[i]["FAUXPROPID"]) > 0)
                {
                    dt.Rows[i]["FAUXPROP"] = FlexService.GetAuxPropExtValues(base.Context, AuxArg, Convert.ToInt64(dt.Rows[i]["FAUXPROPID"]));
                }
                if (dt.Rows[i]["FSTOCKLOCID"] != System.DBNull.Value && Convert.ToInt64(dt.Rows[i]["FSTOCKLOCID"]) > 0)
                {
                    dt.Rows[i]["FSTOCKLOC"] = FlexService.GetStockLocExtValues(base.Context, LocArg, Convert.ToInt64(dt.Rows[i]["FSTOCKLOCID"]));
                }
            }
            return dt;
        }
    }
}
