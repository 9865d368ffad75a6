/*
 * Computes the amounts for several receivables lists by building SQL text, running it against the
 * sales outbound, receivable, receipt, refund and sales invoice tables, and mapping each result
 * row into a record. Each public method first calls GetPermissionClient for the main organization
 * to get the customer numbers the user may see. It then passes those numbers to its query as one
 * table-typed parameter that is joined against customer numbers. The queries follow one pattern:
 * an optional TOP from showcount, filters on organization, the currency list and status 'C',
 * customer and currency names in the user's locale, and a descending sort on the main amount.
 * Every amount is divided by 10000 as it is read back.
 */
using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.FIN.AR.Common.Core.ARCloud;
using IxbeNo.FIN.AR.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;


namespace IxbeNo.FIN.AR.App.Core
{
    /// <summary>
    /// Implements IARCloudService and has no fields. Each call builds its own parameter list and
    /// SQL from its arguments and the Context, so calls share no state and can come in any order.
    /// </summary>
    public class ARCloudService : IARCloudService
    {
        /// <summary>
        /// 未确认销售额（应收列表）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mainBuzOrgId">当前主业务组织（上下文来的）</param>
        /// <param name="currencyId"></param>
        /// <param name="showcount">展示几条(10条)</param>
        /// <param name="amtUnit">由上下文金额单位转换而来</param>
        /// <returns></returns>
        public List<ARCloudUnRecRecord> GetUnconfirmRecRecord(Context ctx, long mainBuzOrgId, List<long> currencyId, int showcount, string amtUnit)
        {
            // The permission lookup takes a list of organizations, so the single main organization
            // is wrapped in a one-element list.
            List<long> lstOrgs = new List<long>();
            lstOrgs.Add(mainBuzOrgId);
            List<string> permissionClients = GetPermissionClient(ctx, lstOrgs);   //  结算客户列表
            List<SqlParam> paramList = new List<SqlParam>();  // 查询参数列表
            paramList.Add(new SqlParam("@MAINBUZORGID", KDDbType.Int64, mainBuzOrgId));
            // The user's default locale LCID selects which T_BD_CUSTOMER_L row supplies the
            // customer name. The join is inner, so a customer with no name row in that locale
            // drops out of the result.
            paramList.Add(new SqlParam("@FLOCALEID", KDDbType.Int64, ctx.DefaultLocale.LCID));
            // The permitted customer numbers are bound as a single table-typed parameter rather
            // than written into the SQL text. The query expands it with fn_StrSplit and joins on
            // cut.FNumber, so only those customers remain.
            paramList.Add(new SqlParam("@FID", KDDbType.udt_varchartable, permissionClients.ToArray()));

            StringBuilder sqlstr = new StringBuilder();  // 查询语句
            sqlstr.AppendLine("select ");

            // -1 means no limit. Any other value becomes a TOP clause: showcount 10 yields "select
            // top 10 ...", which, with the descending sort at the end, keeps the ten largest
            // balances.
            if (showcount != -1)    // 性能优化
            {
                sqlstr.AppendFormat("top {0} ", showcount);
            }

            // The select order fixes the ordinals read below: customer id 0, name 1, settlement
            // currency 2, symbol 3, then sales 4, confirmed receivable 5 and balance 6.
            sqlstr.AppendLine("bt1.FCUSTOMERID,cutl.FNAME,bt1.FSettleCurrID,cur.FSYSMBOL,");
            sqlstr.AppendLine("sum(ISNULL(bt1.FBillAllAmount,0)) as FSalesAmount,sum(ISNULL(bt1.FALLAMOUNT,0)) as FConfirmRecAmt,");
            sqlstr.AppendLine("(sum(ISNULL(bt1.FBillAllAmount,0))-sum(ISNULL(bt1.FALLAMOUNT,0))) as FBalanceAmt");
            sqlstr.AppendLine("from(");
            // Inner level: one row per outbound bill and its amount, paired with the receivable amount
            // summed from its linked entries.
            sqlstr.AppendLine(" select t1.FCUSTOMERID ,t2.FSettleCurrID ,t2.FBillAllAmount,sum(ISNULL(t4.FALLAMOUNT,0)) as FALLAMOUNT");
            // The inner level is grouped by t1.FID, so each outbound bill's FBillAllAmount is
            // counted once even when several receivable entries link to it. For example, a bill of
            // 50000 with linked entries of 20000 and 10000 gives one inner row of 50000 / 30000
            // and a balance of 20000.
            sqlstr.AppendLine(" from T_SAL_OUTSTOCK t1");
            sqlstr.AppendLine(" join T_SAL_OUTSTOCKFIN t2 on t1.FID=t2.FID");
            // Only link rows whose source table is T_SAL_OUTSTOCKENTRY are matched. The left joins
            // keep bills that have no receivable yet; their linked amount becomes 0 through
            // ISNULL, so the whole bill amount counts toward the balance.
            sqlstr.AppendLine("left join T_AR_RECEIVABLEENTRY_LK t3 on t3.FSBILLID=t1.FID and t3.FSTABLENAME='T_SAL_OUTSTOCKENTRY'");
            sqlstr.AppendLine("left join T_AR_RECEIVABLEENTRY t4 on t4.FENTRYID=t3.FENTRYID");
            // Only outbound bills with status 'C', a settlement currency in the list and the main
            // organization as stock organization are counted. The currency ids are written in as a
            // comma list, so [1, 7] becomes "in (1,7)".
            sqlstr.AppendFormat(" where t1.FDOCUMENTSTATUS='C' and t2.FSETTLECURRID in ({0}) and t1.FSTOCKORGID=@MAINBUZORGID ", string.Join(",", currencyId));
            sqlstr.AppendLine(" group by  t1.FID ,t1.FCUSTOMERID ,t2.FSettleCurrID ,t2.FBillAllAmount");
            sqlstr.AppendLine(" ) bt1");
            // Customers and currencies must also have status 'C'. These are inner joins, so rows
            // pointing at any other customer or currency are dropped.
            sqlstr.AppendLine("join T_BD_CUSTOMER cut on cut.FCUSTID=bt1.FCUSTOMERID and cut.FDOCUMENTSTATUS='C'");
            // The cardinality hint is filled with the number of permitted customers so the
            // optimizer has a row estimate for the split list.
            sqlstr.AppendFormat("  inner join (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',',2)) b) tid on cut.FNumber=tid.FID ", permissionClients.Count);
            sqlstr.AppendLine("join T_BD_CUSTOMER_L cutl on cutl.FCUSTID=cut.FCUSTID and cutl.FLOCALEID=@FLOCALEID");
            sqlstr.AppendLine("join T_BD_CURRENCY cur on cur.FCURRENCYID=bt1.FSettleCurrID and cur.FDOCUMENTSTATUS='C' ");
            // The outer grouping gives one row per customer and settlement currency, summing all
            // of that customer's bills.
            sqlstr.AppendLine("group by bt1.FCUSTOMERID,bt1.FSettleCurrID,cur.FSYSMBOL,cutl.FNAME");
            sqlstr.AppendLine("order by FBalanceAmt desc");


            IEnumerable<IDataRecord> reader = DBUtils.ExecuteEnumerable(ctx, sqlstr.ToString(), CommandType.Text, paramList.ToArray());
            List<ARCloudUnRecRecord> lstARCloudRecord = new List<ARCloudUnRecRecord>();
            ARCloudUnRecRecord record;
            foreach (var item in reader)
            {
                record = new ARCloudUnRecRecord();

                record.CustomerID = item.GetInt32(0);
                record.CustomerName = item.GetString(1);
                record.CurrencyID = item.GetInt32(2);
                record.CurrencySymbol = item.GetString(3);
                // Amounts are divided by 10000 after reading, so a stored sum of 250000 is
                // returned as 25. Each of the three columns is divided separately, so the balance
                // still equals sales minus confirmed.
                record.SalesAmount = item.GetDecimal(4) / 10000;
                record.ConfirmRecAmt = item.GetDecimal(5) / 10000;
                record.BalanceAmt = item.GetDecimal(6) / 10000;

                lstARCloudRecord.Add(record);
            }
            return lstARCloudRecord;
        }

