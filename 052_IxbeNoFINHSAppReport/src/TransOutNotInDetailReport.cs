/*
 * Builds a detail report of transfer-out entries that have not been fully transferred in, doing
 * all of its work in one session work table. BuilderReportSqlAndTempTable runs the steps in a
 * fixed order. CreateTempTable makes the table and BuildTempTable loads transfer rows and,
 * optionally, expense rows. UpdateSpecialField adds path-loss, adjustment and subtotal rows and
 * links each row to its source out entry. DeleteData then drops groups, and TransferToRptTempTable
 * joins in names and writes the report table. FROWTYPE separates the rows: 0 is out, 2 is in or
 * path loss, 6 is adjustment, each plus 1 for an expense row, and 4 or 5 are subtotals.
 * FSRCOUTBILLENTRYID groups every row under its out entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.App.Core.SplitTable;
using IxbeNo.FIN.App.Core;
using Kingdee.BOS.Core.CommonFilter;
using SummaryField = Kingdee.BOS.Core.Report.SummaryField;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Parameters;
using Kingdee.BOS.Resource;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using IxbeNo.BD.Contracts;

namespace IxbeNo.FIN.HS.App.Report
{
    /// <summary>
    /// Server plug-in for this report; every value it produces lives in one session work table that
    /// the steps in BuilderReportSqlAndTempTable fill, amend and finally copy out.
    /// </summary>
    [Description("分步式调出未调入明细表服务端插件")]
    public class TransOutNotInDetailReport : AbstratCostReport
    {
        /// <summary>
        /// 会计核算组织
        /// </summary>
        private List<long> AcctgIds { get; set; }
        /// <summary>
        /// 不统计全部调入
        /// </summary>
        bool NoStatisAllIn { get; set; }
        /// <summary>
        /// When true, column totals sum only type 4 subtotal rows and the final table keeps only
        /// subtotal rows of types 4 and 5.
        /// </summary>
        bool OnlyShowSubTotal { get; set; }
        /// <summary>
        /// 辅助属性单独分表的表名
        /// </summary>
        string assiPropSpliteTable { get; set; }

        public override void Initialize()
        {
            base.Initialize();
            // Shows the material as FMATERIALNUMBER in place of the FMATERIALID column.
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMATERIALID", "FMATERIALNUMBER");
            // Pairs each value column with a per-row digits column that TransferToRptTempTable
            // fills: FQTYDIGITS from the unit precision, FPRICEDIGITS and FAMOUNTDIGITS from the
            // user's price and amount digits.
            List<DecimalControlField> decimalControlFieldList = new List<DecimalControlField>();
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FQTY", DecimalControlFieldName = "FQTYDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FPRICE", DecimalControlFieldName = "FPRICEDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FAMOUNT", DecimalControlFieldName = "FAMOUNTDIGITS" });
            base.ReportProperty.DecimalControlFieldList = decimalControlFieldList;
        }

        /// <summary>
        /// Registers T_HS_OutInStockSeq as a split table, so BuildTempTable reads it through
        /// GetTable rather than by its plain name.
        /// </summary>
        protected override List<Tuple<string, bool?>> AddNeedSplitTable()
        {
            return new List<Tuple<string, bool?>>
            {
                new Tuple<string, bool?>("T_HS_OutInStockSeq", default(bool?))
            };
        }

        /// <summary>
        /// 获取最终报表的表头列
        /// </summary>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            // Titles are built only when an accounting system is selected; otherwise null is
            // returned and no header titles appear. The Name lookups below require the org, policy
            // and currency references to be set whenever the system is.
            if (filter != null && filter.FilterParameter.CustomFilter != null && Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTGSYSTEMID_Id"]) != 0)
            {
                DynamicObject dyFilter = filter.FilterParameter.CustomFilter;
                ReportTitles reportTitle = new ReportTitles();
                reportTitle.AddTitle("FAcctSysName", (dyFilter["ACCTGSYSTEMID"] as DynamicObject)["Name"].ToString());
                reportTitle.AddTitle("FAcctOrgName", (dyFilter["ACCTGORGID"] as DynamicObject)["Name"].ToString());
                reportTitle.AddTitle("FACCTPOLICYNAME", (dyFilter["ACCTPOLICYID"] as DynamicObject)["Name"].ToString());
                // The four placeholders take Year, Period, EndYear and EndPeriod in that order,
                // giving the start and end of the period range.
                reportTitle.AddTitle("FPeriod", string.Format(ResManager.LoadKDString("{0}年第{1}期-{2}年第{3}期", "003203000001321", SubSystemType.FIN, new object[0]), new object[]
                {
                    this.Year,
                    this.Period,
                    this.EndYear,
                    this.EndPeriod
                }));
                reportTitle.AddTitle("FCURRENCYID", (dyFilter["CURRENCYID"] as DynamicObject)["Name"].ToString());
                return reportTitle;
            }
            return null;
        }

        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            base.BuilderReportSqlAndTempTable(filter, tableName);
            // The steps run inside one session scope because the work table is session-bound.
            // Their order matters: subtotal rows exist only after UpdateSpecialField, DeleteData
            // reads those subtotals, and TransferToRptTempTable copies whatever is left.
            using (var scope = new Kingdee.BOS.App.Data.SessionScope())
            {
                //创建临时表
                string tempTableName = CreateTempTable();
                //统计数据
                BuildTempTable(tempTableName, filter);
                //更新特殊字段
                UpdateSpecialField(tempTableName, filter);
                //删除无用数据
                DeleteData(tempTableName);
                //临时表数据加入ut报表表中
                TransferToRptTempTable(tableName, tempTableName, filter);
            }
        }

        /// <summary>求和字段</summary>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // Column totals count only the rows chosen here. With subtotals shown alone, these are
            // the type 4 rows. Otherwise they are the non-expense detail rows 0, 2 and 6, so
            // subtotal rows (4, 5) and expense rows (1, 3, 7) never add to the sums.
            if (OnlyShowSubTotal)
            {
                filter.SumFilter = " FROWTYPE in (4) ";
            }
            else
            {
                filter.SumFilter = " FROWTYPE in (0,2,6) ";
            }
            return new List<SummaryField>
            {
                new SummaryField("FQTY", BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FINQTY", BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FPATHLOSSQTY", BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FAMOUNT", BOSEnums.Enu_SummaryType.SUM)
            };
        }

        /// <summary>
        /// 初始化变量
        /// </summary>
        protected override void InitParamters(IRptParams filter)
        {
            base.InitParamters(filter);
            // Cleared on every run so TransferToRptTempTable rebuilds the aux-property split table
            // instead of reusing a name from an earlier run.
            assiPropSpliteTable = string.Empty;
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;//查询方案
            // Accounting record ids for the selected system, org, policy and period range. Every
            // later insert filters on them through an IN list.
            AcctgIds = CommonFunction.GetAcctgIDList(Context, base.AcctgSystemId, AcctgOrgId, AcctPolicyId, Year, Period, EndYear, EndPeriod);
            // An empty result is replaced by a single 0, so the generated IN (...) list is never
            // empty and the SQL stays valid.
            if (ListUtils.IsEmpty(AcctgIds))
            {
                AcctgIds.Add(0L);
            }
            // NoStatisAllIn decides whether DeleteData removes groups. OnlyShowSubTotal decides
            // the sum filter and the final row filter.
            NoStatisAllIn = Convert.ToBoolean(customFilter["NoStatisAllIn"]);
            OnlyShowSubTotal = Convert.ToBoolean(customFilter["OnlyShowSubTotal"]);
        }

        /// <summary>
        /// 创建中间临时表
        /// </summary>
        private string CreateTempTable()
        {
            //每一调拨单分录的  调出分录/费用分录、调出库存组织调拨单分录的费用分录、调入调拨单分录 汇总
            string sql = string.Format(@"(
            FENTRYID            INT                 NOT NULL DEFAULT(0),
            FBILLFORMID         VARCHAR(255)        NOT NULL DEFAULT(' '),
            FBILLTYPEID         VARCHAR(255)        NOT NULL DEFAULT(' '),
            FBILLID             INT                 NOT NULL DEFAULT(0),
            FBILLENTRYID        INT                 NOT NULL DEFAULT(0),
            FBILLNO             NVARCHAR(255)       NOT NULL DEFAULT(' '),
            FBILLSEQ            INT                 NOT NULL DEFAULT(0),
            FBILLDATE           DATETIME            NULL,
            FDIMEENTRYID        INT                 NOT NULL DEFAULT(0),
            FMATERIALID         INT                 NOT NULL DEFAULT(0),
            FMATERIALNUMBER     NVARCHAR(255)       NOT NULL DEFAULT(' '),
            FMATETYPEID         INT                 NOT NULL DEFAULT(0),
            FMATERIALGROUPID    INT                 NOT NULL DEFAULT(0),
            FSTOCKSTATUSID      INT                 NOT NULL DEFAULT(0),
            FSTOCKID            INT                 NOT NULL DEFAULT(0),
            FINSTOCKID          INT                 NOT NULL DEFAULT(0),
            FSTOCKLOCID         INT                 NOT NULL DEFAULT(0),
            FSTOCKLOC           NVARCHAR(255)       NOT NULL DEFAULT(' '),
            FSTOCKORGID         INT                 NOT NULL DEFAULT(0),
            FOWNERID            INT                 NOT NULL DEFAULT(0),
            FLOTID              INT                 NOT NULL DEFAULT(0),
            FBOMID              INT                 NOT NULL DEFAULT(0),
            FMTONO              NVARCHAR(255)       NOT NULL DEFAULT(' '),   
            FAUXPROPID          INT                 NOT NULL DEFAULT(0),
            FAUXPROP            NVARCHAR(255)       NOT NULL DEFAULT(' '),
            FUNITID             INT                 NOT NULL DEFAULT(0),
            FEXPENSEID          INT                 NOT NULL DEFAULT(0),
            FEXPENSENUMBER      NVARCHAR(255)       NOT NULL DEFAULT(' '),
            FEXPENSENAME        NVARCHAR(255)       NOT NULL DEFAULT(' '),
            FQTY                DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FINQTY              DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FPATHLOSSQTY        DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FAMOUNT             DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FROWTYPE            INT                 NOT NULL DEFAULT(0),
            FSRCOUTBILLENTRYID  INT                 NOT NULL DEFAULT(0),
            FSRCOUTBILLSEQ      INT                 NOT NULL DEFAULT(0),
            FSRCOUTBILLNO       NVARCHAR(255)       NOT NULL DEFAULT(' '))", new object[0]);
            // Returns the actual name of the created work table; every later step receives that
            // name and must use it.
            string tepTableName = DBUtils.CreateSessionTemplateTable(Context, "TM_HS_TRANSOUTNOTINDETAILRPT", sql);
            // The clustered index is on FENTRYID then FSRCOUTBILLENTRYID, the keys the later
            // merges and the subtotal grouping use. Path-loss and subtotal rows carry FENTRYID 0.
            string indexSql = string.Format(" create clustered index {0} ON {1} (FENTRYID,FSRCOUTBILLENTRYID)", CommonFunction.GetTempTableIndexName(tepTableName), tepTableName);
            DBUtils.CreateSessionTemplateTableIndex(Context, indexSql);
            return tepTableName;
        }

        private void BuildTempTable(string tempTableName, IRptParams filter)
        {
            // Without an accounting system nothing is loaded, so the work table stays empty and
            // the report comes out empty.
            if (filter != null && filter.FilterParameter.CustomFilter != null && Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTGSYSTEMID_Id"]) != 0)
            {
                long acctOrgId = Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTGORGID_ID"]);
                StringBuilder sbSql = new StringBuilder();
                // First pass: inserts one row per T_HS_TRANSOUTNOTINSEQ entry in the selected
                // accounting records, with dimension, material and stock data joined in.
                // Transfer-out entries get FROWTYPE 0 and every other form gets 2. FEXPENSENAME
                // takes the localized subtotal label. FSRCOUTBILLENTRYID starts as the row's own
                // FBILLENTRYID, which UpdateSrcBillInfo later replaces for transfer-in rows.
                sbSql.AppendFormat(" insert /*+append*/ into {0} ", tempTableName);
                sbSql.AppendFormat(" (FENTRYID,FBILLFORMID,FBILLTYPEID,FBILLID,FBILLNO,FBILLSEQ,FBILLENTRYID,FBILLDATE,FDIMEENTRYID,FMATERIALID,FMATERIALNUMBER,FMATETYPEID,FMATERIALGROUPID,FSTOCKSTATUSID,FSTOCKID,", acctOrgId);
                sbSql.AppendFormat("  FSTOCKLOCID,FSTOCKORGID,FOWNERID,FLOTID,FBOMID,FMTONO,FAUXPROPID,FUNITID,FQTY,FAMOUNT,FEXPENSENAME,FROWTYPE,FSRCOUTBILLENTRYID,FSRCOUTBILLNO,FSRCOUTBILLSEQ) ", acctOrgId);
                sbSql.AppendFormat(" select TSEQ.FENTRYID,TSEQ.FBILLFORMID,SEQ.FBILLTYPEID,SEQ.FBILLID,SEQ.FBILLNO,SEQ.FBILLSEQID,TSEQ.FBILLENTRYID,SEQ.FBILLDATE,TSEQ.FDIMEENTRYID,INIVDIME.FMATERIALID, ", acctOrgId);
                sbSql.AppendFormat(" Mat.FNUMBER FMATERIALNUMBER,matb.FCATEGORYID,ISNULL(MAT.FMATERIALGROUP,0) as FMATERIALGROUPID,INIVDIME.FSTOCKSTATUSID,inivDIME.FSTOCKID,INIVDIME.FSTOCKLOCID,INIVDIME.FSTOCKORGID,INIVDIME.FCARGOOWNERID,INIVDIME.FLOT,INIVDIME.FBOMID,INIVDIME.FMTONO, ", acctOrgId);
                sbSql.AppendFormat(" INIVDIME.FAUXPROPID,matB.FBASEUNITID,TSEQ.FQTY,Tseq.FAMOUNT,N'{0}',case TSEQ.FBILLFORMID when 'STK_TRANSFEROUT' then 0 else 2 end,TSEQ.FBILLENTRYID,SEQ.FBILLNO,SEQ.FBILLSEQID ",
                    ResManager.LoadKDString("小计", "003203000001738", SubSystemType.FIN, new object[0]));
                sbSql.AppendFormat(" from {0} TSEQ ", "T_HS_TRANSOUTNOTINSEQ");
                sbSql.AppendFormat(" inner join {0} INIVDIME on TSEQ.FDIMEENTRYID=INIVDIME.FENTRYID ", "T_HS_InivStockDimension");
                sbSql.AppendFormat(" inner join {0} MAT on INIVDIME.FMATERIALID=MAT.FMATERIALID ", "t_bd_Material");
                // Adds the material-type join aliased MatB, which supplies FCATEGORYID and
                // FBASEUNITID for the select and for the MATB condition in GetFilterSQL.
                sbSql.Append(CommonFunction.GetMatertypeSqlByAcctgOrgId(Context, acctOrgId, "MAT", "MatB", new List<string> { "FBASEUNITID" }));
                sbSql.AppendFormat(" inner join {0} STOCK on INIVDIME.FSTOCKID=STOCK.FSTOCKID ", "t_BD_Stock");
                // GetTable resolves the split table registered in AddNeedSplitTable.
                sbSql.AppendFormat(" inner join {0} SEQ on TSEQ.FENTRYID = SEQ.FENTRYID ", GetTable("T_HS_OutInStockSeq", null));
                sbSql.AppendFormat(" where TSEQ.FACCTGID in ({0}) ", string.Join(",", AcctgIds));
                // GetFilterSQL rebuilds custParam while it appends the optional conditions, so it
                // must run before the execute call that sends custParam.
                sbSql.AppendLine(GetFilterSQL(filter));
                FINDBUtils.ExecuteWithTime(Context, sbSql.ToString(), custParam);
                // Second pass, run only when expenses are requested. Each row just inserted is
                // copied once per matching T_HS_TRANSOUTNOTINSEQEXP entry, with FQTY 0, the
                // expense amount and FROWTYPE + 1 (0 becomes 1, 2 becomes 3). It reads from the
                // work table itself, so it sees only first-pass rows and needs no filter
                // parameters.
                if (Convert.ToBoolean(filter.FilterParameter.CustomFilter["CHXEXPENSE"]))
                {
                    sbSql.Clear();
                    sbSql.AppendFormat(" insert /*+append*/ into {0} ", tempTableName);
                    sbSql.AppendFormat(" (FENTRYID,FBILLFORMID,FBILLTYPEID,FBILLID,FBILLNO,FBILLSEQ,FBILLENTRYID,FBILLDATE,FDIMEENTRYID,FMATERIALID,FMATERIALNUMBER,FMATETYPEID,FMATERIALGROUPID,FSTOCKSTATUSID, ", acctOrgId);
                    sbSql.AppendFormat(" FSTOCKID,FSTOCKLOCID,FSTOCKORGID,FOWNERID,FLOTID,FBOMID,FMTONO,FAUXPROPID,FUNITID,FQTY,FAMOUNT,FEXPENSEID,FEXPENSENUMBER,FEXPENSENAME,FROWTYPE,FSRCOUTBILLENTRYID,FSRCOUTBILLNO,FSRCOUTBILLSEQ) ", acctOrgId);
                    sbSql.AppendFormat(" select T0.FENTRYID, T0.FBILLFORMID,T0.FBILLTYPEID,T0.FBILLID,T0.FBILLNO,T0.FBILLSEQ,T0.FBILLENTRYID,T0.FBILLDATE,T0.FDIMEENTRYID,T0.FMATERIALID, ", acctOrgId);
                    sbSql.AppendFormat(" T0.FMATERIALNUMBER,T0.FMATETYPEID,T0.FMATERIALGROUPID,T0.FSTOCKSTATUSID,T0.FSTOCKID,T0.FSTOCKLOCID,T0.FSTOCKORGID,T0.FOWNERID,T0.FLOTID,T0.FBOMID,T0.FMTONO, ", acctOrgId);
                    sbSql.AppendFormat(" T0.FAUXPROPID,T0.FUNITID,0,T1.FEXPENSESAMOUNT,T1.FEXPENSESITEMID,EXP.FNUMBER,EXPL.FNAME,FROWTYPE+1,FSRCOUTBILLENTRYID,FSRCOUTBILLNO,FSRCOUTBILLSEQ ", acctOrgId);
                    sbSql.AppendFormat(" from  {0} T0 ", tempTableName);
                    sbSql.AppendFormat(" inner join {0} T1 on T0.FENTRYID=T1.FENTRYID ", "T_HS_TRANSOUTNOTINSEQEXP");
                    sbSql.AppendFormat(" inner join {0} exp on T1.FEXPENSESITEMID=exp.FEXPID ", "T_BD_EXPENSE");
                    // Expense names are left-joined for the user's locale.
                    sbSql.AppendFormat(" left join {0} expL on exp.FEXPID=expL.FEXPID and expL.FLOCALEID = {1} ", "T_BD_EXPENSE_L", Context.UserLocale.LCID);
                    FINDBUtils.ExecuteWithTime(Context, sbSql.ToString(), null);
                }

                // Refreshes the work table's statistics after the bulk inserts, before the merges
                // and joins that follow.
                CommonFunction.GetAnalyzeTableStat(Context, tempTableName);
            }
        }

        protected virtual void UpdateSpecialField(string tempTableName, IRptParams filter)
        {
            // Fills the FAUXPROP display text from FAUXPROPID (flex type 1) and FSTOCKLOC from
            // FSTOCKLOCID (flex type 2), in place in the work table.
            FlexParameters parameter = new FlexParameters("", 1);// 辅助属性
            CommonFunction.GetAuxPropShowValueUseCache(Context, parameter, tempTableName, "FAUXPROPID", "FAUXPROP");
            FlexParameters parameter2 = new FlexParameters("", 2);
            CommonFunction.GetFlexShowName(Context, parameter2, tempTableName, "FSTOCKLOCID", "FSTOCKLOC");

            //插入单据调出分录对应的路耗
            InsertPathlossData(tempTableName, filter);
            // Runs after InsertPathlossData so the new path-loss rows also get their quantity and
            // stock columns set.
            UpdatePathlossInfo(tempTableName);
            // Source linking comes next. It relinks transfer-in rows to their out entry and
            // deletes the rows it cannot link, before the adjustments copy those links. Subtotals
            // are added last so that they include every detail row.
            UpdateSrcBillInfo(tempTableName);

            //调整
            InsertAdjustData(tempTableName, filter);

            //插入小计行
            UpdateEndData(tempTableName);
        }

        private void UpdatePathlossInfo(string tempTableName)
        {
            StringBuilder sbSql = new StringBuilder();
            // Applies the base path loss of the matching transfer-in entry to type 2 transfer-in
            // rows. All right-hand values are the row's old ones. A row with FQTY -10 and path
            // loss 1 ends with FINQTY 10, FPATHLOSSQTY 1 and FQTY -11. A path-loss row, inserted
            // with FQTY 0, ends with FQTY equal to minus the path loss.
            sbSql.AppendFormat(" merge into {0} T0 ", tempTableName);
            sbSql.AppendFormat(" using (select T1.FENTRYID,T2.FBASEPATHLOSSQTY,T1.FSRCSTOCKID ");
            sbSql.AppendFormat(" from T_STK_STKTRANSFERINENTRY T1 "); 
            sbSql.AppendFormat(" inner join T_STK_STKTRANSFERINENTRY_T T2 on T1.FENTRYID = T2.FENTRYID ) T ");
            sbSql.AppendFormat(" on (T0.FBILLENTRYID = T.FENTRYID) ");
            sbSql.AppendFormat(" when matched then update set T0.FINQTY = -1*FQTY,T0.FPATHLOSSQTY = T.FBASEPATHLOSSQTY,T0.FQTY = T0.FQTY-T.FBASEPATHLOSSQTY ");
            sbSql.AppendFormat(" where T0.FBILLFORMID = 'STK_TRANSFERIN' and T0.FROWTYPE = 2 ");
            FINDBUtils.ExecuteWithTime(this.Context, sbSql.ToString());

            //更新调入单的调入仓库
            sbSql.Clear();
            // For every transfer-in row, expense rows included, the current FSTOCKID moves to
            // FINSTOCKID and the entry's FSRCSTOCKID becomes FSTOCKID. Both assignments read the
            // old values.
            sbSql.AppendFormat(" merge into {0} T0 ", tempTableName);
            sbSql.AppendFormat(" using (select T1.FENTRYID,T2.FBASEPATHLOSSQTY,T1.FSRCSTOCKID ");
            sbSql.AppendFormat(" from T_STK_STKTRANSFERINENTRY T1 ");
            sbSql.AppendFormat(" inner join T_STK_STKTRANSFERINENTRY_T T2 on T1.FENTRYID = T2.FENTRYID ) T ");
            sbSql.AppendFormat(" on (T0.FBILLENTRYID = T.FENTRYID) ");
            sbSql.AppendFormat(" when matched then update set T0.FINSTOCKID = T0.FSTOCKID,T0.FSTOCKID = T.FSRCSTOCKID ");
            sbSql.AppendFormat(" where T0.FBILLFORMID = 'STK_TRANSFERIN' ");
            FINDBUtils.ExecuteWithTime(this.Context, sbSql.ToString());

            //更新调出单的调入仓库
            sbSql.Clear();
            // Transfer-out rows take their entry's destination stock as FINSTOCKID; their FSTOCKID
            // stays as loaded.
            sbSql.AppendFormat(" merge into {0} T0 ", tempTableName);
            sbSql.AppendFormat(" using (select T1.FENTRYID,T1.FDESTSTOCKID ");
            sbSql.AppendFormat(" from T_STK_STKTRANSFEROUTENTRY T1 )T ");
            sbSql.AppendFormat(" on (T0.FBILLENTRYID = T.FENTRYID) ");
            sbSql.AppendFormat(" when matched then update set T0.FINSTOCKID = T.FDESTSTOCKID ");
            sbSql.AppendFormat(" where T0.FBILLFORMID = 'STK_TRANSFEROUT' ");
            FINDBUtils.ExecuteWithTime(this.Context, sbSql.ToString());

        }

        private void UpdateSrcBillInfo(string tempTableName)
        {
            StringBuilder sbSql = new StringBuilder();

            //先把所有调入单的调出单信息清0
            sbSql.AppendFormat(" update {0} set FSRCOUTBILLENTRYID = 0 ,FSRCOUTBILLNO =' ',FSRCOUTBILLSEQ = 0 where FBILLFORMID='STK_TRANSFERIN' and FENTRYID<>0 ", tempTableName);
            FINDBUtils.ExecuteWithTime(this.Context, sbSql.ToString());

            sbSql.Clear();
            // A type 2 transfer-in row can be linked through the _LK table, with a transfer-out
            // source type, to a type 0 row in the work table. Each such row takes that out row's
            // entry id, bill number and seq. The merge matches on FENTRYID, so expense rows of
            // type 3 that share that FENTRYID are relinked too.
            sbSql.AppendFormat(" merge into {0} T0 using ( ", tempTableName);
            sbSql.AppendFormat(" select seq.FENTRYID,seqOut.FBILLNO,seqOut.FBILLSEQ,seqOut.FBILLENTRYID ");
            sbSql.AppendFormat("  from {0} seq ", tempTableName);//调入
            sbSql.AppendFormat("  inner join {0} R on seq.FBILLENTRYID = R.FENTRYID and R.FSRCBILLTYPEID = 'STK_TRANSFEROUT' ", "T_STK_STKTRANSFERINENTRY_R");
            sbSql.AppendFormat("  inner join T_STK_STKTRANSFERINENTRY_LK lk on seq.FBILLENTRYID = lk.FENTRYID ");//调入分录关联调出订单
            sbSql.AppendFormat("  inner join {0} seqOut on lk.FSBILLID = seqOut.FBILLID and lk.FSID = seqOut.FBILLENTRYID and seqOut.FROWTYPE= 0 ", tempTableName);//调出数据
            sbSql.AppendFormat(" where seq.FBILLFORMID='STK_TRANSFERIN' and seq.FROWTYPE = 2 and seq.FENTRYID<>0) T ");
            sbSql.AppendFormat(" on (T0.FENTRYID = T.FENTRYID) ");
            sbSql.AppendFormat(" when matched then update set T0.FSRCOUTBILLENTRYID = T.FBILLENTRYID,T0.FSRCOUTBILLNO = T.FBILLNO,T0.FSRCOUTBILLSEQ = T.FBILLSEQ ");

            FINDBUtils.ExecuteWithTime(this.Context, sbSql.ToString());

            sbSql.Clear();
            // Rows still at 0 were reset above but have no out row in this report, for example a
            // transfer-in whose out bill fell outside the filter; they are removed. Path-loss rows
            // have FENTRYID 0, skip the reset, and so keep the link set at insert.
            sbSql.AppendFormat(" delete {0} where FSRCOUTBILLENTRYID = 0 ", tempTableName);
            FINDBUtils.ExecuteWithTime(this.Context, sbSql.ToString());
        }

        /// <summary>
        /// 路耗数据
        /// </summary>
        /// <param name="tempTableName"></param>
        /// <param name="filter"></param>
        private void InsertPathlossData(string tempTableName, IRptParams filter)
        {
            // maxEndDate is the day after the last period's end date, so the strict A.FDATE < test
            // still admits bills from the whole final day.
            JSONObject curPeriodInfo = CommonFunction.GetPeriodDate(Context, AcctPolicyId, EndYear, EndPeriod);
            DateTime maxEndDate = DateTime.Parse(curPeriodInfo["endDate"].ToString()).AddDays(1);

            StringBuilder sbSql = new StringBuilder();
            // Adds one path-loss row per linked transfer-in entry with non-zero base path loss,
            // for each type 0 row and, with expenses on, each type 1 row. Each new row gets
            // FENTRYID 0, form STK_TRANSFERIN, the in bill's data, and the destination stock
            // status, stock and location. Quantity and amount are zero, FROWTYPE is the source
            // type + 2 (0 becomes 2, 1 becomes 3), and the out row's entry, number and seq become
            // its source.
            sbSql.AppendFormat(" insert /*+append*/ into {0} ", tempTableName);
            sbSql.AppendFormat(" (FENTRYID,FBILLFORMID,FBILLTYPEID,FBILLID,FBILLNO,FBILLSEQ,FBILLENTRYID,FBILLDATE,FDIMEENTRYID,FMATERIALID,FMATERIALNUMBER,FMATETYPEID,FMATERIALGROUPID,FSTOCKSTATUSID,FSTOCKID,FINSTOCKID,");
            sbSql.AppendFormat("  FSTOCKLOCID,FSTOCKORGID,FOWNERID,FLOTID,FBOMID,FMTONO,FAUXPROPID,FUNITID,FQTY,FAMOUNT,FEXPENSEID,FEXPENSENUMBER,FEXPENSENAME,FROWTYPE,FSRCOUTBILLENTRYID,FSRCOUTBILLNO,FSRCOUTBILLSEQ) ");
            sbSql.AppendFormat(" select 0,'STK_TRANSFERIN',A.FBILLTYPEID,A.FID,A.FBILLNO,B.FSEQ,B.FENTRYID,A.FDATE,TSEQ.FDIMEENTRYID,TSEQ.FMATERIALID, ");
            sbSql.AppendFormat(" TSEQ.FMATERIALNUMBER,TSEQ.FMATETYPEID,TSEQ.FMATERIALGROUPID,B.FDESTSTOCKSTATUSID,TSEQ.FSTOCKID,B.FDESTSTOCKID,B.FDESTSTOCKLOCID,TSEQ.FSTOCKORGID,TSEQ.FOWNERID,TSEQ.FLOTID,TSEQ.FBOMID,TSEQ.FMTONO, ");
            sbSql.AppendFormat(" TSEQ.FAUXPROPID,TSEQ.FUNITID,0,0,TSEQ.FEXPENSEID,TSEQ.FEXPENSENUMBER,TSEQ.FEXPENSENAME,TSEQ.FROWTYPE+2,TSEQ.FBILLENTRYID,TSEQ.FBILLNO,TSEQ.FBILLSEQ ",
                ResManager.LoadKDString("小计", "003203000001738", SubSystemType.FIN, new object[0]));
            sbSql.AppendFormat(" from {0} TSEQ ", tempTableName);
            sbSql.AppendFormat(" inner join {0} TS on TSEQ.FENTRYID = TS.FENTRYID ", "T_HS_TRANSOUTNOTINSEQ");
            sbSql.AppendFormat(" inner join T_STK_STKTRANSFERINENTRY_LK lk on lk.FSBILLID = TSEQ.FBILLID and lk.FSID = TSEQ.FBILLENTRYID ");//调入分录关联调出订单
            sbSql.AppendFormat(" inner join T_STK_STKTRANSFERINENTRY_R R on lk.FENTRYID=R.FENTRYID and TSEQ.FBILLFORMID = R.FSRCBILLTYPEID and TSEQ.FBILLNO = R.FSRCBILLNO ");//反写调入
            sbSql.AppendFormat(" inner join T_STK_STKTRANSFERINENTRY_T RT on R.FENTRYID = RT.FENTRYID ");//反写调入扩展表
            sbSql.AppendFormat(" inner join T_STK_STKTRANSFERINENTRY B on lk.FENTRYID=B.FENTRYID ");//具体分录
            sbSql.AppendFormat(" inner join T_STK_STKTRANSFERIN A on B.FID=A.FID ");//头
            sbSql.AppendFormat(" inner join T_HS_OUTACCTG C on TS.FACCTGID = C.FID ");//调出核算维度
            sbSql.AppendFormat(" inner join T_HS_CALDIMENSIONS D on C.FDIMENSIONID = D.FDIMENSIONID ");//核算维度
            sbSql.AppendFormat(" inner join T_FA_ACCTPOLICY E on D.FACCTPOLICYID = E.FACCTPOLICYID ");//主体账簿
            sbSql.AppendFormat(" inner join T_BD_ACCOUNTPERIOD F on E.FACCTCALENDARID = F.FID and C.FYEAR = F.FYEAR and C.FPERIOD=F.FPERIOD ");//会计期间
            // Only transfer-in bills with document status 'C' and cancel status 'A' are taken.
            sbSql.AppendFormat(" where RT.FBASEPATHLOSSQTY<>0 and A.FDOCUMENTSTATUS='C' and A.FCANCELSTATUS='A' ");
            // A bill qualifies if it is dated before maxEndDate and either its entry's base
            // quantity is 0 or its date lies inside the accounting period of the out record, end
            // date included through the DATEADD.
            sbSql.AppendFormat(" and A.FDATE <{0} and (B.FBASEQTY = 0 or (A.FDATE>=F.FPERIODSTARTDATE and A.FDATE< DATEADD(DAY,1,F.FPERIODENDDATE))) ", Kingdee.BOS.Util.DateTimeFormatUtils.ToKSQlFormat(maxEndDate));
            if (Convert.ToBoolean(filter.FilterParameter.CustomFilter["CHXEXPENSE"]))
            {
                // With expenses on, expense rows of type 1 also get path-loss rows, which become
                // type 3.
                sbSql.AppendFormat(" and TSEQ.FROWTYPE in (0,1) ");
            }
            else
            {
                sbSql.AppendFormat(" and TSEQ.FROWTYPE = 0 ");
            }
            FINDBUtils.ExecuteWithTime(this.Context, sbSql.ToString());
        }

        /// <summary>
        /// 调整数据
        /// </summary>
        /// <param name="tempTableName"></param>
        /// <param name="filter"></param>
        private void InsertAdjustData(string tempTableName, IRptParams filter)
        {
            StringBuilder sbSql = new StringBuilder();
            // Copies each adjustment entry with status 'C', forbid status 'A' and from-type '8'
            // into a type 6 row, when it points at a type 2 row with the same source entry id and
            // bill type. The new row keeps that row's dimensions, stocks and source-out link, so
            // it falls into the same subtotal group. FQTY is 0, and the amount is negated when
            // FINOUTINDEX is '1': an adjustment of 50 becomes -50, and otherwise stays +50.
            sbSql.AppendFormat(" insert /*+append*/ into {0} ", tempTableName);
            sbSql.AppendFormat(" (FENTRYID,FBILLFORMID,FBILLTYPEID,FBILLID,FBILLNO,FBILLSEQ,FBILLENTRYID,FBILLDATE,FDIMEENTRYID,FMATERIALID,FMATERIALNUMBER,FMATETYPEID,FMATERIALGROUPID,FSTOCKSTATUSID,FSTOCKID,FINSTOCKID,");
            sbSql.AppendFormat("  FSTOCKLOCID,FSTOCKORGID,FOWNERID,FLOTID,FBOMID,FMTONO,FAUXPROPID,FUNITID,FQTY,FAMOUNT,FEXPENSENAME,FROWTYPE,FSRCOUTBILLENTRYID,FSRCOUTBILLNO,FSRCOUTBILLSEQ) ");
            sbSql.AppendFormat(" select TSEQ.FENTRYID,'HS_AdjustmentBill',A.FBILLTYPEID,A.FID,A.FBILLNO,B.FSEQ,B.FENTRYID,A.FDATE,TSEQ.FDIMEENTRYID,TSEQ.FMATERIALID, ");
            sbSql.AppendFormat(" TSEQ.FMATERIALNUMBER,TSEQ.FMATETYPEID,TSEQ.FMATERIALGROUPID,TSEQ.FSTOCKSTATUSID,TSEQ.FSTOCKID,TSEQ.FINSTOCKID,TSEQ.FSTOCKLOCID,TSEQ.FSTOCKORGID,TSEQ.FOWNERID,TSEQ.FLOTID,TSEQ.FBOMID,TSEQ.FMTONO, ");
            sbSql.AppendFormat(" TSEQ.FAUXPROPID,TSEQ.FUNITID,0,(case A.FINOUTINDEX when '1' then -1 else 1 end)*B.FADJUSTMENTAMOUNT,N'{0}',6,TSEQ.FSRCOUTBILLENTRYID,TSEQ.FSRCOUTBILLNO,TSEQ.FSRCOUTBILLSEQ ",
                ResManager.LoadKDString("小计", "003203000001738", SubSystemType.FIN, new object[0]));
            sbSql.AppendFormat(" from {0} A ", "T_HS_AdjustmentBill");
            sbSql.AppendFormat(" inner join {0} B on A.FID = B.FID ", "T_HS_AdjustmentBillEntry");
            sbSql.AppendFormat(" inner join {0} TSEQ on B.FSRCENTRYID = TSEQ.FBILLENTRYID and B.FSRCBILLTYPEID = TSEQ.FBILLTYPEID and TSEQ.FROWTYPE = 2 ", tempTableName);
            sbSql.AppendFormat(" where A.FDOCUMENTSTATUS = 'C' and A.FFORBIDSTATUS = 'A' and A.FFROMTYPE = '8' and FACCTGID in ({0}) ", string.Join(",", AcctgIds));
            FINDBUtils.ExecuteWithTime(this.Context, sbSql.ToString());

            //费用
            if (Convert.ToBoolean(filter.FilterParameter.CustomFilter["CHXEXPENSE"]))
            {
                // Expense adjustments: each type 6 row, the only rows with form HS_AdjustmentBill,
                // is copied once per T_HS_ADJUSTEXPENSEENTRY entry. The same sign rule applies and
                // FROWTYPE + 1 gives type 7.
                sbSql.Clear();
                sbSql.AppendFormat(" insert /*+append*/ into {0} ", tempTableName);
                sbSql.AppendFormat(" (FENTRYID,FBILLFORMID,FBILLTYPEID,FBILLID,FBILLNO,FBILLSEQ,FBILLENTRYID,FBILLDATE,FDIMEENTRYID,FMATERIALID,FMATERIALNUMBER,FMATETYPEID,FMATERIALGROUPID,FSTOCKSTATUSID, ");
                sbSql.AppendFormat(" FSTOCKID,FINSTOCKID,FSTOCKLOCID,FSTOCKORGID,FOWNERID,FLOTID,FBOMID,FMTONO,FAUXPROPID,FUNITID,FQTY,FAMOUNT,FEXPENSEID,FEXPENSENUMBER,FEXPENSENAME,FROWTYPE,FSRCOUTBILLENTRYID,FSRCOUTBILLNO,FSRCOUTBILLSEQ) ");
                sbSql.AppendFormat(" select T0.FENTRYID, T0.FBILLFORMID,T0.FBILLTYPEID,T0.FBILLID,T0.FBILLNO,T0.FBILLSEQ,T0.FBILLENTRYID,T0.FBILLDATE,T0.FDIMEENTRYID,T0.FMATERIALID, ");
                sbSql.AppendFormat(" T0.FMATERIALNUMBER,T0.FMATETYPEID,T0.FMATERIALGROUPID,T0.FSTOCKSTATUSID,T0.FSTOCKID,T0.FINSTOCKID,T0.FSTOCKLOCID,T0.FSTOCKORGID,T0.FOWNERID,T0.FLOTID,T0.FBOMID,T0.FMTONO, ");
                sbSql.AppendFormat(" T0.FAUXPROPID,T0.FUNITID,0,(case ADJ.FINOUTINDEX when '1' then -1 else 1 end)*T1.FEXPENSEAMOUNT,T1.FEXPENSEID,EXP.FNUMBER,EXPL.FNAME,FROWTYPE+1,FSRCOUTBILLENTRYID,FSRCOUTBILLNO,FSRCOUTBILLSEQ ");
                sbSql.AppendFormat(" from  {0} T0 ", tempTableName);
                sbSql.AppendFormat(" inner join {0} ADJ on T0.FBILLFORMID ='HS_AdjustmentBill' and T0.FBILLID=ADJ.FID ", "T_HS_AdjustmentBill");
                sbSql.AppendFormat(" inner join {0} T1 on T0.FBILLFORMID ='HS_AdjustmentBill' and T0.FBILLENTRYID=T1.FENTRYID ", "T_HS_ADJUSTEXPENSEENTRY");
                sbSql.AppendFormat(" inner join {0} exp on T1.FEXPENSEID=exp.FEXPID ", "T_BD_EXPENSE");
                sbSql.AppendFormat(" left join {0} expL on exp.FEXPID=expL.FEXPID and expL.FLOCALEID = {1} ", "T_BD_EXPENSE_L", Context.UserLocale.LCID);
                FINDBUtils.ExecuteWithTime(this.Context, sbSql.ToString());
            }
        }

        /// <summary>
        /// 更新合计数据
        /// </summary>
        /// <param name="tempTableName"></param>
        private void UpdateEndData(string tempTableName)
        {
            // Localized label written into FBILLNO of every subtotal row.
            string no_in_subTotal = ResManager.LoadKDString("未调入小计", "003203000022756", SubSystemType.FIN, new object[0]);
            //单据合计数
            StringBuilder sbSql = new StringBuilder();
            // Inserts one subtotal row per source out entry and expense id: FEXPENSEID 0 gives
            // type 4 and any other value gives type 5. Quantities and amounts are summed over
            // every row in the group. An out row with FQTY 10 and FAMOUNT 100 plus an in row with
            // FQTY -6 and FAMOUNT -60 gives a type 4 row with FQTY 4 and FAMOUNT 40. Other columns
            // take the group maximum, and FENTRYID, stocks and date stay at their defaults.
            sbSql.AppendFormat(" insert /*+append*/ into {0} ", tempTableName);
            sbSql.AppendFormat(" (FBILLNO,FMATERIALID,FMATERIALNUMBER,FMATETYPEID,FMATERIALGROUPID,FSTOCKORGID,FOWNERID,FLOTID,FBOMID,FMTONO,FAUXPROPID,FUNITID,FQTY,FINQTY,FPATHLOSSQTY,FAMOUNT,FEXPENSEID,FEXPENSENUMBER,FEXPENSENAME,FROWTYPE,FSRCOUTBILLENTRYID,FSRCOUTBILLNO,FSRCOUTBILLSEQ) ");
            sbSql.AppendFormat(" select N'{0}',max(T0.FMATERIALID)FMATERIALID,max(T0.FMATERIALNUMBER),max(T0.FMATETYPEID),max(T0.FMATERIALGROUPID),max(T0.FSTOCKORGID)FSTOCKORGID,max(T0.FOWNERID)FOWNERID,max(T0.FLOTID)FLOTID, ", no_in_subTotal);
            sbSql.AppendFormat(" max(T0.FBOMID)FBOMID,max(T0.FMTONO)FMTONO,max(T0.FAUXPROPID)FAUXPROPID,max(T0.FUNITID)FUNITID,sum(FQTY)FQTY,sum(FINQTY)FINQTY,sum(FPATHLOSSQTY)FPATHLOSSQTY,sum(FAMOUNT)FAMOUNT,T0.FEXPENSEID,max(T0.FEXPENSENUMBER)FNUMBER, ");
            sbSql.AppendFormat(" max(T0.FEXPENSENAME)FNAME,case T0.FEXPENSEID when 0 then 4 else 5 end,T0.FSRCOUTBILLENTRYID,max(FSRCOUTBILLNO)FSRCOUTBILLNO,max(FSRCOUTBILLSEQ)FSRCOUTBILLNO ");
            sbSql.AppendFormat(" from  {0} T0 ", tempTableName);
            sbSql.AppendFormat(" group by FSRCOUTBILLENTRYID,FEXPENSEID ");
            FINDBUtils.ExecuteWithTime(this.Context, sbSql.ToString());

            sbSql.Clear();
            // Subtotal rows then copy FSTOCKID and FINSTOCKID from the type 0 out row whose
            // FBILLENTRYID equals their FSRCOUTBILLENTRYID, because the insert above left both at
            // 0.
            sbSql.AppendFormat(" merge into {0} T0 using ( ", tempTableName);
            sbSql.AppendFormat(" select FSTOCKID,FINSTOCKID,FBILLENTRYID from {0} T1 where T1.FROWTYPE = 0 ) T ", tempTableName);
            sbSql.AppendFormat(" on (T0.FSRCOUTBILLENTRYID = T.FBILLENTRYID) ");
            sbSql.AppendFormat(" when matched then update set T0.FSTOCKID = T.FSTOCKID,T0.FINSTOCKID = T.FINSTOCKID ");
            sbSql.AppendFormat(" where T0.FROWTYPE in (4,5) ");
            FINDBUtils.ExecuteWithTime(this.Context, sbSql.ToString());
        }

        private void DeleteData(string tempTableName)
        {
            //不统计全部调入的
            if (NoStatisAllIn)
            {
                StringBuilder sbSql = new StringBuilder();
                // With the flag set, every row of a group whose type 4 subtotal has FAMOUNT 0 is
                // removed, including detail, expense and type 5 rows. A group with an out amount
                // of 100 and in amounts totalling -100 disappears. Only the amount is tested, not
                // the quantity.
                sbSql.AppendFormat(" delete {0} where FSRCOUTBILLENTRYID in (select FSRCOUTBILLENTRYID from {0} where FROWTYPE = 4 and FAMOUNT = 0) ", tempTableName);
                FINDBUtils.ExecuteWithTime(this.Context, sbSql.ToString());
            }
        }

        /// <summary>
        /// 获取过滤条件语句
        /// </summary>
        protected virtual string GetFilterSQL(IRptParams filter)
        {
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;//查询方案
            StringBuilder sbSql = new StringBuilder();
            // Clears custParam first so that parameters from an earlier call are not sent again.
            custParam.Clear();
            // Material bounds compare MAT.FNUMBER as strings through parameters, inclusive at both
            // ends.
            if (Convert.ToInt64(customFilter["MATERIALID_Id"]) != 0)//起始物料
            {
                custParam.Add(new SqlParam("@FBEGINMATERIAL", KDDbType.String, ((customFilter["MATERIALID"] as DynamicObject)["Number"])));
                sbSql.AppendLine(" and  MAT.FNUMBER>=@FBEGINMATERIAL ");
            }
            if (Convert.ToInt64(customFilter["ENDMATERIALID_Id"]) != 0)//截止物料
            {
                custParam.Add(new SqlParam("@FENDMATERIAL", KDDbType.String, ((customFilter["ENDMATERIALID"] as DynamicObject)["Number"])));
                sbSql.AppendLine(" and  MAT.FNumber<=@FENDMATERIAL ");
            }
            // Multi-select filters become IN lists of the selected ids; an empty selection adds no
            // condition.
            if (!ListUtils.IsEmpty(customFilter["STOCKORGIDS"] as DynamicObjectCollection))//库存组织
            {
                List<string> list = (customFilter["STOCKORGIDS"] as DynamicObjectCollection).Select(i => Convert.ToString(i["STOCKORGIDS_ID"])).ToList();
                sbSql.AppendFormat(" and INIVDIME.FSTOCKORGID in ({0}) ", string.Join(",", list));
            }
            if (!ListUtils.IsEmpty(customFilter["OWNERS"] as DynamicObjectCollection))//货主
            {
                List<string> list = (customFilter["OWNERS"] as DynamicObjectCollection).Select(i => Convert.ToString(i["OWNERS_ID"])).ToList();
                sbSql.AppendFormat(" and INIVDIME.FCARGOOWNERID in ({0}) ", string.Join(",", list));
            }
            if (!ListUtils.IsEmpty(customFilter["MATERTYPEIDS"] as DynamicObjectCollection))//物料类别
            {
                List<string> list = (customFilter["MATERTYPEIDS"] as DynamicObjectCollection).Select(i => Convert.ToString(i["MATERTYPEIDS_ID"])).ToList();
                sbSql.AppendFormat(" and MATB.FCATEGORYID in ({0}) ", string.Join(",", list));
            }

            // Stock bounds compare stock.FNUMBER as strings, inclusive at both ends, in the same
            // way as the material bounds.
            if (Convert.ToInt64(customFilter["STOCKID_Id"]) != 0)//起始仓库
            {
                custParam.Add(new SqlParam("@FBEGINSTOCK", KDDbType.String, ((customFilter["STOCKID"] as DynamicObject)["Number"])));
                sbSql.AppendLine(" and  stock.FNUMBER >=@FBEGINSTOCK ");
            }
            if (Convert.ToInt64(customFilter["ENDSTOCKID_Id"]) != 0)//截止仓库
            {
                custParam.Add(new SqlParam("@FENDSTOCK", KDDbType.String, ((customFilter["ENDSTOCKID"] as DynamicObject)["Number"])));
                sbSql.AppendLine(" and stock.FNUMBER <=@FENDSTOCK ");
            }

            if(!string.IsNullOrWhiteSpace(Convert.ToString(customFilter["BILLNO"])))
            {
                custParam.Add(new SqlParam("@FBILLNO", KDDbType.String, Convert.ToString(customFilter["BILLNO"])));
                // Bill number bounds test SEQ.FBILLNO only for rows that are not transfer-ins.
                // Transfer-in rows always pass, and UpdateSrcBillInfo then keeps or drops them
                // according to their out row.
                sbSql.AppendLine(" and (SEQ.FBILLNO >=@FBILLNO or TSEQ.FBILLFORMID = 'STK_TRANSFERIN') ");
            }

            if (!string.IsNullOrWhiteSpace(Convert.ToString(customFilter["ENDBILLNO"])))
            {
                custParam.Add(new SqlParam("@FENDBILLNO", KDDbType.String, Convert.ToString(customFilter["ENDBILLNO"])));
                sbSql.AppendLine(" and (SEQ.FBILLNO <=@FENDBILLNO or TSEQ.FBILLFORMID = 'STK_TRANSFERIN') ");
            }

            return sbSql.ToString();
        }

        /// <summary>
        /// Shared state: GetFilterSQL fills it, and the first insert in BuildTempTable sends it
        /// with its SQL.
        /// </summary>
        protected List<SqlParam> custParam = new List<SqlParam>();

        protected virtual void TransferToRptTempTable(string tableName, string tempTableName, IRptParams filter)
        {
            // Without a user sort, rows are ordered by source out bill and seq, then by date with
            // nulls placed last through the far-future default, then by row type, entry and
            // expense. Subtotal rows have no date, so within one out entry they come after the
            // dated rows.
            string ordBy = string.IsNullOrWhiteSpace(filter.FilterParameter.SortString) ?
              "FSRCOUTBILLNO asc,FSRCOUTBILLSEQ asc,isnull(FBILLDATE,to_date('9999/01/01')) asc,FROWTYPE asc,FBILLENTRYID asc,FEXPENSEID asc" : filter.FilterParameter.SortString;
            //序时簿结果集排序
            var sortKSQl = string.Format(KSQL_SEQ, ordBy);

            StringBuilder builder = new StringBuilder();
            StringBuilder sbFields = new StringBuilder();
            StringBuilder sbJoins = new StringBuilder();

            // Distinct field names used in the filter rows; these are searched for aux-property
            // sub-fields written with the $$FAUXPROPID marker.
            var filerFileds = filter.FilterParameter.FilterRows.Select(i => i.FilterField.FieldName).Distinct()
                      .ToDictionary(k => k, v => v);
            //判断是否存在单独分表的辅助属性
            if (filerFileds.Any(i => i.Key.StartsWith("$$FAUXPROPID")) || filter.FilterParameter.FilterString.Contains("$$FAUXPROPID"))
            {
                // Item1 tells whether a shared aux-property cache table exists, and Item2 gives
                // its name.
                var auxTableInfo = AppServiceContext.GetService<IxbeNo.FIN.Contracts.IAuxPropCacheService>().GetAuxPropCacheTable(Context);

                #region  构建辅助属性多表数据
                // Builds the split table only when neither it nor the cache exists, from the
                // distinct FAUXPROPID values in the work table, keyed by FASSIPROPID.
                if (string.IsNullOrWhiteSpace(assiPropSpliteTable) && !auxTableInfo.Item1)
                {
                    var sqlAssi = string.Format("select distinct FAUXPROPID from {0}", tempTableName);
                    DynamicObjectCollection assiCollection = DBUtils.ExecuteDynamicObject(Context, sqlAssi);
                    var assiList = new List<long>();
                    if (!ListUtils.IsEmpty(assiCollection))
                    {
                        assiList = assiCollection.Select(i => Convert.ToInt64(i["FAUXPROPID"])).ToList();
                    }

                    Dictionary<long, DynamicObject> dicRetAuxPropData = new Dictionary<long, DynamicObject>();
                    IBDFlexService flexProxy = IxbeNo.BD.Contracts.ServiceFactory.GetService<IBDFlexService>(Context);
                    assiPropSpliteTable = flexProxy.CreateAuxPropData(Context, dicRetAuxPropData, assiList, "FASSIPROPID", 1);
                }
                #endregion

                // Each aux-property sub-field named in the filter rows or the filter string is
                // selected from that table as isnull(ASSITS.name, N' ') under its renamed name.
                // The table is left-joined on FASSIPROPID = FAUXPROPID, so rows without a match
                // get a blank.
                if (!string.IsNullOrWhiteSpace(assiPropSpliteTable) || auxTableInfo.Item1)
                {
                    var sortFieldList = filerFileds.Where(i => i.Key.StartsWith("$$FAUXPROPID"))
                                .Select(k => k.Key.Replace("$$FAUXPROPID", "FASSIPROPID")).ToList();
                    // Scans the filter string, where each field runs from the $$FAUXPROPID marker
                    // to the nearest following space or comma. If neither follows, the scan stops
                    // and that last occurrence is not added.
                    var index1 = filter.FilterParameter.FilterString.IndexOf("$$FAUXPROPID");
                    while (index1 > -1)
                    {
                        var fieldIndex1 = filter.FilterParameter.FilterString.IndexOf(" ", index1);
                        var fieldIndex2 = filter.FilterParameter.FilterString.IndexOf(",", index1);
                        // When a comma comes before the next space, the comma ends the field.
                        if (fieldIndex2 < fieldIndex1 && fieldIndex2 > -1)
                        {
                            fieldIndex1 = fieldIndex2;
                        }
                        if (fieldIndex1 <= -1)
                        {
                            break;
                        }
                        var TempField = filter.FilterParameter.FilterString.Substring(index1, fieldIndex1 - index1);
                        sortFieldList.Add(TempField.Replace("$$FAUXPROPID", "FASSIPROPID"));
                        index1 = filter.FilterParameter.FilterString.IndexOf("$$FAUXPROPID", fieldIndex1);
                    }
                    sortFieldList = sortFieldList.Distinct().ToList();
                    StringBuilder fieldsBuilder = new StringBuilder();
                    foreach (var item in sortFieldList)
                    {
                        fieldsBuilder.AppendFormat(",isnull(ASSITS.{0},N' ') {0} ", item);
                    }
                    sbFields.Append(fieldsBuilder.ToString());
                    sbJoins.AppendFormat(" LEFT JOIN {0} ASSITS ON ASSITS.FASSIPROPID = T0.FAUXPROPID ", auxTableInfo.Item1 ? auxTableInfo.Item2 : assiPropSpliteTable);

                    //为了序时簿过滤条件，替换
                    filter.FilterParameter.FilterString = filter.FilterParameter.FilterString.Replace("$$FAUXPROPID", "FASSIPROPID");
                }
            }

            // The result holds every column of the inner select plus the sort expression built
            // from KSQL_SEQ, written into the report table tableName.
            builder.AppendFormat(" select T.*,{0} into {1} from ( ", sortKSQl, tableName);
            builder.AppendFormat(" select T0.FBILLFORMID,T0.FBILLTYPEID,T11.FNAME FBILLTYPE,T0.FBILLID,T0.FBILLNO,T0.FBILLSEQ,T0.FBILLENTRYID,T0.FBILLDATE,T0.FDIMEENTRYID,T0.FMATERIALID,T0.FMATERIALNUMBER,T1.FNAME FMATERIALNAME,T1.FSPECIFICATION FMODEL,T7.FNAME FMATETYPE,matgruopL.FNAME FMaterialGroup,", tableName);
            builder.AppendFormat(" T0.FSTOCKSTATUSID,T10.FNAME FSTOCKSTATUS,T0.FSTOCKID,T3.FNAME FSTOCK,T31.FNAME FINSTOCK,FSTOCKLOCID,FSTOCKLOC,T0.FSTOCKORGID,T6.FNAME FSTOCKORG,T0.FOWNERID,T8.FNAME FOWNER,T0.FLOTID,T4.FNUMBER FLOT,T0.FBOMID,T5.FNUMBER FBOM,T0.FMTONO,T0.FAUXPROPID,T0.FAUXPROP,T2.FNAME FUNIT,T0.FROWTYPE,T0.FSRCOUTBILLNO,T0.FSRCOUTBILLSEQ,T0.FSRCOUTBILLENTRYID,", tableName);
            // FPRICE is FAMOUNT / FQTY rounded to the user's price digits, and 0 when FQTY is 0.
            // For example, 100 over 3 with 2 digits gives 33.33. Expense, adjustment and path-loss
            // rows have FQTY 0 or carry no amount, so their price comes out 0.
            builder.AppendFormat(" T0.FEXPENSEID,T0.FEXPENSENUMBER,T0.FEXPENSENAME,T0.FQTY,T0.FINQTY,T0.FPATHLOSSQTY,T0.FAMOUNT,case T0.FQTY when 0 then 0  else Round(T0.FAMOUNT / T0.FQTY, {0}) end FPRICE,T9.FPRECISION FQTYDIGITS,{0} FPRICEDIGITS,{1} FAMOUNTDIGITS ", UserPriceDigit, UserAmountDigit);
            builder.Append(sbFields.ToString());
            builder.AppendFormat(" from {0} T0 ", tempTableName);
            builder.AppendFormat(" left join {0} T1 on T0.FMATERIALID = T1.FMATERIALID and T1.FLOCALEID = {1} ", "t_bd_Material_l", Context.UserLocale.LCID);
            builder.AppendFormat(" left join {0} T2 on T0.FUNITID = T2.FUNITID and T2.FLOCALEID = {1} ", "T_BD_UNIT_L", Context.UserLocale.LCID);
            builder.AppendFormat(" left join {0} T3 on T0.FSTOCKID = T3.FSTOCKID and T3.FLOCALEID = {1} ", "t_BD_Stock_L", Context.UserLocale.LCID);
            builder.AppendFormat(" left join {0} T31 on T0.FINSTOCKID = T31.FSTOCKID and T31.FLOCALEID = {1} ", "t_BD_Stock_L", Context.UserLocale.LCID);
            builder.AppendFormat(" left join {0} T4 on T0.FLOTID = T4.FLOTID ", "T_BD_LOTMASTER");
            builder.AppendFormat(" left join {0} T5 on T0.FBOMID = T5.FID ", "t_eng_bom");
            builder.AppendFormat(" left join {0} T6 on T0.FSTOCKORGID = T6.FORGID and T6.FLOCALEID = {1} ", "T_ORG_ORGANIZATIONS_L", Context.UserLocale.LCID);
            builder.AppendFormat(" left join {0} T7 on T0.FMATETYPEID = T7.FCATEGORYID and T7.FLOCALEID = {1} ", "T_BD_MATERIALCATEGORY_L", Context.UserLocale.LCID);
            builder.AppendFormat(" left join {0} matgruopL on T0.FMATERIALGROUPID=matgruopL.FID and matgruopL.FLOCALEID={1}", "T_BD_MATERIALGROUP_L", Context.UserLocale.LCID);
            builder.AppendFormat(" left join {0} T8 on T0.FOWNERID = T8.FORGID and T8.FLOCALEID = {1} ", "T_ORG_ORGANIZATIONS_L", Context.UserLocale.LCID);
            // This is the only inner join here, so rows whose FUNITID has no T_BD_UNIT record
            // never reach the report table.
            builder.AppendFormat(" inner join {0} T9 on T0.FUNITID = T9.FUNITID ", "T_BD_UNIT");
            builder.AppendFormat(" left join {0} T10 on T0.FSTOCKSTATUSID = T10.FSTOCKSTATUSID and T10.FLOCALEID = {1} ", "T_BD_STOCKSTATUS_L", Context.UserLocale.LCID);
            builder.AppendFormat(" left join {0} T11 on T11.FBILLTYPEID = T0.FBILLTYPEID and T11.FLOCALEID = {1} ", "T_BAS_BILLTYPE_L", Context.UserLocale.LCID);
            builder.Append(sbJoins.ToString());
            builder.AppendFormat(" ) T where 1= 1 ");

            if (OnlyShowSubTotal)
            {
                // When the flag is set, only subtotal rows remain.
                builder.AppendFormat(" and FROWTYPE in (4,5) ");
            }

            // The user's filter string, already rewritten to FASSIPROPID names, applies to the
            // outer select, so it can refer to the joined name columns.
            if (!string.IsNullOrWhiteSpace(filter.FilterParameter.FilterString))
            {
                builder.AppendFormat(" and {0} ", filter.FilterParameter.FilterString);
            }

            FINDBUtils.ExecuteWithTime(Context, builder.ToString());

            //删除辅助属性单独分表的临时表
            if (!string.IsNullOrWhiteSpace(assiPropSpliteTable))
            {
                // Drops the split table built during this run; the shared cache table is left
                // untouched.
                CommonFunction.DropTempTable(Context, assiPropSpliteTable, true);
            }
        }
    }
}
