/*
 * Builds a report of estimated inbound costs for one accounting system, accounting org and policy,
 * with each document line's estimate, matched quantity and amount, adjustments and the part still
 * unmatched. BuilderReportSqlAndTempTable drives the flow: it creates an indexed session temp
 * table, BuildTempTable fills it, and TransferToRptTempTable copies it with display names into the
 * report table. BuildTempTable inserts lines from a union of inbound, return, transfer,
 * property-conversion and opening documents, then merges matched and adjusted totals from hook
 * logs, payables and adjustment bills, then derives price and unmatched figures. It sets DimeId,
 * which GetInitEstimateCost and SetHookAmountInOrgTrans read, and GetStockFilterSQL fills
 * custParam, whose values the first insert uses. priceDigit and amountDigit are rounding settings
 * shared by these steps and changed from the filter and from the currency in GetReportTitles.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Report;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.Contracts;


using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Parameters;
using IxbeNo.FIN.HS.App.Core;


using Kingdee.BOS.Contracts.Report;
using System.ComponentModel;

namespace IxbeNo.FIN.HS.App.Report
{
    /// <summary>
    /// 入库暂估明细表 服务端插件
    /// </summary>
    [Description("入库暂估明细表服务端插件")]
    public class InStockEstimateDetailRpt : SysReportBaseService
    {
        /// <summary>
        /// 核算维度内码
        /// </summary>
        private long DimeId { get; set; }

        /// <summary>
        /// 初始化构造
        /// </summary>
        public override void Initialize()
        {
            // The shared helper is applied before base.Initialize, and the mappings and group
            // summary flag below are set after the base call returns.
            CommonFunction.SetReportPropertyDisableQueryContext(this.Context, this.ReportProperty);
            base.Initialize();

            // Each pair maps an id column of the report table to the text column shown in its
            // place; the right-hand names are columns that TransferToRptTempTable selects, so
            // renaming either side breaks the display.
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMATERIALID", "FMATERIALNUMBER");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FBILLTYPEID", "FBILLTYPENAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSUPPLIERID", "FSUPPLIERNUMBER");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMATERTYPEID", "FMATERTYPE");
            // Turns on group subtotals for the report grid.
            this.ReportProperty.IsGroupSummary = true;
        }

        /// <summary>
        /// 构建报表
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="tableName"></param>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // The base builder runs first; the rest of the method ends by writing the report rows
            // into tableName through TransferToRptTempTable.
            base.BuilderReportSqlAndTempTable(filter, tableName);

            // A chosen price precision replaces the default only when it is zero or more; a value
            // such as -1 leaves priceDigit as it was.
            int digit = filter.ParameterData.GetValue<int>("FPRICEDIGITS");
            if (digit >= 0)
            {
                this.priceDigit = digit;
            }

            // The session table is created, indexed, filled and copied inside one SessionScope,
            // and all later SQL in this flow targets it by the name returned below.
            using (var tx = new SessionScope())
            {
                // The returned name, not the template name passed in, is what every later
                // statement uses.
                var tempTableName = DBUtils.CreateSessionTemplateTable(base.Context, "TM_HS_INSTOCKESTIMATEDETAIL", this.CreateTempTable());
                // The clustered key (FBILLENTRYID, FBILLFORMID) is the same pair the merge
                // statements in BuildTempTable and SetHookAmountInOrgTrans match on.
                string createIndexSql = $" create clustered index {CommonFunction.GetTempTableIndexName(tempTableName)} ON {tempTableName} (FBILLENTRYID ,FBILLFORMID)";
                DBUtils.CreateSessionTemplateTableIndex(base.Context, createIndexSql);

                // Order matters: BuildTempTable must finish every derived column before
                // TransferToRptTempTable reads the rows.
                this.BuildTempTable(tempTableName, filter);
                this.TransferToRptTempTable(tableName, tempTableName, filter);
            }
        }

        /// <summary>
        /// 组织标题
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            // Titles are built only when a filter is given and its accounting system id is
            // nonzero; otherwise null is returned. BuildTempTable uses the same guard.
            if (filter != null && filter.FilterParameter.CustomFilter != null && Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTGSYSTEMID_Id"]) != 0)
            {
                DynamicObject head = filter.FilterParameter.CustomFilter;
                long acctgsystemId = Convert.ToInt64(head["ACCTGSYSTEMID_Id"]);
                long acctOrgId = Convert.ToInt64(head["ACCTGORGID_Id"]);
                long acctPolicyId = Convert.ToInt64(head["ACCTPOLICYID_Id"]);
                int year = Convert.ToInt32(head["Year"]);
                int period = Convert.ToInt32(head["Period"]);

                var reportTitle = new ReportTitles();
                // Name is read from each referenced object without a null check, so the accounting
                // system, org, policy and currency references must all be set in the filter.
                reportTitle.AddTitle("FAcctSysName", (head["ACCTGSYSTEMID"] as DynamicObject)["Name"].ToString());
                reportTitle.AddTitle("FAcctOrgName", (head["ACCTGORGID"] as DynamicObject)["Name"].ToString());
                reportTitle.AddTitle("FACCTPOLICYNAME", (head["ACCTPOLICYID"] as DynamicObject)["Name"].ToString());
                reportTitle.AddTitle("FCURRENCYID", (head["CURRENCYID"] as DynamicObject)["Name"].ToString());
                // The period title fills a localized format string with the year and period
                // numbers as its two arguments.
                reportTitle.AddTitle("FPeriod", string.Format(ResManager.LoadKDString("{0}年第{1}期", "003041000000448", SubSystemType.FIN), year, period));

                // Amount precision comes from the chosen currency, and the same call writes
                // priceDigit through its out argument, replacing any value taken from FPRICEDIGITS
                // when it runs after that.
                this.amountDigit = CommonFunction.GetCurrencyDecimal(this.Context, Convert.ToInt64(head["CURRENCYID_ID"]), out this.priceDigit);

                return reportTitle;
            }

            return null;
        }

        /// <summary>
        /// 生成报表临时表
        /// </summary>
        /// <returns></returns>
        private string CreateTempTable()
        {
            // FBILLFORMID plus FBILLENTRYID form the row key for every merge. Matched, adjustment
            // and unmatched columns default to 0, so rows that no merge matches keep zeros, and
            // FPAYABLECLOSE defaults to 'A', the value the transfer branches insert.
            var result = $@"(
            FBILLFORMID         VARCHAR(255)        NOT NULL DEFAULT(' '),
            FBILLID             INT                 NOT NULL DEFAULT(0),
            FBILLENTRYID        INT                 NOT NULL DEFAULT(0),
            FORDERNO            NVARCHAR(255)       NOT NULL DEFAULT(' '),
            FSUPPLIERID         INT                 NOT NULL DEFAULT(0),
            FPURCHASEORGID      INT                 NOT NULL DEFAULT(0),
            FMATERIALID         INT                 NOT NULL DEFAULT(0),
            FMATERIALNUMBER     NVARCHAR(255)       NOT NULL DEFAULT(' '),
            FMATERTYPEID        INT                 NOT NULL DEFAULT(0),
            FMATERIALGROUP      INT                 NOT NULL DEFAULT(0),
            FSTOCKBILLNO        NVARCHAR(255)       NOT NULL DEFAULT(' '),
            FSTOCKBILLSEQ       INT                 NOT NULL DEFAULT(0),
            FSTOCKBILLDATE      DATETIME            NULL,
            FPAYABLECLOSE       VARCHAR(1)          NOT NULL DEFAULT('A'),
            FPAYABLECLOSEDATE   DATETIME            NULL,
            FSTOCKORGID         INT                 NOT NULL DEFAULT(0),
            FOWNERID            INT                 NOT NULL DEFAULT(0),
            FSTOCKID            INT                 NOT NULL DEFAULT(0),
            FSTOCKLOCID         INT                 NOT NULL DEFAULT(0),
            FSTOCKLOC           NVARCHAR(255)       NOT NULL DEFAULT(' '),
            FSTOCKSTATUSID      INT                 NOT NULL DEFAULT(0),
            FSPECIFICATION      NVARCHAR(510)       NOT NULL DEFAULT(' '),
            FLOTID              INT                 NOT NULL DEFAULT(0),
            FBOMID              INT                 NOT NULL DEFAULT(0),
            FMTONO              NVARCHAR(255)       NOT NULL DEFAULT(' '),   
            FAUXPROPID          INT                 NOT NULL DEFAULT(0),
            FAUXPROP            NVARCHAR(255)       NOT NULL DEFAULT(' '),
            FBILLTYPEID         VARCHAR(255)        NOT NULL DEFAULT(' '),
            FQTY                DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FBASEUNITID         INT                 NOT NULL DEFAULT(0),
            FESTIMATEPRICE      DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FESTIMATEAMOUNT     DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FPRICE              DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FAMOUNT             DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FADJAMOUNT          DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FHOOKQTY            DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FHOOKAMOUNT         DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FHOOKCGAMOUNT       DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FHOOKFYAMOUNT       DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FUNHOOKQTY          DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FUNHOOKAMOUNT       DECIMAL(28,10)      NOT NULL DEFAULT(0))";
            return result;
        }

        /// <summary>
        /// 建初始临时表
        /// </summary>
        /// <param name="tempTableName"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        private void BuildTempTable(string tempTableName, IRptParams filter)
        {
            // Without a chosen accounting system nothing runs and the temp table stays empty.
            if (filter != null && filter.FilterParameter.CustomFilter != null && Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTGSYSTEMID_Id"]) != 0)
            {
                long acctSysId = Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTGSYSTEMID_Id"]);
                long acctOrgId = Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTGORGID_Id"]);
                long acctPolicyId = Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTPOLICYID_Id"]);
                // Org ids in the accounting scope. stockOrgIdList is a copy, so adding the
                // accounting org to it does not change orgIdList, which the owner and settlement
                // filters use.
                List<long> orgIdList = CommonFunction.GetOrgIdsdByAccountOrgId(this.Context, acctSysId, acctOrgId);
                List<long> stockOrgIdList = orgIdList.Select(i => i).ToList();
                if (!stockOrgIdList.Contains(acctOrgId))
                {
                    stockOrgIdList.Add(acctOrgId);
                }

                // DimeId is set here and read later by GetInitEstimateCost and
                // SetHookAmountInOrgTrans, so both must run after this line.
                this.DimeId = CommonFunction.GetDimensionIDByAcctPolicy(this.Context, acctSysId, acctOrgId, acctPolicyId);

                int year = Convert.ToInt32(filter.FilterParameter.CustomFilter["Year"]);
                int period = Convert.ToInt32(filter.FilterParameter.CustomFilter["Period"]);
                var periodDate = CommonFunction.GetPeriodDateByAcctPolicy(this.Context, acctPolicyId, year, period);
                string startDate = DateTimeFormatUtils.ToKSQlFormat(Convert.ToDateTime(periodDate.Item1));
                // endDate is the day after the period end, used as an exclusive bound: for a
                // period ending on the 30th, every test is "< the 1st". startDate is the period's
                // first day.
                string endDate = DateTimeFormatUtils.ToKSQlFormat(Convert.ToDateTime(periodDate.Item2).AddDays(1));

                StringBuilder sb = new StringBuilder();
                // One insert fills the table from a union of seven document sources, each mapped
                // to the same column list.
                sb.AppendFormat(" insert /*+append*/  into {0}  ", tempTableName);
                sb.AppendFormat(" (FBILLFORMID,FBILLID,FBILLENTRYID,FORDERNO,FSUPPLIERID,FPURCHASEORGID,FMATERIALID,FMATERIALNUMBER,FMATERTYPEID,FMATERIALGROUP,FSTOCKBILLNO,FSTOCKBILLSEQ,FSTOCKBILLDATE,FPAYABLECLOSE,FPAYABLECLOSEDATE, ");
                sb.AppendFormat("  FOWNERID,FSTOCKID,FSTOCKLOCID,FSTOCKSTATUSID,FSPECIFICATION,FLOTID,FMTONO,FBOMID,FAUXPROPID,FBILLTYPEID,FQTY,FBASEUNITID,FESTIMATEPRICE,FESTIMATEAMOUNT,FSTOCKORGID) ");
                // The outer select writes the inner FPRICE and FAMOUNT into FESTIMATEPRICE and
                // FESTIMATEAMOUNT; the temp table's own FPRICE and FAMOUNT are filled only by the
                // final update.
                sb.AppendFormat(" select T.FOBJECTTYPEID,T.FID,T.FENTRYID,T.FORDERNO,T.FSUPPLIERID,T.FPURCHASEORGID,T.FMATERIALID,MAT.FNUMBER,MATBASE.FCATEGORYID,isnull(MAT.FMATERIALGROUP,0) as FMATERIALGROUP,T.FBILLNO,T.FSEQ,T.FDATE,T.FPAYABLECLOSESTATUS,T.FPAYABLECLOSEDATE,");
                sb.AppendFormat("  T.FOWNERID,T.FSTOCKID,T.FSTOCKLOCID,T.FSTOCKSTATUSID,isnull(matL.FSPECIFICATION,N' ') FSPECIFICATION,T.FLOT,T.FMTONO,T.FBOMID,T.FAUXPROPID,T.FBILLTYPEID,T.FQTY,T.FBASEUNITID,T.FPRICE,T.FAMOUNT,T.FSTOCKORGID from ");
                sb.AppendFormat(" ( select T1.FOBJECTTYPEID,T1.FID,T2.FENTRYID,T2.FORDERNO,T1.FSUPPLIERID,T1.FPURCHASEORGID,T2.FMATERIALID,T1.FBILLNO,T2.FSEQ,T1.FDATE,T5.FPAYABLECLOSESTATUS,T5.FPAYABLECLOSEDATE,T2.FSTOCKID,");
                // Return lines: quantity and amount are negated so returns offset receipts, e.g. 5
                // units at 100 become FQTY -5 and FAMOUNT -100. For business type WW the price is
                // the processing fee over base quantity, e.g. 300 over 4 units gives 75, and the
                // amount is the fee; a zero quantity falls back to the cost row price.
                sb.AppendFormat("   T2.FSTOCKLOCID,T2.FLOT,T2.FMTONO,T2.FBOMID,T2.FAUXPROPID,T1.FBILLTYPEID,-1*Isnull(T2.FBASEUNITQTY, 0) FQTY, T2.FBASEUNITID, Isnull( case when T1.FBUSINESSTYPE='WW' and T2.FBASEUNITQTY<>0 ");
                sb.AppendFormat("   then round(T3.FPROCESSFEE/T2.FBASEUNITQTY,{0}) else T3.FPRICE end,0) FPRICE, -1*Isnull(case T1.FBUSINESSTYPE when 'WW' then T3.FPROCESSFEE else T3.FAMOUNT_LC end, 0) FAMOUNT, ", this.priceDigit);
                sb.AppendFormat("   T2.FOWNERTYPEID,T4.FSETTLEORGID FOWNERID,T2.FSTOCKSTATUSID,T1.FSTOCKORGID ", this.priceDigit);
                sb.AppendFormat("   from {0} T1 ", "T_PUR_MRB");
                sb.AppendFormat("   inner join {0} T2 on T1.FID = T2.FID ", "T_PUR_MRBENTRY");
                // Cost rows are left-joined for DimeId only, so a line with no cost row for this
                // dimension still appears, with price and amount turned to 0 by isnull.
                sb.AppendFormat("   left  join {0} T3 on T2.FENTRYID = T3.FENTRYID and FDIMENSIONID = {1} ", "T_PUR_MRBENTRY_C", this.DimeId);
                sb.AppendFormat("   inner join {0} T4 on T1.FID = T4.FID ", "T_PUR_MRBFIN");
                sb.AppendFormat("   inner join {0} T5 on T2.FENTRYID = T5.FENTRYID ", "T_PUR_MRBENTRY_I");
                sb.AppendFormat("   where T1.FDOCUMENTSTATUS='C' and T1.FMRTYPE='B' and T1.FBUSINESSTYPE in ( 'CG', 'WW', 'DRPSALE' ) ");
                // Only lines with an org owner whose document settles to an org in the scope are
                // taken.
                sb.AppendFormat("   and T2.FOWNERTYPEID = 'BD_OwnerOrg' and T4.FSETTLEORGID in ({0}) ", string.Join(",", orgIdList));
                sb.AppendFormat("  union all ");
                // Inbound lines use the same price and amount rules as returns, with positive
                // signs, and take their order number from FPOORDERNO.
                sb.AppendFormat("  select T1.FOBJECTTYPEID,T1.FID,T2.FENTRYID,T2.FPOORDERNO,T1.FSUPPLIERID,T1.FPURCHASEORGID,T2.FMATERIALID,T1.FBILLNO,T2.FSEQ,T1.FDATE,T5.FPAYABLECLOSESTATUS,T5.FPAYABLECLOSEDATE,");
                sb.AppendFormat("   T2.FSTOCKID,T2.FSTOCKLOCID,T2.FLOT,T2.FMTONO,T2.FBOMID,T2.FAUXPROPID,T1.FBILLTYPEID,Isnull(T2.FBASEUNITQTY, 0) FQTY, ");
                sb.AppendFormat("   T2.FBASEUNITID,Isnull( case when T1.FBUSINESSTYPE='WW' and T2.FBASEUNITQTY<>0 then round(T3.FPROCESSFEE/T2.FBASEUNITQTY,{0}) else T3.FPRICE end,0) FPRICE,  ", this.priceDigit);
                sb.AppendFormat("   Isnull(case T1.FBUSINESSTYPE when 'WW' then T3.FPROCESSFEE else T3.FAMOUNT_LC end , 0) FAMOUNT,T2.FOWNERTYPEID,T4.FSETTLEORGID FOWNERID,T2.FSTOCKSTATUSID,T1.FSTOCKORGID ");
                sb.AppendFormat("   from {0} T1 ", "t_STK_InStock");
                sb.AppendFormat("   inner join {0} T2 on T1.FID = T2.FID ", "t_STK_InStockEntry");
                sb.AppendFormat("   left  join {0} T3 on T2.FENTRYID = T3.FENTRYID and FDIMENSIONID = {1} ", "T_STK_INSTOCKENTRY_C", this.DimeId);
                sb.AppendFormat("   inner join {0} T4 on T1.FID = T4.FID ", "t_STK_InStockFin");
                sb.AppendFormat("   inner join {0} T5 on T2.FENTRYID = T5.FENTRYID ", "T_STK_INSTOCKENTRY_I");
                sb.AppendFormat("   where T1.FDOCUMENTSTATUS='C' and T1.FBUSINESSTYPE in ( 'CG', 'WW', 'DRPSALE' ) ");
                sb.AppendFormat("   and T2.FOWNERTYPEID = 'BD_OwnerOrg' and T4.FSETTLEORGID in ({0}) ", string.Join(",", orgIdList));
                sb.AppendFormat("  union all ");
                // Transfer-in lines have no order number, purchase org 0, payable close 'A' and no
                // close date; stock, location, lot and status come from the destination side.
                sb.AppendFormat(" select  T1.FOBJECTTYPEID,T1.FID,T2.FENTRYID,N' ' FPOORDERNO,T1.FSUPPLIERID, 0 FPURCHASEORGID,T2.FMATERIALID,T1.FBILLNO,T2.FSEQ,T1.FDATE,'A' FPAYABLECLOSESTATUS,   ");
                sb.AppendFormat("  null FPAYABLECLOSEDATE,T2.FDESTSTOCKID FSTOCKID,T2.FDESTSTOCKLOCID FSTOCKLOCID,T2.FDESTLOT FLOT,T2.FMTONO,T2.FBOMID,T2.FAUXPROPID,T1.FBILLTYPEID,isnull(T2.FBASEQTY, 0) FQTY, ");
                sb.AppendFormat("  T2.FBASEUNITID,isnull(T3.FPRICE,0)FPRICE,isnull(T3.FAMOUNT_LC,0) FAMOUNT,T2.FOWNERTYPEID,T2.FOWNERID, T2.FDESTSTOCKSTATUSID FSTOCKSTATUSID,T1.FSTOCKORGID ");
                sb.AppendFormat("  from {0} T1 ", "T_STK_STKTRANSFERIN");
                sb.AppendFormat("  inner join {0} T2 on T1.FID = T2.FID ", "T_STK_STKTRANSFERINENTRY");
                sb.AppendFormat("  left join  {0} T3 on T2.FENTRYID = T3.FENTRYID and FDIMENSIONID = {1} ", "T_STK_STKTRANSFERINENTRY_C", this.DimeId);
                sb.AppendFormat("  where T1.FDOCUMENTSTATUS = 'C' and T1.FTRANSFERDIRECT = 'GENERAL' and T1.FOBJECTTYPEID = 'STK_TRANSFERIN' and T1.FBIZTYPE<>'VMI' ");
                // Keeps transfers into an owner in the scope whose sending owner is neither in the
                // scope nor the accounting org, so moves inside the scope are left out.
                sb.AppendFormat("  and T2.FOWNERID in ({0}) and T2.FOWNEROUTID not in ({1}) ", string.Join(",", orgIdList), string.Join(",", stockOrgIdList));
                sb.AppendFormat("  union all ");
                sb.AppendFormat(" select  T1.FOBJECTTYPEID,T1.FID,T2.FENTRYID,N' ' FPOORDERNO,T1.FSUPPLIERID, 0 FPURCHASEORGID,T2.FMATERIALID,T1.FBILLNO,T2.FSEQ,T1.FDATE,'A' FPAYABLECLOSESTATUS,   ");
                // Return-direction transfer-out lines use the source-side stock and are negated
                // like purchase returns.
                sb.AppendFormat("  null FPAYABLECLOSEDATE,T2.FSRCSTOCKID FSTOCKID,T2.FSRCSTOCKLOCID FSTOCKLOCID,T2.FLOT,T2.FMTONO,T2.FBOMID,T2.FAUXPROPID,T1.FBILLTYPEID,-1*isnull(T2.FBASEQTY, 0) FQTY, ");
                sb.AppendFormat("  T2.FBASEUNITID,isnull(T3.FPRICE,0)FPRICE,-1*isnull(T3.FAMOUNT_LC,0) FAMOUNT,T2.FOWNERTYPEID,T2.FOWNERID,T2.FSRCSTOCKSTATUSID FSTOCKSTATUSID,T1.FSTOCKORGID ");
                sb.AppendFormat("  from {0} T1 ", "T_STK_STKTRANSFEROUT");
                sb.AppendFormat("  inner join {0} T2 on T1.FID = T2.FID ", "T_STK_STKTRANSFEROUTENTRY");
                sb.AppendFormat("  left  join  {0} T3 on T2.FENTRYID = T3.FENTRYID and FDIMENSIONID = {1} ", "T_STK_STKTRANSFEROUTENTRY_C", this.DimeId);
                sb.AppendFormat("  where T1.FDOCUMENTSTATUS = 'C' and T1.FTRANSFERDIRECT = 'RETURN' and T1.FBIZTYPE<>'VMI' ");
                // Mirror of the transfer-in rule: owner in the scope, receiving owner outside the
                // scope and not the accounting org.
                sb.AppendFormat("  and T2.FOWNERID in ({0}) and T2.FOWNERINID not in ({1}) ", string.Join(",", orgIdList), string.Join(",", stockOrgIdList));
                sb.AppendFormat("  union all ");
                // Property conversion lines get a fixed form id, auxiliary property 0 and the
                // header settlement org as owner.
                sb.AppendFormat("  select 'PUR_PropertyConvert',T1.FID,T2.FENTRYID,N' ' as FORDERNO,T1.FSUPPLIERID,T1.FPURCHASEORGID,T2.FMATERIALID,T1.FBILLNO,T2.FSEQ,T1.FDATE,T2.FPAYABLECLOSESTATUS,T2.FPAYABLECLOSEDATE,");
                sb.AppendFormat("   T2.FSTOCKID,T2.FSTOCKLOCID,T2.FLOT,T2.FMTONO,T2.FBOMID,0 FAUXPROPID,T1.FBILLTYPEID,Isnull(T2.FBASEUNITQTY, 0) FQTY, ");
                sb.AppendFormat("   T2.FBASEUNITID,Isnull(T3.FPRICE, 0) FPRICE, Isnull(T3.FAMOUNT_LC , 0) FAMOUNT,T2.FOWNERTYPEID,T1.FSETTLEORGID FOWNERID,T2.FSTOCKSTATUSID, T1.FSTOCKORGID ");
                sb.AppendFormat("   from {0} T1 ", "T_PUR_PROPERTYCONVERT");
                sb.AppendFormat("   inner join {0} T2 on T1.FID = T2.FID ", "T_PUR_PROPERTYENTRY");
                sb.AppendFormat("   left join {0} T3 on T2.FENTRYID = T3.FENTRYID and FDIMENSIONID = {1} ", "T_PUR_PROPERTYENTRY_C", this.DimeId);
                sb.AppendFormat("   where T1.FDOCUMENTSTATUS='C' and T2.FOWNERTYPEID = 'BD_OwnerOrg' and T1.FSETTLEORGID in ({0}) ", string.Join(",", orgIdList));
                sb.AppendFormat("  union all ");
                sb.AppendFormat("  select T1.FOBJECTTYPEID,T1.FID,T2.FENTRYID,N' ' as FORDERNO,T1.FSUPPLIERID,T1.FPURCHASEORGID,T2.FMATERIALID,T1.FBILLNO,T2.FSEQ,T1.FDATE,T5.FPAYABLECLOSESTATUS,T5.FPAYABLECLOSEDATE,T2.FSTOCKID,T2.FSTOCKLOCID,T2.FLOT, ");
                // Opening inbound lines: price is the local amount over base quantity rounded to
                // priceDigit, or 0 at zero quantity, e.g. 900 over 3 gives 300. The amount comes
                // from the _F table by inner join, not from a dimension cost row.
                sb.AppendFormat("   T2.FMTONO,T2.FBOMID,T2.FAUXPROPID,T1.FBILLTYPEID, Isnull(T2.FBASEUNITQTY, 0) FQTY,T2.FBASEUNITID,case T2.FBASEUNITQTY when 0 then 0 else Round(T3.FAMOUNT_LC / T2.FBASEUNITQTY, {0}) end FPRICE, ", this.priceDigit);
                sb.AppendFormat("   T3.FAMOUNT_LC FAMOUNT,T2.FOWNERTYPEID,T4.FSETTLEORGID FOWNERID,T2.FSTOCKSTATUSID,T1.FSTOCKORGID ");
                sb.AppendFormat("   from {0} T1 ", "T_STK_INITINSTOCK");
                sb.AppendFormat("   inner join {0} T2 on T1.FID = T2.FID ", "T_STK_INITINSTOCKENTRY");
                sb.AppendFormat("   inner join T_STK_INITINSTOCKENTRY_F T3 on T2.FENTRYID = T3.FENTRYID  ");
                sb.AppendFormat("   inner join T_STK_INITINSTOCKFIN T4  on T1.FID = T4.FID  ");
                sb.AppendFormat("   inner join T_STK_INITINSTOCKENTRY_I T5 on T2.FENTRYID = T5.FENTRYID  ");
                // Opening documents are limited to CG and WW, without DRPSALE.
                sb.AppendFormat("   where T1.FDOCUMENTSTATUS='C' and T1.FBUSINESSTYPE in ( 'CG', 'WW' ) ");
                sb.AppendFormat("   and T2.FOWNERTYPEID = 'BD_OwnerOrg' and T4.FSETTLEORGID in ({0}) ", string.Join(",", orgIdList));
                sb.AppendFormat("  union all ");
                sb.AppendFormat("  select T1.FOBJECTTYPEID,T1.FID,T2.FENTRYID,N' ' as FORDERNO,T1.FSUPPLIERID,T1.FPURCHASEORGID,T2.FMATERIALID,T1.FBILLNO,T2.FSEQ,T1.FDATE,T5.FPAYABLECLOSESTATUS,T5.FPAYABLECLOSEDATE,T2.FSTOCKID, ");
                // Opening returns use the same derivation as opening inbound lines, with quantity
                // and amount negated.
                sb.AppendFormat("   T2.FSTOCKLOCID,T2.FLOT,T2.FMTONO,T2.FBOMID,T2.FAUXPROPID,T1.FBILLTYPEID, -1*Isnull(T2.FBASEUNITQTY, 0) FQTY,T2.FBASEUNITID, case T2.FBASEUNITQTY when 0 then 0 else ");
                sb.AppendFormat("   Round(T3.FAMOUNT_LC / T2.FBASEUNITQTY, {0}) end FPRICE,-1*T3.FAMOUNT_LC FAMOUNT,T2.FOWNERTYPEID,T4.FSETTLEORGID FOWNERID,T2.FSTOCKSTATUSID, T1.FSTOCKORGID ", this.priceDigit);
                sb.AppendFormat("   from {0} T1 ", "T_PUR_INITMRS");
                sb.AppendFormat("   inner join {0} T2 on T1.FID = T2.FID ", "T_PUR_INITMRSENTRY");
                sb.AppendFormat("   inner join T_PUR_INITMRSENTRY_F T3 on T2.FENTRYID = T3.FENTRYID  ");
                sb.AppendFormat("   inner join T_PUR_INITMRSFIN T4  on T1.FID = T4.FID  ");
                sb.AppendFormat("   inner join T_PUR_INITMRSENTRY_I T5 on T2.FENTRYID = T5.FENTRYID  ");
                sb.AppendFormat("   where T1.FDOCUMENTSTATUS='C' and T1.FBUSINESSTYPE in ( 'CG', 'WW' ) ");
                sb.AppendFormat("   and T2.FOWNERTYPEID = 'BD_OwnerOrg' and T4.FSETTLEORGID in ({0}) ) T ", string.Join(",", orgIdList));

                // The material must exist (inner join); the specification comes from the user's
                // locale and falls back to a blank.
                sb.AppendFormat("  inner join {0} MAT on T.FMATERIALID = MAT.FMATERIALID ", "t_bd_Material");
                sb.AppendFormat("  left  join {0} matL on matL.FMATERIALID= MAT.FMATERIALID and matL.FLOCALEID='{1}'", "t_bd_Material_l", base.Context.UserLocale.LCID);

                // The appended text supplies the MATBASE alias that the select list, the property
                // filter below and GetStockFilterSQL all reference.
                sb.Append(CommonFunction.GetMatertypeSqlByAcctgOrgId(base.Context, acctOrgId, "MAT", "MATBASE", new List<string>() {"FERPCLSID"}));

                // Lines whose status has no T_BD_STOCKSTATUS row are dropped by this inner join,
                // and those with FTYPE '8' by the where clause.
                sb.AppendFormat("  inner join {0} STA on STA.FSTOCKSTATUSID=T.FSTOCKSTATUSID ", "T_BD_STOCKSTATUS");
                sb.AppendFormat("  LEFT  JOIN {0} ORG ON ORG.FORGID=T.FSTOCKORGID ", "T_ORG_ORGANIZATIONS");
                sb.AppendFormat(" where STA.FTYPE<>'8' and {0} ", CommonFunction.GetMaterialPropertyFilter("MATBASE", "FERPCLSID"));
                // GetStockFilterSQL must run before the execute on the next line: it clears and
                // refills custParam, whose parameter names this text uses.
                sb.AppendLine(this.GetStockFilterSQL(filter));
                FINDBUtils.ExecuteWithTime(base.Context, sb.ToString(), this.custParam);

                // Called after the insert and before the merges that join heavily on this table.
                CommonFunction.GetAnalyzeTableStat(base.Context, tempTableName);

                // sb is reused for the merge. GetInitEstimateCost may empty the table and call
                // BuildTempTable again before the merge below runs.
                sb.Clear();
                GetInitEstimateCost(tempTableName, filter, startDate);

                // The policy decides which amount columns count as matched and adjusted gross: the
                // tax-inclusive ones when cost is calculated by taxed amount, otherwise the
                // non-tax ones.
                var isTaxAmountCost = CommonFunction.IsAcctPolicyCostCalByTaxAmount(base.Context, acctPolicyId);
                var hookGrossAmount = isTaxAmountCost ? "FHOOKAPALLAMOUNTFOR" : "FHOOKINVOICEAMOUNTFOR";
                var adjustGrossAmount = isTaxAmountCost ? "FAPINTAXAMOUNTLC" : "FAPAMOUNTLC";

                // The merge sums seven kinds of match per (FBILLENTRYID, FBILLFORMID) and writes
                // the totals into the matched and adjustment columns.
                sb.AppendFormat(" merge into {0} T0 using ( ", tempTableName);
                sb.AppendFormat(" select FBILLENTRYID,FBILLFORMID,sum(FHOOKQTY)FHOOKQTY,sum(FHOOKCGAMOUNT)FHOOKCGAMOUNT,sum(FHOOKFYAMOUNT)FHOOKFYAMOUNT,Sum(FADJAMOUNT)FADJAMOUNT from ");
                //发票
                sb.AppendFormat(" (select T1.FBILLENTRYID, T1.FBILLFORMID,Isnull(T5.FHOOKQTY,0) as FHOOKQTY  ,case when T2.FHOOKTYPE in ('3','7') then 0 else round(T3.{1} * T2.FINVEXCHANGERATE,{0}) end FHookCGAMOUNT, ", this.amountDigit, hookGrossAmount);
                sb.AppendFormat("  case when T2.FHOOKTYPE in ('3','7') then round(T3.{1} * T2.FINVEXCHANGERATE,{0}) else 0 end FHookFYAMOUNT,Isnull(ADJ.FADJUSTMENTAMOUNT, 0) as FADJAMOUNT ", this.amountDigit, hookGrossAmount);
                sb.AppendFormat("   from {0} T1 ", tempTableName);
                sb.AppendFormat("   inner join {0} T2 on T2.FBILLTYPEID = T1.FBILLTYPEID  and T1.FBILLENTRYID = T2.FHOOKEDBILLENTRYID ", "T_HS_PURHOOKLOGENTRY");
                sb.AppendFormat("   inner join {0} T3 on T3.FENTRYID = T2.FENTRYID ", "T_HS_PURHOOKLOGDETAIL");
                // T5 is another row of the same hook log, tied to the detail's source entry and
                // tagged '0'; its quantity and bill number are the ones counted for this line.
                sb.AppendFormat("   inner join {0} T5 on T2.FID = T5.FID and T3.FSRCBILLENTRYID = T5.FHOOKEDBILLENTRYID and T5.FIBTAG = '0' ", "T_HS_PURHOOKLOGENTRY");
                sb.AppendFormat("   left join {0} PAYE on T3.FSRCBILLENTRYID=PAYE.FENTRYID ", "T_AP_PAYABLEENTRY");
                // ADJ brings in adjustments on the same line, bill type and invoice line; PAYE
                // supplies that invoice line's sequence for the match.
                sb.AppendFormat("   left join ({0}) ADJ ", this.GetAdjustSql(acctSysId, acctOrgId, acctPolicyId, endDate));
                sb.AppendFormat("   on (ADJ.FSRCENTRYID = T1.FBILLENTRYID  and ADJ.FSRCBILLTYPEID = T1.FBILLTYPEID  and ADJ.FINVOICEBILLNO = T5.FHOOKEDBILLNO and ADJ.FINVOICESEQ=PAYE.FSEQ) ");
                sb.AppendFormat("   inner join {0} T6 on T2.FID = T6.FID ", "T_HS_PURHOOKLOG");

                // A match counts only when the later of the two finance dates is before endDate:
                // T5 in the period with T2 earlier meets the first test, and T2 in the period with
                // T5 earlier meets the second.
                sb.AppendFormat(" where ((T5.FBILLFINDATE>=T2.FBILLFINDATE and T5.FBILLFINDATE<{0}) or (T5.FBILLFINDATE<T2.FBILLFINDATE and T2.FBILLFINDATE<{0})) ", endDate);
                // GetHookFilterSQL returns empty text here and clears custParam, so the merge runs
                // with no parameters.
                sb.AppendFormat(this.GetHookFilterSQL(filter));

                //补充入库的
                sb.AppendFormat(" union all ");
                // Allocation entries between orgs add the chosen gross amount column to
                // FHOOKFYAMOUNT, with no matched quantity.
                sb.AppendFormat(" select T1.FBILLENTRYID, T1.FBILLFORMID,0 as FHOOKQTY,0 FHookCGAMOUNT,{0} FHookFYAMOUNT,Isnull(ADJ.FADJUSTMENTAMOUNT, 0) as FADJAMOUNT ", adjustGrossAmount);
                sb.AppendFormat("   from {0} T1 ", tempTableName);
                sb.AppendFormat("   inner join {0} T2 on T2.FBILLFORMID = T1.FBILLFORMID  and T1.FBILLENTRYID = T2.FSTOCKENTRYID ", "T_HS_INTERORGALLOCAENTRY");
                sb.AppendFormat("   left join ({0}) ADJ ", this.GetAdjustSql(acctSysId, acctOrgId, acctPolicyId, endDate));
                sb.AppendFormat("   on (ADJ.FSRCENTRYID = T1.FBILLENTRYID  and ADJ.FSRCBILLTYPEID = T1.FBILLTYPEID  and ADJ.FINVOICEBILLNO = T2.FAPBILLNO and ADJ.FINVOICESEQ=T2.FAPBILLSEQ) ");
                // The same later-of-two-dates rule, applied to the payable date and the stock
                // date.
                sb.AppendFormat(" where ((T2.FAPDATE>=T2.FSTOCKDATE and T2.FAPDATE<{0}) or (T2.FAPDATE<T2.FSTOCKDATE and T2.FSTOCKDATE<{0})) ", endDate);

                //调整的
                sb.AppendFormat(" union all ");
                // Adjustment bills of business type '7' with forbid status 'A', in the same scope
                // and dated before endDate, count only as adjustment.
                sb.AppendFormat("   select T1.FBILLENTRYID,T1.FBILLFORMID,0 FHOOKQTY,0 FHOOKCGAMOUNT,0 as FHOOKFYAMOUNT,Isnull(T2.FADJUSTMENTAMOUNT, 0) FADJAMOUNT ", this.amountDigit, hookGrossAmount);
                sb.AppendFormat("   from {0} T1 ", tempTableName);
                sb.AppendFormat("   inner join {0} T2 on T2.FSRCENTRYID = T1.FBILLENTRYID and T2.FSRCBILLTYPEID=T1.FBILLTYPEID ", "T_HS_AdjustmentBillEntry");
                sb.AppendFormat("   inner join {0} T3 on T3.FID=T2.FID ", "T_HS_AdjustmentBill");
                sb.AppendFormat("    where T3.FBUSINESSTYPE='7' and T3.FFORBIDSTATUS ='A' and T3.FACCTGSYSTEMID={0} AND T3.FACCTORGID={1} and T3.FACCTPOLICYID={2} and T3.FDATE<{3} ", acctSysId, acctOrgId, acctPolicyId, endDate);

                //出库应付
                sb.AppendFormat(" union all ");
                // Payables linked to opening documents count their base quantity, and either the
                // tax-inclusive or the non-tax amount according to the payable's tax-in-cost flag,
                // as matched.
                sb.AppendFormat("  select T1.FBILLENTRYID,T1.FBILLFORMID,T2.FBASICUNITQTY FHOOKQTY,case T3.FISTAXINCOST when '1' then T2.FALLAMOUNT else T2.FNOTAXAMOUNT end FHOOKCGAMOUNT, ");
                sb.AppendFormat("   0 as FHOOKFYAMOUNT,Isnull(ADJ.FADJUSTMENTAMOUNT, 0) FADJAMOUNT ");
                sb.AppendFormat("   from {0} T1 ", tempTableName);
                sb.AppendFormat("   inner join {0} T6 on ( T6.FSID = T1.FBILLENTRYID ) ", "T_AP_PAYABLE_LK");
                // Limits the link rows to those whose source table belongs to one of the two
                // opening forms.
                sb.AppendFormat("   inner join {0} BF on T6.FSTABLENAME=BF.FTABLENUMBER and BF.FFORMID in ('STK_InitInStock','PUR_InitMRS') ", "T_BF_TABLEDEFINE");
                sb.AppendFormat("   inner join {0} T2 on ( T2.FENTRYID = T6.FENTRYID and T2.FSOURCETYPE = T1.FBILLFORMID) ", "T_AP_PAYABLEENTRY");
                sb.AppendFormat("   inner join {0} T3 on T2.FID=T3.FID ", "T_AP_PAYABLE");
                sb.AppendFormat("   left join ({0}) ADJ ", this.GetAdjustSql(acctSysId, acctOrgId, acctPolicyId, endDate));
                sb.AppendFormat("   on (ADJ.FSRCENTRYID = T1.FBILLENTRYID and ADJ.FSRCBILLTYPEID=T1.FBILLTYPEID and ADJ.FINVOICEBILLNO =T3.FBILLNO and ADJ.FINVOICESEQ=T2.FSEQ ) ");
                // Only payables with status 'C' dated before endDate, and only opening-document
                // lines, are counted.
                sb.AppendFormat("   where T3.FDOCUMENTSTATUS='C' and T3.FDATE<{0} and T1.FBILLFORMID in ('{1}','{2}') ", endDate, "STK_InitInStock", "PUR_InitMRS");

                //单据本身的相关调整
                sb.AppendFormat(" union all ");
                // Adjustments on payables with FBYVERIFY '1' or '2' for opening documents add the
                // same value to matched amount and to adjustment, so they leave FUNHOOKAMOUNT
                // unchanged.
                sb.AppendFormat("   select T1.FBILLENTRYID,T1.FBILLFORMID,0 FHOOKQTY,Isnull(T4.FADJUSTMENTAMOUNT, 0) FHOOKCGAMOUNT,0 as FHOOKFYAMOUNT,Isnull(T4.FADJUSTMENTAMOUNT, 0) FADJAMOUNT ", hookGrossAmount);
                sb.AppendFormat("   from {0} T1 ", tempTableName);
                sb.AppendFormat("   inner join {0} T4 on T4.FSRCENTRYID = T1.FBILLENTRYID and T4.FSRCBILLTYPEID=T1.FBILLTYPEID ", "T_HS_AdjustmentBillEntry");
                sb.AppendFormat("   inner join {0} T3 on T4.FINVOICEBILLNO = T3.FBILLNO and T3.FBYVERIFY in ('1','2') ", "T_AP_PAYABLE");
                sb.AppendFormat("   inner join {0} T2 on T2.FID = T3.FID AND T4.FINVOICESEQ = t2.FSEQ ", "T_AP_PAYABLEENTRY");
                sb.AppendFormat("   inner join {0} T5 on T5.FID=T4.FID ", "T_HS_AdjustmentBill");
                sb.AppendFormat("   where T3.FDOCUMENTSTATUS='C' and T3.FDATE<{0} and T1.FBILLFORMID in ('{1}','{2}') ", endDate, "STK_InitInStock", "PUR_InitMRS");
                sb.AppendFormat("  and T5.FBUSINESSTYPE<>'7' and T5.FDOCUMENTSTATUS='C' and T5.FACCTGSYSTEMID={0} AND T5.FACCTORGID={1} and T5.FACCTPOLICYID={2} and T5.FDATE<{3} ", acctSysId, acctOrgId, acctPolicyId, endDate);

                //直接采购入库应付
                sb.AppendFormat(" union all ");
                // Payables made from IOS settlement details whose source is this line count as
                // matched, with the same tax-in-cost choice of amount.
                sb.AppendFormat("   select T1.FBILLENTRYID,T1.FBILLFORMID,T2.FBASICUNITQTY FHOOKQTY,case T3.FISTAXINCOST when '1' then T2.FALLAMOUNT else T2.FNOTAXAMOUNT end FHOOKCGAMOUNT, ");
                sb.AppendFormat("   0 as FHOOKFYAMOUNT,Isnull(ADJ.FADJUSTMENTAMOUNT, 0) FADJAMOUNT ");
                sb.AppendFormat("   from {0} T1 ", tempTableName);
                sb.AppendFormat("   inner join {0} T7 on ( T7.FSRCENTRYID = T1.FBILLENTRYID and T7.FSRCFORMID = T1.FBILLFORMID ) ", "T_IOS_APSettlementDetail");
                sb.AppendFormat("   inner join {0} T8 on ( T8.FID = T7.FID ) ", "T_IOS_APSettlement");
                sb.AppendFormat("   inner join {0} T6 on T6.FSID = T7.FDETAILID ", "T_AP_PAYABLE_LK");
                sb.AppendFormat("   inner join {0} BF on T6.FSTABLENAME=BF.FTABLENUMBER and BF.FFORMID='IOS_APSettlement' ", "T_BF_TABLEDEFINE");
                sb.AppendFormat("   inner join {0} T2 on ( T2.FENTRYID = T6.FENTRYID and T2.FSOURCETYPE = T8.FFORMID ) ", "T_AP_PAYABLEENTRY");
                sb.AppendFormat("   inner join {0} T3 on T2.FID=T3.FID ", "T_AP_PAYABLE");
                sb.AppendFormat("   left join ({0}) ADJ ", this.GetAdjustSql(acctSysId, acctOrgId, acctPolicyId, endDate));
                sb.AppendFormat("   on (ADJ.FSRCENTRYID = T1.FBILLENTRYID and ADJ.FSRCBILLTYPEID=T1.FBILLTYPEID and ADJ.FINVOICEBILLNO =T3.FBILLNO and ADJ.FINVOICESEQ=T2.FSEQ ) ");
                // Scoped by the settlement's accounting system and org as well as the payable's
                // status and date.
                sb.AppendFormat("   where T3.FDOCUMENTSTATUS='C' and T3.FDATE<{0} and T8.FACCTSYSTEMID = {1} and T8.FACCTORGID = {2} ", endDate, acctSysId, acctOrgId);

                //全额暂估的调整
                sb.AppendFormat(" union all ");
                // Same rule as the opening-document adjustment branch, but for any form and with
                // the payable limited to the accounting system; it also cancels out in
                // FUNHOOKAMOUNT.
                sb.AppendFormat("   select T1.FBILLENTRYID,T1.FBILLFORMID,0 FHOOKQTY,Isnull(T4.FADJUSTMENTAMOUNT, 0) FHOOKCGAMOUNT,0 as FHOOKFYAMOUNT,Isnull(T4.FADJUSTMENTAMOUNT, 0) FADJAMOUNT ", this.amountDigit, hookGrossAmount);
                sb.AppendFormat("   from {0} T1 ", tempTableName);
                sb.AppendFormat("   inner join {0} T4 on T4.FSRCENTRYID = T1.FBILLENTRYID and T4.FSRCBILLTYPEID=T1.FBILLTYPEID ", "T_HS_AdjustmentBillEntry");
                sb.AppendFormat("   inner join {0} T3 on T4.FINVOICEBILLNO = T3.FBILLNO and T3.FBYVERIFY in ('1','2') and T3.FACCOUNTSYSTEM = {1} ", "T_AP_PAYABLE", acctSysId);
                sb.AppendFormat("   inner join {0} T2 on T2.FID = T3.FID AND T4.FINVOICESEQ = t2.FSEQ ", "T_AP_PAYABLEENTRY");
                sb.AppendFormat("   inner join {0} T5 on T5.FID=T4.FID ", "T_HS_AdjustmentBill");
                sb.AppendFormat("  where T3.FDOCUMENTSTATUS='C' and T3.FDATE<{0} ", endDate);
                sb.AppendFormat("  and T5.FBUSINESSTYPE<>'7' and T5.FDOCUMENTSTATUS='C' and T5.FACCTGSYSTEMID={0} AND T5.FACCTORGID={1} and T5.FACCTPOLICYID={2} and T5.FDATE<{3} ) TN ", acctSysId, acctOrgId, acctPolicyId, endDate);

                // Sums per line and form; only matched rows are updated, so lines with no match
                // keep the zero defaults.
                sb.AppendFormat(" group by FBILLENTRYID,FBILLFORMID ) T ", tempTableName);
                sb.AppendFormat(" on (T0.FBILLENTRYID=T.FBILLENTRYID and T0.FBILLFORMID=T.FBILLFORMID ) ");
                sb.AppendFormat(" when matched then update set ");
                // Values are set rather than added, so running the merge again on the same rows
                // gives the same totals.
                sb.AppendFormat("   T0.FHOOKQTY = T.FHOOKQTY,T0.FHOOKCGAMOUNT = T.FHOOKCGAMOUNT,T0.FHOOKFYAMOUNT = T.FHOOKFYAMOUNT,T0.FADJAMOUNT = T.FADJAMOUNT ");

                FINDBUtils.ExecuteWithTime(base.Context, sb.ToString(), this.custParam);

                //处理组织间结转单重复存在于T_HS_INTERORGALLOCAENTRY问题
                this.SetHookAmountInOrgTrans(tempTableName);

                // SetHookAmountInOrgTrans has just replaced matched values for some inbound lines;
                // the update below must follow it because it derives the unmatched figures from
                // FHOOKQTY and the matched amounts.
                sb.Clear();
                // Derived columns. Amount is the estimate plus adjustments, and unmatched amount
                // is that amount minus both matched parts. For example, 1000 + 50 − 600 − 30 gives
                // 420. FQTY is the divisor; a zero quantity gives a price of 0.
                sb.AppendFormat(" update {0} set FAMOUNT = FESTIMATEAMOUNT + FADJAMOUNT,FPRICE = case FQTY when 0 then 0 else round((FESTIMATEAMOUNT + FADJAMOUNT)/FQTY,{1}) end, ", tempTableName, this.priceDigit);
                // FHOOKAMOUNT is the sum of both matched parts, e.g. 200 + 15 gives 215;
                // FUNHOOKQTY can be negative for returns, e.g. -5 - 0 gives -5.
                sb.AppendFormat(" FUNHOOKQTY = FQTY - FHOOKQTY,FUNHOOKAMOUNT = FESTIMATEAMOUNT + FADJAMOUNT - FHOOKCGAMOUNT - FHOOKFYAMOUNT,FHOOKAMOUNT = FHOOKCGAMOUNT + FHOOKFYAMOUNT ");

                FINDBUtils.ExecuteWithTime(base.Context, sb.ToString(), this.custParam);
            }
        }

        /// <summary>
        /// 获取单据数据
        /// </summary>
        protected virtual string GetStockFilterSQL(IRptParams filter)
        {
            // Builds the extra where conditions for the main insert and rebuilds custParam from
            // empty on each call, so values from an earlier call are dropped.
            DynamicObject queryHeader = filter.FilterParameter.CustomFilter;
            StringBuilder strSql = new StringBuilder();
            custParam.Clear();
            var date = Convert.ToDateTime(queryHeader["STOCKBILLDATE"]);
            // The document date range is half-open: begin inclusive and end plus one day
            // exclusive, so the whole end day is included.
            custParam.Add(new SqlParam("@BEGINSTOCKBILLDATE", KDDbType.Date, queryHeader["StockBillDate"]));
            strSql.AppendLine($" and T.FDate>=@BEGINSTOCKBILLDATE ");
            var endDate = Convert.ToDateTime(queryHeader["ENDSTOCKBILLDATE"]).AddDays(1);
            custParam.Add(new SqlParam("@ENDSTOCKBILLDATE", KDDbType.Date, Convert.ToDateTime(queryHeader["ENDSTOCKBILLDATE"]).AddDays(1)));
            strSql.AppendLine($" and  T.FDate<@ENDSTOCKBILLDATE ");

            // Each optional bound is added only when its field is set, where id 0 or empty text
            // means no bound. Material bounds compare numbers as text ranges.
            if (Convert.ToInt64(queryHeader["MATERIALID_Id"]) != 0)
            {
                custParam.Add(new SqlParam("@BEGINMATERIAL", KDDbType.String, ((DynamicObject)queryHeader["MATERIALID"])["Number"]));
                strSql.AppendLine($" and  MAT.FNUMBER>=@BEGINMATERIAL ");
            }
            if (Convert.ToInt64(queryHeader["ENDMATERIALID_Id"]) != 0)
            {
                custParam.Add(new SqlParam("@ENDMATERIAL", KDDbType.String,((DynamicObject) queryHeader["ENDMATERIALID"])["Number"]));
                strSql.AppendLine($" and  MAT.FNumber<=@ENDMATERIAL ");
            }
            // Bill number bounds are inclusive text comparisons on the document number.
            if (!string.IsNullOrEmpty(Convert.ToString(queryHeader["StockBILLNO"])))
            {
                custParam.Add(new SqlParam("@BEGINStockBILLNO", KDDbType.String, queryHeader["StockBILLNO"]));
                strSql.AppendLine($" and T.FBILLNO>=@BEGINStockBILLNO ");
            }
            if (!string.IsNullOrEmpty(Convert.ToString(queryHeader["ENDStockBILLNO"])))
            {
                custParam.Add(new SqlParam("@ENDStockBILLNO", KDDbType.String, queryHeader["ENDStockBILLNO"]));
                strSql.AppendLine($" and T.FBILLNO<=@ENDStockBILLNO ");
            }
            if (Convert.ToInt64(queryHeader["SupplierId_Id"]) != 0)
            {
                custParam.Add(new SqlParam("@SupplierId", KDDbType.Int32, queryHeader["SupplierId_Id"]));
                strSql.AppendLine($" and  T.FSupplierId= @SupplierId ");
            }

            // Stock org bounds compare ORG.FNumber; ORG is a left join, so a line with no org
            // fails either bound once it is set.
            if (Convert.ToInt64(queryHeader["FSTOCKORGSTARTID_Id"]) != 0)
            {
                custParam.Add(new SqlParam("@STOCKORGSTARTID", KDDbType.String, ((DynamicObject)queryHeader["FSTOCKORGSTARTID"])["Number"]));
                strSql.AppendLine($" and  ORG.FNumber>=@STOCKORGSTARTID ");
            }

            if (Convert.ToInt64(queryHeader["FSTOCKORGENDID_Id"]) != 0)
            {
                custParam.Add(new SqlParam("@STOCKORGENDID", KDDbType.String, ((DynamicObject)queryHeader["FSTOCKORGENDID"])["Number"]));
                strSql.AppendLine($" and  ORG.FNumber<=@STOCKORGENDID ");
            }

            // Category match on MATBASE, the alias supplied by the appended material-type SQL.
            if (Convert.ToInt64(queryHeader["MATERTYPEID_ID"]) != 0)
            {
                custParam.Add(new SqlParam("@MATERTYPEID", KDDbType.Int32, queryHeader["MATERTYPEID_ID"]));
                strSql.AppendLine($" and MATBASE.FCATEGORYID = @MATERTYPEID ");
            }
            return strSql.ToString();
        }

        /// <summary>
        /// 获取单据数据
        /// </summary>
        protected virtual string GetHookFilterSQL(IRptParams filter)
        {
            // Returns no conditions and empties custParam; a subclass override's text is appended
            // after the invoice branch's date test, and its parameters must go into custParam for
            // the merge to use them.
            var strSql = new StringBuilder();
            this.custParam.Clear();
            return strSql.ToString();
        }

        /// <summary>
        /// 转移至报表临时表
        /// </summary>
        private void TransferToRptTempTable(string tableName, string tempTableName, IRptParams filter)
        {
            // Fills the text columns FAUXPROP and FSTOCKLOC in the temp table from their id
            // columns before the copy.
            FlexParameters flexValue = new FlexParameters("", 1);
            CommonFunction.GetAuxPropShowValueUseCache(this.Context, flexValue, tempTableName, "FAUXPROPID", "FAUXPROP");

            FlexParameters flexValue2 = new FlexParameters("", 2);
            CommonFunction.GetFlexShowName(this.Context, flexValue2, tempTableName, "FSTOCKLOCID", "FSTOCKLOC");

            // Without a user sort, rows are ordered by bill number then line sequence; the sort
            // text goes into KSQL_SEQ to build the row number column.
            var sortString = string.IsNullOrWhiteSpace(filter.FilterParameter.SortString) ? "FSTOCKBILLNO asc,FSTOCKBILLSEQ asc" : filter.FilterParameter.SortString;
            string addColum = string.Format(KSQL_SEQ, sortString);

            StringBuilder sbSql = new StringBuilder();
            // select ... into creates tableName from the result, with the row number column
            // appended to the projected columns.
            sbSql.AppendFormat(" select T.*,{0} into {1} from ( ", addColum, tableName);

            sbSql.AppendFormat(" select T0.FBILLFORMID,T0.FBILLID,T0.FBILLENTRYID,T0.FORDERNO,T0.FSUPPLIERID,isnull(T7.FNAME,N' ') as FSTOCKORGNAME,isnull(T6.FNAME,N' ') as FPURCHASEORGID, ");
            sbSql.AppendFormat(" isnull(T3.FNUMBER,N' ') as FSUPPLIERNUMBER,isnull(T2.FNAME,N' ') as FSUPPLIERNAME,T0.FMATERIALID,T0.FMATERIALNUMBER,isnull(T1.FNAME,N' ') as FMATERIALNAME,");
            sbSql.AppendFormat(" T0.FMATERTYPEID,isnull(T15.FNAME,N' ') FMATERTYPE,isnull(matgruopL.FNAME,N' ') as FMATERIALGROUP,T0.FSTOCKBILLNO,T0.FSTOCKBILLSEQ,T0.FSTOCKBILLDATE,");
            // The stored payable close code is exposed as FPAYABLECLOSEID, while the caption
            // looked up below is returned as FPAYABLECLOSE.
            sbSql.AppendFormat(" T0.FPAYABLECLOSE FPAYABLECLOSEID,T0.FPAYABLECLOSEDATE,T0.FSTOCKORGID,T0.FOWNERID,T8.FNAME as FOWNER,T0.FSTOCKID,T9.FNAME as FSTOCK,T0.FSTOCKLOCID,");
            sbSql.AppendFormat(" T0.FSTOCKLOC,T0.FSTOCKSTATUSID,T10.FNAME as FSTOCKSTATUS,T0.FSPECIFICATION,T0.FLOTID,isnull(T11.FNUMBER,N' ') as FLOT,T0.FMTONO,T0.FBOMID,");
            sbSql.AppendFormat(" isnull(T12.FNUMBER,N' ') as FBOM,T0.FAUXPROPID,T0.FAUXPROP,T0.FBILLTYPEID,isnull(T4.FNAME,N' ') as FBILLTYPENAME,T0.FQTY,isnull(T5.FNAME,N' ') as FBASEUNITID,", this.priceDigit);
            // Prices are rounded to priceDigit here; amounts and quantities are copied as stored.
            sbSql.AppendFormat(" round(T0.FESTIMATEPRICE,{0}) as FESTIMATEPRICE,T0.FESTIMATEAMOUNT,round(T0.FPRICE,{0}) as FPRICE,T0.FAMOUNT,T0.FADJAMOUNT,T0.FHOOKQTY,", this.priceDigit);
            sbSql.AppendFormat(" T0.FHOOKAMOUNT,T0.FHOOKCGAMOUNT,T0.FHOOKFYAMOUNT,T0.FUNHOOKQTY,T0.FUNHOOKAMOUNT,isnull(T14.FCAPTION,N' ') FPAYABLECLOSE ");
            sbSql.AppendFormat(" from {0} T0 ", tempTableName);
            // Every lookup is a left join, so a missing name, number or caption shows as blank or
            // null instead of dropping the row; localized names use the user's locale.
            sbSql.AppendFormat(" left join {0} T1 on T0.FMATERIALID = T1.FMATERIALID and T1.FLOCALEID = {1} ", "t_bd_Material_l", base.Context.UserLocale.LCID);
            sbSql.AppendFormat(" left join {0} T2 on T0.FSUPPLIERID = T2.FSUPPLIERID and T2.FLOCALEID = {1} ", "T_BD_SUPPLIER_L", base.Context.UserLocale.LCID);
            sbSql.AppendFormat(" left join {0} T3 on T0.FSUPPLIERID = T3.FSUPPLIERID ", "T_BD_SUPPLIER");
            sbSql.AppendFormat(" left join {0} T4 on T0.FBILLTYPEID = T4.FBILLTYPEID and T4.FLOCALEID = {1} ", "T_BAS_BILLTYPE_L", base.Context.UserLocale.LCID);
            sbSql.AppendFormat(" left join {0} T5 on T0.FBASEUNITID = T5.FUNITID and T5.FLOCALEID = {1} ", "T_BD_UNIT_L", base.Context.UserLocale.LCID);
            sbSql.AppendFormat(" left join {0} T6 on T0.FPURCHASEORGID = T6.FORGID and T6.FLOCALEID = {1} ", "T_ORG_ORGANIZATIONS_L", base.Context.UserLocale.LCID);
            sbSql.AppendFormat(" left join {0} T7 on T0.FSTOCKORGID = T7.FORGID and T7.FLOCALEID = {1} ", "T_ORG_ORGANIZATIONS_L", base.Context.UserLocale.LCID);
            sbSql.AppendFormat(" left join {0} T8 on T0.FOWNERID = T8.FORGID and T8.FLOCALEID = {1} ", "T_ORG_ORGANIZATIONS_L", base.Context.UserLocale.LCID);
            sbSql.AppendFormat(" left join {0} T9 on T0.FSTOCKID = T9.FSTOCKID and T9.FLOCALEID = {1} ", "t_BD_Stock_L", base.Context.UserLocale.LCID);
            sbSql.AppendFormat(" left join {0} T10 on T0.FSTOCKSTATUSID = T10.FSTOCKSTATUSID and T10.FLOCALEID = {1} ", "T_BD_STOCKSTATUS_L", base.Context.UserLocale.LCID);
            sbSql.AppendFormat(" left join {0} T11 on T0.FLOTID = T11.FLOTID ", "T_BD_LOTMASTER");
            sbSql.AppendFormat(" left join {0} T12 on T0.FBOMID = T12.FID ", "t_eng_bom");
            // Enum items are found by a fixed enum id and the stored code; T14 then gives the
            // caption in the user's locale.
            sbSql.AppendFormat(" left join {0} T13 on T0.FPAYABLECLOSE = T13.FVALUE and T13.FID='03489d4b-bafa-413c-bda7-530870ab0d2f' ", "T_META_FORMENUMITEM");
            sbSql.AppendFormat(" left join {0} T14 on T13.FENUMID = T14.FENUMID and T14.FLOCALEID = {1} ", "T_META_FORMENUMITEM_L", base.Context.UserLocale.LCID);
            sbSql.AppendFormat(" left join {0} T15 on T0.FMATERTYPEID = T15.FCATEGORYID and T15.FLOCALEID =  {1} ", "T_BD_MATERIALCATEGORY_L", base.Context.UserLocale.LCID);
            sbSql.AppendFormat(" left join {0} matgruopL on T0.FMATERIALGROUP=matgruopL.FID and matgruopL.FLOCALEID={1}", "T_BD_MATERIALGROUP_L", base.Context.UserLocale.LCID);

            // With this option only rows with remaining unmatched quantity are kept; negative
            // remainders from returns also pass.
            if (Convert.ToBoolean(filter.FilterParameter.CustomFilter["CHXNOCompleteHook"]))
            {
                sbSql.AppendFormat(" where T0.FUNHOOKQTY<>0 ");
            }

            // The user's filter string applies to the outer alias T, so it must use output column
            // names such as FSUPPLIERNUMBER.
            sbSql.AppendFormat(" ) T where 1= 1 ");

            if (!string.IsNullOrWhiteSpace(filter.FilterParameter.FilterString))
            {
                sbSql.AppendFormat(" and {0} ", filter.FilterParameter.FilterString);
            }
            // Runs with no parameters; all values are placed in the text.
            FINDBUtils.ExecuteWithTime(this.Context, sbSql.ToString(), null);
        }

        /// <summary>
        /// Copies cost rows of earlier-dated lines from the dimensions listed in the filter option
        /// into the current dimension DimeId, then refills the temp table when anything was copied.
        /// </summary>
        private void GetInitEstimateCost(string tempTableName, IRptParams filter, string startDate)
        {
            //查找出前单据全暂估明细成本
            filter.FilterParameter.CustomOption.TryGetValue("GetInitEstimateCost", out object initEstimateCostDims);
            // The option must hold a non-empty List<long> of dimension ids; any other value or an
            // empty list skips the copy.
            if (initEstimateCostDims is List<long> initEstimateCostDimList && initEstimateCostDimList.Count > 0)
            {
                // The option is removed before BuildTempTable is called again below, so the nested
                // call skips this block and goes no deeper.
                filter.FilterParameter.CustomOption.Remove("GetInitEstimateCost");

                StringBuilder sb = new StringBuilder();
                // Three branches read cost rows for return, inbound and property-conversion lines
                // and tag each with its cost table name; property conversions select 0 for
                // processing fee and material cost. Only lines dated before startDate with a
                // nonzero local amount qualify.
                sb.AppendFormat(" select '{0}' tableC,T3.FENTRYID,T3.FLOCALCURRID,T3.FAMOUNT_LC,T3.FPRICE,T3.FDIMENSIONID,T3.FPROCESSFEE,T3.FMATERIALCOSTS,T3.FISACCTGBILL,T3.FISSETTLE ", "T_PUR_MRBENTRY_C");
                sb.AppendFormat("   from {0} TEMP ", tempTableName);
                sb.AppendFormat("   inner join {0} T1 on TEMP.FBILLFORMID = T1.FOBJECTTYPEID and TEMP.FBILLID = T1.FID ", "T_PUR_MRB");
                sb.AppendFormat("   inner join {0} T2 on T1.FID = T2.FID and TEMP.FBILLENTRYID = T2.FENTRYID ", "T_PUR_MRBENTRY");
                sb.AppendFormat("   inner join {0} T3 on T2.FENTRYID = T3.FENTRYID and FDIMENSIONID in ({1}) ", "T_PUR_MRBENTRY_C", string.Join(",", initEstimateCostDimList));
                sb.AppendFormat("   where TEMP.FSTOCKBILLDATE<{0} and T3.FAMOUNT_LC<>0 ", startDate);
                sb.AppendFormat("  union all ");
                sb.AppendFormat("  select '{0}' tableC,T3.FENTRYID,T3.FLOCALCURRID,T3.FAMOUNT_LC,T3.FPRICE,T3.FDIMENSIONID,T3.FPROCESSFEE,T3.FMATERIALCOSTS,T3.FISACCTGBILL,T3.FISSETTLE ", "T_STK_INSTOCKENTRY_C");
                sb.AppendFormat("   from {0} TEMP ", tempTableName);
                sb.AppendFormat("   inner join {0} T1 on TEMP.FBILLFORMID = T1.FOBJECTTYPEID and TEMP.FBILLID = T1.FID ", "t_STK_InStock");
                sb.AppendFormat("   inner join {0} T2 on T1.FID = T2.FID and TEMP.FBILLENTRYID = T2.FENTRYID ", "t_STK_InStockEntry");
                sb.AppendFormat("   inner join {0} T3 on T2.FENTRYID = T3.FENTRYID and FDIMENSIONID in ({1}) ", "T_STK_INSTOCKENTRY_C", string.Join(",", initEstimateCostDimList));
                sb.AppendFormat("   where TEMP.FSTOCKBILLDATE<{0} and T3.FAMOUNT_LC<>0 ", startDate);
                sb.AppendFormat("  union all ");
                sb.AppendFormat("  select '{0}' tableC,T3.FENTRYID,T3.FLOCALCURRID,T3.FAMOUNT_LC,T3.FPRICE,T3.FDIMENSIONID,0,0,T3.FISACCTGBILL,T3.FISSETTLE ", "T_PUR_PROPERTYENTRY_C");
                sb.AppendFormat("   from {0} TEMP ", tempTableName);
                sb.AppendFormat("   inner join {0} T1 on TEMP.FBILLFORMID = 'PUR_PropertyConvert' and TEMP.FBILLID = T1.FID ", "T_PUR_PROPERTYCONVERT");
                sb.AppendFormat("   inner join {0} T2 on T1.FID = T2.FID and TEMP.FBILLENTRYID = T2.FENTRYID ", "T_PUR_PROPERTYENTRY");
                sb.AppendFormat("   inner join {0} T3 on T2.FENTRYID = T3.FENTRYID and FDIMENSIONID in ({1}) ", "T_PUR_PROPERTYENTRY_C", string.Join(",", initEstimateCostDimList));
                sb.AppendFormat("   where TEMP.FSTOCKBILLDATE<{0} and T3.FAMOUNT_LC<>0 ", startDate);

                IxbeNo.FIN.App.Core.OutAcctg.BulkInsert.Object.AcctgData acctgDataTable = null;
                IxbeNo.FIN.App.Core.OutAcctg.BulkInsert.Object.AcctgData dataTable = null;
                // Rows are queued on the bulk object while the reader is open and written only by
                // CommitBulkInsert after the reader closes.
                IxbeNo.FIN.App.Core.OutAcctg.BulkInsert.BulkClass.AcctgDataBulk bulk = new IxbeNo.FIN.App.Core.OutAcctg.BulkInsert.BulkClass.AcctgDataBulk(this.Context, 0);
                bool isExecute = false;
                using (IDataReader rd = DBUtils.ExecuteReader(base.Context, sb.ToString()))
                {
                    while (rd.Read())
                    {
                        isExecute = true;

                        acctgDataTable = new IxbeNo.FIN.App.Core.OutAcctg.BulkInsert.Object.AcctgData();
                        // Each source row goes to the bulk object twice, both keyed by entry id
                        // and DimeId: first through AddDeleteDataTableRow, then through
                        // CreateInstockAcctgDataRow with the row's currency, amount, price, flags,
                        // processing fee and material cost.
                        acctgDataTable.EntryID = Convert.ToInt64(rd["FENTRYID"]);
                        acctgDataTable.DimensionId = this.DimeId;
                        bulk.AddDeleteDataTableRow(rd["tableC"].ToString().ToUpperInvariant(), acctgDataTable);

                        dataTable = new IxbeNo.FIN.App.Core.OutAcctg.BulkInsert.Object.AcctgData();
                        dataTable.EntryID = Convert.ToInt64(rd["FENTRYID"]);
                        dataTable.LocCurrencyId = Convert.ToInt64(rd["FLOCALCURRID"]);
                        dataTable.AmountLC = Convert.ToDecimal(rd["FAMOUNT_LC"]);
                        dataTable.Price = Convert.ToDecimal(rd["FPRICE"]);
                        dataTable.DimensionId = this.DimeId;
                        dataTable.IsAcctgBill = Convert.ToString(rd["FISACCTGBILL"]);
                        dataTable.IsSettle = Convert.ToString(rd["FISSETTLE"]);
                        dataTable.ProcessFee = Convert.ToDecimal(rd["FPROCESSFEE"]);
                        dataTable.MaterialCost = Convert.ToDecimal(rd["FMATERIALCOSTS"]);
                        bulk.CreateInstockAcctgDataRow(rd["tableC"].ToString().ToUpperInvariant(), dataTable, true, true);
                    }
                }
                bulk.CommitBulkInsert("");

                //向临时表中插入数据
                if (isExecute)
                {
                    // When any row was copied, the table is emptied and BuildTempTable runs again,
                    // so the insert reads the cost tables after the commit; the calling
                    // BuildTempTable then goes on to the merge and updates on the refilled rows.
                    Kingdee.BOS.App.Data.DBUtils.Execute(this.Context, string.Format("truncate table {0}", tempTableName));
                    this.BuildTempTable(tempTableName, filter);
                }
            }
        }

        /// <summary>
        /// 处理采购入库单生单凭证，组织间结转单回写取不到生单凭证的情况
        /// </summary>
        /// <param name="tableName"></param>
        private void SetHookAmountInOrgTrans(string tableName)
        {
            
            // Inbound lines whose finance header has FISGENFORIOS '1', and whose cost row for
            // DimeId has FISSETTLE and FISACCTGBILL both '0', are set as fully matched, e.g.
            // quantity 8 with 400 + 20 gives FHOOKQTY 8 and FHOOKCGAMOUNT 420.
            StringBuilder sb = new StringBuilder();
            
            sb.AppendFormat(" merge into {0} T0 using ( ", tableName);
            sb.AppendFormat(" SELECT stkE.FENTRYID FROM {0} stkE ", "t_STK_InStockEntry");
            sb.AppendFormat("  INNER JOIN {0} stkEC ON stkE.FENTRYID = stkEC.FENTRYID ", "T_STK_INSTOCKENTRY_C");
            sb.AppendFormat("  INNER JOIN {0} stkF ON stkE.FID = stkF.FID ", "t_STK_InStockFin");
            sb.AppendFormat(" WHERE  stkF.FISGENFORIOS = '1'  AND stkEC.FISSETTLE = '0' and STKEC.FISACCTGBILL='0' AND stkEC.FDIMENSIONID = {0}) T  ", DimeId);
            // Only STK_InStock rows already in the temp table are updated; the source select is
            // not limited to the temp table's lines.
            sb.AppendFormat(" on (T0.FBILLENTRYID = T.FENTRYID and T0.FBILLFORMID = '{0}') ", "STK_InStock");
            sb.AppendFormat(" when matched then update set FHOOKQTY=FQTY,FHOOKCGAMOUNT=FESTIMATEAMOUNT + FADJAMOUNT ");

            // Runs without custParam; DimeId is placed directly in the text.
            Kingdee.BOS.App.Data.DBUtils.Execute(this.Context, sb.ToString());
        }

        /// <summary>
        /// 获取当前期间的现时调整单金额
        /// </summary>
        /// <param name="acctSysId"></param>
        /// <param name="acctOrgId"></param>
        /// <param name="acctPolicyId"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        private string GetAdjustSql(long acctSysId, long acctOrgId, long acctPolicyId, string endDate)
        {
            // Sums adjustment amounts on bills with status 'C' within the scope and before
            // endDate, per source line, bill type, invoice number and invoice line, leaving out
            // source 0 and blank invoice numbers. One row per key means the joins that match on
            // all four keys never multiply lines.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("  select T2.FSRCENTRYID,T2.FSRCBILLTYPEID,T2.FINVOICEBILLNO,T2.FINVOICESEQ ,sum(T2.FADJUSTMENTAMOUNT)FADJUSTMENTAMOUNT ", this.amountDigit);
            sb.AppendFormat("   from {0} T1 ", "T_HS_AdjustmentBill");
            sb.AppendFormat("   inner join {0} T2 on T1.FID=T2.FID ", "T_HS_AdjustmentBillEntry");
            sb.AppendFormat("   where T1.FDOCUMENTSTATUS='C' and T1.FACCTGSYSTEMID = {0} and T1.FACCTORGID = {1} and T1.FACCTPOLICYID = {2} and T1.FDATE<{3} and T2.FSRCENTRYID <>0 and T2.FINVOICEBILLNO<>' ' ", acctSysId, acctOrgId, acctPolicyId, endDate);
            sb.AppendFormat("   group by T2.FSRCENTRYID,T2.FSRCBILLTYPEID,T2.FINVOICEBILLNO,T2.FINVOICESEQ ");
            return sb.ToString();
        }

        /// <summary>
        /// Parameter list shared by GetStockFilterSQL, GetHookFilterSQL and the executes in
        /// BuildTempTable; its contents depend on which of those ran last.
        /// </summary>
        private List<SqlParam> custParam = new List<SqlParam>();

        /// <summary>
        /// Default price precision, replaced by FPRICEDIGITS when that is zero or more, and by the
        /// currency lookup in GetReportTitles.
        /// </summary>
        private int priceDigit = 6;

        /// <summary>
        /// Default amount precision, replaced from the chosen currency in GetReportTitles; it
        /// rounds the invoice matched amounts.
        /// </summary>
        private int amountDigit = 2;
    }
}