        /// <summary>
        /// 获取客户的过滤范围结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstOrgs"></param>
        /// <returns></returns>
        private List<string> GetPermissionClient(Context ctx, List<long> lstOrgs)
        {
            // Loads the data rule for BD_Customer as it applies when looked up from AR_receivable,
            // limited to the given organizations, and turns it into a filter string for the
            // customer query.
            DataRuleFilterParamenter dataRuleParamenter = new DataRuleFilterParamenter("BD_Customer");
            dataRuleParamenter.ParentFormId = "AR_receivable";
            dataRuleParamenter.IsLookUp = true;
            dataRuleParamenter.bzIsolateOrgIds = lstOrgs;
            DataRuleFilterObject custFilter = PermissionServiceHelper.LoadDataRuleFilter(ctx, dataRuleParamenter);

            string custStr = string.Empty;
            // A blank filter string means no data rule applies. The customer query then runs with
            // an empty filter instead of a rule filter.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(custFilter.FilterString))
            {
                custStr = custFilter.FilterString;
            }
            else
            {
                custStr = string.Empty;
            }

            // Only FNUMBER is selected because the SQL in the public methods matches permitted
            // customers on cut.FNumber, not on the internal id.
            var queryBuilder = new QueryBuilderParemeter
            {
                FormId = "BD_Customer",
                SelectItems = SelectorItemInfo.CreateItems("FNUMBER"),
                FilterClauseWihtKey = custStr
            };

            DynamicObjectCollection custCollection = QueryServiceHelper.GetDynamicObjectCollection(ctx, queryBuilder, null);

            // Distinct leaves each number once. That keeps the table parameter free of repeats and
            // makes the count used in the cardinality hint match the distinct customers.
            return custCollection.Select(item => Convert.ToString(item["FNUMBER"])).Distinct().ToList();
        }

