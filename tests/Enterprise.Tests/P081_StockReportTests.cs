/*
 * Runs two stock report services and an inventory age analysis against the database through the
 * Kingdee BOS data layer. Each test creates only the tables and columns that code reads, seeds a
 * few rows, runs the service and checks the rows it writes into a temporary report table. Every
 * body first restores the connection setting and ends with a finally block that drops every table
 * it created or that the services leave behind, so a failed assertion still removes them. Report
 * services are created from assembly-qualified class names through TypesContainer, given a
 * ReportProperty and the Context before Initialize, and fed an RptParams whose CustomFilter is a
 * DynamicObject holding only the properties each test sets. The log tests expect one inventory
 * row's log, newest first, with ids replaced by names in the context's locale; the age test
 * expects issues matched against receipts first in, first out.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The class keeps no state between facts; they share only the two table lists, where names
    /// like T_BD_MATERIAL appear in both with different columns, so each test must recreate its own
    /// tables before seeding.
    /// </summary>
    public class P081_StockReportTests
    {
        /// <summary>
        /// The fact itself holds no logic; setup, assertions and cleanup all happen in
        /// InventoryLogReport.
        /// </summary>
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

        /// <summary>
        /// Seeds two inventory rows that share every dimension, logs two changes against INV-1 and
        /// one against INV-2, and expects only INV-1's two log rows, numbered by FIDENTITYID from
        /// the newest update down, with each dimension id shown as its number or name.
        /// </summary>
        static void InventoryLogReport()
        {
            // Under Mono the first touch of System.Web swaps this domain's configuration system and drops appSettings:
            // swap it up front and put the connection string back.
            string connection = ConfigurationManager.AppSettings["KDDBConnectionString"];
            // The setting is read before HostingEnvironment is touched, because that property
            // access is the first touch of System.Web meant above; read afterwards, appSettings
            // would already be empty, and writing it back here gives the swapped configuration the
            // value again.
            if (!System.Web.Hosting.HostingEnvironment.IsHosted)
            {
                ConfigurationManager.AppSettings.Set("KDDBConnectionString", connection);
            }
            // The report is handed this same Context during setup, so the SQL it runs reaches the
            // tables seeded through DBUtils here.
            var ctx = new Context();
            // The "N" format gives 32 hex digits without dashes; the first 8, upper-cased, are
            // appended, e.g. TMP081INVLOG3F9A0C1B, so a table left by an aborted run can't clash
            // with this one, and the finally block drops it by the same name.
            string reportTable = "TMP081INVLOG" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();
            try
            {
                // Dropping before creating lets a leftover from an earlier run, or AgeTables'
                // wider copy of the same name, give way instead of making CREATE TABLE fail or
                // leaving stray rows.
                foreach (string table in Tables)
                {
                    // The table name is everything before the first space of its definition, e.g.
                    // "T_BD_UNIT (FUNITID INT, FPRECISION INT)" gives T_BD_UNIT, so each entry
                    // must start with the bare name followed by a space.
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
                // The test stops here if CreateInstance returned no service, before the setup
                // calls below dereference it.
                Assert.NotNull(report);
                // ReportProperty and Context must both be in place before Initialize; the
                // assertion below reads a value Initialize wrote into this ReportProperty.
                report.ReportProperty = new ReportProperty();
                report.Context = ctx;
                report.Initialize();
                // Checking the key column right after Initialize separates a setup failure from a
                // failure in building the report table.
                Assert.Equal("FBILLNO", report.ReportProperty.PrimaryKeyFieldName);

                // The filter asks for the log of inventory row INV-1; no sort chosen (newest update first).
                DynamicObjectType filterType = new DynamicObjectType("InventoryLogFilter");
                // Only FINVENTORYID is registered on the filter type; it is the one value this
                // report is given.
                filterType.RegisterSimpleProperty("FINVENTORYID", typeof(string));
                DynamicObject customFilter = new DynamicObject(filterType);
                customFilter["FINVENTORYID"] = "INV-1";
                // No FilterString, sort or column list is set, which is the no-sort case the
                // comment above describes.
                RptParams filter = new RptParams { FilterParameter = new FilterParameter { CustomFilter = customFilter } };

                // Builds the report's SQL from the filter and writes its result into a new table
                // of the given name; the assertions then read that table back with plain SQL.
                report.BuilderReportSqlAndTempTable(filter, reportTable);

                // Ordering by FIDENTITYID follows the report's own numbering, so Rows[0] is the
                // row it numbered 1.
                DataTable rows = DBUtils.ExecuteDataSet(ctx, "SELECT FIDENTITYID, FINVENTORYID, FBILLNO, FBILLNAME, FBASEINQTY, FMATERIALNUMBER, FMATERIALNAME, FSTOCKNAME, FSTOCKSTATUSNAME, FOWNERNAME, FBASEUNITNAME FROM " + reportTable + " ORDER BY FIDENTITYID").Tables[0];
                // INV-2's log row shares material, warehouse and status with INV-1, so a count of
                // two shows the report selects by the inventory id itself, not by the dimensions
                // the rows share.
                Assert.Equal(2, rows.Rows.Count);
                Assert.Equal("QTCK001", rows.Rows[0]["FBILLNO"]);
                Assert.Equal("其他出库单", rows.Rows[0]["FBILLNAME"]);
                Assert.Equal(-30m, Convert.ToDecimal(rows.Rows[0]["FBASEINQTY"]));
                // Number 1 goes to the issue logged a day after the receipt, the newest update:
                // QTCK001 with -30 is 1 and CGRK001 with 100 is 2, the signed quantities matching
                // FUPDATEBASEQTY as seeded.
                Assert.Equal(1L, Convert.ToInt64(rows.Rows[0]["FIDENTITYID"]));
                Assert.Equal("CGRK001", rows.Rows[1]["FBILLNO"]);
                Assert.Equal(100m, Convert.ToDecimal(rows.Rows[1]["FBASEINQTY"]));
                Assert.Equal(2L, Convert.ToInt64(rows.Rows[1]["FIDENTITYID"]));
                // Both log rows point at the one inventory row, so every joined name must come out
                // identical on both; the unit name comes from FUPDATEBASEUNITID 40.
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
                // IF EXISTS matters here because the report table exists only if the build got
                // that far; a throwing cleanup would replace the exception of the assertion that
                // failed.
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + reportTable);
                foreach (string table in Tables)
                {
                    DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + table.Substring(0, table.IndexOf(' ')));
                }
            }
        }

        /// <summary>
        /// As with the log test, the body and its cleanup live in InventoryAgeSummary.
        /// </summary>
        [Fact]
        public void TheInventoryAgeSummaryReadsTheAgesTheAnalysisMatchedFromStockBillsFirstInFirstOut()
        {
            // KDDBConnectionString (App.config) names the local PostgreSQL database kdtest.
            FreshDomain.Run(InventoryAgeSummary);
        }

        // The tables the analysis (058's InvAge) and the summary report read, with the columns they read.
        static readonly string[] AgeTables =
        {
            "T_STK_INVAGETASK (FID BIGINT, FSCHEMEID BIGINT, FBEGINTIMERULE VARCHAR(10), FSPECIFYDATE TIMESTAMP, FLASTANALIZETIME TIMESTAMP, FPROCESSSTATUS CHAR(1), FLASTERRMSG VARCHAR(1000), FBILLDATACOUNT INT, FMATCOUNT INT, FSTEPCOUNT INT, FPROCPERCENT INT, FLASTACTBEGTIME TIMESTAMP, FLASTACTENDTIME TIMESTAMP, FSCHEDULEID VARCHAR(36))",
            "T_STK_INVAGESCHEME (FID BIGINT, FNUMBER VARCHAR(30), FTIMERANGE INT, FTIMEUNIT VARCHAR(1), FBEGINTIMERULE VARCHAR(10), FSALRETURNRULE VARCHAR(10), FMISDELRETURNRULE VARCHAR(10), FTRACKLEVEL INT, FOUTDATEBILLTYPE VARCHAR(255), FDOCUMENTSTATUS CHAR(1))",
            "T_STK_INVAGESCHEME_L (FID BIGINT, FLOCALEID INT, FNAME VARCHAR(80))",
            "T_STK_INVAGESCHEMEORG (FID BIGINT, FSTOCKORGID INT)",
            "T_STK_INVAGEBILLSEQMODEL (FBILLFORMID VARCHAR(36), FSEQUENCE INT, FTYPE CHAR(1))",
            "T_STK_INVAGESCHEMEIN (FID BIGINT, FINBILLFORMID VARCHAR(36), FINSEQUENCE INT)",
            "T_BAS_SYSTEMPROFILE (FCATEGORY VARCHAR(30), FORGID INT, FACCOUNTBOOKID INT, FACCTPOLICYID INT, FACCTSYSTEMID INT, FKEY VARCHAR(80), FVALUE VARCHAR(255))",
            "T_STK_CLOSEPROFILE (FORGID INT, FCATEGORY VARCHAR(10), FCLOSEDATE TIMESTAMP)",
            "T_STK_INVBAL (FSTOCKORGID INT, FBALTYPE INT, FBALDATE TIMESTAMP, FMATERIALID INT, FAUXPROPID INT, FKEEPERTYPEID VARCHAR(36), FKEEPERID INT, FLOT INT, FOWNERTYPEID VARCHAR(36), FOWNERID INT, FSTOCKID INT, FSTOCKLOCID INT, FSTOCKSTATUSID INT, FBOMID INT, FMTONO VARCHAR(255), FPROJECTNO VARCHAR(255), FPRODUCEDATE TIMESTAMP, FEXPIRYDATE TIMESTAMP, FBASEUNITID INT, FBASEENDQTY DECIMAL(23,10))",
            "T_META_OBJECTTYPE (FID VARCHAR(36), FKERNELXML TEXT)",
            "T_BAS_UPDATESTOCKSETTING (FID BIGINT, FFORMID VARCHAR(36), FHEADTABLENAME VARCHAR(36), FOPERATOR VARCHAR(36), FDESCRIPTION VARCHAR(255), FFILTER VARCHAR(255), FQTYADDOPTION INT, FUPDATEFLAG VARCHAR(36), FBUSINESSDATE VARCHAR(36), FDOCUMENTSTATUS VARCHAR(36), FCANCELSTATUS VARCHAR(36), FSTOCKORGID VARCHAR(36), FKEEPERTYPEID VARCHAR(36), FKEEPERID VARCHAR(36), FOWNERTYPEID VARCHAR(36), FOWNERID VARCHAR(36), FSTOCKID VARCHAR(36), FSTOCKPLACEID VARCHAR(36), FMATERIALID VARCHAR(36), FAUXPROPERTYID VARCHAR(36), FSTOCKSTATUSID VARCHAR(36), FLOT VARCHAR(36), FPRODUCTDATE VARCHAR(36), FVALIDATETO VARCHAR(36), FBOMID VARCHAR(36), FMTONO VARCHAR(36), FPROJECTNO VARCHAR(36), FBASEQTY VARCHAR(36), FBASEUNITID VARCHAR(36), FSECQTY VARCHAR(36), FSECUNITID VARCHAR(36))",
            "T_P081_INBILL (FID BIGINT, FBILLNO VARCHAR(30), FDATE TIMESTAMP, FSTOCKORGID INT, FMATERIALID INT, FSTOCKID INT, FSTOCKSTATUSID INT, FOWNERTYPEID VARCHAR(36), FOWNERID INT, FKEEPERTYPEID VARCHAR(36), FKEEPERID INT, FBASEUNITID INT, FBASEQTY DECIMAL(23,10), FSTOCKFLAG CHAR(1))",
            "T_P081_OUTBILL (FID BIGINT, FBILLNO VARCHAR(30), FDATE TIMESTAMP, FSTOCKORGID INT, FMATERIALID INT, FSTOCKID INT, FSTOCKSTATUSID INT, FOWNERTYPEID VARCHAR(36), FOWNERID INT, FKEEPERTYPEID VARCHAR(36), FKEEPERID INT, FBASEUNITID INT, FBASEQTY DECIMAL(23,10), FSTOCKFLAG CHAR(1))",
            "T_ORG_ORGANIZATIONS (FORGID INT, FNUMBER VARCHAR(36))",
            "T_ORG_ORGANIZATIONS_L (FORGID INT, FLOCALEID INT, FNAME VARCHAR(255))",
            "T_BD_MATERIAL (FMATERIALID INT, FMASTERID INT, FNUMBER VARCHAR(255), FMATERIALGROUP INT, FFORBIDSTATUS CHAR(1))",
            "T_BD_MATERIAL_L (FMATERIALID INT, FLOCALEID INT, FNAME VARCHAR(255), FSPECIFICATION VARCHAR(255))",
            "T_BD_MATERIALBASE (FMATERIALID INT, FERPCLSID VARCHAR(10), FCATEGORYID INT, FBASEUNITID INT)",
            "T_BD_MATERIALSTOCK (FMATERIALID INT, FSTOREUNITID INT, FSTOREURNUM DECIMAL(23,10), FSTOREURNOM DECIMAL(23,10))",
            "T_BD_MATERIALGROUP (FID INT, FNUMBER VARCHAR(36))",
            "T_BD_MATERIALGROUP_L (FID INT, FLOCALEID INT, FNAME VARCHAR(255))",
            "T_BD_MATERIALCATEGORY_L (FCATEGORYID INT, FLOCALEID INT, FNAME VARCHAR(255))",
            "T_BD_LOTMASTER (FLOTID INT, FNUMBER VARCHAR(36))",
            "T_BD_UNIT (FUNITID INT, FPRECISION INT)",
            "T_BD_UNIT_L (FUNITID INT, FLOCALEID INT, FNAME VARCHAR(36))",
            "T_BD_STOCK (FSTOCKID INT, FNUMBER VARCHAR(36))",
            "T_BD_STOCK_L (FSTOCKID INT, FLOCALEID INT, FNAME VARCHAR(255))",
            "T_BD_STOCKSTATUS (FSTOCKSTATUSID INT, FNUMBER VARCHAR(36))",
            "T_BD_STOCKSTATUS_L (FSTOCKSTATUSID INT, FLOCALEID INT, FNAME VARCHAR(255))",
            "V_ITEMCLASS_OWNER (FFORMID VARCHAR(36), FITEMID INT, FNUMBER VARCHAR(36))",
            "V_ITEMCLASS_OWNER_L (FITEMID INT, FLOCALEID INT, FNAME VARCHAR(255))",
            "V_ITEMCLASS_KEEPER (FFORMID VARCHAR(36), FITEMID INT, FNUMBER VARCHAR(36))",
            "V_ITEMCLASS_KEEPER_L (FITEMID INT, FLOCALEID INT, FNAME VARCHAR(255))",
            "T_ENG_BOM (FID INT, FNUMBER VARCHAR(36))",
            "T_BD_CURRENCY (FCURRENCYID INT, FPRICEDIGITS INT, FAMOUNTDIGITS INT)",
            "T_ORG_ACCTSYSENTRY (FENTRYID INT, FACCTSYSTEMID INT, FMAINORGID INT, FDEFACCTPOLICY INT)",
            "T_ORG_ACCOUNTSYSTEM (FACCTSYSTEMID INT, FISDEFAULT CHAR(1))",
            "T_ORG_ACCTSYSDETAIL (FENTRYID INT, FSUBORGID INT)",
        };

        // A bill form whose head row is one stock row (as a stock bill's entry row is), stored as 098's MetaDataService reads it.
        static string BillFormXml(string formId, string table)
        {
            // Every field is placed on FBillHead, so the analysis finds quantity, date and
            // dimensions on the one table passed in, with no entry table.
            BusinessInfo info = new BusinessInfo();
            // FID is the primary key field here and also the first column of both bill tables, the
            // key each seeded row carries.
            info.Add(new Form(Appearance.FORM_KEY) { Id = formId, ElementType = 100, PkFieldName = "FID" });
            info.Add(new HeadEntity("FBillHead") { TableName = table });
            info.Add(new BillNoField { Key = "FBillNo", FieldName = "FBILLNO", PropertyName = "BillNo", EntityKey = "FBillHead" });
            info.Add(new DateField { Key = "FDate", FieldName = "FDATE", PropertyName = "Date", EntityKey = "FBillHead" });
            info.Add(new DecimalField { Key = "FBaseQty", FieldName = "FBASEQTY", PropertyName = "BaseQty", EntityKey = "FBillHead" });
            // Each name becomes a key and a column, e.g. StockOrgId gives key FStockOrgId and
            // column FSTOCKORGID; the keys match the field names in T_BAS_UPDATESTOCKSETTING and
            // the columns match the bill tables.
            foreach (string name in new[] { "StockOrgId", "MaterialId", "StockId", "StockStatusId", "OwnerId", "KeeperId", "BaseUnitId" })
            {
                info.Add(new IntegerField { Key = "F" + name, FieldName = "F" + name.ToUpperInvariant(), PropertyName = name, EntityKey = "FBillHead" });
            }
            // The owner and keeper type ids and the stock flag are text, so they get TextField;
            // FStockFlag is the field the update-stock setting names as FUPDATEFLAG.
            foreach (string name in new[] { "OwnerTypeId", "KeeperTypeId", "StockFlag" })
            {
                info.Add(new TextField { Key = "F" + name, FieldName = "F" + name.ToUpperInvariant(), PropertyName = name, EntityKey = "FBillHead" });
            }
            // The FormMetadata carries the business info and an empty layout list; the resulting
            // XML string is what gets stored in FKERNELXML below.
            return new DcxmlSerializer(new DomainModleDcxmlBinder(new DomainModel())).SerializeToString(new FormMetadata(info, new List<LayoutInfo>()));
        }

        /// <summary>
        /// Seeds a scheme, a task and two bill forms with their update-stock settings, starts the
        /// age analysis for task 7, waits for it, then runs the summary report on its result twice,
        /// by age in days and by interval.
        /// </summary>
        static void InventoryAgeSummary()
        {
            // Under Mono the first touch of System.Web swaps this domain's configuration system and drops appSettings (see above).
            string connection = ConfigurationManager.AppSettings["KDDBConnectionString"];
            // Same order as in the log tests: read, touch System.Web, then write back.
            if (!System.Web.Hosting.HostingEnvironment.IsHosted)
            {
                ConfigurationManager.AppSettings.Set("KDDBConnectionString", connection);
            }
            var ctx = new Context();
            // Same naming scheme as the log tests but with its own prefix, so the report tables of
            // different tests never share a name.
            string reportTable = "TMP081INVAGE" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();
            try
            {
                // AgeTables redefines several base tables with more columns than Tables, so
                // dropping first also replaces a narrower copy left by the log tests.
                foreach (string table in AgeTables)
                {
                    DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + table.Substring(0, table.IndexOf(' ')));
                    DBUtils.Execute(ctx, "CREATE TABLE " + table);
                }
                // Each pair is a form id and its head table; the form id is both the
                // T_META_OBJECTTYPE key and the FFORMID the update-stock setting uses below, which
                // ties each setting to its metadata.
                foreach (string[] form in new[] { new[] { "P081_INBILL", "T_P081_INBILL" }, new[] { "P081_OUTBILL", "T_P081_OUTBILL" } })
                {
                    // The XML is passed as a bound string parameter rather than spliced into the
                    // SQL, so its quotes need no escaping.
                    DBUtils.Execute(ctx, "INSERT INTO T_META_OBJECTTYPE (FID, FKERNELXML) VALUES (@id, @xml)",
                        new List<SqlParam> { new SqlParam("@id", KDDbType.String, form[0]), new SqlParam("@xml", KDDbType.String, BillFormXml(form[0], form[1])) });
                }
                // The update-stock settings: the receipt adds to stock and the issue takes from it, on audit.
                DBUtils.Execute(ctx, @"INSERT INTO T_BAS_UPDATESTOCKSETTING (FID, FFORMID, FHEADTABLENAME, FOPERATOR, FQTYADDOPTION, FUPDATEFLAG, FBUSINESSDATE, FSTOCKORGID,
FKEEPERTYPEID, FKEEPERID, FOWNERTYPEID, FOWNERID, FSTOCKID, FMATERIALID, FSTOCKSTATUSID, FBASEQTY, FBASEUNITID) VALUES
(1, 'P081_INBILL', 'T_P081_INBILL', 'Audit', 1, 'FStockFlag', 'FDate', 'FStockOrgId', 'FKeeperTypeId', 'FKeeperId', 'FOwnerTypeId', 'FOwnerId', 'FStockId', 'FMaterialId', 'FStockStatusId', 'FBaseQty', 'FBaseUnitId'),
(2, 'P081_OUTBILL', 'T_P081_OUTBILL', 'Audit', -1, 'FStockFlag', 'FDate', 'FStockOrgId', 'FKeeperTypeId', 'FKeeperId', 'FOwnerTypeId', 'FOwnerId', 'FStockId', 'FMaterialId', 'FStockStatusId', 'FBaseQty', 'FBaseUnitId')");
                // Organisation 1 started stock on 2025-01-01 with 10 pcs and was never closed; its base data (locale 2052).
                DBUtils.Execute(ctx, @"INSERT INTO T_BAS_SYSTEMPROFILE VALUES ('STK', 1, 0, 0, 0, 'STARTSTOCKDATE', '2025-01-01');
INSERT INTO T_STK_INVBAL VALUES (1, 1, TIMESTAMP '2025-01-01', 10, 0, 'BD_KeeperOrg', 1, 0, 'BD_OwnerOrg', 1, 20, 0, 30, 0, ' ', ' ', NULL, NULL, 40, 10);
INSERT INTO T_ORG_ORGANIZATIONS VALUES (1, '100');
INSERT INTO T_ORG_ORGANIZATIONS_L VALUES (1, 2052, '总公司');
INSERT INTO T_BD_MATERIAL VALUES (10, 10, 'M-001', 0, 'A');
INSERT INTO T_BD_MATERIAL_L VALUES (10, 2052, '螺丝', ' ');
INSERT INTO T_BD_MATERIALBASE VALUES (10, '1', 0, 40);
INSERT INTO T_BD_MATERIALSTOCK VALUES (10, 40, 1, 1);
INSERT INTO T_BD_STOCK VALUES (20, 'CK01');
INSERT INTO T_BD_STOCK_L VALUES (20, 2052, '原料仓');
INSERT INTO T_BD_STOCKSTATUS VALUES (30, 'KCZT01');
INSERT INTO T_BD_STOCKSTATUS_L VALUES (30, 2052, '可用');
INSERT INTO V_ITEMCLASS_OWNER VALUES ('BD_OwnerOrg', 1, '100');
INSERT INTO V_ITEMCLASS_OWNER_L VALUES (1, 2052, '总公司');
INSERT INTO V_ITEMCLASS_KEEPER VALUES ('BD_KeeperOrg', 1, '100');
INSERT INTO V_ITEMCLASS_KEEPER_L VALUES (1, 2052, '总公司');
INSERT INTO T_BD_UNIT VALUES (40, 2);
INSERT INTO T_BD_UNIT_L VALUES (40, 2052, 'Pcs')");
                // Receipts of 20 (before the analysed year), 100 and 50; issues of 40 and 50; one receipt not yet in stock.
                const string row = ", 1, 10, 20, 30, 'BD_OwnerOrg', 1, 'BD_KeeperOrg', 1, 40, ";
                // row supplies the nine columns between FDATE and FBASEQTY (org 1, material 10,
                // warehouse 20, status 30, owner and keeper types and ids, unit 40), so "(1,
                // 'IN001', date" + row + "20, '1')" fills all fourteen columns. IN004 alone has
                // FSTOCKFLAG '0', and the expected 90 pcs hold only if its 7 are left out.
                DBUtils.Execute(ctx, "INSERT INTO T_P081_INBILL VALUES (1, 'IN001', TIMESTAMP '2025-02-01'" + row + "20, '1'), (2, 'IN002', TIMESTAMP '2026-01-10'" + row + "100, '1'), "
                    + "(3, 'IN003', TIMESTAMP '2026-03-01'" + row + "50, '1'), (4, 'IN004', TIMESTAMP '2026-03-02'" + row + "7, '0')");
                // Both issues carry flag '1' and positive quantities; the setting's FQTYADDOPTION
                // of -1 is what makes them take from stock.
                DBUtils.Execute(ctx, "INSERT INTO T_P081_OUTBILL VALUES (1, 'OUT001', TIMESTAMP '2026-02-01'" + row + "40, '1'), (2, 'OUT002', TIMESTAMP '2026-03-15'" + row + "50, '1')");
                // The audited scheme: one year back from the task's own date 2026-03-31 (rule 11), for organisation 1.
                DBUtils.Execute(ctx, @"INSERT INTO T_STK_INVAGESCHEME VALUES (5, 'KLFA001', 1, 'Y', '11', ' ', ' ', 0, ' ', 'C');
INSERT INTO T_STK_INVAGESCHEME_L VALUES (5, 2052, '库龄方案');
INSERT INTO T_STK_INVAGESCHEMEORG VALUES (5, 1);
INSERT INTO T_STK_INVAGETASK (FID, FSCHEMEID, FBEGINTIMERULE, FSPECIFYDATE, FPROCESSSTATUS, FSCHEDULEID) VALUES (7, 5, '11', TIMESTAMP '2026-03-31', 'A', ' ')");

                // The analysis as InvAgeService starts it: on a worker thread, the task's status tells when it is done.
                new IxbeNo.SCM.App.Core.InvAgeService().DoInvAgeAnalize(ctx, 7);
                // Starting at "R" makes the loop run at least once, so the real status is read
                // after the first pause.
                string status = "R";
                // Polls every 100 ms for at most 600 rounds, about a minute, and leaves as soon as
                // the status is neither R nor A; the task was seeded with A.
                for (int i = 0; i < 600 && (status == "R" || status == "A"); i++)
                {
                    System.Threading.Thread.Sleep(100);
                    // The third argument is the fallback when no row is found, a value that is
                    // neither R nor A, so a missing task ends the loop and fails the check below.
                    status = DBUtils.ExecuteScalar<string>(ctx, "SELECT FPROCESSSTATUS FROM T_STK_INVAGETASK WHERE FID = 7", "");
                }
                // T is the only status accepted; on any other, including a task still running when
                // the minute ran out, the task's FLASTERRMSG becomes the failure message.
                Assert.True(status == "T", DBUtils.ExecuteScalar<string>(ctx, "SELECT FLASTERRMSG FROM T_STK_INVAGETASK WHERE FID = 7", ""));

                // The summary report, created by class name as the report framework does; the filter: scheme 5, ages in days by material.
                SysReportBaseService report = TypesContainer.CreateInstance<SysReportBaseService>("IxbeNo.SCM.App.Stock.Report.InvAgeSummary, IxbeNo.SCM.App.Stock.Report");
                // Unlike the log test there is no null check, so a failed creation surfaces as an
                // exception on this line.
                report.ReportProperty = new ReportProperty();
                report.Context = ctx;
                report.Initialize();
                // entryType has no properties; it only gives the shape for the range properties
                // and the interval rows below.
                DynamicObjectType entryType = new DynamicObjectType("InvAgeEntity");
                DynamicObjectType filterType = new DynamicObjectType("InvAgeSummaryFilter");
                foreach (string name in new[] { "StockOrgId", "RadioGroup" })
                {
                    filterType.RegisterSimpleProperty(name, typeof(string));
                }
                // The scheme is given by id under the _Id name, and QueryDate is the task's
                // FSPECIFYDATE, so the report reads the very result the analysis just produced.
                filterType.RegisterSimpleProperty("SchemeId_Id", typeof(long));
                filterType.RegisterSimpleProperty("QueryDate", typeof(DateTime));
                filterType.RegisterSimpleProperty("PageByOwner", typeof(bool));
                filterType.RegisterSimpleProperty("PageByOrg", typeof(bool));
                filterType.RegisterSimpleProperty("PriceSource", typeof(int));
                filterType.RegisterSimpleProperty("ZeroBegPriceType", typeof(int));
                // These from/to ranges are registered but never set, so no material, warehouse or
                // lot range is given.
                foreach (string name in new[] { "MaterialFrom", "MaterialTo", "StockFrom", "StockTo", "LotFrom", "LotTo" })
                {
                    filterType.RegisterComplexProperty(name, entryType);
                }
                // The collection starts empty; the second pass adds one row to it.
                filterType.RegisterCollectionProperty("InvAgeEntity", entryType);
                DynamicObject customFilter = new DynamicObject(filterType);
                customFilter["StockOrgId"] = "1";
                // StockOrgId takes the string "1" and the scheme id a long, matching the types
                // registered above.
                customFilter["SchemeId_Id"] = 5L;
                customFilter["QueryDate"] = new DateTime(2026, 3, 31);
                customFilter["RadioGroup"] = "B";
                RptParams filter = new RptParams
                {
                    FilterParameter = new FilterParameter
                    {
                        CustomFilter = customFilter, FilterString = "", SummaryRows = new List<Kingdee.BOS.Core.CommonFilter.SummaryField>(),
                        ColumnInfo = new[] { "FMATERIALID", "FAGEDAYS", "FBaseQty" }.Select(k => new ColumnField { Key = k, FieldName = k }).ToList()
                    }
                };
                // On both passes GetList and BuilderReportSqlAndTempTable run with the same
                // RptParams, so the table is built from the filter as it stands at that moment.
                report.GetList(filter);
                report.BuilderReportSqlAndTempTable(filter, reportTable);

                // 30 opening pcs and 10 of IN002 went out on 02-01, 50 more of IN002 on 03-15: 40 of IN002 are 80 days old, IN003's 50 are 30.
                DataTable rows = DBUtils.ExecuteDataSet(ctx, "SELECT FMATERIALNUMBER, FAGEDAYS, FBASEQTY, FBASEUNITNAME FROM " + reportTable + " ORDER BY FAGEDAYS").Tables[0];
                // Two rows, one per receipt with stock left: the opening stock and IN001 are used
                // up and IN004 is never counted.
                Assert.Equal(2, rows.Rows.Count);
                // Ordered by FAGEDAYS, IN003's 50 pcs, received 30 days before the query date,
                // come first; IN002's 40 pcs, received 80 days before it, come second, together
                // 90.
                Assert.Equal(30, Convert.ToInt32(rows.Rows[0]["FAGEDAYS"]));
                Assert.Equal(50m, Convert.ToDecimal(rows.Rows[0]["FBASEQTY"]));
                Assert.Equal(80, Convert.ToInt32(rows.Rows[1]["FAGEDAYS"]));
                Assert.Equal(40m, Convert.ToDecimal(rows.Rows[1]["FBASEQTY"]));
                Assert.Equal("M-001", rows.Rows[1]["FMATERIALNUMBER"]);
                Assert.Equal("Pcs", rows.Rows[1]["FBASEUNITNAME"]);
                // The analysis' balance table for task 7 keeps OUT002's date, the last issue, as
                // FOUTDATE; with no row the fallback DateTime.MinValue fails the check.
                Assert.Equal(new DateTime(2026, 3, 15), DBUtils.ExecuteScalar<DateTime>(ctx, "SELECT FOUTDATE FROM TINVAGEBAL7", DateTime.MinValue));
                // Shown by interval with a scheme of one interval row: no interval columns, the same 90 pcs.
                DBUtils.Execute(ctx, "DROP TABLE " + reportTable);
                // The by-day report table was dropped just above, so the second build can reuse
                // the same name.
                customFilter["RadioGroup"] = "A";
                ((DynamicObjectCollection)customFilter["InvAgeEntity"]).Add(new DynamicObject(entryType));
                report.GetList(filter);
                report.BuilderReportSqlAndTempTable(filter, reportTable);
                // SUM adds over whatever rows the by-interval build wrote, so the check holds
                // however they are grouped; the fallback 0m comes back only if none were written.
                Assert.Equal(90m, DBUtils.ExecuteScalar<decimal>(ctx, "SELECT SUM(FBASEQTY) FROM " + reportTable, 0m));
                // CloseReport runs only when every assertion has passed; a failure skips it and
                // goes straight to the finally block.
                report.CloseReport();
            }
            finally
            {
                // Besides the seeded tables and the report table, the analysis leaves work tables
                // whose names end in 7, the task's FID; each is dropped with IF EXISTS since a
                // failed run may not have created it.
                foreach (string table in AgeTables.Select(t => t.Substring(0, t.IndexOf(' '))).Concat(new[] { reportTable, "TINVAGERET7", "TINVAGERET7A", "TINVAGE7BD", "TINVAGEBAL7" }))
                {
                    DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + table);
                }
            }
        }

        /// <summary>
        /// Checks that a log row survives when its material has no name row in the context's
        /// locale.
        /// </summary>
        [Fact]
        public void TheInventoryLogReportKeepsALogRowWhoseMaterialHasNoNameInTheUserLocale()
        {
            FreshDomain.Run(InventoryLogReportWithoutLocaleName);
        }

        /// <summary>
        /// Seeds one inventory row and one log row, and names the material only under locale 1033,
        /// so the lookup of FMATERIALNAME finds no 2052 row.
        /// </summary>
        static void InventoryLogReportWithoutLocaleName()
        {
            // As above: the appSettings are put back after Mono's configuration swap.
            string connection = ConfigurationManager.AppSettings["KDDBConnectionString"];
            if (!System.Web.Hosting.HostingEnvironment.IsHosted)
            {
                ConfigurationManager.AppSettings.Set("KDDBConnectionString", connection);
            }
            var ctx = new Context();
            // The extra N in the prefix keeps this table name apart from the first log test's.
            string reportTable = "TMP081INVLOGN" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();
            try
            {
                foreach (string table in Tables)
                {
                    DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + table.Substring(0, table.IndexOf(' ')));
                    DBUtils.Execute(ctx, "CREATE TABLE " + table);
                }
                // The material is named in English only; the user's locale is 2052.
                DBUtils.Execute(ctx, @"INSERT INTO T_ORG_ORGANIZATIONS VALUES (1, '100');
INSERT INTO T_ORG_ORGANIZATIONS_L VALUES (1, 2052, '总公司');
INSERT INTO T_BD_MATERIAL VALUES (10, 'M-001');
INSERT INTO T_BD_MATERIAL_L VALUES (10, 1033, 'Screw');
INSERT INTO T_BD_MATERIALSTOCK VALUES (10, '0');
INSERT INTO T_BD_STOCK VALUES (20, 'CK01');
INSERT INTO T_BD_STOCK_L VALUES (20, 2052, '原料仓');
INSERT INTO T_BD_STOCKSTATUS VALUES (30, 'KCZT01');
INSERT INTO T_BD_STOCKSTATUS_L VALUES (30, 2052, '可用');
INSERT INTO T_STK_INVENTORY VALUES ('INV-1', 1, 10, 0, 0, 0, 20, 30, 0, 'BD_OwnerOrg', 1, 'BD_KeeperOrg', 1, NULL, NULL, ' ');
INSERT INTO T_STK_INVENTORYLOG VALUES ('INV-1', 'T1', 'Audit', TIMESTAMP '2026-01-01 10:00:00', 'STK_InStock', 'CGRK001', 1, 40, 100, 0, 0)");
                // Same report class as the first test, set up in the same order: ReportProperty,
                // Context, then Initialize.
                SysReportBaseService report = TypesContainer.CreateInstance<SysReportBaseService>(
                    "IxbeNo.SCM.App.Stock.Report.StockInventoryLogRpt, IxbeNo.SCM.App.Stock.Report");
                report.ReportProperty = new ReportProperty();
                report.Context = ctx;
                report.Initialize();
                DynamicObjectType filterType = new DynamicObjectType("InventoryLogFilter");
                filterType.RegisterSimpleProperty("FINVENTORYID", typeof(string));
                DynamicObject customFilter = new DynamicObject(filterType);
                customFilter["FINVENTORYID"] = "INV-1";
                // The filter again holds only FINVENTORYID.
                report.BuilderReportSqlAndTempTable(new RptParams { FilterParameter = new FilterParameter { CustomFilter = customFilter } }, reportTable);

                DataTable rows = DBUtils.ExecuteDataSet(ctx, "SELECT FBILLNO, FMATERIALNUMBER, FMATERIALNAME, FSTOCKNAME FROM " + reportTable).Tables[0];
                // A count of one shows the log row is kept although the material-name lookup found
                // nothing; a join that required the name row would have dropped it.
                Assert.Equal(1, rows.Rows.Count);
                Assert.Equal("CGRK001", rows.Rows[0]["FBILLNO"]);
                Assert.Equal("M-001", rows.Rows[0]["FMATERIALNUMBER"]);
                // The missing name comes back as a single space rather than null, while the
                // material number and the warehouse name still come through.
                Assert.Equal(" ", rows.Rows[0]["FMATERIALNAME"]);
                Assert.Equal("原料仓", rows.Rows[0]["FSTOCKNAME"]);
            }
            finally
            {
                // Same cleanup as the first log test: the report table first, then every seeded
                // table.
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + reportTable);
                foreach (string table in Tables)
                {
                    DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + table.Substring(0, table.IndexOf(' ')));
                }
            }
        }
    }
}
