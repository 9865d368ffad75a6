using System;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.PAT.Model;
using IxbeNo.FIN.AR.App.Core.ARCloudCheck;
using IxbeNo.FIN.AR.App.Core.BadDebt;
using Xunit;

namespace Enterprise.Tests
{
    // Verified under Mono against the local PostgreSQL.
    public class P049_FINARAppCoreTests
    {
        [Fact]
        public void BadDebtWriteOffsAreSummedPerCustomerBetweenTwoBillDates()
        {
            // KDDBConnectionString (App.config) names the local PostgreSQL database kdtest.
            FreshDomain.Run(BadDebtSums);
        }

        const string WriteOff = "5e1697dd50eda8";
        const string Recovery = "5fe2de8c7c3bdc";

        static void BadDebtSums()
        {
            var ctx = new Context();
            try
            {
                DBUtils.Execute(ctx, "CREATE TABLE T_AR_MATCK (FID BIGINT, FBILLTYPEID VARCHAR(36), FSETTLEORGID BIGINT, FDATE TIMESTAMP)");
                DBUtils.Execute(ctx, "CREATE TABLE T_AR_MATCKENTRY (FID BIGINT, FCURRENCYID BIGINT, FCONTACTUNITTYPE VARCHAR(36), FCONTACTUNIT BIGINT, FPRESETBASE1 BIGINT, FPRESETBASE2 BIGINT, FMATCHAMOUNT DECIMAL(23,10), FMATCHAMOUNTFOR DECIMAL(23,10))");
                DBUtils.Execute(ctx, "CREATE TABLE T_AR_BADDEBT (FID BIGINT, FBILLNO VARCHAR(80), FDATE TIMESTAMP, FSETTLEORGID BIGINT, FISINIT VARCHAR(1))");
                // Organisation 100, customer 7: a write-off on 10 Jan (100), two on 15 Feb (40 + 60), one on 1 Mar (5),
                // a recovery on 20 Feb (30); organisation 200 writes off 999 on 15 Feb.
                DBUtils.Execute(ctx, "INSERT INTO T_AR_MATCK VALUES (1, '" + WriteOff + "', 100, '2026-01-10'), (2, '" + WriteOff + "', 100, '2026-02-15'), (3, '" + WriteOff + "', 100, '2026-03-01'), (4, '" + Recovery + "', 100, '2026-02-20'), (5, '" + WriteOff + "', 200, '2026-02-15')");
                DBUtils.Execute(ctx, "INSERT INTO T_AR_MATCKENTRY VALUES (1, 1, 'BD_Customer', 7, 0, 0, 100, 100), (2, 1, 'BD_Customer', 7, 0, 0, 40, 40), (2, 1, 'BD_Customer', 7, 0, 0, 60, 60), (3, 1, 'BD_Customer', 7, 0, 0, 5, 5), (4, 1, 'BD_Customer', 7, 0, 0, 30, 30), (5, 1, 'BD_Customer', 7, 0, 0, 999, 999)");
                DBUtils.Execute(ctx, "INSERT INTO T_AR_BADDEBT VALUES (1, 'BD001', '2026-01-31', 100, '1'), (2, 'BD002', '2026-02-28', 200, '0')");

                var service = new BadDebtBillService();
                DateTime lastTime = new DateTime(2026, 1, 31), curTime = new DateTime(2026, 2, 28);

                // Up to and including the last bad-debt date: only January's 100.
                DynamicObjectCollection before = service.GetLastSumBadAmountfor(ctx, 100, lastTime);
                Assert.Single(before);
                Assert.Equal(100m, Convert.ToDecimal(before[0]["FSUMMATCHAMOUNTFOR"]));

                // After it up to the current date: February's two write-offs, one row; March and the other organisation stay out.
                DynamicObjectCollection period = service.GetCurBadAmountfor(ctx, 100, lastTime, curTime);
                Assert.Single(period);
                Assert.Equal(7L, Convert.ToInt64(period[0]["FCONTACTUNIT"]));
                Assert.Equal(100m, Convert.ToDecimal(period[0]["FCURMATCHAMOUNT"]));

                // Recoveries are a bill type of their own.
                DynamicObjectCollection recovered = service.GetCurBadRecoverAmountfor(ctx, 100, lastTime, curTime);
                Assert.Equal(30m, recovered.Sum(r => Convert.ToDecimal(r["FCURMATCHAMOUNTFOR"])));

                // Only organisation 200 has a bad-debt bill that is not an initial one.
                Assert.False(service.ExistsNoInistBadDebtBill(ctx, 100));
                Assert.True(service.ExistsNoInistBadDebtBill(ctx, 200));
            }
            finally
            {
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_AR_MATCK");
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_AR_MATCKENTRY");
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_AR_BADDEBT");
            }
        }

