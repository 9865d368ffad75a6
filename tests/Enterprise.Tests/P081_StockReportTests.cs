using System;
using System.Configuration;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Xunit;

namespace Enterprise.Tests
{
    public class P081_StockReportTests
    {
        [Fact]
        public void TheInventoryLogReportBuildsItsTableFromTheLogOfOneInventoryRowNewestFirst()
        {
            // KDDBConnectionString (App.config) names the local PostgreSQL database kdtest.
            FreshDomain.Run(InventoryLogReport);
        }

        // The tables the report reads, with the columns it reads.
        static readonly string[] Tables =
        {
            "T_STK_INVENTORYLOG (FINVENTORYID VARCHAR(36), FTRANID VARCHAR(36), FOPERATIONNUMBER VARCHAR(255), FUPDATETIME TIMESTAMP, FSOURFORMID VARCHAR(36), FBILLNO VARCHAR(50), FBILLENTRYSEQ INT, FUPDATEBASEUNITID INT, FUPDATEBASEQTY DECIMAL(23,10), FUPDATESECUNITID INT, FUPDATESECQTY DECIMAL(23,10))",
            "T_STK_INVENTORY (FID VARCHAR(36), FSTOCKORGID INT, FMATERIALID INT, FAUXPROPID INT, FBOMID INT, FLOT INT, FSTOCKID INT, FSTOCKSTATUSID INT, FSTOCKLOCID INT, FOWNERTYPEID VARCHAR(36), FOWNERID INT, FKEEPERTYPEID VARCHAR(36), FKEEPERID INT, FPRODUCEDATE TIMESTAMP, FEXPIRYDATE TIMESTAMP, FMTONO VARCHAR(255))",
            "T_ORG_ORGANIZATIONS (FORGID INT, FNUMBER VARCHAR(36))",
            "T_ORG_ORGANIZATIONS_L (FORGID INT, FLOCALEID INT, FNAME VARCHAR(255))",
            "T_BD_MATERIAL (FMATERIALID INT, FNUMBER VARCHAR(255))",
            "T_BD_MATERIAL_L (FMATERIALID INT, FLOCALEID INT, FNAME VARCHAR(255))",
            "T_BD_MATERIALSTOCK (FMATERIALID INT, FISEXPPARTOFLOT CHAR(1))",
            "T_ENG_BOM (FID INT, FNUMBER VARCHAR(36))",
            "T_ENG_BOM_L (FID INT, FLOCALEID INT, FNAME VARCHAR(255))",
            "T_BD_LOTMASTER (FLOTID INT, FNUMBER VARCHAR(36), FPRODUCEDATE TIMESTAMP, FEXPIRYDATE TIMESTAMP)",
            "T_BD_LOTMASTER_L (FLOTID INT, FLOCALEID INT, FNAME VARCHAR(255))",
            "T_BD_STOCK (FSTOCKID INT, FNUMBER VARCHAR(36))",
            "T_BD_STOCK_L (FSTOCKID INT, FLOCALEID INT, FNAME VARCHAR(255))",
            "T_BD_STOCKSTATUS (FSTOCKSTATUSID INT, FNUMBER VARCHAR(36))",
            "T_BD_STOCKSTATUS_L (FSTOCKSTATUSID INT, FLOCALEID INT, FNAME VARCHAR(255))",
            "V_ITEMCLASS_KEEPER (FITEMID INT)",
            "V_ITEMCLASS_KEEPER_L (FITEMID INT, FLOCALEID INT, FNAME VARCHAR(255))",
            "V_ITEMCLASS_OWNER (FITEMID INT)",
            "V_ITEMCLASS_OWNER_L (FITEMID INT, FLOCALEID INT, FNAME VARCHAR(255))",
            "T_BD_UNIT (FUNITID INT, FPRECISION INT)",
            "T_BD_UNIT_L (FUNITID INT, FLOCALEID INT, FNAME VARCHAR(36))",
            "T_META_OBJECTTYPE_L (FID VARCHAR(36), FLOCALEID INT, FNAME VARCHAR(100))",
        };