        /// <summary>
        /// 应收款 返回查询结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mainBuzOrgId"></param>
        /// <param name="currencyId"></param>
        /// <param name="showcount"></param>
        /// <param name="amtUnit"></param>
        /// <returns></returns>
        public List<ARCloudRecord> GetReceiveRecord(Context ctx, long mainBuzOrgId, List<long> currencyId, int showcount, string amtUnit)
        {
            List<long> lstOrgs = new List<long>();
            lstOrgs.Add(mainBuzOrgId);
            List<string> permissionClients = GetPermissionClient(ctx, lstOrgs);   //  结算客户列表

            List<SqlParam> paramList = new List<SqlParam>();  // 查询参数列表
            paramList.Add(new SqlParam("@MAINBUZORGID", KDDbType.Int64, mainBuzOrgId));
            paramList.Add(new SqlParam("@FLOCALEID", KDDbType.Int64, ctx.DefaultLocale.LCID));
            paramList.Add(new SqlParam("@FID", KDDbType.udt_varchartable, permissionClients.ToArray()));

            StringBuilder sqlstr = new StringBuilder();  // 查询语句
            sqlstr.AppendLine("select ");

            if (showcount != -1)    // 性能优化
            {
                sqlstr.AppendFormat("top {0} ", showcount);
            }

            // Produces one row per customer and currency: ordinals 0 customer id, 1 name, 2
            // currency id, 3 symbol, 4 summed receivable balance.
            sqlstr.AppendLine(" bt1.FCUSTOMERID, cutl.FNAME ,bt1.FCURRENCYID,cur.FSYSMBOL,sum(ISNULL(bt1.FRECBALANCE,0)) as FRecBalance");
            sqlstr.AppendLine("from  (");
            sqlstr.AppendLine("select t1.FCUSTOMERID,t1.FCURRENCYID, ");
            // For each receivable bill, the balance is the header FALLAMOUNTFOR minus the
            // FRELATEHADPAYAMOUNT summed over all its plan rows. Grouping by t1.FID and
            // FALLAMOUNTFOR keeps the header amount once. For example, a bill of 100000 with plan
            // rows paid 30000 and 20000 gives 50000.
            sqlstr.AppendLine("isnull(t1.FALLAMOUNTFOR,0)-sum(isnull(t2.FRELATEHADPAYAMOUNT,0)) as FRECBALANCE");
            sqlstr.AppendLine("from T_AR_RECEIVABLE t1");
            // This is an inner join, so a bill with no T_AR_RECEIVABLEPLAN row produces no inner
            // row and adds nothing to the balance.
            sqlstr.AppendLine("join T_AR_RECEIVABLEPLAN t2 on t2.FID=t1.FID");
            sqlstr.AppendFormat("where t1.FSETTLEORGID=@MAINBUZORGID and t1.FDOCUMENTSTATUS='C' and t1.FCURRENCYID in ({0}) ", string.Join(",", currencyId));
            sqlstr.AppendLine("group by t1.FID,t1.FCUSTOMERID,t1.FCURRENCYID,t1.FALLAMOUNTFOR");
            sqlstr.AppendLine(") bt1");
            sqlstr.AppendLine("join T_BD_CUSTOMER cut on cut.FCUSTID=bt1.FCUSTOMERID and cut.FDOCUMENTSTATUS='C'");
            sqlstr.AppendFormat("  inner join (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',',2)) b) tid on cut.FNumber=tid.FID ", permissionClients.Count);
            sqlstr.AppendLine("join T_BD_CUSTOMER_L cutl on cutl.FCUSTID=cut.FCUSTID and cutl.FLOCALEID=@FLOCALEID");
            sqlstr.AppendLine("join T_BD_CURRENCY cur on cur.FCURRENCYID=bt1.FCURRENCYID and cur.FDOCUMENTSTATUS='C' ");
            // Only customers whose FCorrespondOrgId is 0 are counted here. The two inner-dealing
            // methods below take the nonzero ones, so the customer sets do not overlap.
            sqlstr.AppendLine("where cut.FCorrespondOrgId=0");
            sqlstr.AppendLine("group by  bt1.FCUSTOMERID ,cutl.FNAME,bt1.FCURRENCYID,cur.FSYSMBOL");
            sqlstr.AppendLine("order by FRECBALANCE desc");


            IEnumerable<IDataRecord> reader = DBUtils.ExecuteEnumerable(ctx, sqlstr.ToString(), CommandType.Text, paramList.ToArray());
            // The first query's text was already passed on as a string, so the builder can be
            // cleared and reused for the second query.
            sqlstr.Clear();
            // The second query nets receipts against refunds per contact unit and currency. The
            // full join keeps pairs found on only one side, and ISNULL takes the keys from
            // whichever side exists, so a refund-only pair yields a negative amount.
            sqlstr.AppendLine("select isnull(tt1.FCONTACTUNIT,tt2.FCONTACTUNIT),isnull(tt1.FCURRENCYID,tt2.FCURRENCYID),isnull(tt1.FAMOUNT,0)-isnull(tt2.FAMOUNT,0) ");
            sqlstr.AppendLine("from ");
            sqlstr.AppendLine("(select t1.FCONTACTUNIT,t1.FCURRENCYID, ");
            // On the receipt side, entry receipt totals are summed and their written-off amounts
            // subtracted, per contact unit and currency.
            sqlstr.AppendLine("sum(isnull(t3.FRECTOTALAMOUNTFOR,0))-Sum(ISNULL(t3.FWRITTENOFFAMOUNTFOR,0)) as FAMOUNT ");
            sqlstr.AppendLine("     from T_AR_RECEIVEBILL t1 ");
            sqlstr.AppendLine("     join T_AR_RECEIVEBILLENTRY t3 on t3.FID=t1.fid ");
            // Only receipt bills with status 'C', a listed currency and this one bill type id are
            // taken. Unlike the first query, there is no organization or permitted-customer filter
            // here.
            sqlstr.AppendFormat("where  t1.FDOCUMENTSTATUS='C'  and t1.FCURRENCYID  in ({0})  and  t1.FBILLTYPEID = '36cf265bd8c3452194ed9c83ec5e73d2' ", string.Join(",", currencyId));
            sqlstr.AppendLine("group by t1.FCONTACTUNIT,t1.FCURRENCYID) tt1");
            sqlstr.AppendLine("full join ");
            sqlstr.AppendLine("(select t1.FCONTACTUNIT,t1.FCURRENCYID, ");
            // On the refund side, entry refund amounts minus their written-off amounts, limited to
            // refund bills of a single bill type id.
            sqlstr.AppendLine("sum(ISNULL(t4.FREFUNDAMOUNTFOR,0))-sum(ISNULL(t4.FWRITTENOFFAMOUNTFOR,0)) as FAMOUNT ");
            sqlstr.AppendLine("     from T_AR_REFUNDBILL t1 ");
            sqlstr.AppendLine("     join T_AR_REFUNDBILLENTRY t4 on t1.FID=t4.FID  ");
            sqlstr.AppendFormat("where  t1.FDOCUMENTSTATUS='C'  and t1.FCURRENCYID  in ({0})  and  t1.FBILLTYPEID = 'ef06f87d394a462d9f96cb2397803372' ", string.Join(",", currencyId));
            sqlstr.AppendLine("group by t1.FCONTACTUNIT,t1.FCURRENCYID)  ");
            sqlstr.AppendLine("tt2 on tt1.FCONTACTUNIT=tt2.FCONTACTUNIT and tt1.FCURRENCYID=tt2.FCURRENCYID ");
            sqlstr.AppendLine("left join T_BD_CUSTOMER cut on cut.FCUSTID=tt1.FCONTACTUNIT and cut.FDOCUMENTSTATUS='C' ");
            sqlstr.AppendLine("left join T_BD_CURRENCY cur on cur.FCURRENCYID=tt1.FCURRENCYID and cur.FDOCUMENTSTATUS='C' ");
            // No parameter list is passed because this query binds no parameters.
            IEnumerable<IDataRecord> reader1 = DBUtils.ExecuteEnumerable(ctx, sqlstr.ToString(), CommandType.Text, null);


            List<ARCloudRecord> lstARCloudRecord = new List<ARCloudRecord>();

            // For each receivable row, the netted amount is looked up in the second result by
            // customer and currency. The first match is used; if there is none, FirstOrDefault
            // gives decimal 0, so NonVerifyAmt is 0.
            foreach (var item in reader)
            {
                ARCloudRecord record = new ARCloudRecord();

                record.CustomerId = item.GetInt32(0);
                record.CustomerName = item.GetString(1);
                record.CurrencyId = item.GetInt32(2);
                record.CurrencySymbol = item.GetString(3);
                // For example, a receivable balance of 500000 and a net receipt of 120000 give
                // ARNonVerifyAmt 50 and NonVerifyAmt 12.
                record.ARNonVerifyAmt = item.GetDecimal(4) / 10000;
                if (reader1 != null)
                {
                    record.NonVerifyAmt = reader1.Where(it => record.CustomerId == it.GetInt32(0) && record.CurrencyId == it.GetInt32(1)).Select(it => it.GetDecimal(2)).FirstOrDefault() / 10000;
                }
                lstARCloudRecord.Add(record);
            }
            return lstARCloudRecord;
        }

