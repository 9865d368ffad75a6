/*
 * Builds a paged stock account report from a set of data providers that write into two temp
 * tables. GetList runs each provider's list SQL into a list temp table and returns one row per
 * stock organization, owner type and owner. BuilderReportSqlAndTempTable takes the cached list row
 * at the current position and has the providers fill a detail temp table for it. It then derives
 * opening rows (FFLAG -10) from provider rows flagged -100, and closing rows (FFLAG 100) from
 * opening plus in minus out. Finally it copies rows flagged -10, 0 and 100 into the output table
 * in material order. Initialize must run first, since it creates both temp tables before handing
 * their names to every provider.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts.Report;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.App.Data;
using System.Text;
using Kingdee.BOS.App;
using System.Transactions;
using System;
using Kingdee.BOS.Resource;
using IxbeNo.SCM.App.Stock.Report.StockAccount;

namespace IxbeNo.SCM.App.Stock.Report
{
	//余额表
    public class StockAccountRpt : SysReportBaseService
    {
        /// <summary>
        /// Data providers registered by RegisterRptBills. GetList and BuilderReportSqlAndTempTable
        /// both walk them in this registration order.
        /// </summary>
        List<AbstractStockAccountGetData> rptbills = new List<AbstractStockAccountGetData>();

        /// <summary>
        /// Detail temp table for one page. Providers write the -100 and 0 rows, and this class adds
        /// the -10 opening and 100 closing rows.
        /// </summary>
        string tempDetailTableName = "";
        /// <summary>
        /// List temp table of organization and owner combinations, filled by the providers' list
        /// SQL and read back by GetList.
        /// </summary>
        string tempListTableName = "";

        public override void Initialize()
        {
            // Move-type report: GetList supplies the page rows, and BuilderReportSqlAndTempTable
            // builds the data of one page at a time.
            base.ReportProperty.ReportType = ReportType.REPORTTYPE_MOVE;
            List<DecimalControlField> decimalControls = new List<DecimalControlField>();
            DecimalControlField FBEGINDEBIT = new DecimalControlField();
            FBEGINDEBIT.ByDecimalControlFieldName = "FBEGINDEBIT";
            FBEGINDEBIT.DecimalControlFieldName = "FAMOUNTDIGITS";
            DecimalControlField FBEGINCREDIT = new DecimalControlField();
            FBEGINCREDIT.ByDecimalControlFieldName = "FBEGINCREDIT";
            FBEGINCREDIT.DecimalControlFieldName = "FAMOUNTDIGITS";
            decimalControls.Add(FBEGINDEBIT);
            decimalControls.Add(FBEGINCREDIT);


            // The temp tables must exist before RegisterRptBills, which passes their names to
            // every provider. Swapping these two calls would hand the providers empty names.
            CreateTempTable();
            RegisterRptBills();
        }

        /// <summary>
        /// Fills tableName for the current page in four SQL steps: provider batch, opening insert,
        /// closing insert, then the final SELECT INTO. Each step reads what the one before wrote
        /// into the detail table.
        /// </summary>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {

            DynamicObject dyobj = filter.FilterParameter.CustomFilter;
            //获取明细查询条件
            if (CacheDataList == null || CacheDataList.Count == 0)
            {
                //没有数据
                return;
            }
            // The current page row; its FSTOCKORGID, FOWNERTYPEID and FOWNERID scope every
            // provider query below.
            DataRow row = CacheDataList[filter.CurrentPosition];

            DateTime closeDate = GetCloseDate(dyobj, Convert.ToInt64(row["FSTOCKORGID"]));

            StockAccountBase stockAccountBase = new StockAccountBase(Convert.ToInt64(row["FSTOCKORGID"]), row["FOWNERTYPEID"].ToString(), Convert.ToInt64(row["FOWNERID"]));
            List<SqlObject> sqlList = new List<SqlObject>();
            // Each provider gets the page scope and close date before its InitialGetData,
            // BuildGetDataFilter, GetDataSql sequence, and only appends statements to sqlList
            // here.
            foreach (AbstractStockAccountGetData rptbill in rptbills)
            {
                rptbill.SetPageBase(stockAccountBase);
                rptbill.SetCloseDate(closeDate);

                //创建初始化库存数据项
                rptbill.InitialGetData();
                //构造过滤器
                rptbill.BuildGetDataFilter();
                //生成sql语句
                rptbill.GetDataSql(sqlList);
            }
            // Runs all collected provider statements in one batch, so the detail table holds the
            // -100 and 0 rows before the balance steps read them.
            DBUtils.ExecuteBatch(Context, sqlList);

            StringBuilder sb = new StringBuilder();

            //期初数据
            var startDateSQL = GetKSQlFormat(Convert.ToDateTime(dyobj["StartDate"]));
            // Column list shared by the opening and closing inserts. INSERT ... SELECT maps by
            // position, so each SELECT below must supply values in exactly this order.
            string sField = string.Format("INSERT INTO {0} (FFLAG,FMATERIALID,FMATERIALNUMBER,FMATERIALNAME,FMATERIALSPEC,FDATE,FAUXPROPID,\r\n    FLOTNO,FSTOCKID,FSTOCKSTATUS,FBILLNAME,FBILLTYPENAME,FBILLNO,FBASEINUNITID,FBASEINUNITNAME,FBASEINQTY,FBASEINPRICE,\r\n\tFSTOCKINUNITID,FSTOCKINUNITNAME,FSTOCKINQTY,FSTOCKINPRICE,FAUXINUNITID,FAUXINUNITNAME,FAUXINQTY,FAUXINPRICE,FINAMOUNT,\r\n\tFBASEOUTUNITID,FBASEOUTUNITNAME,FBASEOUTQTY,FBASEOUTPRICE,FSTOCKOUTUNITID,FSTOCKOUTUNITNAME,FSTOCKOUTQTY,FSTOCKOUTPRICE,\r\n\tFAUXOUTUNITID,FAUXOUTUNITNAME,FAUXOUTQTY,FAUXOUTPRICE,FOUTAMOUNT,FBASEENDUNITID,FBASEENDUNITNAME,FBASEENDQTY,FBASEENDPRICE,\r\n\tFSTOCKENDUNITID,FSTOCKENDUNITNAME,FSTOCKENDQTY,FSTOCKENDPRICE,FAUXENDUNITID,FAUXENDUNITNAME,FAUXENDQTY,FAUXENDPRICE,FENDAMOUNT) ", this.tempDetailTableName);
            sb.AppendLine(sField);
            // Opening rows: all -100 rows of one material, aux property, lot and unit set collapse
            // into one -10 row dated at the start date. Base and aux end quantity and end amount
            // are summed; stock-unit quantity and every in/out column are zero. For example, two
            // -100 rows with base end quantity 30 and 20 give one -10 row of 50.
            sb.AppendLine("SELECT -10,FMATERIALID,FMATERIALNUMBER,FMATERIALNAME,FMATERIALSPEC,");
            sb.AppendFormat("\t\t{0} as FDATE,FAUXPROPID,FLOTNO,0 as FSTOCKID,0 as FSTOCKSTATUS,", startDateSQL);
            sb.AppendFormat("       '{0}' as FBILLNAME,'' as FBILLTYPENAME,'' as FBILLNO,", ResManager.LoadKDString("期初结存", "004021030000814", SubSystemType.SCM));
            sb.AppendLine("\t\t0 as FBASEINUNITID,'' as FBASEINUNITNAME,0 as FBASEINQTY,0 as FBASEINPRICE,");
            sb.AppendLine("\t\t0 as FSTOCKINUNITID,'' as FSTOCKINUNITNAME,0 as FSTOCKINQTY,0 as FSTOCKINPRICE,");
            sb.AppendLine("\t\t0 as FAUXINUNITID,'' as FAUXINUNITNAME,0 as FAUXINQTY,0 as FAUXINPRICE,0 as FINAMOUNT,");
            sb.AppendLine("\t\t0 as FBASEOUTUNITID,'' as FBASEOUTUNITNAME,0 as FBASEOUTQTY,0 as FBASEOUTPRICE,");
            sb.AppendLine("\t\t0 as FSTOCKOUTUNITID,'' as FSTOCKOUTUNITNAME,0 as FSTOCKOUTQTY,0 as FSTOCKOUTPRICE,");
            sb.AppendLine("\t\t0 as FAUXOUTUNITID,'' as FAUXOUTUNITNAME,0 as FAUXOUTQTY,0 as FAUXOUTPRICE,0 as FOUTAMOUNT,	");
            sb.AppendLine("\t\tFBASEENDUNITID,FBASEENDUNITNAME,SUM(FBASEENDQTY) as FBASEENDQTY,0 as FBASEENDPRICE,");
            sb.AppendLine("\t\tFSTOCKENDUNITID,FSTOCKENDUNITNAME,0 as FSTOCKENDQTY,0 as FSTOCKENDPRICE,");
            sb.AppendLine("\t\tFAUXENDUNITID,FAUXENDUNITNAME,SUM(FAUXENDQTY) as FAUXENDQTY,0 as FAUXINPRICE,SUM(FENDAMOUNT) as FENDAMOUNT");
            sb.AppendFormat("FROM {0} ", this.tempDetailTableName);
            sb.AppendLine(" WHERE FFLAG = -100");
            sb.AppendLine("GROUP BY FMATERIALID,FMATERIALNUMBER,FMATERIALNAME,FMATERIALSPEC,");
            sb.AppendLine("\t\tFAUXPROPID,FLOTNO,");
            sb.AppendLine("\t\tFBASEENDUNITID,FBASEENDUNITNAME,FSTOCKENDUNITID,FSTOCKENDUNITNAME,FAUXENDUNITID,FAUXENDUNITNAME");
            // Must run before the closing insert, which reads the -10 rows created here.
            DBUtils.Execute(this.Context, sb.ToString());
            
            //期末数据
            sb = new StringBuilder();
            var endDateSQL = GetKSQlFormat(Convert.ToDateTime(dyobj["EndDate"]));
            sb.AppendLine(sField);
            // Closing rows at the end date: the opening end value from the -10 rows plus total in
            // minus total out. For example, opening 50, in rows of 30 and 10 and an out row of 20
            // give 50 + 40 - 20 = 70.
            sb.AppendLine("SELECT 100,FMATERIALID,FMATERIALNUMBER,FMATERIALNAME,FMATERIALSPEC,");
            sb.AppendFormat("\t\t{0} as FDATE,FAUXPROPID,FLOTNO,0 as FSTOCKID,0 as FSTOCKSTATUS,", endDateSQL);
            sb.AppendFormat("       '{0}' as FBILLNAME,'' as FBILLTYPENAME,'' as FBILLNO,", ResManager.LoadKDString("期末结存", "004021030000817", SubSystemType.SCM));
            sb.AppendLine("\t\t0 as FBASEINUNITID,'' as FBASEINUNITNAME,0 as FBASEINQTY,0 as FBASEINPRICE,");
            sb.AppendLine("\t\t0 as FSTOCKINUNITID,'' as FSTOCKINUNITNAME,0 as FSTOCKINQTY,0 as FSTOCKINPRICE,");
            sb.AppendLine("\t\t0 as FAUXINUNITID,'' as FAUXINUNITNAME,0 as FAUXINQTY,0 as FAUXINPRICE,0 as FINAMOUNT,");
            sb.AppendLine("\t\t0 as FBASEOUTUNITID,'' as FBASEOUTUNITNAME,0 as FBASEOUTQTY,0 as FBASEOUTPRICE,");
            sb.AppendLine("\t\t0 as FSTOCKOUTUNITID,'' as FSTOCKOUTUNITNAME,0 as FSTOCKOUTQTY,0 as FSTOCKOUTPRICE,");
            sb.AppendLine("\t\t0 as FAUXOUTUNITID,'' as FAUXOUTUNITNAME,0 as FAUXOUTQTY,0 as FAUXOUTPRICE,0 as FOUTAMOUNT,	");
            // The CASE takes end quantity only from -10 rows, so end values on 0 rows are ignored.
            // The -10 rows add nothing to the in/out sums because their in and out columns were
            // written as zero.
            sb.AppendLine("\t\tFBASEENDUNITID,MAX(FBASEENDUNITNAME) as FBASEENDUNITNAME,SUM(case when FFLAG = -10 then FBASEENDQTY else 0 end)+SUM(FBASEINQTY)-SUM(FBASEOUTQTY) as FBASEENDQTY,0 as FBASEENDPRICE,");
            sb.AppendLine("\t\tFSTOCKENDUNITID,MAX(FSTOCKENDUNITNAME) as FSTOCKENDUNITNAME,0 as FSTOCKENDQTY,0 as FSTOCKENDPRICE,");
            sb.AppendLine("\t\tFAUXENDUNITID,MAX(FAUXENDUNITNAME) as FAUXENDUNITNAME,SUM(case when FFLAG = -10 then FAUXENDQTY else 0 end)+SUM(FAUXINQTY)-SUM(FAUXOUTQTY) as FAUXENDQTY,0 as FAUXINPRICE,SUM(case when FFLAG = -10 then FENDAMOUNT else 0 end)+SUM(FINAMOUNT)-SUM(FOUTAMOUNT) as FENDAMOUNT");
            sb.AppendFormat("FROM {0} ", this.tempDetailTableName);
            sb.AppendLine(" WHERE FFLAG in (-10,0)");
            // Grouped by unit ids only, with unit names taken by MAX, so differing names for the
            // same unit do not split a closing row.
            sb.AppendLine("GROUP BY FMATERIALID,FMATERIALNUMBER,FMATERIALNAME,FMATERIALSPEC,");
            sb.AppendLine("\t\tFAUXPROPID,FLOTNO,");
            sb.AppendLine("\t\tFBASEENDUNITID,FSTOCKENDUNITID,FAUXENDUNITID");
            DBUtils.Execute(this.Context, sb.ToString());
            //输出结果
            //插入临时表		
            string selectFields = "FMATERIALID,FFLAG,FDATE,FAUXPROPID,FLOTNO";


            // KSQL_SEQ is the base-class sequence template; it is formatted here with the same
            // columns used by the ORDER BY below.
            KSQL_SEQ = string.Format(KSQL_SEQ, selectFields);

            sb = new StringBuilder();
            // The dialect marker sends the statement as native SQL. SELECT ... INTO creates the
            // output table named by the caller.
            sb.AppendLine("/*dialect*/ ");
            // Unit name columns are not copied; the output carries only unit ids.
            sb.Append("SELECT FMATERIALID,FMATERIALNUMBER,FMATERIALNAME,FMATERIALSPEC,FDATE,FAUXPROPID,\r\n    FLOTNO,FSTOCKID,FSTOCKSTATUS,FBILLNAME,FBILLTYPENAME,FBILLNO,FBASEINUNITID,FBASEINQTY,FBASEINPRICE,\r\n\tFSTOCKINUNITID,FSTOCKINQTY,FSTOCKINPRICE,FAUXINUNITID,FAUXINQTY,FAUXINPRICE,FINAMOUNT,\r\n\tFBASEOUTUNITID,FBASEOUTQTY,FBASEOUTPRICE,FSTOCKOUTUNITID,FSTOCKOUTQTY,FSTOCKOUTPRICE,\r\n\tFAUXOUTUNITID,FAUXOUTQTY,FAUXOUTPRICE,FOUTAMOUNT,FBASEENDUNITID,FBASEENDQTY,FBASEENDPRICE,\r\n\tFSTOCKENDUNITID,FSTOCKENDQTY,FSTOCKENDPRICE,FAUXENDUNITID,FAUXENDQTY,FAUXENDPRICE,FENDAMOUNT");
            sb.AppendFormat(" ,{0} into {1} ", KSQL_SEQ, tableName);
            sb.AppendFormat("FROM {0} ", this.tempDetailTableName);
            // The raw -100 provider rows stay behind; only opening, movement and closing rows
            // reach the output.
            sb.AppendLine(" WHERE FFLAG in (-10,0,100)");
            sb.AppendFormat("ORDER BY {0}", selectFields);
            DBUtils.Execute(this.Context, sb.ToString());
        }

        /// <summary>
        /// Latest stock close date of the organization strictly before the filter start date. MAX
        /// over no matching rows yields a single NULL row, so the result stays
        /// KDTimeZone.MinSystemDateTime when the organization has no earlier close.
        /// </summary>
        private DateTime GetCloseDate(DynamicObject dyobj, long stockorgId)
        {
            DateTime startDate = Convert.ToDateTime(dyobj["StartDate"]);
            DateTime CloseDate = Kingdee.BOS.KDTimeZone.MinSystemDateTime;
            var strSQL = "SELECT max(FCLOSEDATE) as FCloseDate FROM T_STK_CLOSEPROFILE WHERE FORGID=@orgId and FCLOSEDATE<@startdate";
            var pams = new List<SqlParam>() { new SqlParam("@orgId", DbType.Int64, stockorgId), new SqlParam("@startdate", DbType.DateTime, startDate) };
            using (var reader = DBUtils.ExecuteReader(this.Context, strSQL, pams))
            {
                while (reader.Read())
                {
                    if (!Convert.IsDBNull(reader["FCloseDate"]))
                    {
                        CloseDate = Convert.ToDateTime(reader["FCloseDate"]);
                    }
                }

            }
            return CloseDate;

        }

        /// <summary>
        /// Header titles for the current page: organization as number(name), owner type, owner,
        /// filter dates, and the material and stock ranges. The result stays empty when there are
        /// no cached rows or no stock organization in the filter.
        /// </summary>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            ReportTitles result = new ReportTitles();
            if (CacheDataList == null || CacheDataList.Count == 0)
            {
                //没有数据
                return result;
            }
            DataRow curr = CacheDataList[filter.CurrentPosition];

            DynamicObject dyobj = filter.FilterParameter.CustomFilter;
            // Same stock-organization test GetList uses to decide whether any list rows exist.
            if (dyobj["StockOrgId"] != null && !string.IsNullOrWhiteSpace(dyobj["StockOrgId"].ToString()))
            {
                result.AddTitle("FStockOrgName", string.Format("{0}({1})", curr["FSTOCKORGNUMBER"].ToString(), curr["FSTOCKORGNAME"].ToString()));
                result.AddTitle("FOwnerType", curr["FOWNERTYPENAME"].ToString());
                result.AddTitle("FOwner", curr["FOWNERNAME"].ToString());

                result.AddTitle("FStartDate", dyobj["StartDate"].ToString());
                result.AddTitle("FEndDate", dyobj["EndDate"].ToString());
                result.AddTitle("FMaterialScope", GetTitle((DynamicObject)dyobj["FromMaterialId"], (DynamicObject)dyobj["ToMaterialId"]));
                result.AddTitle("FStockScope", GetTitle((DynamicObject)dyobj["FromStockId"], (DynamicObject)dyobj["ToStockId"]));
            }

            return result;
        }

        /// <summary>
        /// Builds the page list: each provider writes its organization and owner combinations into
        /// the list temp table, which is then read back whole.
        /// </summary>
        public override DataTable GetList(IRptParams filter)
        {
            DataTable resultTable = new DataTable();

            DynamicObject dyobj = filter.FilterParameter.CustomFilter;
            // Without a stock organization no provider SQL runs, and an empty table with no
            // columns is returned.
            if (dyobj["StockOrgId"] == null || string.IsNullOrWhiteSpace(dyobj["StockOrgId"].ToString()))
            {
                //没有数据
                return resultTable;
            }
            List<SqlObject> sqlList = new List<SqlObject>();
            // Each provider receives the full filter before its InitialGetList, BuildListFilter,
            // GetListSql sequence. All statements are run together after the loop.
            foreach (AbstractStockAccountGetData rptbill in rptbills)
            {
                rptbill.SetRptParms(filter);
                rptbill.InitialGetList();
                rptbill.BuildListFilter();
                rptbill.GetListSql(sqlList);
            }
            DBUtils.ExecuteBatch(Context, sqlList);
            string sCommand = string.Format("SELECT  FSTOCKORGID, FSTOCKORGNUMBER,FSTOCKORGNAME,FOWNERTYPEID,FOWNERTYPENAME,FOWNERID,FOWNERNUMBER,FOWNERNAME FROM {0} ", this.tempListTableName);
            resultTable = DBUtils.ExecuteDataSet(this.Context, sCommand).Tables[0];
            return resultTable;
        }

        public override void DropTempTable()
        {
        }



        /// <summary>
        /// Formats a range as number(name)--number(name); a null end contributes nothing. For
        /// example, from M001(Bolt) with no upper bound gives "M001(Bolt)--", and both null give
        /// "--".
        /// </summary>
        private string GetTitle(DynamicObject from, DynamicObject to)
        {
            string resultTitle = "";
            if (from != null)
            {
                resultTitle = string.Format("{0}({1})", from["Number"].ToString(), from["Name"].ToString());
            }
            resultTitle += "--";
            if (to != null)
            {
                resultTitle += string.Format("{0}({1})", to["Number"].ToString(), to["Name"].ToString());

            }
            return resultTitle;

        }

        /// <summary>
        /// Builds an inclusive quoted range on filterKey, dropping a null bound. Key FNUMBER, from
        /// A, to Z gives "(FNUMBER &lt;= 'Z') AND (FNUMBER &gt;= 'A')", because JoinFilterString
        /// puts its second argument first.
        /// </summary>
        private string GetObjectFilter(string filterKey, object from, object to)
        {
            string sFilter = "";
            if (from != null)
            {
                sFilter = string.Format("{0} >= '{1}'", filterKey, from.ToString());
            }
            if (to != null)
            {
                sFilter = JoinFilterString(sFilter, string.Format("{0} <= '{1}'", filterKey, to.ToString()));
            }
            return sFilter;
        }

        private void CreateTempTable()
        {

            // Both temp table names come from the platform's IDBService, so each Initialize gets
            // its own pair.
            IDBService dbService = ServiceHelper.GetService<IDBService>();
            tempDetailTableName = dbService.CreateTemporaryTableName(Context);
            StringBuilder sSql = new StringBuilder();
            sSql.AppendFormat("CREATE TABLE {0} (", tempDetailTableName);
            sSql.AppendLine("   FMATERIALID             int                  not null, ");
            sSql.AppendLine("   FMATERIALNUMBER          nvarchar(80)        not null, ");
            sSql.AppendLine("   FMATERIALNAME            nvarchar(255)       not null default ' ', ");
            sSql.AppendLine("   FMATERIALSPEC            nvarchar(510)       null default ' ', ");
            sSql.AppendLine("   FDATE			datetime                  null,");
            sSql.AppendLine("   FAUXPROPID          int                  null,");
            sSql.AppendLine("   FLOTNO			nvarchar(255)              not null default ' ',");
            sSql.AppendLine("   FSTOCKID             int              not null default 0,");
            sSql.AppendLine("   FSTOCKSTATUS         int              not null default 0,");
            sSql.AppendLine("   FBILLNAME           nvarchar(100)              not null default ' ',");
            sSql.AppendLine("   FBILLTYPENAME       nvarchar(100)              not null default ' ',");
            sSql.AppendLine("   FBILLNO             nvarchar(255)              not null default ' ',");
            sSql.AppendLine("   FBASEINUNITID        int					not null default 0,");
            sSql.AppendLine("   FBASEINUNITNAME      nvarchar(80)			not null default ' ',");
            sSql.AppendLine("   FBASEINQTY           decimal(23,10)		not null default 0,");
            sSql.AppendLine("   FBASEINPRICE			decimal(23,10)		not null default 0,");
            sSql.AppendLine("   FSTOCKINUNITID        int					not null default 0,");
            sSql.AppendLine("   FSTOCKINUNITNAME      nvarchar(80)			not null default ' ',");
            sSql.AppendLine("   FSTOCKINQTY           decimal(23,10)		not null default 0,");
            sSql.AppendLine("   FSTOCKINPRICE			decimal(23,10)		not null default 0,");
            sSql.AppendLine("   FAUXINUNITID        int					not null default 0,");
            sSql.AppendLine("   FAUXINUNITNAME      nvarchar(80)			not null default ' ',");
            sSql.AppendLine("   FAUXINQTY           decimal(23,10)		not null default 0,");
            sSql.AppendLine("   FAUXINPRICE			decimal(23,10)		not null default 0,");
            sSql.AppendLine("   FINAMOUNT			decimal(23,10)		not null default 0,");
            sSql.AppendLine("   FBASEOUTUNITID        int					not null default 0,");
            sSql.AppendLine("   FBASEOUTUNITNAME      nvarchar(80)			not null default ' ',");
            sSql.AppendLine("   FBASEOUTQTY           decimal(23,10)		not null default 0,");
            sSql.AppendLine("   FBASEOUTPRICE			decimal(23,10)		not null default 0,");
            sSql.AppendLine("   FSTOCKOUTUNITID        int					not null default 0,");
            sSql.AppendLine("   FSTOCKOUTUNITNAME      nvarchar(80)			not null default ' ',");
            sSql.AppendLine("   FSTOCKOUTQTY           decimal(23,10)		not null default 0,");
            sSql.AppendLine("   FSTOCKOUTPRICE			decimal(23,10)		not null default 0,");
            sSql.AppendLine("   FAUXOUTUNITID        int					not null default 0,");
            sSql.AppendLine("   FAUXOUTUNITNAME      nvarchar(80)			not null default ' ',");
            sSql.AppendLine("   FAUXOUTQTY           decimal(23,10)		not null default 0,");
            sSql.AppendLine("   FAUXOUTPRICE			decimal(23,10)		not null default 0,");
            sSql.AppendLine("   FOUTAMOUNT			decimal(23,10)		not null default 0,");
            sSql.AppendLine("   FBASEENDUNITID        int					not null default 0,");
            sSql.AppendLine("   FBASEENDUNITNAME      nvarchar(80)			not null default ' ',");
            sSql.AppendLine("   FBASEENDQTY           decimal(23,10)		not null default 0,");
            sSql.AppendLine("   FBASEENDPRICE			decimal(23,10)		not null default 0,");
            sSql.AppendLine("   FSTOCKENDUNITID        int					not null default 0,");
            sSql.AppendLine("   FSTOCKENDUNITNAME      nvarchar(80)			not null default ' ',");
            sSql.AppendLine("   FSTOCKENDQTY           decimal(23,10)		not null default 0,");
            sSql.AppendLine("   FSTOCKENDPRICE			decimal(23,10)		not null default 0,");
            sSql.AppendLine("   FAUXENDUNITID        int					not null default 0,");
            sSql.AppendLine("   FAUXENDUNITNAME      nvarchar(80)			not null default ' ',");
            sSql.AppendLine("   FAUXENDQTY           decimal(23,10)		not null default 0,");
            sSql.AppendLine("   FAUXENDPRICE			decimal(23,10)		not null default 0,");
            sSql.AppendLine("   FENDAMOUNT			decimal(23,10)		not null default 0,");
            // Rows inserted without FFLAG get 0, the value the closing step reads as in/out rows.
            sSql.AppendLine("   FFLAG			        int		not null default 0,");
            sSql.AppendLine("   FUNIQUENUMBER			nvarchar(100)		not null default '' ");
            sSql.AppendLine(")");

            // RequiresNew runs the CREATE TABLE in its own transaction, completed apart from any
            // ambient one.
            using (KDTransactionScope scope = new KDTransactionScope(TransactionScopeOption.RequiresNew))
            {
                DBUtils.Execute(Context, sSql.ToString());
                scope.Complete();
            }



            // The list table holds one row per organization, owner type and owner; its columns
            // match the SELECT in GetList.
            tempListTableName = dbService.CreateTemporaryTableName(Context);
            sSql = new StringBuilder();
            sSql.AppendFormat("CREATE TABLE {0} (", tempListTableName);
            sSql.AppendLine("   FSTOCKORGID             int                  not null, ");
            sSql.AppendLine("   FSTOCKORGNUMBER          nvarchar(80)        not null, ");
            sSql.AppendLine("   FSTOCKORGNAME            nvarchar(100)       not null default ' ', ");
            sSql.AppendLine("   FOWNERTYPEID             varchar(36)         not null default ' ', ");
            sSql.AppendLine("   FOWNERTYPENAME          nvarchar(100)        not null, ");
            sSql.AppendLine("   FOWNERID             int                  not null, ");
            sSql.AppendLine("   FOWNERNUMBER          nvarchar(100)        not null, ");
            sSql.AppendLine("   FOWNERNAME            nvarchar(255)       not null default ' ' ");
            sSql.AppendLine(")");

            using (KDTransactionScope scope = new KDTransactionScope(TransactionScopeOption.RequiresNew))
            {
                DBUtils.Execute(Context, sSql.ToString());
                scope.Complete();
            }

        }

        private void RegisterRptBills()
        {
            // Clear keeps a repeated call from registering the providers twice.
            rptbills.Clear();
            rptbills.Add(new PurReceiveGetData());
            rptbills.Add(new StkInvGetData());
            //其他入库

            rptbills.Add(new InStockGetData());
            //其他出库

            rptbills.Add(new OutStockGetData());
            //生产领退料
            rptbills.Add(new MRBGetData());
            // Each provider captures the context and both temp table names here, which is why
            // CreateTempTable must already have set them.
            foreach (AbstractStockAccountGetData rptbill in rptbills)
            {
                rptbill.Initial(this.Context, this.tempListTableName, this.tempDetailTableName);
            }
        }

        /// <summary>
        /// 拼接两个查询条件
        /// </summary>
        /// <param name="filter1"></param>
        /// <param name="filter2"></param>
        /// <returns></returns>
        protected string JoinFilterString(string filter1, string filter2)
        {
            // If either side is empty the other is returned unchanged. Otherwise both are wrapped
            // and joined as (filter2) AND (filter1), second argument first.
            if (StringUtils.IsEmpty(filter1))
            {
                return filter2;
            }
            else if (StringUtils.IsEmpty(filter2))
            {
                return filter1;
            }
            return string.Format("({0}) AND ({1})", filter2, filter1);
        }


        /// <summary>
        /// 得到参数化的KSQL
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        private string GetKSQlFormat(DateTime dateTime)
        {
            // KSQL timestamp escape {ts'...'} with month and day lacking leading zeros and a
            // 24-hour time. The opening and closing inserts embed it as FDATE without a dialect
            // marker, so KSQL translates it.
            return "{ts'" + dateTime.ToString("yyyy-M-d HH:mm:ss") + "'}";
        }
    }

    /// <summary>
    /// Read-only scope of one report page: stock organization, owner type and owner. A new one is
    /// built from the current list row on each BuilderReportSqlAndTempTable call and passed to
    /// every provider through SetPageBase.
    /// </summary>
    public class StockAccountBase
    {

        private long _stockOrgId;
        private string _ownerTypeId;
        private long _ownerId;
        public StockAccountBase(long stockOrgId, string ownerTypeId, long ownerId)
        {
            _stockOrgId = stockOrgId;
            _ownerTypeId = ownerTypeId;
            _ownerId = ownerId;
        }

        public long StockOrgId
        {
            get { return _stockOrgId; }
        }
        public string OwnerTypeId
        {
            get { return _ownerTypeId; }
        }
        public long OwnerId
        {
            get { return _ownerId; }
        }

    }


}
