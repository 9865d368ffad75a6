using System;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.AR.App.Core.BadDebt;
using Xunit;

namespace Enterprise.Tests
{
    // Verified under Mono in /tmp/t049 (S3) against the local PostgreSQL.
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
    }
}