        /// <summary>
        /// 无开票应收列表 返回查询结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mainBuzOrgId"></param>
        /// <param name="currencyId"></param>
        /// <param name="showcount"></param>
        /// <param name="amtUnit"></param>
        /// <returns></returns>
        public List<ARCloudRecord> GetInvoicedRecord(Context ctx, long mainBuzOrgId, List<long> currencyId, int showcount, string amtUnit)
        {
            List<long> lstOrgs = new List<long>();
            lstOrgs.Add(mainBuzOrgId);
            List<string> permissionClients = GetPermissionClient(ctx, lstOrgs);   //  结算客户列表

            List<SqlParam> paramList = new List<SqlParam>();  // 查询参数列表
            paramList.Add(new SqlParam("@MAINBUZORGID", KDDbType.Int64, mainBuzOrgId));
            // The same organization id is bound a second time as @MAINBUZORGID1 for the invoice
            // subquery's filter.
            paramList.Add(new SqlParam("@MAINBUZORGID1", KDDbType.Int64, mainBuzOrgId));
            paramList.Add(new SqlParam("@FLOCALEID", KDDbType.Int64, ctx.DefaultLocale.LCID));
            paramList.Add(new SqlParam("@FID", KDDbType.udt_varchartable, permissionClients.ToArray()));


            StringBuilder sqlstr = new StringBuilder();  // 查询语句
            sqlstr.AppendLine("select ");

            if (showcount != -1)    // 性能优化
            {
                sqlstr.AppendFormat("top {0} ", showcount);
            }
            // Ordinals: 0 customer id, 1 name, 2 currency id, 3 symbol, 4 the receivable-side
            // difference FNONINVAMT, 5 the invoice-side difference FINVAMT.
            sqlstr.AppendLine("bt1.FCUSTOMERID,cutl.FNAME,bt1.FCURRENCYID,cur.FSYSMBOL,ISNULL(bt1.FNONINVAMT,0) as FNONINVAMT,ISNULL(bt2.FINVAMT,0) as  FINVAMT");
            sqlstr.AppendLine("from (");
            // On the receivable side, per customer and currency, summed entry FALLAMOUNTFOR minus
            // summed FOPENAMOUNTFOR. For example, 300000 − 100000 gives 200000.
            sqlstr.AppendLine("select t1.FCUSTOMERID,t1.FCURRENCYID,SUM(ISNULL(t2.FALLAMOUNTFOR,0))-SUM(ISNULL(t2.FOPENAMOUNTFOR,0)) as FNONINVAMT");
            sqlstr.AppendLine("from T_AR_RECEIVABLE t1");
            sqlstr.AppendLine("join  T_AR_RECEIVABLEENTRY t2 on t2.FID=t1.FID ");
            sqlstr.AppendFormat("where  t1.FSETTLEORGID=@MAINBUZORGID and t1.FDOCUMENTSTATUS='C' and t1.FCURRENCYID in ({0})  ", string.Join(",", currencyId));
            sqlstr.AppendLine("group by t1.FCUSTOMERID,t1.FCURRENCYID");
            sqlstr.AppendLine(") bt1");
            // The invoice side is left-joined, so a customer with receivables but no sales
            // invoices in the listed currencies still appears, with FINVAMT 0 through ISNULL.
            // Pairs that have only invoices are not returned.
            sqlstr.AppendLine("left join (");
            // The invoice side applies the same difference formula to T_IV_SALESICENTRY, grouped
            // by customer and currency so it lines up one-to-one with the receivable side.
            sqlstr.AppendLine("select t1.FCUSTOMERID,t1.FCURRENCYID,SUM(ISNULL(t2.FALLAMOUNTFOR,0))-SUM(ISNULL(t2.FOPENAMOUNTFOR,0)) as FINVAMT");
            sqlstr.AppendLine("from  T_IV_SALESIC t1");
            sqlstr.AppendLine("join  T_IV_SALESICENTRY t2 on t1.FID=t2.FID");
            sqlstr.AppendFormat("where  t1.FSETTLEORGID=@MAINBUZORGID1 and t1.FDOCUMENTSTATUS='C' and t1.FCURRENCYID in ({0})  ", string.Join(",", currencyId));
            sqlstr.AppendLine("group by t1.FCUSTOMERID,t1.FCURRENCYID");
            sqlstr.AppendLine(") bt2 on bt1.FCUSTOMERID=bt2.FCUSTOMERID and bt1.FCURRENCYID=bt2.FCURRENCYID ");
            sqlstr.AppendLine("join T_BD_CUSTOMER cut on cut.FCUSTID=bt1.FCUSTOMERID and cut.FDOCUMENTSTATUS='C'");
            sqlstr.AppendFormat("  inner join (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',',2)) b) tid on cut.FNumber=tid.FID ", permissionClients.Count);
            sqlstr.AppendLine("join T_BD_CUSTOMER_L cutl on cutl.FCUSTID=cut.FCUSTID and cutl.FLOCALEID=@FLOCALEID");
            sqlstr.AppendLine("join T_BD_CURRENCY cur on cur.FCURRENCYID=bt1.FCURRENCYID and cur.FDOCUMENTSTATUS='C' ");
            // As in GetReceiveRecord, only customers with FCorrespondOrgId 0 are counted.
            sqlstr.AppendLine("where cut.FCorrespondOrgId=0");

            // Both subqueries are already grouped by customer and currency, so the outer select
            // needs no grouping of its own. Rows are sorted by the receivable-side amount.
            sqlstr.AppendLine("order by FNONINVAMT desc");

            IEnumerable<IDataRecord> reader = DBUtils.ExecuteEnumerable(ctx, sqlstr.ToString(), CommandType.Text, paramList.ToArray());


            List<ARCloudRecord> lstARCloudRecord = new List<ARCloudRecord>();

            foreach (var item in reader)
            {
                ARCloudRecord record = new ARCloudRecord();

                record.CustomerId = item.GetInt32(0);
                record.CustomerName = item.GetString(1);
                record.CurrencyId = item.GetInt32(2);
                record.CurrencySymbol = item.GetString(3);
                // Column 4 goes to ARNonVerifyAmt and column 5 to NonVerifyAmt, each divided by
                // 10000.
                record.ARNonVerifyAmt = item.GetDecimal(4) / 10000;
                record.NonVerifyAmt = item.GetDecimal(5) / 10000;
                lstARCloudRecord.Add(record);
            }
            return lstARCloudRecord;
        }


