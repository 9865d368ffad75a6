using System;
using System.Configuration;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Xunit;

namespace Enterprise.Tests
{
    public class P160b_UnitConvertTests
    {
        // KDDBConnectionString (App.config) names the local PostgreSQL database kdtest.
        [Fact]
        public void TheSaleReportConvertsItsBaseQuantitiesThroughTheBaseDataUnitConvertService()
        {
            FreshDomain.Run(SaleReportUnits);
        }

        // The tables the conversion reads, with the columns it reads, and a sale report work table.
        static readonly string[] Tables =
        {
            "T_BD_MATERIAL (FMATERIALID BIGINT, FMASTERID BIGINT)",
            "T_BD_UNIT (FUNITID BIGINT, FPRECISION INT, FROUNDTYPE VARCHAR(1))",
            "T_BD_UNITCONVERTRATE (FUNITCONVERTRATEID BIGINT, FMATERIALID BIGINT, FMASTERID BIGINT, FCURRENTUNITID BIGINT, FDESTUNITID BIGINT, FCONVERTNUMERATOR DECIMAL(23,10), FCONVERTDENOMINATOR DECIMAL(23,10))",
            "TM_P160B_SALERPT (FENTRYID BIGINT, FBILLNO VARCHAR(50), FCUSTID BIGINT, FCATEGORYID BIGINT, FMATERIALID BIGINT, FBASEUNITID BIGINT, FUNITID BIGINT, FSALEURNOM DECIMAL(23,10), FBASEUNITQTY DECIMAL(23,10), FNBASEUNITQTY DECIMAL(23,10), FDELNUMQTY DECIMAL(23,10), FORDERQTY DECIMAL(23,10), FDUEORDERNUMQTY DECIMAL(23,10), FLATEDELNUMQTY DECIMAL(23,10), FONTIMEDELNUMQTY DECIMAL(23,10), FAWAITQTY DECIMAL(23,10))"
        };

        static void SaleReportUnits()
        {
            // Under Mono the first touch of System.Web swaps this domain's configuration system and drops appSettings:
            // swap it up front and put the connection string back.
            string connection = ConfigurationManager.AppSettings["KDDBConnectionString"];
            if (!System.Web.Hosting.HostingEnvironment.IsHosted)
            {
                ConfigurationManager.AppSettings.Set("KDDBConnectionString", connection);
            }
            Context ctx = new Context();
            try
            {
                foreach (string table in Tables)
                {
                    DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + table.Substring(0, table.IndexOf(' ')));
                    DBUtils.Execute(ctx, "CREATE TABLE " + table);
                }
                // Units: piece 10 (the base unit), box 20, dozen 30. Material 501 (master 500) has its own rate, a box is 12
                // pieces; the general rates say a box is 10 pieces and a dozen 12 pieces. Each rate is stored one way only.
                DBUtils.Execute(ctx, @"INSERT INTO T_BD_MATERIAL VALUES (501, 500);
INSERT INTO T_BD_MATERIAL VALUES (601, 600);
INSERT INTO T_BD_UNIT VALUES (10, 0, '1'); INSERT INTO T_BD_UNIT VALUES (20, 0, '1'); INSERT INTO T_BD_UNIT VALUES (30, 2, '1');
INSERT INTO T_BD_UNITCONVERTRATE VALUES (1, 501, 500, 20, 10, 12, 1);
INSERT INTO T_BD_UNITCONVERTRATE VALUES (2, 0, 0, 20, 10, 10, 1);
INSERT INTO T_BD_UNITCONVERTRATE VALUES (3, 0, 0, 30, 10, 12, 1);
INSERT INTO TM_P160B_SALERPT VALUES (1, 'SO001', 7, 3, 501, 10, 20, 24, 24, 24, 12, 24, 0, 0, 24, 12);
INSERT INTO TM_P160B_SALERPT VALUES (2, 'SO002', 7, 3, 601, 10, 30, 36, 36, 36, 0, 36, 0, 0, 0, 36);
INSERT INTO TM_P160B_SALERPT VALUES (3, 'SO003', 7, 3, 601, 10, 10, 5, 5, 5, 0, 5, 0, 0, 0, 5)");

                // 058's sale reports turn their rows' base-unit quantities into the rows' units: the report asks 105's
                // service table for IUnitConvertService, which is IxbeNo.BD.App.Core.UnitConvertService.
                IxbeNo.SCM.App.Core.SaleRptCommonService.UpdateUnit("TM_P160B_SALERPT", ctx);

                DataTable rows = DBUtils.ExecuteDataSet(ctx, "SELECT FENTRYID, FSALEURNOM, FBASEUNITQTY, FDELNUMQTY, FAWAITQTY FROM TM_P160B_SALERPT ORDER BY FENTRYID").Tables[0];
                // 24 pieces of material 501 are 2 boxes (its own rate, 12 a box, not the general 10), 12 delivered are 1 box.
                Assert.Equal(2m, Convert.ToDecimal(rows.Rows[0]["FSALEURNOM"]));
                Assert.Equal(2m, Convert.ToDecimal(rows.Rows[0]["FBASEUNITQTY"]));
                Assert.Equal(1m, Convert.ToDecimal(rows.Rows[0]["FDELNUMQTY"]));
                // 36 pieces of material 601 (no rate of its own) are 3 dozen by the general rate.
                Assert.Equal(3m, Convert.ToDecimal(rows.Rows[1]["FSALEURNOM"]));
                Assert.Equal(3m, Convert.ToDecimal(rows.Rows[1]["FAWAITQTY"]));
                // A row already in its base unit is left as it is.
                Assert.Equal(5m, Convert.ToDecimal(rows.Rows[2]["FSALEURNOM"]));
            }
            finally
            {
                foreach (string table in Tables)
                {
                    DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + table.Substring(0, table.IndexOf(' ')));
                }
            }
        }
    }
}