        [Fact]
        public void BadDebtPeriodSumsKeepTheSecondPresetBase()
        {
            FreshDomain.Run(BadDebtPresetBases);
        }

        static void BadDebtPresetBases()
        {
            var ctx = new Context();
            try
            {
                DBUtils.Execute(ctx, "CREATE TABLE T_AR_MATCK (FID BIGINT, FBILLTYPEID VARCHAR(36), FSETTLEORGID BIGINT, FDATE TIMESTAMP)");
                DBUtils.Execute(ctx, "CREATE TABLE T_AR_MATCKENTRY (FID BIGINT, FCURRENCYID BIGINT, FCONTACTUNITTYPE VARCHAR(36), FCONTACTUNIT BIGINT, FPRESETBASE1 BIGINT, FPRESETBASE2 BIGINT, FMATCHAMOUNT DECIMAL(23,10), FMATCHAMOUNTFOR DECIMAL(23,10))");
                // A write-off and a recovery in the period, both on preset bases 3 and 4.
                DBUtils.Execute(ctx, "INSERT INTO T_AR_MATCK VALUES (1, '" + WriteOff + "', 100, '2026-02-15'), (2, '" + Recovery + "', 100, '2026-02-20')");
                DBUtils.Execute(ctx, "INSERT INTO T_AR_MATCKENTRY VALUES (1, 1, 'BD_Customer', 7, 3, 4, 50, 50), (2, 1, 'BD_Customer', 7, 3, 4, 20, 20)");
                var service = new BadDebtBillService();
                DateTime lastTime = new DateTime(2026, 1, 31), curTime = new DateTime(2026, 2, 28);
                foreach (DynamicObjectCollection rows in new[] { service.GetCurBadAmountfor(ctx, 100, lastTime, curTime), service.GetCurBadRecoverAmountfor(ctx, 100, lastTime, curTime) })
                {
                    Assert.Single(rows);
                    Assert.Equal(3L, Convert.ToInt64(rows[0]["FPRESETBASE1"]));
                    Assert.Equal(4L, Convert.ToInt64(rows[0]["FPRESETBASE2"]));
                }
            }
            finally
            {
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_AR_MATCK");
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_AR_MATCKENTRY");
            }
        }

        [Fact]
        public void OtherReceivableWriteOffsAreCheckedAndRepairedPerBill()
        {
            FreshDomain.Run(OtherReceivableChecks);
        }

        const string OtherRec = "FMACHTYPE=3|FBILLTYPE=AR_OTHERRECABLE";

        static Context CheckContext()
        {
            // The checks read the time service; under Mono its first touch of System.Web drops appSettings (see P001).
            string connection = System.Configuration.ConfigurationManager.AppSettings["KDDBConnectionString"];
            if (!System.Web.Hosting.HostingEnvironment.IsHosted)
            {
                System.Configuration.ConfigurationManager.AppSettings.Set("KDDBConnectionString", connection);
            }
            return new Context();
        }