        /// <summary>
        /// 内部往来应收 查询结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mainBuzOrgId"></param>
        /// <param name="currencyId"></param>
        /// <param name="showcount"></param>
        /// <param name="amtUnit"></param>
        /// <returns></returns>
        public List<ARInnerRecRecord> GetInnerNonClearRecRecord(Context ctx, long mainBuzOrgId, List<long> currencyId, List<long> acctSys, int showcount, string amtUnit)
        {
            List<long> lstOrgs = new List<long>();
            lstOrgs.Add(mainBuzOrgId);
            List<string> permissionClients = GetPermissionClient(ctx, lstOrgs);   //  结算客户列表

            List<SqlParam> paramList = new List<SqlParam>();  // 查询参数列表
            paramList.Add(new SqlParam("@MAINBUZORGID", KDDbType.Int64, mainBuzOrgId));
            paramList.Add(new SqlParam("@FLOCALEID", KDDbType.Int64, ctx.DefaultLocale.LCID));
            // @FLOCALEID1 carries the same LCID as @FLOCALEID and is used for the account system
            // name join.
            paramList.Add(new SqlParam("@FLOCALEID1", KDDbType.Int64, ctx.DefaultLocale.LCID));
            paramList.Add(new SqlParam("@FID", KDDbType.udt_varchartable, permissionClients.ToArray()));

            StringBuilder sqlstr = new StringBuilder();  // 查询语句
            sqlstr.AppendLine("select ");

            if (showcount != -1)    // 性能优化
            {
                sqlstr.AppendFormat("top {0} ", showcount);
            }

            // Ordinals: 0 customer id, 1 customer name, 2 currency id, 3 symbol, 4 account system
            // id, 5 account system name, 6 summed balance.
            sqlstr.AppendLine("bt1.FCUSTOMERID, cutl.FNAME as FCUTNAME ,bt1.FCURRENCYID,cur.FSYSMBOL,bt1.FACCOUNTSYSTEM,acct.FNAME as FACCTNAME,sum(ISNULL(bt1.FRecBalance,0)) as FAMT");
            sqlstr.AppendLine("from  (");
            sqlstr.AppendLine("select t1.FCUSTOMERID,t1.FCURRENCYID,t1.FACCOUNTSYSTEM, ");
            // This is the same per-bill balance as in GetReceiveRecord (header amount minus summed
            // plan payments), but kept separate for each accounting system.
            sqlstr.AppendLine("isnull(t1.FALLAMOUNTFOR,0)-sum(isnull(t2.FRELATEHADPAYAMOUNT,0)) as FRecBalance");
            sqlstr.AppendLine("from T_AR_RECEIVABLE t1");
            sqlstr.AppendLine("join T_AR_RECEIVABLEPLAN t2 on t2.FID=t1.FID");
            // Here the customer and permission joins sit inside the inner query, so bills of
            // customers outside the permitted list never reach the outer sum.
            sqlstr.AppendLine("join T_BD_CUSTOMER cut on cut.FCUSTID=t1.FCUSTOMERID and cut.FDOCUMENTSTATUS='C'");
            sqlstr.AppendFormat("  inner join (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',',2)) b) tid on cut.FNumber=tid.FID ", permissionClients.Count);
            // Only customers with a nonzero FCorrespondOrgId are counted, which is the complement
            // of the set used by GetReceiveRecord and GetInvoicedRecord.
            sqlstr.AppendLine("where  t1.FSETTLEORGID=@MAINBUZORGID and cut.FCorrespondOrgId!=0 and  ");
            // The account system ids are written in the same way as the currencies, so [3] becomes
            // "in (3)". Both lists go straight into the SQL text.
            sqlstr.AppendFormat("t1.FDOCUMENTSTATUS='C' and t1.FCURRENCYID in ({0}) and t1.FACCOUNTSYSTEM in ({1})", string.Join(",", currencyId), string.Join(",", acctSys));
            sqlstr.AppendLine("group by  t1.FID,t1.FCUSTOMERID,t1.FCURRENCYID,t1.FALLAMOUNTFOR,t1.FACCOUNTSYSTEM");
            sqlstr.AppendLine(") bt1");
            sqlstr.AppendLine("join T_BD_CUSTOMER_L cutl on cutl.FCUSTID=bt1.FCUSTOMERID and cutl.FLOCALEID=@FLOCALEID");
            sqlstr.AppendLine("join T_BD_CURRENCY cur on cur.FCURRENCYID=bt1.FCURRENCYID and cur.FDOCUMENTSTATUS='C' ");
            // Account system names come from T_ORG_ACCOUNTSYSTEM_L in the user's locale. An
            // account system without a name row in that locale drops its rows from the result.
            sqlstr.AppendLine("join T_ORG_ACCOUNTSYSTEM_L acct on acct.FACCTSYSTEMID=bt1.FACCOUNTSYSTEM and acct.FLOCALEID=@FLOCALEID1");
            sqlstr.AppendLine("group by  bt1.FCUSTOMERID ,cutl.FNAME,bt1.FCURRENCYID,cur.FSYSMBOL,bt1.FACCOUNTSYSTEM,acct.FNAME");
            sqlstr.AppendLine("order by FAMT desc");

            IEnumerable<IDataRecord> reader = DBUtils.ExecuteEnumerable(ctx, sqlstr.ToString(), CommandType.Text, paramList.ToArray());


            List<ARInnerRecRecord> lstARCloudRecord = new List<ARInnerRecRecord>();

            ARInnerRecRecord record;
            foreach (var item in reader)
            {
                record = new ARInnerRecRecord();

                record.CustomerId = item.GetInt32(0);
                record.CustomerName = item.GetString(1);
                record.CurrencyId = item.GetInt32(2);
                record.CurrencySymbol = item.GetString(3);
                record.AcctSysId = item.GetInt32(4);
                record.AcctSysName = item.GetString(5);
                // The amount in column 6 is divided by 10000, so 70000 is returned as 7.
                record.NonVerifyAmt = item.GetDecimal(6) / 10000;
                lstARCloudRecord.Add(record);
            }
            return lstARCloudRecord;
        }