        static void InventoryLogReport()
        {
            // Under Mono the first touch of System.Web swaps this domain's configuration system and drops appSettings:
            // swap it up front and put the connection string back.
            string connection = ConfigurationManager.AppSettings["KDDBConnectionString"];
            if (!System.Web.Hosting.HostingEnvironment.IsHosted)
            {
                ConfigurationManager.AppSettings.Set("KDDBConnectionString", connection);
            }
            var ctx = new Context();
            string reportTable = "TMP081INVLOG" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();
            try
            {
                foreach (string table in Tables)
                {
                    DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + table.Substring(0, table.IndexOf(' ')));
                    DBUtils.Execute(ctx, "CREATE TABLE " + table);
                }
                // One organisation, material, warehouse, stock status, owner, keeper and unit (locale 2052, the context's).
                DBUtils.Execute(ctx, @"INSERT INTO T_ORG_ORGANIZATIONS VALUES (1, '100');
INSERT INTO T_ORG_ORGANIZATIONS_L VALUES (1, 2052, '总公司');
INSERT INTO T_BD_MATERIAL VALUES (10, 'M-001');
INSERT INTO T_BD_MATERIAL_L VALUES (10, 2052, '螺丝');
INSERT INTO T_BD_MATERIALSTOCK VALUES (10, '0');
INSERT INTO T_BD_STOCK VALUES (20, 'CK01');
INSERT INTO T_BD_STOCK_L VALUES (20, 2052, '原料仓');
INSERT INTO T_BD_STOCKSTATUS VALUES (30, 'KCZT01');
INSERT INTO T_BD_STOCKSTATUS_L VALUES (30, 2052, '可用');
INSERT INTO V_ITEMCLASS_OWNER VALUES (1);
INSERT INTO V_ITEMCLASS_OWNER_L VALUES (1, 2052, '总公司');
INSERT INTO V_ITEMCLASS_KEEPER VALUES (1);
INSERT INTO V_ITEMCLASS_KEEPER_L VALUES (1, 2052, '总公司');
INSERT INTO T_BD_UNIT VALUES (40, 2);
INSERT INTO T_BD_UNIT_L VALUES (40, 2052, 'Pcs');
INSERT INTO T_META_OBJECTTYPE_L VALUES ('STK_InStock', 2052, '采购入库单');
INSERT INTO T_META_OBJECTTYPE_L VALUES ('STK_MisDelivery', 2052, '其他出库单')");
                // Two inventory rows; the first was raised by a receipt of 100 and lowered by an issue of 30 a day later.
                DBUtils.Execute(ctx, @"INSERT INTO T_STK_INVENTORY VALUES ('INV-1', 1, 10, 0, 0, 0, 20, 30, 0, 'BD_OwnerOrg', 1, 'BD_KeeperOrg', 1, NULL, NULL, ' ');
INSERT INTO T_STK_INVENTORY VALUES ('INV-2', 1, 10, 0, 0, 0, 20, 30, 0, 'BD_OwnerOrg', 1, 'BD_KeeperOrg', 1, NULL, NULL, ' ');
INSERT INTO T_STK_INVENTORYLOG VALUES ('INV-1', 'T1', 'Audit', TIMESTAMP '2026-01-01 10:00:00', 'STK_InStock', 'CGRK001', 1, 40, 100, 0, 0);
INSERT INTO T_STK_INVENTORYLOG VALUES ('INV-1', 'T2', 'Audit', TIMESTAMP '2026-01-02 09:00:00', 'STK_MisDelivery', 'QTCK001', 1, 40, -30, 0, 0);
INSERT INTO T_STK_INVENTORYLOG VALUES ('INV-2', 'T3', 'Audit', TIMESTAMP '2026-01-03 08:00:00', 'STK_InStock', 'CGRK002', 1, 40, 5, 0, 0)");

                // The report service, created by class name as the report framework does, with its context.
                SysReportBaseService report = TypesContainer.CreateInstance<SysReportBaseService>(
                    "IxbeNo.SCM.App.Stock.Report.StockInventoryLogRpt, IxbeNo.SCM.App.Stock.Report");
                Assert.NotNull(report);
                report.ReportProperty = new ReportProperty();
                report.Context = ctx;
                report.Initialize();
                Assert.Equal("FBILLNO", report.ReportProperty.PrimaryKeyFieldName);

                // The filter asks for the log of inventory row INV-1; no sort chosen (newest update first).
                DynamicObjectType filterType = new DynamicObjectType("InventoryLogFilter");
                filterType.RegisterSimpleProperty("FINVENTORYID", typeof(string));
                DynamicObject customFilter = new DynamicObject(filterType);
                customFilter["FINVENTORYID"] = "INV-1";
                RptParams filter = new RptParams { FilterParameter = new FilterParameter { CustomFilter = customFilter } };

                report.BuilderReportSqlAndTempTable(filter, reportTable);

                DataTable rows = DBUtils.ExecuteDataSet(ctx, "SELECT FIDENTITYID, FINVENTORYID, FBILLNO, FBILLNAME, FBASEINQTY, FMATERIALNUMBER, FMATERIALNAME, FSTOCKNAME, FSTOCKSTATUSNAME, FOWNERNAME, FBASEUNITNAME FROM " + reportTable + " ORDER BY FIDENTITYID").Tables[0];
                Assert.Equal(2, rows.Rows.Count);
                Assert.Equal("QTCK001", rows.Rows[0]["FBILLNO"]);
                Assert.Equal("其他出库单", rows.Rows[0]["FBILLNAME"]);
                Assert.Equal(-30m, Convert.ToDecimal(rows.Rows[0]["FBASEINQTY"]));
                Assert.Equal(1L, Convert.ToInt64(rows.Rows[0]["FIDENTITYID"]));
                Assert.Equal("CGRK001", rows.Rows[1]["FBILLNO"]);
                Assert.Equal(100m, Convert.ToDecimal(rows.Rows[1]["FBASEINQTY"]));
                Assert.Equal(2L, Convert.ToInt64(rows.Rows[1]["FIDENTITYID"]));
                foreach (DataRow row in rows.Rows)
                {
                    Assert.Equal("INV-1", row["FINVENTORYID"]);
                    Assert.Equal("M-001", row["FMATERIALNUMBER"]);
                    Assert.Equal("螺丝", row["FMATERIALNAME"]);
                    Assert.Equal("原料仓", row["FSTOCKNAME"]);
                    Assert.Equal("可用", row["FSTOCKSTATUSNAME"]);
                    Assert.Equal("总公司", row["FOWNERNAME"]);
                    Assert.Equal("Pcs", row["FBASEUNITNAME"]);
                }
            }
            finally
            {
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + reportTable);
                foreach (string table in Tables)
                {
                    DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + table.Substring(0, table.IndexOf(' ')));
                }
            }
        }
    }
}