        static void OtherReceivableChecks()
        {
            var ctx = CheckContext();
            try
            {
                DBUtils.Execute(ctx, "CREATE TABLE T_AR_OTHERRECABLE (FID BIGINT, FBILLNO VARCHAR(80), FDATE TIMESTAMP, FBILLTYPEID VARCHAR(36), FAMOUNT DECIMAL(23,10), FWRITTENOFFAMOUNT DECIMAL(23,10), FWRITTENOFFAMOUNTFOR DECIMAL(23,10), FWRITTENOFFSTATUS CHAR(1))");
                DBUtils.Execute(ctx, "CREATE TABLE T_AR_RECMACTHLOGENTRY (FENTRYID BIGINT, FSRCBILLID BIGINT, FSRCBILLNO VARCHAR(80), FSRCROWID BIGINT, FSOURCEFROMID VARCHAR(36), FCURWRITTENOFFAMOUNT DECIMAL(23,10), FCURWRITTENOFFAMOUNTFOR DECIMAL(23,10))");
                DBUtils.Execute(ctx, "CREATE TABLE T_AP_PAYMATCHLOGENTRY (FENTRYID BIGINT, FSRCBILLID BIGINT, FSRCBILLNO VARCHAR(80), FSRCROWID BIGINT, FSOURCEFROMID VARCHAR(36), FCURWRITTENOFFAMOUNTFOR DECIMAL(23,10))");
                DBUtils.Execute(ctx, "CREATE TABLE T_BAS_BILLTYPE_L (FBILLTYPEID VARCHAR(36), FLOCALEID INT, FNAME VARCHAR(80))");
                DBUtils.Execute(ctx, "INSERT INTO T_BAS_BILLTYPE_L VALUES ('bt', " + ctx.UserLocale.LCID + ", 'Other')");
                // OR001 (100, settled) has logs on two rows, 60 + 40; OR002 (100, settled) has one log of 30.
                DBUtils.Execute(ctx, "INSERT INTO T_AR_OTHERRECABLE VALUES (1, 'OR001', '2026-02-01', 'bt', 100, 100, 90, 'C'), (2, 'OR002', '2026-02-02', 'bt', 100, 100, 100, 'C')");
                DBUtils.Execute(ctx, "INSERT INTO T_AR_RECMACTHLOGENTRY VALUES (1, 1, 'OR001', 11, 'AR_OtherRecAble', 60, 60), (2, 1, 'OR001', 12, 'AR_OtherRecAble', 40, 40), (3, 2, 'OR002', 21, 'AR_OtherRecAble', 30, 30)");

                // Both checks compare each bill with the total of its logs, so only OR002 is reported, once.
                foreach (Action<PatCheckResult> check in new Action<PatCheckResult>[] { m => new CheckBillWrittenOffAmount().ExecutePatrolCheckItem(ctx, OtherRec, m), m => new CheckBillandRecordNoMatch().ExecutePatrolCheckItem(ctx, OtherRec, m) })
                {
                    var model = new PatCheckResult();
                    check(model);
                    Assert.Equal(new[] { "OR002" }, model.CheckResultHeadList.SelectMany(h => h.CheckResultEntryList).Select(e => e.SrcBillNo));
                }

                // Head-level results carry no entry id; the repair still takes every reported bill.
                var result = new PatCheckResult();
                foreach (long id in new[] { 1L, 2L })
                {
                    var head = new PatCheckResultHead(0);
                    head.CheckResultEntryList.Add(new PatCheckResultEntry(0) { SrcBillId = id });
                    result.CheckResultHeadList.Add(head);
                }
                new CheckBillandLogMatchAmount().RepairCheckItem(ctx, OtherRec, result);
                DynamicObjectCollection bills = DBUtils.ExecuteDynamicObject(ctx, "SELECT FID, FWRITTENOFFAMOUNTFOR FROM T_AR_OTHERRECABLE ORDER BY FID");
                Assert.Equal(new[] { 100m, 30m }, bills.Select(b => Convert.ToDecimal(b["FWRITTENOFFAMOUNTFOR"])));
            }
            finally
            {
                foreach (string table in new[] { "T_AR_OTHERRECABLE", "T_AR_RECMACTHLOGENTRY", "T_AP_PAYMATCHLOGENTRY", "T_BAS_BILLTYPE_L" })
                {
                    DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + table);
                }
            }
        }