        /// <summary>
        /// 无开票内部往来应收 查询结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mainBuzOrgId"></param>
        /// <param name="currencyId"></param>
        /// <param name="showcount"></param>
        /// <param name="amtUnit"></param>
        /// <returns></returns>
        public List<ARInnerRecRecord> GetInnerNonClearInvoiceRecord(Context ctx, long mainBuzOrgId, List<long> currencyId, List<long> acctSys, int showcount, string amtUnit)
        {
            List<long> lstOrgs = new List<long>();
            lstOrgs.Add(mainBuzOrgId);
            List<string> permissionClients = GetPermissionClient(ctx, lstOrgs);   //  结算客户列表

            List<SqlParam> paramList = new List<SqlParam>();  // 查询参数列表
            paramList.Add(new SqlParam("@MAINBUZORGID", KDDbType.Int64, mainBuzOrgId));
            paramList.Add(new SqlParam("@FLOCALEID", KDDbType.Int64, ctx.DefaultLocale.LCID));
            paramList.Add(new SqlParam("@FLOCALEID1", KDDbType.Int64, ctx.DefaultLocale.LCID));
            paramList.Add(new SqlParam("@FID", KDDbType.udt_varchartable, permissionClients.ToArray()));

            StringBuilder sqlstr = new StringBuilder();  // 查询语句
            sqlstr.AppendLine("select ");

            if (showcount != -1)    // 性能优化
            {
                sqlstr.AppendFormat("top {0} ", showcount);
            }

            // This method has a single level: the amount is summed straight from receivable
            // entries per customer, currency and account system as FALLAMOUNTFOR minus
            // FOPENAMOUNTFOR. No per-bill step is needed because no header amount enters the sum.
            sqlstr.AppendLine("t1.FCUSTOMERID,cutl.FNAME AS FCUTNAME,t1.FCURRENCYID,cur.FSYSMBOL,t1.FACCOUNTSYSTEM,acct.FNAME AS FACCTNAME,(sum(ISNULL(t2.FALLAMOUNTFOR,0))-SUM( ISNULL(t2.FOPENAMOUNTFOR,0))) as FNONINVAMT");
            sqlstr.AppendLine("from T_AR_RECEIVABLE t1");
            sqlstr.AppendLine("join  T_AR_RECEIVABLEENTRY t2 on t2.FID=t1.FID");
            sqlstr.AppendLine("join T_BD_CUSTOMER cut on cut.FCUSTID=t1.FCUSTOMERID and cut.FDOCUMENTSTATUS='C'");
            // The permitted customer numbers are joined before grouping, so only their entries are
            // summed.
            sqlstr.AppendFormat("  inner join (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',',2)) b) tid on cut.FNumber=tid.FID ", permissionClients.Count);
            sqlstr.AppendLine("join T_BD_CUSTOMER_L cutl on cutl.FCUSTID=cut.FCUSTID and cutl.FLOCALEID=@FLOCALEID");
            sqlstr.AppendLine("join T_BD_CURRENCY cur on cur.FCURRENCYID=t1.FCURRENCYID and cur.FDOCUMENTSTATUS='C' ");
            sqlstr.AppendLine("join T_ORG_ACCOUNTSYSTEM_L acct on acct.FACCTSYSTEMID=t1.FACCOUNTSYSTEM and acct.FLOCALEID=@FLOCALEID1");

            // Only customers with a nonzero FCorrespondOrgId and receivables with status 'C', a
            // listed currency and a listed account system are counted.
            sqlstr.AppendLine("where  t1.FSETTLEORGID=@MAINBUZORGID and cut.FCorrespondOrgId!=0 and ");
            sqlstr.AppendFormat("t1.FDOCUMENTSTATUS='C' and t1.FCURRENCYID in ({0}) and t1.FACCOUNTSYSTEM in ({1})", string.Join(",", currencyId), string.Join(",", acctSys));
            // The name and symbol columns are in the grouping so they can be selected alongside
            // the summed amount.
            sqlstr.AppendLine("group by t1.FCUSTOMERID,cutl.FNAME,t1.FCURRENCYID,cur.FSYSMBOL,t1.FACCOUNTSYSTEM,acct.FNAME");
            sqlstr.AppendLine("order by FNONINVAMT desc");

            IEnumerable<IDataRecord> reader = DBUtils.ExecuteEnumerable(ctx, sqlstr.ToString(), CommandType.Text, paramList.ToArray());


            List<ARInnerRecRecord> lstARCloudRecord = new List<ARInnerRecRecord>();

            ARInnerRecRecord record;
            foreach (var item in reader)
            {
                record = new ARInnerRecRecord();

                record.CustomerId = item.GetInt32(0);
                record.CustomerName = item.GetString(1);
                record.CurrencyId = item.GetInt32(2);
                record.CurrencySymbol = item.GetString(3);
                record.AcctSysId = item.GetInt32(4);
                record.AcctSysName = item.GetString(5);
                // Column 6 is divided by 10000. For example, a difference of 70000 is returned as
                // 7.
                record.NonVerifyAmt = item.GetDecimal(6) / 10000;
                lstARCloudRecord.Add(record);
            }
            return lstARCloudRecord;
        }
    }
}
