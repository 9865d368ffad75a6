/*
 * Builds the outsourcing-fee report rows from payable bills whose entries trace back to WW instock
 * or return (PUR_MRB) bills, or to IOS_APSettlement bills settled against PRD instock or restock
 * entries. BuilderReportSqlAndTempTable drives the run. It turns the custom filter into
 * FilterCondition and sets PriceDigits and PolicyByTaxCal. It fills a session template table with
 * positional INSERT ... SELECT statements and copies the distinct rows into an intermediate table.
 * It then adds adjustment and difference rows, completes source-bill details, converts amounts and
 * copies everything into the report table. The SQL builders read FilterCondition, PriceDigits and
 * PolicyByTaxCal as shared instance state, so these must be set before any SQL is generated.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using static Kingdee.BOS.Core.Enums.BOSEnums;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.CB.App.Core;
using IxbeNo.FIN.CB.Common.BusinessEntity;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using IxbeNo.FIN.CB.Common.Core;
using IxbeNo.FIN.Core;

namespace IxbeNo.FIN.CB.App.Report
{
    /// <summary>
    /// 委外加工费查询报表实现
    /// </summary>
    [Description("委外加工费查询报表实现")]
    public class OutSrcExpenseRpt : AbstractCBReportService
    {
        /// <summary>
        /// Read from the FPRICEDIGITS report parameter. A value of 0 or more is written into every
        /// inserted row's FPRICEDIGITS as a constant. A negative value makes the SQL take
        /// FPRICEDIGITS from the accounting policy's currency instead.
        /// </summary>
        protected int PriceDigits { get; set; }

        /// <summary>
        /// The condition that every SQL builder, GetReportTitles and GetOrgIdList read.
        /// ConvertCustomFilterToCondition replaces it on each BuilderReportSqlAndTempTable call, so
        /// titles and the org list reflect the last build.
        /// </summary>
        protected OurSrcFilterCondition FilterCondition { get; set; }

        /// <summary>
        /// True when the accounting policy costs by tax-inclusive amount. It selects FALLAMOUNTFOR
        /// over FNOTAXAMOUNTFOR in BuildInsertIntoSqlWithoutWhere, and the ALL variants of the
        /// difference columns in InsertFinPayDiffMatch.
        /// </summary>
        protected bool PolicyByTaxCal { get; set; }

        public OutSrcExpenseRpt()
        {
            // Gives FilterCondition a non-null default, so IsValid can be called on it before the
            // first build has run.
            FilterCondition = new OurSrcFilterCondition();
        }

        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // The base build runs first; the lines after it read the filter parameters again for
            // this report's own state.
            base.BuilderReportSqlAndTempTable(filter, tableName);
            this.PriceDigits = filter.ParameterData.GetValue<int>("FPRICEDIGITS");
            // A fresh condition per build keeps values parsed in an earlier run from carrying into
            // this one.
            this.FilterCondition = new OurSrcFilterCondition();
            this.ConvertCustomFilterToCondition(filter, FilterCondition);
            // 当前财务政策是否按含税金额计算(true：价税合计, false:不含税金额)
            this.PolicyByTaxCal = CommonFunction.IsAcctPolicyCostCalByTaxAmount(base.Context, FilterCondition.AcntPolicyId);
            using (new SessionScope())
            {
                // The template's columns come from CreateTmpTable. Every later INSERT names no
                // columns, so each SELECT list must follow that column order exactly.
                string template = DBUtils.CreateSessionTemplateTable(this.Context, "TM_CB_OUTSRCEXPENSERPT", this.CreateTmpTable());
                // 中间创建临时表
                var strTempTable = AppServiceContext.DBService.CreateTemporaryTableName(this.Context);
                // 根据过滤条件生产临时表数据
                if (FilterCondition.IsValid()) 
                {
                    // Arguments go in as (template, strTempTable). The inserts therefore land in
                    // the template, and the DISTINCT copy lands in strTempTable, which every later
                    // step works on.
                    this.BuildTempTableByCondition(template, strTempTable);

                    // Runs only when the condition is valid; it adds adjustment and difference
                    // rows, then completes source details and amounts on strTempTable.
                    this.UpdatedTempTableData(strTempTable);
                }
                else
                {
                    // With an invalid condition no bill data is queried. strTempTable is still
                    // created from the template, so TransferDataToRptTable finds every column it
                    // selects.
                    DBUtils.Execute(this.Context, string.Format("SELECT * INTO {0} FROM {1}", strTempTable, template));
                }

                // Copies the finished intermediate rows into tableName, the table the report
                // framework reads.
                this.TransferDataToRptTable(strTempTable, tableName);

                this.InsertSummationData(tableName);

                // Only strTempTable is released here; this call does not touch the template or
                // tableName.
                AppServiceContext.DBService.DeleteTemporaryTableName(this.Context, new string[] { strTempTable });
            }
        }

        /// <summary>
        /// Each key must equal a column name in tableName as written by TransferDataToRptTable. The
        /// date, quantity, price, amount and source-sequence columns are declared with a storage
        /// type; the rest are text. The last three captions are literal strings, not resource
        /// lookups.
        /// </summary>
        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            var header = new ReportHeader();
            header.AddChild("FBIZORGNAME", new LocaleValue(ResManager.LoadKDString("业务组织", "003215000008959", SubSystemType.FIN), this.LCID));
            header.AddChild("FPAYABLEBILLTYPE", new LocaleValue(ResManager.LoadKDString("单据类型", "003215000009046", SubSystemType.FIN), this.LCID));
            header.AddChild("FPAYABLEBILLNO", new LocaleValue(ResManager.LoadKDString("单据编号", "003215000009049", SubSystemType.FIN), this.LCID));
            header.AddChild("FPAYABLESEQ", new LocaleValue(ResManager.LoadKDString("单据行号", "003215000009052", SubSystemType.FIN), this.LCID));
            header.AddChild("FDATE", new LocaleValue(ResManager.LoadKDString("业务日期", "003215000009055", SubSystemType.FIN), this.LCID), SqlStorageType.SqlSmalldatetime, true);
            header.AddChild("FMATERIALNUMBER", new LocaleValue(ResManager.LoadKDString("产品编码", "003215000008944", SubSystemType.FIN), this.LCID));
            header.AddChild("FMATERIALNAME", new LocaleValue(ResManager.LoadKDString("产品名称", "003215000008947", SubSystemType.FIN), this.LCID));
            header.AddChild("FUNITNAME", new LocaleValue(ResManager.LoadKDString("单位", "003215000009103", SubSystemType.FIN), this.LCID));
            header.AddChild("FQTY", new LocaleValue(ResManager.LoadKDString("数量", "003215000008956", SubSystemType.FIN), this.LCID), SqlStorageType.SqlDecimal, true);
            header.AddChild("FPRICE", new LocaleValue(ResManager.LoadKDString("单价", "003215000009106", SubSystemType.FIN), this.LCID), SqlStorageType.SqlDecimal, true);
            header.AddChild("FAMOUNT", new LocaleValue(ResManager.LoadKDString("金额", "003215000009088", SubSystemType.FIN), this.LCID), SqlStorageType.SqlDecimal, true);
            header.AddChild("FSUPPLIERNAME", new LocaleValue(ResManager.LoadKDString("供应商", "003215000009100", SubSystemType.FIN), this.LCID));
            header.AddChild("FSRCBILLTYPENAME", new LocaleValue("来源单据类型", this.LCID));
            header.AddChild("FSRCBILLNO", new LocaleValue("来源单据编号", this.LCID));
            header.AddChild("FSRCBILLSEQ", new LocaleValue("来源单据行号", this.LCID), SqlStorageType.SqlDecimal, true);
            // 兼容小数位控制
            this.GenerateDecimalControlField();
            return header;
        }

        /// <summary>
        /// Depends on FilterCondition from the last build. When that condition is not valid, an
        /// empty title set is returned and the custom filter is not read.
        /// </summary>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            var titles = new ReportTitles();
            if (!FilterCondition.IsValid())
            {
                return titles;
            }
            // 获取自定义参数
            var customParameters = filter.FilterParameter.CustomFilter;
            // Each of these selectors must hold a DynamicObject with a Name entry for the title to
            // be built. The two dates are shown in yyyy-MM-dd form and typed as datetime titles.
            titles.AddTitle("FACCTGSYSTEMID", customParameters.GetValue<DynamicObject>("ACCTGSYSTEMID")["Name"].ToString());
            titles.AddTitle("FACCTGORGID", customParameters.GetValue<DynamicObject>("ACCTGORGID")["Name"].ToString());
            titles.AddTitle("FACCTPOLICYID", customParameters.GetValue<DynamicObject>("ACCTPOLICYID")["Name"].ToString());
            titles.AddTitle("FCurrencyID", customParameters.GetValue<DynamicObject>("CurrencyID")["Name"].ToString());
            titles.AddTitle("FSTARTDATE", customParameters.GetValue<DateTime>("STARTDATE").ToString("yyyy-MM-dd"), SqlStorageType.SqlDatetime);
            titles.AddTitle("FENDDATE", customParameters.GetValue<DateTime>("ENDDATE").ToString("yyyy-MM-dd"), SqlStorageType.SqlDatetime);
            return titles;
        }

        /// <summary>
        /// 生成小数控制字段
        /// </summary>
        public override void GenerateDecimalControlField()
        {
            // 小数位控制
            var listControlField = new List<DecimalControlField>();
            // Each pair names the row column that holds a value column's decimal places. FQTY uses
            // FQTYDIGITS, taken from the price unit's FPRECISION by the insert SQL. FPRICE uses
            // FPRICEDIGITS, and FAMOUNT uses FAMOUNTDIGITS from the policy currency.
            listControlField.Add(new DecimalControlField { ByDecimalControlFieldName = "FQTY", DecimalControlFieldName = "FQTYDIGITS" });
            listControlField.Add(new DecimalControlField { ByDecimalControlFieldName = "FPRICE", DecimalControlFieldName = "FPRICEDIGITS" });
            listControlField.Add(new DecimalControlField { ByDecimalControlFieldName = "FAMOUNT", DecimalControlFieldName = "FAMOUNTDIGITS" });
            // Assigns a new list, replacing any list set on ReportProperty earlier instead of
            // adding to it.
            this.ReportProperty.DecimalControlFieldList = listControlField;
        }

        /// <summary>
        /// Copies the custom filter into condition, which is used as an OurSrcFilterCondition, and
        /// also stores it as FilterCondition. If filter, FilterParameter or CustomFilter is null,
        /// it returns before changing anything, so FilterCondition keeps its previous value.
        /// </summary>
        public override void ConvertCustomFilterToCondition(IRptParams filter, AbstractFilterCondition condition)
        {
            var ocondition = condition as OurSrcFilterCondition;
            if (filter == null || filter.FilterParameter == null || filter.FilterParameter.CustomFilter == null)
            {
                return;
            }

            var customFilter = filter.FilterParameter.CustomFilter;
            // Accounting system, org and policy ids are read as plain longs; AcntPolicyId is later
            // put straight into the policy joins and AcntSystemId/AcntOrgId into the
            // IOS_APSettlement test.
            ocondition.AcntSystemId = customFilter.GetValue<long>("ACCTGSYSTEMID_Id");  // 会计体系
            ocondition.AcntOrgId = customFilter.GetValue<long>("ACCTGORGID_Id");        // 核算组织
            ocondition.AcntPolicyId = customFilter.GetValue<long>("ACCTPOLICYID_Id");   // 会计政策
            // 业务日期开始
            if (customFilter["STARTDATE"] == null) { ocondition.StartDateTime = null; }
            else 
            {
                // A blank start date stays null. GetFilterForBillTypeByCondition and
                // InsertFinPayDiffMatch read StartDateTime.Value and EndDateTime.Value, which
                // throw on null, so those paths need both dates set.
                ocondition.StartDateTime = customFilter.GetValue<DateTime>("STARTDATE");
            }
            // 业务日期结束
            if (customFilter["ENDDATE"] == null) { ocondition.EndDateTime = null; }
            else 
            {
                ocondition.EndDateTime = customFilter.GetValue<DateTime>("ENDDATE");
            }
            // 来源单据类型
            ocondition.SrcBillFormId = customFilter.GetValue<string>("BILLTYPE");
            // 本位币代码
            ocondition.CurrencyId = customFilter.GetValue<long>("CurrencyID_Id");   // 本位币
            // 物料代码
            ocondition.StartMaterialNumber = string.Empty;
            // Both material bounds start empty, which GetFilterForBillTypeByCondition treats as no
            // bound on that side.
            ocondition.EndMaterialNumber = string.Empty;
            // A bound is taken from the selected material's Number only when its id is above zero;
            // an id of 0 leaves that side open.
            if (customFilter.GetValue<long>("STARTMATERIALID_Id") > 0)
            {
                ocondition.StartMaterialNumber = (customFilter["STARTMATERIALID"] as DynamicObject)["Number"].ToString();
            }
            if (customFilter.GetValue<long>("ENDMATERIALID_Id") > 0)
            {
                ocondition.EndMaterialNumber = (customFilter["ENDMATERIALID"] as DynamicObject)["Number"].ToString();
            }
            // 单据编号
            ocondition.StartBillNo = customFilter.GetValue<string>("STARTBILLNO");
            // Bill numbers are stored as entered; single quotes are doubled only when
            // GetFilterForBillTypeByCondition puts them into SQL.
            ocondition.EndBillNo = customFilter.GetValue<string>("ENDBILLNO");
            this.FilterCondition = ocondition;
        }

        /// <summary>
        /// With a valid condition, the report is limited to the one accounting org from the filter;
        /// otherwise the base class supplies the org list.
        /// </summary>
        public override List<long> GetOrgIdList(IRptParams filter)
        {
            if (!FilterCondition.IsValid())
            {
                return base.GetOrgIdList(filter);
            }
            var orgList = new List<long> { FilterCondition.AcntOrgId };
            return orgList;
        }

        /// <summary>
        /// 生成报表合计行
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // Only quantity and amount get SUM totals. FPRICE has no summary entry, so the total
            // row shows no summed unit price.
            return new List<SummaryField>()
            {
                new SummaryField("FQTY", Enu_SummaryType.SUM), 
                new SummaryField("FAMOUNT", Enu_SummaryType.SUM), 
            };
        }

        #region BuilderReportSqlAndTempTable
        /// <summary>
        /// Returns the parenthesised column definition for the session template table. Text columns
        /// default to a single space and numeric columns to 0; only FDATE is nullable. FTAXRATE
        /// later holds the exchange rate applied to FAMOUNT. FSRCCURRENCYID and FTARGETCURRENCYID
        /// decide whether that rate is applied.
        /// </summary>
        private string CreateTmpTable()
        {
            StringBuilder str = new StringBuilder();
            str.AppendLine(" (");
            str.AppendLine("FBIZORGNAME          nvarchar(255)       NOT NULL    DEFAULT ' ',");
            str.AppendLine("FPAYABLEBILLTYPE     nvarchar(255)       NOT NULL    DEFAULT ' ',");
            str.AppendLine("FPAYABLEBILLNO       varchar(255)        NOT NULL    DEFAULT ' ',");
            str.AppendLine("FPAYABLESEQ          int                 NOT NULL    DEFAULT 0,");
            str.AppendLine("FDATE                datetime            NULL,");
            str.AppendLine("FSUPPLIERNAME        nvarchar(255)       NOT NULL    DEFAULT ' ',");
            str.AppendLine("FMATERIALNUMBER      varchar(255)        NOT NULL    DEFAULT ' ',");
            str.AppendLine("FMATERIALNAME        nvarchar(255)       NOT NULL    DEFAULT ' ',");
            str.AppendLine("FUNITNAME            nvarchar(255)       NOT NULL    DEFAULT ' ',");
            str.AppendLine("FQTY                 decimal(28,10)      NOT NULL    DEFAULT 0,");
            str.AppendLine("FAMOUNT              decimal(28,10)      NOT NULL    DEFAULT 0,");
            str.AppendLine("FPRICE               decimal(28,10)      NOT NULL    DEFAULT 0,");
            str.AppendLine("FOWNERORGNAME        nvarchar(255)       NOT NULL    DEFAULT ' ',");
            str.AppendLine("FSRCBILLTYPENAME     nvarchar(255)       NOT NULL    DEFAULT ' ',");
            str.AppendLine("FSRCBILLTYPE         varchar(255)        NOT NULL    DEFAULT ' ',");
            str.AppendLine("FSRCBILLNO           varchar(255)        NOT NULL    DEFAULT ' ',");
            str.AppendLine("FSRCBILLSEQ          int                 NOT NULL    DEFAULT 0,");
            str.AppendLine("FSRCBILLID           int                 NOT NULL    DEFAULT 0,");
            str.AppendLine("FSRCBILLENTRYID      int                 NOT NULL    DEFAULT 0,");
            str.AppendLine("FPAYABLEID           int                 NOT NULL    DEFAULT 0,");
            str.AppendLine("FPAYABLEENTRYID      int                 NOT NULL    DEFAULT 0,");
            str.AppendLine("FSRCCURRENCYID       int                 NOT NULL    DEFAULT 0,");
            str.AppendLine("FQTYDIGITS           int                 NOT NULL    DEFAULT 0,");
            str.AppendLine("FAMOUNTDIGITS        int                 NOT NULL    DEFAULT 0,");
            str.AppendLine("FPRICEDIGITS         int                 NOT NULL    DEFAULT 0,");
            str.AppendLine("FTAXRATE             decimal(28,10)      NOT NULL    DEFAULT 0,");
            str.AppendLine("FTARGETCURRENCYID    int                 NOT NULL    DEFAULT 0,");
            str.AppendLine("FRATETYPEID          int                 NOT NULL    DEFAULT 0");
            str.AppendLine(")");
            return str.ToString();
        }

        /// <summary>
        /// Inserts into its first argument (the template) with one or more statements chosen by
        /// SrcBillFormId, then copies the distinct rows into tempTable. All inserts share one base
        /// filter: payables with document status C whose settlement org passes the accounting-org
        /// filter. Any other SrcBillFormId adds no inserts, so tempTable gets the columns but no
        /// rows.
        /// </summary>
        private void BuildTempTableByCondition(string strTempTable, string tempTable)
        {
            var listSql = new List<string>();
            // insertInto ends in WHERE {0}. Each statement below fills that slot with strFilter
            // plus a fragment for one source kind.
            var insertInto = this.BuildInsertIntoSqlWithoutWhere(strTempTable);
            var strFilter = new StringBuilder();
            strFilter.AppendFormat(" pay.FDOCUMENTSTATUS='{0}'", DocumentStatus.C);
            // GetAcctFilterForBizOrg returns a format string. Its {0} is filled here with the join
            // that ties the payable's settlement org to acctSubOrg.
            strFilter.AppendFormat(this.GetAcctFilterForBizOrg(this.FilterCondition), "pay.FSETTLEORGID=acctSubOrg.FSUBORGID");
            switch (FilterCondition.SrcBillFormId)
            {
                case "AP_Payable":
                    // For payables, the date, bill number and material ranges apply to the payable
                    // head (alias pay) and its entry material (alias mat).
                    strFilter.AppendLine(this.GetFilterForBillTypeByCondition());
                    // GetWWMRBByPayable and GetWWInstockByPayable begin with AND, so they are
                    // joined with a space. GetWWDelegatByPayable has no leading AND, so an
                    // explicit 'and' is placed before it.
                    listSql.Add(string.Format(insertInto, string.Format("{0} {1}", strFilter, this.GetWWMRBByPayable())));
                    listSql.Add(string.Format(insertInto, string.Format("{0} {1}", strFilter, this.GetWWInstockByPayable())));
                    // These two inserts differ only in whether the settlement details must point
                    // at PRD_RetStock or PRD_INSTOCK entries.
                    listSql.Add(string.Format(insertInto, string.Format("{0} and {1}", strFilter, this.GetWWDelegatByPayable("PRD_RetStock"))));
                    listSql.Add(string.Format(insertInto, string.Format("{0} and {1}", strFilter, this.GetWWDelegatByPayable("PRD_INSTOCK"))));
                    break;
                case "STK_InStock":
                    // For STK_InStock, the ranges are tested on the instock bill inside the
                    // EXISTS, not on the payable.
                    strFilter.AppendLine(this.GetWhereByInStock());
                    listSql.Add(string.Format(insertInto, strFilter.ToString()));
                    break;
                case "PUR_MRB":
                    // For PUR_MRB, the ranges are likewise tested on the return bill inside the
                    // EXISTS.
                    strFilter.AppendLine(this.GetWhereByReturnMat());
                    listSql.Add(string.Format(insertInto, strFilter.ToString()));
                    break;
                default:
                    break;
            }
            // 提取去重数据放到新临时表
            listSql.Add(string.Format("SELECT DISTINCT * INTO {0} FROM {1}", tempTable, strTempTable));
            // The list runs in the order built, so the copy follows all the inserts.
            FINDBUtils.ExecuteBatchWithTime(this.Context, listSql, 10);
            // 收集临时表信息
            CommonFunction.GetAnalyzeTableStat(this.Context, strTempTable);
            CommonFunction.GetAnalyzeTableStat(this.Context, tempTable);
        }

        /// <summary>
        /// Order matters. Both insert steps add rows that the updates must then complete.
        /// UpdateSrcBillInfo first fills source ids and types for adjustment rows before names are
        /// looked up by those values. UpdateAmountInfo converts FAMOUNT before it recomputes
        /// FPRICE.
        /// </summary>
        private void UpdatedTempTableData(string strTempTable)
        {
            // 插入应付调整单数据
            this.InsertIntoPayableAdjust(strTempTable);
            // 插入财务应付单红蓝差异转单
            this.InsertFinPayDiffMatch(strTempTable);
            // 更新来源单据信息
            this.UpdateSrcBillInfo(strTempTable);
            // 更新金额信息和折本数据
            this.UpdateAmountInfo(strTempTable);
        }

        /// <summary>
        /// Builds six set-based updates on strTempTable and runs them as one batch in list order.
        /// Later statements key on FSRCBILLTYPE and FSRCBILLID, which the first statement fills.
        /// </summary>
        private void UpdateSrcBillInfo(string strTempTable)
        {
            var listSql = new List<string>();
            var sqlBuilder = new StringBuilder();
            // -- 1.1.更正物料调价转换单单据类型、单据编号、分录内码
            sqlBuilder.AppendFormat(" update {0} as t0 set (FSRCBILLTYPE,FSRCBILLNO,FSRCBILLID,FSRCBILLENTRYID) =( ", strTempTable);
            // Touches only rows still holding FSRCBILLID 0, such as those InsertIntoPayableAdjust
            // wrote. For each, the billing match log entry whose source row is the row's payable
            // entry leads to the target payable entry. That entry's source type, source bill
            // number and link ids are copied in, so the row inherits the source bill of the
            // payable it was matched to.
            sqlBuilder.AppendFormat(" select payE.FSOURCETYPE FSRCBILLTYPE,payE.FSOURCEBILLNO FSRCBILLNO,lk.FSBILLID FSRCBILLID,lk.FSID FSRCBILLENTRYID ");
            sqlBuilder.AppendFormat(" from T_AP_BILLINGMATCHLOGENTRY match ");
            sqlBuilder.AppendFormat(" INNER JOIN T_AP_PAYABLEENTRY payE on match.FTARGETENTRYID=payE.FENTRYID ");
            sqlBuilder.AppendFormat(" INNER JOIN T_AP_PAYABLE_LK lk on payE.FENTRYID=lk.FENTRYID ");
            sqlBuilder.AppendFormat(" where match.FSRCROWID=t0.FPAYABLEENTRYID AND t0.FSRCBILLID=0)");
            listSql.Add(sqlBuilder.ToString());
            sqlBuilder.Clear();

            // -- 1.1.1.更正退料单单据来源业务组织名称
            sqlBuilder.AppendFormat(" update {0} as t0 set (FOWNERORGNAME,FSRCBILLSEQ) =( ", strTempTable);
            // For rows whose source is a PUR_MRB bill, sets the owner org's localized name (a
            // space when the name is absent) and the source entry's FSEQ. The bill is found
            // through FSRCBILLID and FSRCBILLENTRYID.
            sqlBuilder.AppendFormat(" SELECT isnull(orgL.FNAME,N' '),MRBE.FSEQ");
            sqlBuilder.AppendFormat(" FROM t_PUR_MRB MRB");
            sqlBuilder.AppendFormat(" INNER JOIN T_PUR_MRBENTRY MRBE on MRB.FID=MRBE.FID ");
            sqlBuilder.AppendFormat(" LEFT JOIN T_ORG_ORGANIZATIONS org on org.FORGID=MRB.FOWNERID");
            sqlBuilder.AppendFormat(" LEFT JOIN T_ORG_ORGANIZATIONS_L orgL on org.FORGID=orgL.FORGID and orgL.FLOCALEID={0} ", this.LCID);
            sqlBuilder.AppendFormat(" where MRB.FID = t0.FSRCBILLID and MRBE.FENTRYID = t0.FSRCBILLENTRYID");
            sqlBuilder.AppendFormat(" AND t0.FSRCBILLTYPE='{0}')", "PUR_MRB");
            listSql.Add(sqlBuilder.ToString());
            sqlBuilder.Clear();
            // -- 1.2.更正入库单单据来源业务组织名称
            sqlBuilder.AppendFormat(" update {0} as t0 set (FOWNERORGNAME,FSRCBILLSEQ) =( ", strTempTable);
            // Same lookup for STK_InStock sources: owner org name and entry FSEQ from the instock
            // bill and entry.
            sqlBuilder.AppendFormat(" SELECT isnull(orgL.FNAME,N' '),InsE.FSEQ");
            sqlBuilder.AppendFormat(" FROM t_STK_InStock Ins");
            sqlBuilder.AppendFormat(" INNER JOIN T_STK_INSTOCKENTRY InsE ON Ins.FID=InsE.FID ");
            sqlBuilder.AppendFormat(" LEFT JOIN T_ORG_ORGANIZATIONS org on org.FORGID=Ins.FOWNERID");
            sqlBuilder.AppendFormat(" LEFT JOIN T_ORG_ORGANIZATIONS_L orgL on org.FORGID=orgL.FORGID and orgL.FLOCALEID={0} ", this.LCID);
            sqlBuilder.AppendFormat(" where Ins.FID = t0.FSRCBILLID and InsE.FENTRYID = t0.FSRCBILLENTRYID");
            sqlBuilder.AppendFormat(" AND t0.FSRCBILLTYPE='{0}')", "STK_InStock");
            listSql.Add(sqlBuilder.ToString());
            sqlBuilder.Clear();
            // 1.3.更正业务单据类型名称
            sqlBuilder.AppendFormat(" update {0} as t0 set (FSRCBILLTYPENAME) =( ", strTempTable);
            // Sets FSRCBILLTYPENAME from the localized name of the form registered under
            // FSRCBILLTYPE in T_META_NEEDTYPEBILL.
            sqlBuilder.AppendFormat(" select isnull(metaL.FNAME,' ') as FNAME from T_META_NEEDTYPEBILL meta");
            sqlBuilder.AppendFormat(" LEFT JOIN T_META_NEEDTYPEBILL_L metaL ON metaL.FBILLFORMID=meta.FBILLFORMID and metaL.FLOCALEID={0} ", this.LCID);
            sqlBuilder.AppendFormat(" where meta.FBILLFORMID = t0.FSRCBILLTYPE)");
            listSql.Add(sqlBuilder.ToString());
            sqlBuilder.Clear();
            // 1.4.更正应付调整单单据类型名称
            sqlBuilder.AppendFormat(" update {0} as t0 set FSRCBILLTYPENAME =(", strTempTable);
            // Runs after the previous statement, so IOS_APSettlement rows end up with the name
            // from t_meta_objecttype_L for the current locale.
            sqlBuilder.AppendFormat(" select FNAME from {0} ", "t_meta_objecttype_L");
            sqlBuilder.AppendFormat(" where FID='{0}' and FLOCALEID={1}) where FSRCBILLTYPE='IOS_APSettlement' ", "IOS_APSettlement", this.LCID);
            listSql.Add(sqlBuilder.ToString());
            sqlBuilder.Clear();

            //-- 1.更正IOS应付调价单分录序号
            sqlBuilder.AppendFormat(" merge into {0} T0 using (", strTempTable);
            // Sets FSRCBILLSEQ for IOS_APSettlement rows from the settlement detail whose
            // FDETAILID equals FSRCBILLENTRYID. Rows with no matching detail keep their current
            // value.
            sqlBuilder.AppendFormat(" select FSEQ,FDETAILID from {0}) IOSE", "T_IOS_APSETTLEMENTDETAIL");
            sqlBuilder.AppendFormat(" on (T0.FSRCBILLENTRYID= IOSE.FDETAILID and T0.FSRCBILLTYPE='{0}')", "IOS_APSettlement");
            sqlBuilder.AppendFormat(" when matched then update set T0.FSRCBILLSEQ=IOSE.FSEQ ");
            listSql.Add(sqlBuilder.ToString());
            sqlBuilder.Clear();
            DBUtils.ExecuteBatch(base.Context, listSql, 100);
            listSql.Clear();
        }

        /// <summary>
        /// Converts FAMOUNT from the payable's currency into the accounting policy's currency where
        /// the two differ, then recomputes FPRICE as FAMOUNT / FQTY.
        /// </summary>
        private void UpdateAmountInfo(string strTempTable)
        {
            var listSql = new List<string>();
            var sqlBuilder = new StringBuilder();
            // Reads the distinct (rate type, target currency, date) triples of rows needing
            // conversion; these are the input for the exchange-rate lookup.
            sqlBuilder.AppendFormat("select distinct t1.FRATETYPEID as FRateType,t1.FTARGETCURRENCYID as FCyForID,t1.FDATE ");
            sqlBuilder.AppendFormat(" from {0} t1 where t1.FSRCCURRENCYID<>t1.FTARGETCURRENCYID", strTempTable);
            var calcData = DBUtils.ExecuteDynamicObject(Context, sqlBuilder.ToString());
            sqlBuilder.Clear();
            // -- 1.本币金额 = 价税合计 或 无税金额
            if (calcData == null || calcData.Count == 0)
            {
                // 1.更正单位含税单价
                sqlBuilder.AppendFormat(" update {0} set FPRICE=round(FAMOUNT/FQTY,FPRICEDIGITS)", strTempTable);
                // With no foreign-currency rows, only the price is recomputed. For example,
                // FAMOUNT 1000, FQTY 3 and FPRICEDIGITS 4 give FPRICE 333.3333. Rows with FQTY 0,
                // such as the difference rows, keep the FPRICE they were inserted with.
                sqlBuilder.AppendFormat(" WHERE FQTY<>0");
                listSql.Add(sqlBuilder.ToString());
                sqlBuilder.Clear();

                DBUtils.ExecuteBatch(base.Context, listSql, 100);
                listSql.Clear();
                return;
            }
            // 获取汇率表
            var calcbc = CommonFunction.GetExchangeBatch(Context, calcData);
            // 更新汇率
            sqlBuilder.AppendFormat(" update {0} as t0 set (FTAXRATE) =( ", strTempTable);
            // FTAXRATE, inserted as 1, is set from the exchange table by matching the row's source
            // currency and its FDATE.
            sqlBuilder.AppendFormat(" select t1.FCALRATE ");
            sqlBuilder.AppendFormat(" from {0} t1 ", calcbc);
            sqlBuilder.AppendFormat(" where t1.FCALCYFORID = t0.FSRCCURRENCYID and t1.FRateDate = t0.FDATE )");
            listSql.Add(sqlBuilder.ToString());
            sqlBuilder.Clear();

            // 2.1.1.更正折本本位币金额	=接口返回结果[对应记录].结果
            sqlBuilder.AppendFormat(" update {0} set FAMOUNT=round(FAMOUNT*FTAXRATE, FAMOUNTDIGITS)", strTempTable);
            // Only rows whose currencies differ are multiplied. For example, FAMOUNT 100.00 at
            // rate 7.1234 with FAMOUNTDIGITS 2 becomes 712.34. This runs before the price step, so
            // FPRICE ends up in the target currency.
            sqlBuilder.AppendFormat(" WHERE FSRCCURRENCYID<>FTARGETCURRENCYID");
            listSql.Add(sqlBuilder.ToString());
            sqlBuilder.Clear();
            // 2.更正单位含税单价
            sqlBuilder.AppendFormat(" update {0} set FPRICE=round(FAMOUNT/FQTY,FPRICEDIGITS)", strTempTable);
            // Same price recompute as in the single-currency path, now on the converted amounts.
            sqlBuilder.AppendFormat(" WHERE FQTY<>0");
            listSql.Add(sqlBuilder.ToString());
            sqlBuilder.Clear();

            DBUtils.ExecuteBatch(base.Context, listSql, 100);
            listSql.Clear();

        }

        /// <summary>
        /// 插入应付调整单数据
        /// </summary>
        /// <param name="strTempTable"></param>
        private void InsertIntoPayableAdjust(string strTempTable)
        {
            // isAdjust true drops the T_AP_PAYABLE_LK join and writes 0 into FSRCBILLID and
            // FSRCBILLENTRYID. It also labels rows with the adjustment-bill caption;
            // UpdateSrcBillInfo later fills the source fields from the matched payable.
            var insertInto = this.BuildInsertIntoSqlWithoutWhere(strTempTable, true);
            var filter = new StringBuilder();
            if (Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(FilterCondition.SrcBillFormId, "AP_Payable"))
            {
                // Keeps payable entries (payE) that are the source row of a billing match log
                // entry with source form AP_Payable and FISADIBILL 1. The entry's target must be
                // one of the WW instock or return payable entries listed by
                // GetPayableAdjustByPayable. Date, bill number, material and org filters then
                // apply to this adjustment payable itself.
                filter.AppendLine(" EXISTS (SELECT 1 FROM T_AP_BILLINGMATCHLOGENTRY match");
                filter.AppendFormat(" INNER JOIN ({0}) tmp on tmp.FENTRYID=match.FTARGETENTRYID", this.GetPayableAdjustByPayable());
                filter.AppendFormat(" WHERE match.FSOURCEFROMID='{0}' ", "AP_Payable");
                filter.AppendFormat(" AND match.FISADIBILL='{0}' AND payE.FENTRYID=match.FSRCROWID)", 1);
                filter.AppendLine(this.GetFilterForBillTypeByCondition());
                filter.AppendFormat(this.GetAcctFilterForBizOrg(FilterCondition), "pay.FSETTLEORGID=acctSubOrg.FSUBORGID");
            }
            else
            {
                // For other source kinds, the match log's target entry must already be a row in
                // strTempTable, so only adjustments of rows found earlier are added. This branch
                // adds no date, range or org condition.
                filter.AppendLine(" EXISTS (SELECT 1 FROM T_AP_BILLINGMATCHLOGENTRY match");
                filter.AppendFormat(" INNER JOIN {0} tmp on tmp.FPAYABLEENTRYID=match.FTARGETENTRYID", strTempTable);
                filter.AppendFormat(" WHERE match.FSOURCEFROMID='{0}' ", "AP_Payable");
                filter.AppendFormat(" AND match.FISADIBILL='{0}' AND payE.FENTRYID=match.FSRCROWID)", 1);
            }

            DBUtils.Execute(this.Context, string.Format(insertInto, filter.ToString()));
        }

        /// <summary>
        /// 生成不含条件的应付单插入语句
        /// </summary>
        private string BuildInsertIntoSqlWithoutWhere(string strTempTable, bool isAdjust = false)
        {
            // Returns an INSERT ... SELECT whose column order matches CreateTmpTable and which
            // ends in ' WHERE {0}', left open for the caller's string.Format. FOWNERORGNAME and
            // FSRCBILLTYPENAME start as a space and FSRCBILLSEQ as 0, for UpdateSrcBillInfo to
            // fill. FSRCCURRENCYID is the payable's own currency.
            var sql = new StringBuilder();
            var sqlField = PolicyByTaxCal ? "FALLAMOUNTFOR" : "FNOTAXAMOUNTFOR";
            var BillTypeSql = isAdjust ? "0 FSRCBILLID,0 FSRCBILLENTRYID" : "lk.FSBILLID FSRCBILLID,lk.FSID FSRCBILLENTRYID";
            var strPayableAdjustName = isAdjust ? ResManager.LoadKDString("应付调整单", "003215000009118", SubSystemType.FIN) : ResManager.LoadKDString("应付单", "003215000009121", SubSystemType.FIN);
            sql.AppendFormat("INSERT /*+append*/ INTO {0}", strTempTable);
            sql.AppendFormat(" SELECT isnull(orgL.FNAME,' ') FBIZORGNAME,'{0}' FPAYABLEBILLTYPE", strPayableAdjustName);
            sql.AppendLine(", pay.FBILLNO FPAYABLEBILLNO,payE.FSEQ FPAYABLESEQ");
            sql.AppendLine(",pay.FDATE,ISNULL(suppL.FNAME,N' ') FSUPPLIERNAME,mat.FNUMBER FMATERIALNUMBER,ISNULL(matL.FNAME,N' ') FMATERIALNAME");
            sql.AppendFormat(",ISNULL(unitL.FNAME,N' ') FUNITNAME,payE.FPRICEQTY FQTY,payE.{0} FAMOUNT", sqlField);
            sql.AppendLine(",payE.FPRICE FPRICE, ' ' FOWNERORGNAME,' ' FSRCBILLTYPENAME,payE.FSOURCETYPE FSRCBILLTYPE,payE.FSOURCEBILLNO FSRCBILLNO");
            sql.AppendFormat(",0 FSRCBILLSEQ, {0}", BillTypeSql);
            sql.AppendLine(",pay.FID FPAYABLEID,payE.FENTRYID FPAYABLEENTRYID, pay.FCURRENCYID FSRCCURRENCYID");
            sql.AppendLine(",ISNULL(unit.FPRECISION,0) FQTYDIGITS,curr.FAMOUNTDIGITS");
            // A PriceDigits of 0 or more becomes a literal, so 4 gives '4 as FPRICEDIGITS'. A
            // negative value uses the policy currency's FPRICEDIGITS column.
            if (PriceDigits >= 0)
            {
                sql.AppendFormat(" ,{0} as FPRICEDIGITS", PriceDigits);
            }
            else
            {
                sql.AppendLine(" ,curr.FPRICEDIGITS");
            }
            // FTAXRATE starts at 1 and changes only in UpdateAmountInfo. Target currency and rate
            // type come from the accounting policy chosen in the filter.
            sql.AppendLine(",1 FTAXRATE, acctPolicy.FCURRENCYID FTARGETCURRENCYID, acctPolicy.FRATETYPEID");
            sql.AppendLine("FROM T_AP_PAYABLE pay");
            sql.AppendLine(" INNER JOIN T_AP_PAYABLEENTRY payE on payE.FID=pay.FID");
            // Without isAdjust, each payable entry is joined to its link rows. An entry with two
            // link rows therefore yields two rows with different FSRCBILLENTRYID.
            sql.AppendFormat("{0}", isAdjust ? string.Empty : " INNER JOIN T_AP_PAYABLE_LK lk on payE.FENTRYID=lk.FENTRYID");
            sql.AppendLine(" LEFT JOIN T_ORG_ORGANIZATIONS org on org.FORGID=pay.FSETTLEORGID");
            sql.AppendFormat(" LEFT JOIN T_ORG_ORGANIZATIONS_L orgL on org.FORGID=orgL.FORGID and orgL.FLOCALEID={0}", this.LCID);
            sql.AppendLine(" LEFT JOIN T_BD_SUPPLIER supp on pay.FSUPPLIERID=supp.FSUPPLIERID");
            sql.AppendFormat(" LEFT JOIN T_BD_SUPPLIER_L suppL on supp.FSUPPLIERID=suppL.FSUPPLIERID and suppL.FLOCALEID={0}", this.LCID);
            sql.AppendLine(" LEFT JOIN T_BD_MATERIAL mat on mat.FMATERIALID=payE.FMATERIALID");
            sql.AppendFormat(" LEFT JOIN T_BD_MATERIAL_L matL on mat.FMATERIALID=matL.FMATERIALID and matL.FLOCALEID={0}", this.LCID);
            sql.AppendLine(" LEFT JOIN T_BD_UNIT unit on payE.FPRICEUNITID=unit.FUNITID");
            sql.AppendFormat(" LEFT JOIN T_BD_UNIT_L unitL on unit.FUNITID=unitL.FUNITID and unitL.FLOCALEID={0}", this.LCID);
            // The policy is joined by a constant id, so every row gets the same FTARGETCURRENCYID,
            // FRATETYPEID and FAMOUNTDIGITS.
            sql.AppendFormat(" LEFT JOIN T_FA_ACCTPOLICY acctPolicy on acctPolicy.FACCTPOLICYID={0}", this.FilterCondition.AcntPolicyId);
            sql.AppendLine(" LEFT JOIN T_BD_CURRENCY curr on curr.FCURRENCYID=acctPolicy.FCURRENCYID");
            sql.AppendLine(" WHERE {0}");
            return sql.ToString();
        }

        /// <summary>
        /// 插入应付转单差异转单数据
        /// </summary>
        /// <param name="strTempTable"></param>
        private void InsertFinPayDiffMatch(string strTempTable)
        {
            // By default the amount comes from the match log's current-difference columns;
            // PolicyByTaxCal picks the tax-inclusive variant.
            var sqlField = PolicyByTaxCal ? "FCURDIFFALLAMOUNT" : "FCURDIFFAMOUNT";
            var sqlBuilder = new StringBuilder();
            // System profile HS/USEREADBILLDIFFAMOUNT (default '0') chooses the source. '1' reads
            // FDIFFALLAMOUNT or FDIFFAMOUNT from the adjustment entry's T_AP_PAYABLEENTRY_O; any
            // other value reads the billing match log entry.
            var ctlAmt = CommonFunction.GetSystemProfile(this.Context, 0, "HS", "USEREADBILLDIFFAMOUNT", "0");
            if (ctlAmt == "1")
            {
                sqlField = PolicyByTaxCal ? "FDIFFALLAMOUNT" : "FDIFFAMOUNT";
                if (Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(FilterCondition.SrcBillFormId, "AP_Payable"))
                {
                    // Rows come from payables with FBYVERIFY '2' whose entries point through
                    // FSRCROWID at an original payable entry (PAYE). That entry's bill number must
                    // equal the adjustment entry's FSOURCEBILLNO. Only nonzero differences are
                    // kept, and FQTY and FPRICE are written as 0.
                    sqlBuilder.AppendFormat("INSERT /*+append*/ INTO {0}", strTempTable);
                    sqlBuilder.AppendFormat(" select distinct isnull(ORGL.FNAME, ' ')FBIZORGNAME,N'{0}' FPAYABLEBILLTYPE,AP.FBILLNO,APE.FSEQ,AP.FDATE,SUPPL.FNAME FSUPPLIERNAME, ", ResManager.LoadKDString("应付调整单", "003215000009118", SubSystemType.FIN));
                    sqlBuilder.AppendFormat(" MAT.FNUMBER FMATERIALNUMBER,MATL.FNAME FMATERIALNAME,UNITL.FNAME FUNITNAME,0 FQTY,APEO.{0},0 FPRICE,' ' FOWNERORGNAME, ", sqlField);
                    // The insert is positional, so aliases do not name the target columns.
                    // PAYE.FSEQ, PAYE.FID and PAYE.FENTRYID fill FSRCBILLSEQ, FSRCBILLID and
                    // FSRCBILLENTRYID. AP.FID, APE.FENTRYID and FMAINBOOKSTDCURRID fill
                    // FPAYABLEID, FPAYABLEENTRYID and FSRCCURRENCYID.
                    sqlBuilder.AppendFormat(" ' ' FSRCBILLTYPENAME,APE.FSOURCETYPE,APE.FSOURCEBILLNO,PAYE.FSEQ FPAYABLESEQ,PAYE.FID FPAYABLEID,PAYE.FENTRYID FPAYABLEENTRYID,AP.FID,APE.FENTRYID,APFIN.FMAINBOOKSTDCURRID,UNIT.FPRECISION FQTYDIGITS, ");
                    sqlBuilder.AppendFormat(" curr.FAMOUNTDIGITS FAMOUNTDIGITS,{0} FPRICEDIGITS,1 as FTAXRATE,ACCTPOLICY.FCURRENCYID FTARGETCURRENCYID,ACCTPOLICY.FRATETYPEID ", PriceDigits >= 0 ? PriceDigits.ToString() : "curr.FPRICEDIGITS");
                    sqlBuilder.AppendFormat(" from T_AP_PAYABLE AP ");
                    sqlBuilder.AppendFormat(" inner join T_AP_PAYABLEENTRY APE on ( AP.FID = APE.FID and AP.FBYVERIFY = '2') ");
                    sqlBuilder.AppendFormat(" inner join T_AP_PAYABLEENTRY_O APEO on APE.FENTRYID = APEO.FENTRYID and APEO.{0} <> 0 ", sqlField);
                    sqlBuilder.AppendFormat(" inner join T_AP_PAYABLEFIN APFIN on AP.FID = APFIN.FID ");
                    sqlBuilder.AppendFormat(" left  join T_ORG_ORGANIZATIONS_L ORGL on AP.FSETTLEORGID = ORGL.FORGID and ORGL.FLOCALEID = {0} ", this.LCID);
                    sqlBuilder.AppendFormat(" left  join T_BD_SUPPLIER_L SUPPL on AP.FSUPPLIERID = SUPPL.FSUPPLIERID and SUPPL.FLOCALEID = {0} ", this.LCID);
                    sqlBuilder.AppendFormat(" inner join T_BD_MATERIAL MAT on APE.FMATERIALID = MAT.FMATERIALID ");
                    sqlBuilder.AppendFormat(" left  join T_BD_MATERIAL_L MATL on APE.FMATERIALID = MATL.FMATERIALID and MATL.FLOCALEID = {0} ", this.LCID);
                    sqlBuilder.AppendFormat(" inner join T_BD_UNIT UNIT on APE.FPRICEUNITID = UNIT.FUNITID ");
                    sqlBuilder.AppendFormat(" left  join T_BD_UNIT_L UNITL on APE.FPRICEUNITID = UNITL.FUNITID and UNITL.FLOCALEID = {0} ", this.LCID);
                    sqlBuilder.AppendFormat(" inner join T_FA_ACCTPOLICY ACCTPOLICY on ACCTPOLICY.FACCTPOLICYID = {0} ", FilterCondition.AcntPolicyId);
                    sqlBuilder.AppendFormat(" inner join T_BD_CURRENCY CURR on CURR.FCURRENCYID = ACCTPOLICY.FCURRENCYID ");
                    sqlBuilder.AppendFormat(" inner join T_AP_PAYABLEENTRY PAYE on PAYE.FENTRYID = APE.FSRCROWID ");
                    sqlBuilder.AppendFormat(" inner join T_AP_PAYABLE SRCAP on SRCAP.FID = PAYE.FID and SRCAP.FBILLNO = APE.FSOURCEBILLNO ");
                    // The original entry qualifies when it is a WW instock or return payable
                    // entry, or when it passes either IOS_APSettlement test. Inside
                    // GetWWDelegatByPayable, PAYE refers to the original entry joined above.
                    sqlBuilder.AppendFormat(" where (APE.FSRCROWID in ({0}) or ({1}) or ({2})) ", this.GetPayableAdjustByPayable(), this.GetWWDelegatByPayable("PRD_INSTOCK"), this.GetWWDelegatByPayable("PRD_RetStock"));
                    // Date, bill number and material ranges apply to the adjustment payable AP and
                    // its material MAT.
                    sqlBuilder.AppendLine(this.GetFilterForBillTypeByCondition("AP", "MAT"));
                    sqlBuilder.AppendFormat(this.GetAcctFilterForBizOrg(FilterCondition), "AP.FSETTLEORGID=acctSubOrg.FSUBORGID");
                }
                else
                {
                    // For other source kinds, rows are derived from strTempTable rows (TM). The
                    // adjustment entry must reference TM's payable bill number and entry id.
                    // Names, digits, target currency and rate type are copied from TM.
                    sqlBuilder.AppendFormat("INSERT /*+append*/ INTO {0}", strTempTable);
                    sqlBuilder.AppendFormat(" select distinct TM.FBIZORGNAME,'{0}' FPAYABLEBILLTYPE,AP.FBILLNO,APE.FSEQ,Ap.FDATE,TM.FSUPPLIERNAME, ", ResManager.LoadKDString("应付调整单", "003215000009118", SubSystemType.FIN));
                    // TM.FPAYABLEBILLTYPE sits in the FSRCBILLTYPENAME position; UpdateSrcBillInfo
                    // later sets FSRCBILLTYPENAME again from FSRCBILLTYPE.
                    sqlBuilder.AppendFormat(" TM.FMATERIALNUMBER,TM.FMATERIALNAME,TM.FUNITNAME,0 FQTY,APEO.{0},0 FPRICE,TM.FOWNERORGNAME,TM.FPAYABLEBILLTYPE,APE.FSOURCETYPE,APE.FSOURCEBILLNO,TM.FPAYABLESEQ,", sqlField);
                    sqlBuilder.AppendFormat(" TM.FPAYABLEID,tm.FPAYABLEENTRYID,Ap.FID,APE.FENTRYID,APFIN.FMAINBOOKSTDCURRID,tm.FQTYDIGITS,tm.FAMOUNTDIGITS,tm.FPRICEDIGITS,1 as FTAXRATE,tm.FTARGETCURRENCYID,tm.FRATETYPEID ");
                    sqlBuilder.AppendFormat(" from {0} TM ", strTempTable);
                    sqlBuilder.AppendFormat(" inner join T_AP_PAYABLEENTRY APE on (TM.FPAYABLEBILLNO = APE.FSOURCEBILLNO and TM.FPAYABLEENTRYID = APE.FSRCROWID ) ");
                    sqlBuilder.AppendFormat(" inner join T_AP_PAYABLE Ap on APE.FID = Ap.FID and AP.FBYVERIFY = '2' ");
                    sqlBuilder.AppendFormat(" inner join T_AP_PAYABLEENTRY_O APEO on APE.FENTRYID = APEO.FENTRYID and APEO.{0} <> 0 ", sqlField);
                    sqlBuilder.AppendFormat(" inner join T_AP_PAYABLEFIN APFIN on AP.FID = APFIN.FID ");
                    // Only the date range filters this branch. StartDateTime and EndDateTime must
                    // both be set, since .Value throws on null.
                    sqlBuilder.AppendFormat(" where Ap.FDATE >= {0} ", CBAppCommFunction.ConvertDate(this.Context, this.FilterCondition.StartDateTime.Value));
                    sqlBuilder.AppendFormat(" AND Ap.FDATE <= {0} ", CBAppCommFunction.ConvertDate(this.Context, this.FilterCondition.EndDateTime.Value));
                }
            }
            else
            {
                if (Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(FilterCondition.SrcBillFormId, "AP_Payable"))
                {
                    sqlBuilder.AppendFormat("INSERT /*+append*/ INTO {0}", strTempTable);
                    sqlBuilder.AppendFormat(" select distinct isnull(ORGL.FNAME, ' ')FBIZORGNAME,N'{0}' FPAYABLEBILLTYPE,AP.FBILLNO,APE.FSEQ,AP.FDATE,SUPPL.FNAME FSUPPLIERNAME, ", ResManager.LoadKDString("应付调整单", "003215000009118", SubSystemType.FIN));
                    sqlBuilder.AppendFormat(" MAT.FNUMBER FMATERIALNUMBER,MATL.FNAME FMATERIALNAME,UNITL.FNAME FUNITNAME,0 FQTY,T1.{0},0 FPRICE,' ' FOWNERORGNAME, ", sqlField);
                    sqlBuilder.AppendFormat(" ' ' FSRCBILLTYPENAME,APE.FSOURCETYPE,APE.FSOURCEBILLNO,PAYE.FSEQ FPAYABLESEQ,PAYE.FID FPAYABLEID,PAYE.FENTRYID FPAYABLEENTRYID,AP.FID,APE.FENTRYID,T1.FLOCALCURRID,UNIT.FPRECISION FQTYDIGITS, ");
                    sqlBuilder.AppendFormat(" curr.FAMOUNTDIGITS FAMOUNTDIGITS,{0} FPRICEDIGITS,1 as FTAXRATE,ACCTPOLICY.FCURRENCYID FTARGETCURRENCYID,ACCTPOLICY.FRATETYPEID ", PriceDigits >= 0 ? PriceDigits.ToString() : "curr.FPRICEDIGITS");
                    // Here the billing match log entry T1 drives the query. Each entry with a
                    // nonzero difference is joined to adjustment payable entries (FBYVERIFY '2')
                    // that share its source bill number and source row.
                    sqlBuilder.AppendFormat(" from       T_AP_BILLINGMATCHLOGENTRY T1 ");
                    sqlBuilder.AppendFormat(" inner join T_AP_PAYABLEENTRY APE on ( APE.FSOURCEBILLNO = T1.FSRCBILLNO and T1.FSRCROWID = APE.FSRCROWID ) ");
                    sqlBuilder.AppendFormat(" inner join T_AP_PAYABLE AP on APE.FID = AP.FID and AP.FBYVERIFY = '2' ");
                    sqlBuilder.AppendFormat(" left  join T_AP_PAYMATCHLOG T2 on T1.FID = T2.FBILLMATCHLOGID ");
                    // T2 and T3 are left-joined pay match logs. A row is kept when the billing
                    // match log has no pay match log (T2 null). It is also kept when the pay match
                    // log has an entry of the same source type for this adjustment bill with a
                    // different source bill (T3 present).
                    sqlBuilder.AppendFormat(" left  join T_AP_PAYMATCHLOGENTRY T3 on T2.FID = T3.FID and T1.FSOURCETYPE = T3.FSOURCETYPE and APE.FID = T3.FSRCBILLID and T1.FSRCBILLID <> T3.FSRCBILLID ");
                    sqlBuilder.AppendFormat(" left  join T_ORG_ORGANIZATIONS_L ORGL on AP.FSETTLEORGID = ORGL.FORGID and ORGL.FLOCALEID = {0} ", this.LCID);
                    sqlBuilder.AppendFormat(" left  join T_BD_SUPPLIER_L SUPPL on AP.FSUPPLIERID = SUPPL.FSUPPLIERID and SUPPL.FLOCALEID = {0} ", this.LCID);
                    sqlBuilder.AppendFormat(" inner join T_BD_MATERIAL MAT on APE.FMATERIALID = MAT.FMATERIALID ");
                    sqlBuilder.AppendFormat(" left  join T_BD_MATERIAL_L MATL on APE.FMATERIALID = MATL.FMATERIALID and MATL.FLOCALEID = {0} ", this.LCID);
                    sqlBuilder.AppendFormat(" inner join T_BD_UNIT UNIT on APE.FPRICEUNITID = UNIT.FUNITID ");
                    sqlBuilder.AppendFormat(" left  join T_BD_UNIT_L UNITL on APE.FPRICEUNITID = UNITL.FUNITID and UNITL.FLOCALEID = {0} ", this.LCID);
                    sqlBuilder.AppendFormat(" inner join T_FA_ACCTPOLICY ACCTPOLICY on ACCTPOLICY.FACCTPOLICYID = {0} ", FilterCondition.AcntPolicyId);
                    sqlBuilder.AppendFormat(" inner join T_BD_CURRENCY CURR on CURR.FCURRENCYID = ACCTPOLICY.FCURRENCYID ");
                    sqlBuilder.AppendFormat(" inner join T_AP_PAYABLEENTRY PAYE on PAYE.FENTRYID = T1.FSRCROWID ");
                    sqlBuilder.AppendFormat(" inner join T_AP_PAYABLE SRCAP on SRCAP.FID = PAYE.FID and SRCAP.FBILLNO = t1.FSRCBILLNO ");
                    // T1's difference column must be nonzero for a row to be kept.
                    sqlBuilder.AppendFormat(" where T1.{0} <> 0 ", sqlField);
                    sqlBuilder.AppendFormat(" and (T2.FBILLMATCHLOGID is null or T3.FID is not null) ");
                    sqlBuilder.AppendLine(this.GetFilterForBillTypeByCondition("AP", "MAT"));
                    sqlBuilder.AppendFormat(this.GetAcctFilterForBizOrg(FilterCondition), "AP.FSETTLEORGID=acctSubOrg.FSUBORGID");
                    // Same qualifying test as the other AP_Payable branch, applied to T1.FSRCROWID
                    // instead of APE.FSRCROWID.
                    sqlBuilder.AppendFormat(" and (T1.FSRCROWID in ({0}) or ({1}) or ({2})) ", this.GetPayableAdjustByPayable(), this.GetWWDelegatByPayable("PRD_INSTOCK"), this.GetWWDelegatByPayable("PRD_RetStock"));
                }
                else
                {
                    sqlBuilder.AppendFormat("INSERT /*+append*/ INTO {0}", strTempTable);
                    sqlBuilder.AppendFormat(" select distinct TM.FBIZORGNAME,'{0}' FPAYABLEBILLTYPE,AP.FBILLNO,APE.FSEQ,Ap.FDATE,TM.FSUPPLIERNAME, ", ResManager.LoadKDString("应付调整单", "003215000009118", SubSystemType.FIN));
                    sqlBuilder.AppendFormat(" TM.FMATERIALNUMBER,TM.FMATERIALNAME,TM.FUNITNAME,0 FQTY,T1.{0},0 FPRICE,TM.FOWNERORGNAME,TM.FPAYABLEBILLTYPE,APE.FSOURCETYPE,APE.FSOURCEBILLNO,TM.FPAYABLESEQ,", sqlField);
                    sqlBuilder.AppendFormat(" TM.FPAYABLEID,tm.FPAYABLEENTRYID,Ap.FID,APE.FENTRYID,T1.FLOCALCURRID,tm.FQTYDIGITS,tm.FAMOUNTDIGITS,tm.FPRICEDIGITS,1 as FTAXRATE,tm.FTARGETCURRENCYID,tm.FRATETYPEID ");
                    sqlBuilder.AppendFormat(" from {0} TM ", strTempTable);
                    // Match-log variant for other source kinds: T1 must reference a strTempTable
                    // row by payable bill number and entry id.
                    sqlBuilder.AppendFormat(" inner join T_AP_BILLINGMATCHLOGENTRY T1 on TM.FPAYABLEBILLNO = t1.FSRCBILLNO and TM.FPAYABLEENTRYID = T1.FSRCROWID ");
                    sqlBuilder.AppendFormat(" inner join T_AP_PAYABLEENTRY APE on ( APE.FSOURCEBILLNO = T1.FSRCBILLNO and T1.FSRCROWID = APE.FSRCROWID ) ");
                    sqlBuilder.AppendFormat(" left  join T_AP_PAYMATCHLOG T2 on T1.FID = T2.FBILLMATCHLOGID ");
                    sqlBuilder.AppendFormat(" left  join T_AP_PAYMATCHLOGENTRY T3 on T2.FID = T3.FID and T1.FSOURCETYPE = T3.FSOURCETYPE and APE.FID = T3.FSRCBILLID  and t1.FSRCBILLID <> T3.FSRCBILLID ");
                    sqlBuilder.AppendFormat(" inner join T_AP_PAYABLE Ap on APE.FID = Ap.FID and AP.FBYVERIFY = '2' ");
                    sqlBuilder.AppendFormat(" where T1.{0} <> 0 ", sqlField);
                    sqlBuilder.AppendFormat(" and (T2.FBILLMATCHLOGID is null or T3.FID is not null) ");
                    // As in the other TM branch, only the adjustment payable's date range filters
                    // the rows.
                    sqlBuilder.AppendFormat(" AND Ap.FDATE >= {0} ", CBAppCommFunction.ConvertDate(this.Context, this.FilterCondition.StartDateTime.Value));
                    sqlBuilder.AppendFormat(" AND Ap.FDATE <= {0} ", CBAppCommFunction.ConvertDate(this.Context, this.FilterCondition.EndDateTime.Value));
                }
            }

            // Executes the one statement built by whichever branch ran. It writes into
            // strTempTable after the DISTINCT copy, so only the statement's own DISTINCT removes
            // duplicates among these rows.
            DBUtils.Execute(this.Context, sqlBuilder.ToString());
        }

        /// <summary>
        /// 将处理好的数据插入报表数据集
        /// </summary>
        /// <param name="strTempTable"></param>
        private void TransferDataToRptTable(string strTempTable, string tableName)
        {
            // 出表
            var sb = new StringBuilder();
            // Copies every intermediate column into tableName. It adds the sequence column from
            // the KSQL_SEQ format, numbered by ascending FPAYABLEID; rows sharing an FPAYABLEID
            // get no further order from this query.
            sb.AppendLine("SELECT FBIZORGNAME,FPAYABLEBILLTYPE,FPAYABLEBILLNO,FPAYABLESEQ");
            sb.AppendLine(",FDATE,FSUPPLIERNAME,FMATERIALNUMBER,FMATERIALNAME,FUNITNAME");
            sb.AppendLine(",FQTY,FAMOUNT,FPRICE,FOWNERORGNAME,FSRCBILLTYPENAME,FSRCBILLTYPE");
            sb.AppendLine(",FSRCBILLNO,FSRCBILLSEQ,FSRCBILLID,FSRCBILLENTRYID");
            sb.AppendLine(",FPAYABLEID,FPAYABLEENTRYID,FSRCCURRENCYID,FQTYDIGITS,FAMOUNTDIGITS");
            sb.AppendLine(",FPRICEDIGITS,FTAXRATE,FTARGETCURRENCYID,FRATETYPEID,");
            sb.AppendFormat("{0} into {1} from {2}", string.Format(KSQL_SEQ, " FPAYABLEID ASC "), tableName, strTempTable);
            FINDBUtils.ExecuteWithTime(this.Context, sb.ToString());
        }
        #endregion

        #region 其他方法
        /// <summary>
        /// 获取入库单连接
        /// </summary>
        /// <returns></returns>
        private string GetWhereByInStock()
        {
            // Returns an AND-prefixed fragment for the STK_InStock source kind. The payable entry
            // must come from an instock bill with FBUSINESSTYPE WW whose settlement org passes the
            // org filter. That bill must also pass the date, bill number and material ranges.
            var filter = new StringBuilder();
            filter.AppendFormat(" AND payE.FSOURCETYPE='{0}'", "STK_InStock");
            filter.AppendLine(" AND EXISTS (SELECT 1 ");
            filter.AppendLine(" FROM t_STK_InStock Ins");
            filter.AppendLine(" INNER JOIN t_STK_InStockFin InsF ON Ins.FID=InsF.FID");
            filter.AppendLine(" INNER JOIN T_STK_INSTOCKENTRY InsE ON Ins.FID=InsE.FID");
            filter.AppendLine(" INNER JOIN T_BD_MATERIAL mat on mat.FMATERIALID=InsE.FMATERIALID ");
            filter.AppendFormat(" WHERE payE.FSOURCEBILLNO=Ins.FBILLNO AND Ins.FBUSINESSTYPE='{0}' ", "WW");
            // The accounting-org format is completed with the instock's settlement org from
            // t_STK_InStockFin, not the payable's.
            filter.AppendFormat(this.GetAcctFilterForBizOrg(FilterCondition), "InsF.FSETTLEORGID=acctSubOrg.FSUBORGID");
            // Ranges use aliases Ins and mat, so FDATE and FBILLNO are the instock bill's. The
            // material bound is met when any entry of that bill fits it.
            filter.AppendLine(GetFilterForBillTypeByCondition("Ins", "mat"));
            filter.AppendLine(" ) ");
            return filter.ToString();
        }

        /// <summary>
        /// 获取退料单连接
        /// </summary>
        /// <returns></returns>
        private string GetWhereByReturnMat()
        {
            // Return-bill counterpart of GetWhereByInStock. The payable entry must come from a
            // PUR_MRB bill with FBUSINESSTYPE WW whose settlement org (T_PUR_MRBFIN) passes the
            // org filter. The bill's date, number and any entry's material must pass the ranges.
            var filter = new StringBuilder();
            filter.AppendFormat(" AND payE.FSOURCETYPE='{0}'", "PUR_MRB");
            filter.AppendLine(" AND EXISTS (SELECT 1 ");
            filter.AppendLine(" FROM t_PUR_MRB MRB");
            filter.AppendLine(" INNER JOIN T_PUR_MRBFIN MRBF on MRB.FID=MRBF.FID");
            filter.AppendLine(" INNER JOIN T_PUR_MRBENTRY MRBE on MRB.FID=MRBE.FID");
            filter.AppendLine(" INNER JOIN T_BD_MATERIAL mat on mat.FMATERIALID=MRBE.FMATERIALID ");
            filter.AppendFormat(" WHERE payE.FSOURCEBILLNO=MRB.FBILLNO AND MRB.FBUSINESSTYPE='{0}' ", "WW");
            filter.AppendFormat(this.GetAcctFilterForBizOrg(FilterCondition), "MRBF.FSETTLEORGID=acctSubOrg.FSUBORGID");
            filter.AppendLine(this.GetFilterForBillTypeByCondition("MRB", "mat"));
            filter.AppendLine(" ) ");
            return filter.ToString();
        }

        /// <summary>
        /// 按应付生成来源为入库单条件
        /// </summary>
        /// <returns></returns>
        private string GetWWInstockByPayable()
        {
            // Lighter test than GetWhereByInStock: only source type, bill number match and WW
            // business type. The AP_Payable branch applies its ranges to the payable instead.
            var filter = new StringBuilder();
            filter.AppendFormat(" AND payE.FSOURCETYPE='{0}'", "STK_InStock");
            filter.AppendLine(" AND EXISTS (SELECT 1 FROM t_STK_InStock Ins");
            filter.AppendLine(" WHERE payE.FSOURCEBILLNO=Ins.FBILLNO ");
            filter.AppendFormat(" AND Ins.FBUSINESSTYPE='{0}' )", "WW");
            return filter.ToString();
        }

        /// <summary>
        /// 按应付生成来源为退料单条件
        /// </summary>
        /// <returns></returns>
        private string GetWWMRBByPayable()
        {
            // Return-bill counterpart of GetWWInstockByPayable, with the same lighter test.
            var filter = new StringBuilder();
            filter.AppendFormat(" AND payE.FSOURCETYPE='{0}'", "PUR_MRB");
            filter.AppendLine(" AND EXISTS (SELECT 1 FROM t_PUR_MRB MRB");
            filter.AppendLine(" WHERE payE.FSOURCEBILLNO=MRB.FBILLNO ");
            filter.AppendFormat(" AND MRB.FBUSINESSTYPE='{0}' ) ", "WW");
            return filter.ToString();
        }

        /// <summary>
        /// 按应付委外代加工调价
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        private string GetWWDelegatByPayable(string formId)
        {
            // Returns a fragment with no leading AND. The entry's source must be an
            // IOS_APSettlement bill of the filter's accounting system and org, with a detail whose
            // FSRCFORMID is formId. That detail's source entry, looked up in T_PRD_RESTOCKENTRY
            // for PRD_RetStock and T_PRD_INSTOCKENTRY for any other value, must have FSTOCKFLAG
            // '0'.
            var formIdSql = "T_PRD_INSTOCKENTRY";
            if (formId == "PRD_RetStock")
            {
                formIdSql = "T_PRD_RESTOCKENTRY";
            }
            var filter = new StringBuilder();
            // PAYE is unquoted, so it resolves to the outer query's payE alias in the main inserts
            // and to the original entry in InsertFinPayDiffMatch.
            filter.AppendFormat("  PAYE.FSOURCETYPE='{0}' and PAYE.FSOURCEBILLNO ", "IOS_APSettlement");
            filter.AppendFormat("  in (SELECT IOS.FBILLNO FROM {0} IOS", "T_IOS_APSettlement");
            filter.AppendFormat("  inner join {0} IOSE on IOS.FID=IOSE.FID ", "T_IOS_APSettlementDetail");
            filter.AppendFormat("  inner join {0} PRDE on (IOSE.FSRCENTRYID=PRDE.FENTRYID) ", formIdSql);
            filter.AppendFormat("  where IOSE.FSRCFORMID='{0}' and PRDE.FSTOCKFLAG='0' and ", formId);
            filter.AppendFormat("  IOS.FACCTSYSTEMID = {0} and IOS.FACCTORGID={1} ) ", FilterCondition.AcntSystemId, FilterCondition.AcntOrgId);
            return filter.ToString();
        }

        /// <summary>
        /// 获取页面输入条件拼接的SQL
        /// </summary>
        /// <returns></returns>
        private string GetFilterForBillTypeByCondition(string strHead = "pay", string strDetail = "mat")
        {
            // Builds AND-prefixed range conditions on the head alias (FDATE, FBILLNO) and the
            // detail alias (FNUMBER). The date range is always included and needs both dates set.
            // Bill and material bounds are added only when non-blank.
            var sb = new StringBuilder();
            sb.AppendFormat(" AND {0}.FDATE >= ", strHead);
            // The ConvertDate result is placed after the operator as-is, with no quotes added
            // here.
            sb.AppendFormat(" {0}", CBAppCommFunction.ConvertDate(base.Context, FilterCondition.StartDateTime.Value));
            sb.AppendFormat(" AND {0}.FDATE <= ", strHead);
            sb.AppendFormat(" {0}", CBAppCommFunction.ConvertDate(base.Context, FilterCondition.EndDateTime.Value));
            if (!string.IsNullOrWhiteSpace(FilterCondition.StartBillNo))
            {
                sb.AppendFormat(" AND {0}.FBILLNO >= ", strHead);
                // Single quotes are doubled, so AP'01 becomes 'AP''01'. Bounds compare as strings,
                // so 'A10' sorts before 'A9'.
                sb.AppendFormat(" '{0}'", FilterCondition.StartBillNo.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(FilterCondition.EndBillNo))
            {
                sb.AppendFormat(" AND {0}.FBILLNO <= ", strHead);
                sb.AppendFormat(" '{0}'", FilterCondition.EndBillNo.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(FilterCondition.StartMaterialNumber))
            {
                sb.AppendFormat(" AND {0}.FNUMBER >= '{1}'", strDetail, FilterCondition.StartMaterialNumber.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(FilterCondition.EndMaterialNumber))
            {
                // Material bounds use the same string comparison on the detail alias's FNUMBER.
                sb.AppendFormat(" AND {0}.FNUMBER <= '{1}'", strDetail, FilterCondition.EndMaterialNumber.Replace("'", "''"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// 获取基于应付单生成的调整单明细行
        /// </summary>
        /// <returns></returns>
        private string GetPayableAdjustByPayable()
        {
            // Returns a subquery listing FENTRYID of every payable entry sourced from an
            // STK_InStock or PUR_MRB bill whose FBUSINESSTYPE is WW. It has no date or org
            // condition. The two halves require different FSOURCETYPE values, so UNION ALL cannot
            // list an entry twice.
            var sb = new StringBuilder();
            sb.AppendFormat("SELECT FENTRYID FROM T_AP_PAYABLEENTRY TAE WHERE ", "T_AP_PAYABLEENTRY");
            sb.AppendFormat(" TAE.FSOURCETYPE='{0}'", "STK_InStock");
            sb.AppendLine(" AND EXISTS (SELECT 1 FROM t_STK_InStock Ins");
            sb.AppendLine(" WHERE TAE.FSOURCEBILLNO=Ins.FBILLNO ");
            sb.AppendFormat(" AND Ins.FBUSINESSTYPE='{0}' )", "WW");
            sb.AppendFormat(" UNION ALL ");
            sb.AppendFormat("SELECT FENTRYID FROM T_AP_PAYABLEENTRY TAE WHERE ", "T_AP_PAYABLEENTRY");
            sb.AppendFormat(" TAE.FSOURCETYPE='{0}'", "PUR_MRB");
            sb.AppendLine(" AND EXISTS (SELECT 1 FROM t_PUR_MRB MRB");
            sb.AppendLine(" WHERE TAE.FSOURCEBILLNO=MRB.FBILLNO ");
            sb.AppendFormat(" AND MRB.FBUSINESSTYPE='{0}') ", "WW");
            return sb.ToString();
        }

        private void InsertSummationData(string tableName)
        {
            long maxIdentityID = DBUtils.ExecuteScalar<long>(this.Context, string.Format("SELECT MAX(FIDENTITYID) FROM {0}", tableName), 0, null) + 1L;
        }
        #endregion
    }
}