        [Fact]
        public void ReceivableSettlementStatusesAreCheckedAndRepaired()
        {
            FreshDomain.Run(ReceivableStatusChecks);
        }

        static string[] BillNos(PatCheckResult model)
        {
            return model.CheckResultHeadList.SelectMany(h => h.CheckResultEntryList).Select(e => e.SrcBillNo).OrderBy(n => n).ToArray();
        }

        static void ReceivableStatusChecks()
        {
            var ctx = CheckContext();
            try
            {
                DBUtils.Execute(ctx, "CREATE TABLE T_AR_RECEIVABLE (FID BIGINT, FBILLNO VARCHAR(80), FDATE TIMESTAMP, FBILLTYPEID VARCHAR(36), FSETTLEORGID BIGINT, FDOCUMENTSTATUS CHAR(1), FBUSINESSTYPE VARCHAR(20), FALLAMOUNTFOR DECIMAL(23,10), FWRITTENOFFSTATUS CHAR(1))");
                DBUtils.Execute(ctx, "CREATE TABLE T_AR_RECEIVABLEPLAN (FENTRYID BIGINT, FID BIGINT, FWRITTENOFFSTATUS CHAR(1))");
                DBUtils.Execute(ctx, "CREATE TABLE T_AR_RECEIVABLEENTRY (FENTRYID BIGINT, FID BIGINT, FBASICUNITQTY DECIMAL(23,10), FOPENQTY DECIMAL(23,10), FALLAMOUNTFOR DECIMAL(23,10), FOPENAMOUNTFOR DECIMAL(23,10), FOPENSTATUS CHAR(1))");
                DBUtils.Execute(ctx, "CREATE TABLE T_BAS_BILLTYPE (FBILLTYPEID VARCHAR(36), FBILLFORMID VARCHAR(36))");
                DBUtils.Execute(ctx, "INSERT INTO T_BAS_BILLTYPE VALUES ('bt', 'AR_receivable')");
                // AR001 (standard) is partly settled by its head while both plan rows are settled; its entry is fully
                // invoiced by quantity (5 of 5) but marked partly. AR002 (expense) has one settled and one partly settled
                // plan row; its entry is fully invoiced by amount (100 of 100) but marked partly.
                DBUtils.Execute(ctx, "INSERT INTO T_AR_RECEIVABLE VALUES (1, 'AR001', '2026-02-01', 'bt', 100, 'C', 'BZ', 100, 'B'), (2, 'AR002', '2026-02-02', 'bt', 100, 'C', 'FY', 100, 'B')");
                DBUtils.Execute(ctx, "INSERT INTO T_AR_RECEIVABLEPLAN VALUES (11, 1, 'C'), (12, 1, 'C'), (21, 2, 'B'), (22, 2, 'C')");
                DBUtils.Execute(ctx, "INSERT INTO T_AR_RECEIVABLEENTRY VALUES (13, 1, 5, 5, 100, 100, 'B'), (23, 2, 0, 0, 100, 100, 'B')");

                var heads = new PatCheckResult();
                new CheckBillHeadandEntryStatus().ExecutePatrolCheckItem(ctx, "FMACHTYPE=3|FBILLTYPE=AR_RECEIVABLE", heads);
                Assert.Equal(new[] { "AR001" }, BillNos(heads));

                var entries = new PatCheckResult();
                new CheckBillMatchStatusandInfo().ExecutePatrolCheckItem(ctx, "FMACHTYPE=4|FBILLTYPE=AR_RECEIVABLE", entries);
                Assert.Equal(new[] { "AR001", "AR002" }, BillNos(entries));
                // The standard entry is judged by quantity, the expense entry by amount: both are fully invoiced.
                new CheckBillMatchStatusandInfo().RepairCheckItem(ctx, "FMACHTYPE=4|FBILLTYPE=AR_RECEIVABLE", entries);
                DynamicObjectCollection rows = DBUtils.ExecuteDynamicObject(ctx, "SELECT FOPENSTATUS FROM T_AR_RECEIVABLEENTRY ORDER BY FENTRYID");
                Assert.Equal(new[] { "C", "C" }, rows.Select(r => Convert.ToString(r["FOPENSTATUS"])));
            }
            finally
            {
                foreach (string table in new[] { "T_AR_RECEIVABLE", "T_AR_RECEIVABLEPLAN", "T_AR_RECEIVABLEENTRY", "T_BAS_BILLTYPE" })
                {
                    DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + table);
                }
            }
        }

        [Fact]
        public void ReceivableEntriesWhoseInvoicedQuantityDiffersFromTheLinkedOneAreReported()
        {
            FreshDomain.Run(ReceivableQuantityChecks);
        }

        static void ReceivableQuantityChecks()
        {
            var ctx = CheckContext();
            try
            {
                DBUtils.Execute(ctx, "CREATE TABLE T_AR_RECEIVABLE (FID BIGINT, FBILLNO VARCHAR(80), FDATE TIMESTAMP, FBILLTYPEID VARCHAR(36), FSETTLEORGID BIGINT, FDOCUMENTSTATUS CHAR(1), FBUSINESSTYPE VARCHAR(20), FSETACCOUNTTYPE CHAR(1), FBYVERIFY CHAR(1))");
                DBUtils.Execute(ctx, "CREATE TABLE T_AR_RECEIVABLEENTRY (FENTRYID BIGINT, FID BIGINT, FOPENQTY DECIMAL(23,10), FBUYIVBASICQTY DECIMAL(23,10), FPRICEQTY DECIMAL(23,10), FBUYIVQTY DECIMAL(23,10), FSPECIALQTY DECIMAL(23,10), FOPENSTATUS CHAR(1))");
                DBUtils.Execute(ctx, "CREATE TABLE T_BAS_BILLTYPE (FBILLTYPEID VARCHAR(36), FBILLFORMID VARCHAR(36))");
                DBUtils.Execute(ctx, "INSERT INTO T_BAS_BILLTYPE VALUES ('bt', 'AR_receivable')");
                // AR001 has invoiced 5 but is linked to 3; AR002 is linked to what it invoiced.
                DBUtils.Execute(ctx, "INSERT INTO T_AR_RECEIVABLE VALUES (1, 'AR001', '2026-02-01', 'bt', 100, 'C', 'BZ', '1', '0'), (2, 'AR002', '2026-02-02', 'bt', 100, 'C', 'BZ', '1', '0')");
                DBUtils.Execute(ctx, "INSERT INTO T_AR_RECEIVABLEENTRY VALUES (11, 1, 5, 3, 5, 0, 0, 'B'), (21, 2, 5, 5, 5, 0, 0, 'C')");

                var model = new PatCheckResult();
                new CheckBillMatchQtyandLink().ExecutePatrolCheckItem(ctx, "FMACHTYPE=4|FBILLTYPE=AR_RECEIVABLE", model);
                Assert.Equal(CheckResult.ERROR, model.CheckResult);
                Assert.Equal(new[] { "AR001" }, BillNos(model));
            }
            finally
            {
                foreach (string table in new[] { "T_AR_RECEIVABLE", "T_AR_RECEIVABLEENTRY", "T_BAS_BILLTYPE" })
                {
                    DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + table);
                }
            }
        }
    }
}
