/*
 * Builds an inventory balance report for rows flagged FENDINITKEY '1'. It compares each row's
 * amount with the average price of its accounting dimension and shows the difference and any
 * adjustment bills. BuilderReportSqlAndTempTable runs a fixed sequence: it creates a session temp
 * table, BuildTempTable fills it from balance tables, UpdateSpecialField adds display text and
 * adjustment data, and TransferToRptTempTable copies the rows with looked-up names into the report
 * table. GetFilterSQL, called from BuildTempTable, sets AcctgID and the shared custParam list, and
 * later steps read that value as @FACCTGID. When the CHXEXPENSE filter is checked, each balance
 * row also gets one extra row per expense item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.App.Core.SplitTable;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Parameters;
using Kingdee.BOS.Resource;
using Kingdee.BOS;

namespace IxbeNo.FIN.HS.App.Report
{
    /// <summary>
    /// Report plugin built on AbstratCostReport, whose AcctgSystemId, AcctgOrgId, AcctPolicyId,
    /// Year, Period, digit settings and GetTable are read throughout; a zero AcctgSystemId leaves
    /// out the titles, the data loading and the expense columns.
    /// </summary>
    [Description("期末库存维度余额调整服务端插件")]
    public class HSInivExceptionBalanceRpt : AbstratCostReport
    {
        protected long AcctgID
        {
            get;
            set;
        }
        protected List<SqlParam> custParam = new List<SqlParam>();
        /// <summary>
        /// 分表备份月结账套表与实际库存账套表(仅用允许分表账簿)
        /// </summary>
        protected override List<Tuple<string, bool?>> AddNeedSplitTable()
        {
            // Each balance table name is paired with true; BuildTempTable asks GetTable for the
            // same names with true, so the two lists must stay in step.
            return new List<Tuple<string, bool?>> {
                new Tuple <string,bool?> ("T_HS_InivBalance",true),
                new Tuple <string,bool?> ("T_HS_InivBalanceExp",true)
            };
        }
        public override void Initialize()
        {
            // The base setup runs first so the display and decimal settings below are added to
            // what it prepares rather than being replaced by it.
            base.Initialize();
            // 需要对物料显示名称和物料编码进行转换
            this.ReportProperty.IsGroupSummary = true;
            // Shows the material and accounting range by their number columns, which
            // TransferToRptTempTable outputs as FMATERIALNUMBER and FACCTGRANGENUMBER.
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMATERIALID", "FMATERIALNUMBER");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FACCTGRANGEID", "FACCTGRANGENUMBER");

            // Each value column is paired with a digits column filled in TransferToRptTempTable:
            // FQTYDIGITS from the unit precision, FPRICEDIGITS from the user price digits and
            // FAMOUNTDIGITS from the user amount digits.
            List<DecimalControlField> list = new List<DecimalControlField>();
            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FQTY", DecimalControlFieldName = "FQTYDIGITS" });
            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FPRICE", DecimalControlFieldName = "FPRICEDIGITS" });
            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FAMOUNT", DecimalControlFieldName = "FAMOUNTDIGITS" });
            // The dimension price uses price digits and the dimension, difference and adjustment
            // amounts use amount digits, matching how BuildTempTable rounds them.
            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FACCTGDIMEPRICE", DecimalControlFieldName = "FPRICEDIGITS" });
            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FACCTGDIMEAMOUNT", DecimalControlFieldName = "FAMOUNTDIGITS" });
            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FDIFFAMOUNT", DecimalControlFieldName = "FAMOUNTDIGITS" });
            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FADJAMOUNT", DecimalControlFieldName = "FAMOUNTDIGITS" });
            this.ReportProperty.DecimalControlFieldList = list;
        }
        /// <summary>
        /// 获取表头附加信息：
        /// 1.核算系统
        /// 2.账簿
        /// 3.会计政策
        /// 4.期间
        /// 5.核算币别
        /// </summary>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            // Without an accounting system there is nothing to title, so null is returned.
            if (base.AcctgSystemId != 0)
            {
                DynamicObject customFilter = filter.FilterParameter.CustomFilter;
                // Year and period feed only the period title, e.g. year 2 and period 5 give the
                // localized "{0}年第{1}期" text with those numbers.
                int year = Convert.ToInt32(customFilter["Year"]);
                int period = Convert.ToInt32(customFilter["Period"]);

                ReportTitles title = new ReportTitles();
                // Each name is read from a base-data object in the custom filter, so the system,
                // org, policy and currency must all be selected before titles are built.
                title.AddTitle("FAcctSysName", (customFilter["ACCTGSYSTEMID"] as DynamicObject)["Name"].ToString());
                title.AddTitle("FAcctOrgName", (customFilter["ACCTGORGID"] as DynamicObject)["Name"].ToString());
                title.AddTitle("FACCTPOLICYNAME", (customFilter["ACCTPOLICYID"] as DynamicObject)["Name"].ToString());
                title.AddTitle("FPeriod", string.Format(ResManager.LoadKDString("{0}年第{1}期", "003041000000448", SubSystemType.FI), year, period));
                title.AddTitle("FCURRENCYID", (customFilter["CURRENCYID"] as DynamicObject)["Name"].ToString());
                return title;
            }
            return null;
        }
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // The base call runs first; SumFilter is set after it so the base call does not
            // overwrite it.
            base.BuilderReportSqlAndTempTable(filter, tableName);
            //将SumFilter的添加放到此处的原因是：charfilter中重载后的ShowFrmFilter方法，会将物料，库存状态等FilterString赋值到originalVoucherFilter.FilterString 中，导致过滤两次正好抵消
            filter.SumFilter = " FEXPENSEID = 0 ";
            // The expense columns are added to the column list before any data is built, so the
            // report table already shows them when CHXEXPENSE is checked.
            SetExpenseFieldVisiable(filter);

            // The four steps share one session scope and must run in this order: create the temp
            // table, fill it, enrich it, then copy it into tableName.
            using (new SessionScope())
            {
                string tempTableName = this.CreateTempTable();
                this.BuildTempTable(tempTableName, filter);
                this.UpdateSpecialField(tempTableName, filter);
                this.TransferToRptTempTable(tableName, tempTableName, filter);
            }
        }
        /// <summary>
        /// Creates the session working table that every later step reads and writes, and returns
        /// its generated name.
        /// </summary>
        private string CreateTempTable()
        {
            // 创建临时表
            StringBuilder sb = new StringBuilder();
            // Every column has a default, so inserts that list only some columns still give
            // complete rows: main rows get FEXPENSEID 0 and expense number ' ', and every row
            // starts with FACCTGDIMEHASADJ '0'.
            sb.AppendFormat(@"(
            FENTRYID            INT                 NOT NULL DEFAULT(0),
            FDIMEENTRYID        INT                 NOT NULL DEFAULT(0),
            FACCTGDIMEENTRYID   INT                 NOT NULL DEFAULT(0),
            FMATERIALID         INT                 NOT NULL DEFAULT(0),
            FMATERIALNUMBER     NVARCHAR(255)       NOT NULL DEFAULT(' '),
            FMATERPROPERTYID    VARCHAR(255)        NOT NULL DEFAULT(' '),
            FMATERTYPEID        INT                 NOT NULL DEFAULT(0),
            FMATERIALGROUPID    INT                 NOT NULL DEFAULT(0),
            FACCTGRANGEID       INT                 NOT NULL DEFAULT(0),
            FSTOCKSTATUSID      INT                 NOT NULL DEFAULT(0),
            FSTOCKID            INT                 NOT NULL DEFAULT(0),
            FSTOCKLOCID         INT                 NOT NULL DEFAULT(0),
            FSTOCKLOC           NVARCHAR(255)       NOT NULL DEFAULT(' '),
            FOWNERID            INT                 NOT NULL DEFAULT(0),
            FSTOCKORGID         INT                 NOT NULL DEFAULT(0),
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
            FPRICE              DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FAMOUNT             DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FACCTGDIMEPRICE     DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FACCTGDIMEAMOUNT    DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FDIFFAMOUNT         DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FADJAMOUNT          DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FADJUSTBILLID       INT                 NOT NULL DEFAULT(0),
            FADJUSTBILLNO       NVARCHAR(255)       NOT NULL DEFAULT(' '),
            FADJUSTBILLSEQ      INT                 NOT NULL DEFAULT(0),
            FADJUSTENTRYID      INT                 NOT NULL DEFAULT(0),
            FACCTGDIMEHASADJ    CHAR(1)             NOT NULL DEFAULT('0'))");
            string tempTableName = DBUtils.CreateSessionTemplateTable(this.Context, "TM_HS_ENDINIVBALANCEADJ", sb.ToString());
            // The clustered index on FDIMEENTRYID and FEXPENSEID matches the keys most of the
            // later merges join on.
            string createIndex = string.Format(" create clustered index {0} ON {1} (FDIMEENTRYID,FEXPENSEID)",
                                                       CommonFunction.GetTempTableIndexName(tempTableName), tempTableName);
            DBUtils.CreateSessionTemplateTableIndex(this.Context, createIndex);
            return tempTableName;
        }
        /// <summary>
        /// 构建导入临时表数据
        /// </summary>
        private void BuildTempTable(string tempTableName, IRptParams filter)
        {
            // With no accounting system the table stays empty and the report shows no rows.
            if (base.AcctgSystemId != 0)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(" insert /*+append*/ into {0} ", tempTableName);
                sb.AppendFormat(" (FENTRYID,FDIMEENTRYID,FACCTGDIMEENTRYID,FMATERIALID,FMATERIALNUMBER,FMATERPROPERTYID,FMATERTYPEID,FMATERIALGROUPID,FACCTGRANGEID,");
                sb.AppendFormat(" FSTOCKSTATUSID,FSTOCKID,FSTOCKLOCID,FOWNERID,FSTOCKORGID,FLOTID,FBOMID,FMTONO,FAUXPROPID,FEXPENSEID,FEXPENSENAME,FUNITID,FQTY,FPRICE,FAMOUNT) ");
                // Main rows take the material and dimension attributes from the balance, inventory
                // dimension and material tables; their expense name is the localized subtotal text
                // and their expense id is 0.
                sb.AppendFormat(" select bal.FENTRYID,bal.FDIMEENTRYID,bal.FACCTGDIMEENTRYID,mat.FMATERIALID,mat.FNUMBER,MATB.FERPCLSID,MATB.FCATEGORYID,isnull(MAT.FMATERIALGROUP,0),dime.FACCTGRANGEID,");
                sb.AppendFormat(" inivdime.FSTOCKSTATUSID,inivdime.FSTOCKID,inivdime.FSTOCKLOCID,inivdime.FCARGOOWNERID,inivdime.FSTOCKORGID,inivdime.FLOT,inivdime.FBOMID,inivdime.FMTONO,inivdime.FAUXPROPID,");
                // Price is amount divided by quantity rounded to 10 places, or 0 for zero
                // quantity; e.g. amount 100 and quantity 3 give 33.3333333333.
                sb.AppendFormat(" 0,'{0}',matb.FBASEUNITID, bal.FQTY,case bal.FQTY when 0 then 0  else Round(bal.FAMOUNT / bal.FQTY, 10) end FPRICE,bal.FAMOUNT ", ResManager.LoadKDString("小计", "003203000001738", SubSystemType.FI));
                sb.AppendFormat(" from  {0} bal ", base.GetTable("T_HS_InivBalance", true));
                sb.AppendFormat(" inner join {0} inivDime on bal.FDIMEENTRYID = inivDime.FENTRYID ", "T_HS_InivStockDimension");
                sb.AppendFormat(" inner join {0} dime on bal.FACCTGDIMEENTRYID = dime.FENTRYID ", "T_HS_StockDimension");
                sb.AppendFormat(" inner join {0} mat on inivDime.FMATERIALID = mat.FMATERIALID ", "t_bd_Material");
                // Appends SQL that brings in the matb alias used for FERPCLSID, FCATEGORYID and
                // FBASEUNITID, scoped by the accounting org.
                sb.Append(CommonFunction.GetMatertypeSqlByAcctgOrgId(Context, base.AcctgOrgId, "mat", "matb", new List<string> { "FERPCLSID", "FBASEUNITID" }));
                // The stock table join supplies STOCK.FNUMBER for the warehouse filter in
                // GetFilterSQL.
                sb.AppendFormat(" inner join {0} stock on inivDime.FSTOCKID = stock.FSTOCKID ", "t_BD_Stock");//库存表关联，可获禁用的仓库
                // Only balances of the current accounting id with the FENDINITKEY flag and a
                // non-zero quantity or amount are loaded.
                sb.AppendFormat(" where bal.FID = @FACCTGID and bal.FENDINITKEY='1' and (bal.FQTY<>0 or bal.FAMOUNT<>0) ");
                // GetFilterSQL is called here, while the statement is built, because it also sets
                // AcctgID and fills custParam, which the execute on the next line needs. Its
                // aliases MAT, MATB, DIME, INIVDIME and STOCK refer to this query.
                sb.AppendLine(GetFilterSQL(filter));
                // 提交数据(单据不调账差异 = 余额 - 单据期末库存金额)
                FINDBUtils.ExecuteWithTime(this.Context, sb.ToString(), custParam);
                // 更新单据期末调账金额（需要单据状态为审核、禁用状态为未禁用，取调账单类型为库存初始化的数据）
                sb.Clear();
                // Reduces each main row's amount by approved, non-forbidden inventory-init
                // adjustment bills that are not COGS or outsourced custom types. For example, an
                // in-bill of 30 and an out-bill of 10 net to 20, so an amount of 100 becomes 80.
                sb.AppendFormat(" merge into {0} T0 using ( ", tempTableName);
                // FINOUTINDEX '0' adds the amount and any other value subtracts it, giving one
                // signed total per dimension entry.
                sb.AppendFormat(" select FDIMEENTRYID,sum(case T1.FINOUTINDEX when '0' then 1 else -1 end * T2.FADJUSTMENTAMOUNT)FADJUSTMENTAMOUNT ", tempTableName);
                sb.AppendFormat(" from {0} T1 ", "T_HS_AdjustmentBill");
                sb.AppendFormat(" inner join {0} T2 on T1.FID = T2.FID ", "T_HS_AdjustmentBillEntry");
                sb.AppendFormat(" where T1.FACCTGID = @FACCTGID and T1.FBUSINESSTYPE = '{0}' ", Convert.ToInt32(AdjustBillBusiniessType.InventoryInit));
                sb.AppendFormat(" and T1.FFROMTYPE <> '{0}' and T1.FFROMTYPE <> '{1}' ",
                    Convert.ToInt32(AdjustFromType.COGS), Convert.ToInt32(AdjustFromType.OutSourceCustomInv));
                sb.AppendFormat(" and T1.FDOCUMENTSTATUS = '{0}' and T1.FFORBIDSTATUS = '{1}' group by T2.FDIMEENTRYID ) T ", DocumentStatus.C, ForbidStatus.A);
                sb.AppendFormat(" on (T0.FDIMEENTRYID = T.FDIMEENTRYID) ");
                sb.AppendFormat(" when matched then update set T0.FAMOUNT = T0.FAMOUNT-T.FADJUSTMENTAMOUNT ");
                // The filter parameters are dropped here; this merge and the later ones bind only
                // @FACCTGID.
                custParam.Clear();
                this.custParam.Add(new SqlParam("@FACCTGID", KDDbType.Int64, AcctgID));
                FINDBUtils.ExecuteWithTime(this.Context, sb.ToString(), custParam);
                // 更新费用是否查看
                if (Convert.ToBoolean(filter.FilterParameter.CustomFilter["CHXEXPENSE"]))
                {
                    sb.Clear();
                    // Copies every row already in the table, which at this point are all main
                    // rows, once for each expense item of its accounting dimension's balance.
                    // Quantity is copied, and the amount and price stay 0 until the next merge.
                    sb.AppendFormat(" insert /*+append*/ into {0} ", tempTableName);
                    sb.AppendFormat(" (FENTRYID,FDIMEENTRYID,FACCTGDIMEENTRYID,FMATERIALID,FMATERIALNUMBER,FMATERPROPERTYID,FMATERTYPEID,FMATERIALGROUPID,FACCTGRANGEID,");
                    sb.AppendFormat(" FSTOCKSTATUSID,FSTOCKID,FSTOCKLOCID,FOWNERID,FSTOCKORGID,FLOTID,FBOMID,FMTONO,FAUXPROPID,FEXPENSEID,FEXPENSENUMBER,FEXPENSENAME,FUNITID,FQTY) ");
                    sb.AppendFormat(" select bal.FENTRYID,bal.FDIMEENTRYID,bal.FACCTGDIMEENTRYID,bal.FMATERIALID,bal.FMATERIALNUMBER,bal.FMATERPROPERTYID,bal.FMATERTYPEID,");
                    sb.AppendFormat(" bal.FMATERIALGROUPID,bal.FACCTGRANGEID,bal.FSTOCKSTATUSID,bal.FSTOCKID,bal.FSTOCKLOCID,bal.FOWNERID,bal.FSTOCKORGID,bal.FLOTID,");
                    sb.AppendFormat(" bal.FBOMID,bal.FMTONO,bal.FAUXPROPID,balE.FEXPENSESITEMID,exp.FNUMBER,isnull(expL.FNAME,N' '),bal.FUNITID,bal.FQTY ");
                    sb.AppendFormat(" from  {0} bal ", tempTableName);
                    sb.AppendFormat(" inner join {0} dimebal on bal.FACCTGDIMEENTRYID = dimebal.FDIMEENTRYID ", base.GetTable("T_HS_Balance", true));
                    sb.AppendFormat(" inner join {0} balE on dimebal.FENTRYID=balE.FENTRYID ", base.GetTable("T_HS_BalanceExp", true));
                    sb.AppendFormat(" inner join {0} exp on balE.FEXPENSESITEMID=exp.FEXPID ", "T_BD_EXPENSE");
                    // The expense name falls back to a space when no text exists in the user's
                    // locale.
                    sb.AppendFormat(" left  join {0} expL on exp.FEXPID=expL.FEXPID and expL.FLOCALEID = {1} ", "T_BD_EXPENSE_L", base.Context.UserLocale.LCID);
                    sb.AppendFormat(" where dimebal.FID = @FACCTGID and dimebal.FENDINITKEY = '1' ");
                    FINDBUtils.ExecuteWithTime(this.Context, sb.ToString(), custParam);
                    // 更新单据费用账簿期末库存价 & 更新单据费用账簿期末调账金额
                    sb.Clear();
                    // Main rows (FEXPENSEID 0) are joined to their expense detail by entry id, and
                    // the expense row with the same entry and expense item gets that amount and a
                    // price of amount over quantity; e.g. 10 over quantity 4 gives 2.5.
                    sb.AppendFormat(" merge into {0} T0 using ( ", tempTableName);
                    sb.AppendFormat(" select TMP.FENTRYID,balE.FEXPENSESITEMID,balE.FEXPENSESAMOUNT from {0} TMP ", tempTableName);
                    sb.AppendFormat(" inner join {0} balE on TMP.FENTRYID = balE.FENTRYID and TMP.FEXPENSEID = 0) T ", base.GetTable("T_HS_InivBalanceExp", true));
                    sb.AppendFormat(" on (T0.FENTRYID = T.FENTRYID and T0.FEXPENSEID = T.FEXPENSESITEMID) ");
                    sb.AppendFormat(" when matched then update set T0.FAMOUNT = T.FEXPENSESAMOUNT,T0.FPRICE = case T0.FQTY when 0 then 0  else Round(T.FEXPENSESAMOUNT/ T0.FQTY, 10) end ");
                    // No parameter is passed because this statement binds none.
                    FINDBUtils.ExecuteWithTime(this.Context, sb.ToString());
                    //调账单已地域币别表取，需要单据状态为审核、禁用状态为未禁用，取调账单类型为库存初始化的数据
                    sb.Clear();
                    // Applies the same signed inventory-init adjustment as for main rows, but
                    // summed per dimension entry and expense item from the expense entry table,
                    // and subtracted only from the matching expense row.
                    sb.AppendFormat(" merge into {0} T0 using ( ", tempTableName);
                    sb.AppendFormat(" select T2.FDIMEENTRYID,T3.FEXPENSEID,sum(case T1.FINOUTINDEX when '0' then 1 else -1 end * T3.FEXPENSEAMOUNT)FEXPENSEAMOUNT ", tempTableName);
                    sb.AppendFormat(" from {0} T1 ", "T_HS_AdjustmentBill");
                    sb.AppendFormat(" inner join {0} T2 on T1.FID = T2.FID ", "T_HS_AdjustmentBillEntry");
                    sb.AppendFormat(" inner join {0} T3 on T2.FENTRYID = T3.FENTRYID ", "T_HS_ADJUSTEXPENSEENTRY");
                    sb.AppendFormat(" where T1.FACCTGID = @FACCTGID and T1.FBUSINESSTYPE = '{0}' ", Convert.ToInt32(AdjustBillBusiniessType.InventoryInit));
                    sb.AppendFormat(" and T1.FFROMTYPE <> '{0}' and T1.FFROMTYPE <> '{1}' ",
                        Convert.ToInt32(AdjustFromType.COGS), Convert.ToInt32(AdjustFromType.OutSourceCustomInv));
                    sb.AppendFormat(" and T1.FDOCUMENTSTATUS = '{0}' and T1.FFORBIDSTATUS = '{1}' group by T2.FDIMEENTRYID,T3.FEXPENSEID) T ", DocumentStatus.C, ForbidStatus.A);
                    sb.AppendFormat(" on (T0.FDIMEENTRYID = T.FDIMEENTRYID and T0.FEXPENSEID = T.FEXPENSEID) ");
                    sb.AppendFormat(" when matched then update set T0.FAMOUNT = T0.FAMOUNT-T.FEXPENSEAMOUNT ");
                    FINDBUtils.ExecuteWithTime(this.Context, sb.ToString(), custParam);
                }
                // 重算核算维度价以及差异金额
                sb.Clear();
                // Within each accounting dimension and expense id, price is total amount over
                // total quantity, and each row's dimension amount is that price times its own
                // quantity. For example, rows (qty 2, amt 10) and (qty 3, amt 20) give price 6,
                // dimension amounts 12 and 18, and differences -2 and 2.
                sb.AppendFormat(" merge into {0} T0 using ", tempTableName);
                sb.AppendFormat(" ( select FACCTGDIMEENTRYID,FEXPENSEID,case sum(FQTY) when 0 then 0 else round(to_decimal(sum(FAMOUNT),28,10)/sum(FQTY),10) end FACCTGDIMEPRICE ", tempTableName);
                sb.AppendFormat(" from {0} group by FACCTGDIMEENTRYID,FEXPENSEID ) T ", tempTableName);
                sb.AppendFormat(" on T0.FACCTGDIMEENTRYID = T.FACCTGDIMEENTRYID and T0.FEXPENSEID = T.FEXPENSEID ");
                sb.AppendFormat(" when matched then update set T0.FACCTGDIMEPRICE = T.FACCTGDIMEPRICE,");
                // The dimension amount is rounded to the user's amount digits, and the difference
                // is taken against that rounded value, so it shows in the same precision as the
                // report.
                sb.AppendFormat("T0.FACCTGDIMEAMOUNT = round(T.FACCTGDIMEPRICE*T0.FQTY,{0}),T0.FDIFFAMOUNT = T0.FAMOUNT-round(T.FACCTGDIMEPRICE*T0.FQTY,{0}) ", base.UserAmountDigit);
                FINDBUtils.ExecuteWithTime(this.Context, sb.ToString());
                // 执行统计语句(oracle)
                CommonFunction.GetAnalyzeTableStat(this.Context, tempTableName);
            }
        }
        /// <summary>
        /// 更新特殊字段(在导入最终临时表之前)
        /// </summary>
        /// <returns></returns>
        protected virtual void UpdateSpecialField(string tempTableName, IRptParams filter)
        {
            // 处理辅助属性
            FlexParameters fp = new FlexParameters("", 1);
            // Fills FAUXPROP with display text for each FAUXPROPID, using the shared helper and
            // its cache.
            CommonFunction.GetAuxPropShowValueUseCache(this.Context, fp, tempTableName, "FAUXPROPID", "FAUXPROP");

            // 处理仓位
            FlexParameters fp01 = new FlexParameters("", 2);
            // Fills FSTOCKLOC with display text for each FSTOCKLOCID.
            CommonFunction.GetFlexShowName(this.Context, fp01, tempTableName, "FSTOCKLOCID", "FSTOCKLOC");

            // 更新单据调整信息(已调过整账的不再重更新)
            // 取单据期末金额的调整单字段
            StringBuilder sb = new StringBuilder();
            // Takes COGS and outsourced custom adjustment bills, the types BuildTempTable leaves
            // out of the amounts, and shows them per dimension entry. With several bills per
            // entry, the smallest id, number, entry and sequence are each taken separately and the
            // amounts are summed.
            sb.AppendFormat(" merge into {0} T0 using ", tempTableName);
            sb.AppendFormat(" (select min(adj.FID)FID,min(adjE.FENTRYID)FENTRYID,min(adj.FBILLNO)FBILLNO,min(adjE.FDIMEENTRYID)FDIMEENTRYID,min(adjE.FSEQ)FSEQ,sum(adjE.FADJUSTMENTAMOUNT)FADJUSTMENTAMOUNT ");
            sb.AppendFormat(" from {0} adj ", "T_HS_AdjustmentBill");
            sb.AppendFormat(" inner join {0} adjE on adj.FID = adjE.FID ", "T_HS_AdjustmentBillEntry");
            sb.AppendFormat(" where adj.FACCTGID = @FACCTGID and adj.FFROMTYPE in ('{0}','{1}') group by adjE.FDIMEENTRYID) T ",
                Convert.ToInt32(AdjustFromType.COGS), Convert.ToInt32(AdjustFromType.OutSourceCustomInv));
            // Matching only on the dimension entry also gives expense rows the main bill fields;
            // the expense merge below depends on their FADJUSTENTRYID.
            sb.AppendFormat(" on (T0.FDIMEENTRYID=T.FDIMEENTRYID) ");
            sb.AppendFormat(" when matched then update set ");//期初未调整的不显示，会影响后续调整单的勾稽
            sb.AppendFormat(" T0.FADJUSTBILLID = T.FID,T0.FADJUSTBILLNO = T.FBILLNO,T0.FADJUSTENTRYID=T.FENTRYID,T0.FADJUSTBILLSEQ = T.FSEQ,T0.FADJAMOUNT = T.FADJUSTMENTAMOUNT ");
            custParam.Clear();
            // AcctgID comes from GetFilterSQL during BuildTempTable, so this step must run after
            // it.
            this.custParam.Add(new SqlParam("@FACCTGID", KDDbType.Int64, AcctgID));
            DBUtils.Execute(this.Context, sb.ToString(), custParam);

            sb.Clear();
            // Marks every row whose accounting dimension has any COGS or outsourced custom
            // adjustment bill; TransferToRptTempTable uses this flag when CHXNOADJUST is checked.
            sb.AppendFormat(" update {0} set FACCTGDIMEHASADJ = '1' where FACCTGDIMEENTRYID in ", tempTableName);
            sb.AppendFormat(" (select distinct adjE.FACCTGDIMEENTRYID ");
            sb.AppendFormat(" from {0} adj ", "T_HS_AdjustmentBill");
            sb.AppendFormat(" inner join {0} adjE on adj.FID = adjE.FID ", "T_HS_AdjustmentBillEntry");
            sb.AppendFormat(" where adj.FACCTGID = @FACCTGID and adj.FFROMTYPE in ('{0}','{1}')) ",
                Convert.ToInt32(AdjustFromType.COGS), Convert.ToInt32(AdjustFromType.OutSourceCustomInv));
            DBUtils.Execute(this.Context, sb.ToString(), custParam);

            // 更新费用维度的调账数据
            if (Convert.ToBoolean(filter.FilterParameter.CustomFilter["CHXEXPENSE"]))
            {
                sb.Clear();
                // Overwrites the adjustment amount on expense rows with the expense-level amount
                // of the same adjustment entry and expense item, replacing the main-row amount
                // copied by the first merge.
                sb.AppendFormat(" merge into {0} T0 using ", tempTableName);
                sb.AppendFormat(" (select adj.FADJUSTENTRYID,adjExp.FEXPENSEID,adjExp.FEXPENSEAMOUNT ");
                sb.AppendFormat(" from {0} adj ", tempTableName);
                sb.AppendFormat(" inner join {0} adjExp on adj.FADJUSTENTRYID = adjExp.FENTRYID and adj.FEXPENSEID = adjExp.FEXPENSEID ) T ",
                    "T_HS_ADJUSTEXPENSEENTRY");
                sb.AppendFormat(" on (T0.FADJUSTENTRYID=T.FADJUSTENTRYID and T0.FEXPENSEID = T.FEXPENSEID ) ");
                sb.AppendFormat(" when matched then update set T0.FADJAMOUNT = T.FEXPENSEAMOUNT ");
                DBUtils.Execute(this.Context, sb.ToString());
            }
        }
        /// <summary>
        /// 获取客户过滤条件SQL
        /// </summary>
        protected virtual string GetFilterSQL(IRptParams filter)
        {
            // Builds the extra WHERE text for the balance insert in BuildTempTable, using the
            // aliases of that query, and rebuilds custParam to match it.
            var curFilter = filter.FilterParameter.CustomFilter;
            // 取过滤条件
            StringBuilder filterStr = new StringBuilder();
            // Clearing first keeps parameters from a previous run out of this query's list.
            custParam.Clear();
            // The resolved accounting id is stored on the instance as well as bound here, because
            // later steps bind it again.
            AcctgID = CommonFunction.GetAcctgID(Context, base.AcctgSystemId, base.AcctgOrgId, base.AcctPolicyId, base.Year, base.Period);
            this.custParam.Add(new SqlParam("@FACCTGID", KDDbType.Int64, AcctgID));

            //物料
            var mtrList = curFilter["MATERIALID"] as DynamicObjectCollection;
            if (!ListUtils.IsEmpty(mtrList))
            {
                // Several materials become an IN list over a table-valued parameter of distinct
                // numbers; a single selected material is used as the start of a number range
                // instead.
                if (mtrList.Count > 1)
                {
                    var meterials = mtrList.Select(i => (i["MATERIALID"] as DynamicObject)["NUMBER"]).Distinct().ToList();
                    var s_strSql = StringUtils.GetSqlWithCardinality(meterials.Count, "@FMATNUMBERS", 3, true);
                    filterStr.AppendFormat(" and MAT.FNUMBER in {0} ", s_strSql);
                    custParam.Add(new SqlParam("@FMATNUMBERS", KDDbType.udt_nvarchartable, meterials));
                }
                else if (mtrList.Count == 1)
                {
                    this.custParam.Add(new SqlParam("@FBEGINMATERIAL", KDDbType.String, (mtrList[0]["MATERIALID"] as DynamicObject)["Number"]));
                    filterStr.AppendLine(" and MAT.FNUMBER>=@FBEGINMATERIAL ");
                }

            }
            if (Convert.ToInt64(curFilter["ENDMATERIALID_Id"]) != 0)
            {
                // The end material closes the range; with start A001 and end A009, material
                // numbers from A001 to A009 pass, and either bound can be used alone.
                this.custParam.Add(new SqlParam("@FENDMATERIAL", KDDbType.String, (curFilter["ENDMATERIALID"] as DynamicObject)["Number"]));
                filterStr.AppendLine(" and MAT.FNUMBER<=@FENDMATERIAL ");
            }
            var acctgRangeList = curFilter["ACCTGRANGEID"] as DynamicObjectCollection;
            if (!ListUtils.IsEmpty(acctgRangeList))
            {
                // Accounting range ids are passed as a distinct integer-table parameter and
                // matched against DIME.FACCTGRANGEID.
                var acctgRangeStr = acctgRangeList.Select(i => Convert.ToString(i["ACCTGRANGEID_ID"])).Distinct().ToList();
                string str = StringUtils.GetSqlWithCardinality(acctgRangeStr.Count, "@FACCTGRANGEIDS", 1, true);
                this.custParam.Add(new SqlParam("@FACCTGRANGEIDS", KDDbType.udt_inttable, acctgRangeStr));
                filterStr.AppendFormat(" and DIME.FACCTGRANGEID in {0} ", str);
            }
            // 库存组织 
            var stkOrgIds = curFilter["STOCKORGIDS"] as DynamicObjectCollection;
            if (!ListUtils.IsEmpty(stkOrgIds))
            {
                // Stock orgs, owners, stock statuses and material categories below follow the same
                // pattern: distinct ids as an integer table, matched with IN.
                var stkOrgIdStr = stkOrgIds.Select(i => Convert.ToString(i["STOCKORGIDS_ID"])).Distinct().ToList();
                string str = StringUtils.GetSqlWithCardinality(stkOrgIdStr.Count, "@FSTOCKORGIDS", 1, true);
                this.custParam.Add(new SqlParam("@FSTOCKORGIDS", KDDbType.udt_inttable, stkOrgIdStr));
                filterStr.AppendFormat(" and INIVDIME.FSTOCKORGID in {0} ", str);
            }
            // 货主
            if (!ListUtils.IsEmpty(curFilter["OWNERID"] as DynamicObjectCollection))
            {
                var ownerId = (curFilter["OWNERID"] as DynamicObjectCollection).Select(i => Convert.ToString(i["OWNERID_ID"])).Distinct().ToList();
                string str = StringUtils.GetSqlWithCardinality(ownerId.Count, "@FOWNERIDS", 1, true);
                this.custParam.Add(new SqlParam("@FOWNERIDS", KDDbType.udt_inttable, ownerId));
                filterStr.AppendFormat(" and INIVDIME.FCARGOOWNERID in {0} ", str);
            }

            //仓库
            var strList = curFilter["STOCKID"] as DynamicObjectCollection;
            if (!ListUtils.IsEmpty(strList))
            {
                // Warehouses follow the material rule: several give an IN list of numbers, and one
                // gives a lower bound on STOCK.FNUMBER.
                if (strList.Count > 1)
                {
                    var stocks = strList.Select(i => (i["STOCKID"] as DynamicObject)["NUMBER"]).Distinct().ToList();
                    var s_strSql = StringUtils.GetSqlWithCardinality(stocks.Count, "@FSTOCKNUMBERS", 3, true);
                    filterStr.AppendFormat(" and STOCK.FNUMBER in {0} ", s_strSql);
                    custParam.Add(new SqlParam("@FSTOCKNUMBERS", KDDbType.udt_nvarchartable, stocks));
                }
                else if (strList.Count == 1)
                {
                    this.custParam.Add(new SqlParam("@FBEGINSTOCK", KDDbType.String, (strList[0]["STOCKID"] as DynamicObject)["NUMBER"]));
                    filterStr.AppendLine(" and STOCK.FNUMBER>=@FBEGINSTOCK ");
                }
            }
            // The end warehouse adds an upper bound on STOCK.FNUMBER.
            if (Convert.ToInt64(curFilter["ENDSTOCKID_ID"]) != 0)
            {
                this.custParam.Add(new SqlParam("@FENDSTOCK", KDDbType.String, (curFilter["ENDSTOCKID"] as DynamicObject)["NUMBER"]));
                filterStr.AppendLine(" and STOCK.FNUMBER <=@FENDSTOCK ");
            }
            //库存状态
            var stockStatusList = curFilter["STOCKSTATUSID"] as DynamicObjectCollection;
            if (!ListUtils.IsEmpty(stockStatusList))
            {
                var stockStatusStr = stockStatusList.Select(i => Convert.ToString(i["STOCKSTATUSID_ID"])).Distinct().ToList();
                string str = StringUtils.GetSqlWithCardinality(stockStatusStr.Count, "@FSTOCKSTATUSIDS", 1, true);
                this.custParam.Add(new SqlParam("@FSTOCKSTATUSIDS", KDDbType.udt_inttable, stockStatusStr));
                filterStr.AppendFormat(" and INIVDIME.FSTOCKSTATUSID in {0} ", str);
            }
            var materList = curFilter["MATERTYPEID"] as DynamicObjectCollection;
            if (!ListUtils.IsEmpty(materList))
            {
                List<string> materIds = materList.Select(i => Convert.ToString(i["MATERTYPEID_ID"])).Distinct().ToList();
                string materIdStr = StringUtils.GetSqlWithCardinality(materIds.Count, "@FMATERTYPEIDS", 1, true);
                this.custParam.Add(new SqlParam("@FMATERTYPEIDS", KDDbType.udt_inttable, materIds));
                // Material category is matched on MATB, the alias appended in BuildTempTable.
                filterStr.AppendFormat(" and MATB.FCATEGORYID in {0} ", materIdStr);
            }
            return filterStr.ToString();
        }
        /// <summary>
        /// 转储临时临时至报表临时表
        /// </summary>
        /// <returns></returns>
        protected virtual void TransferToRptTempTable(string tableName, string tempTableName, IRptParams filter)
        {
            // 格式化序号
            string orderBy = string.IsNullOrWhiteSpace(filter.FilterParameter.SortString) ?
                "T.FMATERIALID asc,T.FDIMEENTRYID asc,T.FEXPENSENUMBER asc" : filter.FilterParameter.SortString;
            // KSQL_SEQ is formatted with the ordering to produce the sequence column added to the
            // report rows.
            string strSeq = string.Format(KSQL_SEQ, orderBy);

            StringBuilder sb = new StringBuilder();
            // select into creates the report table named tableName from the wrapped query.
            sb.AppendFormat(" select T.*,{0} into {1} from ( ", strSeq, tableName);
            // Lookup names come from left joins with isnull defaults, so missing text shows as a
            // space instead of removing the row.
            sb.AppendFormat(" select T0.FENTRYID,T0.FDIMEENTRYID,T0.FACCTGDIMEENTRYID,T0.FMATERIALID,T0.FMATERIALNUMBER,isnull(T1.FNAME,N' ') FMATERIALNAME,isnull(T12_L.FCAPTION,N' ') FMATERPROPERTY,");
            sb.AppendFormat(" isnull(T13.FNAME,N' ') FMATERTYPE,isnull(T14.FNAME,N' ') FMATERIALGROUP,isnull(T1.FSPECIFICATION,N' ') FMODEL,T0.FEXPENSEID,T0.FEXPENSENUMBER,T0.FEXPENSENAME,isnull(T2.FNAME,N' ') FUNIT,T0.FQTY,");
            sb.AppendFormat(" T0.FAMOUNT,T0.FPRICE,T0.FACCTGDIMEAMOUNT,T0.FACCTGDIMEPRICE,T0.FDIFFAMOUNT,T0.FADJAMOUNT,isnull(T3.FNAME,N' ') FSTOCK,T0.FSTOCKLOC,isnull(T4.FNUMBER,N' ') FLOT,isnull(T5.FNUMBER,N' ') FBOM,T0.FAUXPROPID,");
            sb.AppendFormat(" T0.FAUXPROP,T0.FMTONO,isnull(T6.FNAME,N' ') FSTOCKORG,isnull(T11.FNAME,N' ') FOWNER,isnull(T10.FNAME,N' ') FSTOCKSTATUS,T0.FACCTGRANGEID,T7.FNUMBER FACCTGRANGENUMBER,isnull(T8.FNAME,N' ') FACCTGRANGENAME,");
            // Quantity digits come from each row's unit precision, while price and amount digits
            // come from user settings; Initialize ties the value columns to these.
            sb.AppendFormat(" T0.FADJUSTBILLID,T0.FADJUSTBILLSEQ,T0.FADJUSTBILLNO,T0.FADJUSTENTRYID,T0.FACCTGDIMEHASADJ,T9.FPRECISION FQTYDIGITS,{0} FPRICEDIGITS,{1} FAMOUNTDIGITS  ", base.UserPriceDigit, base.UserAmountDigit);
            sb.AppendFormat(" from {0} T0 ", tempTableName);
            sb.AppendFormat(" left join {0} T1 on T0.FMATERIALID = T1.FMATERIALID and T1.FLOCALEID = {1} ", "t_bd_Material_l", base.Context.UserLocale.LCID);
            sb.AppendFormat(" left join {0} T2 on T0.FUNITID = T2.FUNITID and T2.FLOCALEID = {1} ", "T_BD_UNIT_L", base.Context.UserLocale.LCID);
            sb.AppendFormat(" left join {0} T3 on T0.FSTOCKID = T3.FSTOCKID and T3.FLOCALEID = {1}  ", "t_BD_Stock_L", base.Context.UserLocale.LCID);
            sb.AppendFormat(" left join {0} T4 on T0.FLOTID = T4.FLOTID ", "T_BD_LOTMASTER");
            sb.AppendFormat(" left join {0} T5 on T0.FBOMID = T5.FID ", "t_eng_bom");
            sb.AppendFormat(" left join {0} T6 on T0.FSTOCKORGID = T6.FORGID and T6.FLOCALEID = {1} ", "T_ORG_ORGANIZATIONS_L", base.Context.UserLocale.LCID);
            // The inner joins to the accounting range and unit tables keep only rows whose range
            // and unit exist there.
            sb.AppendFormat(" inner join {0} T7 on T0.FACCTGRANGEID = T7.FACCTGRANGEID ", "T_HS_ACCTGRANGE");
            sb.AppendFormat(" left  join {0} T8 on T0.FACCTGRANGEID = T8.FACCTGRANGEID and T8.FLOCALEID = {1} ", "T_HS_ACCTGRANGE_L", base.Context.UserLocale.LCID);
            sb.AppendFormat(" inner join {0} T9 on T0.FUNITID = T9.FUNITID ", "T_BD_UNIT");
            sb.AppendFormat(" left join {0} T10 on T0.FSTOCKSTATUSID = T10.FSTOCKSTATUSID and T10.FLOCALEID = {1} ", "T_BD_STOCKSTATUS_L", base.Context.UserLocale.LCID);
            sb.AppendFormat(" left join {0} T11 on T0.FOWNERID = T11.FORGID and T11.FLOCALEID = {1} ", "T_ORG_ORGANIZATIONS_L", base.Context.UserLocale.LCID);
            // Material property text is looked up in a fixed form enum by the stored FERPCLSID
            // value.
            sb.AppendFormat(" left join {0} T12 on T12.FID = '{1}' and T12.FVALUE = T0.FMATERPROPERTYID ", "T_META_FORMENUMITEM", "ac14913e-bd72-416d-a50b-2c7432bbff63");
            sb.AppendFormat(" left join {0} T12_L on T12.FENUMID = T12_L.FENUMID and T12_L.FLOCALEID = {1} ", "T_META_FORMENUMITEM_L", base.Context.UserLocale.LCID);
            sb.AppendFormat(" left join {0} T13 on T0.FMATERTYPEID = T13.FCATEGORYID and T13.FLOCALEID = {1} ", "T_BD_MATERIALCATEGORY_L", this.Context.UserLocale.LCID);
            sb.AppendFormat(" left join {0} T14 ON T0.FMATERIALGROUPID = T14.FID AND T14.FLOCALEID = {1} ", "T_BD_MATERIALGROUP_L", base.Context.UserLocale.LCID);
            // CHXNOADJUST hides rows whose accounting dimension already has a COGS or outsourced
            // custom adjustment bill.
            if (Convert.ToBoolean(filter.FilterParameter.CustomFilter["CHXNOADJUST"]))
            {
                sb.AppendFormat(" where T0.FACCTGDIMEHASADJ = '0' ");
            }
            // The outer query exists so the filter string below can refer to the output column
            // names of T.
            sb.AppendFormat(" ) T where 1= 1 ");
            // BOTP用自定义过滤条件
            if (!string.IsNullOrWhiteSpace(filter.FilterParameter.FilterString))
            {
                // The filter string is added as it is, so it must use column names from the inner
                // select.
                sb.AppendFormat(" and {0} ", filter.FilterParameter.FilterString);
            }
            // Runs the whole statement at once, creating and filling the report table.
            FINDBUtils.ExecuteWithTime(this.Context, sb.ToString());
        }
        private void SetExpenseFieldVisiable(IRptParams filter)
        {
            // 是否查看费用信息
            if (AcctgSystemId == 0 || !Convert.ToBoolean(filter.FilterParameter.CustomFilter["CHXEXPENSE"]))
            {
                return;
            }
            // Each expense column key is paired with the column index it gets when it has to be
            // added.
            var col2indexDic = new Dictionary<string, int> {
                    { "FEXPENSENUMBER", 19},
                    { "FEXPENSENAME", 20}
                };
            foreach (var column in col2indexDic)
            {
                // Columns are added only when a column list already exists; an empty or missing
                // list is left unchanged.
                if (!ListUtils.IsEmpty(filter.FilterParameter.ColumnInfo))
                {
                    var colInfo = filter.FilterParameter.ColumnInfo
                        .Where(o => StringUtils.EqualsIgnoreCase(o.Key, column.Key))
                        .FirstOrDefault();
                    // The key is compared without regard to case, so a column that is already
                    // present is not added a second time.
                    if (colInfo == null)
                    {
                        ColumnField newCol = new ColumnField { Key = column.Key, ColIndex = column.Value };
                        filter.FilterParameter.ColumnInfo.Insert(0, newCol);
                    }
                }
            }
        }
    }
}
